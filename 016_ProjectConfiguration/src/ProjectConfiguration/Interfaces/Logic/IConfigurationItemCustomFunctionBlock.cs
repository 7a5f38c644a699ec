using System.Collections.Generic;
using MeldaRo.ProjectConfiguration.Interfaces.Gateway;

namespace MeldaRo.ProjectConfiguration.Interfaces.Logic
{
    /// <summary>
    /// Interface for a abstract custom function block
    /// </summary>
    public interface IConfigurationItemCustomFunctionBlock : IConfigurationItemFunctionBlock
    {
        #region InitializeCompilerBackEndItems

        /// <summary>
        /// Builds the target configuration.
        /// </summary>
        /// <param name="targetFunctionBlockIndex">Index of the target function block.</param>
        /// <param name="resolveExternals">if set to <c>true</c> [resolve externals].</param>
        /// <returns>the number of function blocks this container uses in the target configuration.</returns>
        uint BuildTargetConfiguration(uint targetFunctionBlockIndex, bool resolveExternals);

        /// <summary>
        /// Builds the target configuration do post build.
        /// </summary>
        /// <param name="cpuCycleTime">The cpu cycle time.</param>
        void BuildTargetConfigurationDoPostBuild(int cpuCycleTime);

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the order target.
        /// </summary>
        /// <value>The order target.</value>
        List<IConfigurationItemFunctionBlock> OrderedFunctionBlocks { get; }

        /// <summary>
        /// Gets the output mappings.
        /// </summary>
        /// <value>The output mappings.</value>
        List<ICompilerOutputMapping> OutputMappings { get; }
        /// <summary>
        /// Gets the logic page inputs.
        /// </summary>
        /// <value>
        /// The logic page inputs.
        /// </value>
        IList<IConfigurationItemGroup> LogicPageInputs { get; }

        #endregion
    }
}
