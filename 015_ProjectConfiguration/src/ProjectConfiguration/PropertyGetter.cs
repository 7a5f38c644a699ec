using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using MeldaRo.ObjectRepository;
using MeldaRo.ObjectRepository.Interfaces;

namespace MeldaRo.ProjectConfiguration
{
    /// <summary>
    /// Writes the properties of an item that are marked with <see cref="SerializationTypeAttribute"/> as attributes of
    /// one element, in the form that <see cref="PropertySetter"/> reads back: a tree item as its id, or, while
    /// <see cref="References"/> is set (templates of custom function blocks), as the reference to that id.
    /// </summary>
    public static class PropertyGetter
    {
        public static bool References { get; set; }

        public static XElement GetXmlConfig(object item, string elementName)
        {
            var element = new XElement(elementName);
            foreach (PropertyInfo property in item.GetType()
                .GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(property => property.IsDefined(typeof(SerializationTypeAttribute), true)))
            {
                object value = property.GetValue(item, null);
                var treeViewItem = value as ITreeViewItem;
                if (treeViewItem != null)
                {
                    value = References ? IdRegistry.GetReferenceFromId(treeViewItem.Id) : treeViewItem.Id;
                }

                if (value != null)
                {
                    // Written in the invariant culture, in which PropertySetter parses; a date round-trip ("o").
                    string text = value is DateTime
                        ? ((DateTime)value).ToString("o", CultureInfo.InvariantCulture)
                        : value is IFormattable ? ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture) : value.ToString();
                    element.Add(new XAttribute(property.Name, text));
                }
            }

            return element;
        }
    }
}
