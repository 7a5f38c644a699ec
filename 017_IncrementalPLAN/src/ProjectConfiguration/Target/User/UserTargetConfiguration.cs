/*
 * Defines user ids and a user entry for the target. UserTargetConfiguration keeps the name as a
 * fixed 44-byte UTF-8 buffer alongside a 32-byte hash and a set of rights. UserRights packs
 * thirteen permission flags. Name and ByteName share one backing array, so setting ByteName
 * changes what Name returns.
 */
using System;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.User 
{ 
	public static class UserId
    {
	    public const byte Anonymous = 0;

	    public const byte IgnoreUserId = 255;

	    public const byte Logout = 0;

	    public const byte BribeliaProduction = 128;

	    public const byte BribeliaService = 127;

	    /// <summary>
	    /// Anonymous and Logout are both 0, so this is true only for userId 0.
	    /// </summary>
	    public static bool IsAnonymousOrLogout(byte userId)
        {
            return userId == UserId.Anonymous || userId == UserId.Logout;
        }
    }

    [ConfigurationTag("User")]
	[SerializationClass(80)]
	public sealed class UserTargetConfiguration
	{
		/// <summary>
		/// Hash is not allocated here and stays null until set. ByteName comes from encoding name,
		/// and a null name throws from GetBytes.
		/// </summary>
		public UserTargetConfiguration(string name, UserRights rights)
		{
			Name = name;
			Rights = rights;
		}

		public UserTargetConfiguration()
		{
			Rights = new UserRights();
			Name = string.Empty;
			Hash = new byte[32]; 
			ByteName = new byte[44];
		}

		[SerializationMember(0, 8)]
		public byte[] ByteName
		{
            get
            {
                return myByteName;
            }
			
            set
            {
				myByteName = value;
            }
        }
        private byte[] myByteName;
        
        [SerializationMember(2, 8)]
		public byte[] Hash { get; set; }
		
		/// <summary>
		/// Reading decodes all 44 bytes and trims zero characters from both ends. Writing encodes
		/// to UTF-8 and resizes to 44 bytes, zero-padding short names and cutting longer ones at
		/// byte 44; for example, Ann becomes 3 bytes followed by 41 zeros.
		/// </summary>
		public string Name 
        {
            get
            {
                return System.Text.Encoding.UTF8.GetString(myByteName).Trim('\0');
            }
			private set
            {
				var sdoName = System.Text.Encoding.UTF8.GetBytes(value);
				Array.Resize(ref sdoName, 44);
				myByteName = sdoName;
            }
        }

        [SerializationMember(1, 0)]
		public UserRights Rights { get; set; }
	}

	[SerializationClass(2)]
	public sealed class UserRights
    {
        [SerializationMember(0, 1)]
		public bool ReadTarget { get; set; }

		[SerializationMember(1, 1)]
		public bool WriteTarget { get; set; }

		[SerializationMember(2, 1)]
		public bool ControlTarget { get; set; }

		[SerializationMember(3, 1)]
		public bool ChangeModule { get; set; }

		[SerializationMember(4, 1)]
		public bool ChangeLogic { get; set; }

		[SerializationMember(5, 1)]
		public bool Verify { get; set; }

		[SerializationMember(6, 1)]
		public bool ChangeGateway { get; set; }

		[SerializationMember(7, 1)]
		public bool Force { get; set; }

		[SerializationMember(8, 1)]
		public bool ReadDiagnostic { get; set; }

		[SerializationMember(9, 1)]
		public bool EraseDiagnostic { get; set; }

		[SerializationMember(10, 1)]
		public bool Production { get; set; }

		[SerializationMember(11, 1)]
		public bool EditUser { get; set; }

        [SerializationMemberPadding(3)]
		[SerializationMember(12, 1)]
		public bool ViewLogic { get; set; }

        /// <summary>
        /// Null returns false and the same reference returns true at once; otherwise all thirteen
        /// flags must match.
        /// </summary>
        public bool Equals(UserRights value)
        {
            return value != null && (this == value || (this.ReadTarget == value.ReadTarget &&
                this.WriteTarget == value.WriteTarget && this.ControlTarget == value.ControlTarget &&
                this.ChangeModule == value.ChangeModule && this.ChangeLogic == value.ChangeLogic &&
                this.Verify == value.Verify && this.ChangeGateway == value.ChangeGateway &&
                this.Force == value.Force && this.ReadDiagnostic == value.ReadDiagnostic &&
                this.EraseDiagnostic == value.EraseDiagnostic && this.Production == value.Production &&
                this.EditUser == value.EditUser && this.ViewLogic == value.ViewLogic));
        }
	}
}
