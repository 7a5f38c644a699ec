/*
 * Helpers that trace wiring through jump labels in the logic configuration and bind function block
 * I/O pins for the target. DeduceJumpLabelSource follows a chain of jump labels back to the last
 * label source. IsOutputPortResolvable and ResolveOutputPort use it to swap a jump-label sink's
 * output for the output that really drives it. ResolveInputPorts then feeds each input pin from
 * that resolved output. UpdateForTargetConfiguration builds the output masks and then assigns the
 * output pins through SetOutputIoPinNumber. Problems come back either as FunctionBlockErrorTypes
 * flags or as a MeldaRoException.
 */
using System.Linq;
using NLog;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Gateway;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.Target.Hardware;
using MeldaRo.Tools.Safe;

namespace MeldaRo.Compiler
{
    internal static class CompilerAuxiliaryExtensions
    {
        /// <summary>
        /// Follows chained jump labels recursively. If the first input of the given source is fed
        /// by exactly one output whose provider is a jump-label sink with its own JumpLabelSource,
        /// the walk continues from that source. Otherwise the argument itself is returned,
        /// including null. A non-null argument must have at least one input port, because First
        /// throws on an empty sequence.
        /// </summary>
        internal static IConfigurationItemPortProvider DeduceJumpLabelSource(this IConfigurationItemPortProvider jumpLabelSource)
        {
            if (jumpLabelSource != null)
            {
                IConfigurationItemOutputPort connectedOutput = GetConnectedOutput(jumpLabelSource.InputPorts.First());
                if (connectedOutput != null
                    && connectedOutput.PortProvider is IConfigurationItemJumpLabelSink)
                {
                    IConfigurationItemPortProvider jumpLabelSource2 = (connectedOutput.PortProvider as IConfigurationItemJumpLabelSink).JumpLabelSource;
                    if (jumpLabelSource2 != null)
                    {
                        return DeduceJumpLabelSource(jumpLabelSource2);
                    }
                }
            }
            return jumpLabelSource;
        }

        /// <summary>
        /// Returns null when the input has zero connections or more than one, so callers cannot
        /// tell those two cases apart. The cast assumes that the single connected port is an output
        /// port.
        /// </summary>
        internal static IConfigurationItemOutputPort GetConnectedOutput(this IConfigurationItemInputPort inputPort)
        {
            if (inputPort.ConfigurationItemPorts.Count != 1)
            {
                return null;
            }
            return (IConfigurationItemOutputPort)(object)inputPort.ConfigurationItemPorts[0];
        }

        /// <summary>
        /// A disabled input always yields NoError. An enabled input whose connection count is not
        /// exactly 1 yields InputNotConnected. A single connection from a jump-label sink whose
        /// chain does not resolve yields JumpLabelUnresolved. The check uses NumberOfConnections,
        /// while GetConnectedOutput counts ConfigurationItemPorts.
        /// </summary>
        internal static FunctionBlockErrorTypes IsInputPortConnected(this IConfigurationItemInputPort inputPort)
        {
            FunctionBlockErrorTypes functionBlockErrorTypes = FunctionBlockErrorTypes.NoError;
            if (inputPort.IsEnabled)
            {
                if (inputPort.NumberOfConnections == 1)
                {
                    IConfigurationItemOutputPort configurationItemOutputPort = (IConfigurationItemOutputPort)(object)inputPort.ConfigurationItemPorts[0];
                    IConfigurationItemPortProvider jumpLabelSource;
                    if (configurationItemOutputPort.PortProvider is IConfigurationItemJumpLabelSink && !configurationItemOutputPort.IsOutputPortResolvable(out jumpLabelSource))
                    {
                        functionBlockErrorTypes |= FunctionBlockErrorTypes.JumpLabelUnresolved;
                    }
                }
                else
                {
                    functionBlockErrorTypes |= FunctionBlockErrorTypes.InputNotConnected;
                }
            }
            return functionBlockErrorTypes;
        }

