/*
 * Describes one gateway data byte to be placed at a packed index and, when possible, turns it into
 * a byte-wide copy mapping. DataByte, IoType and IndexPacked must be set before
 * CreateByteMappingIfCopyable is called. That method asks PrepareByteMapping to fill the private
 * source and destination bytes and then adds a CompilerByteMapping. The source comes from the
 * hardware pin of the used bits or from the gateway byte that produced this one, and the
 * destination is always IoType at IndexPacked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Gateway;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.ProjectConfiguration.Target.Hardware;
using MeldaRo.ProjectConfiguration.Target.Logic;
using MeldaRo.Tools.Safe;

namespace MeldaRo.Compiler
{
    internal sealed class PackedGatewayDataByte
    {
        #region Properties

        /// <summary>
        /// The data of the gateway byte.
        /// </summary>
        internal IGatewayDataByte DataByte { get; set; }

        internal ushort IndexPacked { get; set; }

        internal ushort IndexUnpacked { get; set; }

        /// <summary>
        /// The type of IO.
        /// </summary>
        internal IoTypes IoType { get; set; }

        #endregion


        #region Methods

        /// <summary>
        /// True only when the byte is flagged used and at least one of its bits is used. A used
        /// byte whose bits are all unused returns false.
        /// </summary>
        internal static bool IsUsedDataByte(IGatewayDataByte dataByte)
        {
            return (dataByte.IsUsed && dataByte.DataBits.Any(dataBit => dataBit.IsUsed));
        }

        /// <summary>
        /// Adds nothing when the byte is not copyable. An exception from PrepareByteMapping also
        /// leaves the list untouched.
        /// </summary>
        internal void CreateByteMappingIfCopyable(IList<ICompilerByteMapping> byteMappings)
        {
            if (PrepareByteMapping())
            {
                var mapping = new CompilerByteMapping
                {
                    Source = myIoByteSource,
                    Destination = myIoByteDestination
                };
                byteMappings.Add(mapping);
            }
        }

        private bool PrepareByteMapping()
        {
            IGatewayDataByte parentByte = DataByte;
            // Custom bytes are never copied as a whole. The used-bit check also guarantees that
            // dataBits below has at least one element.
            bool byteMappingCopyable = (IsUsedDataByte(parentByte) && false == parentByte.IsCustom);
            if (byteMappingCopyable)
            {
                IGatewayDataBit[] dataBits = parentByte.DataBits.Where(dataBit => dataBit.IsUsed).ToArray();
                // The first used bit decides the path: a hardware bit means the byte reads
                // hardware pins, otherwise it is fed by another gateway byte.
                var firstParentBit = dataBits[0] as IHardwareDataBit;
                if (null != firstParentBit)
                {
                    // Byte mapping copyable, byte with hardware connection.
                    IoPin firstDataBitHardwareIoPin = firstParentBit.HardwareItem.IoPin;
                    // Every used bit must share the first bit's pin index and I/O type, except
                    // that an InputCpuFSI pin also matches a first pin of InputCpu. With a first
                    // pin of InputCpu at index 2, an InputCpuFSI pin at index 2 passes and any pin
                    // at index 3 throws.
                    Func<IHardwareDataBit, bool> equalIoConfiguration =
                        dataBit =>
                        {
                            IoPin dataBitHwIoPin = dataBit.HardwareItem.IoPin;
                            return ((dataBitHwIoPin.Index == firstDataBitHardwareIoPin.Index)
                                && ((dataBitHwIoPin.IoType == firstDataBitHardwareIoPin.IoType)
                                || ((IoTypes.InputCpuFSI == dataBitHwIoPin.IoType) && (IoTypes.InputCpu == firstDataBitHardwareIoPin.IoType))));
                        };
                    if (false == dataBits.Cast<IHardwareDataBit>().All(equalIoConfiguration))
                    {
                        throw new MeldaRoException("A hardware byte is not consistent for byte mapping, {0}.", parentByte);
                    }

                    // InputCpuFSI is mapped to InputCpu so that the source names the plain CPU
                    // input byte.
                    myIoByteSource = new IoByte
                    {
                        IoType = (IoTypes.InputCpuFSI == firstDataBitHardwareIoPin.IoType) ? IoTypes.InputCpu : firstDataBitHardwareIoPin.IoType,
                        Index = firstDataBitHardwareIoPin.Index
                    };
                    myIoByteDestination = new IoByte
                    {
                        IoType = IoType,
                        Index = IndexPacked
                    };
                }
                else
                {
                    // Byte mapping copyable, byte with gateway connection used.
                    var sourceByte = (IGatewayDataByte)parentByte.Factory;
                    myIoByteSource = IoByte.Create(sourceByte.IoType, sourceByte.IoIndex);
                    myIoByteDestination = new IoByte
                    {
                        IoType = IoType,
                        Index = IndexPacked
                    };
                    // A source with the same I/O type as the destination would copy a gateway byte
                    // onto its own side, so it is rejected.
                    if (myIoByteSource.IoType == myIoByteDestination.IoType)
                    {
                        throw new MeldaRoException("The source byte is not from the other gateway, source: {0}, destination: {1}.", myIoByteSource, myIoByteDestination);
                    }
                }
            }
            // The private source and destination are updated only when this returns true.
            return byteMappingCopyable;
        }

        #endregion


        #region Members

        private IoByte myIoByteDestination;

        private IoByte myIoByteSource;

        #endregion
    }
}
