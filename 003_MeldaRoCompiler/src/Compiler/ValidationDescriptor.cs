namespace MeldaRo.Compiler
{
    /// <summary>
    /// This class describes the configuration validation to be performed.
    /// </summary>
    public sealed class ValidationDescriptor
    {
        #region Properties

        /// <summary>
        /// <c>true</c> to additionally check timing errors with respect to the CPU cycle time (if supported!).
        /// </summary>
        internal bool CheckTiming { get; set; }

        /// <summary>
        /// Cycle time of this CPU in ms. This property is only valid if CheckTiming is true.
        /// </summary>
        internal int CpuCycleTime { get; set; }

        #endregion


        #region Methods

        /// <summary>
        /// Setters are internal, so only this assembly sets these values. CpuCycleTime is printed
        /// even when CheckTiming is false, where it carries no meaning.
        /// </summary>
        public override string ToString()
        {
            return string.Format("check-timing = {0}, CPU-cycle-time = {1}", CheckTiming, CpuCycleTime);
        }

        #endregion
    }
}
