/*
 * Configures an emergency-stop variant of DualChannelBase by setting the inherited Mode to
 * EmergencyStop, and declares its 0 to 30000 ms time range.
 */
namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    #region Usings

    #endregion

    public class DualChannelEmergencyStopConfig : DualChannelBase
    {
        #region Constants

        public const ushort MaxTime = 30000; // [ms]

        public const ushort MinTime = 0; // [ms]

        public const ushort TimeTicks = 10;

        #endregion

        #region Constructors

        public DualChannelEmergencyStopConfig()
        {
            Mode = DualChannelModes.EmergencyStop;
        }

        #endregion
    }
}
