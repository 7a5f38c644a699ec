namespace MeldaRo.Compiler
{
    /// <summary>
    /// This interface extends the context for operations performed by the compiler.
    /// </summary>
    public interface ICompilerContext
    {
        #region Properties
        /// <summary>
        /// Set to <c>true</c> to indicate a successful compiler run, otherwise the configuration has errors.
        /// </summary>
        bool Result { get; set; }

        /// <summary>
        /// Information about the current validation.
        /// </summary>
        ValidationDescriptor ValidationInfo { get; }
        #endregion
    }
}
