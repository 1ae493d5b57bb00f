using System;
using System.Collections.Generic;
using System.IO;
using LanroVel.Utils;
using Newtonsoft.Json;

namespace LanroVel
{
    /// <summary>
    /// Translation. The keys are the Chinese texts; a key is shown as written unless the language
    /// file of the current language (Lang/&lt;lang&gt;.json beside the exe) maps it.
    /// </summary>
    public static class T
    {
        private static Dictionary<string, string> texts;

        /// <summary>
        /// The current language, the "Language" setting (default zh).
        /// </summary>
        public static string CurrLang { get; private set; }

        public static bool IsLanguageLoaded { get { return texts != null; } }

        static T()
        {
            string lang = Db.GetDb().ReadConfig("Language");
            CurrLang = lang == string.Empty ? "zh" : lang;
            string file = Path.Combine(Path.GetDirectoryName(typeof(T).Assembly.Location), "Lang", CurrLang + ".json");
            if (File.Exists(file))
            {
                texts = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(file));
            }
        }

        public static string _(string key)
        {
            string text;
            return texts != null && key != null && texts.TryGetValue(key, out text) ? text : key;
        }

        public static string _(string key, params object[] args)
        {
            return string.Format(_(key), args);
        }
    }
}
