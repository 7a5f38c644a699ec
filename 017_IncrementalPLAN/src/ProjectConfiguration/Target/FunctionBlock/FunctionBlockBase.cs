/*
 * Root of every block configuration. The constructor records the block type and output count,
 * derives an OutputMask with one bit per output, and allocates one IoPin per input whose
 * BitPosition is its index. Derived classes read HighestEnabledInputPin and OutputMask to fill
 * their own serialized properties.
 */
using System;
using System.Linq;
using MeldaRo.ProjectConfiguration.Target.Hardware;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    #region Usings

    #endregion

    [ConfigurationTag("FunctionBlock")]
    [SerializationClass(40)]
    public abstract class FunctionBlockBase
    {
        #region Constants

        /// <summary>
        /// Subclasses number their serialized members from 10 upward, while the base's own extra
        /// members use 101 and 102, above SequenceNumberBase.
        /// </summary>
        public const int ConcreteSequenceNumberBase = 10;

        private const int SequenceNumberBase = 100;

        #endregion

        protected FunctionBlockBase(FunctionBlockTypes functionBlockType, uint inputNumber, uint outputNumber)
        {
            FunctionBlockType = functionBlockType;
            OutputNumber = outputNumber;
            // Sets the low outputNumber bits: 3 outputs give 2^3 - 1 = 7 (binary 111), and 9
            // outputs give 511.
            OutputMask = (uint)(Math.Pow(2,outputNumber)-1);
            Inputs = new IoPin[inputNumber];
            for (uint i=0; i<inputNumber; i++)
            {
                Inputs[i] = new IoPin(){BitPosition = i};
            }
        }

        [SerializationMember(1, 16)]
        public FunctionBlockTypes FunctionBlockType { get; set; }

        [SerializationMember(102, 0)]
        public IoPin[] Inputs { get; set; }

        [SerializationMember(101, 16)]
        public uint NegateOuputMask { get; set; }

        public uint Number { get; set; }

        public uint OutputMask { get; set; }

        public uint OutputNumber { get; set; }

        #region Properties

        protected uint HighestEnabledInputPin
        {
            get
            {
                // The result is one past the last enabled index, not a count: with pins 0 and 2
                // enabled it is 3, and with none enabled it is 0.
                uint highest = 0;

                for (uint pin=0; pin < Inputs.Count(); pin++)
                {
                    if (Inputs[pin].IoType != IoTypes.Invalid)
                    {
                        highest = pin + 1;
                    }
                }

                return highest;
            }
        }

        #endregion
    }
}
