/*
 * Packs 25 system status flags into one 32-bit word. The flags cover verification and voltage
 * state, configuration and user file problems, the SD card and connection status. Each flag takes
 * one bit, placed by the first attribute argument.
 */
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Sdo
{
    /// <summary>
    /// The sizes check out: flags 0 to 4, 2 pad bits, flags 7 to 26 and 5 pad bits make 32 bits,
    /// the 4 bytes declared here.
    /// </summary>
    [SerializationClass(4)]
    public class SystemState
    {
        #region Public Properties
        [SerializationMember(0, 1)]
        public bool ForceActive { get; set; }

        [SerializationMember(1, 1)]
        public bool EmergencyActive { get; set; }

        [SerializationMember(2, 1)]
        public bool VerifyOk { get; set; }

        [SerializationMember(3, 1)]
        public bool VerifyError { get; set; }

        /// <summary>
        /// The 2 pad bits after this flag cover the unused indexes 5 and 6, so each later index
        /// equals its bit position. A flag inserted here must take bits from this pad.
        /// </summary>
        [SerializationMember(4, 1), SerializationMemberPadding(2)]
        public bool VoltageNok { get; set; }

        [SerializationMember(7, 1)]
        public bool ConfigYamlChanged { get; set; }

        [SerializationMember(8, 1)]
        public bool ConfigYamlMissing { get; set; }

        [SerializationMember(9, 1)]
        public bool ProjectXmlNeeded { get; set; }

        [SerializationMember(10, 1)]
        public bool ConfigYamlInvalid { get; set; }

        [SerializationMember(11, 1)]
        public bool ProjectXmlInvalid { get; set; }

        [SerializationMember(12, 1)]
        public bool MacNotSet { get; set; }

        [SerializationMember(13, 1)]
        public bool UsersDatInvalid { get; set; }

        [SerializationMember(14, 1)]
        public bool UsersDatDefault { get; set; }

        [SerializationMember(15, 1)]
        public bool HardwareDifference { get; set; }

        [SerializationMember(16, 1)]
        public bool SdCardPresent { get; set; }

        [SerializationMember(17, 1)]
        public bool StateChangePossible { get; set; }

        [SerializationMember(18, 1)]
        public bool StateChangeNotPossible { get; set; }

        [SerializationMember(19, 1)]
        public bool NewCommunicationEstablished { get; set; }

        [SerializationMember(20, 1)]
        public bool UsbConnected { get; set; }

        [SerializationMember(21, 1)]
        public bool UsbActive { get; set; }

        [SerializationMember(22, 1)]
        public bool UdpActive { get; set; }

        [SerializationMember(23, 1)]
        public bool TcpPort1Connected { get; set; }

        [SerializationMember(24, 1)]
        public bool TcpPort2Connected { get; set; }

        [SerializationMember(25, 1)]
        public bool TcpPort3Connected { get; set; }

        /// <summary>
        /// This is the last flag, at index 26. The 5 pad bits fill positions 27 to 31 and close the
        /// word.
        /// </summary>
        [SerializationMember(26, 1), SerializationMemberPadding(5)]
        public bool IpChangeNearby { get; set; }
        #endregion
    }
}
