/*
 * Holds the target's timestamp, operating time and power-on cycle count. Serialized in declared
 * order, they take 4+4+2 = 10 bytes.
 */
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Sdo
{
    [SerializationClass(10)]
    [UsedImplicitly]
    public sealed class TargetTime
    {
        #region Public Properties
        [SerializationMember(0, 32)]
        public uint Timestamp { get; set; }

        [SerializationMember(1, 32)]
        public uint OperationTime { get; set; }

        [SerializationMember(2, 16)]
        public ushort PowerOnCycles { get; set; }
        #endregion
    }
}
