using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using MeldaRo.ProjectConfiguration.HardwareConfiguration.CPUs;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.ProjectConfiguration.Target.Gateway;
using MeldaRo.ProjectConfiguration.Target.Hardware;
using static MeldaRo.ProjectConfiguration.Target.Hardware.IoHardware;

namespace MeldaRo.ProjectConfiguration.HardwareConfiguration
{
    /// <summary>
    /// A status port: one status bit that the controller reports for a CPU, an IO module or a gateway (its internal and
    /// external state, its inputs, its outputs; the bit positions are those of <see cref="IoModuleState"/> and
    /// <see cref="GatewayModuleState"/>). It is active while the part it watches works. The hardware status dialog lists
    /// the ports of a module, and each IO shows the first inactive port of its module or CPU as its error.
    /// </summary>
    public sealed class StatusPortViewModel : IIoPinIsActiveViewModel
    {
        private bool myIsActive = true;

        public StatusPortViewModel(IoPin ioPin, string name)
        {
            IoPin = ioPin;
            Name = name;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets new status ports of a CPU of the first generation (the CPU as IO module).
        /// </summary>
        public static IEnumerable<StatusPortViewModel> Cop1StatusPorts => GetStatusPorts(IoTypes.StatusCpu, 0, "CPU", true);

        /// <summary>
        /// Gets new status ports of a CPU of the second generation: those of the first one and of its network interface.
        /// </summary>
        public static IEnumerable<StatusPortViewModel> Cop2StatusPorts => Cop1StatusPorts.Concat(GetStatusPortsGateway(IoTypes.StatusNetNonSafe, "Network")).ToList();

        public IoPin IoPin { get; set; }

        public bool IsActive
        {
            get { return myIsActive; }
            set
            {
                if (value == myIsActive)
                {
                    return;
                }

                myIsActive = value;
                OnPropertyChanged("IsActive");
            }
        }

        public string Name { get; }

        /// <summary>
        /// Gets new status ports of a gateway.
        /// </summary>
        /// <param name="ioType">The status data of the gateway's position in the station.</param>
        public static IEnumerable<StatusPortViewModel> GetStatusPortsGateway(IoTypes ioType)
        {
            return GetStatusPortsGateway(ioType, "Gateway");
        }

        /// <summary>
        /// Gets new status ports of an IO module.
        /// </summary>
        /// <param name="index">The index of the module in the IO station.</param>
        /// <param name="hasOutputs">Whether the module has outputs.</param>
        public static IEnumerable<StatusPortViewModel> GetStatusPortsIoModule(uint index, bool hasOutputs)
        {
            return GetStatusPorts(IoTypes.StatusSdio, index, "IO module " + (index + 1), hasOutputs);
        }

        /// <summary>
        /// Hands each IO of a module its status ports, in the order: those of the IO, of the module, of the CPU.
        /// </summary>
        /// <param name="module">The module (CPU or IO module).</param>
        public static void SetStatusPortsForIos<T>(CpuIoModuleBaseViewModel<T> module) where T : HardwareModuleBase, new()
        {
            var modulePorts = module.StatusPorts.ToList();
            var cpu = module.IsCPU ? null : module.Station?.HardwareModules.CpuModule;
            if (cpu != null)
            {
                modulePorts.AddRange(cpu.StatusPorts);
            }

            foreach (var container in module.InputContainers.Union(module.OutputContainers))
            {
                container.ConfigurationItemIoHardware?.SetStatusPorts(container.StatusPorts.Concat(modulePorts).ToList());
            }
        }

        private static List<StatusPortViewModel> GetStatusPorts(IoTypes ioType, uint index, string module, bool hasOutputs)
        {
            var ports = new List<StatusPortViewModel>
            {
                Create(ioType, index, (uint)IoModuleState.IoInternal, module, "internal state"),
                Create(ioType, index, (uint)IoModuleState.IoExternal, module, "external state"),
                Create(ioType, index, (uint)IoModuleState.IoInput, module, "inputs")
            };
            if (hasOutputs)
            {
                ports.Add(Create(ioType, index, (uint)IoModuleState.IoOutput, module, "outputs"));
            }

            return ports;
        }

        private static List<StatusPortViewModel> GetStatusPortsGateway(IoTypes ioType, string module)
        {
            return new List<StatusPortViewModel>
            {
                Create(ioType, 0, (uint)GatewayModuleState.GatewayInternal, module, "internal state"),
                Create(ioType, 0, (uint)GatewayModuleState.GatewayInput, module, "inputs"),
                Create(ioType, 0, (uint)GatewayModuleState.GatewayOutput, module, "outputs")
            };
        }

        private static StatusPortViewModel Create(IoTypes ioType, uint index, uint bitPosition, string module, string part)
        {
            return new StatusPortViewModel(new IoPin(ioType, index, bitPosition), module + ": " + part);
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
