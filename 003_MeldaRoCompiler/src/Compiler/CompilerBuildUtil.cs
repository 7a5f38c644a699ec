/*
 * Build steps for two special kinds of block, each working on the shared CompilerBuildData. A
 * custom function block is compiled into its ordered sub-blocks, which are appended to the build's
 * block list. Its group outputs are then fed from the inner sources. A fast shut-off block adds an
 * output mapping that drives its bypass output pin from whatever feeds its input at position 7.
 */
using NLog;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.Interfaces.Gateway;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.Tools.Safe;
using System.Linq;

namespace MeldaRo.Compiler
{
    internal static class CompilerBuildUtil
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Returns the next free target index produced by BuildTargetConfiguration, so callers can
        /// chain it into the next block. Sub-blocks are appended in OrderedFunctionBlocks order,
        /// after they have been configured.
        /// </summary>
        internal static uint BuildCustomFunctionBlock(uint targetFunctionBlockIndex, bool resolveExternals,
            IConfigurationItemCustomFunctionBlock customFunctionBlock, string functionBlockName, CompilerBuildData buildData)
        {
            Logger.Info("Processing custom function block {0}, sub-blocks = {1}, starting-target-index = {2}.",
                functionBlockName, customFunctionBlock.OrderedFunctionBlocks.Count, targetFunctionBlockIndex);
            targetFunctionBlockIndex = customFunctionBlock.BuildTargetConfiguration(targetFunctionBlockIndex, resolveExternals);
            buildData.FunctionBlocks.AddRange(customFunctionBlock.OrderedFunctionBlocks);
            foreach (ICompilerOutputMapping outputMapping in customFunctionBlock.OutputMappings)
            {
                // The sink of every mapping must belong to a group; any other sink throws and
                // stops the build.
                IConfigurationItemGroup configurationItemGroup = outputMapping.Sink.PortProvider as IConfigurationItemGroup;
                if (configurationItemGroup == null)
                {
                    throw new MeldaRoException("Output mappings of a custom function block shall have group outputs only, sink = {0}!", outputMapping.Sink.PortProvider);
                }
                // Feeding the group's port on the custom block from the inner source pin lets
                // wiring outside the custom block read the inner result.
                configurationItemGroup.CustomFunctionBlockPort.IoPin.SetInputFeed(outputMapping.Source.IoPin);
            }
            return targetFunctionBlockIndex;
        }

        /// <summary>
        /// The provider must be a fast shut-off block; otherwise the as-cast gives null and the
        /// next line throws. No mapping is created when the bypass output pin is null or when the
        /// input at position 7 has no connection.
        /// </summary>
        internal static void BuildFastShutOffFunctionBlock(IConfigurationItemPortProvider functionBlock, string functionBlockName, CompilerBuildData buildData)
        {
            IConfigurationItemFastShutOff configurationItemFastShutOff = functionBlock as IConfigurationItemFastShutOff;
            IoPin fastShutOffBypassOutput = configurationItemFastShutOff.FastShutOffBypassOutput;
            Logger.Info("Processing Fast Shut-Off function block {0}, bypass enable = {1}, bypass output = {2}.",
                functionBlockName, configurationItemFastShutOff.FastShutOffBypassEnable, (fastShutOffBypassOutput != null) ? fastShutOffBypassOutput.ToString() : "<null>");
            if (fastShutOffBypassOutput != null)
            {
                // Only the first connection of the input at position 7 is used as the bypass
                // source.
                var configurationItemPorts = functionBlock.InputPorts.ElementAt(7).ConfigurationItemPorts;
                if (configurationItemPorts.Count > 0)
                {
                    IConfigurationItemPort configurationItemPort = configurationItemPorts[0];
                    string sinkName = string.Format("{0}.Bypass", functionBlock.Name);
                    // The synthetic sink named "<block>.Bypass" carries the bypass pin, so the
                    // mapping can drive that pin from the connected output.
                    CompilerInternalInputPort sink = new CompilerInternalInputPort
                    {
                        Name = sinkName,
                        IoPin = fastShutOffBypassOutput
                    };
                    CompilerOutputMapping compilerOutputMapping = new CompilerOutputMapping
                    {
                        Source = (IConfigurationItemOutputPort)configurationItemPort,
                        Sink = sink
                    };
                    buildData.OutputMappings.Add(compilerOutputMapping);
                    Logger.Info("Created output mapping for bypass: {0}.", compilerOutputMapping);
                }
            }
        }
    }
}
