using System;

namespace MeldaRo.Tools.Safe.Serialization
{
    /// <summary>
    /// How <see cref="SerializationMemberPaddingAttribute.SizeInBits"/> moves the bit position of the stream.
    /// </summary>
    public enum PaddingTypes
    {
        AfterMember,
        Right,
        UnsignedInteger,
        /// <summary>Moves the bit position to the given bit of the class; all others skip the given number of bits.</summary>
        absolute
    }

    /// <summary>A class that is written to device bytes; its size in bytes.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SerializationClassAttribute : Attribute
    {
        public SerializationClassAttribute(uint sizeInBytes)
        {
            SizeInBytes = sizeInBytes;
        }

        public uint SizeInBytes { get; }
    }

    /// <summary>A property that is written to device bytes: its place in the order and its size in bits.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class SerializationMemberAttribute : Attribute
    {
        public SerializationMemberAttribute(int sequenceNo, uint sizeInBits)
        {
            SequenceNo = sequenceNo;
            SizeInBits = sizeInBits;
        }

        public int SequenceNo { get; }

        public uint SizeInBits { get; }
    }

    /// <summary>Bits that are left free after the member.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class SerializationMemberPaddingAttribute : Attribute
    {
        public SerializationMemberPaddingAttribute(uint sizeInBits, PaddingTypes paddingTypes = PaddingTypes.AfterMember)
        {
            SizeInBits = sizeInBits;
            PaddingTypes = paddingTypes;
        }

        public uint SizeInBits { get; }

        public PaddingTypes PaddingTypes { get; }
    }

    /// <summary>The member takes the CRC16 of all bytes written before it.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class SerializationCrc16Attribute : Attribute
    {
        public SerializationCrc16Attribute(ushort startValue)
        {
            StartValue = startValue;
        }

        public ushort StartValue { get; }
    }

    /// <summary>The member takes the CRC32 of the bytes written from <see cref="Offset"/> up to it.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class SerializationCrc32Attribute : Attribute
    {
        public SerializationCrc32Attribute(uint startValue, int offset)
        {
            StartValue = startValue;
            Offset = offset;
        }

        public uint StartValue { get; }

        public int Offset { get; }
    }

    /// <summary>The XML tag under which the class is stored in the project file.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ConfigurationTagAttribute : Attribute
    {
        public ConfigurationTagAttribute(string xmlTagname)
        {
            XmlTagname = xmlTagname;
        }

        public string XmlTagname { get; }
    }
}
