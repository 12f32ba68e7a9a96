using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Common.Core.Enums;

namespace Common.Core
{
    /// <summary>
    /// The UI language and its captions. IntLanguager loads Lang\{language}.txt beside the program
    /// (for example Lang\EN.txt), one "key=value" per line, lines starting with # skipped. Without
    /// that file, or for a key the file lacks, GetLngValue returns the caller's default text, which
    /// is the Simplified Chinese caption.
    /// </summary>
    public static class LanguagerManager
    {
        private static Dictionary<string, string> _Texts = new Dictionary<string, string>();

        public static LanguageType LangType { get; private set; } = LanguageType.CN;

        public static void IntLanguager(LanguageType langType)
        {
            Dictionary<string, string> texts = new Dictionary<string, string>();
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Lang", langType + ".txt");
            if (File.Exists(file))
            {
                foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
                {
                    int eq = line.IndexOf('=');
                    if (eq <= 0 || line.TrimStart().StartsWith("#")) continue;
                    texts[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                }
            }
            _Texts = texts;
            LangType = langType;
        }

        public static string GetLngValue(string key, string defaultText)
        {
            string text;
            return _Texts.TryGetValue(key, out text) ? text : defaultText;
        }
    }
}
