using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Sdo
{
    /// <summary>
    /// The structure used to delete log records in the CPU module.
    /// </summary>
    [SerializationClass(4)]
    [UsedImplicitly]
    public sealed class LogDelete
    {
        /// <summary>
        /// <para>Value: 0xFFFFFFFF</para>
        /// </summary>
        public const uint DeleteAllLogData = uint.MaxValue;

        /// <summary>
        /// Gets or sets the log index.
        /// <para>Use 0xFFFFFFFF to delete all log data.</para>
        /// </summary>
        [SerializationMember(0, 32)]
        public uint LogIndex { get; set; }
    }
}
