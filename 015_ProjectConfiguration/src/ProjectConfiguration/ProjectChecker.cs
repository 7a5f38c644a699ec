/*
 * Checks a Station's logic configuration against its target data and records the result in Valid.
 * WasInvalid latches any failed run. Check resets the shared state and walks the station's logic
 * pages, descending into serialized custom function block pages. On the way it registers each
 * function block by index and checks each connection. It then compares the registered blocks with
 * the "FunctionBlock" entries of the target data. Every problem goes through InvalidateProject,
 * which logs and clears Valid without stopping the walk, so one run can log several problems.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.IoConfiguration;
using MeldaRo.ProjectConfiguration.LogicConfiguration;
using MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks;
using MeldaRo.ProjectConfiguration.LogicConfiguration.Ports;
using MeldaRo.ProjectConfiguration.Target.Hardware;

namespace MeldaRo.ProjectConfiguration
{
    public class ProjectChecker
    {
        /// <summary>
        /// Registry of function blocks keyed by FunctionBlockIndex. CheckFunctionBlock fills it
        /// during the page walk, CheckTargetData reads it afterwards, and Initialize clears it.
        /// </summary>
        private readonly Dictionary<uint, IFunctionBlock> myFunctionBlocks = new Dictionary<uint, IFunctionBlock>();
        /// <summary>
        /// Set when some custom function block's group page is not serialized; in that case
        /// CheckTargetData tolerates target entries that no block claims.
        /// </summary>
        private bool myContainsNotSerializedFunctionBlocks;
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public ProjectChecker()
        {
            // Puts the checker in the valid state before any Check has run.
            Initialize();
        }

        #region Properties

        public bool Valid { get; private set; }

        /// <summary>
        /// Once any Check ends invalid this stays true: Check only ORs into it and Initialize never
        /// resets it.
        /// </summary>
        public bool WasInvalid { get; private set; }

        #endregion

        public void Check(Station station)
        {
            Logger.Info("Check Project data");
            // Without this reset, blocks from a previous run would be reported as duplicates and
            // an old failure would keep Valid false.
            Initialize();

            try
            {
                foreach (var logicPage in station.LogicPages)
                {
                    CheckLogicPage(logicPage);
                }

                // Must follow the page walk, because it relies on myFunctionBlocks and
                // myContainsNotSerializedFunctionBlocks being complete.
                CheckTargetData(station.TargetXElements);
            }
            catch (Exception ex)
            {
                // Any exception, including one thrown while walking pages, invalidates the project
                // instead of leaving Check.
                InvalidateProject($"TargetData Exception occured: {ex.Message}");
            }

            Logger.Info("Project data check result: {0}", Valid);
            WasInvalid |= !Valid;
        }

        /// <summary>
        /// Only sinks whose pin type is Temporary or Temporary2 are traced back to a function
        /// block. Temporary2 pins are numbered 256 below the block index, so block index 300 must
        /// appear on pin index 44.
        /// </summary>
        private void CheckConnection(InputPort sink, OutputPort source)
        {
            if (sink.IoPin == null)
            {
                // ignore JumpLabelSources
                Logger.Debug("Skip JumpLabelSource");
                // A sink without a pin is skipped entirely, including the Invalid type test below.
                return;
            }

            switch (sink.IoPin.IoType)
            {
                case IoTypes.Temporary:
                    CheckFunctionBlockPort(sink, source);
                    break;
                case IoTypes.Temporary2:
                    CheckFunctionBlockPort(sink, source, 256);
                    break;
            }

            // check if DataType fits (e.g. Function Blocks only take Bits as In- or Outputs)
            if (sink.IoPin.IoType == IoTypes.Invalid ||
                (source.IoPin != null && source.IoPin.IoType == IoTypes.Invalid))
            {
                InvalidateProject($"Found illegal connection:\n\tSink: {sink}\n\tSource: {source}");
            }
        }

        /// <summary>
        /// A different object with an index already taken invalidates the project; meeting the same
        /// object again is accepted and changes nothing.
        /// </summary>
        private void CheckFunctionBlock(IFunctionBlock functionBlock)
        {
            if (functionBlock is CustomFunctionBlock)
            {
                // CustomFunctionBlocks are just saved references and dont exist in the target data
                return;
            }

            var index = functionBlock.FunctionBlockIndex;

            if (myFunctionBlocks.ContainsKey(index))
            {
                if (!ReferenceEquals(myFunctionBlocks[index], functionBlock))
                {
                    InvalidateProject(
                        $"FunctionBlock ({functionBlock.Name}/{functionBlock.Id}) with Index {index} is already registered ({myFunctionBlocks[index].Name}/{myFunctionBlocks[index].Id})");
                }
            }
            else
            {
                myFunctionBlocks.Add(index, functionBlock);
            }
        }


        private void CheckFunctionBlockPort(InputPort sink, OutputPort source, int offset = 0)
        {
            if (!CheckFunctionBlockPortRec(sink, source, offset))
            {
                InvalidateProject($"Illegal FunctionBlock Port found\n\tSink: {sink}\n\tSource: {source}");
            }
        }

        /// <summary>
        /// Follows jump labels and custom function block boundaries until the source is a plain
        /// function block, then checks the pairing. A null source, or a source provider of any
        /// other kind, counts as valid.
        /// </summary>
        private bool CheckFunctionBlockPortRec(InputPort sink, OutputPort source, int offset = 0)
        {
            if (source != null)
            {
                // A source port without a pin belongs to a jump label sink; checking continues
                // from the first port connected to the first input of its jump label source.
                if (source.IoPin == null)
                {
                    // jumplabel
                    var target = ((IConfigurationItemJumpLabelSink)source.PortProvider).JumpLabelSource.InputPorts
                        .First()
                        .ConfigurationItemPorts
                        .FirstOrDefault();

                    Logger.Debug("Deduce JumpLabel to: {0}", target);

                    return CheckFunctionBlockPortRec(sink, (OutputPort)target, offset);
                }

                // When the sink is an input of a custom function block, the check moves into its
                // group page: the group input logic at the same position leads to the port its
                // first output feeds.
                var cfb = sink.PortProvider as CustomFunctionBlock;

                if (cfb != null)
                {
                    var sinkIndex = cfb.Inputs.IndexOf(sink);
                    var target = ((GroupInputLogic)((ConfigurationItemInputGroup)cfb.GroupLogicPage.Inputs[sinkIndex])
                            .ConfigurationItemPortProviders.First())
                        .Outputs[0].ConfigurationItemPorts
                        .FirstOrDefault();

                    Logger.Debug("Deduce CFB Input to: {0}", target);
                    return CheckFunctionBlockPortRec((InputPort)target, source, offset);
                }

                // Mirrors the sink case: a custom function block output is replaced by the port
                // feeding the first input of the matching group output logic.
                var sourceCfb = source.PortProvider as CustomFunctionBlock;

                if (sourceCfb != null)
                {
                    var sourceIndex = sourceCfb.Outputs.IndexOf(source);
                    var target = ((GroupOutputLogic)((ConfigurationItemOutputGroup)sourceCfb.GroupLogicPage.Outputs[sourceIndex])
                            .ConfigurationItemPortProviders.First())
                        .Inputs[0].ConfigurationItemPorts
                        .FirstOrDefault();

                    Logger.Debug("Deduce CFB Output to: {0}", target);
                    return CheckFunctionBlockPortRec(sink, (OutputPort)target, offset);
                }

                var fb = source.PortProvider as IFunctionBlock;

                if (fb != null)
                {
                    // With FunctionBlockIndex 5 and offset 0, the sink's pin index must be 5, and
                    // the block's output at the pin's BitPosition must be this very source port.
                    var result = sink.IoPin.Index == fb.FunctionBlockIndex - offset &&
                                 fb.Outputs[(int)sink.IoPin.BitPosition] == source;

                    Logger.Debug(
                        "Check Sink ({0}) with Source ({1}) (FunctionBlockIndex: {2}): {3}",
                        sink, source, fb.FunctionBlockIndex, result);
                    return result;
                }
            }

            // no source -> always valid
            return true;
        }

        private void CheckLogicPage(LogicPage logicPage)
        {
            var groupLogicPage = logicPage as GroupLogicPage;

            // A group page whose block is not serialized is skipped, so its blocks and connections
            // are neither registered nor checked.
            if (groupLogicPage != null && !groupLogicPage.FunctionBlock.GroupLogicpageIsSerialized)
            {
                return;
            }

            foreach (var functionBlock in logicPage.PortProviders.OfType<IFunctionBlock>())
            {
                CheckFunctionBlock(functionBlock);
            }

            var cfbLogicPages = logicPage.PortProviders.OfType<CustomFunctionBlock>().ToList();

            if (cfbLogicPages.Any(fb => !fb.GroupLogicpageIsSerialized))
            {
                myContainsNotSerializedFunctionBlocks = true;
                Logger.Info("Project contains not serialized LogicPages: {0} ({1})", logicPage.Name, logicPage.Id);
            }

            // Recursion registers the blocks of serialized nested pages in the same registry, so
            // indices must be unique across all nesting levels.
            foreach (var cfbLogicPage in cfbLogicPages.Where(fb => fb.GroupLogicpageIsSerialized))
            {
                CheckLogicPage(cfbLogicPage.GroupLogicPage);
            }

            foreach (var connection in logicPage.Connections)
            {
                Logger.Debug("Check connection: {0}", connection.Name);
                CheckConnection(connection.Sink, connection.Source);
            }
        }


        /// <summary>
        /// remaining starts with the keys of all "FunctionBlock" target elements. Each registered
        /// block's Id must be among them and is removed once. For example, keys {1,2,3} and block
        /// Ids {1,2} leave 3, which invalidates the project unless unserialized pages exist.
        /// </summary>
        private void CheckTargetData(Dictionary<int, System.Xml.Linq.XElement> targetXElements)
        {
            // validate target data
            var remaining = targetXElements
                .Where(pair => pair.Value.Name == "FunctionBlock")
                .Select(pair => pair.Key)
                .ToList();

            foreach (var functionBlock in myFunctionBlocks.Values)
            {
                if (remaining.Contains(functionBlock.Id))
                {
                    remaining.Remove(functionBlock.Id);
                }
                else
                {
                    InvalidateProject($"Invalid FunctionBlock Id found: {functionBlock.Id}");
                }
            }

            if (remaining.Any() && !myContainsNotSerializedFunctionBlocks)
            {
                InvalidateProject(
                    $"Target data found that has no associated FunctionBlock: {string.Join(",", remaining)}");
            }
        }

        private void Initialize()
        {
            Valid = true;
            myContainsNotSerializedFunctionBlocks = false;
            myFunctionBlocks.Clear();
        }

        /// <summary>
        /// Does not throw, so later checks still run and log their own reasons.
        /// </summary>
        private void InvalidateProject(string reason)
        {
            Logger.Warn("Invalidated Project: {0}", reason);
            Valid = false;
        }
    }
}
