using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using NLog;
using MeldaRo.ProjectConfiguration.Interfaces.Gateway;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.Target.Logic;
using MeldaRo.Serialization;

namespace MeldaRo.Compiler
{
    /// <summary>
    /// The compiler of a station or of a custom function block page: it keeps the function blocks, connections and
    /// gateways of its logic pages, orders and checks the function blocks (<see cref="Analyze"/>) and builds the
    /// target configuration of the device and its CRC (<see cref="BuildTargetConfiguration"/>).
    /// </summary>
    public abstract class Compiler : INotifyPropertyChanged
    {
        #region Constants

        /// <summary>
        /// The fixed base cycle of the CPU in ms; the CPU cycle time is a multiple of it (as the gateway update cycles are).
        /// </summary>
        internal const int BaseCpuCycleTime = 4;

        /// <summary>
        /// The execution time the CPU has within one base cycle, counted in units of <see cref="IConfigurationItemFunctionBlock.CpuUsage"/>
        /// (the execution time of a pulse generator): the largest logic of a station (300 function blocks) of the simplest blocks.
        /// </summary>
        internal const double CpuUsageUnitsPerBaseCycle = 300;

        #endregion


        #region Construction

        protected Compiler()
        {
            AnalyzeData = new CompilerAnalyzeData();
            BuildData = new CompilerBuildData();
            CompilerFunctionBlocks = new Dictionary<IConfigurationItemFunctionBlock, CompilerFunctionBlock>();
            JumpLabelTracker = new CompilerConnectionDictionary { ContextId = "Jump labels" };
            myConnections = new CompilerConnectionDictionary { ContextId = "Connections" };
            CpuCycleTime = BaseCpuCycleTime;
            myResult = true;
        }

        #endregion


        #region Properties

        public CompilerAnalyzeData AnalyzeData { get; private set; }

        public uint BuildCrc
        {
            get { return BuildData.Crc; }
        }

        public IList<ICompilerByteMapping> ByteMappings
        {
            get { return BuildData.GatewayManager.ByteMappings; }
        }

        /// <summary>
        /// The CPU cycle time in ms that the last build calculated.
        /// </summary>
        public int CpuCycleTime { get; private set; }

        /// <summary>
        /// The part of the CPU cycle time that the function blocks of the last build use (1.0 = 100 %).
        /// </summary>
        public double CpuUsage { get; private set; }

        /// <summary>
        /// The target function blocks of the last build in the order of execution (custom function blocks replaced by their function blocks).
        /// </summary>
        public List<IConfigurationItemFunctionBlock> OrderedFunctionBlocks
        {
            get { return BuildData.FunctionBlocks; }
        }

        public List<ICompilerOutputMapping> OutputMappings
        {
            get { return BuildData.OutputMappings; }
        }

        public bool Result
        {
            get { return AnalyzeData.Result && BuildData.Result; }
        }

        internal CompilerBuildData BuildData { get; private set; }

        internal Dictionary<IConfigurationItemFunctionBlock, CompilerFunctionBlock> CompilerFunctionBlocks { get; private set; }

        /// <summary>
        /// The connections from a jump label to a function block; their source is resolved anew on each analysis.
        /// </summary>
        internal CompilerConnectionDictionary JumpLabelTracker { get; private set; }

        #endregion


        #region Methods

        public void AddConnection(IConfigurationItemConnection connection)
        {
            if (connection == null || myConnections.ContainsKey(connection))
            {
                Logger.Info("Connection {0} is null or added already, ignored!", connection.GetQName());
                return;
            }
            var compilerConnection = new CompilerConnection(connection);
            myConnections.Add(compilerConnection);
            Resolve(compilerConnection);
        }

        public void AddFunctionBlock(IConfigurationItemPortProvider portProvider)
        {
            var functionBlock = portProvider as IConfigurationItemFunctionBlock;
            if (functionBlock == null || CompilerFunctionBlocks.ContainsKey(functionBlock))
            {
                return;
            }
            CompilerFunctionBlocks.Add(functionBlock, new CompilerFunctionBlock(functionBlock));
            Logger.Debug("Function block {0} added.", functionBlock.GetQName());
            foreach (CompilerConnection compilerConnection in myConnections.Values.Where(connection =>
                ReferenceEquals(connection.Connection.SinkPort.PortProvider, functionBlock) || ReferenceEquals(connection.Connection.SourcePort.PortProvider, functionBlock)))
            {
                Resolve(compilerConnection);
            }
        }

