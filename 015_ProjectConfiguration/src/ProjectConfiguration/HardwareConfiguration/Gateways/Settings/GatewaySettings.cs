/*
 * Shared base for gateway settings made of a send and a receive register configuration. Subclasses
 * assign SendConfig and ReceiveConfig, and each assignment subscribes this object to that config's
 * property changes, so a change of either side's IsGatewayEnabled is re-raised as
 * PlcSettingsEnabled. OnUpdate refreshes address-overlap errors and register enable state on each
 * side.
 */
using System.Collections.Generic;
using System.Linq;
using MeldaRo.ProjectConfiguration.Resources;
using MeldaRo.ProjectConfiguration.Target.Gateway;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.HardwareConfiguration.Gateways.Settings
{
    [ConfigurationTag("Settings")]
    public abstract class GatewaySettings<T> : ConfigurationItemBase, IGatewaySettings where T : Register, new()
    {
        /// <summary>
        /// Both configs must be assigned by the subclass before PlcSettingsEnabled, Registers or
        /// OnUpdate are used, as these read them directly.
        /// </summary>
        [NotNull]private ReceiveEthernetConfig<T> myReceiveConfig;
        [NotNull]private SendEthernetConfig<T> mySendConfig;

        protected GatewaySettings()
        {
            Name = Resource.ConfigurationGatewayConfiguration;
        }

        public bool IsTreeEnabled
        {
            get
            {
                return false;
            }
        }

        [NotNull]
        [UsedImplicitly]
        public ReceiveEthernetConfig<T> ReceiveConfig
        {
            get
            {
                return myReceiveConfig;
            }
            protected set
            {
                myReceiveConfig = value;
                // The handler is attached to whichever config is assigned here, so
                // PlcSettingsEnabled notifications follow that object.
                myReceiveConfig.PropertyChanged += IoSettingsOnPropertyChanged;
            }
        }

        [NotNull]
        [UsedImplicitly]
        public SendEthernetConfig<T> SendConfig
        {
            get
            {
                return mySendConfig;
            }
            protected set
            {
                mySendConfig = value;
                mySendConfig.PropertyChanged += IoSettingsOnPropertyChanged;
            }
        }

        [UsedImplicitly]
        public bool PlcSettingsEnabled
        {
            get
            {
                // True when either side is enabled with the Sps initiator.
                return ReceiveConfig.IsGatewayEnabled || SendConfig.IsGatewayEnabled;
            }
        }

        // ReSharper disable once MemberCanBeProtected.Global
        // ReSharper disable once InconsistentNaming
        [NotNull]
        protected IEnumerable<T> Registers
        {
            get
            {
                // Union yields send registers first, then receive registers, and drops duplicates
                // by equality, so a register in both lists appears once.
                return SendConfig.Registers.Union(ReceiveConfig.Registers);
            }
        }


        public void OnUpdate()
        {
            // Overlaps are computed within each side separately, so a send register overlapping a
            // receive register is not flagged by this call.
            ReceiveConfig.CalculateAdressErrors();
            ReceiveConfig.EnableRegisters();
            SendConfig.CalculateAdressErrors();
            SendConfig.EnableRegisters();
        }

        // ReSharper disable once UnusedParameter.Local
        [NotifyPropertyChangedInvocator]
        private void IoSettingsOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.PropertyName == "IsGatewayEnabled")
            {
                // The derived value is raised through OnPropertyChangedNotDirty instead of the
                // CRC-changing path the setters use.
                OnPropertyChangedNotDirty("PlcSettingsEnabled");
            }
        }

        public abstract void SetToDefault();
    }
}
