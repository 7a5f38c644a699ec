using NLog;
using MeldaRo.Serialization.Tools;
using MeldaRo.Tools.Safe.Serialization;
using System;
using System.Reflection;

namespace MeldaRo.Serialization
{
    public sealed class BinaryObjectSerializer : BinaryObjectSerializerBase
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Serializes an object based on class and member attributes into a byte array
        /// </summary>
        /// <param name="obj"></param>
        public byte[] Serialize(object obj)
        {
            byte[] stream;

            ObjectGraphWalker.ClassInfo cInfo = ObjectGraphWalker.GetClassInfo(obj);
            if (cInfo.IsSerializable)
            {
                BitStream = new BitStream(cInfo.SizeInBytes);
                Walker.Walk(obj, this);
                stream = BitStream.Bytes;
            }
            else
            {
                stream = new byte[0];
            }

            return stream;
        }

        /// <summary>
        /// Called by the first serializer pass, passes object property information with its corresponding size of the member in question.
        /// This method also calls a method to calculate the checksum.
        /// Technically it only supports members of type primitive and property arrays
        /// </summary>
        /// <param name="instance">current binary container class being processed</param>
        /// <param name="propertyInfo">information about current member part of instance</param>
        /// <param name="sizeInBits">size to write to the stream</param>
        public override void VisitPropertyEnter(object instance, PropertyInfo propertyInfo, uint sizeInBits)
        {
            #region conventional type array

            if (propertyInfo.PropertyType.IsArray)
            {
                Array value = propertyInfo.GetValue(instance, null) as Array;
                for (int i = 0; i < value.Length; i++)
                {
                    byte[] chunk = RuntimeBitConverter.GetBytes(value.GetValue(i));
                    BitStream.WriteChunk(chunk, sizeInBits);
                }

                return;
            }

            #endregion conventional type array

            #region conventional type

            CheckChecksum(instance, propertyInfo);

            // object is encoded in type, not encoded bitfield until otherwise needed
            byte[] data = RuntimeBitConverter.GetBytes(propertyInfo.GetValue(instance, null));
            BitStream.WriteChunk(data, sizeInBits);

            #endregion conventional type
        }

        private void CheckChecksum(object instance, PropertyInfo propertyInfo)
        {
            // perform crc 16 bit checksum calculation
            bool available;
            SerializationCrc16Attribute[] crc16attr = Util.GetCustomAttributes<SerializationCrc16Attribute>(propertyInfo, out available);
            if (available)
            {
                ushort crc16ChecksumValue = Crc16.ComputeChecksum(BitStream.Bytes, (int)(BitStream.BitPos / 8), crc16attr[0].StartValue);

                // enter checksum in property
                propertyInfo.SetValue(instance, crc16ChecksumValue, null);
                return;
            }

            // perform crc 32 bit checksum calculation
            bool crc32avail;
            SerializationCrc32Attribute[] crc32Attr = Util.GetCustomAttributes<SerializationCrc32Attribute>(propertyInfo, out crc32avail);
            if (crc32avail)
            {
                int offset = crc32Attr[0].Offset;
                int count = (int)(BitStream.BitPos / 8) - offset;

                byte[] dataWithStm32Clsb = Stm32Helper.CreateCompatibleData(BitStream.Bytes, offset, count);

                Crc32 crc32 = new Crc32 { ChecksumType = Crc32.ChecksumTypes.Posix };
                crc32.ComputeChecksum(dataWithStm32Clsb, 0, dataWithStm32Clsb.Length, crc32Attr[0].StartValue);
                crc32.FinalizeChecksum();

                // enter checksum in property
                propertyInfo.SetValue(instance, crc32.Checksum, null);
            }
        }
    }
}
