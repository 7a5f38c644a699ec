using System.Xml.Linq;

namespace MeldaRo.ProjectConfiguration.Interfaces.Configuration
{
    // Interface shared with GUI and PC - Compiler
    public interface IConfigurationItemTarget
    {
        #region Public Properties

        /// <summary>
        /// Gets/sets the XElement that generates the target configuration
        /// </summary>
        XElement TargetConfiguration { get; set; }

        #endregion
    }
}
