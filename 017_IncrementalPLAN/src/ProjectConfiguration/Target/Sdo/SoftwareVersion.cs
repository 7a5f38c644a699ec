/*
 * Holds a two-byte version with Major serialized first and Minor second. No class-level size is
 * declared.
 */
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Sdo
{
    public sealed class SoftwareVersion
    {
        #region Public Properties
        [SerializationMember(0, 8)]
        public byte Major { get; set; }

        [SerializationMember(1, 8)]
        public byte Minor { get; set; }
        #endregion
    }
}
