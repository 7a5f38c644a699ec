/*
 * Describes one force request: the I/O area from IoTypes, a bit position and an index within it,
 * and the value to force, serialized in the order Address, BitPosition, Index, Value.
 */
using System;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;
using MeldaRo.ProjectConfiguration.Target.Hardware;

namespace MeldaRo.ProjectConfiguration.Target.Sdo
{
    public sealed class ForceCommand
    {
        [SerializationMember(0, 8)]
        public IoTypes Address { get; set; }

        [SerializationMember(1, 8)]
        public byte BitPosition { get; set; }

        [SerializationMember(2, 16)]
        public ushort Index { get; set; }

        [SerializationMember(3, 16)]
        public ushort Value { get; set; }
    }
}
