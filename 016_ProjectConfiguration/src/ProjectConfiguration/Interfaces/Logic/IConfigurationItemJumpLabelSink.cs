namespace MeldaRo.ProjectConfiguration.Interfaces.Logic
{
    /// <summary>
    /// Interface for a jump instruction sink item
    /// </summary>
    public interface IConfigurationItemJumpLabelSink
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the jump label source.
        /// </summary>
        /// <value>The jump label source.</value>
        IConfigurationItemPortProvider JumpLabelSource { get; }

        #endregion
    }
}
