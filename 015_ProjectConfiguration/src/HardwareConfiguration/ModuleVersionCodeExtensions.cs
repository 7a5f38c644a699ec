using System;

namespace MeldaRo.ProjectConfiguration.HardwareConfiguration
{
    /// <summary>
    ///     The hardware version (revision letter) of a module and its conversion from the version code string of the
    ///     module library; the numeric value is the module major version of the target's version code.
    /// </summary>
    public static class ModuleVersionCodeExtensions
    {
        public enum ModuleVersion
        {
            Unknown = -1,
            Without = 0,
            A = 1,
            B = 2,
            C = 3,
            D = 4,
            V9 = 9
        }

        /// <summary>
        ///     Gets the version named by a version code ("A", "B", ...).
        /// </summary>
        /// <param name="current">The version kept when the code names no version.</param>
        /// <param name="versionCode">The version code.</param>
        /// <returns>The version of the code, or <paramref name="current" />.</returns>
        public static ModuleVersion GetFromString(ModuleVersion current, string versionCode)
        {
            ModuleVersion version;
            return Enum.TryParse(versionCode, out version) ? version : current;
        }
    }
}
