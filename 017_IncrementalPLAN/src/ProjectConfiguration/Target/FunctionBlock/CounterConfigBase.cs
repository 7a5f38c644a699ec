/*
 * Holds the settings shared by counter blocks. Every counter gets four input pins, while the
 * subclass passes its counter mode and output count to the constructor. The properties are tagged
 * for serialization. The two ForSerialization properties expose values kept in FunctionBlockBase:
 * one is computed from the input pins and the other mirrors OutputMask.
 */
using static MeldaRo.ProjectConfiguration.Target.FunctionBlock.FunctionBlock;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    #region Usings

    #endregion

    public abstract class CounterConfigBase : FunctionBlockBase
    {
        #region Constants

        public const ushort MaxOverflowLimit = 65535;

        public const ushort MaxStartValue = 65535;

        /// <summary>
        /// Lower limits equal TickValue, so the overflow limit and the start value both range from
        /// 1 to 65535.
        /// </summary>
        public const ushort MinOverflowLimit = TickValue;
        public const ushort MinStartValue = TickValue;

        public const ushort TickValue = 1;

        private const uint NumConfigurationInputs = 4;

        #endregion

        #region Constructors

        protected CounterConfigBase(CounterModes counterMode, uint numberOfOutputs)
            : base(FunctionBlockTypes.Counter, NumConfigurationInputs, numberOfOutputs)
        {
            CounterMode = counterMode;
        }

        #endregion

        #region Enums

        public enum CounterModes
        {
            CounterUp = 1,

            CounterDown = 2,

            CounterUpDown = 3
        }

        #endregion

        /// <summary>
        /// Members 10 to 14 have second arguments 2, 2, 2, 1 and 1; with the padding of 8 on member
        /// 14 they total 16, the value used by members 15, 16 and 18, and member 17 likewise
        /// reaches 16 through its own padding of 8.
        /// </summary>
        [SerializationMember(10, 2)]
        public CounterModes CounterMode { get; set; }

        [SerializationMember(17, 8)]
        [SerializationMemberPadding(8, PaddingTypes.Right)]
        public uint InputNumberForSerialization
        {
            // Gives one past the index of the last non-Invalid input pin; the setter ignores its
            // value.
            get { return HighestEnabledInputPin; }

            set{}
        }

        [SerializationMember(18, 16)]
        public uint OutMaskForSerialization
        {
            get { return OutputMask; }

            set { OutputMask = value; }
        }

        [SerializationMember(15, 16)]
        public ushort Overflow { get; set; }

        [SerializationMember(11, 2)]
        public SetModes OverflowResetMode { get; set; }

        [SerializationMember(14, 1)]
        [SerializationMemberPadding(8, PaddingTypes.Right)]
        public PulseTimes ResetToStartPulse { get; set; }

        [SerializationMember(13, 1)]
        public PulseTimes ResetToZeroPulse { get; set; }
        [SerializationMember(16, 16)]
        public ushort Start { get; set; }
        [SerializationMember(12, 2)]
        public SetModes UnderflowResetMode { get; set; }
    }
}
