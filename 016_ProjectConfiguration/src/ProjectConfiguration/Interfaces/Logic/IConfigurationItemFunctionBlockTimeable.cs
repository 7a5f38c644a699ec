namespace MeldaRo.ProjectConfiguration.Interfaces.Logic
{
    /// <summary>
    ///   Interface for function blocks whose timing can be checked against the cpu cycle time.
    /// </summary>
    public interface IConfigurationItemFunctionBlockTimeable
    {
        /// <summary>
        /// Gets the timing errors.
        /// </summary>
        /// <param name="cpuCycleTime">The cpu cycle time.</param>
        /// <returns>Possible timing errors.</returns>
        FunctionBlockErrorTypes GetTimingErrors(int cpuCycleTime);
    }
}
