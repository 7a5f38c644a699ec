/*
 * Builds the request that enables forcing on both safety controllers, each with its own state
 * command word, force bitmask, active time, ticket and checksum, at indices 0–4 and 5–9.
 * SetForceEnable writes the Force state words and copies one bitmask and one active time into both
 * halves. IsAllowed tests an I/O type against ForceBitmaskAll.
 */
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;
using MeldaRo.ProjectConfiguration.Target.Hardware;

namespace MeldaRo.ProjectConfiguration.Target.Sdo
{
    [SerializationClass(56)]
    [UsedImplicitly]
    public sealed class ForceEnable
    {
        public const uint ForceBitmaskAll = 65477590u;

        public const ushort ActiveTimeMax = 96;

        public ForceEnable()
        {
            TicketSafetyController1 = new SafetyControllerTicketShort();
            TicketSafetyController2 = new SafetyControllerTicketShort();
        }

		[SerializationMember(4, 32)]
		[SerializationCrc32(0u, 0)]
		public uint ChecksumSafetyController1 { get; set; }

		[SerializationMember(9, 32)]
		[SerializationCrc32(0u, 28)]
		public uint ChecksumSafetyController2 { get; set; }

		[SerializationMember(2, 16)]
		public ushort ForceActiveTimeSafetyController1 { get; set; }

		[SerializationMember(7, 16)]
		public ushort ForceActiveTimeSafetyController2 { get; set; }

        [SerializationMember(1, 32)]
        public uint ForceBitmaskSafetyController1 { get; set; }

        [SerializationMember(6, 32)]
        public uint ForceBitmaskSafetyController2 { get; set; }

        [SerializationMember(0, 32)]
        public uint StateCommandSafetyController1 { get; set; }

        [SerializationMember(5, 32)]
        public uint StateCommandSafetyController2 { get; set; }

        [SerializationMember(3, 0)]
        public SafetyControllerTicketShort TicketSafetyController1 { get; set; }

        [SerializationMember(8, 0)]
        public SafetyControllerTicketShort TicketSafetyController2 { get; set; }

        /// <summary>
        /// Shifts a one left by the enum value and checks that bit in ForceBitmaskAll; an I/O type
        /// whose value is 3 tests mask bit 8.
        /// </summary>
        public static bool IsAllowed(IoTypes ioType)
        {
            var bitmask = 1 << (int)ioType;
            return (bitmask & ForceBitmaskAll) == bitmask;
        }

        /// <summary>
        /// Both controllers receive identical bitmask and time values; tickets and checksums are
        /// left as they are.
        /// </summary>
        public void SetForceEnable(uint forceBitmask, ushort forceActiveTime)
        {
            StateCommandSafetyController1 = StateCommand.GetStateCommandSafetyController1(ControlIdentifiers.Force);
            StateCommandSafetyController2 = StateCommand.GetStateCommandSafetyController2(ControlIdentifiers.Force);
            ForceBitmaskSafetyController1 = forceBitmask;
            ForceBitmaskSafetyController2 = forceBitmask;
            ForceActiveTimeSafetyController1 = forceActiveTime;
            ForceActiveTimeSafetyController2 = forceActiveTime;
        }
    }
}
