using System.Windows;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.LogicConfiguration;

namespace MeldaRo.ProjectConfiguration.Interfaces
{
    /// <summary>
    /// Defines the <see cref="IFunctionBlockOnOffDelay" />.
    /// </summary>
    public interface IFunctionBlockOnOffDelay : IConfigurationItemFunctionBlock, IConfigurationItemPortProvider
    {
        #region Properties

        /// <summary>
        /// Gets or sets the Delay.
        /// </summary>
        uint Delay { get; set; }
        
        #endregion
    }
}
