#region using Directives

using System.Windows;
using System.Windows.Documents;
using NLog;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.HardwareConfiguration;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.LogicConfiguration;
using MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks;

#endregion

namespace MeldaRo.ProjectConfiguration.Interfaces
{
    /// <summary>
    /// Defines the <see cref="IFunctionBlock" />.
    /// </summary>
    public interface IFunctionBlock : IConfigurationItemFunctionBlock, IPortProvider
    {
        #region Properties
        
        /// <summary>
        /// Gets or sets the AdornerOffset.
        /// </summary>
        Vector AdornerOffset { get; set; }

        /// <summary>
        /// Gets or sets the Size.
        /// </summary>
        Size Size { get; set; }

        /// <summary>
        /// Gets or sets the AdornerSize.
        /// </summary>
        Size AdornerSize { get; set; }

        /// <summary>
        /// Gets the NumberOfInputs.
        /// </summary>
        int NumberOfInputs { get; }

        /// <summary>
        /// Gets the NumberOfOutputs.
        /// </summary>
        int NumberOfOutputs { get; }

        /// <summary>
        /// Gets the ParameterDescription.
        /// </summary>
        FlowDocument ParameterDescription { get; }
        
        #endregion

        #region Methods

        /// <summary>
        /// The OnTargetConfigurationUpdated.
        /// </summary>
        void OnTargetConfigurationUpdated();

        /// <summary>
        /// The ResizeHeight.
        /// </summary>
        /// <param name="height">The height<see cref="double"/>.</param>
        void ResizeHeight(double height);

        /// <summary>
        /// Assigns a new CpuModule.
        /// </summary>
        void ChangeCpuModule(ICpuModule cpuModule);

        #endregion
    }
}
