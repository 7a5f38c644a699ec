/*
 * Shared base for the binary serializer and deserializer. Both set BitStream to a fresh stream
 * before each walk. After every attributed property the walker reaches, including arrays and
 * nested classes, VisitPropertyLeave applies any padding attribute to move the bit position
 * forward.
 */
using NLog;
using MeldaRo.Tools.Safe.Serialization;
using System;
using System.Diagnostics;
using System.Reflection;

namespace MeldaRo.Serialization
{
    public class BinaryObjectSerializerBase : ObjectSerializerBase
    {
        protected BitStream BitStream;
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public override void VisitPropertyLeave(object instance, PropertyInfo propertyInfo)
        {
            CheckPadding(instance, propertyInfo);
        }

        /// <summary>
        /// Conditional("DEBUG") removes every call to this method from builds without the DEBUG
        /// symbol. For array elements (arrayIdx 0 or more) it logs the element's type name instead
        /// of its value.
        /// </summary>
        [Conditional("DEBUG")]
        protected static void LogResult(object instance, PropertyInfo propertyInfo, uint sizeInBits, object propertyValue, int arrayIdx = -1)
        {
            if (arrayIdx < 0)
            {
                Logger.Debug("Property '{0}' of class '{1}' was processed successfully, value={2}, SizeInBits={3}", propertyInfo.Name, TypeName(instance), propertyValue, sizeInBits);
            }
            else
            {
                Logger.Debug("Array Property '{0}'[{1}] of class '{2}' was processed successfully, value={3}, SizeInBits={4}", propertyInfo.Name, arrayIdx, TypeName(instance), propertyValue.GetType().Name, sizeInBits);
            }
        }

        private void CheckPadding(object instance, MemberInfo propertyInfo)
        {
            bool available;

            // Only the first padding attribute is used. Its SizeInBits is either a target position
            // or a step, depending on PaddingTypes.
            SerializationMemberPaddingAttribute[] paddingAttr = Util.GetCustomAttributes<SerializationMemberPaddingAttribute>(propertyInfo, out available);
            if (available)
            {
                uint size = paddingAttr[0].SizeInBits;
                PaddingTypes paddingType = paddingAttr[0].PaddingTypes;

                BitStream.InsertPadding(size, paddingType);
            }
        }
    }
}
