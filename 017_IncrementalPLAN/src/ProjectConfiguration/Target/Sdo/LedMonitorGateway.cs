using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Sdo
{
    /// <summary>
    /// The structure used to set information in the CPU module about LED output states.
    /// </summary>
    [UsedImplicitly]
    public sealed class LedMonitorGateway
    {
        /// <summary>
        /// Gets or sets the bus status green state.
        /// </summary>
        [SerializationMember(3, 2)]
        public LedMonitorModule.InputOutputLedState BusStatusGreenStates { get; set; }
        
        /// <summary>
        /// Gets or sets the bus status red state.
        /// </summary>
        [SerializationMember(4, 2)]
        public LedMonitorModule.InputOutputLedState BusStatusRedStates { get; set; }

        /// <summary>
        /// Gets or sets the link out state.
        /// </summary>
        [SerializationMember(5, 2)]
        public LedMonitorModule.InputOutputLedState LinkOutState { get; set; }

        /// <summary>
        /// Gets or sets the TX RX out state.
        /// </summary>
        [SerializationMember(6, 2)]
        [SerializationMemberPadding(16)]
        public LedMonitorModule.InputOutputLedState TxRxOutState { get; set; }

        /// <summary>
        /// Gets or sets the power green or link out states.
        /// </summary>
        [SerializationMember(0, 2)]
        public LedMonitorModule.InputOutputLedState PowerGreenOrLinkOutStates { get; set; }

        /// <summary>
        /// Gets or sets the power red or TX RX out states.
        /// </summary>
        [SerializationMember(1, 2)]
        public LedMonitorModule.InputOutputLedState PowerRedOrTxRxOutStates { get; set; }

        /// <summary>
        /// Gets or sets the status green red state.
        /// </summary>
        [SerializationMember(2, 4)]
        public short StatusGreenRedState { get; set; }
    }
}
