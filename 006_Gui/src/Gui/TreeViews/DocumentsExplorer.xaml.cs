/*
 * Lists the current station's logic pages and offers toolbar commands that act on every page
 * flagged with IsSelectedForBatchOperation. The commands can select all visible pages, open the
 * flagged pages, close them or remove them. On every project change, the control detaches from the
 * previous user management object and subscribes to the new one. Whenever the current user
 * changes, the list is enabled and shown only if that user has the ViewLogic right.
 */
#region usings

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using MeldaRo.Gui.Resources;
using MeldaRo.Tools;
using MeldaRo.Tools.Safe;
using ObjectRepository = MeldaRo.ObjectRepository;

using MeldaRo.ProjectConfiguration;

using System.Windows;
using System.Windows.Controls;
using MeldaRo.Tools.Undo;
using System.Diagnostics.Contracts;
using MeldaRo.Gui.NavigationAreaItems;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.LogicConfiguration;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
#endregion

namespace MeldaRo.Gui.TreeViews
{
    /// <summary>
    /// Controls how the document list is performed
    ///
    /// </summary>
    public partial class DocumentsExplorer : UserControlBase
    {
        #region Fields
     
        /// <summary>
        /// The user management object whose PropertyChanged event is subscribed, kept so the
        /// handler can be detached from it when the project changes.
        /// </summary>
        private UserManagement myUserManagement;

        #endregion



        #region --> Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentsExplorer"/> class.
        /// </summary>
        public DocumentsExplorer()
        {
            InitializeComponent();

            // Both methods run once here because the ProjectChanged subscriptions below only fire
            // on later project changes.
            UpdateEnabledState();
            ProjectChanged();

            GuiData.Instance.ProjectChanged += ProjectChanged;
            GuiData.Instance.ProjectChanged += UpdateEnabledState;

            // The toolbar binds to this control's command properties.
            myToolBar.DataContext = this;
            InitializeCommands();
        }
        #endregion

        [UsedImplicitly]
        public ICommand CloseSelectedLogicPages { get; set; }
        [UsedImplicitly]
        public ICommand OpenSelectedLogicPages { get; set; }
        [UsedImplicitly]
        public ICommand RemoveSelectedPages { get; set; }
        [UsedImplicitly]
        public ICommand SelectAllLogicPages { get; set; }



        private void ClearPageSelection()
        {
            // The null-conditional chain makes this do nothing when there is no project, station
            // or page list.
            Project.CurrentProject?.CurrentStation?.LogicPages?.ForEach(page => page.IsSelectedForBatchOperation = false);
        }

        private List<LogicPage> GetSelectedLogicPages()
        {
            var selectedLogicPages = Project.CurrentProject?.CurrentStation?.LogicPages?.Where(logicPage => logicPage.IsSelectedForBatchOperation).ToList();
            // Returns an empty list instead of null, so callers can use ForEach and Any directly;
            // with no project, every command's CanExecute is false.
            return (selectedLogicPages?.Count > 0) ? selectedLogicPages : new List<LogicPage>();
        }

        private void InitializeCommands()
        {
            // Pages with HidePageInExplorer set are skipped, so select-all only flags pages the
            // explorer shows.
            SelectAllLogicPages = new RelayCommand(s =>
            Project.CurrentProject?.CurrentStation?.LogicPages?.Where(page => !page.HidePageInExplorer).ForEach(page => page.IsSelectedForBatchOperation = true));

            OpenSelectedLogicPages = new RelayCommand(
                s =>
                {
                    // Each page is opened through its own SelectLogicPageCommand, and then all
                    // flags are cleared; the command is enabled only while some flagged page is
                    // not shown.
                    GetSelectedLogicPages().ForEach(page => page.SelectLogicPageCommand.Execute(null));
                    ClearPageSelection();
                },
                s => GetSelectedLogicPages().Any(page => !page.ShowPage)
            );

            CloseSelectedLogicPages = new RelayCommand(
                s =>
                {
                        // The flagged pages are hidden and their flags cleared, then the Logic
                        // navigation item, if present, is activated again.
                        GetSelectedLogicPages().ForEach(page => page.ShowPage = false);
                        ClearPageSelection();
                        GuiData.Instance.Settings.Dock.AreaNavigationData.FirstOrDefault(navigationItem => navigationItem.ViewType == ViewType.Logic)?.OnActivation();
                },
                s => GetSelectedLogicPages().Any(page => page.ShowPage)
            );

            RemoveSelectedPages = new RelayCommand(
                s =>
                {
                        // Runs each flagged page's remove command but leaves the flags as they
                        // are; the command is enabled when at least one flagged page can be
                        // removed.
                        GetSelectedLogicPages().ForEach(page => page.RemoveLogicPageCommand.Execute(null));
                },
                s => GetSelectedLogicPages().Any(logicPage => logicPage.RemoveLogicPageCommand.CanExecute(null))
            );
        }

        /// <summary>
        /// Opens the double-clicked page; nothing happens if the sender is not a ListView or the
        /// item is not a LogicPage.
        /// </summary>
        private void ListViewMouseDoubleClick(object sender,MouseButtonEventArgs e)
        {
            ((sender as ListView)?.SelectedItem as LogicPage)?.SelectLogicPageCommand.Execute(null);
        }

        private void ProjectChanged()
        {
         
            // Detaching from the old instance prevents duplicate handlers and stops the old
            // instance from calling into this control.
            if (myUserManagement != null)
            {
                myUserManagement.PropertyChanged -= UserManagementOnPropertyChanged;
            }
            myUserManagement = GuiData.Instance.UserManagement;
            myUserManagement.PropertyChanged += UserManagementOnPropertyChanged;
        }

        private void UpdateEnabledState()
        {
            // The ViewLogic right both disables and collapses the list.
            myListView.IsEnabled = GuiData.Instance.UserManagement.CurrentUser.ViewLogic;
            myListView.Visibility = GuiData.Instance.UserManagement.CurrentUser.ViewLogic ? Visibility.Visible : Visibility.Collapsed;
        }

        private void UserManagementOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Only CurrentUser changes refresh the state; other property changes are ignored.
            if (propertyChangedEventArgs.PropertyName.Equals("CurrentUser"))
            {
                UpdateEnabledState();
            }
        }
    
    }
}
