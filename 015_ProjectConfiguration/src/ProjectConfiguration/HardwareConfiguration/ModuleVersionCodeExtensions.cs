using System;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Target.Sdo;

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

        /// <summary>Gets the hardware version of the CPU that reported this version code.</summary>
        public static ModuleVersion GetCpuBuildRevison(this ModuleVersionCode versionCode)
        {
            return (ModuleVersion)versionCode.ModuleMajorVersion;
        }

        /// <summary>True when a CPU of this version code runs a project made for a CPU of <paramref name="projectVersion" /> (same or newer hardware).</summary>
        public static bool IsProjectCompatible(this ModuleVersionCode versionCode, ModuleVersion projectVersion)
        {
            return versionCode.GetCpuBuildRevison() >= projectVersion;
        }

        /// <summary>True when a CPU of this construction level runs a project made for <paramref name="projectCpu" /> (same or newer hardware).</summary>
        public static bool IsProjectCompatible(this ModuleVersionCodeExtended versionCode, IHardwareModule projectCpu)
        {
            return GetFromString(ModuleVersion.Unknown, versionCode.ConstructionLevel.MajorVersion) >= projectCpu.Version;
        }
    }
}
