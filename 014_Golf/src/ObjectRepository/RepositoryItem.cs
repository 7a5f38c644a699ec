/*
 * Builds one repository entry from an XML element and acts as the factory for configuration
 * objects of the class that entry names. The constructor reads the ids, the localized addendum,
 * any child Item elements, the configuration class, the raw properties and the CPU flag. It throws
 * when the class cannot be found or does not implement IConfigurationItem. NewInstance creates an
 * object of that class and links it back to this entry, and SetRepositoryProperties is the later
 * step that copies the help resource name and the XML property values onto it. Selectability is
 * recomputed from flags reported per configuration type.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using NLog;

using MeldaRo.Localization;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.Tools.Safe;


#pragma warning disable 649,169

namespace MeldaRo.ObjectRepository
{
    public sealed class RepositoryItem : RepositoryTreeItem, IRepositoryItem
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Set only when the element has child Item elements; otherwise null, and NewInstance
        /// passes null instead of child objects.
        /// </summary>
        private readonly RepositoryItemCollectionFactory myArgsFactory;
        /// <summary>
        /// Null when the element has no Properties child; SetRepositoryProperties then only copies
        /// the help resource name.
        /// </summary>
        private readonly PropertySetter myPropertySetter;

        public Dictionary<string, string> PropertiesCollection
        {
            get; private set;
        }

        [NotNull]
        public System.Type ConfigurationType
        {
            get;
            private set;
        }

        /// <summary>
        /// -1 means no LegacyId attribute was read, because the constructor calls the setter only
        /// when the attribute exists.
        /// </summary>
        private int myLegacyId = -1;
        public int LegacyId
        {
            get
            {
                return myLegacyId;
            }
            set
            {
                myLegacyId = value;
                // Every assignment registers this entry with IdRegistry under the new value.
                IdRegistry.RegisterStaticId(this, LegacyId);
            }
        }

        public bool IsCPU
        {
            get;
            set;
        }

        /// <summary>
        /// Last value reported per configuration type; IsSelectable is derived from all of them
        /// together.
        /// </summary>
        private readonly Dictionary<System.Type, bool> myIsConfigurationItemAllowed = new Dictionary<System.Type, bool>();

        public RepositoryItem([NotNull] System.Xml.Linq.XElement element)
            : base(element)
        {
            // Id is required: if the attribute is missing, Attribute returns null and reading
            // Value throws.
            Id = System.Convert.ToInt32(element.Attribute("Id").Value);
            var legacyIdAttribute = element.Attribute("LegacyId");
            if(null != legacyIdAttribute)
            {
                LegacyId = System.Convert.ToInt32(legacyIdAttribute.Value);
            }

            var addendumAttribute = element.Attribute("Addendum");
            if(null != addendumAttribute)
            {
                Addendum = LocalizationManager.Service.GetString(addendumAttribute.Value);
            }
            else
            {
                Addendum = string.Empty;
            }

            var argsElements = element.Elements("Item").ToList();
            if (argsElements.Any())
            {
                myArgsFactory = new RepositoryItemCollectionFactory(this, argsElements);
            }

            // Builds an assembly-qualified name: for Namespace X and Class Y it names class X.Y
            // under the fixed ProjectConfiguration namespace prefix in the ProjectConfiguration
            // assembly. Type.GetType returns null when that cannot be resolved, which leads to the
            // throw below.
            string typeString = string.Format("MeldaRo.ProjectConfiguration.{0}.{1}, ProjectConfiguration", element.Attribute("Namespace").Value, element.Attribute("Class").Value);
            System.Type type = System.Type.GetType(typeString);
            if (type != null)
            {
                if (null != type.GetInterface(typeof(IConfigurationItem).ToString()))
                {
                    ConfigurationType = type;
                }
                else
                {
                    throw new MeldaRoException("Class {0} does not implement IConfigurationItem", typeString);
                }
            }
            else
            {
                throw new MeldaRoException("Could not find type: {0}", typeString);
            }

            PropertiesCollection = new Dictionary<string, string>();
            var propertiesElement = element.Element("Properties");
            if (propertiesElement != null)
            {
                myPropertySetter = new PropertySetter(ConfigurationType, propertiesElement);
                foreach (var xAttribute in propertiesElement.Attributes())
                {
                    // Keys are full attribute-name strings, while PropertySetter matches on local
                    // names. Both source elements share one dictionary, so an attribute name
                    // repeated in Properties and AdditionalHardwareData makes Add throw.
                    PropertiesCollection.Add(xAttribute.Name.ToString(), xAttribute.Value.ToString());
                }
            }

            var hardwareDataElement = element.Element("AdditionalHardwareData");
            if (hardwareDataElement != null)
            {
                foreach (var xAttribute in hardwareDataElement.Attributes())
                {
                    PropertiesCollection.Add(xAttribute.Name.ToString(), xAttribute.Value.ToString());
                }
            }

            XAttribute isCpuAttribute = element.Attribute("IsCpu");
            if (isCpuAttribute != null)
            {
                // bool.Parse accepts only true or false, in any letter case, and throws on any
                // other text.
                IsCPU = bool.Parse(isCpuAttribute.Value);

                if (IsCPU)
                {
                    IsCPU = true;
                    // Only entries whose IsCpu is true are added to the repository's CPU types,
                    // paired with their Id.
                    Repository.CpuTypes.Add(this, Id);
                }
            }

            Logger.Info("Created Node: {0} ", Name);
        }

        public override void IsConfigurationItemAllowed(System.Type type, bool value)
        {
            base.IsConfigurationItemAllowed(type, value);
            // Records a value only for a type this entry's class implements or is. Example: if A
            // is reported false and B true, IsSelectable stays false until A is reported true
            // again.
            if (null != ConfigurationType.GetInterface(type.FullName) || ConfigurationType == type)
            {
                myIsConfigurationItemAllowed[type] = value;
                IsSelectable = myIsConfigurationItemAllowed.Values.All(allowed => allowed);
            }
        }

        [NotNull]
        public ICreatedRepositoryItem NewInstance(bool createChildElements = true)
        {
            // Child objects come from the args factory only when there are child Item elements and
            // createChildElements is true.
            var item = (ICreatedConfigurationItem)System.Activator.CreateInstance(ConfigurationType, myArgsFactory != null && createChildElements ? myArgsFactory.CreateInstance() : null);
            item.ElementType = ElementType;
            // An icon the new object set for itself is kept; the entry's icon fills only an empty
            // one.
            if (string.IsNullOrEmpty(item.TreeIcon))
            {
                item.TreeIcon = TreeIcon;
            }
            item.Factory = this;
            return item;
        }

        public void SetRepositoryProperties([NotNull] ICreatedRepositoryItem item)
        {
            item.HelpResourceName = HelpResourceName;
            if (myPropertySetter != null)
            {
                // Passing false lets a TreeIcon attribute overwrite the icon set in NewInstance,
                // while PropertySetter keeps the ElementType that NewInstance assigned if it is a
                // non-empty string.
                myPropertySetter.SetProperties(item, false);
            }
        }

        public bool IsItemSupported(IRepositoryItem item)
        {
            return AreCapabilitiesSupported(item.NeededCapabilities);
        }

        public bool AreCapabilitiesSupported(List<string> capabilities)
        {
            // A null or empty list counts as supported; any capability absent from
            // SupportedCapabilities makes the result false.
            if(capabilities != null)
            {
                foreach(string capability in capabilities)
                {
                    if(!SupportedCapabilities.Contains(capability))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
