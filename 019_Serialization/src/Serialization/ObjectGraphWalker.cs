/*
 * Walks an object graph depth first and calls an IObjectVisitor in a fixed order: class enter,
 * then each public property carrying SerializationMemberAttribute in sequence order, then class
 * leave. Scalar value properties and arrays of value types go to VisitPropertyEnter with the
 * attribute's bit size. Class-typed properties and the elements of reference-type arrays are
 * walked recursively as classes. Every attributed property, whatever its kind, ends with
 * VisitPropertyLeave, which the binary visitors use for padding.
 */
using System;
using NLog;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;
using System.Reflection;

namespace MeldaRo.Serialization
{
    public sealed class ObjectGraphWalker
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Only the first SerializationClassAttribute is read. Without one, the result keeps
        /// IsSerializable false and SizeInBytes 0, and the callers shown then skip the object.
        /// </summary>
        internal static ClassInfo GetClassInfo(object obj)
        {
            var classInfo = new ClassInfo();

            bool available;
            var attributes = Util.GetCustomAttributes<SerializationClassAttribute>(obj.GetType(), out available);
            if (available)
            {
                classInfo.IsSerializable = true;
                classInfo.SizeInBytes = attributes[0].SizeInBytes;
            }
            else
            {
                Logger.Error("Missing SerializationClassAttribute in class '{0}', object ignored!", TypeName(obj));
            }

            return classInfo;
        }

        internal void Walk(object obj, IObjectVisitor visitor)
        {
            TraverseClass(obj, visitor);
        }

        private static string TypeName(object obj)
        {
            return obj.GetType().Name;
        }

        /// <summary>
        /// For value-type elements the whole array goes to VisitPropertyEnter in one call, and
        /// sizeInBits applies to each element, not to the array as a whole. Reference elements are
        /// each walked as a class, so a null element throws in TraverseClass.
        /// </summary>
        private void TraverseArray(object instance, PropertyInfo propertyInfo, uint sizeInBits, IObjectVisitor visitor)
        {
            visitor.VisitArrayEnter(instance, propertyInfo, sizeInBits);

            Type type = propertyInfo.PropertyType.GetElementType();
            if (type.IsValueType)
            {
                visitor.VisitPropertyEnter(instance, propertyInfo, sizeInBits);
            }
            else
            {
                var value = propertyInfo.GetValue(instance, null) as Array;
                if (value != null)
                {
                    foreach (var itemInstance in value)
                    {
                        TraverseClass(itemInstance, visitor);
                    }
                }
                else
                {
                    throw new MeldaRoException("Array property '{0}' of class '{1}' is null!", propertyInfo.Name, TypeName(instance));
                }
            }

            visitor.VisitArrayLeave(instance, propertyInfo);
        }

        private void TraverseClass(object instance, IObjectVisitor visitor)
        {
            if (instance != null)
            {
                // A false return means the properties are walked; true skips them but still
                // reaches VisitClassLeave.
                var enumerateChildren = visitor.VisitClassEnter(instance);
                if (!enumerateChildren)
                {
                    var propertyInfos = Util.GetPropertiesSortedBySerializationMemberAttributeOrder(instance.GetType());
                    foreach (var propertyInfo in propertyInfos)
                    {
                        bool available;
                        var attributes = Util.GetCustomAttributes<SerializationMemberAttribute>(propertyInfo, out available);
                        if (available)
                        {
                            #region container/element/complex object/ATOMIC property treatment

                            // The array test must come before IsClass because arrays are classes
                            // too; otherwise arrays would be sent into TraverseClass.
                            if (propertyInfo.PropertyType.IsArray)
                            {
                                TraverseArray(instance, propertyInfo, attributes[0].SizeInBits, visitor);
                            }
                            else if (propertyInfo.PropertyType.IsClass)
                            {
                                // A null nested object throws in TraverseClass instead of being
                                // skipped.
                                var value = propertyInfo.GetValue(instance, null);
                                TraverseClass(value, visitor);
                            }
                            else
                            {
                                visitor.VisitPropertyEnter(instance, propertyInfo, attributes[0].SizeInBits);
                            }

                            visitor.VisitPropertyLeave(instance, propertyInfo);

                            #endregion container/element/complex object/ATOMIC property treatment
                        }
                    }
                }
                visitor.VisitClassLeave(instance);
            }
            else
            {
                throw new MeldaRoException("Class instance is null!");
            }
        }

        /// <summary>
        /// SizeInBytes is the stream length that the binary serializer allocates and that the
        /// deserializer requires unless told to ignore length.
        /// </summary>
        public sealed class ClassInfo
        {
            internal bool IsSerializable { get; set; }
            internal uint SizeInBytes { get; set; }
        }
    }
}
