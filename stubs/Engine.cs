// Stand-in for the Unity engine (UnityEngine), part 2: plain data, assets, time, input, the
// application and scene loading, with only the members that src/ and play/ call. Settings:
// FTD_DATA_PATH (the data folder) and FTD_NO_INTERNET=1 (no internet).
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1, 1);
        public static Color clear => new Color(0, 0, 0, 0);
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public enum FontStyle { Normal, Bold }
    public enum KeyCode { Escape }
    public enum ThreadPriority { Low }
    public enum TextureFormat { DXT1 }
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Mathf
    {
        public static int CeilToInt(float f) => (int)Math.Ceiling(f);
        public static float Min(float a, float b) => Math.Min(a, b);
        public static float Abs(float f) => Math.Abs(f);
        public static float PingPong(float t, float length) => length - Math.Abs(t % (2 * length) - length);
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Time
    {
        /// <summary>
        /// Game time here is the frame count at a fixed 30 frames a second, and deltaTime is always
        /// 1/30, unlike Unity, which measures real elapsed time.
        /// </summary>
        public static float time => Player.frame / 30f;
        public static float deltaTime => 1 / 30f;
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed here, unlike Unity, which reports the actual display.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class Input
    {
        internal static KeyCode? pressed, down;
        public static bool GetKeyDown(KeyCode key) => down == key;
    }

    public static class Application
    {
        public static string persistentDataPath => Directory.CreateDirectory(Environment.GetEnvironmentVariable("FTD_DATA_PATH")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "FindTheDifference")).FullName;

        public static NetworkReachability internetReachability => Environment.GetEnvironmentVariable("FTD_NO_INTERNET") == "1"
            ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;

        public static void Quit()
        {
            Console.WriteLine("Application.Quit: the program ends");
            Player.Quit = true;
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine($"OpenURL {url} (nothing is opened here)");
        }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { name = texture.name };
    }

    public class AudioClip : Object { }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    /// <summary>Assets are the files under Resources/ beside the program, whatever their extension.</summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object, new()
        {
            string key = typeof(T).Name + ":" + path;
            if (!loaded.TryGetValue(key, out var asset))
            {
                var dir = new DirectoryInfo(Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path)));
                bool exists = dir.Exists && dir.GetFiles(Path.GetFileName(path) + ".*").Any();
                // A found asset here is an empty object carrying only the file's name, unlike
                // Unity, which loads its content; a missing one gives null in both.
                loaded[key] = asset = exists ? new T { name = Path.GetFileName(path) } : null;
            }
            return (T)asset;
        }

        public static void UnloadUnusedAssets() { }
    }

    /// <summary>Reads the URL's bytes; a relative URL is a path beside the program.</summary>
    public class WWW : IDisposable
    {
        private readonly string _url;
        private readonly byte[] _bytes;

        public WWW(string url)
        {
            _url = url;
            try
            {
                _bytes = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, url));
            }
            catch (IOException e)
            {
                error = e.Message;
            }
        }

        /// <summary>Why the download failed, or null.</summary>
        public string error { get; }

        public ThreadPriority threadPriority { get; set; }

        /// <summary>Takes the size from the PNG header; nothing is decoded. A failed download leaves the texture as it is.</summary>
        public void LoadImageIntoTexture(Texture2D texture)
        {
            if (_bytes == null)
                return;
            texture.width = BinaryPrimitives.ReadInt32BigEndian(_bytes.AsSpan(16));
            texture.height = BinaryPrimitives.ReadInt32BigEndian(_bytes.AsSpan(20));
            texture.name = Path.GetFileNameWithoutExtension(_url);
        }

        public void Dispose() { }
    }

    public class AsyncOperation { }

    /// <summary>Plays nothing: there is no sound device here.</summary>
    public class AudioSource : Component
    {
        private float _volume = 1;
        public float volume { get => _volume; set => _volume = Math.Clamp(value, 0, 1); }
        public bool mute;
        public AudioClip clip;
        public void Play() { }
    }

    public class Camera : Component
    {
        /// <summary>
        /// Here this is the Camera of the first active object that has one, whatever its tag,
        /// unlike Unity, which looks for a camera tagged MainCamera.
        /// </summary>
        public static Camera main => Player.ActiveObjects().Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
    }

    public class Canvas : Component { }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        /// <summary>Stand-in only: play/ registers the code that builds each scene.</summary>
        public static void Register(string sceneName, Action build)
        {
            scenes[sceneName] = build;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            // The old roots are queued for destruction and the new scene is built before this
            // returns, unlike Unity, where an async load completes over later frames.
            foreach (var root in Player.Roots())
                Object.Destroy(root);
            scenes[sceneName]();
            return new AsyncOperation();
        }
    }
}
