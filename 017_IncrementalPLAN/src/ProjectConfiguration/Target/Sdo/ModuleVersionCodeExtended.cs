using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Sdo
{
    /// <summary>
    /// The structure used to retrieve version code information for a module.
    /// </summary>
    [SerializationClass(84)]
    [UsedImplicitly]
    public sealed class ModuleVersionCodeExtended
    {
        /// <summary>
        /// Creation and initialisation
        /// </summary>
        public ModuleVersionCodeExtended()
        {
            // Every nested member is created here, so a fresh instance has no null members. The
            // two safety controller entries are 20 bytes each and take 40 of the 84 bytes.
            SafetyController1 = new ModuleVersionCodeSafetyController();
            SafetyController2 = new ModuleVersionCodeSafetyController();
            NonSafetyController = new ModuleVersionCodeNonSafetyController();
            // These are three separate SoftwareVersion instances; sharing one would make a change
            // to any of them show in all three.
            LogicEngine = new SoftwareVersion();
            IoEngine = new SoftwareVersion();
            ProtocolImpl = new SoftwareVersion();
            ConstructionLevel = new ModuleConstructionLevel();
            Options = new ModuleOptions();
        }

        /// <summary>
        /// Crc method for CRC calculations.
        /// </summary>
        [SerializationMember (5, 8)]
        [SerializationMemberPadding (24)]
        public byte CrcCalculationMethod { get; set; }

        /// <summary>
        /// IO engine software code for safety.
        /// </summary>
        [SerializationMember (4, 0)]
        public SoftwareVersion IoEngine { get; set; }

        /// <summary>
        /// Logic engine software code for safety.
        /// </summary>
        [SerializationMember (3, 0)]
        public SoftwareVersion LogicEngine { get; set; }

        /// <summary>
        /// The non-safety controller version code values.
        /// </summary>
        [SerializationMember (2, 0)]
        public ModuleVersionCodeNonSafetyController NonSafetyController { get; set; }

        /// <summary>
        /// Protocol implementation software code.
        /// </summary>
        [SerializationMember (6, 0)]
        public SoftwareVersion ProtocolImpl { get; set; }        
        
        /// <summary>
        /// Module construction level.
        /// </summary>
        [SerializationMember (7, 0)]
        public ModuleConstructionLevel ConstructionLevel { get; set; }
        
        /// <summary>
        /// Module options.
        /// </summary>
        [SerializationMember (8, 0)]
        public ModuleOptions Options { get; set; }
        

        /// <summary>
        /// The first safety controller version code values.
        /// </summary>
        [SerializationMember (0, 0)]
        public ModuleVersionCodeSafetyController SafetyController1 { get; set; }

        /// <summary>
        /// The second safety controller version code values.
        /// </summary>
        [SerializationMember (1, 0)]
        public ModuleVersionCodeSafetyController SafetyController2 { get; set; }
    }
}
