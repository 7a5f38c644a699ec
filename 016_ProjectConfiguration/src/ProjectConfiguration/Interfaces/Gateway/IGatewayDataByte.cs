using System.Collections.Generic;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Target.Hardware;

namespace MeldaRo.ProjectConfiguration.Interfaces.Gateway
{
    /// <summary>
    /// Interface for abstract data handling for Inputs and Outputs.
    /// </summary>
    public interface IGatewayDataByte : ICreatedRepositoryItem, IConfigurationItem, IRepositoryItem
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the data bits.
        /// </summary>
        /// <value>
        /// The data bits.
        /// </value>
        IList<IGatewayDataBit> DataBits { get; }

        /// <summary>
        /// Gets or sets the index of the io.
        /// </summary>
        /// <value>
        /// The index of the io.
        /// </value>
        uint IoIndex { get; }

        /// <summary>
        /// Gets or sets the type of the io.
        /// </summary>
        /// <value>
        /// The type of the io.
        /// </value>
        IoTypes IoType { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is custom.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is custom; otherwise, <c>false</c>.
        /// </value>
        bool IsCustom { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is enabled; otherwise, <c>false</c>.
        /// </value>
        bool IsUsed { get; }

        /// <summary>
        /// Gets the total index of this instance when Io Types are ignored.
        /// </summary>
        /// <value>
        /// The index of the total.
        /// </value>
        int TotalIndex { get; }

        /// <summary>
        /// Gets or sets the update interval.
        /// </summary>
        /// <value>
        /// The update interval.
        /// </value>
        int UpdateInterval { get; set; }

        #endregion

        /// <summary>
        /// Updates the io data. This method is used when the updateinterval has changed.
        /// </summary>
        /// <param name="ioType">Type of the io.</param>
        /// <param name="index">The index.</param>
        void UpdateIoData(IoTypes ioType, uint index);
    }
}
