/*
 * Converts the current station's CPU module into another CPU type as one undo step, moving over or
 * dropping the modules, function blocks, gateway, settings, IO containers and fixed inputs that
 * depend on it. The constructor registers an undo item whose two actions both call Convert, with a
 * CPU factory id string as sender. Convert creates the target CPU from the repository and stores
 * the old CPU, the new CPU and the station in fields. It then runs each step in a fixed order
 * against those fields and finally swaps the modules in the station. Every step writes its own
 * chapter into Log, which callers can read after construction.
 */
using System;
using System.Linq;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.HardwareConfiguration.CPUs;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.IoConfiguration;
using MeldaRo.ProjectConfiguration.Resources;
using MeldaRo.ProjectConfiguration.Undo;
using MeldaRo.Tools;
using MeldaRo.Tools.Undo;

namespace MeldaRo.ProjectConfiguration.HardwareConfiguration
{
    public class CpuConverter
    {
        /// <summary>
        /// Target CPU instance created in Convert and read by every step. It only joins the station
        /// at the very end.
        /// </summary>
        ICpuModule myCpu;
        /// <summary>
        /// CPU being replaced. IO containers, gateway data and fixed inputs are read from it, so it
        /// stays in the station until all steps have run.
        /// </summary>
        ICpuModule myCurrentCpu;
        Station myStation;


        /// <summary>
        /// The conversion runs while the undo item is added, not when the constructor returns.
        /// cpuFactoryId is the repository id of the target CPU; the id of the CPU now in the
        /// station is passed alongside it for the opposite direction.
        /// </summary>
        public CpuConverter(string cpuFactoryId)
        {
            using (UndoManager.Current.CreateDisposableCollection())
            UndoManager.Current.AddItem(
                new CompileableUndoItem(
                    Convert,
                    Convert,
                    Project.CurrentProject.CurrentStation.HardwareModules.CpuModule.Factory.Id.ToString(),
                    cpuFactoryId,
                    new ConvertEventArgs {IsUndoAction = true},
                    new ConvertEventArgs {IsUndoAction = false})
                , true);
        }


        /// <summary>
        /// Returns without changing anything when sender is not a non-empty string, or when the
        /// repository has no item for that id. The null-conditional on GetItem makes an unknown id
        /// a silent no-op rather than an exception.
        /// </summary>
        void Convert(object sender, EventArgs eventArgs)
        {
            if(string.IsNullOrEmpty(sender as string))
                return;
            // A fresh log per run, so Log only describes the latest conversion.
            Log = new LogFile();
            myStation = Project.CurrentProject.CurrentStation;
            myCurrentCpu = myStation.HardwareModules.CpuModule;
            myCpu = (ICpuModule)Locator.GetService<IRepository>().GetItem(sender as string)?.NewInstance(true);

            if (myCpu == null)
                return;
            // The new CPU takes over the old CPU's hardware module id so it occupies the same
            // place in the station.
            myCpu.HardwareModuleId = myCurrentCpu.HardwareModuleId;

            Log.BeginChapter(Resource.ConfigurationConvertCpuHeader, $"{myCurrentCpu.Header} ({myCurrentCpu.Version})", $"{myCpu.Header} ({myCpu.Version})");
            // Modules and function blocks are pruned against myCpu first, before anything is moved
            // onto it. IO containers and fixed inputs are moved last, while myCurrentCpu still
            // holds them.
            RemoveUnsupportedModules();
            RemoveUnsupportedFunctionBlocks();
            ChangeGatewaySettings();
            ChangeCpuSettings();
            MoveSensorsActors();
            ReplaceFixedInputs();

            // The old CPU is removed only after every step has copied what it needs from it.
            myStation.HardwareModules.RemoveModule(myCurrentCpu);
            myStation.HardwareModules.AddModule(myCpu);
            Log.EndChapter();
            UndoManager.Current.ClearRedoItems();
        }


        public LogFile Log { get; private set; }


