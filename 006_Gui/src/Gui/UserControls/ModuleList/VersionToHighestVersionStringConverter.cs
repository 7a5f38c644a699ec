namespace MeldaRo.Gui.UserControls.ModuleList
{
    using static ProjectConfiguration.HardwareConfiguration.ModuleVersionCodeExtensions;
    using ProjectConfiguration.Interfaces;
    using System;
    using System.Windows.Data;

    /// <summary>
    /// Converts the version string to a string containing the highest supported version. If an lower version is currently set, it will add a "or higher" to it.
    /// </summary>
    public class VersionToHighestVersionStringConverter : IValueConverter
    {
        private ModuleVersion? myHighestVersion;

        /// <summary>
        /// Gets the highest version of the GUI.
        /// </summary>
        /// <value>
        /// The highest version.
        /// </value>
        private ModuleVersion HighestVersion
        {
            get
            {
                if (!this.myHighestVersion.HasValue)
                {
                    this.myHighestVersion = ModuleVersion.V9;
                }

                return this.myHighestVersion.Value;
            }
        }

        /// <summary>
        /// Converts the version string to a string containing the highest supported version. If an lower version is currently set, it will add a "or higher" to it.
        /// </summary>
        /// <param name="value">The <see cref="ICpuModule"/>.</param>
        /// <param name="targetType">Not used, since no binding.</param>
        /// <param name="parameter">Not used, since no binding.</param>
        /// <param name="culture">Not used, since no binding.</param>
        /// <returns>
        /// The "or higher" text or an empty string.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var result = string.Empty;
            var module = value as ICpuModule;

            ModuleVersion? moduleVersion = (module == null) ? default(ModuleVersion?) : module.Version;
            ModuleVersion? highestVersion = this.HighestVersion;
            if (moduleVersion < highestVersion && moduleVersion != ModuleVersion.Unknown)
            {
                result = Resources.Resource.GuiVersionOrHigher;
            }

            return result;
        }

        /// <summary>
        /// Not used, since no binding.
        /// </summary>
        /// <param name="value">Not used, since no binding.</param>
        /// <param name="targetType">Not used, since no binding.</param>
        /// <param name="parameter">Not used, since no binding.</param>
        /// <param name="culture">Not used, since no binding.</param>
        /// <returns>
        /// Always null.
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
