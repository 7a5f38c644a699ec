/*
 * Extension helpers for the configuration tree: wiring a property-changed callback, building
 * configuration items from their XML, flattening a tree of items and choosing a name not yet used.
 * An item is rebuilt from XML either through a repository factory named in its Properties element
 * or, failing that, through its Class attribute, which the shared ElementIdentifiers table maps to
 * a type. SetClassAttribute uses that same table in the other direction when writing the XML.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.Tools;
using MeldaRo.Tools.Safe;

#endregion

namespace MeldaRo.ProjectConfiguration
{
    public static class ProjectExtensionMethods
    {
        #region Constants

        /// <summary>
        /// A single lookup table is shared by all calls; it is indexed by class name to get a type
        /// and by type to get a class name.
        /// </summary>
        private static readonly ElementIdentifiers ElementIdentifiers = new ElementIdentifiers();

        #endregion

        #region Public Methods

        public static void AddPropertyChangedHandler(this INotifyPropertyChanged that, string propertyName, Action action)
        {
            // The handler fires only for the named property, and nothing here ever removes it from
            // the source's event.
            that.PropertyChanged +=
                (sender, args) =>
                {
                    if (args.PropertyName == propertyName)
                    {
                        action.Invoke();
                    }
                };
            // It also runs once right away, so the caller acts on the current state without
            // waiting for a change.
            action.Invoke();
        }

        public static IConfigurationItem CreateConfigurationItemFromXml(this XElement xelement)
        {
            IRepositoryItem repositoryObject = null;
            IConfigurationItem item = null;

            // In the factory path, Properties/@Factory names a repository item, which
            // ConvertIfNeeded may replace before that item creates the instance.
            XElement properties = xelement.Element("Properties");
            if (properties != null)
            {
                XAttribute factoryNameAttr = properties.Attribute("Factory");
                if (factoryNameAttr != null)
                {
                    string factoryName = factoryNameAttr.Value;
                    if (!string.IsNullOrEmpty(factoryName))
                    {
                        bool found;
                        repositoryObject = Locator.GetService<IRepository>().GetItem(factoryName, out found);
                        if (found)
                        {
                            repositoryObject = ConvertIfNeeded(repositoryObject, xelement);
                        }
                    }
                }
            }

            if (repositoryObject != null)
            {
                // If the repository item's instance is not an IConfigurationItem, item stays null
                // and the method ends in the exception below.
                item = repositoryObject.NewInstance(false) as IConfigurationItem;
            }
            else
            {
                // In the fallback path, a missing Class attribute throws a NullReferenceException
                // here, before the exception at the end is reached.
                string className = xelement.Attribute("Class").Value;

                Type t = ElementIdentifiers[className];
                if (t != null)
                {
                    item = Activator.CreateInstance(t) as IConfigurationItem;
                }
            }

            if (item != null)
            {
                // The element is handed to the new item so that it restores its own properties
                // from it.
                item.GuiConfiguration = xelement;
                return item;
            }
            throw new MeldaRoException("Failed to create configuration item from xml element: {0}", xelement);
        }

        private static IRepositoryItem ConvertIfNeeded(IRepositoryItem originalItem, XElement element)
        {
            // A special case: Change uCOP2 types or gateways to B versions if existing, no matter what A version is selected
            if (originalItem.Name.Contains("COP2"))
            {
                string version = Locator.GetService<IRepository>().GetModuleVersionFromItem(originalItem);
                if (!string.IsNullOrEmpty(version) && version.Equals("B"))
                {
                    return originalItem;
                }

                // No gateways in B
                XElement properties = element.Element("Properties");
                if (properties != null)
                {
                    XAttribute gateway = properties.Attribute("Gateway");
                    if (gateway != null && gateway.Value.Equals("Deactivated"))
                    {
                        // With the gateway deactivated, the item looked up under an id 1000 lower
                        // is used instead; for example, id 1234 becomes the key "234".
                        return Locator.GetService<IRepository>().GetItem((originalItem.Id - 1000).ToString());
                    }
                }
            }
            return originalItem;
        }

        public static IEnumerable<ITreeViewItem> GetAllChildren(this IEnumerable<ITreeViewItem> collection)
        {
            var result = new List<ITreeViewItem>();
            // This is a pre-order, depth-first walk: each item is followed by all of its
            // descendants, so A with children B and C, where B has child D, yields A, B, D, C. The
            // list is built eagerly through recursion.
            foreach (ITreeViewItem treeViewItem in collection)
            {
                result.Add(treeViewItem);
                result.AddRange(treeViewItem.Children.GetAllChildren());
            }
            return result;
        }

        public static string GetUniqueName(this IEnumerable<ITreeViewItem> source, string name)
        {
            string baseName = name;
            // A trailing suffix is cut at the first " [", so "Pump [3]" becomes "Pump" and
            // numbering starts again from the base name.
            if (baseName.EndsWith("]"))
            {
                int i = baseName.IndexOf(" [", StringComparison.Ordinal);
                if (-1 != i)
                {
                    baseName = baseName.Substring(0, i);
                }
            }
            
            var items = source.Where(item => item != null).ToList();

            string uniqueName = baseName;
            var identifier = 0;
            // The first pass only moves identifier from 0 to 1 and keeps the name. With "Pump" and
            // "Pump [1]" taken, the loop checks "Pump" twice, then "Pump [1]", and returns "Pump
            // [2]"; names are compared case-sensitively.
            while (items.FirstOrDefault(cfb => cfb.Name == uniqueName) != null)
            {
                if (identifier != 0)
                {
                    uniqueName = string.Format("{0} [{1}]", baseName, identifier);
                }
                identifier++;
            }
            return uniqueName;
        }

        #endregion

        #region Private Methods

        internal static void SetClassAttribute(this IConfigurationItem configItem, XElement xelement)
        {
            // This writes the class name registered for the item's runtime type, which is the
            // reverse of the lookup CreateConfigurationItemFromXml performs on this attribute.
            xelement.Add(new XAttribute("Class", ElementIdentifiers[configItem.GetType()]));
        }

        #endregion
    }
}
