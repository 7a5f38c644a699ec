using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Sdo
{
    /// <summary>
    /// The structure used to retrieve version code information for the non-safety controller.
    /// </summary>
    public sealed class ModuleVersionCodeNonSafetyController
    {
        /// <summary>
        /// The unique serial number for the chip (not existing for ONE chips).
        /// </summary>
        private const int SerialNumberSize = 4;

        /// <summary>
        /// Creation and initialisation
        /// </summary>
        public ModuleVersionCodeNonSafetyController()
        {
            // VersionCode occupies the first 4 bytes, ahead of the 32-bit chip type.
            VersionCode = new ModuleVersionCode();
            ChipId = new ChipVersionCode();
            // SerialNumberSize counts 32-bit words, so this serial is 4 × 4 = 16 bytes.
            // ModuleVersionCodeSafetyController uses three words instead.
            ChipSerialNumber = new uint[SerialNumberSize];
        }

        /// <summary>
        /// Extended chip ID for special chips like CC-Link.
        /// </summary>
        [SerializationMember(2, 0)]
        public ChipVersionCode ChipId
        {
            get;
            set;
        }

        /// <summary>
        /// The unique serial number for the chip (not existing for ONE chips).
        /// </summary>
        [SerializationMember(3, 32)]
        public uint[] ChipSerialNumber
        {
            get;
            set;
        }

        /// <summary>
        /// The unique type of chip.
        /// </summary>
        [SerializationMember(1, 32)]
        public uint ChipType
        {
            get;
            set;
        }

        /// <summary>
        /// The version code of the module.
        /// </summary>
        [SerializationMember(0, 0)]
        public ModuleVersionCode VersionCode
        {
            get;
            set;
        }
    }
}
