namespace MeldaRo.ProjectConfiguration.Interfaces.Configuration
{
    /// <summary>
    /// Interface for classes that are draggable
    /// </summary>
    public interface IDraggable
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets a value indicating whether this instance is dragged.
        /// </summary>
        /// <value><c>true</c> if this instance is dragged; otherwise, <c>false</c>.</value>
        bool IsDragged { get; set; }

        #endregion
    }
}
