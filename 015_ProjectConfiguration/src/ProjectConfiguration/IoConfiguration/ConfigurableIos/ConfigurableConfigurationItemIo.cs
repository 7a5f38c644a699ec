/*
 * Defines a library-side factory for a user-defined IO type that groups child factories in
 * HardwarePortProviders. NewInstance builds a ConfigurationItemIoContainer and fills it with one
 * item created by each child. The GuiConfiguration getter appends each child's XML under a
 * HardwarePortProviders element, and the setter rebuilds the list from that element, so children
 * round-trip through the configuration XML. Setting IsEditable or Library pushes the value down to
 * every child. The child list is displayed only while the factory is not editable.
 */
using System.Linq;
using System.Xml.Linq;

using MeldaRo.Global.Contracts;
using MeldaRo.Gui.Interfaces;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.Tools;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.IoConfiguration.ConfigurableIos {
    [ConfigurationTag("CustomIOTypes")]
    public class ConfigurableConfigurationItemIo : ConfigurableConfigurationItem, ICurrentConfigurationItemProvider {
        #region Fieldvariablen

        /// <summary>
        /// This backs CurrentConfigurationItem, required by ICurrentConfigurationItemProvider.
        /// </summary>
        private ITreeViewItem myCurrentConfigurationItem;

        #endregion

        #region Konstruktor

        /// <summary>
        /// The icon and element type are fixed. The child list is created empty here and is never
        /// replaced, since its setter is private.
        /// </summary>
        public ConfigurableConfigurationItemIo() {
            TreeIcon = "TreeUserDefinedColored";
            ElementType = "CustomIoType";
            IsTagNameEditable = false;
            TagNames = new LanguageTagNames(this);
            HardwarePortProviders = new ObservableCollectionEx<IItemFactory>();
        }

        #endregion

        #region Properties

        public ITreeViewItem CurrentConfigurationItem {
            get {
                return myCurrentConfigurationItem;
            }
            set {
                // object.Equals also treats two nulls as equal, so assigning null twice raises no
                // notification.
                if (Equals(value, myCurrentConfigurationItem)) {
                    return;
                }
                myCurrentConfigurationItem = value;
                OnPropertyChangedNotDirty("CurrentConfigurationItem");
            }
        }

        /// <summary>
        /// Gibt die Liste aller anzuzeigenden IoItemConfigurations (ohne Prj) an
        /// </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.Children, 0)]
        [DisplayType(DisplayTypes.ComboboxToList, 1, ResourceName = "Children", VisibleBinding = "ShowHardwarePortProviders")]
        public ICollectionChanged<IItemFactory> HardwarePortProviders {
            get;
            private set;
        }

        public override XElement GuiConfiguration {
            get {
                // Starts from the base XML and adds one element per child in list order. With no
                // children, an empty HardwarePortProviders element is still added.
                XElement result = base.GuiConfiguration;

                var xeDataProviders = new XElement("HardwarePortProviders");
                foreach (IItemFactory dataProvider in HardwarePortProviders) {
                    xeDataProviders.Add(dataProvider.GuiConfiguration);
                }

                result.Add(xeDataProviders);
                return result;
            }
            set {
                // The base state is restored first, then the children.
                base.GuiConfiguration = value;

                // Clearing first keeps a second application of the same XML from duplicating
                // children.
                HardwarePortProviders.Clear();

                XElement xeDataProviders = value.Element("HardwarePortProviders");
                if (xeDataProviders != null) {
                    foreach (XElement xeDataProvider in xeDataProviders.Elements()) {
                        // Each child element is rebuilt through CreateConfigurationItemFromXml and
                        // cast to IItemFactory, so an element that yields anything else throws.
                        HardwarePortProviders.Add((IItemFactory) xeDataProvider.CreateConfigurationItemFromXml());
                    }
                }
            }
        }

        public override bool IsEditable {
            get {
                return base.IsEditable;
            }
            set {
                base.IsEditable = value;
                // The foreach casts each child to ConfigurableConfigurationItem, so a child of
                // another type throws here.
                foreach (ConfigurableConfigurationItem hardwarePortProvider in HardwarePortProviders) {
                    hardwarePortProvider.IsEditable = value;
                }
                // ShowHardwarePortProviders is derived from IsEditable, so its bound visibility is
                // announced here.
                OnPropertyChangedNotDirty("ShowHardwarePortProviders");
            }
        }

        public override IItemFactoryLibrary Library {
            get {
                return base.Library;
            }
            set {
                base.Library = value;
                foreach (IItemFactory hardwarePortProvider in HardwarePortProviders) {
                    // Children receive the library just set, which their own NewInstance checks
                    // for protected mode.
                    hardwarePortProvider.Library = Library;
                }
            }
        }

        /// <summary>
        /// Gibt zurück, ob die Child-Elemente angezeigt werden
        /// </summary>
        [UsedImplicitly]
        public bool ShowHardwarePortProviders {
            get {
                // This is the inverse of IsEditable: children are listed only while the container
                // isn't editable.
                return !IsEditable;
            }
        }

        /// <summary>
        /// Returns null when the library is protected. The container itself gets an empty
        /// ElementType.
        /// </summary>
        public override ICreatedRepositoryItem NewInstance(bool createChildElements = true) {
            if (Library.LibraryMode == LibraryMode.Protected) {
                return null;
            }

            var result = new ConfigurationItemIoContainer {
                ElementType = string.Empty,
                TreeIcon = TreeIcon,
                Factory = this,
                RepositoryItem = this
            };

            foreach (IItemFactory provider in HardwarePortProviders) {
                // Each child factory creates its own item, which must be a ConfigurationItemIo or
                // the cast throws.
                var item = (ConfigurationItemIo) provider.NewInstance();
                // Each item gets a back-reference to its container before being added to the
                // container's list.
                item.IoContainer = result;
                result.HardwarePortProviders.Add(item);
            }

            return result;
        }

        /// <summary>
        /// Only the header is copied. The children were already set up in NewInstance.
        /// </summary>
        public override void SetRepositoryProperties(ICreatedRepositoryItem item) {
            ((ConfigurationItemIoContainer) item).Header = Name;
        }

        protected internal override bool HasChildren() {
            // True if any child reports children. An empty list returns false.
            return HardwarePortProviders.Cast<ConfigurableConfigurationItem>().Any(item => item.HasChildren());
        }

        #endregion
    }
}
