using MeldaRo.ProjectConfiguration.Target.Sdo;
using System;
using System.Collections.Generic;
using NLog;
using MeldaRo.Localization;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.HardwareConfiguration.Gateways;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.HardwareConfiguration;
using MeldaRo.ProjectConfiguration.IoConfiguration;
using MeldaRo.Tools;

namespace MeldaRo.ProjectConfiguration.Interfaces
{
    public interface IHardwareModule : IConfigurationItemHardware
    {
        bool IsCPU { get; }


        IList<ConfigurationItemFixedInputHardware> FixedInputs { get;  }

        Station Station { get; }
        bool IsExpandable { get; }

        bool IsExpanded { get; set; }

        StatusDataBit ModuleInputState { get; }

        StatusDataBit ModuleOutputState { get; }

        List<StatusPortViewModel> StatusPorts { get; }

        /// <summary>
        /// Describes which physical terminal to use for configuring the module.
        /// </summary>
        Terminals TerminalType { get; set; }

        ModuleVersionCodeExtensions.ModuleVersion Version { get; }

        /// <summary> Marks the module as hardware module and exports the module diagnostics in the export data of the project
        /// </summary>
        /// <seealso cref="RemoveHardwareModule"/>
        void AddHardwareModule();

        /// <summary> Unmarks the module as hardware module and removes the former exported module diagnostics from the export data of the project
        /// </summary>
        /// <seealso cref="AddHardwareModule"/>
        void RemoveHardwareModule();


        void UpdateLedStatus(LedMonitorStation ledMonitor);

        void UpdateVersion(ModuleTypeCode moduleTypeCode, SerialNumber serialNumber, ModuleVersionCode moduleVersionCode, HardwareVersionAndSoftwareCrc hardwareVersionAndSoftwareCrc);
    }
}
