/*
 * Backs a fast shut-off function block whose first inputs are connected to hardware inputs of an
 * SDIO module, and which selects one of that module's outputs to shut off. Connecting such an
 * input registers the block with the hardware input and adopts that input's module. Removing the
 * last such connection clears the module. Switching modules rebuilds a synchronizer that tracks
 * the module's outputs and refreshes the selectable list. The selection is kept both as an output
 * and as an index into that filtered list, and both are undoable. Each shut-off input has a
 * PortZone bound to the zone masks in the target configuration, and the port reducer carries zones
 * along when inputs are compacted.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using MeldaRo.Gui.Interfaces;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.IoConfiguration;
using MeldaRo.ProjectConfiguration.LogicConfiguration.Ports;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.ProjectConfiguration.Target.Shared;
using MeldaRo.Tools;
using MeldaRo.Tools.Safe;
using FastShutOffBase = MeldaRo.ProjectConfiguration.Target.FunctionBlock.FastShutOffBase;
using static MeldaRo.Tools.CollectionChangedExtensionMethods;
using Resource = MeldaRo.ProjectConfiguration.Resources.Resource;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks
{
    public abstract class FastShutOffBaseViewModel<TTargetConfiguration> : FunctionBlockViewModelBase<TTargetConfiguration>, IFunctionBlockFastShutOff, IConfigurationItemFastShutOff
        where TTargetConfiguration : FastShutOffBase, new()
    {
        /// <summary>
        /// Hardware inputs currently wired to one of the shut-off inputs; each one is also told
        /// about this block.
        /// </summary>
        protected readonly List<IConfigurationItemIo> ConnectedIos = new List<IConfigurationItemIo>();
        private readonly int myNumberOfFastShutOffs;
        /// <summary>
        /// Outputs offered for selection, in the same order as ConfigurationItemOutputs;
        /// SelectedOutputIndex indexes into this list.
        /// </summary>
        private List<IIoOutputHardware> myOutputs = new List<IIoOutputHardware>();
        private CollectionSynchronizer<ITreeViewItem> myOutputsSynchronizer;
        private IIoModuleSdio mySdioModule;
        private IIoOutputHardware mySelectedOutput;
        private int mySelectedOutputIndex;

        protected FastShutOffBaseViewModel(int numberOfFastShutOffs)
        {
            // Only the first numberOfFastShutOffs inputs are treated as equivalent, and
            // ChangeConnectedPorts moves zone settings whenever the reducer moves a connection.
            PortReducer = new EquivalentPortReducer(this, false, 0, numberOfFastShutOffs, 0, ChangeConnectedPorts);
            myNumberOfFastShutOffs = numberOfFastShutOffs;
            ConfigurationItemOutputs = new List<string>();
            PortZones = new ObservableCollection<PortZone>();
            LogicPage.Station.HardwareModules.CpuModuleChanged += HardwareModulesOnCpuModuleChanged;
        }

        public abstract int VariableNumberOfInputs { get; set; }

        [UsedImplicitly]
        public List<string> ConfigurationItemOutputs { get; private set; }

        public override FunctionBlockErrorTypes CustomErrors
        {
            get
            {
                // A missing output selection is added as a parameterization error on top of the
                // base errors.
                FunctionBlockErrorTypes errors = base.CustomErrors;
                if (SelectedOutput == null)
                {
                    errors |= FunctionBlockErrorTypes.InvalidParameterization;
                }
                return errors;
            }
        }

        public virtual bool FastShutOffBypassEnable => false;

        /// <summary>
        /// IO pin to be used in the configuration for the fast shut-off bypass
        /// </summary>
        public IoPin FastShutOffBypassOutput
        {
            get
            {
                if (FastShutOffBypassEnable && SelectedOutput != null && SdioModule != null)
                {
                    var outputPin = new IoPin();
                    outputPin.SetInputFeed(SelectedOutput.IoPin);
                    // The bypass offset is a bit offset split into a byte and a bit. Example:
                    // offset 19 gives byte 2 and bit 3, added to the selected output's pin.
                    uint offset = SdioModule.PdoBypassOffset / 8;
                    uint bit = SdioModule.PdoBypassOffset % 8;
                    outputPin.Index += offset;
                    outputPin.BitPosition += bit;
                    return outputPin;
                }
                return null;
            }
        }

        [UsedImplicitly]
        public bool IsOutputSelectable => ConfigurationItemOutputs.Any();

        [DisplayCategory(DisplayCategoryAttribute.Categories.Configuration, 0)]
        [DisplayType(DisplayTypes.Collection, 10, "", "", true)]
        public ObservableCollection<PortZone> PortZones { get; protected set; }

        public IIoModuleSdio SdioModule
        {
            get { return mySdioModule; }
            private set
            {
                if (Equals(value, mySdioModule))
                {
                    return;
                }

                // Detaches from the old module first, so its output events no longer reach this
                // block.
                if (mySdioModule != null)
                {
                    myOutputsSynchronizer.Stop();

                    mySdioModule.PropertyChanged -= SdioModuleOnPropertyChanged;
                }

                mySdioModule = value;

                if (mySdioModule != null)
                {
                    IIoOutputHardware lastSelectedOutput = null;
                    // The first handler runs when an output appears and the second when one
                    // disappears. Removing the selected output clears the selection but remembers
                    // it, and if the same output comes back while nothing is selected, it is
                    // selected again.
                    myOutputsSynchronizer = ((ICollectionChanged<ITreeViewItem>) mySdioModule.Outputs).OnUpdateCollection(output =>
                    {
                        if (SelectedOutput == null && lastSelectedOutput == output)
                        {
                            SelectedOutput = lastSelectedOutput;
                            lastSelectedOutput = null;
                        }
                        output.PropertyChanged += OutputOnPropertyChanged;
                        UpdateOutputs();
                    }, output =>
                    {
                        if (output == SelectedOutput)
                        {
                            lastSelectedOutput = SelectedOutput;
                            SelectedOutput = null;
                        }
                        output.PropertyChanged -= OutputOnPropertyChanged;
                        UpdateOutputs();
                    }, true);
                    myOutputsSynchronizer.Init();

                    mySdioModule.PropertyChanged += SdioModuleOnPropertyChanged;
                    // The module id is narrowed to a byte; SdioModuleOnPropertyChanged keeps it
                    // current afterwards.
                    TargetConfig.ModuleIndex = (byte) mySdioModule.HardwareModuleId;
                }
                UpdateOutputs();
                OnPropertyChanged("SdioModuleName");
            }
        }

        [DisplayCategory(DisplayCategoryAttribute.Categories.Configuration, 0)]
        [DisplayType(DisplayTypes.Label, 0)]
        public string SdioModuleName => mySdioModule != null ? mySdioModule.Name : Resource.ConfigurationNotConnectedText;

        /// <summary>
        ///     selected output to disable
        /// </summary>
        [SerializationType]
        public IIoOutputHardware SelectedOutput
        {
            get { return mySelectedOutput; }
            set
            {
                // The change goes through the undo manager. The old output loses its back
                // reference to this block before the new one gains it, so at most one output
                // points here.
                this.AddToUndoManagerAndCompile(nameof(SelectedOutput), SelectedOutput, value, () =>
                {
                    if (mySelectedOutput != null)
                    {
                        mySelectedOutput.FastShutOff = null;
                    }
                    mySelectedOutput = value;
                    if (mySelectedOutput != null)
                    {
                        mySelectedOutput.FastShutOff = this;
                    }
                });
            }
        }

        [DisplayCategory(DisplayCategoryAttribute.Categories.Configuration, 0)]
        [DisplayType(DisplayTypes.Combobox, 1, "", "", true, null, StringListBinding = nameof(ConfigurationItemOutputs), EnabledBinding = nameof(IsOutputSelectable))]
        public int SelectedOutputIndex
        {
            get { return mySelectedOutputIndex; }
            set
            {
                this.AddToUndoManagerAndCompile(nameof(SelectedOutputIndex), mySelectedOutputIndex, value, () =>
                {
                    mySelectedOutputIndex = value;
                    // -1 means no selection; any other value must be a valid index into the
                    // current filtered output list.
                    if (value != -1)
                    {
                        SelectedOutput = myOutputs[value];
                    }
                    else
                    {
                        SelectedOutput = null;
                    }
                    OnPropertyChanged(nameof(SelectedOutputIndex));
                });
            }
        }

        protected EquivalentPortReducer PortReducer { get; }

        public override void AddedConnectionToPort(IPort connectedPort)
        {
            // Only connections coming from hardware input logic and landing on a shut-off input
            // count. The module of the most recently connected input becomes the SDIO module.
            var inputLogic = ((IConfigurationItemPort) connectedPort).PortProvider as HardwareItemInputLogic;
            if (inputLogic != null && IsPortConnectedToFastShutOff(connectedPort))
            {
                var hardwareInput = (ConfigurationItemInputHardware) inputLogic.Factory;
                ConnectedIos.Add(hardwareInput);
                hardwareInput.AddFastShutOff(this);
                SdioModule = (IIoModuleSdio) hardwareInput.IoContainer.ConfigurationItemHardwareModule;
            }
        }

        /// <summary>
        /// Groups are refused with an error; otherwise the base check runs with isGroup forced to
        /// false.
        /// </summary>
        public override MeldaRoError CanAddToLogicPage(bool isGroup, bool isAdded) => isGroup ? MeldaRoError.Create(ErrorTypes.GroupLogicPageAddErrorText, Header) : base.CanAddToLogicPage(false, isAdded);

        public override void OnInitialized()
        {
            base.OnInitialized();
            foreach (var zone in PortZones)
            {
                // Lets each zone read its current value back from the target configuration once
                // initialization is done.
                zone.TargetConfigurationChanged();
            }
        }

        public override void RemovedConnectionFromPort(IPort connectedPort)
        {
            var inputLogic = ((IConfigurationItemPort) connectedPort).PortProvider as HardwareItemInputLogic;
            if (inputLogic != null)
            {
                var hardwareInput = (ConfigurationItemInputHardware) inputLogic.Factory;

                if (ConnectedIos.Contains(hardwareInput))
                {
                    ConnectedIos.Remove(hardwareInput);
                    hardwareInput.RemoveFastShutOff(this);

                    // The module is dropped only when none of the shut-off inputs has any
                    // connection left.
                    if (Inputs.Take(myNumberOfFastShutOffs).All(input => !input.ConfigurationItemPorts.Any()))
                    {
                        SdioModule = null;
                    }
                }
            }
        }

        protected void AddInput(string type, bool isEnabled = true, string icon = "", bool isInvertible = true)
        {
            base.AddInput(type, isEnabled, icon, isInvertible);
            // The new input is the last one, so its index is its position. It is captured per
            // call, so each zone reads and writes its own mask entries.
            int index = Inputs.Count - 1;
            if (index < myNumberOfFastShutOffs)
            {
                PortZones.Add(new PortZone(Inputs[index], new Ref<bool>(() => TargetConfig.MaskZoneA[index],
                    x => TargetConfig.MaskZoneA[index] = x), new Ref<bool>(() => TargetConfig.MaskZoneB[index],
                    x => TargetConfig.MaskZoneB[index] = x)));
            }
        }

        private void ChangeConnectedPorts(int from, int to)
        {
            // The receiving input takes the zone of the vacated input, and the vacated input falls
            // back to Zone1. This works because the reducer window starts at index 0, so input
            // indices equal PortZones indices.
            PortZones[to].Zone = PortZones[from].Zone;
            PortZones[from].Zone = ZoneTypes.Zone1;
        }

        private void HardwareModulesOnCpuModuleChanged(ICpuModule current, ICpuModule cpuModule)
        {
            // When the CPU module being replaced is the current SDIO module, the new CPU module
            // takes its place.
            if (current == SdioModule)
            {
                SdioModule = cpuModule;
            }
        }

        private bool IsPortConnectedToFastShutOff(IConfigurationItemPort connectedPort)
        {
            return Inputs.Take(myNumberOfFastShutOffs).Any(input => input.ConfigurationItemPorts.Contains(connectedPort));
        }

        private void OutputOnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Outputs claimed or freed by another fast shut-off, or renamed, change the selectable
            // list.
            if (args.PropertyName == "IsFastShutOffConnected" || args.PropertyName == "Name")
            {
                UpdateOutputs();
            }
        }

        private void SdioModuleOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.PropertyName == "HardwareModuleId")
            {
                TargetConfig.ModuleIndex = (byte) mySdioModule.HardwareModuleId;
            }
        }

        private void UpdateOutputs()
        {
            myOutputs.Clear();
            int selectedIndex = -1;
            if (SdioModule != null)
            {
                // Outputs already claimed by another fast shut-off are hidden, but the current
                // selection stays listed.
                myOutputs = SdioModule.Outputs.Cast<IIoOutputHardware>().Where(output => !output.IsFastShutOffConnected || output == SelectedOutput).ToList();

                if (SelectedOutput != null)
                {
                    selectedIndex = myOutputs.IndexOf(SelectedOutput);
                }
            }

            ConfigurationItemOutputs = myOutputs.Select(output => output.Name).ToList();
            OnPropertyChangedNotDirty(nameof(ConfigurationItemOutputs));
            OnPropertyChangedNotDirty(nameof(IsOutputSelectable));
            // Assigning the recomputed index resynchronizes the selection. If the selected output
            // is no longer listed, the index is -1 and the selection is cleared.
            SelectedOutputIndex = selectedIndex;
        }
    }
}
