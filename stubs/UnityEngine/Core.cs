// Stand-in for the Unity engine (UnityEngine.dll), not the engine itself: application, storage,
// resources, values and device classes, with only the members that the project's scripts call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            // Writes only to standard output, whereas Unity's Debug.Log passes the message to its
            // log handlers, which show it in the Console window or the player log.
            Console.WriteLine(message);
        }
    }

    public static class Application
    {
        internal static bool bQuit;

        public static string dataPath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mivilor_Data"); }
        }

        // As Unity's Linux player has it; tests point it at a folder of their own.
        public static string persistentDataPath { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "unity3d", "Mivilor", "Break Pro");

        public static string version
        {
            // This is a fixed string, whereas Unity returns the version set in the build's player
            // settings.
            get { return "3.4.2"; }
        }

        public static void Quit()
        {
            // This only sets bQuit and returns, whereas Unity's Application.Quit shuts down the
            // running player.
            bQuit = true;
        }

        public static void CancelQuit()
        {
            bQuit = false;
        }

        // No browser here: the address is printed.
        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }
    }

    // Kept in a file under persistentDataPath, one line a value.
    public static class PlayerPrefs
    {
        static string sLoaded;
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        static Dictionary<string, object> Values()
        {
            if (sLoaded != FilePath)
            {
                sLoaded = FilePath;
                values.Clear();
                if (File.Exists(sLoaded))
                {
                    foreach (var line in File.ReadAllLines(sLoaded))
                    {
                        var f = line.Split(' ');
                        string value = Uri.UnescapeDataString(f[2]);
                        values[Uri.UnescapeDataString(f[1])] = f[0] == "i" ? (object)int.Parse(value) : value;
                    }
                }
            }
            return values;
        }

        static void Set(string key, object value)
        {
            Values()[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            // Every Set rewrites the whole file at once, whereas Unity keeps changes in memory and
            // writes them to disk on PlayerPrefs.Save or when the application quits.
            File.WriteAllLines(sLoaded, values.Select(v => (v.Value is int ? "i " : "s ") + Uri.EscapeDataString(v.Key) + " " + Uri.EscapeDataString(v.Value.ToString())));
        }

        static T Get<T>(string key, T defaultValue)
        {
            object v;
            return Values().TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Get(key, defaultValue);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }
    }

    // A desktop display.
    public static class Screen
    {
        /// <summary>
        /// Width, height and dpi are fixed for every run, whereas Unity's Screen reports the real
        /// window or display, and its dpi is 0 when the device gives none.
        /// </summary>
        public static int width
        {
            get { return 1920; }
        }

        public static int height
        {
            get { return 1080; }
        }

        public static float dpi
        {
            get { return 96; }
        }

        public static Rect safeArea
        {
            get { return new Rect(0, 0, width, height); }
        }

        public static int sleepTimeout { get; set; }
    }

    public enum DeviceOrientation
    {
        Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown
    }

    public static class Input
    {
        public static DeviceOrientation deviceOrientation
        {
            get { return DeviceOrientation.Unknown; }
        }
    }

    // A device stand-in: no Java VM here.
    public static class AndroidJNI
    {
        public static IntPtr FindClass(string name)
        {
            return IntPtr.Zero;
        }

        public static IntPtr GetStaticFieldID(IntPtr clazz, string name, string sig)
        {
            return IntPtr.Zero;
        }

        public static int GetStaticIntField(IntPtr clazz, IntPtr fieldID)
        {
            return 0;
        }
    }

    public class GUIUtility
    {
        /// <summary>
        /// A plain property held in memory, whereas Unity's systemCopyBuffer reads and writes the
        /// operating system clipboard.
        /// </summary>
        public static string systemCopyBuffer { get; set; } = "";
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive)
        {
            return random.Next(minInclusive, maxExclusive);
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x + b.x, a.y + b.y);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public Vector2 position
        {
            get { return new Vector2(x, y); }
        }

        public Vector2 size
        {
            get { return new Vector2(width, height); }
        }

        public static bool operator ==(Rect a, Rect b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(Rect a, Rect b)
        {
            return !a.Equals(b);
        }

        public override bool Equals(object other)
        {
            return other is Rect r && x == r.x && y == r.y && width == r.width && height == r.height;
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ y.GetHashCode() ^ width.GetHashCode() ^ height.GetHashCode();
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public struct Color32
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static implicit operator Color(Color32 c)
        {
            return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Sprite : Object { }

    public class AudioSource : Behaviour
    {
        public float volume { get; set; } = 1;
    }

    // Resources of the build: files under mivilor_Data/Resources, found by path without extension.
    public static class Resources
    {
        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string dir = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path));
            if (!Directory.Exists(dir))
                return null;
            foreach (var file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
            {
                Object asset = file.EndsWith(".png") ? (Object)new Sprite() : new TextAsset { text = File.ReadAllText(file) };
                if (systemTypeInstance.IsInstanceOfType(asset))
                {
                    asset.name = Path.GetFileName(path);
                    return asset;
                }
            }
            return null;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    // The scripts only import this namespace; the main scene is loaded by the player (mivilor.exe).
    public static class SceneManager { }
}
