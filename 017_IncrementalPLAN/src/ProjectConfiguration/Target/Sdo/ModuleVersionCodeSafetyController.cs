using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Sdo
{
    /// <summary>
    /// The structure used to retrieve version code information for the module.
    /// </summary>
    public sealed class ModuleVersionCodeSafetyController
    {
        /// <summary>
        /// The number of 32 bit words of the unique chip serial number.
        /// </summary>
        private const int SerialNumberSize = 3;

        /// <summary>
        /// Creation and initialisation
        /// </summary>
        public ModuleVersionCodeSafetyController()
        {
            VersionCode = new ModuleVersionCode();
            // Three 32-bit words make 12 bytes. With the 4-byte version code and the two 16-bit
            // chip fields, one controller entry is 20 bytes.
            Serial = new uint[SerialNumberSize];
        }

        /// <summary>
        /// The chip device id.
        /// </summary>
        [SerializationMember (2, 16)]
        public ushort ChipDeviceId { get; set; }

        /// <summary>
        /// The chip revision.
        /// </summary>
        [SerializationMember (1, 16)]
        public ushort ChipRevision { get; set; }

        /// <summary>
        /// The unique serial number for the chip.
        /// </summary>
        [SerializationMember (3, 32)]
        public uint[] Serial { get; set; }

        /// <summary>
        /// The version code of the module.
        /// </summary>
        [SerializationMember (0, 0)]
        public ModuleVersionCode VersionCode { get; set; }
    }
}
