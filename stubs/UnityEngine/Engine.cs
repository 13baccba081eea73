// Stand-in for the Unity engine's player loop (not the real UnityEngine): Awake, Start, Update, coroutines and
// Destroy as Unity runs them, frame by frame in game time. Engine.Run is the stand-in's own call for the start and tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    /// <summary>
    /// Each Frame advances a fixed clock by FrameTime, runs the actions queued with NextFrame,
    /// calls Start on behaviours not yet started and then Update on every running one, resumes the
    /// coroutines that are due, and finally destroys what Destroy queued. Run(1f) is therefore 20
    /// frames. A behaviour added during Start or Update gets its Start only in the next frame,
    /// because Update skips behaviours not yet started.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 0.05f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Action> nextFrame = new List<Action>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
        static double now;
        static int frameCount;

        class Routine
        {
            public MonoBehaviour owner;
            public Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public double resumeAt;
            public int frame;
            public Coroutine waitFor;
            public Coroutine handle = new Coroutine();
        }

        /// <summary>The live game objects, in the order they were made.</summary>
        public static IEnumerable<GameObject> GameObjects { get { return objects.Where(go => !go.destroyed).ToList(); } }

        /// <summary>Destroys every object and clears the clock, the queues and the stored preferences.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null) go.DestroyNow();
            objects.Clear();
            destroyQueue.Clear();
            routines.Clear();
            nextFrame.Clear();
            now = 0;
            Time.time = Time.realtimeSinceStartup = Time.deltaTime = 0f;
            PlayerPrefs.DeleteAll();
            Resources.prefabs.Clear();
        }

        public static void NextFrame(Action action) { nextFrame.Add(action); }

        /// <summary>Runs frames for the given span of game time (at least one frame).</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void Frame()
        {
            now += FrameTime;
            frameCount++;
            // Unlike Unity, where realtimeSinceStartup follows the wall clock and deltaTime varies
            // from frame to frame, both here follow the fixed FrameTime of game time.
            Time.time = Time.realtimeSinceStartup = (float)now;
            Time.deltaTime = FrameTime;
            Action[] actions = nextFrame.ToArray();
            nextFrame.Clear();
            foreach (Action action in actions) action();

            List<Behaviour> live = Running();
            foreach (Behaviour b in live)
                if (!b.started && Running(b))
                {
                    b.started = true;
                    MethodInfo start = FindMethod(b.GetType(), "Start", false);
                    if (start != null && Invoke(start, b, null) is IEnumerator routine) StartCoroutine((MonoBehaviour)b, routine);
                }
            foreach (Behaviour b in Running()) if (b.started && Running(b)) Call(b, "Update");

            foreach (Routine r in routines.ToArray())
            {
                if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) { routines.Remove(r); r.handle.done = true; continue; }
                if (r.frame == frameCount || now + 1e-6 < r.resumeAt || (r.waitFor != null && !r.waitFor.done)) continue;
                if (!Step(r)) routines.Remove(r);
            }

            foreach (Object o in destroyQueue.ToArray()) o.DestroyNow();
            destroyQueue.Clear();
        }

        static List<Behaviour> Running()
        {
            return objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<Behaviour>()).ToList();
        }

        static bool Running(Behaviour b) { return !b.destroyed && b.enabled && b.awoken && b.gameObject.activeInHierarchy; }

        internal static void AwakeTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray()) if (!c.awoken && !c.destroyed) Awake(c);
            foreach (Transform child in go.transform) if (child.gameObject.activeSelf) AwakeTree(child.gameObject);
        }

        internal static void Awake(Component c)
        {
            c.awoken = true;
            Call(c, "Awake");
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var r = new Routine { owner = owner };
            r.stack.Push(routine);
            if (Step(r)) routines.Add(r);
            return r.handle;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Routine r in routines.Where(r => r.owner == (object)owner).ToList()) { routines.Remove(r); r.handle.done = true; }
        }

        /// <summary>Runs a coroutine to its next yield; false when it has ended.</summary>
        static bool Step(Routine r)
        {
            r.waitFor = null;
            r.resumeAt = now;
            r.frame = frameCount;
            while (r.stack.Count > 0)
            {
                IEnumerator top = r.stack.Peek();
                if (!top.MoveNext()) { r.stack.Pop(); continue; }
                object current = top.Current;
                if (current is IEnumerator nested) { r.stack.Push(nested); continue; }
                if (current is WaitForSeconds wait) r.resumeAt = now + wait.seconds;
                else if (current is Coroutine other) r.waitFor = other;
                return true;
            }
            r.handle.done = true;
            return false;
        }

        internal static void Call(Component c, string method)
        {
            MethodInfo m = FindMethod(c.GetType(), method, false);
            if (m != null && m.GetParameters().Length == 0) Invoke(m, c, null);
        }

        internal static object Invoke(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }

        /// <summary>The most derived method of that name, private ones too; one taking a value is preferred when one is given.</summary>
        internal static MethodInfo FindMethod(Type type, string name, bool withValue)
        {
            if (methods.TryGetValue((type, name, withValue), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                MethodInfo[] candidates = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1).ToArray();
                found = candidates.FirstOrDefault(m => m.GetParameters().Length == (withValue ? 1 : 0)) ?? candidates.FirstOrDefault();
            }
            return methods[(type, name, withValue)] = found;
        }
    }
}
