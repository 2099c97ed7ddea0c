// Stand-in for the Unity engine's services (UnityEngine), which can't run here: logging, maths, time,
// input, the screen, PlayerPrefs, resources and audio files. The host program (example/) sets Time,
// Input and Screen each frame. Nothing is drawn or played.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;

        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Cos(float f) { return (float)Math.Cos(f); }
        public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
        public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
        public static float Abs(float f) { return Math.Abs(f); }
        public static float Floor(float f) { return (float)Math.Floor(f); }
        public static float Ceil(float f) { return (float)Math.Ceiling(f); }
        public static float Max(float a, float b) { return Math.Max(a, b); }
        public static float Min(float a, float b) { return Math.Min(a, b); }
        public static float Clamp(float value, float min, float max) { return Math.Min(Math.Max(value, min), max); }
        public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r; this.g = g; this.b = b; this.a = a;
        }

        public static Color black { get { return new Color(0f, 0f, 0f); } }
        public static Color white { get { return new Color(1f, 1f, 1f); } }

        public static Color Lerp(Color from, Color to, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x; this.y = y;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static Vector2 operator *(Vector2 a, float f) { return new Vector2(a.x * f, a.y * f); }
        public static bool operator ==(Vector2 a, Vector2 b) { return a.x == b.x && a.y == b.y; }
        public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
        public override bool Equals(object other) { return other is Vector2 && this == (Vector2)other; }
        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode(); }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x; this.y = y; this.width = width; this.height = height;
        }

        public float xMin { get { return x; } }
        public float yMin { get { return y; } }
        public float xMax { get { return x + width; } }
        public float yMax { get { return y + height; } }
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public static class Random
    {
        static readonly System.Random _random = new System.Random();

        public static float value { get { return (float)_random.NextDouble(); } }
    }

    // Set by the host before each frame.
    public static class Time
    {
        public static float time;
        public static float deltaTime;
    }

    public static class Screen
    {
        public static int width = 640;
        public static int height = 960;
    }

    public enum KeyCode
    {
        Escape
    }

    // The host sets the keys let go during this frame and the one finger (screen pixels, origin
    // bottom-left).
    public static class Input
    {
        public static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        public static bool fingerDown;
        public static Vector2 fingerPosition;

        public static bool GetKeyUp(KeyCode key)
        {
            return keysUp.Contains(key);
        }
    }

    public static class Application
    {
        public static bool isEditor { get { return false; } }

        // The host ends the program when this is raised.
        public static event Action quitting;

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            if (quitting != null) quitting();
        }
    }

    // Kept in PlayerPrefs.json in the working directory; Save() writes it.
    public static class PlayerPrefs
    {
        const string _fileName = "PlayerPrefs.json";
        static Dictionary<string, JsonElement> _values;

        static Dictionary<string, JsonElement> values
        {
            get
            {
                if (_values == null)
                {
                    _values = File.Exists(_fileName)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(_fileName))
                        : new Dictionary<string, JsonElement>();
                }
                return _values;
            }
        }

        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { values.Remove(key); }
        public static int GetInt(string key, int defaultValue = 0) { return HasKey(key) ? values[key].GetInt32() : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return HasKey(key) ? values[key].GetString() : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = JsonSerializer.SerializeToElement(value); }
        public static void SetString(string key, string value) { values[key] = JsonSerializer.SerializeToElement(value); }

        public static void Save()
        {
            File.WriteAllText(_fileName, JsonSerializer.Serialize(values, new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    // Text files under the program's Resources/ folder, asked for without their extension.
    public static class Resources
    {
        public static TextAsset Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return File.Exists(file) ? new TextAsset { name = path, text = File.ReadAllText(file) } : null;
        }
    }

    public class AudioClip : Object
    {
        public bool isReadyToPlay { get { return true; } }
    }

    // Loads a file:// sound at once; the clip is named after the file.
    public class WWW : IDisposable
    {
        readonly AudioClip _clip;

        public WWW(string url)
        {
            _clip = new AudioClip { name = Path.GetFileNameWithoutExtension(url) };
        }

        public AudioClip audioClip { get { return _clip; } }

        public AudioClip GetAudioClip(bool threeD) { return _clip; }

        // Nothing is held open here: the clip is made from the file's name alone.
        public void Dispose() { }
    }
}
