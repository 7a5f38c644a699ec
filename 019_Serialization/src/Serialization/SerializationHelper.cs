/*
 * Static entry points that send objects through the binary serializer and deserializer and wrap
 * the bytes as Base64 text in an XML element. XmlSerialize names the element after the object's
 * configuration tag attribute. XmlDeserialize decodes that text and fills an existing object in
 * place.
 */
using NLog;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;
using System;
using System.Xml.Linq;

namespace MeldaRo.Serialization
{
    public static class SerializationHelper
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public static void BinaryDeserialize(object obj, byte[] data)
        {
            var deserializer = new BinaryObjectDeserializer();
            // Length checking stays on here, so data must match the class size exactly or a
            // MeldaRoException is thrown.
            deserializer.Deserialize(obj, data);
        }

        public static byte[] BinarySerialize(object obj)
        {
            var serializer = new BinaryObjectSerializer();
            // Yields an empty array when the object's class is not marked serializable.
            return serializer.Serialize(obj);
        }

        public static string StringSerialize(object obj)
        {
            var serializer = new StringSerializer();
            return serializer.Serialize(obj);
        }

        public static void XmlDeserialize(object obj, XElement value)
        {
            if (value != null)
            {
                if (!string.IsNullOrEmpty(value.Value))
                {
                    // Empty text is rejected above rather than decoded to zero bytes.
                    var data = Convert.FromBase64String(value.Value);
                    BinaryDeserialize(obj, data);
                }
                else
                {
                    throw new MeldaRoException("XML element is not valid {0}!", value.ToString());
                }
            }
            else
            {
                // A missing element only logs a warning and leaves obj unchanged.
                Logger.Warn("XElement is null -> ignored due to compatibility to old projects");
            }
        }

        public static XElement XmlSerialize(object obj)
        {
            ConfigurationTagAttribute attr = Util.GetCustomAttribute<ConfigurationTagAttribute>(obj);
            string tagName = attr.XmlTagname;

            var data = BinarySerialize(obj);
            return new XElement(tagName, Convert.ToBase64String(data));
        }
    }
}
