using System.Diagnostics;
using System.Reflection;
using MeldaRo.Tools.Resources;

namespace MeldaRo.Tools
{
    public static class VersionTools
    {
        /// <summary>
        /// Return the current version, digit wise up to 3 digits
        /// </summary>
        /// <returns>the version string</returns>
        public static string GetCurrentVersion()
        {
            // ToString(3) keeps major.minor.build, e.g. "2.4.1" for version 2.4.1.987. The
            // revision is dropped.
            return Assembly.GetExecutingAssembly().GetName().Version.ToString(3);
        }

        /// <summary>
        /// Return the current version
        /// </summary>
        /// <returns>the version string</returns>
        public static string GetCompleteVersionString()
        {
            string versionSuffix = string.Empty;

            // Build the full version string
            string szFullVersionString = string.Format("{0} {1}{2}", Resource.ToolsProgramName, GetCurrentVersion(), versionSuffix);

            return szFullVersionString;
        }

        /// <summary>
        /// The FileVersionInfo class may provide something else for the Version!
        /// Thats why we changed to use this instead.
        /// We also added the Svn Revision to help to identify the actual version number <-> code version relation.
        /// </summary>
        /// <returns>a formatted version String using the Svn Revision</returns>
        public static string GetSvnVersion()
        {
            // Only the fourth version component is returned, e.g. "987" for 2.4.1.987.
            return string.Format("{0}", Assembly.GetExecutingAssembly().GetName().Version.Revision);
        }

        /// <summary>
        /// Returns environment and version information
        /// </summary>
        /// <returns>a well formatted string with environment and version information</returns>
        public static string GetEnvironmentInfo()
        {
            // Log Environment
            return string.Format("Time: {0}\n", System.DateTime.Now)
                   + string.Format("OS & CLR Version: {0} / {1}\n", System.Environment.OSVersion, System.Environment.Version)
                   + string.Format("Program Version: {0} Version: {1}\n", Resource.ToolsProgramName, GetCurrentVersion() + "[" + GetSvnVersion() + "]")
                   + string.Format("Help Version: {0}\n", UserConfiguration.Instance.HelpVersion);
        }
    }
}
