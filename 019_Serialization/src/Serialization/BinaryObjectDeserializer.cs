using NLog;
using MeldaRo.Serialization.Tools;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;
using System;
using System.Reflection;

namespace MeldaRo.Serialization
{
    public sealed class BinaryObjectDeserializer : BinaryObjectSerializerBase
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Deserializes the stream into a certain object
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="data">byte array to be deserialized</param>
        /// <param name="ignoreLength">allow input of varying length</param>
        /// <exception cref="MeldaRoException">description = an exception was thrown during deserialization</exception>
        public void Deserialize(object obj, byte[] data, bool ignoreLength = false)
        {
            ObjectGraphWalker.ClassInfo cInfo = ObjectGraphWalker.GetClassInfo(obj);
            if (cInfo.IsSerializable)
            {
                if (ignoreLength || data.Length == cInfo.SizeInBytes)
                {
                    BitStream = new BitStream(data);
                    Walker.Walk(obj, this);
                }
                else
                {
                    throw new MeldaRoException("Object stream does not match in size, class is requesting {0} bytes, object stream has {1} bytes!", cInfo.SizeInBytes, data.Length);
                }
            }
        }

        /// <summary>
        /// Called by the first deserializer pass
        /// Reads the value from the bit stream into the instance specified together with the given property
        /// </summary>
        /// <param name="instance">binary container class</param>
        /// <param name="propertyInfo">information about property passed in binary container class</param>
        /// <param name="sizeInBits">size of member specification to be inspected</param>
        public override void VisitPropertyEnter(object instance, PropertyInfo propertyInfo, uint sizeInBits)
        {
            #region conventional - non atomic type array

            if (propertyInfo.PropertyType.IsArray)
            {
                Array value = propertyInfo.GetValue(instance, null) as Array;

                if (value != null)
                {
                    for (int i = 0; i < value.Length; i++)
                    {
                        byte[] chunk = RuntimeBitConverter.GetChunk(propertyInfo.PropertyType.GetElementType());

                        BitStream.ReadChunk(chunk, sizeInBits);

                        object result = RuntimeBitConverter.SetBytes(propertyInfo.PropertyType.GetElementType(), chunk);
                        value.SetValue(result, i);
                    }
                }
                else
                {
                    throw new MeldaRoException("Array property '{0}' of class '{1}' is null!", propertyInfo.Name, TypeName(instance));
                }
                return;
            }

            #endregion conventional - non atomic type array

            #region conventional - atomic type

            byte[] data = RuntimeBitConverter.GetChunk(propertyInfo.PropertyType);
            BitStream.ReadChunk(data, sizeInBits);
            object value2 = RuntimeBitConverter.SetBytes(propertyInfo.PropertyType, data);
            propertyInfo.SetValue(instance, value2, null);

            #endregion conventional - atomic type
        }
    }
}
