using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Sdo
{
    /// <summary>
    /// The structure used to retrieve version code information for a module.
    /// </summary>
    [SerializationClass(4)]
    public sealed class ModuleVersionCode
    {
        /// <summary>
        /// Creation and initialisation
        /// </summary>
        public ModuleVersionCode()
        {
            // The component byte defaults to the character 'V', stored as 86 (0x56). The four
            // byte-wide fields make up the 4 bytes in SerializationClass.
            ModuleComponent = (byte)'V';
        }

        /// <summary>
        /// Module build.
        /// </summary>
        [SerializationMember (2, 8)]
        public byte ModuleBuild { get; set; }

        /// <summary>
        /// Module component.
        /// </summary>
        [SerializationMember (1, 8)]
        public byte ModuleComponent { get; set; }

        /// <summary>
        /// Module major version.
        /// </summary>
        [SerializationMember (0, 8)]
        public byte ModuleMajorVersion { get; set; }

        /// <summary>
        /// Module minor version.
        /// </summary>
        [SerializationMember (3, 8)]
        public byte ModuleMinorVersion { get; set; }
    }
}
