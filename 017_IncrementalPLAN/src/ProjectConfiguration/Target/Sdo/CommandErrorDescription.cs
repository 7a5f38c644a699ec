/*
 * Describes a failed command: a bitmask of error causes plus the destination, source, transaction,
 * command and SDO of the failing telegram. The constructor fills the nested members so a new
 * instance has no null parts. The serialization indices put the error mask first, followed by the
 * ids, the command and the SDO.
 */
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;
using MeldaRo.ProjectConfiguration.Target.Protocol;

namespace MeldaRo.ProjectConfiguration.Target.Sdo
{
    [SerializationClass(13)]
    [UsedImplicitly]
    public sealed class CommandErrorDescription
    {
        /// <summary>
        /// Flags can be combined: TelegramCrcError with InvalidPassword gives 0x020100. Bits 0x2000
        /// to 0x8000 are unassigned, so the telegram-level causes sit in the low 16 bits and the
        /// application-level ones start at 0x010000.
        /// </summary>
        [System.Flags]
        public enum ErrorFlags : int
        {
            TelegramFormatError = 0x1,
            ProtocolVersionNotSupported = 0x2,
            InvalidDestinationId = 0x4,
            InvalidSourceId = 0x8,
            CommandNotSupportedForSdo = 0x10,
            SdoNotDefined = 0x20,
            InvalidUserDataSize = 0x40,
            InvalidTotalUserDataSize = 0x80,
            TelegramCrcError = 0x100,
            UserRightsNotSufficient = 0x200,
            SystemStateNotMatching = 0x400,
            SystemResourceNotAvailable = 0x800,
            SegmentBeginMissing = 0x1000,
            ApplicationLayerError = 0x010000,
            InvalidPassword = 0x020000,
            StateChangeNotPossible = 0x040000,
            FileNotReadableWriteable = 0x080000,
            FileAccessNotAllowed = 0x100000,
            FileSizeUnexpected = 0x200000,
            IndexError = 0x400000
        }

        public CommandErrorDescription()
        {
            DestinationId = new PeerId();
            SourceId = new PeerId();
            Command = new Command();
            SdoId = SdoTypes.Unkown;
        }

        [SerializationMember(0, 32)]
        [SerializationMemberPadding(32)]
        public ErrorFlags Errors { get; set; }

        [SerializationMember(1, 0)]
        public PeerId DestinationId { get; set; }

        [SerializationMember(2, 0)]
        public PeerId SourceId { get; set; }

        [SerializationMember(3, 8)]
        public byte TransactionId { get; set; }

        [SerializationMember(4, 0)]
        public Command Command { get; set; }

        [SerializationMember(5, 8)]
        public SdoTypes SdoId { get; set; }
    }
}
