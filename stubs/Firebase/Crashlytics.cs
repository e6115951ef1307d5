// Stand-in for Firebase Crashlytics (Firebase.Crashlytics): breadcrumbs and custom keys kept in memory.
using System.Collections.Generic;

namespace Firebase.Crashlytics
{
    public static class Crashlytics
    {
        private static readonly List<string> logs = new List<string>();
        private static readonly Dictionary<string, string> customKeys = new Dictionary<string, string>();

        /// <summary>
        /// Readable only in this stub; the real Crashlytics sends breadcrumbs and keys with crash
        /// reports and offers no way to read them back.
        /// </summary>
        public static IReadOnlyList<string> Logs
        {
            get { return logs; }
        }

        public static IReadOnlyDictionary<string, string> CustomKeys
        {
            get { return customKeys; }
        }

        public static void Log(string message)
        {
            logs.Add(message);
        }

        public static void SetCustomKey(string key, string value)
        {
            customKeys[key] = value;
        }
    }
}
