using System.Windows;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;

namespace MeldaRo.ProjectConfiguration.Interfaces.Logic
{
    /// <summary>
    /// Interface for a connection item
    /// </summary>
    public interface IConfigurationItemLogic : IDraggable, IConfigurationItem
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the position.
        /// </summary>
        /// <value>The position.</value>
        Vector Position { get; set; }

        /// <summary>
        /// Gets z index in logic page GUI.
        /// </summary>
        /// <value>The index of the Z.</value>
        int ZIndex { get; }

        #endregion


    }
}
