/*
 * Exposes EtherCAT gateway settings for the EtherCatSettingsView control by reading and writing
 * two fields of the target configuration's Data3 directly. Each setter passes the current Data3
 * value, the new value and an action to AddToUndoManager; the action writes the field and raises
 * property and project CRC change notifications. No registers are kept, and OnUpdate and
 * SetToDefault do nothing in this class.
 */
using MeldaRo.ProjectConfiguration.Resources;
using MeldaRo.ProjectConfiguration.Target.Gateway;
using MeldaRo.Tools.Safe;

namespace MeldaRo.ProjectConfiguration.HardwareConfiguration.Gateways.Settings
{
    [UserControlView("MeldaRo.Gui.GatewayViews.EtherCatSettingsView, Gui")]
    public sealed class SettingsEthercat : ConfigurationItemBase, IGatewaySettings
    {
        [UsedImplicitly]
        [NotNull]
        private readonly GatewayEtherCatConfig myTargetConfig;


        public SettingsEthercat([NotNull] GatewayEtherCatConfig targetConfig)
        {
            Name = Resource.ConfigurationGatewayConfiguration;
            myTargetConfig = targetConfig;

            SetToDefault();
        }

        [UsedImplicitly]
        public bool UseNameFromDeviceConfig
        {
            get
            {
                // The getter reads Data3 on every call, so it reflects changes made to the target
                // config through any path.
                return myTargetConfig.Data3.UseNameFromDeviceConfig;
            }
            set
            {
                this.AddToUndoManager(
                    nameof(UseNameFromDeviceConfig),
                    myTargetConfig.Data3.UseNameFromDeviceConfig,
                    value,
                    () =>
                    {
                        myTargetConfig.Data3.UseNameFromDeviceConfig = value;
                        OnPropertyAndProjectCrcChanged(nameof(UseNameFromDeviceConfig));
                    });
            }
        }

        [UsedImplicitly]
        public string ProjectDeviceName
        {
            get
            {
                // Same read-through pattern as UseNameFromDeviceConfig, here for the device name
                // text.
                return myTargetConfig.Data3.DeviceName;
            }
            set
            {
                this.AddToUndoManager(
                    nameof(ProjectDeviceName),
                    myTargetConfig.Data3.DeviceName,
                    value,
                    () =>
                    {
                        myTargetConfig.Data3.DeviceName = value;
                        OnPropertyAndProjectCrcChanged(nameof(ProjectDeviceName));
                    });
            }
        }

        public bool IsTreeEnabled
        {
            get
            {
                return false;
            }
        }

        public void OnUpdate()
        {
        }

        public void SetToDefault()
        {
        }
    }
}
