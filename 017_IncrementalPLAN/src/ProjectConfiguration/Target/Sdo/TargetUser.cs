/*
 * Describes one user entry on the target: a 44-byte name buffer, an icon id followed by one pad
 * byte, and the user's rights.
 */
using MeldaRo.Tools.Safe.Serialization;
using MeldaRo.ProjectConfiguration.Target.User;

namespace MeldaRo.ProjectConfiguration.Target.Sdo
{
    public sealed class TargetUser
    {
        #region Public Constructors
        public TargetUser()
        {
            Name = new byte[44];
            Rights = new UserRights();
        }
        #endregion

        #region Public Properties
        [SerializationMember(1, 8), SerializationMemberPadding(8)]
        public byte IconId { get; set; }

        [SerializationMember(0, 8)]
        public byte[] Name { get; set; }

        /// <summary>
        /// Decodes the name on each read and keeps only the text up to the first NUL.
        /// </summary>
        public string NameString {
            get
            {
                return SdoUtil.ConvertFromSdoString(Name);
            }
        }

        /// <summary>
        /// Serialized last, after the 44 bytes of Name and the 2 bytes of IconId and its pad.
        /// </summary>
        [SerializationMember(2, 0)]
        public UserRights Rights { get; set; }
        #endregion
    }
}
