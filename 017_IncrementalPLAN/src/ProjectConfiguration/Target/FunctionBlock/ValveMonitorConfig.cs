/*
 * Describes a valve monitor with five inputs and four outputs, giving an initial OutputMask of 15.
 * It holds the valve type, the reset mode and pulse time, a continuous-monitoring flag, and
 * maximum on and off delays. The constructor starts with a single valve, manual reset and both
 * delays at MinDelay, 50 ms.
 */
using static MeldaRo.ProjectConfiguration.Target.FunctionBlock.FunctionBlock;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    #region Usings

    #endregion

    public class ValveMonitorConfig : FunctionBlockBase
    {
        #region Constants

        /// <summary>
        /// Delays range from 50 to 10000 ms, which is 5 to 1000 multiples of this tick.
        /// </summary>
        public const uint DelayTicks = 10; // [ms]

        public const ushort MaxDelay = 10000; // [ms]

        public const ushort MinDelay = 50; // [ms]

        private const uint MaxInputs = 5;

        private const uint MaxOutputs = 4;

        #endregion

        #region Constructors

        public ValveMonitorConfig() : base(FunctionBlockTypes.ValveMonitor, MaxInputs, MaxOutputs)
        {
            ResetMode = SetModes.Manual;
            ValveType = ValveTypes.Single;
            MaxOffDelay = MinDelay;
            MaxOnDelay = MinDelay;
        }

        #endregion

        #region Enums

        public enum ValveTypes
        {
            Single = 1,

            Double = 2,

            Directed = 3
        }

        #endregion

        /// <summary>
        /// The constructor does not set this flag, so it starts false.
        /// </summary>
        [SerializationMember(12, 1)]
        public bool ContinuousMonitoring { get; set; }

        [SerializationMember(16, 8)]
        [SerializationMemberPadding(8, PaddingTypes.Right)]
        public uint InputNumberForSerialization
        {
            get { return HighestEnabledInputPin; }

            set { }
        }

        [SerializationMember(15, 16)]
        public ushort MaxOffDelay { get; set; }

        [SerializationMember(14, 16)]
        public ushort MaxOnDelay { get; set; }

        [SerializationMember(17, 16)]
        public uint OutMaskForSerialization
        {
            get { return OutputMask; }

            set { OutputMask = value; }
        }

        [SerializationMember(11, 2)]
        public SetModes ResetMode { get; set; }

        [SerializationMember(13, 1)]
        [SerializationMemberPadding(10, PaddingTypes.Right)]
        public PulseTimes ResetPulseTime { get; set; }
        /// <summary>
        /// Members 10 to 13 have second arguments 2, 2, 1 and 1; with ResetPulseTime's padding of
        /// 10 they total 16, as does member 16's 8 plus its padding of 8.
        /// </summary>
        [SerializationMember(10, 2)]
        public ValveTypes ValveType { get; set; }
    }
}
