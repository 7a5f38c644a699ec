/*
 * Builds a WPF FlowDocument that lists a function block's displayable settings, found by
 * reflecting over its public properties. TooltipList walks the properties of the block and, by
 * recursion, of nested containers marked with DisplayContentAttribute. Each property marked with
 * DisplayTypeAttribute becomes a localized name and value pair, filed under a category keyed by
 * display index. Empty categories are then dropped, and categories and their entries are sorted by
 * index. ParameterDescription renders the result as bold headings, each followed by indented name
 * and italic value lines.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Documents;
using MeldaRo.Gui.Interfaces;
using MeldaRo.Localization;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks;
using MeldaRo.ProjectConfiguration.Resources;
using MeldaRo.ProjectConfiguration.Target.Shared;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration
{
    internal class FunctionBlockToolTip
    {
        #region Fields

        /// <summary>
        /// Set once in the constructor and reflected over again on every read of
        /// ParameterDescription, so the tooltip shows the block's current values.
        /// </summary>
        private readonly IFunctionBlock myFunctionBlock;

        #endregion Fields

        #region Constructors

        public FunctionBlockToolTip(IFunctionBlock functionBlock)
        {
            myFunctionBlock = functionBlock;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Builds a new document on each get rather than caching one, so later changes to the block
        /// are picked up.
        /// </summary>
        public FlowDocument ParameterDescription
        {
            get
            {
                // Create a default FlowDocument object
                var flowDocument = new FlowDocument();

                // Create a Paragraph
                var paragraph = new Paragraph();

                foreach (var categoryItem in TooltipList(myFunctionBlock))
                {
                    // Add the category name
                    var categoryName = new Bold(new Run((paragraph.Inlines.Count > 0 ? Environment.NewLine : string.Empty) + " " + categoryItem.Name));

                    // The heading run starts with a newline only when the paragraph already holds
                    // inlines, so the first heading sits at the top and later ones start on a new
                    // line; headings and entries are one unit smaller than the default font size.
                    categoryName.FontSize -= 1;
                    paragraph.Inlines.Add(categoryName);

                    // Each property yields two inlines: a run holding a newline, a two-space
                    // indent and "Name: ", then an italic run with the value; Name "Delay" with
                    // Value "5 ms" shows as "  Delay: " followed by italic "5 ms".
                    var inlines = categoryItem.Properties.Select(item =>
                        new List<Inline>
                            {
                                new Run(Environment.NewLine + "  " + item.Name + ": "), 
                                new Italic(new Run(item.Value))
                            });

                    // SelectMany flattens the per-property pairs in their sorted order, so each
                    // name stays directly before its value.
                    foreach (var inline in inlines.SelectMany(itemText => itemText))
                    {
                        inline.FontSize -= 1;
                        paragraph.Inlines.Add(inline);
                    }
                }

                // All categories share this single paragraph; the line breaks come from the
                // newlines inside the runs.
                flowDocument.Blocks.Add(paragraph);

                // This flag enables the optimal paragraph layout
                flowDocument.IsOptimalParagraphEnabled = true;

                return flowDocument;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Returns the first attribute of type T on the member, inherited ones included, or null
        /// when none is found or the returned array is not a T[].
        /// </summary>
        private static T TryGetCustomAttribute<T>(MemberInfo memberInfo) where T : Attribute
        {
            T retVal = null;
            T[] attributes = memberInfo.GetCustomAttributes(typeof(T), true) as T[];
            if (attributes != null && attributes.Length > 0)
            {
                retVal = attributes[0];
            }
            return retVal;
        }

        /// <summary>
        /// Groups enabled ports by zone in ascending zone order and writes "Zone: port, port" per
        /// group, joining groups with ", ". For example, enabled ports A and B in zone Z1 and C in
        /// zone Z2 give "&lt;Z1 text&gt;: A, B, &lt;Z2 text&gt;: C". Zone text is the zone's
        /// ToString used as a key in the localization service of the assembly containing
        /// FastShutOffBaseViewModel. Empty input, or input where every port is disabled, gives an
        /// empty string.
        /// </summary>
        private string PortZonesToLocalizedString(IEnumerable<PortZone> portZones)
        {
            if (portZones == null)
            {
                throw new ArgumentNullException("portZones");
            }

            var retVal = new StringBuilder();
            var seperator = string.Empty;

            // Grouping for better management
            // Use the Enabled ports
            foreach (var zoneWithEnabledPort in from portZone in portZones
                                                where portZone.Port.IsEnabled
                                                group portZone by portZone.Zone into @group
                                                orderby @group.Key
                                                select @group)
            {
                // The separator is empty before the first group and set to ", " after it, so no
                // leading comma appears.
                retVal.Append(seperator);

                retVal.AppendFormat("{0}: {1}",
                    LocalizationManager.GetService(typeof(FastShutOffBaseViewModel<>).Assembly.GetName().Name).GetString(zoneWithEnabledPort.Key.ToString()),
                    string.Join(", ", from zone in zoneWithEnabledPort select zone.Port.Name));

                seperator = ", ";
            }

            return retVal.ToString();
        }

        /// <summary>
        /// The list passed in accumulates categories across the properties of obj. A non-null
        /// listCategory comes from an enclosing container and replaces each property's own
        /// category. A property is listed only when its VisibleBinding and EnabledBinding are empty
        /// or name bool properties on obj that read true, and when its display type is neither
        /// ButtonPanel nor Separator.
        /// </summary>
        private IEnumerable<CategoryDescription> TooltipList(object obj, DisplayCategoryAttribute listCategory = null, List<CategoryDescription> list = null)
        {
            if (list == null)
            {
                list = new List<CategoryDescription>();
            }

            // Search all PropertyInfo from type obj
            foreach (var propertyInfo in obj.GetType().GetProperties())
            {
                // We're having some containers here, which define the DisplayContent Attribute
                var containerContent = TryGetCustomAttribute<DisplayContentAttribute>(propertyInfo);
                if (containerContent != null)
                {
                    // A container is walked only when its VisibleBinding is empty or names a bool
                    // property on the container value that reads true.
                    if (string.IsNullOrEmpty(containerContent.VisibleBinding) || (bool)propertyInfo.GetValue(obj, null).GetType().GetProperty(containerContent.VisibleBinding).GetValue(propertyInfo.GetValue(obj, null), null))
                    {
                        // The recursive call builds its own list, which comes back already pruned
                        // and sorted, and its categories are appended as they are.
                        var retList = TooltipList(propertyInfo.GetValue(obj, null), containerContent);
                        list.AddRange(retList);
                    }
                }

                // Now we're having a simple type wich defines the DisplayType Attribute
                var customServiceProperty = TryGetCustomAttribute<DisplayTypeAttribute>(propertyInfo);
                if (customServiceProperty != null)
                {
                    // Strings are looked up in the localization service of the assembly that
                    // declares the property.
                    var loc = LocalizationManager.GetService(propertyInfo.Module.Assembly.GetName().Name);

                    // Properties with no category, or whose category has DisplayIndex 1, are not
                    // listed.
                    var category = listCategory ?? TryGetCustomAttribute<DisplayCategoryAttribute>(propertyInfo);
                    if (category != null && category.DisplayIndex != 1)
                    {
                        var name = loc.GetString(category.DisplayName);
                        // A nonzero DisplayNumber fills the placeholder of the localized name, so
                        // "Input {0}" with DisplayNumber 2 becomes "Input 2".
                        if (category.DisplayNumber != 0)
                        {
                            name = string.Format(name, category.DisplayNumber);
                        }

                        var desc = new CategoryDescription { Index = category.DisplayIndex, Name = name };

                        // Check if the Category already exists
                        if (list.All(item => item.Index != category.DisplayIndex))
                        {
                            // The first category seen for an index keeps its name; later
                            // properties with the same index join that entry.
                            list.Add(desc);
                        }

                        // Get the visibility
                        var propVisibility = string.IsNullOrEmpty(customServiceProperty.VisibleBinding) || (bool)obj.GetType().GetProperty(customServiceProperty.VisibleBinding).GetValue(obj, new object[] { });

                        // Get the enability
                        var propEnable = string.IsNullOrEmpty(customServiceProperty.EnabledBinding) || (bool)obj.GetType().GetProperty(customServiceProperty.EnabledBinding).GetValue(obj, new object[] { });

                        // Button and separator does not need to be displayed
                        if (customServiceProperty.DisplayType != DisplayTypes.ButtonPanel &&
                            customServiceProperty.DisplayType != DisplayTypes.Separator
                            && propVisibility && propEnable)
                        {
                            // Localize the ResourceName, otherwise take the name of the property
                            var propertyName = loc.GetString(string.IsNullOrEmpty(customServiceProperty.ResourceName) ? propertyInfo.Name : customServiceProperty.ResourceName);

                            // Get the actual value of the property
                            var value = propertyInfo.GetValue(obj, null);

                            // The value text is resolved in this order: an IIoModule gives its
                            // Name, a PortZone collection gives its zone summary, a property named
                            // with the SelectedOutputIndex suffix gives the name of the sibling
                            // SelectedOutput, any other non-null value gives ToString, and null
                            // stays empty.
                            string val = string.Empty;

                            // Configuration selection
                            var ioModuleValue = value as IIoModule;
                            if (ioModuleValue != null)
                            {
                                val = ioModuleValue.Name;
                            }
                            else
                            {
                                // Zones
                                if (value is ObservableCollection<PortZone>)
                                {
                                    // Undirect cast
                                    var observableCollection = value as ObservableCollection<PortZone>;
                                    val = PortZonesToLocalizedString(observableCollection);
                                }
                                else if (propertyInfo.Name.EndsWith("SelectedOutputIndex"))
                                {
                                    // Get the SelectedOutput property
                                    var selectedOutputProperty = obj.GetType().GetProperty("SelectedOutput");
                                    // This branch needs obj to expose a SelectedOutput property
                                    // whose value is a ConfigurationItemBase; null gives the
                                    // not-connected text instead.
                                    var selectedOutputValue = selectedOutputProperty.GetValue(obj, null);

                                    val = selectedOutputValue != null ? ((ConfigurationItemBase)selectedOutputValue).Name : Resource.ConfigurationNotConnectedText;
                                }
                                else if (value != null)
                                {
                                    val = value.ToString();
                                }
                            }

                            // Is this property an enumeration property or an boolean?
                            if (propertyInfo.PropertyType.IsEnum || propertyInfo.PropertyType == typeof(bool))
                            {
                                // Enum and bool text is used as a localization key, so true is
                                // looked up as "True".
                                val = loc.GetString(val);
                            }

                            // Do we have a DisplayUnit?
                            if (!string.IsNullOrEmpty(customServiceProperty.DisplayUnit))
                            {
                                // The unit is appended after a space, so "5" with unit "ms"
                                // becomes "5 ms".
                                val = val + " " + customServiceProperty.DisplayUnit;
                            }

                            // Add this property to the actual Category
                            var prop = new PropertyDescription { Index = customServiceProperty.DisplayIndex, Name = propertyName, Value = val };
                            // The entry is added to each category in the list whose index matches.
                            foreach (var nestedList in list.Where(categoryItem => categoryItem.Index == category.DisplayIndex))
                            {
                                nestedList.Properties.Add(prop);
                            }
                        }
                    }
                }
            }

            // This runs at every recursion level. Categories with no entries are removed, and
            // categories and their entries are then sorted by Index.
            list.RemoveAll(description => !description.Properties.Any());
            list.Sort((a, b) => a.Index.CompareTo(b.Index));
            foreach (var nestedList in list)
            {
                nestedList.Properties.Sort((a, b) => a.Index.CompareTo(b.Index));
            }

            return list;
        }

        #endregion Methods

        #region Nested Types

        /// <summary>
        /// One tooltip heading; Index orders the categories and matches properties to their
        /// category.
        /// </summary>
        private sealed class CategoryDescription
        {
            #region Constructors

            public CategoryDescription()
            {
                Properties = new List<PropertyDescription>();
            }

            #endregion Constructors

            #region Properties

            public int Index { get; set; }

            public string Name { get; set; }

            public List<PropertyDescription> Properties { get; private set; }

            #endregion Properties
        }

        /// <summary>
        /// One name and value line under a category; Index orders the lines within it.
        /// </summary>
        private sealed class PropertyDescription
        {
            #region Properties

            public int Index { get; set; }

            public string Name { get; set; }

            public string Value { get; set; }

            #endregion Properties
        }

        #endregion Nested Types
    }
}
