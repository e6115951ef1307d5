// Stand-in for I2 Localization (I2.Loc): no language data ships, so every term stands for itself; the chosen language is kept.
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        /// <summary>Kept in PlayerPrefs, as I2 keeps the chosen language for the next run.</summary>
        public static string CurrentLanguage
        {
            get { return PlayerPrefs.GetString("I2 Language", "English"); }
            set { PlayerPrefs.SetString("I2 Language", value); }
        }

        public static string GetTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null, bool allowLocalizedParameters = true)
        {
            return Term;
        }

        public static bool TryGetTranslation(string Term, out string Translation, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null, bool allowLocalizedParameters = true)
        {
            Translation = null;
            return false;
        }

        public static TermData GetTermData(string term, bool allowCategoryMistmatch = false)
        {
            return null;
        }
    }

    public class TermData
    {
    }
}
