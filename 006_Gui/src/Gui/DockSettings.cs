using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Input;
using MeldaRo.Gui.NavigationAreaItems;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration;
using MeldaRo.Tools;
using Xceed.Wpf.AvalonDock;
using Xceed.Wpf.AvalonDock.Layout;
using Xceed.Wpf.AvalonDock.Layout.Serialization;

namespace MeldaRo.Gui
{
    /// <summary>
    /// The dock of the main window (<see cref="GuiSettings.Dock"/>): the views of the area navigation and the current
    /// one, the documents each view shows in the document pane, the anchorables (tree views, properties) and their
    /// layout, stored in the user's settings.
    /// </summary>
    public sealed class DockSettings : INotifyPropertyChanged
    {
        private const string PropertiesAnchorableId = "PropertiesAnchorable";

        private ObservableCollection<NavigationAreaItem> myAreaNavigationData;
        private NavigationAreaItem myCurrentView;
        private DockingManager myDockManager;

        internal DockSettings()
        {
            SaveLayoutCommand = new RelayCommand(SaveLayout);
            LoadLayoutCommand = new RelayCommand(LoadLayout);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>The views of the area navigation, made on first use (their views read <see cref="GuiData"/>).</summary>
        public ObservableCollection<NavigationAreaItem> AreaNavigationData
        {
            get
            {
                if (myAreaNavigationData == null)
                {
                    myAreaNavigationData = new ObservableCollection<NavigationAreaItem>
                    {
                        new OverviewNavigationAreaItem(), new HardwareNavigationAreaItem(), new LogicNavigationAreaItem(),
                        new GatewayNavigationAreaItem(), new TagsNavigationAreaItem(), new ReportNavigationAreaItem(),
                        new DiagnoseNavigationAreaItem()
                    };
                    OnProjectChanged(null, GuiData.Instance.Project.CurrentStation);
                }
                return myAreaNavigationData;
            }
        }

        public NavigationAreaItem CurrentView
        {
            get { return myCurrentView; }
            set
            {
                if (value == myCurrentView)
                {
                    return;
                }

                myCurrentView?.OnDeactivation();
                myCurrentView = value;
                if (value != null)
                {
                    GuiData.Instance.Project.CurrenView = value.ViewType;
                    value.OnActivation();
                    ActivateAnchorable(value.LastActiveOrDefaultAnchorableID);
                }
                OnPropertyChanged(nameof(CurrentView));
                OnPropertyChanged(nameof(FocusedViewType));
            }
        }

        public DockingManager DockManager
        {
            get { return myDockManager; }
            set
            {
                myDockManager = value;
                myDockManager.ActiveContentChanged += OnActiveContentChanged;
                myDockManager.DocumentClosed += (sender, args) => OwnerOf(args.Document)?.OnDocumentClosed(args.Document.ContentId);
            }
        }

        /// <summary>The kind of the focused pane: the tree view's, else the view's that owns the active document, else the current view's.</summary>
        public ViewType FocusedViewType
        {
            get
            {
                switch (DockManager?.Layout.ActiveContent?.ContentId)
                {
                    case "HardwareAnchorable":
                        return ViewType.Hardware;
                    case "LogicAnchorable":
                        return ViewType.Logic;
                    case "GatewayAnchorable":
                        return ViewType.Gateway;
                    case "ProjectStructureAnchorable":
                        return ViewType.Documents;
                    case "DocumentsAnchorable":
                        return ViewType.Report;
                    default:
                        return (DockManager?.Layout.ActiveContent is LayoutDocument document ? OwnerOf(document)?.ViewType : null) ?? CurrentView?.ViewType ?? ViewType.Overview;
                }
            }
        }

        /// <summary>Loads the stored layout (parameter ignored): the user's, or the default one after it was chosen.</summary>
        public ICommand LoadLayoutCommand { get; }

        /// <summary>Stores the layout: as the default one with parameter true, else as the user's.</summary>
        public ICommand SaveLayoutCommand { get; }

        /// <summary>Shows the document of a view that shows one: activates it if open, else opens it at the index.</summary>
        public void AddOrActivateSingleTypeDocument(LayoutDocument document, int index)
        {
            LayoutDocument open = FindContent<LayoutDocument>(document.Content?.GetType()).FirstOrDefault();
            if (open == null)
            {
                LayoutDocumentPane pane = DocumentPane;
                pane.InsertChildAt(Math.Min(index, pane.Children.Count), document);
                open = document;
            }
            open.IsActive = true;
        }

        /// <summary>Whether a document of that type and id is open; null without dock.</summary>
        public bool? CheckIfDocumentIsOpen(Type contentType, string contentId)
        {
            return DockManager == null ? (bool?)null : FindDocument(contentType, contentId) != null;
        }

        public void EnsureDocumentIsOpen(LayoutDocument document)
        {
            if (FindDocument(document.Content?.GetType(), document.ContentId) == null)
            {
                DocumentPane.Children.Add(document);
            }
        }

        public void EnsureDocumentIsVisible(Type contentType, string contentId)
        {
            LayoutDocument document = FindDocument(contentType, contentId);
            if (document != null)
            {
                document.IsActive = true;
            }
        }

        /// <summary>Selects a document of the type: the one with the id if open, else the first.</summary>
        public void EnsureDocumentTypeIsVisible(Type contentType, string contentId)
        {
            LayoutDocument document = FindDocument(contentType, contentId) ?? FindContent<LayoutDocument>(contentType).FirstOrDefault();
            if (document != null)
            {
                document.IsActive = true;
            }
        }

        /// <summary>The open documents whose content has the type (any type for null).</summary>
        public IEnumerable<T> FindContent<T>(Type contentType) where T : LayoutContent
        {
            if (DockManager == null)
            {
                return Enumerable.Empty<T>();
            }
            return DockManager.Layout.Descendents().OfType<T>().Where(content => contentType == null || contentType.IsInstanceOfType(content.Content)).ToList();
        }

        public void RemoveDocumentsByType(Type contentType)
        {
            foreach (LayoutDocument document in FindContent<LayoutDocument>(contentType))
            {
                document.Close();
            }
        }

        public void RemoveSingleDocument(Type contentType, string contentId)
        {
            FindDocument(contentType, contentId)?.Close();
        }

        public void RemoveSingleTypeDocument(Type contentType)
        {
            FindContent<LayoutDocument>(contentType).FirstOrDefault()?.Close();
        }

        public void ShowPropertySettings()
        {
            ActivateAnchorable(PropertiesAnchorableId);
        }

        /// <summary>Shows the first view of the area navigation (the overview).</summary>
        public void ShowStartupView()
        {
            CurrentView = AreaNavigationData.First();
        }

        internal void OnProjectChanged(Station goneStation, Station newStation)
        {
            foreach (NavigationAreaItem item in myAreaNavigationData ?? Enumerable.Empty<NavigationAreaItem>())
            {
                if (goneStation != null)
                {
                    item.ProjectInstanceChangedCleanup(goneStation);
                }
                item.ProjectInstanceChangedInitialize(newStation);
            }
            if (goneStation != null)
            {
                // The gone station's pages leave their panes without Close(), whose OnDocumentClosed looks them up in the new station.
                foreach (LogicPageLayoutDocument document in FindContent<LogicPageLayoutDocument>(null))
                {
                    ((LayoutDocumentPane)document.Parent).RemoveChild(document);
                }
            }
            foreach (Station station in new[] { goneStation, newStation }.Where(station => station != null))
            {
                station.Modules.CollectionChanged -= OnStationModulesChanged;
                station.Gateways.CollectionChanged -= OnStationModulesChanged;
            }
            newStation.Modules.CollectionChanged += OnStationModulesChanged;
            newStation.Gateways.CollectionChanged += OnStationModulesChanged;
            UpdateNavigationItems();
            myCurrentView?.OnActivation();
        }

        /// <summary>Reads again which views the user and the connection allow.</summary>
        internal void UpdateNavigationItems()
        {
            foreach (NavigationAreaItem item in myAreaNavigationData ?? Enumerable.Empty<NavigationAreaItem>())
            {
                item.Update();
            }
        }

        private LayoutDocumentPane DocumentPane => DockManager.Layout.Descendents().OfType<LayoutDocumentPane>().First();

        private void ActivateAnchorable(string contentId)
        {
            LayoutAnchorable anchorable = FindContent<LayoutAnchorable>(null).FirstOrDefault(content => content.ContentId == contentId);
            if (anchorable != null)
            {
                anchorable.Show();
                anchorable.IsActive = true;
            }
        }

        private LayoutDocument FindDocument(Type contentType, string contentId)
        {
            return FindContent<LayoutDocument>(contentType).FirstOrDefault(document => document.ContentId == contentId);
        }

        private void LoadLayout(object parameter)
        {
            if (DockManager == null || string.IsNullOrEmpty(UserConfiguration.Instance.DockingLayout))
            {
                return;
            }

            using (var reader = new StringReader(UserConfiguration.Instance.DockingLayout))
            {
                new XmlLayoutSerializer(DockManager).Deserialize(reader);
            }
        }

        private void OnActiveContentChanged(object sender, EventArgs args)
        {
            LayoutDocument document = DockManager.Layout.ActiveContent as LayoutDocument;
            if (document != null)
            {
                OwnerOf(document)?.OnContentChanged(document.ContentId);
            }
            OnPropertyChanged(nameof(FocusedViewType));
        }

        /// <summary>The tags, report and gateway views are allowed once the station has modules (gateways).</summary>
        private void OnStationModulesChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            UpdateNavigationItems();
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private NavigationAreaItem OwnerOf(LayoutContent document)
        {
            return myAreaNavigationData?.FirstOrDefault(item => item.ContentType != null && item.ContentType.IsInstanceOfType(document.Content));
        }

        private void SaveLayout(object asDefault)
        {
            using (var writer = new StringWriter())
            {
                new XmlLayoutSerializer(DockManager).Serialize(writer);
                if (true.Equals(asDefault))
                {
                    UserConfiguration.Instance.DefaultLayout = writer.ToString();
                }
                else
                {
                    UserConfiguration.Instance.DockingLayout = writer.ToString();
                }
            }
        }
    }
}
