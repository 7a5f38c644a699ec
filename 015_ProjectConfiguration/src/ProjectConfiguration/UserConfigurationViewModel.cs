/*
 * View model for one user account in the project configuration. It holds a display name, an
 * optional login name, a password hash, and a single UserRights object whose flags each appear as
 * a notifying boolean property. A user is built in one of three ways: from an explicit name,
 * password and rights; from a user read from the target; or by the parameterless constructor
 * followed by filling the properties tagged SerializationType. Rights and hash are stored as
 * Base64 strings, and the icon name maps to a numeric id through a fixed table. Static factories
 * build the default guest and three preset accounts.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Target.Sdo;
using MeldaRo.ProjectConfiguration.Target.User;
using MeldaRo.Serialization;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;
using Sdo = MeldaRo.ProjectConfiguration.Target.Sdo;
using User = MeldaRo.ProjectConfiguration.Target.User;
using ResourcesUsernames = MeldaRo.ProjectConfiguration.Resources.UsernamesResources;

#endregion

namespace MeldaRo.ProjectConfiguration
{
    [ConfigurationTag("UserViewModel")]
    public sealed class UserConfigurationViewModel : ConfigurationItemBase, ICloneable, IComparable
    {
        #region DATA

        /// <summary>
        /// Shared by the operator, technician and authorized presets in CreateDefaultUsers; the
        /// guest uses an empty password instead.
        /// </summary>
        private const string DefaultPassword = "SAMOSPRO";

        /// <summary>
        /// Icon name to id table. TreeIconId reads it forward and the TargetUser constructor reads
        /// it backward, so both names and ids must stay unique.
        /// </summary>
        private static readonly Dictionary<string, uint> UserToIdMapping = new Dictionary<string, uint>
                                                                           {
                                                                               {"FootUserNoneDark", 0},
                                                                               {"FootUserOperatorDark", 1},
                                                                               {"FootUserTechnicianDark", 2},
                                                                               {"FootUserAdminDark", 3},
                                                                               {"FootUserDefinedDark", 4}
                                                                           };

        /// <summary>
        /// Readonly reference: deserialization and Clone fill this same instance rather than
        /// replacing it, and every rights property reads and writes through it.
        /// </summary>
        private readonly UserRights myRights;

        private byte[] myHash;
        private string myLoginName;
        private string myUserName;

        #endregion DATA

        #region Construction

        /// <summary>
        /// The plain password is hashed at once and not kept; IsDefault stays false.
        /// </summary>
        public UserConfigurationViewModel(string name, string password, string iconName, UserRights rights)
        {
            myRights = rights;
            myHash = Encryption.GetHash(password);
            UserName = name;
            ElementType = "User";
            TreeIcon = iconName;
        }

        public UserConfigurationViewModel(TargetUser targetUser, bool isDefault, string localizedName = null)
        {
            myRights = targetUser.Rights;
            // The target supplies no hash, so the hash starts as a 32-byte buffer until
            // PasswordHash is assigned.
            myHash = new byte[32];
            if (string.IsNullOrEmpty(localizedName))
            {
                UserName = targetUser.NameString;
            }
            else
            {
                // With a localized name, UserName shows that name while LoginName keeps the
                // target's own name. Otherwise myLoginName stays empty and LoginName falls back to
                // UserName.
                myLoginName = targetUser.NameString;
                UserName = localizedName;
            }

            ElementType = "User";
            IsDefault = isDefault;
            // Reverse lookup of the icon id. IconId 2 gives FootUserTechnicianDark. An unknown id
            // such as 9 yields a default pair with a null key, which then falls back to
            // FootUserNoneDark.
            TreeIcon = UserToIdMapping.FirstOrDefault(a => a.Value == targetUser.IconId).Key;
            if (TreeIcon == null)
            {
                TreeIcon = "FootUserNoneDark";
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserConfigurationViewModel"/> class.
        /// </summary>
        public UserConfigurationViewModel()
        {
            // Used by Clone; rights start as a fresh UserRights and the hash as a 32-byte buffer,
            // and both are filled later through the properties.
            myRights = new UserRights();
            myHash = new byte[32];
        }

        #endregion Construction

        #region Properties

        /// <summary>
        /// Each rights flag property writes into the shared myRights and raises PropertyChanged
        /// with its own name; the string must match the property name for listeners that key on it.
        /// </summary>
        public bool ChangeGateway
        {
            get { return myRights.ChangeGateway; }
            set
            {
                myRights.ChangeGateway = value;
                OnPropertyChanged("ChangeGateway");
            }
        }

        public bool ChangeLogic
        {
            get { return myRights.ChangeLogic; }
            set
            {
                myRights.ChangeLogic = value;
                OnPropertyChanged("ChangeLogic");
            }
        }

        public bool ChangeModule
        {
            get { return myRights.ChangeModule; }
            set
            {
                myRights.ChangeModule = value;
                OnPropertyChanged("ChangeModule");
            }
        }

        public bool ControlTarget
        {
            get { return myRights.ControlTarget; }
            set
            {
                myRights.ControlTarget = value;
                OnPropertyChanged("ControlTarget");
            }
        }

        public bool EditUser
        {
            get { return myRights.EditUser; }
            set
            {
                myRights.EditUser = value;
                OnPropertyChanged("EditUser");
            }
        }

        public bool EraseDiagnostic
        {
            get { return myRights.EraseDiagnostic; }
            set
            {
                myRights.EraseDiagnostic = value;
                OnPropertyChanged("EraseDiagnostic");
            }
        }

        public bool Force
        {
            get { return myRights.Force; }
            set
            {
                myRights.Force = value;
                OnPropertyChanged("Force");
            }
        }

        public bool IsCurrentUser { get; set; }

        [SerializationType]
        public bool IsDefault { get; set; }

        public string LoginName
        {
            get { return string.IsNullOrEmpty(myLoginName) ? UserName : myLoginName; }
            set { myLoginName = value; }
        }

        [SerializationType]
        public string PasswordHash
        {
            // The hash round-trips as Base64. Setting a string that is not valid Base64 throws
            // FormatException, and null throws ArgumentNullException, both before myHash changes.
            get { return Convert.ToBase64String(myHash); }
            set
            {
                myHash = Convert.FromBase64String(value);
                OnPropertyChanged("PasswordHash");
            }
        }

        public bool ReadDiagnostic
        {
            get { return myRights.ReadDiagnostic; }
            set
            {
                myRights.ReadDiagnostic = value;
                OnPropertyChanged("ReadDiagnostic");
            }
        }

        public bool ReadTarget
        {
            get { return myRights.ReadTarget; }
            set
            {
                myRights.ReadTarget = value;
                OnPropertyChanged("ReadTarget");
            }
        }

        [SerializationType]
        public uint TreeIconId
        {
            // TreeIcon must be one of the five table keys, or the dictionary indexer throws. The
            // empty setter lets deserialization pass a value, which is then ignored.
            get { return UserToIdMapping[TreeIcon]; }
            set
            {
                // the id follows the tree icon and cannot be set manually
            }
        }

        [SerializationType]
        public string UserName
        {
            get { return myUserName; }
            set
            {
                // Assigning the same name raises no notification.
                if (value == myUserName)
                    return;

                myUserName = value;
                OnPropertyChanged("UserName");
            }
        }

        [SerializationType]
        public string UserRights
        {
            // Getter and setter use the same binary form of myRights wrapped in Base64. The setter
            // deserializes into the existing object, so all rights flags change together.
            get { return Convert.ToBase64String(SerializationHelper.BinarySerialize(myRights)); }
            set { SerializationHelper.BinaryDeserialize(myRights, Convert.FromBase64String(value)); }
        }

        public bool Verify
        {
            get { return myRights.Verify; }
            set
            {
                myRights.Verify = value;
                OnPropertyChanged("Verify");
            }
        }

        public bool ViewLogic
        {
            get { return myRights.ViewLogic; }
            set
            {
                myRights.ViewLogic = value;
                OnPropertyChanged("ViewLogic");
            }
        }

        public bool WriteTarget
        {
            get { return myRights.WriteTarget; }
            set
            {
                myRights.WriteTarget = value;
                OnPropertyChanged("WriteTarget");
            }
        }

        #endregion Properties

        public static UserConfigurationViewModel CreateDefaultUser()
        {
            // The guest gets editing rights for logic, gateway and module but no target or
            // diagnostic access, and its icon maps to id 0.
            var guestUser = new UserConfigurationViewModel(ResourcesUsernames.ConfigurationAnonym,
                string.Empty,
                "FootUserNoneDark",
                new UserRights
                {
                    ViewLogic = true,
                    ChangeLogic = true,
                    ChangeGateway = true,
                    ChangeModule = true
                });
            guestUser.IsDefault = true;
            // Replaces the hash computed from the empty password with a new 32-byte buffer, the
            // same starting value the other constructors use.
            guestUser.myHash = new byte[32];

            return guestUser;
        }

        public object Clone()
        {
            // Copies element type, icon, rights, name, hash and IsDefault. myLoginName and
            // IsCurrentUser are not copied, so the clone's LoginName equals its UserName.
            var clonedUser = new UserConfigurationViewModel
                             {
                                 ElementType = ElementType,
                                 TreeIcon = TreeIcon
                             };
            byte[] rightBinary = SerializationHelper.BinarySerialize(myRights);
            // Rights are copied by a binary round trip into the clone's own UserRights, so later
            // flag changes on one user leave the other untouched.
            SerializationHelper.BinaryDeserialize(clonedUser.myRights, rightBinary);
            // UserName must be non-null here, since Clone is called on it.
            clonedUser.UserName = (string)UserName.Clone();
            clonedUser.PasswordHash = PasswordHash;
            clonedUser.IsDefault = IsDefault;

            return clonedUser;
        }

        public int CompareTo(object user)
        {
            var autoUser = user as UserConfigurationViewModel;

            if (autoUser == null)
                return 0;

            // The argument's name comes first, so ordering is reversed: for users named A and B,
            // A.CompareTo(B) is positive and A sorts after B. Any argument that is not a user
            // counts as equal.
            return string.Compare(autoUser.UserName, UserName, StringComparison.Ordinal);
        }

        public bool Equals(UserConfigurationViewModel value)
        {
            // Users match by the == check, or by equal names and equal rights; password hash,
            // login name and icon are not compared.
            return (value != null) &&
                   ((this == value) ||
                    ((UserName == value.UserName) &&
                     myRights.Equals(value.myRights)));
        }

        /// <summary>
        ///     Determines whether this user has permissions for the specified configuration object.
        /// </summary>
        /// <param name="type">Base type.</param>
        /// <returns>
        ///     <c>true</c> if this user has permissions for the specified <paramref name="type" />; otherwise, <c>false</c>.
        /// </returns>
        public bool IsBaseTypeEditable(BaseType type)
        {
            // Each base type is gated by one right: structure types by ChangeModule, logic types
            // by ChangeLogic, and gateway inputs and outputs by ChangeGateway. Any other type
            // throws.
            switch (type)
            {
                case BaseType.Project:
                case BaseType.Station:
                case BaseType.Cpu:
                case BaseType.Module:
                case BaseType.Gateway:
                case BaseType.IoContainer:
                case BaseType.Input:
                case BaseType.Output:
                    return ChangeModule;
                case BaseType.LogicPage:
                case BaseType.FunctionBlock:
                case BaseType.LogicResult:
                case BaseType.Port:
                    return ChangeLogic;
                case BaseType.GatewayInput:
                case BaseType.GatewayOutput:
                    return ChangeGateway;
                default:
                    throw new MeldaRoException("Type not supported");
            }
        }

        /// <summary>
        ///     Checks if the password is correct.
        /// </summary>
        /// <param name="password"> Password to check. </param>
        /// <returns> True if password is correct. </returns>
        public bool IsPasswordCorrect(string password)
        {
            // Checks against the stored hash only; the plain password was never kept.
            return Encryption.IsPasswordCorrect(myHash, password);
        }

        public static ObservableCollection<UserConfigurationViewModel> CreateDefaultUsers()
        {
            // The order is fixed as guest, operator, technician, authorized. The technician adds
            // ControlTarget to the operator's rights, and the authorized account sets every rights
            // flag exposed by this class.
            return new ObservableCollection<UserConfigurationViewModel>
                   {
                       CreateDefaultUser(),
                       new UserConfigurationViewModel(ResourcesUsernames.ConfigurationOperator,
                           DefaultPassword,
                           "FootUserOperatorDark",
                           new UserRights
                           {
                               ViewLogic = true,
                               ReadDiagnostic = true,
                               ReadTarget = true
                           }),
                       new UserConfigurationViewModel(ResourcesUsernames.ConfigurationTechnician,
                           DefaultPassword,
                           "FootUserTechnicianDark",
                           new UserRights
                           {
                               ViewLogic = true,
                               ReadTarget = true,
                               ControlTarget = true,
                               ReadDiagnostic = true
                           }),
                       new UserConfigurationViewModel(ResourcesUsernames.ConfigurationAuthorized,
                           DefaultPassword,
                           "FootUserAdminDark",
                           new UserRights
                           {
                               ViewLogic = true,
                               EditUser = true,
                               ChangeGateway = true,
                               ChangeLogic = true,
                               ChangeModule = true,
                               ControlTarget = true,
                               Force = true,
                               ReadDiagnostic = true,
                               ReadTarget = true,
                               Verify = true,
                               WriteTarget = true,
                               EraseDiagnostic = true
                           })
                   };
        }
    }
}
