// Stand-in for Unity's UnityEngine.PlayerPrefs (engine stand-in): one JSON object in the file at Host.PlayerPrefsPath.
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static JObject _prefs;

        private static JObject Prefs
        {
            get
            {
                if (_prefs == null)
                {
                    _prefs = File.Exists(Host.PlayerPrefsPath) ? JObject.Parse(File.ReadAllText(Host.PlayerPrefsPath)) : new JObject();
                }
                return _prefs;
            }
        }

        internal static void Reset()
        {
            _prefs = null;
        }

        public static bool HasKey(string key)
        {
            return Prefs.ContainsKey(key);
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            return Prefs.TryGetValue(key, out JToken v) && v.Type == JTokenType.String ? (string)v : defaultValue;
        }

        /// <summary>
        /// Here SetString and DeleteAll write the file at once; Unity holds changes in memory until
        /// Save or quit.
        /// </summary>
        public static void SetString(string key, string value)
        {
            Prefs[key] = value;
            Save();
        }

        public static void DeleteAll()
        {
            Prefs.RemoveAll();
            Save();
        }

        public static void Save()
        {
            string dir = Path.GetDirectoryName(Path.GetFullPath(Host.PlayerPrefsPath));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Host.PlayerPrefsPath, Prefs.ToString());
        }
    }
}
