using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start: builds the slot scene, then reads commands, one a line, and prints the screen after each:
/// click NAME, press NAME, release NAME, wait SECONDS. An optional first argument seeds Random.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        SlotScene.Build(args.Length > 0 ? int.Parse(args[0]) : (int?)null);
        Console.Write(SlotScene.Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 2)
                continue;
            Console.WriteLine("> " + line.Trim());
            bool done;
            switch (parts[0])
            {
                case "click": done = SlotScene.Click(parts[1]); break;
                case "press": done = SlotScene.Press(parts[1]); break;
                case "release": done = SlotScene.Release(parts[1]); break;
                case "wait": Engine.Run(float.Parse(parts[1], CultureInfo.InvariantCulture)); done = true; break;
                default: Console.WriteLine("commands: click NAME, press NAME, release NAME, wait SECONDS"); continue;
            }
            if (!done)
                Console.WriteLine(parts[1] + " is not there or not enabled");
            Engine.Frame();
            Console.Write(SlotScene.Screen());
        }
    }
}
