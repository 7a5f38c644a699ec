using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Sdo
{
    /// <summary>
    /// The structure used to set information in the CPU module about LED output and module status states.
    /// </summary>
    [SerializationClass(72)]
    [UsedImplicitly]
    public sealed class LedMonitorStation
    {
        /// <summary>
        /// The LED cycle parts.
        /// </summary>
        public enum LedCycleParts
        {
            /// <summary>
            /// First part.
            /// <para>Value: 0</para>
            /// </summary>
            First,

            /// <summary>
            /// Second part.
            /// <para>Value: 1</para>
            /// </summary>
            Second,

            /// <summary>
            /// Third part.
            /// <para>Value: 2</para>
            /// </summary>
            Third,

            /// <summary>
            /// Fourth part.
            /// <para>Value: 3</para>
            /// </summary>
            Fourth,

            /// <summary>
            /// Max parts.
            /// <para>Value: 4</para>
            /// </summary>
            MaxParts
        }

        /// <summary>
        /// Initializes a new instance of the LedMonitorStation class.
        /// </summary>
        public LedMonitorStation()
        {
            // Twenty input states at 2 bits each take 40 bits; with 24 padding bits they make 8
            // bytes.
            CpuModuleInputStates = new LedMonitorModule.InputOutputLedState[20];
            // Eight output states take 16 bits; with 16 padding bits they make 4 bytes.
            CpuModuleOutputStates = new LedMonitorModule.InputOutputLedState[8];

            // The seven bool arrays use 1 bit per entry. That gives 7 × 4 = 28 bits, and with the
            // 4 padding bits after the verify states they make another 4 bytes.
            CpuModuleSupplyGreenStates = new bool[4];
            CpuModuleSupplyRedStates = new bool[4];

            CpuModuleStatusGreenStates = new bool[4];
            CpuModuleStatusRedStates = new bool[4];

            CpuModuleVerifyYellowStates = new bool[4];
            CpuModuleNetworkGreenStates = new bool[4];
            CpuModuleNetworkRedStates = new bool[4];

            // Each gateway entry and each IO module is 4 bytes, so 2 + 12 entries add 56 bytes to
            // the 16 above. That gives the 72 bytes in SerializationClass, and changing any array
            // length here changes that total.
            Gateway = ArrayUtil.CreateArray<LedMonitorGateway>(2);
            IoModule = ArrayUtil.CreateArray<LedMonitorModule>(12);
        }

        /// <summary>
        /// Gets or sets the CPU module input states.
        /// </summary>
        [SerializationMember(0, 2)]
        [SerializationMemberPadding(24)]
        public LedMonitorModule.InputOutputLedState[] CpuModuleInputStates { get; set; }

        /// <summary>
        /// Gets or sets the CPU module network green states.
        /// </summary>
        [SerializationMember(7, 1)]
        public bool[] CpuModuleNetworkGreenStates { get; set; }

        /// <summary>
        /// Gets or sets the CPU module network red states.
        /// </summary>
        [SerializationMember(8, 1)]
        public bool[] CpuModuleNetworkRedStates { get; set; }

        /// <summary>
        /// Gets or sets the CPU module output states.
        /// </summary>
        [SerializationMember(1, 2)]
        [SerializationMemberPadding(16)]
        public LedMonitorModule.InputOutputLedState[] CpuModuleOutputStates { get; set; }

        /// <summary>
        /// Gets or sets the CPU module status green states.
        /// </summary>
        [SerializationMember(4, 1)]
        public bool[] CpuModuleStatusGreenStates { get; set; }

        /// <summary>
        /// Gets or sets the CPU module status red states.
        /// </summary>
        [SerializationMember(5, 1)]
        public bool[] CpuModuleStatusRedStates { get; set; }

        /// <summary>
        /// Gets or sets the CPU module supply green states.
        /// </summary>
        [SerializationMember(2, 1)]
        public bool[] CpuModuleSupplyGreenStates { get; set; }

        /// <summary>
        /// Gets or sets the CPU module supply red states.
        /// </summary>
        [SerializationMember(3, 1)]
        public bool[] CpuModuleSupplyRedStates { get; set; }

        /// <summary>
        /// Gets or sets the CPU module verify yellow states.
        /// </summary>
        [SerializationMember(6, 1)]
        [SerializationMemberPadding(4)]
        public bool[] CpuModuleVerifyYellowStates { get; set; }

        /// <summary>
        /// Gets or sets the gateway module status values.
        /// </summary>
        [SerializationMember(9, 0)]
        public LedMonitorGateway[] Gateway { get; set; }

        /// <summary>
        /// Gets or sets the IO module status values.
        /// </summary>
        [SerializationMember(10, 0)]
        public LedMonitorModule[] IoModule { get; set; }
    }
}
