/*
 * Converts a protocol frame between raw bytes and its header, user data and CRC-16 form. In the
 * byte layout a 14-byte header comes first, then the user data, then a 2-byte checksum. The
 * header's UserDataSize is always the user data length plus 2, so the whole frame is 14 +
 * UserDataSize bytes long. For example, 10 user bytes give UserDataSize 12, a 26-byte frame and
 * the CRC at offset 24. Deserialize reports problems as ErrorTypes values, while Serialize throws
 * on failure.
 */
using System;

using NLog;

using MeldaRo.Communication.Interfaces;
using MeldaRo.ProjectConfiguration.Target.Protocol;
using MeldaRo.Serialization;
using MeldaRo.Serialization.Tools;
using MeldaRo.Tools;
using MeldaRo.Tools.Safe;

namespace MeldaRo.Communication.Protocol
{
    /// <summary>
    /// A protocol frame consisting of header, user data and checksum.
    /// </summary>
    public sealed class ProtocolFrame
    {
        #region Static Fields
        /// <summary>
        /// The init value of CRC16 computation.
        /// </summary>
        private const ushort ChecksumStartValue = 0xFFFF;

        /// <summary>
        /// The logger of this class.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        #endregion


        #region Public Properties

        /// <summary>
        /// Holds the checksum most recently read by Deserialize or computed by Serialize.
        /// </summary>
        [UsedImplicitly]
        public ushort Crc16 { get; set; }

        public ProtocolHeader Header { get; set; }

        public byte[] UserData { get; set; }
        #endregion


        #region Public Methods and Operators

        /// <summary>
        /// Any exception from header deserialization becomes CorruptFrameHeader; the later checks
        /// run only while the result is still OK.
        /// </summary>
        public ErrorTypes Deserialize(byte[] data)
        {
            ErrorTypes result;
            // Fewer than 14 bytes cannot hold the fixed-size header.
            if (data.Length < 14)
            {
                result = ErrorTypes.InvalidHeaderSize;
                Logger.Error(
                    "The byte stream has not enough bytes for building a protocol header, bytes = {0}!", data.Length);
            }
            else
            {
                ushort userDataSize = 0;
                try
                {
                    Header = new ProtocolHeader();
                    new BinaryObjectDeserializer().Deserialize(Header, data, true);

                    userDataSize = Header.UserDataSize;
                    // Sizes outside 2..1000 are rejected here, which also keeps the payload length
                    // computed below from going negative.
                    result = ProtocolUtil.CheckUserDataSize(userDataSize);
                }
                catch (Exception)
                {
                    result = ErrorTypes.CorruptFrameHeader;
                }

                // The frame must contain 14 + UserDataSize bytes; for UserDataSize 12 that means
                // at least 26 bytes.
                if (result.IsOk() && data.Length < 14 + userDataSize)
                {
                    result = ErrorTypes.CorruptFrameHeader;
                    Logger.Error(
                        "The byte stream has not enough bytes for user data and checksum, bytes = {0}, user data size = {1}!",
                        data.Length,
                        userDataSize);
                }

                if (result.IsOk())
                {
                    // User data shall contain at least 1 byte + 2 bytes for the command field inside PLEAK header
                    int userDataIndex = 14;
                    // The 2 subtracted bytes are the CRC at the end of the frame. For example, a
                    // size of 12 copies 10 bytes starting at offset 14.
                    int userDataLength = userDataSize - 2;
                    UserData = new byte[userDataLength];
                    Array.Copy(data, userDataIndex, UserData, 0, userDataLength);

                    // Read CRC16 value starting from endianess independent position after user data + size
                    int crc16Index = 14 + userDataLength;
                    // BitConverter uses the machine's byte order, which is the same order
                    // Serialize uses to write the value.
                    Crc16 = BitConverter.ToUInt16(data, crc16Index);

                    // Verify CRC16
                    ushort crc16 = MeldaRo.Serialization.Tools.Crc16.ComputeChecksum(data, crc16Index, ChecksumStartValue);
                    // The checksum covers every byte before the CRC. On a mismatch, Header,
                    // UserData and Crc16 stay set, and only the returned result signals the
                    // failure.
                    if (crc16 != Crc16)
                    {
                        result = ErrorTypes.Crc16Mismatch;
                        Logger.Error("CRC-16 mismatch: actual = 0x{0:X}, calculated = 0x{1:X}!", Crc16, crc16);
                    }
                }
            }

            return result;
        }

        public byte[] Serialize()
        {
            // Both parts are required, because the size field and the checksum depend on them.
            if (Header == null || UserData == null)
            {
                throw new MeldaRoException("Header \"{0}\" or user data \"{1}\" of protocol frame is null.", Header, UserData);
            }

            // Build the header byte array for showing the way how data is presented
            // let checking to the design tool.
            Header.UserDataSize = (ushort)(UserData.Length + 2);
            ArrayBuilder array = new ArrayBuilder(14u + Header.UserDataSize);

            // The header is serialized after UserDataSize is updated, so the size written into the
            // bytes matches UserData.
            bool isFrameOk = array.AddArray(SerializationHelper.BinarySerialize(Header));
            isFrameOk &= array.AddArray(UserData);

            // Computed over the header and user data added so far, before the CRC itself is
            // appended; this is the same range Deserialize verifies.
            Crc16 = MeldaRo.Serialization.Tools.Crc16.ComputeChecksum(array.Data, array.Length, ChecksumStartValue);
            isFrameOk &= array.AddArray(BitConverter.GetBytes(Crc16));

            if (!isFrameOk || !array.IsComplete)
            {
                throw new MeldaRoException(
                    "Building frame failed, isFrameOk = {0}, isComplete = {1}!",
                    isFrameOk,
                    array.IsComplete);
            }

            return array.Data;
        }

        #endregion
    }
}
