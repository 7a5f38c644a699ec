/*
 * Carries a control command for two safety controllers, each with its own state command word,
 * ticket and checksum, at serialization indices 0–2 for the first controller and 3–5 for the
 * second. SetControl writes both state words from the StateCommand table and IsCommand compares
 * them against the same table, so both look up the same ControlIdentifiers entry.
 */
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;
using MeldaRo.ProjectConfiguration.Target.Protocol;


namespace MeldaRo.ProjectConfiguration.Target.Sdo
{
    [SerializationClass(48)]
    [UsedImplicitly]
    public sealed class Control
    {
        public Control()
        {
            TicketSafetyController1 = new SafetyControllerTicket();
            TicketSafetyController2 = new SafetyControllerTicket();
        }

        [SerializationMember(2, 32)]
        [SerializationCrc32(0u, 0)]
        public uint ChecksumSafetyController1 { get; set; }

        [SerializationMember(5, 32)]
        [SerializationCrc32(0u, 24)]
        public uint ChecksumSafetyController2 { get; set; }

        /// <summary>
        /// True only when both words match the table pair for the identifier; a match on one
        /// controller alone returns false.
        /// </summary>
        public bool IsCommand(ControlIdentifiers controlIdentifier)
        {
            var checkCommand1 = StateCommand.GetStateCommandSafetyController1(controlIdentifier);
            var checkCommand2 = StateCommand.GetStateCommandSafetyController2(controlIdentifier);

            return checkCommand1 == StateCommandSafetyController1 && checkCommand2 == StateCommandSafetyController2;
        }

        /// <summary>
        /// Only the state words change here; tickets and checksums keep the values they already
        /// held.
        /// </summary>
        public void SetControl(ControlIdentifiers controlIdentifier)
        {
            StateCommandSafetyController1 = StateCommand.GetStateCommandSafetyController1(controlIdentifier);
            StateCommandSafetyController2 = StateCommand.GetStateCommandSafetyController2(controlIdentifier);
        }

        [SerializationMember(0, 32)]
        public uint StateCommandSafetyController1 { get; set; }

        [SerializationMember(3, 32)]
        public uint StateCommandSafetyController2 { get; set; }

        [SerializationMember(1, 0)]
        public SafetyControllerTicket TicketSafetyController1 { get; set; }

        [SerializationMember(4, 0)]
        public SafetyControllerTicket TicketSafetyController2 { get; set; }
    }
}
