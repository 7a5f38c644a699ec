/*
 * A static constructor builds a Language for each of LocalizationManager.SupportedCultures, once
 * per application run. It also picks as CurrentLanguage the one whose culture equals the thread's
 * UI culture at that moment. When no culture matches exactly, CurrentLanguage is null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using MeldaRo.Localization;
namespace MeldaRo.ProjectConfiguration
{
    public static class LanguagesViewModel
    {
        public static readonly Language CurrentLanguage;
        public static readonly IList<Language> SupportedLanguages;

        static LanguagesViewModel()
        {
            SupportedLanguages = LocalizationManager.SupportedCultures.Select(supportedLanguage => new Language(supportedLanguage)).ToList();

            CurrentLanguage =
                SupportedLanguages.FirstOrDefault(
                    language => language.CultureInfo.Equals(Thread.CurrentThread.CurrentUICulture));
        }
    }
}
