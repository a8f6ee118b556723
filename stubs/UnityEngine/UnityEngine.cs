// Stand-in for the game engine and the phone it runs on: only the members that the SDK calls, and a
// small player loop (PlayerLoop) that does the engine's part for scripts. Nothing is rendered.
using System;
using System.Buffers.Binary;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public class Component
    {
        public GameObject gameObject { get; internal set; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        internal readonly List<IEnumerator> coroutines = new List<IEnumerator>();

        // Runs the routine to its first yield; the player loop resumes it once a frame.
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
                coroutines.Add(routine);
        }

        // The engine calls a script's messages (Awake, Start, Update...) whether they are private or not.
        internal void Send(string message) =>
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(this, null);
    }

    public class GameObject
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        readonly List<Component> components = new List<Component>();
        public string name;
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            scene.Add(this);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag) => scene.Where(o => o.tag == tag).ToArray();

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            (component as MonoBehaviour)?.Send("Awake");
            return component;
        }

        internal static List<MonoBehaviour> Scripts() => scene.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
    }

    public static class PlayerLoop
    {
        // One frame: Start once for new scripts, then FixedUpdate, Update, coroutines and OnGUI of every live script.
        public static void Frame()
        {
            List<MonoBehaviour> scripts = GameObject.Scripts();
            foreach (MonoBehaviour script in scripts.Where(s => !s.started))
            {
                script.started = true;
                script.Send("Start");
            }
            scripts.ForEach(s => s.Send("FixedUpdate"));
            scripts.ForEach(s => s.Send("Update"));
            scripts.ForEach(s => s.coroutines.RemoveAll(c => !c.MoveNext()));
            scripts.ForEach(s => s.Send("OnGUI"));
        }

        // Plays the frames of that many seconds, or until the application quits.
        public static void Run(float seconds)
        {
            for (int frame = (int)Math.Round(seconds / Time.deltaTime); frame > 0 && Application.isPlaying; frame--)
                Frame();
        }
    }

    public static class Time
    {
        public static float deltaTime => 0.02f;
        public static float fixedDeltaTime => 0.02f;
    }

    public static class Application
    {
        // The setting UNITY_PERSISTENT_DATA_PATH, else the folder the game runs in.
        public static string persistentDataPath => Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") ?? Directory.GetCurrentDirectory();
        public static bool isPlaying = true;
        public static int loadedLevel;

        // There are no scenes here: the next level starts empty.
        public static void LoadLevel(int index)
        {
            loadedLevel = index;
            GameObject.scene.Clear();
        }

        public static void Quit() => isPlaying = false;
    }

    // Kept in a file under persistentDataPath, so that they last from one start to the next.
    public static class PlayerPrefs
    {
        static string file => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, string> Load() => File.Exists(file)
            ? File.ReadLines(file).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        static void Set(string key, IConvertible value)
        {
            Dictionary<string, string> prefs = Load();
            prefs[key] = value.ToString(CultureInfo.InvariantCulture);
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(file, prefs.Select(p => p.Key + "\t" + p.Value));
        }

        public static bool HasKey(string key) => Load().ContainsKey(key);
        public static string GetString(string key) => Load().GetValueOrDefault(key, "");
        public static int GetInt(string key) => int.TryParse(GetString(key), CultureInfo.InvariantCulture, out int value) ? value : 0;
        public static float GetFloat(string key) => float.TryParse(GetString(key), CultureInfo.InvariantCulture, out float value) ? value : 0f;
        public static void SetString(string key, string value) => Set(key, value);
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
    }

    public enum DeviceType { Unknown, Handheld, Console, Desktop }

    // This machine, as a desktop device.
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
        public static DeviceType deviceType => DeviceType.Desktop;
        public static string deviceModel => Environment.MachineName;
        public static string operatingSystem => RuntimeInformation.OSDescription;
    }

    public class Renderer : Component
    {
        public bool isVisible; // set as the camera would see it
        public Material material = new Material();
    }

    public class Material
    {
        public Texture mainTexture;
    }

    public class Texture
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        // Takes the size of a PNG; true for PNG or JPEG data.
        public bool LoadImage(byte[] data)
        {
            bool png = data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
            if (png)
            {
                width = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(16));
                height = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(20));
            }
            return png || (data.Length > 1 && data[0] == 0xFF && data[1] == 0xD8);
        }
    }

    // The phone's Java side, answering only the calls that read the installed apps, whose package
    // names are the setting ANDROID_INSTALLED_APPS (comma-separated).
    public class AndroidJavaObject : IDisposable
    {
        readonly string className;
        object value;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        static AndroidJavaObject Of(string className, object value) => new AndroidJavaObject(className) { value = value };

        public T Call<T>(string methodName, params object[] args) => (T)(object)((className + "." + methodName) switch
        {
            "android.app.Activity.getPackageManager" => Of("android.content.pm.PackageManager", null),
            "android.content.pm.PackageManager.getInstalledApplications" => Of("java.util.List",
                (Environment.GetEnvironmentVariable("ANDROID_INSTALLED_APPS") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries)),
            "java.util.List.size" => ((string[])value).Length,
            "java.util.List.get" => Of("android.content.pm.ApplicationInfo", ((string[])value)[(int)args[0]]),
            _ => throw new MissingMethodException(className, methodName),
        });

        public T Get<T>(string fieldName) => className + "." + fieldName == "android.content.pm.ApplicationInfo.packageName"
            ? (T)value : throw new MissingFieldException(className, fieldName);

        public T GetStatic<T>(string fieldName) => className + "." + fieldName == "com.unity3d.player.UnityPlayer.currentActivity"
            ? (T)(object)Of("android.app.Activity", null) : throw new MissingFieldException(className, fieldName);

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
