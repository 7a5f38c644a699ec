/*
 * Extends the configuration item with a target configuration object of type T, created with its
 * parameterless constructor. TargetConfiguration writes that object to XML stamped with the item's
 * Id, and reads it back from XML. When GuiConfiguration is loaded, the base properties are read
 * first. The Id attribute of the Properties element is then used to pick a matching target element
 * out of Station.TargetXElements.
 */
using System.Xml.Linq;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.Serialization;
namespace MeldaRo.ProjectConfiguration
{
    /// <summary>
    /// Basisklasse für alle IConfigurationItemTargets.
    /// Hält die Targetkonfiguration vom Typ T
    /// </summary>
    public abstract class ConfigurationItemTargetBase<T> : ConfigurationItemBase, IConfigurationItemTarget
        where T : new()
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initialisiert ein neues Element und legt den Konfigurationstyp an.
        /// </summary>
        protected ConfigurationItemTargetBase()
        {
            TargetConfig = new T();
        }

        #endregion Constructors and Destructors

        #region Public Properties

        public override XElement GuiConfiguration
        {
            get
            {
                return base.GuiConfiguration;
            }

            set
            {
                base.GuiConfiguration = value;

                var xProperties = value.Element("Properties");
                if (xProperties != null)
                {
                    // This is the same Id that the TargetConfiguration getter stamps on its
                    // element. For example, Properties Id="7" loads Station.TargetXElements[7].
                    // When no entry exists, TargetConfig keeps the defaults from new T().
                    var id = System.Convert.ToInt32(xProperties.Attribute("Id").Value);
                    if (Station.TargetXElements.ContainsKey(id))
                    {
                        TargetConfiguration = Station.TargetXElements[id];
                    }
                }
            }
        }

        public override bool HasUserDocumentation
        {
            get
            {
                return true;
            }
        }

        public virtual XElement TargetConfiguration
        {
            get
            {
                var xElement = TargetConfig.XmlSerialize();
                // Writing the Id lets the loader pair this element with its item again.
                xElement.SetAttributeValue("Id", Id);
                return xElement;
            }

            set
            {
                TargetConfig.XmlDeserialize(value);
            }
        }

        public abstract Station Station { get; }

        protected T TargetConfig { get; private set; }

        #endregion Public Properties

        #region Public Methods and Operators

        public override string ToString()
        {
            // Returns the string serialization of the target configuration, not of the item
            // itself.
            return SerializationHelper.StringSerialize(TargetConfig);
        }

        #endregion Public Methods and Operators
    }
}