        /// <summary>
        /// The port's provider must be a jump-label sink; otherwise the as-cast gives null and the
        /// member access throws. jumpLabelSource is assigned even when the result is false. True
        /// requires a deduced source with exactly one input port, and that input must have exactly
        /// one connection.
        /// </summary>
        internal static bool IsOutputPortResolvable(this IConfigurationItemOutputPort outputPort,
            out IConfigurationItemPortProvider jumpLabelSource)
        {
            bool result = false;
            IConfigurationItemJumpLabelSink configurationItemJumpLabelSink = outputPort.PortProvider as IConfigurationItemJumpLabelSink;
            jumpLabelSource = configurationItemJumpLabelSink.JumpLabelSource.DeduceJumpLabelSource();
            if (jumpLabelSource != null && jumpLabelSource.InputPorts.Count() == 1
                && jumpLabelSource.InputPorts.First().ConfigurationItemPorts.Count == 1)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// num is a parallel index into FunctionBlockBase.Inputs and, for custom blocks, into
        /// LogicPageInputs. Those collections must therefore line up position by position with
        /// InputPorts.
        /// </summary>
        internal static void ResolveInputPorts(this IConfigurationItemFunctionBlock functionBlock, bool resolveExternals)
        {
            int num = 0;
            foreach (IConfigurationItemInputPort input in functionBlock.InputPorts)
            {
                if (input.IsEnabled && input.NumberOfConnections == 1)
                {
                    // Resolving first makes the pin point at the real driving output rather than
                    // at a jump-label sink.
                    IConfigurationItemOutputPort configurationItemOutputPort = ((IConfigurationItemOutputPort)(object)input.ConfigurationItemPorts[0]).ResolveOutputPort();
                    input.IoPin.SetInputFeed(configurationItemOutputPort.IoPin);
                    IConfigurationItemCustomFunctionBlock configurationItemCustomFunctionBlock = functionBlock as IConfigurationItemCustomFunctionBlock;
                    if (configurationItemCustomFunctionBlock != null && resolveExternals)
                    {
                        // With resolveExternals, the matching logic-page input inside the custom
                        // block receives the same external feed, so its inner blocks read the
                        // outside driver.
                        configurationItemCustomFunctionBlock.LogicPageInputs[num].ConfigurationItemPort.IoPin.SetInputFeed(configurationItemOutputPort.IoPin);
                    }
                }
                // This check runs for every input, including disabled or unconnected ones. If the
                // port's pin differs from the base's input at the same index, the build aborts
                // with an exception.
                if (!input.IoPin.Equals(functionBlock.FunctionBlockBase.Inputs[num]))
                {
                    throw new MeldaRoException("Io Pins are not equal! {0} {1}", input.IoPin, functionBlock.FunctionBlockBase.Inputs[num]);
                }
                num++;
            }
        }

        /// <summary>
        /// If the output belongs to a resolvable jump-label sink, it is replaced by the output
        /// connected to the label source's single input. An unresolvable sink is returned
        /// unchanged. When the resulting provider is a gateway input bit, its pin is fed from the
        /// gateway byte's IoType, IoIndex and bit number.
        /// </summary>
        internal static IConfigurationItemOutputPort ResolveOutputPort(this IConfigurationItemOutputPort outputPort)
        {
            IConfigurationItemOutputPort result = outputPort;
            IConfigurationItemPortProvider jumpLabelSource;
            if (outputPort.PortProvider is IConfigurationItemJumpLabelSink
                && outputPort.IsOutputPortResolvable(out jumpLabelSource))
            {
                result = (IConfigurationItemOutputPort)(object)jumpLabelSource.InputPorts.First().ConfigurationItemPorts[0];
            }
            IConfigurationItemGatewayInputBit configurationItemGatewayInputBit = result.PortProvider as IConfigurationItemGatewayInputBit;
            if (configurationItemGatewayInputBit != null)
            {
                ICustomDataBit dataBit = configurationItemGatewayInputBit.DataBit;
                IGatewayDataByte dataByte = dataBit.DataByte;
                result.IoPin.SetInputFeed(dataByte.IoType, dataByte.IoIndex, (uint)dataBit.Bit);
            }
            return result;
        }

        internal static void SetOutputIoPinNumber(this IConfigurationItemFunctionBlock functionBlock)
        {
            // Block numbers below 256 map to Temporary with index = number. From 256 upward they
            // map to Temporary2 with index = number % 256. For example, 300 gives Temporary2 index
            // 44. 556 also gives index 44, because the modulo wraps again.
            IoTypes ioTypes = (functionBlock.FunctionBlockBase.Number < 256) ? IoTypes.Temporary : IoTypes.Temporary2;
            uint index = (functionBlock.FunctionBlockBase.Number < 256) ? functionBlock.FunctionBlockBase.Number : (functionBlock.FunctionBlockBase.Number % 256u);
            functionBlock.IoType = ioTypes;
            foreach (IConfigurationItemOutputPort outputPort in functionBlock.OutputPorts)
            {
                // Only pins with a nonzero IoType are renumbered. Every such output of the block
                // gets the same index and type.
                if (outputPort.IoPin.IoType != 0)
                {
                    outputPort.IoPin.Index = index;
                    outputPort.IoPin.IoType = ioTypes;
                }
            }
        }

        /// <summary>
        /// Each enabled output adds bit Index to OutputMask, and each inverted output adds the same
        /// bit to NegateOuputMask. For example, enabled outputs at indices 0 and 2 give a mask of
        /// 5. The addition acts as a bitwise OR only while no two ports share an Index. Pin numbers
        /// are assigned after the masks are stored.
        /// </summary>
        internal static void UpdateForTargetConfiguration(this IConfigurationItemFunctionBlock functionBlock)
        {
            int outputMask = 0;
            int negateOutputMask = 0;
            foreach (IConfigurationItemOutputPort outputPort in functionBlock.OutputPorts)
            {
                if (outputPort.IsEnabled)
                {
                    outputMask += 1 << (int)outputPort.Index;
                }
                if (outputPort.IsInverted)
                {
                    negateOutputMask += 1 << (int)outputPort.Index;
                }
            }
            functionBlock.OutputMask = (uint)outputMask;
            functionBlock.NegateOuputMask = (uint)negateOutputMask;
            functionBlock.SetOutputIoPinNumber();
        }
    }
}
