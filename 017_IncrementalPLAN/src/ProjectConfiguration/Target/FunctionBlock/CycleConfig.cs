/*
 * Describes a cycle block with one input and two outputs, so the inherited OutputMask starts as 3
 * (binary 11). Its settings are two pulse lengths, counts of periods, sequences and pauses, and a
 * stop mode; the constructor starts both pulse lengths at MinPulseLength.
 */
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    #region Usings

    #endregion

    public class CycleConfig : FunctionBlockBase
    {
        #region Constants

        public const ushort MaxNumPauses = ushort.MaxValue;

        public const ushort MaxNumPeriods = ushort.MaxValue;

        public const ushort MaxNumSequences = ushort.MaxValue;

        public const ushort MaxPulseLength = ushort.MaxValue;
        public const ushort MinNumPauses = 0;

        public const ushort MinNumPeriods = 0;

        public const ushort MinNumSequences = 0;

        /// <summary>
        /// Pulse lengths range from 4 to 65535, while the three counts may be 0.
        /// </summary>
        public const ushort MinPulseLength = 4;

        private const uint NumInputs = 1;

        private const uint NumOutputs = 2;

        #endregion

        #region Constructors

        public CycleConfig()
            : base(FunctionBlockTypes.Cycle, NumInputs, NumOutputs)
        {
            High = 4;
            Low = 4;
        }

        #endregion

        #region Enums

        public enum StoppModes
        {
            Immediately = 0,

            FinishPeriod = 1,

            FinishSequence = 2,

            FinishAllSequences = 3
        }

        #endregion

        /// <summary>
        /// Members 10 to 14 each have a second argument of 16; StoppMode's 8 plus its padding of 8
        /// also totals 16.
        /// </summary>
        [SerializationMember(10, 16)]
        public ushort High { get; set; }

        [SerializationMember(11, 16)]
        public ushort Low { get; set; }

        [SerializationMember(16, 16)]
        public uint OutMaskForSerialization
        {
            // Reads and writes go straight to OutputMask, so a value written here replaces the
            // mask the constructor derived.
            get { return OutputMask; }

            set { OutputMask = value; }
        }

        [SerializationMember(14, 16)]
        public ushort Pause { get; set; }
        [SerializationMember(13, 16)]
        public ushort Periods { get; set; }
        [SerializationMember(12, 16)]
        public ushort Sequences { get; set; }
        [SerializationMember(15, 8)]
        [SerializationMemberPadding(8, PaddingTypes.Right)]
        public StoppModes StoppMode { get; set; }
    }
}
