/*
 * Declares one selectable language: its CultureInfo, an icon string and a display name.
 */
using System.Globalization;

namespace MeldaRo.Global.Contracts
{
    public interface ILanguage
    {   
        CultureInfo CultureInfo { get; }
        string Icon { get; }
        string Name { get; }
    }
}
