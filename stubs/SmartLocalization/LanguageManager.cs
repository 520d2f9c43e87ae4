// Stand-in for SmartLocalization.LanguageManager: a small working replacement. ChangeLanguage loads
// that language's table (Resources/Localization/<code>.json in the program's output, a flat JSON
// object of key -> text) and raises OnChangeLanguage; GetTextValue looks a key up.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace SmartLocalization
{
    public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

    public class LanguageManager
    {
        private static LanguageManager instance;

        private Dictionary<string, string> texts = new Dictionary<string, string>();

        public event ChangeLanguageEventHandler OnChangeLanguage;

        public static LanguageManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LanguageManager();
                }
                return instance;
            }
        }

        private LanguageManager()
        {
        }

        /// <summary>
        /// Loads the table of that language and raises OnChangeLanguage. A missing table is logged
        /// as an error and keeps the current one (no event).
        /// </summary>
        public void ChangeLanguage(string languageCode)
        {
            string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Localization", languageCode + ".json");
            if (!File.Exists(path))
            {
                Debug.LogError("LanguageManager: no language table " + path);
                return;
            }
            texts = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path));
            if (OnChangeLanguage != null)
            {
                OnChangeLanguage(this);
            }
        }

        /// <summary>The text of that key in the loaded language, null when missing.</summary>
        public string GetTextValue(string key)
        {
            string text;
            return texts.TryGetValue(key, out text) ? text : null;
        }
    }
}
