/*
 * Holds the target's user table as 20 TargetUser entries in a 960-byte SDO. That gives 48 bytes
 * per entry, 46 of them for name, icon id and pad.
 */
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Sdo
{
    [SerializationClass(960)]
    [UsedImplicitly]
    public sealed class TargetUsersData
    {
        #region Public Constructors
        public TargetUsersData()
        {
            Users = ArrayUtil.CreateArray<TargetUser>(20);
        }
        #endregion

        #region Public Properties
        [SerializationMember(0, 0)]
        public TargetUser[] Users { get; set; }
        #endregion
    }
}
