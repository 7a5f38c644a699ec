// ReSharper disable PossibleInvalidOperationException

using System;
using System.ComponentModel;
using System.Xml.Linq;

using MeldaRo.Compiler;
using MeldaRo.Global.Contracts;
using MeldaRo.Gui.Interfaces;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Target;
using MeldaRo.ProjectConfiguration.Target.Sdo;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Undo;

namespace MeldaRo.ProjectConfiguration.HardwareConfiguration.CPUs
{
    /// <summary>
    /// The base of all variants of the CP-OS CPU "CPU-COP2".
    /// </summary>
    public abstract class CpuCop2ViewModelBase : CpuBaseViewModel
    {
        /// <summary>
        /// The different modes which gateways of all CPU-COP2 variants can have.
        /// </summary>
        public enum GatewayMode
        {
            /// <summary>
            /// Values are implicitly 0 to 3. The variant enums GatewayModeV1, GatewayModeV2 and
            /// GatewayModeV4 are cast to and from this type by number, so reordering these members
            /// changes which gateway each variant maps to.
            /// </summary>
            Deactivated,
            Modbus,
            EtherNetIp,
            Profinet
        }

        /// <summary>
        /// The GatewayProtected setter never assigns this field directly. The mode changes only
        /// when ReplaceGateway runs, which the undo item reaches through ReplaceGatewayUndo.
        /// </summary>
        private GatewayMode myGatewayMode;
        private IGateway myGatewayViewModel;

        /// <summary>
        /// All configurable IO containers start as outputs. The constructor watches each one so the
        /// CanModeOf... flags refresh when a container fills or empties.
        /// </summary>
        protected CpuCop2ViewModelBase()
            : base(16, 4, 4)
        {
            foreach (var item in ConfigurationItemConfigurableIos)
            {
                item.PropertyChanged += ConfigurationItemIoHardwareContainerOnPropertyChanged;
                item.IoType = IoContainerTypes.Output;
            }

            // This matches the initial output type. The port setters disable input byte 2 bits 0
            // to 3 while their containers are outputs.
            for (var i = 0; i < 4; i++)
            {
                GatewayDataBytesInput[2].DataBits[i].IsDisabled = true;
            }

            StatusPorts.AddRange(StatusPortViewModel.Cop2StatusPorts);
            SetStatusPortsForIos();
            TargetConfig.DataInput.TypeCode.ModuleType = ModuleTypes.CpuWithEthernet;
        }

        /// <summary>
        /// Containers 0 and 1 form the port 17 pair, and 2 and 3 form the port 19 pair. A pair's
        /// mode may change only while both of its containers are empty. This flag is the
        /// EnabledBinding of IsPort17Output.
        /// </summary>
        [UsedImplicitly]
        public bool CanModeOfIq12BeChanged => ConfigurationItemConfigurableIos[0].IsEmpty && ConfigurationItemConfigurableIos[1].IsEmpty;

        [UsedImplicitly]
        public bool CanModeOfIq34BeChanged => ConfigurationItemConfigurableIos[2].IsEmpty && ConfigurationItemConfigurableIos[3].IsEmpty;

        /// <summary>
        /// Gets and sets the view model of the gateway.
        /// </summary>
        public IGateway GatewayViewModel
        {
            get { return myGatewayViewModel; }
            set
            {
                // The change is recorded for undo and compiled. The action assigns the field and
                // raises both the property change and the project CRC change.
                AddToUndoManagerAndCompile(nameof(GatewayViewModel), GatewayViewModel, value, () =>
                {
                    myGatewayViewModel = value;
                    OnPropertyAndProjectCrcChanged(nameof(GatewayViewModel));
                }, Station.Compiler);
            }
        }

        /// <summary>
        /// Gets and sets the GuiConfiguration.
        /// </summary>
        public override XElement GuiConfiguration
        {
            get
            {
                // When a gateway mode is active, the gateway's own XML is appended as a child of
                // the CPU's configuration.
                var result = base.GuiConfiguration;

                if (IsGatewayActive)
                {
                    result.Add(GatewayViewModel.GuiConfiguration);
                }

                return result;
            }
            set
            {
                // The base configuration is applied first. The gateway element is then picked by
                // the current GatewayProtected value, so the mode must already be set. With
                // Deactivated, or when the element is missing, the gateway view model is left
                // untouched.
                base.GuiConfiguration = value;

                XElement gatewayConfiguration = null;

                switch (GatewayProtected)
                {
                    case GatewayMode.Modbus:
                        gatewayConfiguration = value.Element("GatewayModbus");
                        break;
                    case GatewayMode.EtherNetIp:
                        gatewayConfiguration = value.Element("GatewayEtherNetIP");
                        break;
                    case GatewayMode.Profinet:
                        gatewayConfiguration = value.Element("GatewayProfinetIO");
                        break;
                }

                if (gatewayConfiguration != null)
                {
                    GatewayViewModel.GuiConfiguration = gatewayConfiguration;
                }

                // Only the generic HardwareCOP2 icon is replaced, choosing the ENI icon with an
                // active gateway and the EN icon otherwise. Any other icon is kept.
                if (TreeIcon == "HardwareCOP2")
                {
                    TreeIcon = IsGatewayActive ? "HardwareCOP2ENI" : "HardwareCOP2EN";
                }
            }
        }

