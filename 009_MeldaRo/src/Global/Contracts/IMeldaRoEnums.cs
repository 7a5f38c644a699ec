/*
 * Defines shared enumerations for status-message severity and importance, module types and
 * terminal types, each with explicit numeric values.
 */
namespace MeldaRo.Global.Contracts
{
    public enum StatusMessageSeverity
    {
        Info = 0,
        Warning = 1,
        Error = 2,
        /// <summary>
        /// None has the highest value, so a comparison such as severity &gt;= Error also matches
        /// None.
        /// </summary>
        None = 3,
    }

    public enum StatusMessageImportance
    {
        Unimportant = 0,
        Normal = 1,
        /// <summary>
        /// Values rise with importance, so Critical compares greater than every other member.
        /// </summary>
        Important = 2,
        Critical = 3,
    }

    /// <summary>
    /// The values have gaps: 3, 5, 13 and 18 to 21 are unnamed, so casting one of those numbers
    /// gives a ModuleTypes value with no name. NoModule and All sit apart at 255 and 254.
    /// </summary>
    public enum ModuleTypes
    {
        NoModule = 255,
        All = 254,
        CpuWithoutEthernet = 0,
        CpuWithEthernet = 1,
        CpuWithEthernetAndIndustrialIp = 2,
        Xtdi = 4,
        Xtio = 6,
        GatewayProfibusDp = 7,
        GatewayDeviceNet = 8,
        GatewayCanOpen = 9,
        GatewayEthernetIp = 10,
        GatewayModbusTcp = 11,
        GatewayProfinetIo = 12,
        DIO = 14,
        SP_SAC4 = 15,
        SP_SAP4 = 16,
        SP_SACP22 = 17,
        GatewayEtherCat = 22,
    }

    public enum TerminalTypes
    {
        NoTerminal = 0,
        Screw = 1,
        Spring = 2,
        TerminalB = 3,
        ModularSafetyController_520C_3XP0 = 4,
    }
}
