/*
 * Compacts connections when a function block shrinks its number of inputs, and supplies small
 * timing-check helpers. ChangeNumberOfInputs finds connected inputs that fall beyond the new count
 * inside a window of equivalent inputs and moves each one into a free slot below the count.
 * TransferConnectionsFromPort does the moving through the block's logic page. When configured, it
 * moves the matching outputs in step and reports each move through the callback. TimingUtil
 * compares a timing value with the CPU cycle time and maps the result to an error type.
 */
using System;
using System.Linq;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.LogicConfiguration.Ports;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks
{
    public sealed class EquivalentPortReducer
    {
        private readonly Action<int, int> myCallback;
        private readonly bool myChangeEquivalentOutput;
        private readonly IFunctionBlock myFunctionBlock;
        /// <summary>
        /// Length of the window of interchangeable inputs; int.MaxValue lets the window run to the
        /// last input.
        /// </summary>
        private readonly int myNumberOfEquivalentPorts;
        /// <summary>
        /// Index of the first output that pairs with the first equivalent input; it is only used
        /// when outputs are moved together with inputs.
        /// </summary>
        private readonly int myOutputStartIndex;
        private readonly int myStartIndexOfEquivalentPorts;

        internal EquivalentPortReducer(IFunctionBlock functionBlock, bool changeEquivalentOutput = false, int startIndexOfEquivalentPorts = 0,
            int numberOfEquivalentPorts = int.MaxValue, int outputStartIndex = 0, Action<int, int> callback = null)
        {
            myFunctionBlock = functionBlock;
            myCallback = callback;
            myChangeEquivalentOutput = changeEquivalentOutput;
            myStartIndexOfEquivalentPorts = startIndexOfEquivalentPorts;
            myNumberOfEquivalentPorts = numberOfEquivalentPorts;
            myOutputStartIndex = outputStartIndex;
        }

        /// <summary>
        ///     reconnect ports
        /// </summary>
        /// <param name="numberOfInputs">new number of inputs</param>
        internal void ChangeNumberOfInputs(int numberOfInputs)
        {
            int oldSize = myFunctionBlock.NumberOfInputs;
            if (oldSize > numberOfInputs)
            {
                // Indices are taken before Skip, so Index is the absolute position in Inputs and
                // not the position inside the window.
                var inputs = myFunctionBlock.Inputs.Select((p, i) => new {Port = p, Index = i}).Skip(myStartIndexOfEquivalentPorts).Take(myNumberOfEquivalentPorts).ToList();
                // Despite the name, these are the free slots: inputs below the new count that have
                // no connection.
                var usedInputs = inputs.Take(numberOfInputs).Where(input => input.Port.NumberOfConnections == 0);
                // Pairs each connected input beyond the new count with a free slot, in order. Zip
                // stops at the shorter sequence, so surplus connected inputs stay where they are.
                // Example: window of four inputs shrunk to two, with input 0 connected, 1 empty, 2
                // empty and 3 connected, moves 3 to 1.
                foreach (var port in inputs.Skip(numberOfInputs).Take(oldSize - numberOfInputs).Where(input => input.Port.NumberOfConnections > 0).Zip(usedInputs, (used, unused) => new { used, unused }))
                {
                    var usedIndex = port.used.Index;
                    var unusedIndex = port.unused.Index;
                    TransferConnectionsFromPort(port.used.Port, port.unused.Port);
                    if (myChangeEquivalentOutput)
                    {
                        // Shifts an input index into output numbering. Example: inputs start at 2
                        // and outputs at 0, so input 3 maps to output 1.
                        var indexCorrection = myOutputStartIndex - myStartIndexOfEquivalentPorts;
                        var usedOutput = myFunctionBlock.Outputs[(usedIndex + indexCorrection)];
                        var unusedOutput = myFunctionBlock.Outputs[(unusedIndex + indexCorrection)];
                        TransferConnectionsFromPort(usedOutput, unusedOutput);
                    }
                    // Reports the vacated index and the receiving index, both absolute, so owners
                    // can move their per-port settings too.
                    myCallback?.Invoke(usedIndex, unusedIndex);
                }
            }
        }

        private void TransferConnectionsFromPort(IPort from, IPort to)
        {
            // The peer list is copied before the removal below, which would otherwise empty it.
            var connectedPorts = ((IConfigurationItemPort) from).ConfigurationItemPorts.ToList();
            myFunctionBlock.LogicPage.RemoveConnectionsForPort(from);
            // Clears any existing connections on the target so it ends up with only the moved
            // ones.
            myFunctionBlock.LogicPage.RemoveConnectionsForPort(to);
            connectedPorts.ForEach(connectedPort => myFunctionBlock.LogicPage.AddConnection(to, connectedPort));
            ((ITreeViewItem) to).TagName = ((ITreeViewItem) from).TagName;
            ((IConfigurationItemPort) to).IsInverted = ((IConfigurationItemPort) from).IsInverted;
            ((ITreeViewItem) from).TagName = string.Empty;
            ((IConfigurationItemPort) from).IsInverted = false;
        }
    }

    internal static class TimingUtil
    {
        internal static void CheckTiming(uint timingValue, int cpuCycleTime, ref bool isValid)
        {
            // Once false, the flag stays false, so several checks can be chained into one result.
            // The comparison promotes both operands to long.
            isValid = isValid && cpuCycleTime <= timingValue;
        }

        internal static bool CheckTiming(uint timingValue, int cpuCycleTime)
        {
            return cpuCycleTime <= timingValue;
        }

        internal static ProjectConfiguration.Interfaces.Logic.FunctionBlockErrorTypes GetError(bool isValid)
        {
            return isValid ? ProjectConfiguration.Interfaces.Logic.FunctionBlockErrorTypes.NoError
                : ProjectConfiguration.Interfaces.Logic.FunctionBlockErrorTypes.InvalidTiming;
        }
    }
}