        public override bool HasNetwork => true;

        /// <summary>
        /// Gets whether a gateway is active or not.
        /// </summary>
        public bool IsGatewayActive => GatewayProtected != GatewayMode.Deactivated;

        /// <summary>
        /// Gets whether the gateway-configuration is allowed or not.
        /// </summary>
        [UsedImplicitly]
        public bool IsGatewayConfigurationAllowed => !Project.CurrentProject.CurrentStation.AutomaticHardwareGenerationEnabled;

        /// <summary>
        /// Gets or sets whether the port 17 is an output port or not.
        /// </summary>
        [SerializationType]
        [DisplayCategory(DisplayCategoryAttribute.Categories.Ports, 0)]
        [DisplayType(DisplayTypes.Enum, 0, "", "", true, null, EnabledBinding = "CanModeOfIq12BeChanged")]
        public IoContainerTypes IsPort17Output
        {
            // The getter reads container 0 alone. The setter keeps container 1 in step with it.
            get { return ConfigurationItemConfigurableIos[0].IoType; }
            set
            {
                // Both containers get the new type, and the data of inputs 16 and 17 and outputs 4
                // and 5 is reset. The gateway bits then follow the type. For example, Output
                // disables input byte 2 bits 0 and 1 and enables output byte 0 bits 4 and 5, while
                // Input does the reverse.
                AddToUndoManager(nameof(IsPort17Output), IsPort17Output, value, () =>
                {
                    ConfigurationItemConfigurableIos[0].IoType = value; // sync manually, because no synchronisation in IoContainer
                    ConfigurationItemConfigurableIos[1].IoType = value;
                    // Reset values
                    TargetConfig.DataInput.Inputs[16].Reset();
                    TargetConfig.DataInput.Inputs[17].Reset();
                    TargetConfig.DataOutput.Outputs[4].Reset();
                    TargetConfig.DataOutput.Outputs[5].Reset();

                    GatewayDataBytesInput[2].DataBits[0].IsDisabled = value == IoContainerTypes.Output;
                    GatewayDataBytesInput[2].DataBits[1].IsDisabled = value == IoContainerTypes.Output;
                    GatewayDataBytesOutput[0].DataBits[4].IsDisabled = value != IoContainerTypes.Output;
                    GatewayDataBytesOutput[0].DataBits[5].IsDisabled = value != IoContainerTypes.Output;

                    OnPropertyAndProjectCrcChanged(nameof(IsPort17Output));
                });
            }
        }

        /// <summary>
        /// Gets or sets whether the port 19 is an output port or not.
        /// </summary>
        [SerializationType]
        [DisplayCategory(DisplayCategoryAttribute.Categories.Ports, 0)]
        [DisplayType(DisplayTypes.Enum, 2, "", "", true, null, EnabledBinding = "CanModeOfIq34BeChanged")]
        public IoContainerTypes IsPort19Output
        {
            get { return ConfigurationItemConfigurableIos[2].IoType; }
            set
            {
                // This works like IsPort17Output for the second pair. It resets inputs 18 and 19
                // and outputs 6 and 7. Output disables input byte 2 bits 2 and 3 and enables
                // output byte 0 bits 6 and 7.
                AddToUndoManager(nameof(IsPort19Output), IsPort19Output, value, () =>
                {
                    ConfigurationItemConfigurableIos[2].IoType = value; // sync manually, because no synchronisation in IoContainer
                    ConfigurationItemConfigurableIos[3].IoType = value;
                    // Reset values
                    TargetConfig.DataInput.Inputs[18].Reset();
                    TargetConfig.DataInput.Inputs[19].Reset();
                    TargetConfig.DataOutput.Outputs[6].Reset();
                    TargetConfig.DataOutput.Outputs[7].Reset();

                    // Set sync and gateway data bits
                    GatewayDataBytesInput[2].DataBits[2].IsDisabled = value == IoContainerTypes.Output;
                    GatewayDataBytesInput[2].DataBits[3].IsDisabled = value == IoContainerTypes.Output;
                    GatewayDataBytesOutput[0].DataBits[6].IsDisabled = value != IoContainerTypes.Output;
                    GatewayDataBytesOutput[0].DataBits[7].IsDisabled = value != IoContainerTypes.Output;

                    OnPropertyAndProjectCrcChanged(nameof(IsPort19Output));
                });
            }
        }

