/*
 * Builds the Profinet and Modbus gateway settings models over one shared Ethernet data block of
 * the target configuration. Each settings class makes a send and a receive config on that block.
 * Each config creates one Register per entry of the block's address array and binds it through Ref
 * getter/setter pairs to that entry and to the matching block-active and heartbeat entries, so
 * register values live in the block. Setters write through AddToUndoManager and then raise change
 * notifications. Constructors set each register's Interval, then call SetToDefault to write the
 * default addresses.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using MeldaRo.ProjectConfiguration.Target.Gateway;
using MeldaRo.Tools;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Undo;
using System.Net;

namespace MeldaRo.ProjectConfiguration.HardwareConfiguration.Gateways.Settings
{
    /// <summary>
    /// Default Profinet blocks are contiguous, because each start is the previous start plus the
    /// previous Interval. Send blocks of 10 start at 1, 11, 21, 31 and 41, giving 1 to 10 through
    /// 41 to 50. Receive blocks of 12 start at 1, 13, 25 and 37, and the fifth, shortened to 2,
    /// starts at 49 and ends at 50.
    /// </summary>
    [UserControlView("MeldaRo.Gui.GatewayViews.ProfinetSettingsView, Gui")]
    public sealed class SettingsProfinet : GatewaySettings<Register>
    {
        public SettingsProfinet(GatewayProfiNetConfig targetConfig)
        {
            // Both configs wrap the same Data2 object, so send and receive registers are bound to
            // its separate send and receive arrays.
            SendConfig = new SendEthernetConfig<Register>(targetConfig.Data2);
            ReceiveConfig = new ReceiveEthernetConfig<Register>(targetConfig.Data2);

            foreach (var register in SendConfig.Registers)
            {
                // Interval is a plain property on the register: it is not stored in Data2, is not
                // recorded for undo and raises no notification.
                register.Interval = 10;
            }

            foreach (var register in ReceiveConfig.Registers)
            {
                register.Interval = 12;
            }
            ReceiveConfig.Registers[4].Interval = 2;
            SetToDefault();
        }

        public override void SetToDefault()
        {
            using (UndoManager.Current.CreateDisposableCollection())
            {
                // Indexes 0 to 4 are used on both sides, so both address arrays of Data2 need at
                // least five entries.
                SendConfig.Registers[0].Address = 1;
                SendConfig.Registers[1].Address = 11;
                SendConfig.Registers[2].Address = 21;
                SendConfig.Registers[3].Address = 31;
                SendConfig.Registers[4].Address = 41;
                ReceiveConfig.Registers[0].Address = 1;
                ReceiveConfig.Registers[1].Address = 13;
                ReceiveConfig.Registers[2].Address = 25;
                ReceiveConfig.Registers[3].Address = 37;
                ReceiveConfig.Registers[4].Address = 49;
            }
        }
    }

    /// <summary>
    /// Besides the registers, this exposes PLC connection fields stored in Data2. Its registers
    /// show addresses with a 300000 or 400000 offset and fall back to InactiveAddress while not
    /// editable.
    /// </summary>
    [UserControlView("MeldaRo.Gui.GatewayViews.ModbusSettingsView, Gui")]
    public sealed class SettingsModbus : GatewaySettings<SettingsModbus.ModbusRegister>
    {
        private readonly GatewayModBusConfig myTargetConfig;

        public SettingsModbus(GatewayModBusConfig targetConfig)
        {
            myTargetConfig = targetConfig;
            SendConfig = new SendEthernetConfig<ModbusRegister>(targetConfig.Data2);
            ReceiveConfig = new ModbusReceiveEthernetConfig(targetConfig.Data2);

            // Send indexes 0 to 3 and receive indexes 0 to 4 are set by position, so the arrays
            // need at least four and five entries.
            SendConfig.Registers[0].Interval = 50;
            SendConfig.Registers[1].Interval = 32;
            SendConfig.Registers[2].Interval = 60;
            SendConfig.Registers[3].Interval = 60;

            // Address returns InactiveAddress while a register is not editable. For example, send
            // register 0 then reads 401100 and, with Interval 50, has MaxAddress 401149.
            SendConfig.Registers[0].InactiveAddress = 401100;
            SendConfig.Registers[1].InactiveAddress = 401200;
            SendConfig.Registers[2].InactiveAddress = 401300;
            SendConfig.Registers[3].InactiveAddress = 401400;

            ReceiveConfig.Registers[0].Interval = 10;
            ReceiveConfig.Registers[1].Interval = 10;
            ReceiveConfig.Registers[2].Interval = 10;
            ReceiveConfig.Registers[3].Interval = 10;
            ReceiveConfig.Registers[4].Interval = 10;

            ReceiveConfig.Registers[0].InactiveAddress = 402100;
            ReceiveConfig.Registers[1].InactiveAddress = 402200;
            ReceiveConfig.Registers[2].InactiveAddress = 402300;
            ReceiveConfig.Registers[3].InactiveAddress = 402400;
            ReceiveConfig.Registers[4].InactiveAddress = 402500;
            SetToDefault();
        }

        public byte PlcDeviceAddress
        {
            get
            {
                return myTargetConfig.Data2.PlcDeviceAddress;
            }
            set
            {
                // The current and new values go to AddToUndoManager together with an action that
                // writes Data2 and raises the property and project CRC notifications.
                AddToUndoManager("PlcDeviceAddress", myTargetConfig.Data2.PlcDeviceAddress, value, () =>
                {
                    myTargetConfig.Data2.PlcDeviceAddress = value;
                    OnPropertyAndProjectCrcChanged();
                });
            }
        }

        public string PlcIpAddressV4
        {
            get
            {
                // Data2 stores the address as a byte array, which new IPAddress turns back into
                // text.
                return new IPAddress(myTargetConfig.Data2.PlcIpAddressV4).ToString();
            }
            set
            {
                // IPAddress.Parse throws a FormatException on text that is not an IP address.
                // Otherwise the parsed bytes replace the stored array.
                AddToUndoManager("PlcIpAddressV4", PlcIpAddressV4, value, () =>
                {
                    myTargetConfig.Data2.PlcIpAddressV4 = IPAddress.Parse(value).GetAddressBytes();
                    OnPropertyAndProjectCrcChanged();
                });
            }
        }

        public ushort PlcStartupDelay
        {
            get
            {
                return myTargetConfig.Data2.ConnectionWaitTime;
            }
            set
            {
                AddToUndoManager("PlcStartupDelay", myTargetConfig.Data2.ConnectionWaitTime, value, () =>
                {
                    myTargetConfig.Data2.ConnectionWaitTime = value;
                    OnPropertyAndProjectCrcChanged();
                });
            }
        }

        public ushort PlcUpdateTime
        {
            get
            {
                return myTargetConfig.Data2.PlcUpdateTime;
            }
            set
            {
                AddToUndoManager("PlcUpdateTime", myTargetConfig.Data2.PlcUpdateTime, value, () =>
                {
                    myTargetConfig.Data2.PlcUpdateTime = value;
                    OnPropertyAndProjectCrcChanged();
                });
            }
        }

        public override void SetToDefault()
        {
            using (UndoManager.Current.CreateDisposableCollection())
            {
                PlcIpAddressV4 = "192.168.255.255";
                PlcDeviceAddress = 1;
                PlcUpdateTime = 40;
                PlcStartupDelay = 0;

                // Both configs start enabled with Sps as update initiator. Whenever
                // SendEthernetConfig.EnableRegisters runs with Sps, send registers are enabled but
                // not editable, so their Address reads InactiveAddress.
                SendConfig.IsDisabled = false;
                SendConfig.UpdateInitiator = UpdateInitiators.Sps;
                SendConfig.UseOnlyOneTag = false;
                SendConfig.EnableCosUpdate = false;
                SendConfig.EnableHeartbeat = true;

                ReceiveConfig.IsDisabled = false;
                ReceiveConfig.UpdateInitiator = UpdateInitiators.Sps;

                // Every register this yields is made active with a heartbeat rate of 5000.
                foreach (var register in Registers)
                {
                    register.IsActive = true;
                    register.HeartbeatRate = 5000;
                }

                // Setting HoldingRegisters re-bases the receive registers to offset 400000. It
                // must come before the address writes below, because the Address setter subtracts
                // the current offset.
                var settings = ReceiveConfig as ModbusReceiveEthernetConfig;
                if (settings != null)
                {
                    settings.AddressModes = EthernetReceiveConfig.ModbusAddressModes.HoldingRegisters;
                }

                // With offset 400000, Data2 receives 1, 100, 200 and 300 for send and 1000 to 1400
                // for receive. Send registers keep the 400000 offset from ModbusRegister's field
                // initializer.
                SendConfig.Registers[0].Address = 400001;
                SendConfig.Registers[1].Address = 400100;
                SendConfig.Registers[2].Address = 400200;
                SendConfig.Registers[3].Address = 400300;
                ReceiveConfig.Registers[0].Address = 401000;
                ReceiveConfig.Registers[1].Address = 401100;
                ReceiveConfig.Registers[2].Address = 401200;
                ReceiveConfig.Registers[3].Address = 401300;
                ReceiveConfig.Registers[4].Address = 401400;
            }
        }

        public class ModbusReceiveEthernetConfig : ReceiveEthernetConfig<ModbusRegister>
        {
            public ModbusReceiveEthernetConfig(GatewayDataEthernet targetConfig) : base(targetConfig)
            {
                // Only the first receive register is watched. When it turns non-editable, the mode
                // is forced to HoldingRegisters. Otherwise the current mode is assigned to itself,
                // which reruns the setter and so re-bases every receive register and raises its
                // notifications again.
                Registers[0].AddPropertyChangedHandler("IsEditable", () =>
                {
                    if (!Registers[0].IsEditable)
                    {
                        AddressModes = EthernetReceiveConfig.ModbusAddressModes.HoldingRegisters;
                    }
                    else
                    {
                        AddressModes = AddressModes;
                    }
                });
            }

            [UsedImplicitly]
            public EthernetReceiveConfig.ModbusAddressModes AddressModes
            {
                get
                {
                    return TargetConfig.ReceiveConfig.AddressModes;
                }
                set
                {
                    // The mode goes to Data2 through the undo manager. The offset update below
                    // runs directly in the setter, after that call.
                    AddToUndoManager("AddressModes", TargetConfig.ReceiveConfig.AddressModes, value, () =>
                    {
                        TargetConfig.ReceiveConfig.AddressModes = value;
                        OnPropertyAndProjectCrcChanged("AddressModes");
                    });
                    foreach (var item in Registers)
                    {
                        item.UpdateRegisterOffset(value);
                    }
                }
            }
        }

        /// <summary>
        /// Address is shown as offset plus the stored ushort. With HoldingRegisters a stored 100
        /// reads 400100; after a switch to another mode it reads 300100, while the stored value
        /// stays the same.
        /// </summary>
        public sealed class ModbusRegister : Register
        {
            private int myRegisterOffset = 400000;

            public override int Address
            {
                get
                {
                    if (!IsEditable)
                    {
                        return InactiveAddress;
                    }
                    return myRegisterOffset + base.Address;
                }
                set
                {
                    // The stored value is the given value minus the offset, cast to ushort, so
                    // 401200 becomes 1200. Minimum and Maximum give the range offset+1 to
                    // offset+65535, which this conversion maps onto 1 to 65535.
                    base.Address = (ushort)(value - myRegisterOffset);
                }
            }

            public int InactiveAddress { get; internal set; }

            public int Maximum
            {
                get
                {
                    return myRegisterOffset + 65535;
                }
            }

            public int Minimum
            {
                get
                {
                    return myRegisterOffset + 1;
                }
            }

            public ModbusRegister()
            {
                // IsEditable switches Address between InactiveAddress and the offset value, so the
                // shown values are re-announced without marking the project changed.
                this.AddPropertyChangedHandler("IsEditable", () => OnPropertyChangedNotDirty("Minimum"));
                this.AddPropertyChangedHandler("IsEditable", () => OnPropertyChangedNotDirty("Maximum"));
                this.AddPropertyChangedHandler("IsEditable", () => OnPropertyChangedNotDirty("Address"));
                this.AddPropertyChangedHandler("IsEditable", () => OnPropertyChangedNotDirty("MaxAddress"));
            }

            public void UpdateRegisterOffset(EthernetReceiveConfig.ModbusAddressModes addressMode)
            {
                // HoldingRegisters maps to 400000 and any other mode to 300000. The stored ushort
                // is untouched, so only the derived values below change.
                if (addressMode == EthernetReceiveConfig.ModbusAddressModes.HoldingRegisters)
                {
                    myRegisterOffset = 400000;
                }
                else
                {
                    myRegisterOffset = 300000;
                }
                OnPropertyChanged("Minimum");
                OnPropertyChanged("Maximum");
                OnPropertyChanged("MaxAddress");
                OnPropertyChanged("Address");
            }
        }
    }

    /// <summary>
    /// Receive side: one register per AddressReceiveData entry, bound to that entry and to the same
    /// index of ReceiveConfig.BlockActive and HeartbeatReceiveData. The enabled flag and update
    /// initiator map to TcpConfig.DataReceiveEnabled and ReceiveConfig.IsMaster.
    /// </summary>
    public class ReceiveEthernetConfig<T> : ConfigBase<T> where T : Register, new()
    {
        protected readonly GatewayDataEthernet TargetConfig;

        public ReceiveEthernetConfig(GatewayDataEthernet targetConfig) : base(targetConfig.AddressReceiveData.Length)
        {
            TargetConfig = targetConfig;
            for (var i = 0; i < Registers.Count; i++)
            {
                // A for loop reuses one i for all iterations, so without this copy every lambda
                // would see i's final value and index past the arrays. Register indexes passed to
                // Init start at 1.
                var id = i;
                Registers[id].Init(id + 1,
                    new Ref<bool>(() => TargetConfig.ReceiveConfig.BlockActive[id], x => TargetConfig.ReceiveConfig.BlockActive[id] = x),
                    new Ref<ushort>(() => TargetConfig.AddressReceiveData[id], x => TargetConfig.AddressReceiveData[id] = x),
                    new Ref<ushort>(() => TargetConfig.HeartbeatReceiveData[id], x => TargetConfig.HeartbeatReceiveData[id] = x));
            }
        }


        protected override bool TargetConfigIsEnabled
        {
            get
            {
                return TargetConfig.TcpConfig.DataReceiveEnabled;
            }
            set
            {
                TargetConfig.TcpConfig.DataReceiveEnabled = value;
            }
        }

        protected override UpdateInitiators TargetConfigUpdateInitiator
        {
            get
            {
                return TargetConfig.ReceiveConfig.IsMaster;
            }
            set
            {
                TargetConfig.ReceiveConfig.IsMaster = value;
            }
        }
    }

    /// <summary>
    /// Send side, built like the receive side over AddressSendData, SendConfig.BlockActive and
    /// HeartbeatSendData, plus the send-mode switches stored in SendConfig.
    /// </summary>
    public class SendEthernetConfig<T> : ConfigBase<T> where T : Register, new()
    {
        private readonly GatewayDataEthernet myTargetConfig;

        public SendEthernetConfig(GatewayDataEthernet targetConfig) : base(targetConfig.AddressSendData.Length)
        {
            myTargetConfig = targetConfig;
            for (var i = 0; i < Registers.Count; i++)
            {
                var id = i;
                Registers[id].Init(id + 1,
                    new Ref<bool>(() => myTargetConfig.SendConfig.BlockActive[id], x => myTargetConfig.SendConfig.BlockActive[id] = x),
                    new Ref<ushort>(() => myTargetConfig.AddressSendData[id], x => myTargetConfig.AddressSendData[id] = x),
                    new Ref<ushort>(() => myTargetConfig.HeartbeatSendData[id], x => myTargetConfig.HeartbeatSendData[id] = x));
            }
            // This runs only after every register is bound, since Register's value properties
            // dereference the Ref fields that Init sets.
            CalculateAdressErrors();
        }

        [UsedImplicitly]
        public bool EnableCosUpdate
        {
            get
            {
                return myTargetConfig.SendConfig.SendOnChange;
            }
            set
            {
                AddToUndoManager("EnableCosUpdate", EnableCosUpdate, value, () =>
                {
                    myTargetConfig.SendConfig.SendOnChange = value;
                    OnPropertyAndProjectCrcChanged();
                });
            }
        }
        [UsedImplicitly]
        public bool EnableHeartbeat
        {
            get
            {
                return myTargetConfig.SendConfig.SendPeriodic;
            }
            set
            {
                AddToUndoManager("EnableHeartbeat", EnableHeartbeat, value, () =>
                {
                    myTargetConfig.SendConfig.SendPeriodic = value;
                    OnPropertyAndProjectCrcChanged();
                });
            }
        }

        [UsedImplicitly]
        public bool UseOnlyOneTag
        {
            get
            {
                return myTargetConfig.SendConfig.SendAsOneTag;
            }
            set
            {
                AddToUndoManager("UseOnlyOneTag", UseOnlyOneTag, value, () =>
                {
                    myTargetConfig.SendConfig.SendAsOneTag = value;
                    // Register enable states depend on this flag, so they are recomputed inside
                    // the same action.
                    EnableRegisters();
                    OnPropertyAndProjectCrcChanged();
                });
            }
        }

        /// <summary>
        /// A register is enabled when the config is not disabled and one of these holds: one-tag
        /// mode is off, it is the first register, or Sps initiates. It is editable only when
        /// enabled and Gateway initiates. For example, one-tag mode with Gateway leaves only the
        /// first register enabled and editable; with Sps all are enabled and none is editable.
        /// </summary>
        internal override void EnableRegisters()
        {
            foreach (var register in Registers)
            {
                register.IsEnabled = !IsDisabled &&
                                     (!UseOnlyOneTag || Registers.First() == register || UpdateInitiator == UpdateInitiators.Sps);
                register.IsEditable = register.IsEnabled && UpdateInitiator == UpdateInitiators.Gateway;
            }
        }

        protected override bool TargetConfigIsEnabled
        {
            get
            {
                return myTargetConfig.TcpConfig.DataSendEnabled;
            }
            set
            {
                myTargetConfig.TcpConfig.DataSendEnabled = value;
            }
        }

        protected override UpdateInitiators TargetConfigUpdateInitiator
        {
            get
            {
                return myTargetConfig.SendConfig.IsMaster;
            }
            set
            {
                myTargetConfig.SendConfig.IsMaster = value;
            }
        }
    }

    /// <summary>
    /// Address, IsActive and HeartbeatRate read and write the target arrays through the Ref objects
    /// given to Init, so Init must run before they are used. IsEditable and IsEnabled are local
    /// flags set by the owning config.
    /// </summary>
    public class Register : ConfigurationItemBase
    {
        private Ref<ushort> myHeartbeat;
        private Ref<bool> myIsActive;
        private bool myIsEditable;
        private bool myIsEnabled;
        private bool myMaximumHasError;
        private bool myMinimumHasError;
        private Ref<ushort> myRegister;

        [UsedImplicitly]
        public virtual int Address
        {
            get
            {
                return myRegister.Value;
            }
            set
            {
                // The old value comes from the virtual Address getter. The new value is cast to
                // ushort, and MaxAddress is re-announced because it derives from Address.
                AddToUndoManager("Address", Address, value, () =>
                {
                    myRegister.Value = (ushort)value;
                    OnPropertyAndProjectCrcChanged();
                    OnPropertyChangedNotDirty("MaxAddress");
                });
            }
        }

        [UsedImplicitly]
        public ushort HeartbeatRate
        {
            get
            {
                return myHeartbeat.Value;
            }
            set
            {
                AddToUndoManager("HeartbeatRate", HeartbeatRate, value, () =>
                {
                    myHeartbeat.Value = value;
                    OnPropertyAndProjectCrcChanged();
                });
            }
        }

        [UsedImplicitly]
        public int Index { get; private set; }

        public short Interval { get; set; }

        [UsedImplicitly]
        public bool IsActive
        {
            get
            {
                return myIsActive.Value;
            }

            set
            {
                AddToUndoManager("IsActive", IsActive, value, () =>
                {
                    myIsActive.Value = value;
                    OnPropertyAndProjectCrcChanged();
                });
            }
        }

        public bool IsEditable
        {
            get
            {
                return myIsEditable;
            }
            set
            {
                // Equal values are ignored, so a recompute that changes nothing raises no property
                // or project CRC notification.
                if (myIsEditable == value)
                {
                    return;
                }
                myIsEditable = value;
                OnPropertyAndProjectCrcChanged();
            }
        }

        public bool IsEnabled
        {
            get
            {
                return myIsEnabled;
            }
            set
            {
                if (myIsEnabled == value)
                {
                    return;
                }
                myIsEnabled = value;
                OnPropertyAndProjectCrcChanged();
            }
        }

        public int MaxAddress
        {
            get
            {
                // This is the last address of the block: for example, Address 11 with Interval 10
                // gives 20. For a non-editable ModbusRegister it is based on InactiveAddress.
                return Address + Interval - 1;
            }
        }

        /// <summary>
        /// The error flags are view state, so they notify without marking the project changed.
        /// </summary>
        public bool MaximumHasError
        {
            get
            {
                return myMaximumHasError;
            }
            set
            {
                if (myMaximumHasError == value)
                {
                    return;
                }
                myMaximumHasError = value;
                OnPropertyChangedNotDirty();
            }
        }

        public bool MinimumHasError
        {
            get
            {
                return myMinimumHasError;
            }
            set
            {
                if (myMinimumHasError == value)
                {
                    return;
                }
                myMinimumHasError = value;
                OnPropertyChangedNotDirty();
            }
        }

        internal void Init(int index, Ref<bool> isActive, Ref<ushort> register, Ref<ushort> heartbeat)
        {
            Index = index;
            myIsActive = isActive;
            myRegister = register;
            myHeartbeat = heartbeat;
        }
    }
}
