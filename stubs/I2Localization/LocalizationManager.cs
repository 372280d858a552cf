// Stand-in for I2 Localization's I2.Loc.LocalizationManager: translations read from Resources/Terms.json.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        public delegate void OnLocalizeCallback();

        // Raised by I2 when the language changes; the game only has its one terms file.
        public static event OnLocalizeCallback OnLocalizeEvent;

        private static Dictionary<string, string> _terms;

        static LocalizationManager()
        {
            Host.Resetting += () => _terms = null;
        }

        // The translation of term, or null when the terms file does not have it (as I2 answers).
        public static string GetTranslation(string Term)
        {
            if (_terms == null)
            {
                _terms = Load();
            }
            string translation;
            return Term != null && _terms.TryGetValue(Term, out translation) ? translation : null;
        }

        // Resources/Terms.json: one object, { "term": "translation", ... }.
        private static Dictionary<string, string> Load()
        {
            string path = Host.ResourcesPath == null ? null : Path.Combine(Host.ResourcesPath, "Terms.json");
            if (path == null || !File.Exists(path))
            {
                UnityEngine.Debug.LogWarning("I2 Localization: no terms file at " + path);
                return new Dictionary<string, string>();
            }
            return JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path));
        }
    }
}