        internal GatewayMode GatewayProtected
        {
            get { return myGatewayMode; }
            set
            {
                // The undo arguments hold the old mode with the current gateway view model. The
                // redo arguments start with only the new mode, so ReplaceGateway would build a
                // fresh gateway for it.
                var oldEventArgs = new GatewayEventArgs(GatewayProtected, GatewayViewModel);
                var newEventArgs = new GatewayEventArgs(value);
                // The replace-gateway undo item and the property change are grouped into one
                // collection, so undo reverts them together.
                using (UndoManager.Current.CreateDisposableCollection())
                {
                    var oldMode = myGatewayMode;

                    UndoManager.Current.AddItem(new UndoItem(ReplaceGatewayUndo, ReplaceGatewayUndo, this, this, oldEventArgs, newEventArgs), true);
                    AddToUndoManagerAndCompile(nameof(GatewayProtected), oldMode, value, () =>
                    {
                        // Station capabilities are synced only when a gateway is switched on, not
                        // when it is deactivated.
                        if (value != GatewayMode.Deactivated)
                        {
                            Project.CurrentProject.CurrentStation.SyncCapabilities();
                        }
                    }, Station.Compiler);
                }
                // This stores the gateway present after the block in the redo arguments. A later
                // redo then passes that object to ReplaceGateway instead of null.
                newEventArgs.Gateway = GatewayViewModel;
            }
        }

        /// <summary>
        /// An existing gateway is re-added as a hardware module and child. The subscription to the
        /// station's PropertyChanged is undone in RemoveHardwareModule.
        /// </summary>
        public override void AddHardwareModule()
        {
            base.AddHardwareModule();

            if (GatewayViewModel != null)
            {
                GatewayViewModel.AddHardwareModule();
                Children.Add(GatewayViewModel);
            }

            UpdateHardwarePart();

            Project.CurrentProject.CurrentStation.PropertyChanged += CurrentStationOnPropertyChanged;
        }

        /// <summary>
        /// This is true when the factory lists at least one exclusive capability.
        /// </summary>
        public bool CanContainGateway() => Factory.ExclusiveCapabilities.Count > 0;

        public override void RemoveHardwareModule()
        {
            base.RemoveHardwareModule();

            // The gateway is removed through the undoable GatewayProtected path rather than by
            // writing the field.
            GatewayProtected = GatewayMode.Deactivated;

            Project.CurrentProject.CurrentStation.PropertyChanged -= CurrentStationOnPropertyChanged;
        }

        /// <summary>
        /// If the CPU cannot hold a gateway, any existing gateway is removed and the mode is forced
        /// to Deactivated whatever was requested. Otherwise the old gateway is removed. For a
        /// non-Deactivated mode, the supplied gateway is used, or a new one is made for the mode
        /// when none is given.
        /// </summary>
        public override void ReplaceGateway(GatewayMode mode, IGateway gateway)
        {
            if (CanContainGateway() == false)
            {
                if (myGatewayMode != GatewayMode.Deactivated && GatewayViewModel != null)
                {
                    GatewayViewModel.RemoveHardwareModule();
                    Children.Remove(GatewayViewModel);
                }

                myGatewayMode = GatewayMode.Deactivated;
            }
            else
            {
                if (myGatewayMode != GatewayMode.Deactivated && GatewayViewModel != null)
                {
                    GatewayViewModel.RemoveHardwareModule();
                    Children.Remove(GatewayViewModel);
                }

                if (mode != GatewayMode.Deactivated)
                {
                    // This assignment goes through the GatewayViewModel setter, so it is recorded
                    // for undo and compiled.
                    GatewayViewModel = gateway;

                    if (gateway == null)
                    {
                        switch (mode)
                        {
                            case GatewayMode.Modbus:
                                GatewayViewModel = new GatewayModbusViewModel();
                                break;
                            case GatewayMode.EtherNetIp:
                                GatewayViewModel = new GatewayEthernetIpViewModel();
                                break;
                            case GatewayMode.Profinet:
                                GatewayViewModel = new GatewayProfinetViewModel();
                                break;
                        }
                    }

                    GatewayViewModel.HardwareModuleId = 0;
                    GatewayViewModel.AddHardwareModule();
                    Children.Add(GatewayViewModel);

                    // The CPU becomes the current configuration item after a gateway is attached.
                    Project.CurrentProject.CurrentConfigurationItem = this;
                }
                myGatewayMode = mode;
            }

            UpdateHardwarePart();
            // Gateway is the name of the variant property in the derived CPU view models, so their
            // bound enum refreshes.
            OnPropertyAndProjectCrcChanged("Gateway");
            OnPropertyAndProjectCrcChanged("IsGatewayActive");
        }

