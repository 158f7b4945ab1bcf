// Stand-in for the I2 Localization library: the terms and languages come from I2/terms.csv beside the program
// (a key column, then one column a language); a missing term shows as its key. The chosen language is kept in
// PlayerPrefs and set again at the next start, as the library does.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static List<string> languages;
        static Dictionary<string, string[]> terms;
        static string current;
        const string LanguageKey = "I2 Language";

        static void Load()
        {
            if (terms != null) return;
            terms = new Dictionary<string, string[]>();
            var rows = ReadCsv(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "I2", "terms.csv")));
            languages = rows[0].GetRange(1, rows[0].Count - 1);
            foreach (var row in rows.GetRange(1, rows.Count - 1)) terms[row[0]] = row.GetRange(1, row.Count - 1).ToArray();
            current = languages.Contains(PlayerPrefs.GetString(LanguageKey, "")) ? PlayerPrefs.GetString(LanguageKey, "") : languages[0];
        }

        static List<List<string>> ReadCsv(string text)
        {
            var rows = new List<List<string>>();
            var row = new List<string>();
            var cell = new System.Text.StringBuilder();
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c == '"' && i + 1 < text.Length && text[i + 1] == '"') { cell.Append('"'); i++; }
                    else if (c == '"') quoted = false;
                    else cell.Append(c);
                }
                else if (c == '"') quoted = true;
                else if (c == ',') { row.Add(cell.ToString()); cell.Clear(); }
                else if (c == '\n')
                {
                    row.Add(cell.ToString().TrimEnd('\r')); cell.Clear();
                    if (row.Count > 1 || row[0].Length > 0) rows.Add(row);
                    row = new List<string>();
                }
                else cell.Append(c);
            }
            if (cell.Length > 0 || row.Count > 0) { row.Add(cell.ToString()); rows.Add(row); }
            return rows;
        }

        public delegate void OnLocalizeCallback();
        public static event OnLocalizeCallback OnLocalizeEvent;

        /// <summary>A change of language raises OnLocalizeEvent, so shown texts can be localized again.</summary>
        public static string CurrentLanguage
        {
            get { Load(); return current; }
            set
            {
                Load();
                if (!languages.Contains(value)) return;
                current = value;
                PlayerPrefs.SetString(LanguageKey, value);
                if (OnLocalizeEvent != null) OnLocalizeEvent();
            }
        }

        /// <summary>
        /// SkipDisabled is ignored here: every language column of the file is listed, while I2 can
        /// leave out disabled languages.
        /// </summary>
        public static List<string> GetAllLanguages(bool SkipDisabled = true)
        {
            Load();
            return new List<string>(languages);
        }

        /// <summary>
        /// Only Term and overrideLanguage are used here; I2 also fixes right-to-left text and
        /// applies parameters according to the other arguments.
        /// </summary>
        public static string GetTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true,
            bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null)
        {
            Load();
            int column = languages.IndexOf(overrideLanguage ?? current);
            return terms.TryGetValue(Term, out var values) && column < values.Length && values[column].Length > 0 ? values[column] : Term;
        }
    }

    /// <summary>The terms that scripts read as fields.</summary>
    public static class ScriptLocalization
    {
        public static string multiplayer { get { return LocalizationManager.GetTranslation("multiplayer"); } }
        public static string Level { get { return LocalizationManager.GetTranslation("Level"); } }
    }
}
