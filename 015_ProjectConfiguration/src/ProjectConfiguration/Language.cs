/*
 * Wraps a CultureInfo with its native name and an icon key built from the upper-cased culture
 * name. For example, culture "de-DE" gives "LanguageDE-DEColored".
 */
using System.Globalization;
using MeldaRo.Global.Contracts;
namespace MeldaRo.ProjectConfiguration
{
    public sealed class Language : ILanguage
    {
        public Language(CultureInfo cultureInfo)
        {
            Name = cultureInfo.NativeName;
            Icon = "Language" + cultureInfo.Name.ToUpperInvariant() + "Colored";
            CultureInfo = cultureInfo;
        }

        #region Properties

        public CultureInfo CultureInfo { get; private set; }

        public string Icon { get; private set; }

        public string Name { get; private set; }

        #endregion
    }
}
