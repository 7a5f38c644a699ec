using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Sdo
{
    /// <summary>
    /// The structure used to retrieve version code information for the CPU module.
    /// </summary>
    [SerializationClass(4)]
    [UsedImplicitly]
    public sealed class HardwareVersionAndSoftwareCrc
    {
        /// <summary>
        /// Gets or sets the hardware major version.
        /// </summary>
        [SerializationMember(1, 8)]
        public byte HardwareMajorVersion { get; set; }

        /// <summary>
        /// Gets or sets the hardware minor version.
        /// </summary>
        [SerializationMember(0, 8)]
        public byte HardwareMinorVersion { get; set; }

        /// <summary>
        /// Gets or sets the software CRC/checksum.
        /// </summary>
        [SerializationMember(2, 16)]
        public ushort SoftwareCrc { get; set; }
    }
}
