/*
 * Base class for the nodes of the configuration tree. On the first construction of each concrete
 * type, the constructor looks up the view type named by UserControlViewAttribute and caches its
 * parameterless constructor in a static map. Control later uses that cached constructor to build
 * the view lazily, with the item as its DataContext. ElementType, TagName and IsTagNameEditable
 * all recompute Name and SystemName through UpdateName, which reads Header and TagName.
 * GuiConfiguration turns the item to and from an XElement holding a Properties child and an
 * optional UserDocumentation child, and Id is kept in step with IdRegistry.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Xml.Linq;
using NLog;
using MeldaRo.Gui.Interfaces;
using MeldaRo.ObjectRepository;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.Serialization;
using MeldaRo.Tools;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration
{
    /// <summary>
    /// Basisklasse für alle IConfigurationItems.
    /// Enthält eine sortierte Liste der Kind-Elemente.
    /// Stellt die Propertys für das PropertyPanel bereit.
    /// </summary>
    public class ConfigurationItemBase : UndoManagerPropertyCollection, IConfigurationItem
    {
        #region Static Fields

        /// <summary>
        /// Keyed by the concrete runtime type and shared by all instances. The value is null when
        /// the type has no UserControlViewAttribute or its view type is not a UIElement.
        /// </summary>
        private static readonly Dictionary<Type, ConstructorInfo> ConstructorInfos = new Dictionary<Type, ConstructorInfo>();
        private static readonly Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        #endregion Static Fields

        #region Fields

        private BaseType myBaseType;
        private int myId;
        private bool myIsSelected;
        private string mySystemName;
        private int myTreeIndex;
        private FrameworkElement myUiElement;
        private string myUserDocumentation;

        #endregion Fields

        #region Constructors and Destructors

        /// <summary>
        /// Initialisiert ein neues Element
        /// </summary>
        protected ConfigurationItemBase()
        {
            // Holds the child tree items, which GetChildren hands out unchanged.
            Children = new ObservableSortedUniqueList<ITreeViewItem>();
            HelpResourceName = string.Empty;
            NeededCapabilities = new List<string>();

            // constructor für UI-Element ermitteln.
            Type type = GetType();
            // Only the first instance of each type resolves the view constructor. If the exception
            // below is thrown, the type is never added, so the next instance of that type tries
            // again.
            if (!ConstructorInfos.ContainsKey(type))
            {
                ConstructorInfo ci = null;
                var ucvAttr = Util.TryGetCustomAttribute<UserControlViewAttribute>(this);
                if (ucvAttr != null)
                {
                    Type uctType = ucvAttr.Type;
                    // A missing view type, or one that does not derive from UIElement, leaves ci
                    // null. Reading Control on such an item then raises an internal error.
                    if (null != uctType && uctType.IsSubclassOf(typeof(UIElement)))
                    {
                        // An empty type array selects the public parameterless constructor, and
                        // Control invokes it with no arguments.
                        ci = uctType.GetConstructor(new Type[0]);

                        if (ci == null)
                        {
                            throw new MeldaRoException("No constructor for type {0}/{1}", GetType().Name, uctType.Name);
                        }
                    }
                }
                else
                {
                    Logger.Debug("{0} has no user control", type.Name);
                }

                // A null entry is stored as well, so the lookup is not repeated and Control can
                // always index the map for this type.
                ConstructorInfos.Add(type, ci);
            }

            // Is visible for views
            IsVisibleForViews = new bool[Enum.GetValues(typeof(ViewType)).Length];
            for (int i = 0; i < IsVisibleForViews.Count; i++)
            {
                IsVisibleForViews[i] = true;
            }

            OnPropertyChangedNotDirty("IsVisibleForViews");

            // Assigning through the Id setter registers this instance with IdRegistry under the
            // new id.
            Id = IdRegistry.GetNextId();
            IsShownAsUnsafe = false;
        }

        #endregion Constructors and Destructors

        #region Public Properties

        public string BaseHeader { get; private set; }

        public BaseType BaseType
        {
            get { return myBaseType; }
            protected set
            {
                myBaseType = value;
                // BaseHeader can only change through this setter, so it always matches the
                // resource for the current BaseType.
                BaseHeader = value.GetRessource();
            }
        }

        public ICollectionChanged<ITreeViewItem> Children { get; private set; }

        public FrameworkElement Control
        {
            get
            {
                // The view is created once per instance and reused after that. ConstructorInfos
                // always has an entry for this type, because the constructor adds one.
                if (myUiElement == null)
                {
                    Type type = GetType();
                    if (ConstructorInfos[type] != null)
                    {
                        myUiElement = (FrameworkElement)ConstructorInfos[type].Invoke(null);
                        // Binding the view to this item lets it display and edit the item's
                        // properties.
                        myUiElement.DataContext = this;
                    }
                    else
                    {
                        MeldaRo.Tools.MeldaRoError.Throw(Tools.ErrorTypes.InternalError);
                    }
                }

                return myUiElement;
            }
        }

        private string myElementType = string.Empty;

        [SerializationType]
        public string ElementType
        {
            get { return myElementType; }
            set
            {
                myElementType = value;
                // The localized name of the element type becomes the Header. Name and SystemName
                // are then recomputed before ElementType itself is announced.
                Header = GetElementTypeName(value);
                UpdateName();
                OnPropertyChanged("ElementType");
            }
        }

        public static string GetElementTypeName(string elementType)
        {
            // Tries the default localization service first, then the "ObjectRepository" service.
            // The result can still be null if neither service knows the key.
            var result = Localization.LocalizationManager.Service.GetString(elementType);
            if (result == null)
            {
                result = Localization.LocalizationManager.GetService("ObjectRepository").GetString(elementType);
            }

            return result;
        }

        public virtual XElement GuiConfiguration
        {
            get
            {
                // The XML tag name comes from the ConfigurationTagAttribute on the concrete type,
                // so every serialized subclass needs that attribute.
                var customAttribute = Util.GetCustomAttribute<ConfigurationTagAttribute>(this);
                var xElement = new XElement(customAttribute.XmlTagname);

                this.SetClassAttribute(xElement);

                // The setter reads back this same "Properties" child through PropertySetter.
                xElement.Add(PropertyGetter.GetXmlConfig(this, "Properties"));

                if (!string.IsNullOrEmpty(UserDocumentation))
                {
                    // Stored as CDATA so markup characters in the documentation text are kept
                    // verbatim.
                    var docuElement = new XElement("UserDocumentation", new XCData(UserDocumentation));
                    xElement.Add(docuElement);
                }

                return xElement;
            }
            set
            {
                // The second argument is true only when this item is an ICpuModule.
                new PropertySetter(GetType(), value.Element("Properties")).SetProperties(this, this is ICpuModule);

                var docuElement = value.Element("UserDocumentation");
                // When the element has no UserDocumentation child, the current documentation is
                // left unchanged.
                if (docuElement != null)
                {
                    UserDocumentation = docuElement.Value;
                }
            }
        }

        public virtual bool HasUserDocumentation
        {
            get
            {
                // Target items override this to return true.
                return false;
            }
        }

        private string myName = string.Empty;

        [DisplayCategory(DisplayCategoryAttribute.Categories.GeneralData)]
        [DisplayType(DisplayTypes.Text, 0)]
        public virtual string Header
        {
            get
            {
                // The Header value is stored in Addendum, which has no public setter of its own.
                return Addendum;
            }
            set
            {
                Addendum = value;
                OnPropertyChanged("Header");
            }
        }

        public string Addendum { get; private set; } = string.Empty;

        public string HelpResourceName { get; set; }

        [SerializationType]
        public int Id
        {
            get { return myId; }
            set
            {
                // Assigning the current value returns early and does not touch the registry.
                if (myId == value)
                {
                    return;
                }

                // The instance is always registered under the new value. myId changes only when
                // that value is not an id reference, so for a reference the item keeps its old id.
                IdRegistry.RegisterId(this, value);

                if (!IdRegistry.IsIdReference(value))
                {
                    myId = value;
                }
            }
        }

        public bool IsSelected
        {
            get
            {
                return myIsSelected;
            }
            set
            {
                // Unchanged values return without raising a notification. IsTagNameEditable,
                // IsVisible, Name, SystemName and TreeIndex follow the same pattern.
                if (value.Equals(myIsSelected))
                {
                    return;
                }

                myIsSelected = value;
                OnPropertyChangedNotDirty("IsSelected");
            }
        }

        public bool IsShownAsUnsafe { get; set; }

        private bool myIsTagNameEditable = true;

        public bool IsTagNameEditable
        {
            get
            {
                return myIsTagNameEditable;
            }

            internal set
            {
                if (value.Equals(myIsTagNameEditable))
                {
                    return;
                }

                myIsTagNameEditable = value;
                // Name and SystemName are recomputed before the editability change is announced.
                UpdateName();
                OnPropertyChangedNotDirty("IsTagNameEditable");
            }
        }

        public bool IsTreeIconChangeable { get; set; }

        private bool myIsVisible = true;

        public bool IsVisible
        {
            get
            {
                return myIsVisible;
            }
            set
            {
                if (value.Equals(myIsVisible))
                {
                    return;
                }

                myIsVisible = value;
                OnPropertyChangedNotDirty("IsVisible");
            }
        }

        public IList<bool> IsVisibleForViews { get; private set; }

        [DisplayCategory(DisplayCategoryAttribute.Categories.GeneralData)]
        [DisplayType(DisplayTypes.Text, 2)]
        public string Name
        {
            get { return myName; }
            set
            {
                if (myName == value)
                {
                    return;
                }

                myName = value;
                OnPropertyChangedNotDirty("Name");
            }
        }

        public string SystemName
        {
            get { return mySystemName; }
            set
            {
                if (mySystemName == value)
                {
                    return;
                }

                mySystemName = value;
                OnPropertyChangedNotDirty("SystemName");
            }
        }

        private string myTagName = string.Empty;

        [SerializationType]
        public string TagName
        {
            get { return myTagName; }
            set
            {
                // The old and new values go to the undo manager together with the lambda. The
                // lambda stores the tag, recomputes Name and SystemName, then raises the
                // notification.
                this.AddToUndoManager("TagName", myTagName, value, () =>
                {
                    myTagName = value;
                    UpdateName();
                    OnPropertyChanged("TagName");
                });
            }
        }

        private string myTreeIcon = string.Empty;

        [SerializationType]
        public string TreeIcon
        {
            get { return myTreeIcon; }
            set
            {
                // Handled through the undo manager in the same way as TagName, but without
                // recomputing any names.
                this.AddToUndoManager("TreeIcon", myTreeIcon, value, () =>
                {
                    myTreeIcon = value;
                    OnPropertyChanged("TreeIcon");
                });
            }
        }

        public virtual int TreeIndex
        {
            get { return myTreeIndex; }
            internal set
            {
                if (value == myTreeIndex)
                {
                    return;
                }

                myTreeIndex = value;
                OnPropertyChangedNotDirty("TreeIndex");
            }
        }

        public string UserDocumentation
        {
            get { return myUserDocumentation; }
            // Unlike the other setters, this one has no equality check, so assigning the same text
            // still raises a notification.
            set
            {
                myUserDocumentation = value;
                OnPropertyChanged("UserDocumentation");
            }
        }

        #endregion Public Properties

        #region Public Methods and Operators

        public virtual void DeSelectAsCurrentConfigurationItem()
        {
            IsSelected = false;
        }

        public IEnumerable<ITreeViewItem> GetChildren()
        {
            return Children;
        }

        public virtual bool IsCpuIdSupported(int id)
        {
            return true;
        }

        /// <summary>
        /// The "as" cast returns null when this item does not implement ICreatedRepositoryItem. The
        /// createChildElements flag is not used here.
        /// </summary>
        public virtual ICreatedRepositoryItem NewInstance(bool createChildElements = true)
        {
            return this as ICreatedRepositoryItem;
        }

        public virtual void SelectAsCurrentConfigurationItem()
        {
            IsSelected = true;
        }

        public virtual void UpdateName()
        {
            // Name is computed before SystemName, and each setter raises its own notification only
            // if its value changed.
            Name = GetName();
            SystemName = GetSystemName();
        }

        #endregion Public Methods and Operators

        #region Methods

        internal virtual string GetName()
        {
            // A non-empty TagName takes precedence over Header. For example, TagName "" with
            // Header "Input" gives "Input", while TagName "Pump1" gives "Pump1".
            if (!string.IsNullOrEmpty(TagName))
            {
                return TagName;
            }

            return Header;
        }

        internal virtual string GetSystemName()
        {
            // SystemName ignores TagName and always follows Header.
            return Header;
        }

        #endregion Methods

        #region Implemented Interfaces

        #region IConfigurationItem

        /// <summary>
        /// Fixed values for the interface members: no property collection, LegacyId -1, no CPU, and
        /// no supported items or capabilities.
        /// </summary>
        public Dictionary<string, string> PropertiesCollection
        {
            get { return null; }
        }

        #endregion IConfigurationItem

        #region IModuleConfigurationItem

        public int LegacyId
        {
            get { return -1; }
        }

        #endregion IModuleConfigurationItem

        #region ICpuId

        public bool IsCPU
        {
            get
            {
                return false;
            }
        }

        public bool IsItemSupported(IRepositoryItem item)
        {
            return false;
        }

        #endregion ICpuId

        #region ICapabilities

        public bool AreCapabilitiesSupported(List<string> capabilities)
        {
            return false;
        }

        public List<string> NeededCapabilities { get; set; }

        public List<string> SupportedCapabilities
        {
            get
            {
                return null;
            }
        }

        public List<string> ExclusiveCapabilities
        {
            get
            {
                return null;
            }
        }

        #endregion ICapabilities

        #endregion Implemented Interfaces
    }
}