        /// <summary>
        /// Port directions are handled only when the target CPU is a CpuCop2ViewModelBase. If the
        /// old CPU is not one, both IQ1/2 and IQ3/4 become inputs. If it is, each port keeps its
        /// old direction, and the log reports inputs or outputs to match.
        /// </summary>
        void ChangeCpuSettings()
        {
            Log.BeginChapter(Resource.ConfigurationConvertCpuSettings);
            // ReSharper disable PossibleInvalidCastException
            var currentCpu2 = myCurrentCpu as CpuCop2ViewModelBase;
            var cpu2 = myCpu as CpuCop2ViewModelBase;
            if(cpu2 != null && currentCpu2 == null)
            {
                cpu2.IsPort17Output = IoContainerTypes.Input;
                Log.Add(Resource.ConfigurationConvertCpuToInputs, "IQ1/2");
                cpu2.IsPort19Output = IoContainerTypes.Input;
                Log.Add(Resource.ConfigurationConvertCpuToInputs, "IQ3/4");
            }
            if(cpu2 != null && currentCpu2 != null)
            {
                cpu2.IsPort17Output = currentCpu2.IsPort17Output;
                Log.Add(cpu2.IsPort17Output == IoContainerTypes.Output ? Resource.ConfigurationConvertCpuToOutputs : Resource.ConfigurationConvertCpuToInputs, "IQ1/2");
                cpu2.IsPort19Output = currentCpu2.IsPort19Output;
                Log.Add(cpu2.IsPort19Output == IoContainerTypes.Output ? Resource.ConfigurationConvertCpuToOutputs : Resource.ConfigurationConvertCpuToInputs, "IQ3/4");
            }

            // ReSharper restore PossibleInvalidCastException

            if(myCurrentCpu.TerminalType == Terminals.SpringLoadedTerminal)
            {
                myCpu.TerminalType = myCurrentCpu.TerminalType;
                Log.Add(Resource.ConfigurationConvertCpuTerminalType, Resource.ConfigurationSpringLoadedTerminal);
            }
            Log.EndChapter();
        }


        /// <summary>
        /// Acts only when the old CPU is a CpuCop2ViewModelBase with an active gateway.
        /// ReplaceGateway is called in every such case. The gateway counts as transferred only if
        /// the new CPU is also a CpuCop2ViewModelBase that can hold a gateway with the same
        /// protection mode. In that case it is detached from the old CPU; otherwise a warning is
        /// logged and the old gateway is deactivated.
        /// </summary>
        void ChangeGatewaySettings()
        {
            var currentCpu2 = myCurrentCpu as CpuCop2ViewModelBase;
            if(currentCpu2 != null && currentCpu2.IsGatewayActive)
            {
                Log.BeginChapter(Resource.ConfigurationConvertChangeGatewaySettings);
                myCpu.ReplaceGateway(currentCpu2.GatewayProtected, currentCpu2.GatewayViewModel);
                var cpu2 = myCpu as CpuCop2ViewModelBase;
                if(cpu2 != null && cpu2.CanContainGateway() && currentCpu2.GatewayProtected == cpu2.GatewayProtected)
                {
                    Log.Add(Resource.ConfigurationConvertTransferGateway, currentCpu2.GatewayViewModel?.Header);
                    currentCpu2.GatewayViewModel = null;
                }
                else
                {
                    Log.Warn(Resource.ConfigurationConvertRemoveGateway, currentCpu2.GatewayViewModel?.Header);
                    currentCpu2.GatewayProtected = CpuCop2ViewModelBase.GatewayMode.Deactivated;
                }
                Log.EndChapter();
            }
        }


