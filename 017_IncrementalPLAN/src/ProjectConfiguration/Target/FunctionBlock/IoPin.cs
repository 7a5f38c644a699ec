/*
 * Identifies one I/O point by type, index and bit position plus an invert flag, and classifies it
 * as safe or as an output through fixed lists of IoTypes. Pins are ordered by type, then index,
 * then bit position. A pin can be rewired from another pin or from explicit values, and Invalid
 * sources are ignored.
 */
using System;
using MeldaRo.ProjectConfiguration.Target.Hardware;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    #region Usings

    #endregion

    [ConfigurationTag("Port")]
    [SerializationClass(3)]
    public sealed class IoPin : IComparable
    {
        /// <summary>
        /// moduleNumber is stored as Index and portNumber as BitPosition; Invert stays false.
        /// </summary>
        public IoPin(IoTypes type, uint moduleNumber, uint portNumber)
        {
            IoType = type;
            Index = moduleNumber;
            BitPosition = portNumber;
        }

        /// <summary>
        /// FunctionBlockBase uses this form and sets only BitPosition, leaving IoType and Index at
        /// their defaults.
        /// </summary>
        public IoPin()
        {
        }

        #region Constants

        /// <summary>
        /// These sizes equal the second arguments of the matching members' attributes; with
        /// Invert's 1 and the paddings of 3 and 2 they total 8 + 4 + 1 + 3 + 6 + 2 = 24.
        /// </summary>
        public const int SerializationBitSizeBitPosition = 4;

        public const int SerializationBitSizeIndex = 8;

        public const int SerializationBitSizeIoType = 6;

        public const int TemporaryVector2Offset = 256;

        #endregion

        [SerializationMember(1, 4)]
        public uint BitPosition { get; set; }

        [SerializationMember(0, 8)]
        public uint Index { get; set; }

        [SerializationMember(2, 1)]
        [SerializationMemberPadding(3, PaddingTypes.Right)]
        public bool Invert { get; set; }

        [SerializationMember(3, 6)]
        [SerializationMemberPadding(2, PaddingTypes.Right)]
        public IoTypes IoType { get; set; }

        /// <summary>
        /// Thirteen types count as safe. OutputCpuWord, both gateway outputs and OutputNetNonsafe
        /// count as outputs but not as safe, and both status types count as safe but not as
        /// outputs.
        /// </summary>
        public bool IsSafe
        {
            get
            {
                return IoType == IoTypes.OutputCpu ||
                       IoType == IoTypes.OutputCpuFlags ||
                       IoType == IoTypes.OutputNetsafe ||
                       IoType == IoTypes.OutputSdio ||
                       IoType == IoTypes.OutputCommon ||
                       IoType == IoTypes.InputCpu ||
                       IoType == IoTypes.InputCpuFlags ||
                       IoType == IoTypes.InputNetSafe ||
                       IoType == IoTypes.InputSdio ||
                       IoType == IoTypes.InputCommon ||
                       IoType == IoTypes.InputCpuFSI ||
                       IoType == IoTypes.StatusCpu ||
                       IoType == IoTypes.StatusSdio;
            }
        }

        public bool IsOutput
        {
            get
            {
                return
                    IoTypes.OutputSdio == IoType ||
                    IoTypes.OutputCpu == IoType ||
                    IoTypes.OutputCpuFlags == IoType ||
                    IoTypes.OutputCpuWord == IoType ||
                    IoTypes.OutputCommon == IoType ||
                    IoTypes.OutputGateway1 == IoType ||
                    IoTypes.OutputGateway2 == IoType ||
                    IoTypes.OutputNetNonsafe == IoType ||
                    IoTypes.OutputNetsafe == IoType;
            }
        }

        #region IComparable Members

        /// <summary>
        /// Compares the current instance with another object of the same type.
        /// </summary>
        /// <param name="obj">An object to compare with this instance.</param>
        /// <returns>
        /// A value that indicates the relative order of the objects being compared. The return value has these meanings: Value Meaning Less than zero This instance is less than <paramref name="obj"/>. Zero This instance is equal to <paramref name="obj"/>. Greater than zero This instance is greater than <paramref name="obj"/>.
        /// </returns>
        public int CompareTo(object obj)
        {
	        // A null argument sorts before every pin.
	        if (obj == null)
	        {
		        return 1;
	        }

		    var pin = obj as IoPin;

		    if (pin != null)
	        {
	            // Invert takes no part in ordering, so pins that differ only in Invert compare as
	            // 0; with equal IoType and Index, bit positions 2 and 5 give a negative result.
	            var diff = IoType.CompareTo(pin.IoType);
                if (diff == 0)
                {
                    var diff2 = Index.CompareTo(pin.Index);
                    if (diff2 != 0)
                    {
                        return diff2;
                    }

                    return BitPosition.CompareTo(pin.BitPosition);
                }

                return diff;
            }

            // Any argument that is not an IoPin throws instead of returning a value.
            throw new MeldaRoException("Object being compared is not of type IoPin, {0} (Value = {1})!", obj.GetType(), obj);
        }

        #endregion

        /// <summary>
        /// Copies type, index and bit position but keeps this pin's own Invert; a null pin or one
        /// with IoType Invalid leaves this pin unchanged.
        /// </summary>
        public void SetInputFeed(IoPin ioPin)
        {
            if (ioPin != null && ioPin.IoType != IoTypes.Invalid)
            {
                IoType = ioPin.IoType;
                Index = ioPin.Index;
                BitPosition = ioPin.BitPosition;
            }
        }

        /// <summary>
        /// Follows the same rule with explicit values: an Invalid type discards the whole call,
        /// including index and bit position.
        /// </summary>
        public void SetInputFeed(IoTypes ioType, uint index, uint bitPosition)
        {
            if (ioType != IoTypes.Invalid)
            {
                IoType = ioType;
                Index = index;
                BitPosition = bitPosition;
            }
        }

	        #region ToString

		public override string ToString()
		{
			// Shows all four fields, including Invert, which CompareTo ignores.
			return String.Format("IoPin Type: {0} Index: {1} BitPos: {2} Inverted: {3}", IoType, Index, BitPosition, Invert);
		}

	        #endregion
    }
}
