/*
 * Defines the fixed 14-byte header of a protocol message: version, destination and source peers,
 * transaction id, command byte, SDO type and the user data sizes. Members are laid out by the
 * first attribute argument. Width 0 marks the nested objects, whose own members supply their size.
 */
using MeldaRo.Tools.Safe.Serialization;
using MeldaRo.ProjectConfiguration.Target.Sdo;

namespace MeldaRo.ProjectConfiguration.Target.Protocol
{
    [SerializationClass(Size)]
    public sealed class ProtocolHeader
    {
        #region Constructors/Destructor
        /// <summary>
        /// Starts with version 1, empty peers and command, transaction id 0 and an unknown SDO
        /// type, so the nested objects exist before the header is serialized.
        /// </summary>
        public ProtocolHeader()
        {
            Version = ProtocolVersion.V1;
            DestinationId = new PeerId();
            SourceId = new PeerId();
            TransactionId = 0;
            Command = new Command();
            SdoId = SdoTypes.Unkown;
        }

        #endregion
        #region Constants
        /// <summary>
        /// Counts the bytes before UserDataSize: version 1, destination 1, source 1, transaction id
        /// 1 plus its 8-bit pad, command 1 and SDO id 2, which gives 8.
        /// </summary>
        public const int ByteOffsetUserDataSize = 8;
        /// <summary>
        /// Equals the sum of all widths: 8+8+8+8+8 (pad)+8+16+16+32 = 112 bits, which is 14 bytes.
        /// Any change to a width or pad must keep this value in step.
        /// </summary>
        public const uint Size = 14;
        #endregion

        #region Enums
        public enum ProtocolVersion
        {
            V1 = 1,
            SupportedVersion = V1
        }
        #endregion

        #region Public Properties
        [SerializationMember(4, 0)]
        public Command Command { get; set; }

        [SerializationMember(1, 0)]
        public PeerId DestinationId { get; set; }

        [SerializationMember(5, 16)]
        public SdoTypes SdoId { get; set; }

        [SerializationMember(2, 0)]
        public PeerId SourceId { get; set; }

        [SerializationMember(7, 32)]
        public uint TotalUserDataSize { get; set; }

        [SerializationMember(3, 8), SerializationMemberPadding(8)]
        public byte TransactionId { get; set; }

        [SerializationMember(6, 16)]
        public ushort UserDataSize { get; set; }

        [SerializationMember(0, 8)]
        public ProtocolVersion Version { get; set; }
        #endregion

        #region Public Methods and Operators
        public override string ToString()
        {
            return string.Format("Header: version = {0}, destination = {1}, source = {2}, transaction id = {3}, {4}, SDO = {5}, user data size = {6}, total data size = {7}", Version, DestinationId, SourceId, TransactionId, Command, SdoId, UserDataSize, TotalUserDataSize);
        }
        #endregion
    }
}