        /// <summary>
        /// For each container the port positions and fast shut-off links are captured before the
        /// move. On success the container leaves the old CPU, and each captured shut-off block is
        /// pointed back at its output. On failure the container is removed together with its port
        /// providers and a warning is logged.
        /// </summary>
        void MoveSensorsActors()
        {
            // Copied to a list so that removing containers from the old CPU inside the loop does
            // not alter the sequence being walked.
            var containers = myCurrentCpu.IoList.Cast<IConfigurationItemIoContainer>().ToList();
            if(containers.Any())
            {
                Log.BeginChapter(Resource.ConfigurationConvertCpuIOs);
                foreach(var container in containers)
                {
                    var ports = container.HardwarePortProviders.Select(item => item.ModulePosition).ToList();
                    var shutOffs = container.HardwarePortProviders.OfType<IIoOutputHardware>()
                                                                  .Where(output => output.FastShutOff != null)
                                                                  .Select(
                                                                      output =>
                                                                      new
                                                                      {
                                                                          output,
                                                                          FastShutOff = output.FastShutOff
                                                                      })
                                                                  .ToList();

                    if(myCpu.AddConfigurationItemIo(container, ports, false))
                    {
                        myCurrentCpu.RemoveContainer(container);
                        foreach(var shutOff in shutOffs)
                            ((IFunctionBlockFastShutOff)shutOff.FastShutOff).SelectedOutput = shutOff.output;
                        Log.Add(Resource.ConfigurationConvertCpuAdded, container.Name);
                    }
                    else
                    {
                        myCurrentCpu.RemoveContainerAndPortProviders(container);
                        Log.Warn(Resource.ConfigurationConvertCpuRemoved, container.Name);
                    }
                }
                Log.EndChapter();
            }
        }


        /// <summary>
        /// Asks the station logic which port providers the new CPU cannot support. Each one is
        /// logged as a warning, then all are removed in one call.
        /// </summary>
        void RemoveUnsupportedFunctionBlocks()
        {
            var fbToRemove = myStation.Logic.GetPortProvidersThatAreNotSupportedBy(myCpu);
            if(fbToRemove.Any())
            {
                Log.BeginChapter(Resource.ConfigurationConvertCpuRemoveFunctionBlocks);
                foreach(var fb in fbToRemove)
                    Log.Warn(Resource.ConfigurationConvertCpuRemoveFunctionBlock, fb.Name);
                myStation.Logic.RemovePortProviders(fbToRemove);
                Log.EndChapter();
            }
        }


        void RemoveUnsupportedModules()
        {
            // Materialized so modules can be removed from the station while iterating. A module is
            // dropped when it does not accept the new CPU's factory id.
            var modulesToRemove = myStation.Modules.Where(module => !module.IsCpuIdSupported(myCpu.Factory.Id)).ToList();
            if(modulesToRemove.Any())
            {
                Log.BeginChapter(Resource.ConfigurationConvertRemoveModules);
                foreach(var module in modulesToRemove)
                {
                    Log.Warn(Resource.ConfigurationConvertRemoveModule, module.Name);
                    myStation.HardwareModules.RemoveModule(module);
                }
                Log.EndChapter();
            }

        }


        void ReplaceFixedInputs()
        {
            // Only fixed inputs with at least one connected port provider are considered.
            // Unconnected ones are neither transferred nor logged.
            var fixedInputHardware = myCurrentCpu.FixedInputs.Where(
                input => input.ConfigurationItemPortProviders.Any()).ToList();
            if(fixedInputHardware.Any())
            {
                Log.BeginChapter(Resource.ConfigurationConvertCpuFixedInputs);
                foreach(var input in fixedInputHardware)
                {
                    if(myCpu.TransferFixedInputFrom(input))
                        Log.Add(Resource.ConfigurationConvertCpuAdded, input.Name);
                    else
                        Log.Warn(Resource.ConfigurationConvertCpuRemoved, input.Name);
                }
                Log.EndChapter();
            }
        }


        /// <summary>
        /// Carries whether a Convert call comes from the undo or the redo direction. One instance
        /// of each is handed to the undo item.
        /// </summary>
        internal class ConvertEventArgs : EventArgs
        {
            internal bool IsUndoAction { get; set; }
        }
    }
}