        public void AddGateway(IConfigurationItemGateway gateway)
        {
            BuildData.GatewayManager.AddGateway(gateway);
        }

        /// <summary>
        /// Orders the function blocks by their connections and checks them (<see cref="FunctionBlockErrorTypes"/>).
        /// </summary>
        public void Analyze()
        {
            AnalyzeData.BeginAnalyze(CpuCycleTime);

            foreach (CompilerConnection compilerConnection in JumpLabelTracker.Values.ToList())
            {
                Resolve(compilerConnection);
            }

            var previousOrder = new HashSet<IConfigurationItemFunctionBlock>(AnalyzeData.FunctionBlocks);
            bool isInitialRun = CompilerAnalyzeData.IsInitialRun;
            List<CompilerFunctionBlock> byIndex = CompilerFunctionBlocks.Values
                .OrderBy(block => isInitialRun || previousOrder.Contains(block.FunctionBlock) ? 0 : 1)
                .ThenBy(block => block.FunctionBlock.FunctionBlockIndex)
                .ToList();
            bool cycleDetected;
            List<CompilerFunctionBlock> ordered = CompilerAnalyzeUtil.OrderByDependencies(byIndex, out cycleDetected);
            AnalyzeData.CycleDetected = cycleDetected;

            AnalyzeData.FunctionBlocks.Clear();
            foreach (CompilerFunctionBlock compilerFunctionBlock in ordered)
            {
                AnalyzeData.FunctionBlocks.Add(compilerFunctionBlock.FunctionBlock);
                compilerFunctionBlock.Validate(AnalyzeData.ValidationInfo);
                AnalyzeData.Result &= compilerFunctionBlock.FunctionBlock.Errors.IsOk();
            }

            AnalyzeData.EndAnalyze();
            Logger.Info("Analysis done in {0:F3} ms, {1}.", AnalyzeData.PerfTimer.Elapsed.TotalMilliseconds, AnalyzeData);
            UpdateResult();
        }

        /// <summary>
        /// Builds the target configuration from the analysed function blocks: numbers them from <paramref name="targetFunctionBlockIndex"/> on,
        /// then feeds their inputs (so that an input fed back from a later block takes that block's new output pin), creates the output
        /// and byte mappings, the CRC and the CPU cycle time.
        /// </summary>
        /// <param name="targetFunctionBlockIndex">The target index of the first function block.</param>
        /// <param name="resolveExternals"><c>true</c> to feed the inputs of custom function block pages from the outside.</param>
        /// <param name="createCrc"><c>true</c> to calculate <see cref="BuildCrc"/>.</param>
        /// <param name="doPostBuild"><c>true</c> to check the timing against the calculated CPU cycle time (<see cref="BuildTargetConfigurationDoPostBuild"/>).</param>
        /// <returns>The target index after the last function block.</returns>
        public uint BuildTargetConfiguration(uint targetFunctionBlockIndex, bool resolveExternals, bool createCrc, bool doPostBuild)
        {
            BuildData.BeginBuild(createCrc);
            try
            {
                BuildData.GatewayManager.BuildGatewayRoutingAndByteMappings();
                if (AnalyzeData.FunctionBlocks.Any(block => block is IConfigurationItemCustomFunctionBlock))
                {
                    // A custom function block's inputs are fed while it is built: a first build numbers every block, so that
                    // an input fed back from a later block takes that block's new pin in the build that counts.
                    AnalyzeData.FunctionBlocks.Aggregate(targetFunctionBlockIndex, (index, functionBlock) => BuildFunctionBlock(index, resolveExternals, functionBlock));
                    BuildData.BeginBuild(createCrc);
                }
                foreach (IConfigurationItemFunctionBlock functionBlock in AnalyzeData.FunctionBlocks)
                {
                    targetFunctionBlockIndex = BuildFunctionBlock(targetFunctionBlockIndex, resolveExternals, functionBlock);
                }
                foreach (IConfigurationItemFunctionBlock functionBlock in AnalyzeData.FunctionBlocks.Where(block => !(block is IConfigurationItemCustomFunctionBlock)))
                {
                    functionBlock.ResolveInputPorts(resolveExternals);
                }
                BuildOutputMappings();
                if (createCrc)
                {
                    BuildData.FunctionBlocks.ForEach(functionBlock => AddToCrc(functionBlock.FunctionBlockBase));
                    BuildData.OutputMappings.ForEach(outputMapping => AddToCrc(outputMapping.Mapping));
                    ByteMappings.ToList().ForEach(byteMapping => AddToCrc(byteMapping.Mapping));
                }
                CalculateCpuCycleTime();
            }
            catch (Exception)
            {
                BuildData.Result = false;
                UpdateResult();
                throw;
            }
            finally
            {
                BuildData.EndBuild();
                Logger.Info("Build done in {0:F3} ms, {1}.", BuildData.PerfTimer.Elapsed.TotalMilliseconds, BuildData);
            }

            if (doPostBuild)
            {
                BuildTargetConfigurationDoPostBuild(CpuCycleTime);
            }
            UpdateResult();
            return targetFunctionBlockIndex;
        }

