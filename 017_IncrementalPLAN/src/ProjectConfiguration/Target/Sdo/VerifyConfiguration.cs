/*
 * Holds the target's configuration verification record: a reconfiguration flag with 7 pad bits, a
 * verified marker byte, the target CRC and a timestamp, 1+1+4+4 = 10 bytes.
 */
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Sdo
{
    [SerializationClass(10)]
    [UsedImplicitly]
    public sealed class VerifyConfiguration
    {
        #region Fields
        public const byte ConfigurationNotVerified = 0;
        public const byte ConfigurationVerified = 0x6C; // 'l' = 108
        #endregion

        #region Public Properties
        [SerializationMember(2, 32)]
        public uint CrcTarget { get; set; }

        public bool IsVerified
        {
            get
            {
                // Only the exact marker counts as verified; 0 and every other byte mean not
                // verified.
                return ConfigurationVerified == Verified;
            }
        }

        [SerializationMember(0, 1), SerializationMemberPadding(7)]
        public bool Reconfiguration { get; set; }

        [SerializationMember(3, 32)]
        public uint Timestamp { get; set; }

        [SerializationMember(1, 8)]
        public byte Verified { get; set; }
        #endregion
    }
}
