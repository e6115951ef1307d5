// Stand-in for Unity's Application, Debug, PlayerPrefs, Resources and ScriptableObject.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.U2D;

namespace UnityEngine
{
    public static class Application
    {
        public static int targetFrameRate = -1;

        // The game runs as on a phone.
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        public static string version
        {
            get { return typeof(Application).Assembly.GetName().Version.ToString(2); }
        }

        /// <summary>The folder named by GAME_DATA_DIR, else one under the user's home.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".dungeon-game");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Only logs the URL; no browser is opened.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            foreach (MonoBehaviour mb in Engine.ActiveComponents().OfType<MonoBehaviour>())
            {
                if (Engine.FindMessage(mb.GetType(), "OnApplicationQuit", 0) != null)
                {
                    Engine.Call(mb, "OnApplicationQuit");
                }
            }
            Engine.QuitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            LogWarning(string.Format(format, args));
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine("Exception: " + exception);
        }

        /// <summary>
        /// Draws nothing, unlike Unity, which draws the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }
    }

    /// <summary>Kept in a file under persistentDataPath, written on each change.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;
        private static string loadedFrom;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                string path = FilePath;
                if (values == null || loadedFrom != path)
                {
                    values = new Dictionary<string, string>();
                    loadedFrom = path;
                    if (File.Exists(path))
                    {
                        foreach (string line in File.ReadAllLines(path).Where(l => l.Contains('\t')))
                        {
                            string[] parts = line.Split('\t');
                            values[Uri.UnescapeDataString(parts[0])] = Uri.UnescapeDataString(parts[1]);
                        }
                    }
                }
                return values;
            }
        }

        private static void Set(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        private static string Get(string key)
        {
            return Values.TryGetValue(key, out string value) ? value : null;
        }

        /// <summary>Forgets what was read, so the next run reads the file again.</summary>
        internal static void Reset()
        {
            values = null;
        }

        public static void Save()
        {
            File.WriteAllLines(FilePath, Values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            // Every value is stored as text, so a "5" written with SetString reads back as 5 here,
            // whereas Unity keeps the types apart and gives the default.
            return int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return float.TryParse(Get(key), NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value.ToString("R", CultureInfo.InvariantCulture));
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key) ?? defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, value ?? "");
        }
    }

    /// <summary>Assets are not here: a sprite atlas ships as a plain list of sprite names (Resources/NAME.spriteatlas
    /// beside the program); prefabs and other assets load as null unless the host registered one (Engine.RegisterResource);
    /// LoadAll answers the registered assets under the folder.</summary>
    public static class Resources
    {
        private static string PathOf(string path, string extension)
        {
            return Path.Combine(AppContext.BaseDirectory, "Resources", path + extension);
        }

        public static Object Load(string path)
        {
            if (Engine.resources.TryGetValue(path, out Object asset))
            {
                return asset;
            }
            string atlas = PathOf(path, ".spriteatlas");
            if (File.Exists(atlas))
            {
                return new SpriteAtlas(File.ReadAllLines(atlas).Where(l => l.Trim().Length > 0).Select(l => l.Trim())) { name = Path.GetFileName(path) };
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return Engine.resources.Where(r => r.Key.StartsWith(path + "/")).Select(r => r.Value).OfType<T>().ToArray();
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            T instance = (T)Activator.CreateInstance(typeof(T), true);
            // Only Awake is run here; Unity also sends OnEnable when the object is created.
            System.Reflection.MethodInfo awake = Engine.FindMessage(typeof(T), "Awake", 0);
            awake?.Invoke(instance, null);
            return instance;
        }
    }
}