        /// <summary>
        /// Checks the timing of the function blocks, also those of the custom function blocks, against the CPU cycle time of the station.
        /// </summary>
        public void BuildTargetConfigurationDoPostBuild(int cpuCycleTime)
        {
            BuildData.ValidationInfo.CheckTiming = true;
            BuildData.ValidationInfo.CpuCycleTime = cpuCycleTime;
            foreach (CompilerFunctionBlock compilerFunctionBlock in CompilerFunctionBlocks.Values
                .Where(block => CompilerAnalyzeUtil.IsTimeableFunctionBlock(block.FunctionBlock)))
            {
                compilerFunctionBlock.Validate(BuildData.ValidationInfo);
                BuildData.Result &= compilerFunctionBlock.FunctionBlock.Errors.IsOk();
            }
            foreach (IConfigurationItemCustomFunctionBlock customFunctionBlock in BuildData.CustomFunctionBlocks)
            {
                customFunctionBlock.BuildTargetConfigurationDoPostBuild(cpuCycleTime);
                CompilerFunctionBlock compilerFunctionBlock;
                if (CompilerFunctionBlocks.TryGetValue(customFunctionBlock, out compilerFunctionBlock))
                {
                    compilerFunctionBlock.Validate(AnalyzeData.ValidationInfo);
                    BuildData.Result &= customFunctionBlock.Errors.IsOk();
                }
            }
            UpdateResult();
        }

        public void RemoveConnection(IConfigurationItemConnection connection)
        {
            CompilerConnection compilerConnection;
            if (connection == null || !myConnections.TryGetValue(connection, out compilerConnection))
            {
                Logger.Info("Connection {0} is not known, removing ignored!", connection.GetQName());
                return;
            }
            RemoveDependency(compilerConnection);
            myConnections.Remove(compilerConnection);
            if (JumpLabelTracker.ContainsKey(connection))
            {
                JumpLabelTracker.Remove(compilerConnection);
            }
        }

        public void RemoveFunctionBlock(IConfigurationItemPortProvider portProvider)
        {
            var functionBlock = portProvider as IConfigurationItemFunctionBlock;
            if (functionBlock != null && CompilerFunctionBlocks.Remove(functionBlock))
            {
                Logger.Debug("Function block {0} removed.", functionBlock.GetQName());
            }
        }

        public void RemoveGateway(IConfigurationItemGateway gateway)
        {
            BuildData.GatewayManager.RemoveGateway(gateway);
        }

