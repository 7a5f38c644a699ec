/*
 * Describes a remanent memory block with two fixed inputs at indexes 0 and 1 plus up to eight
 * variable inputs, and up to nine outputs, one of them fixed. It also holds a pool index, and the
 * input count it sends is a count of enabled pins.
 */
using System.Linq;
using MeldaRo.ProjectConfiguration.Target.Hardware;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    #region Usings

    #endregion

    public class RemanentMemoryConfig : FunctionBlockBase
    {
        #region Constants

        public const uint FixedInputs = 2;

        public const uint FixedOutputs = 1;

        public const uint IndexClearInput = 1;

        public const uint IndexStoreInput = 0;

        public const uint MaxVariableInputs = 8;

        /// <summary>
        /// 1 variable input plus 2 fixed inputs gives 3; MaxInputs 10 and MaxOutputs 9 likewise
        /// equal the fixed parts plus eight.
        /// </summary>
        public const uint MinInputs = MinVariableInputs + FixedInputs;

        public const uint MinVariableInputs = 1;

        private const uint MaxInputs = 10;

        private const uint MaxOutputs = 9;

        #endregion

        #region Constructors

        public RemanentMemoryConfig()
            : base(FunctionBlockTypes.RemanentMemory, MaxInputs, MaxOutputs)
        {
        }

        #endregion

        [SerializationMember(11, 8)]
        public uint InputNumberForSerialization
        {
            // Counts every pin whose IoType is not Invalid, unlike HighestEnabledInputPin: with
            // pins 0, 1 and 5 enabled this gives 3, not 6.
            get { return (uint) Inputs.Count(a => a.IoType != IoTypes.Invalid); }

            set { }
        }

        [SerializationMember(12, 16)]
        [UsedImplicitly]
        public uint OutMaskForSerialization
        {
            get { return OutputMask; }

            set { OutputMask = value; }
        }

        [SerializationMember(10, 8)]
        public byte PoolIndex { get; set; }
    }
}
