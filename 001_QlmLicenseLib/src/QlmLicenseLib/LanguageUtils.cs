// The language helpers that QlmLicense.GetLocalizedSetting calls; no copy stands in the repository.
// Written from the caller: the default language of this machine and the culture name of a language.
using System.Globalization;

namespace QlmLicenseLib
{
    internal static class LanguageUtils
    {
        /// <summary>The two-letter language of the installed UI culture ("en", "fr"...).</summary>
        internal static string GetDefaultLanguage()
        {
            return CultureInfo.InstalledUICulture.TwoLetterISOLanguageName;
        }

        /// <summary>The culture name of a language ("en" gives "en").</summary>
        internal static string GetCulture(string language)
        {
            return CultureInfo.GetCultureInfo(language).Name;
        }
    }
}
