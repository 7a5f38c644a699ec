using MeldaRo.Tools;

namespace MeldaRo.ProjectConfiguration
{
    public enum BaseType : int
    {
        Project,
        Station,

        Cpu,
        Module,
        Gateway,

        IoContainer,

        Input,
        Output,

        LogicPage,
        FunctionBlock,
        LogicResult,
        Port,

        GatewayInput,
        GatewayOutput,

        CanDeviceCo,
        CanDeviceSds,
        CanDeviceCanOpen,
        CommonSoftwareEmergencyStop,
        CommonSoftwareLight,
        DigitalSensorEmergencyStop,
        LogicFlags,
        Logic,
    }

    /// <summary>
    /// Defines the <see cref="NamePatternTags"/>.
    /// </summary>
    public enum NamePatternTags : int
    {
        /// <summary>
        /// Defines the BitNr value.
        /// </summary>
        BitNr,
        /// <summary>
        /// Defines the ByteName value.
        /// </summary>
        ByteName,
        /// <summary>
        /// Defines the ByteNr value.
        /// </summary>
        ByteNr,
        /// <summary>
        /// Defines the Channel value.
        /// </summary>
        Channel,
        /// <summary>
        /// Defines the IO value.
        /// </summary>
        IO,
        /// <summary>
        /// Defines the IoType value.
        /// </summary>
        IoType,
        /// <summary>
        /// Defines the ModuleName value.
        /// </summary>
        ModuleName,
        /// <summary>
        /// Defines the ModuleNr value.
        /// </summary>
        ModuleNr,
        /// <summary>
        /// Defines the ModuleType value.
        /// </summary>
        ModuleType,
        /// <summary>
        /// Defines the Tag value.
        /// </summary>
        Tag,
    }
}

namespace MeldaRo.ProjectConfiguration.HardwareConfiguration
{
    public enum IoContainerTypes : int
    {
        Input,
        Output,
    }
}

namespace MeldaRo.ProjectConfiguration.HardwareConfiguration.Gateways
{
    public enum DataByteTypes : int
    {
        Inputs,
        ModuleInput,
        ModuleInput2,
        ModuleInput3,
        ModuleStatus,
        GatewayInput1,
        GatewayInput2,
        GatewayInputCpu,

        Outputs,
        ModuleOutput,
        GatewayOutput1,
        GatewayOutput2,
        GatewayOutputCpu,
    }
}
