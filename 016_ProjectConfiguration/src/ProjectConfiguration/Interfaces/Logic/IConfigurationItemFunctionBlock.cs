using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;

namespace MeldaRo.ProjectConfiguration.Interfaces.Logic
{
    /// <summary>
    /// Provides methods that are used to configure logic elements
    /// </summary>
    public interface IConfigurationItemFunctionBlock : IConfigurationItemPortProvider, IConfigurationItemTarget
    {
        #region Public Properties

        /// <summary>
        /// Gets the CPU usage.
        /// </summary>
        /// <value>The CPU usage.</value>
        double CpuUsage { get; }

        /// <summary>
        /// Gets the configuration block count.
        /// </summary>
        /// <remarks>
        /// This number is the number of function blocks this IConfigurationItemFunctionBlock
        /// configures in target logic
        /// </remarks>
        /// <value>The configuration block count.</value>
        uint ConfigurationBlockCount { get; }

        /// <summary>
        /// Gets custom error that were generated while editing config.
        /// </summary>
        /// <value>Custom error.</value>
        FunctionBlockErrorTypes CustomErrors { get; }

        /// <summary>
        /// Gets or sets the errors.
        /// </summary>
        /// <value>The errors.</value>
        FunctionBlockErrorTypes Errors { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance has an error.
        /// </summary>
        /// <value><c>true</c> if this instance has an error; otherwise, <c>false</c>.</value>
        bool HasError { get; }

        /// <summary>
        /// Gets or sets the function block base.
        /// </summary>
        /// <value>The function block base.</value>
        FunctionBlockBase FunctionBlockBase { get; }

        /// <summary>
        /// Gets or sets the index of the function block.
        /// </summary>
        /// <value>The index of the function block.</value>
        uint FunctionBlockIndex { get; set; }

        /// <summary>
        /// Gets or sets the index of the output mask.
        /// </summary>
        /// <remarks>StateMap.NegateOuputMask</remarks>
        uint NegateOuputMask { get; set; }

        /// <summary>
        /// Gets or sets the index of the output mask.
        /// </summary>
        /// <remarks>StateMap.OutputMask</remarks>
        uint OutputMask { get; set; }
        
        bool IsGroupable { get; }

        #endregion

        void OnInitialized();
    }
}