        public override string ToString()
        {
            return this.Dump();
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void AddToCrc(object targetObject)
        {
            byte[] data = SerializationHelper.BinarySerialize(targetObject);
            BuildData.CrcFacility.ComputeChecksum(data, 0, data.Length, BuildData.Crc);
        }

        private uint BuildFunctionBlock(uint targetFunctionBlockIndex, bool resolveExternals, IConfigurationItemFunctionBlock functionBlock)
        {
            string functionBlockName = functionBlock.GetQName();
            functionBlock.FunctionBlockIndex = targetFunctionBlockIndex;
            var customFunctionBlock = functionBlock as IConfigurationItemCustomFunctionBlock;
            if (customFunctionBlock != null)
            {
                functionBlock.ResolveInputPorts(resolveExternals);
                BuildData.CustomFunctionBlocks.Add(customFunctionBlock);
                targetFunctionBlockIndex = CompilerBuildUtil.BuildCustomFunctionBlock(targetFunctionBlockIndex, resolveExternals, customFunctionBlock, functionBlockName, BuildData);
            }
            else
            {
                functionBlock.FunctionBlockBase.Number = targetFunctionBlockIndex;
                functionBlock.UpdateForTargetConfiguration();
                BuildData.FunctionBlocks.Add(functionBlock);
                targetFunctionBlockIndex += functionBlock.ConfigurationBlockCount;
            }
            if (functionBlock is IConfigurationItemFastShutOff)
            {
                CompilerBuildUtil.BuildFastShutOffFunctionBlock(functionBlock, functionBlockName, BuildData);
            }
            return targetFunctionBlockIndex;
        }

        private void BuildOutputMappings()
        {
            foreach (CompilerConnection compilerConnection in myConnections.Values.Where(connection => connection.IsOutputConnection))
            {
                IConfigurationItemOutputPort source = compilerConnection.Connection.SourcePort.ResolveOutputPort();
                if (source.IoPin == null)
                {
                    Logger.Warn("No output mapping for {0}, its source is not resolvable.", compilerConnection);
                    BuildData.Result = false;
                    continue;
                }
                BuildData.OutputMappings.Add(new CompilerOutputMapping { Source = source, Sink = compilerConnection.Sink });
            }
            BuildData.OutputMappings.Sort((a, b) => CompareOutputMappings(a.Mapping, b.Mapping));
        }

        private void CalculateCpuCycleTime()
        {
            double units = BuildData.FunctionBlocks.Sum(functionBlock => functionBlock.CpuUsage);
            int baseCycles = Math.Max(1, (int) Math.Ceiling(units / CpuUsageUnitsPerBaseCycle));
            CpuCycleTime = baseCycles * BaseCpuCycleTime;
            CpuUsage = units / (baseCycles * CpuUsageUnitsPerBaseCycle);
        }

        private static int CompareOutputMappings(OutMap a, OutMap b)
        {
            int[] differences =
            {
                a.DestinationIoType.CompareTo(b.DestinationIoType), a.DestinationIndex.CompareTo(b.DestinationIndex),
                a.DestinationBitPosition.CompareTo(b.DestinationBitPosition), a.SourceIoType.CompareTo(b.SourceIoType),
                a.SourceIndex.CompareTo(b.SourceIndex), a.SourceBitPosition.CompareTo(b.SourceBitPosition)
            };
            return differences.FirstOrDefault(difference => difference != 0);
        }

        private void RemoveDependency(CompilerConnection compilerConnection)
        {
            CompilerFunctionBlock sink;
            if (compilerConnection.IsLegalFunctionBlockConnection && CompilerFunctionBlocks.TryGetValue(compilerConnection.SinkFunctionBlock, out sink))
            {
                sink.RemoveConnection(compilerConnection);
            }
        }

        /// <summary>
        /// Resolves the connection anew (its function blocks, the source behind a jump label) and updates the dependency of its sink.
        /// </summary>
        private void Resolve(CompilerConnection compilerConnection)
        {
            RemoveDependency(compilerConnection);
            compilerConnection.Resolve(CompilerFunctionBlocks);
            if (compilerConnection.IsLegalFunctionBlockConnection)
            {
                CompilerFunctionBlocks[compilerConnection.SinkFunctionBlock].AddConnection(compilerConnection);
            }
            if (compilerConnection.IsJumpLabelSinkConnection && compilerConnection.IsLegalSinkFunctionBlock && !JumpLabelTracker.ContainsKey(compilerConnection.Connection))
            {
                JumpLabelTracker.Add(compilerConnection);
            }
        }

        private void UpdateResult()
        {
            if (myResult != Result)
            {
                myResult = Result;
                OnPropertyChanged("Result");
            }
        }

        #endregion


        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion


        #region Members

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly CompilerConnectionDictionary myConnections;

        private bool myResult;

        #endregion
    }
}
