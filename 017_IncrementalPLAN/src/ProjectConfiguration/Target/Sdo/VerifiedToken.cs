/*
 * Stores a verification CRC and a timestamp, and round-trips them through a 12-byte Base64 string.
 * ToBase64String writes two check words derived from the CRC, followed by the timestamp.
 * FromBase64String reverses that derivation and marks the token verified only when both words
 * yield the same CRC. Reset and CopyFrom replace all three values together.
 */
using System;
using NLog;

namespace MeldaRo.ProjectConfiguration.Target.Sdo
{
    public sealed class VerifiedToken
    {
        #region Static Fields
        /// <summary>
        /// This all-zero, unverified token is the source Reset copies from.
        /// </summary>
        static readonly VerifiedToken EmptyToken = new VerifiedToken { Crc = 0, IsVerified = false, Timestamp = 0 };

        static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        #endregion

        #region Public Properties
        public uint Crc { get; private set; }

        public bool IsVerified { get; private set; }

        public uint Timestamp { get; private set; }
        #endregion

        #region Public/Protected Methods
        public void CopyFrom(VerifiedToken other)
        {
            Crc = other.Crc;
            IsVerified = other.IsVerified;
            Timestamp = other.Timestamp;
        }

        public void FromBase64String(string value)
        {
            // These are cleared first, so input without a valid check leaves the token unverified.
            IsVerified = false;
            Crc = 0;
            // Convert.FromBase64String throws on malformed input, and the reads below throw if
            // fewer than 12 bytes were decoded.
            byte[] data = Convert.FromBase64String(value);
            uint verify1 = BitConverter.ToUInt32(data, 0);
            uint verify2 = BitConverter.ToUInt32(data, 4);
            Timestamp = BitConverter.ToUInt32(data, 8);
            Logger.Info("Base64-String '{0}' parsed, verify1 = 0x{1:x08}, verify2 = 0x{2:x08}, timestamp = 0x{3:x08}.", value, verify1, verify2, Timestamp);
            if (verify1 != 0 && verify2 != 0) // skip not containing any checksum
            {
                // This undoes the encoding: subtracting verify1 from verify2 and unmasking verify1
                // should both give the CRC. For CRC 0x12345678 the words are 0xED345687 and
                // 0xFF68ACFF. Then 0xFF68ACFF - 0xED345687 = 0x12345678, and 0xED345687 ^
                // 0xFF0000FF = 0x12345678.
                verify2 -= verify1;
                verify1 ^= 0xFF0000FF;
                if (verify1 == verify2) //OK
                {
                    IsVerified = true;
                    Crc = verify1;
                    Logger.Info("Token: {0}.", this);
                }
                else
                {
                    Logger.Error("Verify CRC value is not valid: V1 = 0x{0:x08}, V2 = 0x{1:x08}", verify1, verify2);
                    // A failed check also discards the timestamp. Input whose check words are zero
                    // keeps its timestamp.
                    Timestamp = 0;
                }
            }
        }

        public void Reset()
        {
            CopyFrom(EmptyToken);
        }

        public string ToBase64String()
        {
            Logger.Info("Token: {0}.", this);
            var buffer = new byte[3*sizeof(UInt32)];
            UInt32 verify1 = 0;
            UInt32 verify2 = 0;
            // An unverified token encodes both check words as zero, and FromBase64String skips the
            // check for such input.
            if (IsVerified)
            {
                verify1 = Crc ^ 0xFF0000FF;
                // The sum wraps modulo 2^32, and the subtraction in FromBase64String wraps it
                // back.
                verify2 = Crc + verify1;
            }
            Logger.Info("Prepared for encoding, verify1 = 0x{0:x08}, verify2 = 0x{1:x08}, timestamp = 0x{2:x08}.", verify1, verify2, Timestamp);
            byte[] arrayCheckPart1 = BitConverter.GetBytes(verify1);
            byte[] arrayCheckPart2 = BitConverter.GetBytes(verify2);
            byte[] arrayTimestamp = BitConverter.GetBytes(Timestamp);
            // The layout is verify1 at bytes 0-3, verify2 at 4-7 and the timestamp at 8-11. Each
            // value uses BitConverter's byte order, the same order FromBase64String reads.
            Array.Copy(arrayCheckPart1, buffer, 4);
            Array.Copy(arrayCheckPart2, 0, buffer, 4, 4);
            Array.Copy(arrayTimestamp, 0, buffer, 8, 4);
            return Convert.ToBase64String(buffer);
        }

        public override string ToString()
        {
            return string.Format("checksum = 0x{0:x08}, verified = {1}, timestamp = 0x{2:x08}", Crc, IsVerified, Timestamp);
        }
        #endregion
    }
}
