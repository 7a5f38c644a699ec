/*
 * Carries the operating state of the two safety controllers and the system status flags as a
 * 68-byte SDO. Each controller has a 32-byte block: state 4, ticket 16, checksum 4, error code 4
 * and status 4. The 4-byte system flag word follows the two blocks.
 */
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Sdo
{
    [SerializationClass(68)]
    [UsedImplicitly]
    public sealed class SystemOperatingState
    {
        #region Static Fields
        public const uint ChecksumStartValue = 0;
        #endregion

        #region Public Constructors
        /// <summary>
        /// Creating the nested objects here gives each controller a ticket and provides a flag
        /// object before any data is filled in.
        /// </summary>
        public SystemOperatingState()
        {
            TicketSafetyController1 = new SafetyControllerTicket();
            TicketSafetyController2 = new SafetyControllerTicket();

            StatusSystem = new SystemState();
        }
        #endregion

        #region Public Properties
        [SerializationMember(0, 32)]
        public OperatingStates OperatingStateSafetyController1 { get; set; }

        [SerializationMember(1, 0)]
        public SafetyControllerTicket TicketSafetyController1 { get; set; }

        /// <summary>
        /// The second argument of the CRC attribute matches the byte offset where each controller's
        /// block starts. It is 0 here and 32 for the second controller, whose block begins after
        /// 4+16+4+4+4 bytes.
        /// </summary>
        [SerializationMember(2, 32), SerializationCrc32(ChecksumStartValue, 0)]
        public uint ChecksumSafetyController1 { get; set; }

        [SerializationMember(3, 32)]
        public uint ErrorCodeSafetyController1 { get; set; }

        [SerializationMember(4, 32)]
        public uint StatusSafetyController1 { get; set; }

        [SerializationMember(5, 32)]
        public OperatingStates OperatingStateSafetyController2 { get; set; }

        [SerializationMember(6, 0)]
        public SafetyControllerTicket TicketSafetyController2 { get; set; }

        [SerializationMember(7, 32), SerializationCrc32(ChecksumStartValue, 32)]
        public uint ChecksumSafetyController2 { get; set; }

        [SerializationMember(8, 32)]
        public uint ErrorCodeSafetyController2 { get; set; }

        [SerializationMember(9, 32)]
        public uint StatusSafetyController2 { get; set; }

        [SerializationMember(10, 0)]
        public SystemState StatusSystem { get; set; }
        #endregion
    }
}
