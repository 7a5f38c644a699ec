using System.ComponentModel;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;

namespace MeldaRo.ProjectConfiguration.Interfaces.Configuration
{
    /// <summary>
    /// Interface that is provided by viewmodels indicating that they are updated when the io pin changes.
    /// </summary>
    public interface IIoPinIsActiveViewModel : INotifyPropertyChanged
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the io pin to link.
        /// </summary>
        /// <value>The io pin.</value>
        IoPin IoPin { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is active.
        /// </summary>
        /// <value><c>true</c> if this instance is active; otherwise, <c>false</c>.</value>
        bool IsActive { get; set; }

        #endregion
    }
}
