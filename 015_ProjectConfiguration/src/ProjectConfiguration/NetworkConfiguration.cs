using System.ComponentModel;
using System.Windows.Input;
using MeldaRo.Gui.Interfaces;
using MeldaRo.ProjectConfiguration.Target.Hardware;
using MeldaRo.Tools.Safe;

namespace MeldaRo.ProjectConfiguration
{
    /// <summary>
    /// The network configuration of a station's controller, shown in the station's properties
    /// (<see cref="Station.NetworkConfiguration"/>). It is read from the controller as a YAML file
    /// (<see cref="Yaml"/>, set by <see cref="Station.SetNetworkConfiguration"/>), edited here and sent back with
    /// <see cref="SendStationConfiguration"/>; <see cref="RefreshTargetTime"/> sets the controller's clock to the PC
    /// time. The MAC address comes from the controller apart from the YAML file. Both commands and the enabled
    /// flags are set by the station and the communication.
    /// </summary>
    public sealed class NetworkConfiguration : INetworkConfiguration, INotifyPropertyChanged
    {
        private const string NetworkSection = "network";
        private const string SntpSection = "sntp";

        private readonly YamlDocument myDocument = new YamlDocument(
            new YamlDocument.YComment("Network configuration of the controller"),
            new YamlDocument.YSection(NetworkSection,
                new YamlDocument.YValue("hostname", string.Empty),
                new YamlDocument.YValue("dhcp", "no"),
                new YamlDocument.YValue("address", string.Empty),
                new YamlDocument.YValue("netmask", string.Empty),
                new YamlDocument.YValue("gateway", string.Empty),
                new YamlDocument.YValue("dns", string.Empty)),
            new YamlDocument.YSection(SntpSection,
                new YamlDocument.YValue("server", string.Empty)));

        private bool myCanRefreshTargetTime;
        private bool myHasCpuNetwork;
        private bool myIsNetworkConfigurationAllowed;
        private string myMacAddress = string.Empty;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool HasCpuNetwork
        {
            get { return myHasCpuNetwork; }
            set
            {
                myHasCpuNetwork = value;
                OnPropertyChanged(nameof(HasCpuNetwork));
            }
        }

        public bool IsNetworkConfigurationAllowed
        {
            get { return myIsNetworkConfigurationAllowed; }
            set
            {
                myIsNetworkConfigurationAllowed = value;
                OnPropertyChanged(nameof(IsNetworkConfigurationAllowed));
            }
        }

        public bool CanRefreshTargetTime
        {
            get { return myCanRefreshTargetTime; }
            set
            {
                myCanRefreshTargetTime = value;
                OnPropertyChanged(nameof(CanRefreshTargetTime));
            }
        }

        [DisplayType(DisplayTypes.TextBox, 0, MaxValue = 63, EnabledBinding = nameof(IsNetworkConfigurationAllowed), VisibleBinding = nameof(HasCpuNetwork))]
        public string DeviceName
        {
            get { return myDocument.GetValue(NetworkSection, "hostname"); }
            set { SetValue(NetworkSection, "hostname", value, nameof(DeviceName)); }
        }

        [DisplayType(DisplayTypes.CheckBox, 1, EnabledBinding = nameof(IsNetworkConfigurationAllowed), VisibleBinding = nameof(HasCpuNetwork))]
        public bool UseDhcp
        {
            get { return myDocument.GetValueBool(NetworkSection, "dhcp"); }
            set
            {
                myDocument.SetValue(NetworkSection, "dhcp", value);
                OnPropertyChanged(nameof(UseDhcp));
            }
        }

        [DisplayType(DisplayTypes.IpAddressBox, 2, EnabledBinding = nameof(IsNetworkConfigurationAllowed), VisibleBinding = nameof(HasCpuNetwork))]
        public string IpAddress
        {
            get { return myDocument.GetValue(NetworkSection, "address"); }
            set { SetValue(NetworkSection, "address", value, nameof(IpAddress)); }
        }

        [DisplayType(DisplayTypes.IpAddressBox, 3, EnabledBinding = nameof(IsNetworkConfigurationAllowed), VisibleBinding = nameof(HasCpuNetwork))]
        public string NetworkMask
        {
            get { return myDocument.GetValue(NetworkSection, "netmask"); }
            set { SetValue(NetworkSection, "netmask", value, nameof(NetworkMask)); }
        }

        [DisplayType(DisplayTypes.IpAddressBox, 4, EnabledBinding = nameof(IsNetworkConfigurationAllowed), VisibleBinding = nameof(HasCpuNetwork))]
        public string GatewayIpAddress
        {
            get { return myDocument.GetValue(NetworkSection, "gateway"); }
            set { SetValue(NetworkSection, "gateway", value, nameof(GatewayIpAddress)); }
        }

        [DisplayType(DisplayTypes.IpAddressBox, 5, EnabledBinding = nameof(IsNetworkConfigurationAllowed), VisibleBinding = nameof(HasCpuNetwork))]
        public string DnsIpAddress
        {
            get { return myDocument.GetValue(NetworkSection, "dns"); }
            set { SetValue(NetworkSection, "dns", value, nameof(DnsIpAddress)); }
        }

        [DisplayType(DisplayTypes.ServerName, 6, MaxValue = 253, EnabledBinding = nameof(IsNetworkConfigurationAllowed), VisibleBinding = nameof(HasCpuNetwork))]
        public string SntpServerName
        {
            get { return myDocument.GetValue(SntpSection, "server"); }
            set { SetValue(SntpSection, "server", value, nameof(SntpServerName)); }
        }

        [DisplayType(DisplayTypes.DisplayText, 7, VisibleBinding = nameof(HasCpuNetwork))]
        public string MacAddress
        {
            get { return myMacAddress; }
            set
            {
                myMacAddress = value;
                OnPropertyChanged(nameof(MacAddress));
            }
        }

        [DisplayType(DisplayTypes.Button, 8, EnabledBinding = nameof(IsNetworkConfigurationAllowed), VisibleBinding = nameof(HasCpuNetwork))]
        public ICommand SendStationConfiguration { get; set; }

        [DisplayType(DisplayTypes.Button, 9, EnabledBinding = nameof(CanRefreshTargetTime))]
        public ICommand RefreshTargetTime { get; set; }

        /// <summary>The configuration as the YAML file that the controller reads and sends.</summary>
        public string Yaml
        {
            get { return myDocument.ToString(); }
            set
            {
                myDocument.SetContent(value);
                OnPropertyChanged(string.Empty);
            }
        }

        private void SetValue(string section, string name, string value, string propertyName)
        {
            myDocument.SetValue(section, name, value ?? string.Empty);
            OnPropertyChanged(propertyName);
        }

        [NotifyPropertyChangedInvocator]
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