        public override void UpdateVersion(ModuleTypeCode moduleTypeCode, SerialNumber serialNumber, ModuleVersionCode moduleVersionCode, HardwareVersionAndSoftwareCrc hardwareVersionAndSoftwareCrc)
        {
            base.UpdateVersion(moduleTypeCode, serialNumber, moduleVersionCode, hardwareVersionAndSoftwareCrc);

            // The gateway, when present, receives the same version data as the CPU.
            GatewayViewModel?.UpdateVersion(moduleTypeCode, serialNumber, moduleVersionCode, hardwareVersionAndSoftwareCrc);
        }

        public override void UpdateVersionStation(ModuleVersionCodeExtended moduleVersionCodeExtended, SdCardInfo sdCardInfo)
        {
            base.UpdateVersionStation(moduleVersionCodeExtended, sdCardInfo);

            GatewayViewModel?.UpdateVersionStation(moduleVersionCodeExtended, sdCardInfo);
        }

        /// <summary>
        /// Containers at index 0 and 1 change the port 17 pair, and higher indices change the port
        /// 19 pair. For example, index 3 with both of its pair empty sets IsPort19Output, which
        /// also changes container 2. Non-configurable or unknown containers are ignored.
        /// </summary>
        protected override void ChangeContainerType(IIoHardwareContainer container, IoContainerTypes type)
        {
            if (container.IsConfigurable)
            {
                var index = ConfigurationItemConfigurableIos.IndexOf(container);
                if (index >= 0)
                {
                    var firstEightIosOnPort = index <= 1;
                    if (firstEightIosOnPort && CanModeOfIq12BeChanged)
                    {
                        IsPort17Output = type;
                    }
                    else if (!firstEightIosOnPort && CanModeOfIq34BeChanged)
                    {
                        IsPort19Output = type;
                    }
                }
            }
        }

        /// <summary>
        /// This applies the same pair rule as ChangeContainerType. It returns false for
        /// non-configurable containers or ones not in the list.
        /// </summary>
        protected override bool IsContainerTypeChangeable(IIoHardwareContainer container)
        {
            var returnValue = false;

            if (container.IsConfigurable)
            {
                var containerIndex = ConfigurationItemConfigurableIos.IndexOf(container);
                if (containerIndex >= 0)
                {
                    var firstEightIosOnPort = containerIndex <= 1;
                    returnValue = (firstEightIosOnPort && CanModeOfIq12BeChanged) ||
                                  (firstEightIosOnPort == false && CanModeOfIq34BeChanged);
                }
            }
            return returnValue;
        }

        private void ConfigurationItemIoHardwareContainerOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // The sender's pair is not checked, so both flags are re-raised on any IsEmpty change.
            if (propertyChangedEventArgs.PropertyName.Equals(nameof(IIoHardwareContainer.IsEmpty)))
            {
                OnPropertyChanged(nameof(CanModeOfIq12BeChanged));
                OnPropertyChanged(nameof(CanModeOfIq34BeChanged));
            }
        }

        private void CurrentStationOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // This refreshes the gateway enum's EnabledBinding when automatic hardware generation
            // is switched.
            if (propertyChangedEventArgs.PropertyName == nameof(Station.AutomaticHardwareGenerationEnabled))
            {
                OnPropertyChanged(nameof(IsGatewayConfigurationAllowed));
            }
        }

        /// <summary>
        /// The same callback serves undo and redo, replaying whichever arguments it is given. Other
        /// event args are ignored.
        /// </summary>
        private void ReplaceGatewayUndo(object sender, EventArgs eventArgs)
        {
            var mode = (eventArgs as GatewayEventArgs);
            if (mode != null)
            {
                ReplaceGateway(mode.Mode, mode.Gateway);
            }
        }

        private void UpdateHardwarePart()
        {
            // HardwarePart is copied from Header before the name is rebuilt.
            HardwarePart = Header;
            UpdateName();
        }

        /// <summary>
        /// Mode is fixed at construction. Gateway stays settable so GatewayProtected can fill it in
        /// after the change has run.
        /// </summary>
        private class GatewayEventArgs : EventArgs
        {
            public GatewayEventArgs(GatewayMode mode, IGateway gateway = null)
            {
                Mode = mode;
                Gateway = gateway;
            }

            public IGateway Gateway { get; set; }

            public GatewayMode Mode { get; }
        }
    }
}
