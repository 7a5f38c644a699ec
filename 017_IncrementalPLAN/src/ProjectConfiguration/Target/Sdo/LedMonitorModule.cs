using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Sdo
{
    /// <summary>
    /// The structure used to set information in the CPU module about LED output states.
    /// </summary>
    [UsedImplicitly]
    public sealed class LedMonitorModule
    {
        /// <summary>
        /// States for single LEDs.
        /// </summary>
        public enum InputOutputLedState
        {
            /// <summary>
            /// The inputOutput is turned off.
            /// <para>Name in Mnemosyne: Off</para>
            /// <para>Value: 0</para>
            /// </summary>
            Off = 0,

            /// <summary>
            /// Alternating on and off (1 Hz).
            /// <para>Name in Mnemosyne: AlternatingFrequency1Hz</para>
            /// <para>Value: 1</para>
            /// </summary>
            Alternating1Hz = 1,

            /// <summary>
            /// Synchronously on and off (1 Hz).
            /// <para>Name in Mnemosyne: SynchronouslyFrequency1Hz</para>
            /// <para>Value: 2</para>
            /// </summary>
            Synchronously1Hz = 2,

            /// <summary>
            /// The inputOutput is turned on.
            /// <para>Name in Mnemosyne: On</para>
            /// <para>Value: 3</para>
            /// </summary>
            On = 3
        }

        /// <summary>
        /// The states for the module status LEDs.
        /// </summary>
        public enum ModuleStatusLedGreenRedStates
        {
            /// <summary>
            /// Module is turned off.
            /// </summary>
            Off = 0,

            /// <summary>
            /// Module status response is ok.
            /// Configured by user.
            /// </summary>
            Green1Hz = 0x04,

            /// <summary>
            /// Room operating mode is invalid.
            /// Alarm: 10 alarms per periode.
            /// </summary>
            RedGreenAlternating1Hz = 0x06,

            /// <summary>
            /// Module is not healthy.
            /// internalError | externalError
            /// </summary>
            Red1Hz = 0x02,

            /// <summary>
            /// Module communication lost.
            /// </summary>
            Red2Hz = 0x01,

            /// <summary>
            /// Module is fail giving safe outputs.
            /// Alarm: 1 alarm per periode.
            /// </summary>
            RedOn = 0x03,

            /// <summary>
            /// Cpu is the leading module.
            /// </summary>
            GreenOn = 0x0C,
        }

        /// <summary>
        /// Initializes a new instance of the LedMonitorModule class.
        /// </summary>
        public LedMonitorModule()
        {
            // Each LED state takes 2 bits, which holds exactly the values 0 to 3 of
            // InputOutputLedState, so a new value of 4 or more would not fit. Eight inputs fill 16
            // bits.
            InputStates = new InputOutputLedState[8];
            // Four outputs take 8 bits plus 4 padding bits, and the 4-bit module status field
            // follows. One module is therefore 32 bits, or 4 bytes, and LedMonitorStation's
            // 72-byte total counts twelve of these. The ModuleStatusLedGreenRedStates values, up
            // to 0x0C, fit the 4-bit field.
            OutputStates = new InputOutputLedState[4];
        }

        /// <summary>
        /// Gets or sets the inputs of the CPU module.
        /// </summary>
        [SerializationMember(0, 2)]
        public InputOutputLedState[] InputStates{ get; set; }

        /// <summary>
        /// Gets or sets the module status green red state.
        /// </summary>
        [SerializationMember(2, 4)]
        public short ModuleStatusGreenRedState { get; set; }

        /// <summary>
        /// Gets or sets all output states.
        /// </summary>
        [SerializationMember(1, 2)]
        [SerializationMemberPadding(4)]
        public InputOutputLedState[] OutputStates { get; set; }
    }
}
