// Stand-in for I2 Localization: the language source read from Resources/I2Languages.json, LocalizationManager, ScriptLocalization and the Localize component.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace I2.Loc
{
    /// <summary>
    /// One table of terms: Languages names the columns, each term holds one text per language.
    /// File form: {"Languages":["English","Russian"],"Terms":{"term":["en text","ru text"]}}.
    /// </summary>
    public class LanguageSource
    {
        public List<string> Languages = new List<string>();
        public Dictionary<string, string[]> Terms = new Dictionary<string, string[]>();

        public static string DefaultPath { get { return Path.Combine(AppContext.BaseDirectory, "Resources", "I2Languages.json"); } }

        public static LanguageSource Load(string path)
        {
            var source = JsonConvert.DeserializeObject<LanguageSource>(File.ReadAllText(path)) ?? new LanguageSource();
            if (source.Languages == null) source.Languages = new List<string>();
            if (source.Terms == null) source.Terms = new Dictionary<string, string[]>();
            return source;
        }

        public int GetLanguageIndex(string language) { return Languages.FindIndex(l => string.Equals(l, language, StringComparison.OrdinalIgnoreCase)); }

        /// <summary>The term's text in the language; null when the term or its text for that language is missing.</summary>
        public string GetTranslation(string term, string language)
        {
            int i = GetLanguageIndex(language);
            if (i < 0 || term == null || !Terms.TryGetValue(term, out var texts) || texts == null || i >= texts.Length) return null;
            return string.IsNullOrEmpty(texts[i]) ? null : texts[i];
        }
    }

    /// <summary>
    /// The current language is the one saved in PlayerPrefs ("I2 Language") if a source has it, else the system
    /// language if a source has it, else the first language. Setting it saves it and re-localizes the live Localize
    /// components. A missing term translates to null.
    /// </summary>
    public static class LocalizationManager
    {
        public const string PrefsKey = "I2 Language";
        public static List<LanguageSource> Sources = new List<LanguageSource>();
        private static string current;

        /// <summary>Loads the language file when no source is loaded yet; true when some source is loaded.</summary>
        public static bool UpdateSources()
        {
            if (Sources == null) Sources = new List<LanguageSource>();
            if (Sources.Count == 0)
            {
                var path = LanguageSource.DefaultPath;
                if (File.Exists(path)) Sources.Add(LanguageSource.Load(path));
                else Debug.LogWarning("I2 Localization: no language source at " + path);
            }
            return Sources.Count > 0;
        }

        private static void InitializeIfNeeded() { if (Sources == null || Sources.Count == 0) UpdateSources(); }

        public static List<string> GetAllLanguages(bool SkipDisabled = true)
        {
            InitializeIfNeeded();
            return Sources.SelectMany(s => s.Languages).Distinct().ToList();
        }

        /// <summary>True if a source has the language (with AllowDiscartingRegion, "English (Canada)" also matches "English").</summary>
        public static bool HasLanguage(string Language, bool AllowDiscartingRegion = true, bool Initialize = true, bool SkipDisabled = true)
        {
            if (Initialize) InitializeIfNeeded();
            return FindLanguage(Language, AllowDiscartingRegion) != null;
        }

        private static string FindLanguage(string language, bool allowDiscardingRegion)
        {
            if (language == null || Sources == null) return null;
            var all = Sources.SelectMany(s => s.Languages).ToList();
            var exact = all.FirstOrDefault(l => string.Equals(l, language, StringComparison.OrdinalIgnoreCase));
            if (exact != null || !allowDiscardingRegion) return exact;
            string Base(string l) { int i = l.IndexOf('('); return (i < 0 ? l : l.Substring(0, i)).Trim(); }
            return all.FirstOrDefault(l => string.Equals(Base(l), Base(language), StringComparison.OrdinalIgnoreCase));
        }

        public static string CurrentLanguage
        {
            get
            {
                InitializeIfNeeded();
                if (current != null && FindLanguage(current, false) != null) return current;
                current = FindLanguage(PlayerPrefs.GetString(PrefsKey, ""), false)
                          ?? FindLanguage(Application.systemLanguage.ToString(), true)
                          ?? GetAllLanguages().FirstOrDefault() ?? "";
                return current;
            }
            set
            {
                InitializeIfNeeded();
                var found = FindLanguage(value, true);
                if (found == null) { Debug.LogWarning("I2 Localization: no language " + value); return; }
                current = found;
                PlayerPrefs.SetString(PrefsKey, found);
                LocalizeAll(true);
            }
        }

        public static string GetTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null)
        {
            string text;
            TryGetTranslation(Term, out text, overrideLanguage);
            return text;
        }

        public static bool TryGetTranslation(string Term, out string Translation, string overrideLanguage = null)
        {
            Translation = null;
            if (string.IsNullOrEmpty(Term)) return false;
            var language = overrideLanguage ?? CurrentLanguage;
            foreach (var s in Sources)
            {
                var t = s.GetTranslation(Term, language);
                if (t != null) { Translation = t; return true; }
            }
            return false;
        }

        /// <summary>Re-applies the texts of every active Localize component.</summary>
        public static void LocalizeAll(bool Force = false)
        {
            foreach (var l in UnityEngine.Object.FindObjectsOfType<Localize>()) l.OnLocalize(Force);
        }

        /// <summary>Forgets the loaded sources and the chosen language (tests call it between runs).</summary>
        public static void Reset() { Sources = new List<LanguageSource>(); current = null; }
    }

    public static class ScriptLocalization
    {
        /// <summary>The term's text in the current language, or null when the term is missing.</summary>
        public static string Get(string Term) { return LocalizationManager.GetTranslation(Term); }
    }
}
