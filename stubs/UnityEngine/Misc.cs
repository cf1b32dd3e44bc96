// Stand-in for the Unity engine: value types, math, time, input, logging, settings and attributes.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public override string ToString() { return "(" + x + ", " + y + ")"; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public Vector3(float x, float y) { this.x = x; this.y = y; z = 0; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
        /// <summary>
        /// Each part prints with default float formatting here, while Unity's Vector3.ToString
        /// rounds each to a fixed number of decimals.
        /// </summary>
        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    public struct Quaternion
    {
        public static Quaternion identity { get { return new Quaternion(); } }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color black { get { return new Color(0, 0, 0, 1); } }
        public static Color white { get { return new Color(1, 1, 1, 1); } }
        public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
        /// <summary>
        /// Gives a hex code here, so red (1, 0, 0, 1) prints as #FF0000 with alpha dropped because
        /// it is 1. Unity's Color.ToString lists the four floats as RGBA(...).
        /// </summary>
        public override string ToString() { return "#" + Hex(r) + Hex(g) + Hex(b) + (a < 1 ? Hex(a) : ""); }
        static string Hex(float v) { return ((int)Math.Round(Math.Clamp(v, 0, 1) * 255)).ToString("X2"); }
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public static class Mathf
    {
        public static float Floor(float f) { return (float)Math.Floor(f); }
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
        public static int Min(int a, int b) { return Math.Min(a, b); }
        public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
    }

    public static class Random
    {
        static readonly System.Random rng = new System.Random();
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
    }

    public static class Debug
    {
        /// <summary>Set to false to keep Debug.Log quiet (errors are still written).</summary>
        public static bool logEnabled = Environment.GetEnvironmentVariable("UNITY_LOG") != "0";
        public static void Log(object message) { if (logEnabled) Console.Error.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine("ERROR: " + message); }
        public static void LogException(Exception e) { Console.Error.WriteLine("EXCEPTION: " + e); }
    }

    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static double last;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }

        internal static void BeginFrame()
        {
            double now = clock.Elapsed.TotalSeconds;
            // Each step is capped at 0.1 s here, while Unity caps deltaTime at
            // Time.maximumDeltaTime, a third of a second by default.
            deltaTime = (float)Math.Min(now - last, 0.1);
            last = now;
            time = (float)now;
        }

        internal static float Now { get { return (float)clock.Elapsed.TotalSeconds; } }
    }

    public enum KeyCode { None, Tab, Return, KeypadEnter, Escape, Space }

    public static class Input
    {
        static readonly HashSet<string> down = new HashSet<string>();
        static readonly HashSet<string> next = new HashSet<string>();

        /// <summary>The player presses a key: GetKeyDown answers true during the next frame only.</summary>
        public static void PressKey(string key) { next.Add(key.ToLowerInvariant()); }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key.ToString().ToLowerInvariant()); }
        /// <summary>
        /// An unknown key name just gives false here, where Unity throws an ArgumentException.
        /// </summary>
        public static bool GetKeyDown(string name) { return down.Contains(name.ToLowerInvariant()); }

        internal static void EndFrame()
        {
            down.Clear();
            foreach (string k in next) down.Add(k);
            next.Clear();
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed, unlike Unity, which reports the actual screen or window.
        /// </summary>
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Gives the machine name here, not the hardware-derived identifier that Unity returns.
        /// </summary>
        public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }
    }

    public static class Application
    {
        internal static bool quitRequested;
        /// <summary>
        /// These are fixed defaults with public setters here, whereas Unity reads version,
        /// identifier and productName from the player settings and makes them read-only.
        /// </summary>
        public static string version { get; set; } = "1.0";
        public static string identifier { get; set; } = "com.company.product";
        public static string productName { get; set; } = "product";
        public static bool runInBackground { get; set; }
        /// <summary>True once Quit was called; the player stops at the end of the frame.</summary>
        public static bool isQuitting { get { return quitRequested; } }
        public static void Quit() { quitRequested = true; }
    }

    /// <summary>PlayerPrefs kept in a JSON file (UNITY_PREFS, or a file in the user's folder).</summary>
    public static class PlayerPrefs
    {
        public static string FilePath = Environment.GetEnvironmentVariable("UNITY_PREFS")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".unity-standin-prefs.json");

        static Dictionary<string, string> Read()
        {
            if (!File.Exists(FilePath)) return new Dictionary<string, string>();
            return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, string>();
        }

        public static bool HasKey(string key) { return Read().ContainsKey(key); }
        public static string GetString(string key) { return Read().TryGetValue(key, out string v) ? v : ""; }

        /// <summary>
        /// Writes the file at once, while Unity keeps changes in memory until PlayerPrefs.Save or
        /// quit.
        /// </summary>
        public static void SetString(string key, string value)
        {
            var d = Read();
            d[key] = value;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(d));
        }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            // System.Text.Json fills public properties as well as fields here, while Unity's
            // JsonUtility only fills serializable fields.
            return JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
        }
    }

    public class Sprite : Object { }
    public class AudioClip : Object { }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public class AnimationCurve
    {
        readonly List<Keyframe> keys = new List<Keyframe>();
        public AnimationCurve(params Keyframe[] keyframes) { keys.AddRange(keyframes.OrderBy(k => k.time)); }

        /// <summary>
        /// Interpolates linearly between keys, while Unity evaluates a Hermite curve through the
        /// key tangents, so values between keys differ.
        /// </summary>
        public float Evaluate(float t)
        {
            if (keys.Count == 0) return 0;
            if (t <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Count; i++)
                if (t <= keys[i].time)
                {
                    Keyframe a = keys[i - 1], b = keys[i];
                    return a.value + (b.value - a.value) * (t - a.time) / (b.time - a.time);
                }
            return keys[keys.Count - 1].value;
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform { }
}
