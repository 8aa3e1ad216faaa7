// Stand-in for I2 Localization (I2.Loc: LocalizationManager, ScriptLocalization) plus the table asset
// it reads. A stand-in: terms are looked up in a LanguageSourceAsset that the host registers as the
// resource "I2Languages" (EngineHost.RegisterResource); with none there are no languages and no terms.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    /// <summary>The language table (not I2's API: the host builds it in code). Column i of a term's
    /// translations belongs to languages[i].</summary>
    public class LanguageSourceAsset : ScriptableObject
    {
        public List<string> languages = new List<string>();
        public List<TermData> terms = new List<TermData>();

        public void AddTerm(string term, params string[] translations)
        {
            terms.Add(new TermData { Term = term, Languages = translations });
        }
    }

    [Serializable]
    public class TermData
    {
        public string Term;
        public string[] Languages;
    }

    public static class LocalizationManager
    {
        const string ResourcePath = "I2Languages";
        const string LanguagePref = "I2 Language";

        static LanguageSourceAsset source;
        static Dictionary<string, string[]> termTable = new Dictionary<string, string[]>();
        static string currentLanguage = string.Empty;

        /// <summary>The table registered now; when it differs from the one last read (first use, or the
        /// host registered another after EngineHost.Reset) its terms are indexed and the language chosen
        /// again: the one saved in PlayerPrefs if the table has it, else the table's first.</summary>
        static LanguageSourceAsset Refresh()
        {
            LanguageSourceAsset s = Resources.Load<LanguageSourceAsset>(ResourcePath);
            if (!ReferenceEquals(s, source))
            {
                source = s;
                termTable = new Dictionary<string, string[]>();
                currentLanguage = string.Empty;
                if (s != null)
                {
                    foreach (TermData t in s.terms)
                    {
                        termTable[t.Term] = t.Languages;
                    }
                    string saved = PlayerPrefs.GetString(LanguagePref, string.Empty);
                    currentLanguage = s.languages.Contains(saved) ? saved : (s.languages.Count > 0 ? s.languages[0] : string.Empty);
                }
            }
            return s;
        }

        /// <summary>Setting a language the table lacks is ignored; a change is saved in PlayerPrefs.</summary>
        public static string CurrentLanguage
        {
            get
            {
                Refresh();
                return currentLanguage;
            }
            set
            {
                LanguageSourceAsset s = Refresh();
                if (s != null && s.languages.Contains(value) && value != currentLanguage)
                {
                    currentLanguage = value;
                    PlayerPrefs.SetString(LanguagePref, value);
                }
            }
        }

        public static List<string> GetAllLanguages(bool SkipDisabled = true)
        {
            LanguageSourceAsset s = Refresh();
            return s != null ? new List<string>(s.languages) : new List<string>();
        }

        /// <summary>The term in the current language; string.Empty for a term the table lacks or leaves
        /// blank (callers test for empty, and OS1DialogItem splits the result).</summary>
        public static string GetTranslation(string Term)
        {
            LanguageSourceAsset s = Refresh();
            string[] translations;
            if (s == null || Term == null || !termTable.TryGetValue(Term, out translations))
            {
                return string.Empty;
            }
            int column = s.languages.IndexOf(currentLanguage);
            return column >= 0 && column < translations.Length && translations[column] != null ? translations[column] : string.Empty;
        }
    }

    public static class ScriptLocalization
    {
        public static string Get(string Term)
        {
            return LocalizationManager.GetTranslation(Term);
        }
    }
}
