/*
 * Packs an IO pin into one int: index in bits 0-7, bit position from bit 8, IO type from bit 12;
 * index 3, bit 2, type 1 gives 0x1203.
 */
using MeldaRo.ProjectConfiguration.Target.Hardware;

namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    public static class IoPinHash
    {
        public static int GetHash(IoPin ioPin)
        {
            return GetHash(ioPin.IoType, ioPin.Index, ioPin.BitPosition);
        }

        public static int GetHash(IoTypes ioType, uint index, uint bitPosition)
        {
            return (int) index | ((int) bitPosition << 8) | ((int) ioType << 12);
        }
    }
}
