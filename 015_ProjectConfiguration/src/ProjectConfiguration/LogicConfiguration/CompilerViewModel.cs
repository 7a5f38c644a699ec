/*
 * Keeps the base compiler's function blocks and connections in step with one or more logic pages
 * and rebuilds the target configuration when asked. AddLogicPage wires each page's collections to
 * the base compiler's add and remove methods, and RemoveLogicPage undoes that wiring.
 * OnCompilerChanged analyzes and then builds. For a custom logic page it builds locally and stores
 * the CRC on that page. Otherwise it builds for the station, may raise CpuCycleTimeChanged, and
 * refreshes the station's logic errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeldaRo.Compiler;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.Tools;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration
{
    public sealed class CompilerViewModel : global::MeldaRo.Compiler.Compiler
    {
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();
        private readonly Station myStation;
        private ValueChangeTrigger<int> myCpuCycleTimeChangeTrigger;
        private CustomLogicPage myGroupLogicPage;
        private readonly Dictionary<LogicPage, CollectionChangedExtensionMethods.CollectionSynchronizer<IConnection>> myConnectionSynchronizers = new Dictionary<LogicPage, CollectionChangedExtensionMethods.CollectionSynchronizer<IConnection>>();
        private readonly List<LogicPage> myLogicPages = new List<LogicPage>();
        private readonly Dictionary<LogicPage, CollectionChangedExtensionMethods.CollectionSynchronizer<IPortProvider>> myPortProviderSynchronizers = new Dictionary<LogicPage, CollectionChangedExtensionMethods.CollectionSynchronizer<IPortProvider>>();

        internal CompilerViewModel(Station station)
        {
            myStation = station;
        }

        public event Action<int> CpuCycleTimeChanged;

        /// <summary>
        /// The compiler counts as local when the most recently added page is a CustomLogicPage;
        /// adding any other page type afterwards sets the field back to null and this to false.
        /// </summary>
        public bool IsLocalCompiler
        {
            get { return myGroupLogicPage != null; }
        }

        public void AddLogicPage(LogicPage logicPage)
        {
            // Adding the same page twice does nothing, which also keeps the dictionary Add calls
            // below from throwing on a duplicate key.
            if (!myLogicPages.Contains(logicPage))
            {
                myLogicPages.Add(logicPage);
                myGroupLogicPage = logicPage as CustomLogicPage;
                // Items added to or removed from the page's PortProviders are forwarded to the
                // base compiler's AddFunctionBlock and RemoveFunctionBlock, and connections are
                // handled the same way below.
                CollectionChangedExtensionMethods.CollectionSynchronizer<IPortProvider> portSyncronizer = logicPage.PortProviders.OnUpdateCollection<IPortProvider>(base.AddFunctionBlock, base.RemoveFunctionBlock, true);
                portSyncronizer.Init();
                myPortProviderSynchronizers.Add(logicPage, portSyncronizer);
                CollectionChangedExtensionMethods.CollectionSynchronizer<IConnection> connectionSynchronizer = logicPage.Connections.OnUpdateCollection<IConnection>(base.AddConnection, base.RemoveConnection, true);
                connectionSynchronizer.Init();
                myConnectionSynchronizers.Add(logicPage, connectionSynchronizer);
            }
        }


        public void OnCompilerChanged(bool isInitialRun = false)
        {
            // Nothing is compiled until the current project reports it is initialized, so calls
            // made before then do nothing.
            if (Project.CurrentProject.IsInitialized)
            {
                Logger.Info("On Compiler changed for {0}", IsLocalCompiler ? myGroupLogicPage.Name : myStation.Name);
                CompilerAnalyzeData.IsInitialRun = isInitialRun;
                Analyze();

                try
                {
                    if (IsLocalCompiler)
                    {
                        // Function block indices are shifted so the lowest one becomes zero for
                        // the local build, then shifted back. For example, indices 5, 6 and 7
                        // become 0, 1 and 2 and afterwards 5, 6 and 7 again; with no blocks the
                        // offset stays 0.
                        uint offset = 0;
                        if (AnalyzeData.FunctionBlocks.Any())
                        {
                            offset = AnalyzeData.FunctionBlocks.Min(fb => fb.FunctionBlockIndex);

                            foreach (var fb in AnalyzeData.FunctionBlocks)
                            {
                                fb.FunctionBlockIndex -= offset;
                            }
                        }
                        BuildTargetConfiguration(0, false, true, true);

                        // On the initial run the CRC is built but not written to the page.
                        if (!isInitialRun)
                        {
                            myGroupLogicPage.CrcValue = BuildCrc;
                        }

                        foreach (var fb in AnalyzeData.FunctionBlocks)
                        {
                            fb.FunctionBlockIndex += offset;
                        }
                    } else
                    {
                        BuildTargetConfiguration(0, true, false, true);
                        myCpuCycleTimeChangeTrigger.Value = CpuCycleTime;
                        if (myCpuCycleTimeChangeTrigger.IsTriggered)
                        {
                            OnCpuCycleTimeChanged(myCpuCycleTimeChangeTrigger.GetValue());
                        }
                        myStation.Logic.UpdateLogicErrors();
                    }
                } catch (Exception ex)
                {
                    Logger.Info("Build Target Configuration failed: " + ex.Message);
                }


                OnPropertyChanged("CpuCycleTime");
                OnPropertyChanged("CpuUsage");
                OnPropertyChanged("NumberOfFunctionBlocks");
            }
        }

        public void RemoveLogicPage(LogicPage logicPage)
        {
            myLogicPages.Remove(logicPage);
            // Only the port provider dictionary is checked because AddLogicPage fills both
            // dictionaries for a page together; each synchronizer is deinitialized and stopped
            // before its entry is removed.
            if (myPortProviderSynchronizers.ContainsKey(logicPage))
            {
                myConnectionSynchronizers[logicPage].DeInit();
                myPortProviderSynchronizers[logicPage].DeInit();
                myPortProviderSynchronizers[logicPage].Stop();
                myConnectionSynchronizers[logicPage].Stop();
                myPortProviderSynchronizers.Remove(logicPage);
                myConnectionSynchronizers.Remove(logicPage);
            }
        }

        private void OnCpuCycleTimeChanged(int cpuCycleTime)
        {
            // Copying the delegate to a local keeps it from becoming null between the check and
            // the call if the last handler unsubscribes.
            var handler = CpuCycleTimeChanged;
            if (handler != null)
            {
                handler(cpuCycleTime);
            }
        }
    }
}
