/*
 * Models a fixed status input bit whose IO pin comes from three things: whether it belongs to a
 * gateway or an IO module, whether it is an input or an output, and the module's HardwareModuleId.
 * Both public constructors chain to the private one, which attaches the module, and then they set
 * the element type and direction flags. UpdateIoPin must be called once the module id is known in
 * order to derive and assign the pin.
 */
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Gateway;
using MeldaRo.ProjectConfiguration.IoConfiguration;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.ProjectConfiguration.Target.Gateway;
using MeldaRo.ProjectConfiguration.Target.Hardware;
using static MeldaRo.ProjectConfiguration.Target.Hardware.IoHardware;
using MeldaRo.Tools.Safe;

namespace MeldaRo.ProjectConfiguration.HardwareConfiguration.Gateways
{
    /// <summary>
    ///   a very special data bit that depends on the isio/islogic switch and the module states
    /// </summary>
    public sealed class StatusDataBit : ConfigurationItemFixedInputHardware
    {
        /// <summary>
        /// Set only by the constructors and read by UpdateIoPin.
        /// </summary>
        private readonly bool myIsGateway;
        private readonly bool myIsInput;

        /// <summary>
        ///     c'tor for ios
        /// </summary>
        public StatusDataBit(IoModuleState moduleState, IHardwareModuleWithIos hardwareModule)
            : this((IConfigurationItemHardware) hardwareModule)
        {
            ElementType = moduleState.ToString();
            myIsGateway = false;
            switch (moduleState)
            {
                case IoModuleState.IoInput:
                    myIsInput = true;
                    break;
                case IoModuleState.IoOutput:
                    myIsInput = false;
                    break;
                default:
                    // Only the input and output states are accepted; any other value throws
                    // MeldaRoException.
                    throw new MeldaRoException("Module State {0} not supported", moduleState);
            }
        }

        /// <summary>
        ///     c'tor for gateway
        /// </summary>
        public StatusDataBit(GatewayModuleState moduleState, IConfigurationItemGateway hardwareModule)
            : this((IConfigurationItemHardware) hardwareModule)
        {
            ElementType = moduleState.ToString();
            myIsGateway = true;
            switch (moduleState)
            {
                case GatewayModuleState.GatewayInput:
                    myIsInput = true;
                    break;
                case GatewayModuleState.GatewayOutput:
                    myIsInput = false;
                    break;
                default:
                    throw new MeldaRoException("Module State {0} not supported", moduleState);
            }
        }

        /// <summary>
        /// Re-runs UpdateName whenever the owning module's Name changes.
        /// </summary>
        private StatusDataBit(IConfigurationItemHardware hardwareModule)
        {
            ConfigurationItemHardwareModule = hardwareModule;

            hardwareModule.AddPropertyChangedHandler("Name", UpdateName);
        }

        /// <summary>
        ///   sets the iopin according to this databit
        /// </summary>
        public void UpdateIoPin()
        {
            // Reads HardwareModuleId at the time of the call, so a later change of module id needs
            // another call.
            SetIoPin(myIsGateway, myIsInput, ConfigurationItemHardwareModule.HardwareModuleId);
        }

        private void SetIoPin(bool isGateway, bool isInput, int moduleId)
        {
            uint ioCode;
            // Starts at uint.MaxValue so that any case not matched below leaves the pin
            // unassigned.
            uint address = uint.MaxValue;

            if (isGateway)
            {
                ioCode = isInput ? 13u : 15u;

                // Gateway ids 13, 14 and 0 map to addresses 5, 6 and 7, using the same codes 13
                // and 15 as IO modules with ids of 8 and above; any other gateway id leaves no
                // pin.
                switch (moduleId)
                {
                    case 13:
                        address = 5;
                        break;

                    case 14:
                        address = 6;
                        break;

                    case 0:
                        address = 7;
                        break;
                }
            }
            else
            {
                // Example: input module id 3 gives code 12 at address 3, and id 10 gives code 13
                // at address 2. Id 20 gives address 12, and a negative id wraps to a large uint in
                // the default unchecked context, so neither case sets a pin.
                if (moduleId < 8)
                {
                    ioCode = isInput ? 12u : 14u;
                    address = (uint) moduleId;
                }
                else
                {
                    ioCode = isInput ? 13u : 15u;
                    address = (uint) (moduleId - 8);
                }
            }

            // When the address is out of range, the existing IoPin is left unchanged.
            if (address < 8)
            {
                IoPin = new IoPin(IoTypes.StatusCpu, ioCode, address);
            }
        }
    }
}
