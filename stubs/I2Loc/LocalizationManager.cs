// Stand-in for I2 Localization's LocalizationManager (I2.Loc, package not available here): keeps the current language; a term is its own translation.
using System.Collections.Generic;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static string current = "English";
        static readonly List<string> languages = new List<string> { "English" };

        /// <summary>The language in use; setting one remembers it among the known languages.</summary>
        public static string CurrentLanguage
        {
            get { return current; }
            set
            {
                if (string.IsNullOrEmpty(value) || value == current) return;
                current = value;
                if (!languages.Contains(value)) languages.Add(value);
            }
        }

        /// <summary>The language sources can't be had here, so the term is returned as its translation.</summary>
        public static string GetTranslation(string Term)
        {
            return Term;
        }

        public static List<string> GetAllLanguages() { return new List<string>(languages); }
    }
}
