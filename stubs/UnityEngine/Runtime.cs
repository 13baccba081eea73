// Stand-in for the Unity engine's services (not the real UnityEngine): time, random numbers, in-memory PlayerPrefs,
// the console log, assets (materials, textures, clips, curves), colliders, audio, Resources and scene loading.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Small static services whose state is filled by the engine and the scene builder:
    /// Engine.Frame sets Time, and Engine.Reset clears PlayerPrefs and Resources. Debug, OpenURL
    /// and LoadScene print tagged lines to the console, while OpenURL and LoadScene also record the
    /// last URL or scene name.
    /// </summary>
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static void InitState(int seed) { random = new System.Random(seed); }
        public static int Range(int min, int max) { return min >= max ? min : random.Next(min, max); }
        /// <summary>
        /// Unity's float Range includes max; NextDouble stays below 1, so this stub never returns
        /// max itself.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { values.Remove(key); }
        public static void DeleteAll() { values.Clear(); }
        public static void Save() { }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine("[log] " + message); }
        public static void LogWarning(object message) { Console.WriteLine("[warning] " + message); }
        public static void LogError(object message) { Console.WriteLine("[error] " + message); }
    }

    public static class Application
    {
        public static bool isPlaying { get { return true; } }
        public static string lastOpenedURL;
        public static void OpenURL(string url)
        {
            lastOpenedURL = url;
            Console.WriteLine("[open url] " + url);
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Unity's Shader.Find gives null for a shader it does not know; this stub makes a new
        /// Shader for any name.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Texture mainTexture;
        public Material(Shader shader) { name = shader.name; }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public bool isPlaying;
        public void Stop() { isPlaying = false; }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider { }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public class AnimationCurve
    {
        /// <summary>In time order, as Unity keeps them.</summary>
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys.OrderBy(k => k.time).ToArray(); }
        public int length { get { return keys.Length; } }
        public Keyframe this[int index] { get { return keys[index]; } }

        /// <summary>The value at a time, straight between the keys around it and held beyond the ends.</summary>
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                {
                    Keyframe a = keys[i - 1], b = keys[i];
                    // Unity interpolates between keys along their tangents; this stub draws a
                    // straight line, so halfway between key values 0 and 10 gives 5.
                    return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
                }
            return keys[keys.Length - 1].value;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Prefabs by path; the scene builder registers them as the project's Resources folder would hold them.</summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
        public static void Register(string path, Object prefab) { prefabs[path] = prefab; }
        public static T Load<T>(string path) where T : Object { return prefabs.TryGetValue(path, out Object o) ? o as T : null; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        static string active = "slots";
        public static void LoadScene(string sceneName)
        {
            active = sceneName;
            Console.WriteLine("[scene] " + sceneName);
        }
        public static Scene GetActiveScene() { return new Scene { name = active }; }
    }
}
