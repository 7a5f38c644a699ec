/*
 * Turns the attributes of one XML element into property assignments for a given type, then applies
 * those assignments to any number of objects. The constructor finds each attribute's property and
 * converts its text to the property's type, so an unknown name or unparsable value throws when the
 * setter is built, not when values are applied. SetProperties then applies the stored values in
 * attribute order. Values for tree-item properties are resolved through IdRegistry once, at
 * construction time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Reflection;
using System.Xml.Linq;

using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.Tools.Safe;

#pragma warning disable 649, 169

namespace MeldaRo.ObjectRepository
{
    /// <summary>
    /// Sets properties of items from XML attributes.
    /// </summary>
    public sealed class PropertySetter
    {
        /// <summary>
        /// Holds one entry per attribute, in document order. An entry for a tolerated "Gateway"
        /// attribute has no property and does nothing when applied.
        /// </summary>
        [NotNull, ItemNotNull]
        private readonly List<SetterInfo> myPropertyInfos = new List<SetterInfo>();

        public PropertySetter([NotNull] Type type, [NotNull] XElement element)
        {
            foreach (XAttribute attribute in element.Attributes())
            {
                myPropertyInfos.Add(new SetterInfo(type, attribute.Name.LocalName, attribute.Value));
            }
        }

        public void SetProperties([NotNull] object theObject, bool omitTreeIconChanges = false)
        {
            foreach (SetterInfo propertyInfo in myPropertyInfos)
            {
                propertyInfo.SetValue(theObject, omitTreeIconChanges);
            }
        }

        private sealed class SetterInfo
        {
            [CanBeNull]
            private readonly PropertyInfo myPropertyInfo;
            [NotNull]
            private readonly object myValue;

            public SetterInfo([NotNull] Type type, [NotNull] string name, [NotNull] string value)
            {
                // Non-public instance properties are found too. The lookup uses the attribute's
                // local name, so any XML namespace on the attribute is ignored.
                myPropertyInfo = type.GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if(myPropertyInfo != null)
                {
                    if(typeof(ITreeViewItem).IsAssignableFrom(myPropertyInfo.PropertyType))
                    {
                        myValue = IdRegistry.GetRegisteredItem(value);
                    }
                    else
                    {
                        // Dispatch is by the type's simple name. For example, an Int32 property
                        // with the text "42" stores a boxed 42, while a Nullable property has the
                        // name "Nullable`1", is not an enum, and so throws.
                        switch(myPropertyInfo.PropertyType.Name)
                        {
                            case "UInt16":
                                myValue = UInt16.Parse(value);
                                break;
                            case "UInt32":
                                myValue = UInt32.Parse(value);
                                break;
                            case "Int32":
                                myValue = Int32.Parse(value);
                                break;
                            case "UInt64":
                                myValue = UInt64.Parse(value);
                                break;
                            case "Int64":
                                myValue = Int64.Parse(value);
                                break;
                            case "Double":
                                // Double and DateTime parse with the invariant culture, so "1.5"
                                // means one and a half on any machine locale; the integer cases
                                // use the current culture.
                                myValue = Double.Parse(value, CultureInfo.InvariantCulture);
                                break;
                            case "String":
                                myValue = value;
                                break;
                            case "Boolean":
                                myValue = Boolean.Parse(value);
                                break;
                            case "Vector":
                                myValue = Vector.Parse(value);
                                break;
                            case "Size":
                                myValue = Size.Parse(value);
                                break;
                            case "DateTime":
                                myValue = DateTime.Parse(value, CultureInfo.InvariantCulture);
                                break;
                            default:
                                if(myPropertyInfo.PropertyType.IsEnum)
                                {
                                    // Enum.Parse matches names case-sensitively and also accepts
                                    // numeric text or comma-separated flag names such as "A, B".
                                    myValue = Enum.Parse(myPropertyInfo.PropertyType, value);
                                }
                                else
                                {
                                    throw new MeldaRoException("Invalid type {0} for property: {1}", myPropertyInfo.PropertyType.Name, myPropertyInfo.Name);
                                }
                                break;
                        }
                    }
                }
                else
                {
                    // An unknown "Gateway" attribute still produces an entry, with a null
                    // property; any other unknown name fails here.
                    if(name != "Gateway")
                    {
                        throw new MeldaRoException("Invalid Property {0} for Type: {1}", name, type.Name);
                    }
                }
            }

            public void SetValue([NotNull] object theObject, bool omitTreeIconChanges)
            {
                if(myPropertyInfo != null)
                {
                    // ElementType is written only while the object's current value is null or
                    // empty, so a value already set on the object is kept.
                    if(myPropertyInfo.Name.Equals("ElementType") && !string.IsNullOrEmpty(myPropertyInfo.GetValue(theObject, null) as string))
                    {
                        return;
                    }
                    // Callers pass omitTreeIconChanges to leave the object's TreeIcon as it is.
                    if(myPropertyInfo.Name.Equals("TreeIcon") && omitTreeIconChanges)
                    {
                        return;
                    }
                    // The same stored value is set on every object this is applied to.
                    myPropertyInfo.SetValue(theObject, myValue, null);
                }
            }
        }
    }
}
