using System.Linq;
using MeldaRo.ProjectConfiguration.Target.User;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Sdo
{
    /// <summary>
    /// The structure used to log in for the PGE.
    /// </summary>
    [SerializationClass (84)]
    [UsedImplicitly]
    public sealed class Login
    {
        /// <summary>
        /// The UID size for password type "Sha256".
        /// </summary>
        public const int SizeSha256 = 32;

        /// <summary>
        /// The empty password for password type "Sha256".
        /// </summary>
        private static readonly byte[] EmptyPassword = new byte[32];

        /// <summary>
        /// Initializes a new instance of the Login class.
        /// </summary>
        public Login()
        {
            // The password must stay SizeSha256 bytes long. IsPasswordEmpty compares against a
            // 32-byte array, and SequenceEqual also compares lengths, so any other length never
            // reads as empty.
            Password = new byte[SizeSha256];
            UserRights = new UserRights();
            // The 44-byte name and 32-byte password, with the 1-byte id, the 1-byte type and the
            // 4-byte timestamp, take 82 of the 84 bytes in SerializationClass. UserRights takes
            // the remaining 2.
            UserName = new byte[44];
        }

        /// <summary>
        /// Gets a value indicating whether IsPasswordEmpty.
        /// </summary>
        public bool IsPasswordEmpty
        {
            // Empty means every one of the 32 bytes is zero; a null Password makes SequenceEqual
            // throw.
            get { return Password.SequenceEqual( EmptyPassword); }
        }

        /// <summary>
        /// Gets or sets the last login timestamp.
        /// </summary>
        [SerializationMember(4, 32)]
        public uint LastLoginTimestamp { get; set; }

        /// <summary>
        /// Gets or sets the user password.
        /// </summary>
        [SerializationMember(2, 8)]
        public byte[] Password { get; set; }

        /// <summary>
        /// Gets or sets the password type.
        /// </summary>
        [SerializationMember(1, 8)]
        public PasswordTypes PasswordType { get; set; }

        /// <summary>
        /// <para>Range: 0 ... 254</para>
        /// </summary>
        [SerializationMember(0, 8)]
        public byte UserId { get; set; }

        /// <summary>
        /// Gets or sets the user name.
        /// </summary>
        [SerializationMember(5, 8)]
        public byte[] UserName { get; set; }

        /// <summary>
        /// Gets the user name string.
        /// </summary>
        public string UserNameString
        {
            // The string is decoded from the fixed buffer on every read and is not cached.
            get { return SdoUtil.ConvertFromSdoString(UserName); }
        }

        /// <summary>
        /// Gets or sets the user rights.
        /// </summary>
        [SerializationMember(3, 0)]
        public UserRights UserRights { get; set; }

        /// <summary>
        /// The PGE password type.
        /// </summary>
        public enum PasswordTypes
        {
            /// <summary>
            /// The password type is not used.
            /// <para>Value: 0</para>
            /// </summary>
            NotUsed = 0,

            /// <summary>
            /// The user password type is SHA 256.
            /// The SHA-256 is a member of the SHA-2-family.
            /// <para>Value: 1</para>
            /// </summary>
            Sha256 = 1
        }
    }
}
