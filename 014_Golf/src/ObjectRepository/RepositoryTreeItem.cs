using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;

using MeldaRo.Localization;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.Tools;
using MeldaRo.Tools.Safe;

namespace MeldaRo.ObjectRepository
{
    /// <summary>
    /// Base of the nodes, items and item containers of the repository tree, read from an element of the repository xml:
    /// <c>ElementType</c> (resource key of the header, without the "Repository" prefix), <c>TreeIcon</c>, <c>HelpResourceName</c>,
    /// <c>CpuIds</c> (ids of the CPU items that support the element; all when absent) and the comma separated
    /// <c>NeededCapabilities</c>, <c>SupportedCapabilities</c> and <c>ExclusiveCapabilities</c>.
    /// </summary>
    public abstract class RepositoryTreeItem : IObjectRepositoryItem
    {
        private readonly List<int> myCpuIds;
        private int myId;
        private bool myIsSelectable = true;
        private bool myIsSelected;
        private bool myIsVisible = true;

        protected RepositoryTreeItem([NotNull] XElement element)
        {
            ElementType = (string)element.Attribute("ElementType") ?? string.Empty;
            Header = LocalizationManager.Service.GetString(ElementType) ?? ElementType;
            TreeIcon = (string)element.Attribute("TreeIcon") ?? string.Empty;
            HelpResourceName = (string)element.Attribute("HelpResourceName") ?? string.Empty;
            TreeIndex = element.ElementsBeforeSelf().Count();
            myCpuIds = ReadList(element, "CpuIds").Select(int.Parse).ToList();
            NeededCapabilities = ReadList(element, "NeededCapabilities");
            SupportedCapabilities = ReadList(element, "SupportedCapabilities");
            ExclusiveCapabilities = ReadList(element, "ExclusiveCapabilities");
            Children = new ObservableCollectionEx<ITreeViewItem>();
            IsVisibleForViews = Enum.GetValues(typeof(ViewType)).Cast<ViewType>().Select(view => true).ToList();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Addendum { get; protected set; } = string.Empty;

        public ICollectionChanged<ITreeViewItem> Children { get; }

        public string ElementType { get; }

        public List<string> ExclusiveCapabilities { get; }

        public bool HasUserDocumentation => false;

        public string Header { get; }

        public string HelpResourceName { get; set; }

        public int Id
        {
            get { return myId; }
            set
            {
                myId = value;
                IdRegistry.RegisterId(this, value);
            }
        }

        /// <summary>Gets whether the element may be added to the project now (see <see cref="IsConfigurationItemAllowed"/>).</summary>
        public bool IsSelectable
        {
            get { return myIsSelectable; }
            protected set
            {
                if (myIsSelectable != value)
                {
                    myIsSelectable = value;
                    OnPropertyChanged(nameof(IsSelectable));
                }
            }
        }

        public bool IsSelected
        {
            get { return myIsSelected; }
            set
            {
                if (myIsSelected != value)
                {
                    myIsSelected = value;
                    OnPropertyChanged(nameof(IsSelected));
                }
            }
        }

        public bool IsTagNameEditable => false;

        public bool IsTreeIconChangeable => false;

        public bool IsVisible
        {
            get { return myIsVisible; }
            set
            {
                if (myIsVisible != value)
                {
                    myIsVisible = value;
                    OnPropertyChanged(nameof(IsVisible));
                }
            }
        }

        public IList<bool> IsVisibleForViews { get; }

        public string Name => Header;

        public List<string> NeededCapabilities { get; }

        public List<string> SupportedCapabilities { get; }

        public string TagName { get; set; } = string.Empty;

        public string TreeIcon { get; set; }

        public int TreeIndex { get; }

        public void DeSelectAsCurrentConfigurationItem()
        {
            IsSelected = false;
        }

        public IEnumerable<ITreeViewItem> GetChildren()
        {
            return Children;
        }

        public bool IsCpuIdSupported(int id)
        {
            return !myCpuIds.Any() || myCpuIds.Contains(id);
        }

        /// <summary>Passes the permission for items of the given type down to the children.</summary>
        public virtual void IsConfigurationItemAllowed(Type type, bool value)
        {
            foreach (IObjectRepositoryItem child in Children.OfType<IObjectRepositoryItem>())
            {
                child.IsConfigurationItemAllowed(type, value);
            }
        }

        public void SelectAsCurrentConfigurationItem()
        {
            IsSelected = true;
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private static List<string> ReadList(XElement element, string attributeName)
        {
            return ((string)element.Attribute(attributeName) ?? string.Empty)
                .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(value => value.Trim()).ToList();
        }
    }
}
