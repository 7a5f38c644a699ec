using MeldaRo.Global.Contracts;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Sdo
{
    /// <summary>
    /// The structure used to retrieve module type codes for a module.
    /// </summary>
    [SerializationClass (8)]
    public sealed class ModuleTypeCode
    {
        /// <summary>
        /// The device kinds.
        /// </summary>
        public enum DeviceKinds
        {
            /// <summary>
            /// <para>Value: 0</para>
            /// </summary>
            Series = 0,

            /// <summary>
            /// <para>Value: 1</para>
            /// </summary>
            SampleDevice = 1,

            /// <summary>
            /// <para>Value: 2</para>
            /// </summary>
            SpecialDevice = 2
        }

        /// <summary>
        /// The module groups.
        /// </summary>
        public enum ModuleGroups
        {
            /// <summary>
            /// CPU module SP-A01.
            /// <para>Value: 0</para>
            /// </summary>
            CpuModuleA01 = 0,

            /// <summary>
            /// IO module.
            /// <para>Value: 2</para>
            /// </summary>
            IoModule = 2,

            /// <summary>
            /// Profibus DP Gateway.
            /// <para>Value: 3</para>
            /// </summary>
            ProfibusDp = 3,

            /// <summary>
            /// DeviceNet Gateway.
            /// <para>Value: 4</para>
            /// </summary>
            CanOpen = 4,

            /// <summary>
            /// Ethercat Gateway.
            /// <para>Value: 5</para>
            /// </summary>
            EtherCat = 5,

            /// <summary>
            /// Modbus-TCP Gateway.
            /// <para>Value: 6</para>
            /// </summary>
            ModbusTcp = 6,

            /// <summary>
            /// Ethernet/IP Gateway.
            /// <para>Value: 7</para>
            /// </summary>
            EthernetIp = 7,

            /// <summary>
            /// Profinet IO Gateway.
            /// <para>Value: 8</para>
            /// </summary>
            ProfinetIo = 8,

            /// <summary>
            /// CPU module SP-A02.
            /// <para>Value: 10</para>
            /// </summary>
            CpuModuleA02 = 10,

            /// <summary>
            /// CPU module SP-B01.
            /// <para>Value: 11</para>
            /// </summary>
            CpuModuleB01 = 11,

            /// <summary>
            /// CPU module SP-C01.
            /// <para>Value: 12</para>
            /// </summary>
            CpuModuleC01 = 12,

            /// <summary>
            /// CPU module SP-D01.
            /// <para>Value: 13</para>
            /// </summary>
            CpuModuleD01 = 13,

            /// <summary>
            /// Digital IO module SP-DIO02.
            /// <para>Value: 14</para>
            /// </summary>
            DIoModule = 14,

            /// <summary>
            /// Analog IO module.
            /// <para>Value: 15</para>
            /// </summary>
            AnalogModule = 15
        }

        /// <summary>
        /// The platform types.
        /// </summary>
        public enum PlatformTypes
        {
            /// <summary>
            /// <para>Value: 0</para>
            /// </summary>
            Dummy = 0,

            /// <summary>
            /// <para>Value: 7</para>
            /// </summary>
            ElravelPro = 7,
        }

        /// <summary>
        /// The safety categories.
        /// </summary>
        public enum SafetyCategories
        {
            /// <summary>
            /// <para>Value: 0</para>
            /// </summary>
            NoSil = 0,

            /// <summary>
            /// <para>Value: 3</para>
            /// </summary>
            Sil3 = 3,
        }

        /// <summary>
        /// The vendors.
        /// </summary>
        public enum VendorIds
        {
            /// <summary>
            /// <para>Value: 0</para>
            /// </summary>
            Sick = 0,

            /// <summary>
            /// The vendor Bribelia contains all project created module type codes.
            /// <para>Value: 1</para>
            /// </summary>
            Bribelia = 1,

            /// <summary>
            /// <para>Value: 2</para>
            /// </summary>
            Mitsubishi = 2,

            /// <summary>
            /// <para>Value: 3</para>
            /// </summary>
            Bosch = 3,

            /// <summary>
            /// <para>Value: 4</para>
            /// </summary>
            Leuze = 4
        }

        /// <summary>
        /// Initializes a new instance of the ModuleTypeCode class.
        /// </summary>
        public ModuleTypeCode()
        {
            DeviceKind = DeviceKinds.Series;
            InputCount = 8;
            Vendor = VendorIds.Bribelia;
            DiagnosticId = ModuleGroups.IoModule;
            DeviceName = PlatformTypes.ElravelPro;
            SeriesIndex = 0;
            SafetyCategory = SafetyCategories.Sil3;
            Connectivity = TerminalTypes.TerminalB;
        }

        /// <summary>
        /// Gets or sets the connectivity of the module type code.
        /// </summary>
        [SerializationMember (6, 8)]
        public TerminalTypes Connectivity { get; set; }

        /// <summary>
        /// Gets or sets the device kind.
        /// </summary>
        [SerializationMember (7, 4)]
        [SerializationMemberPadding (4)]
        public DeviceKinds DeviceKind { get; set; }

        /// <summary>
        /// Gets or sets the device name.
        /// </summary>
        [SerializationMember (0, 4)]
        public PlatformTypes DeviceName { get; set; }

        /// <summary>
        /// Gets or sets the diagnostic id.
        /// </summary>
        [SerializationMember (9, 8)]
        public ModuleGroups DiagnosticId { get; set; }

        /// <summary>
        /// Gets or sets the number of inputs.
        /// </summary>
        [SerializationMember (3, 8)]
        public byte InputCount { get; set; }

        /// <summary>
        /// Gets a value indicating whether IsNoModule.
        /// <para>DeviceName is 0x00 (TYP_DUMMY) and SafetyCategory is NOSIL (0x00).</para>
        /// </summary>
        public bool IsNoModule
        {
            get { return DeviceName == PlatformTypes.Dummy && SafetyCategory == SafetyCategories.NoSil; }
        }

        /// <summary>
        /// Gets a value indicating whether ModuleType is SPA01, SPA02 or SPB01.
        /// </summary>
        public bool IsCPU
        {
            get { return ModuleType == ModuleTypes.CpuWithEthernet || ModuleType == ModuleTypes.CpuWithEthernetAndIndustrialIp || ModuleType == ModuleTypes.CpuWithoutEthernet; }
        }

        /// <summary>
        /// Gets or sets the module type.
        /// </summary>
        [SerializationMember (2, 8)]
        public ModuleTypes ModuleType { get; set; }

        /// <summary>
        /// Gets or sets the number of outputs.
        /// </summary>
        [SerializationMember (4, 4)]
        public byte OutputCount { get; set; }

        /// <summary>
        /// Gets or sets the safety category.
        /// </summary>
        [SerializationMember (1, 4)]
        public SafetyCategories SafetyCategory { get; set; }

        /// <summary>
        /// Gets or sets the series index.
        /// </summary>
        [SerializationMember (8, 8)]
        public byte SeriesIndex { get; set; }

        /// <summary>
        /// Gets or sets the vendor.
        /// </summary>
        [SerializationMember (5, 4)]
        public VendorIds Vendor { get; set; }
    }
}
