/*
 * Represents one of a gateway module's own in- or outputs as a configuration item with a fixed
 * pin. The constructor derives the element type, pin bit position and a negative module position
 * from the module state, links the item to the gateway module and subscribes to two of its
 * property changes. Name changes refresh the item's name; HardwareModuleId changes go through the
 * write-only ModuleId property, which picks the pin's IoType.
 */
using System;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Gateway;
using MeldaRo.ProjectConfiguration.Target;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.ProjectConfiguration.Target.Gateway;
using MeldaRo.ProjectConfiguration.Target.Hardware;
using MeldaRo.Gui.Interfaces;

namespace MeldaRo.ProjectConfiguration.IoConfiguration
{
    /// <summary>
    ///   This class is used to map to the gateways own in- and output
    /// </summary>
    public sealed class ConfigurationItemGatewayHardware : ConfigurationItemFixedInputHardware
    {
        #region Properties

        /// <summary>
        ///   Type of gateway port
        /// </summary>
        public GatewayModuleState GatewayType
        {
            get;
            private set;
        }

        private int ModuleId
        {
            set
            {
                // Maps the module ident to a status pin type; any other value leaves the current
                // IoType as it is.
                switch (value)
                {
                    case (int)GatewayFactory.ModuleIdent.ContactorFeedbackCircuit:
                        IoPin.IoType = IoTypes.StatusGateway1;
                        break;
                    case (int)GatewayFactory.ModuleIdent.PlanningOutputs:
                        IoPin.IoType = IoTypes.StatusGateway2;
                        break;
                    case (int)GatewayFactory.ModuleIdent.CpuLedAndButtons:
                        IoPin.IoType = IoTypes.StatusNetNonSafe;
                        break;
                }
            }
        }
        #endregion

        #region Constructors
        public ConfigurationItemGatewayHardware(GatewayModuleState moduleState,
                                                IConfigurationItemGateway
                                                hardwareModule)
        {
            GatewayType = moduleState;
            ElementType = moduleState.ToString();
            // The numeric state value serves both as bit position and, negated, as module
            // position: a state with value 3 gives BitPosition 3 and ModulePosition -3.
            IoPin = new IoPin
                    {
                        Index = 0, 
                        BitPosition = (uint) moduleState
                    };
            ModulePosition = -(int)moduleState;
            ConfigurationItemHardwareModule = hardwareModule;
            UpdateName();
            hardwareModule.AddPropertyChangedHandler(
                "Name",
                UpdateName);
            // IoType is assigned only through this handler, when the module reports a
            // HardwareModuleId change; the constructor itself does not set it.
            hardwareModule.AddPropertyChangedHandler("HardwareModuleId",
                                                     () =>
                                                     ModuleId =
                                                     hardwareModule.
                                                         HardwareModuleId);
        }
        #endregion
    }
}
