/*
 * Runs the main view's startup. The constructor hands the search box to the shared settings and
 * lets tooltips and context menus appear on disabled elements. Once loaded, the view shows the
 * startup view, fills and keeps refreshing the recent-projects menu, and flushes messages the
 * dialog factory buffered. It then opens a project named on the command line. Only while the new,
 * untitled project is still unchanged are the start and quick-start dialogs queued. Picking a
 * recent entry loads the path kept in its tooltip.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MeldaRo.Global.Contracts.GUI.Extensions;
using MeldaRo.Gui.Views.Dialog;
using MeldaRo.Tools;


namespace MeldaRo.Gui
{
    #region Class declarations

    /// <summary>
    ///     The XAML code behind class of the main view.
    /// </summary>
    public partial class MainView : UserControlBase
    {
        #region Public functions

        /// <summary>
        ///     Constructor
        /// </summary>
        public MainView()
        {
            InitializeComponent();
            GuiData.Instance.Settings.SearchTextBox = mySearchTextBox;
            // The override is registered on DependencyObject, so it applies to every element type
            // in the application, not just this view.
            ToolTipService.ShowOnDisabledProperty.OverrideMetadata(
               typeof(DependencyObject), new FrameworkPropertyMetadata(true));
            ContextMenuService.ShowOnDisabledProperty.OverrideMetadata(
               typeof(DependencyObject), new FrameworkPropertyMetadata(true));
        }

        #endregion Public functions

        #region Event handling

        private void RecentProjectOnSelected(object sender, MainMenuFileList.SubMenuEntry entry)
        {
          // The tooltip carries the full file path, as set in ShowRecentProjects, so it is the
          // path to load.
          GuiData.Instance.LoadProject(entry.ToolTip);
        }

        private void ShowRecentProjects()
        {
          // The collection is rebuilt from scratch on each call; Name shows only the file name
          // while ToolTip keeps the path.
          myRecentProjects.SubMenuItems = new System.Collections.ObjectModel.ObservableCollection<MainMenuFileList.SubMenuEntry>(
            UserConfiguration.Instance.RecentProjects.Select(file => new MainMenuFileList.SubMenuEntry { Name = file.FileName, ToolTip = file.FilePath }));
        }

        private void MainViewOnLoaded(object sender, RoutedEventArgs e)
        {
          GuiData.Instance.Settings.Dock.ShowStartupView();
          ShowRecentProjects();
          // Keeps the menu in step with any later change to the recent-projects list.
          UserConfiguration.Instance.RecentProjects.CollectionChanged += (s, args) => ShowRecentProjects();
          var dialogFactory = (GuiDialogs)Locator.GetService<IDialogFactory>();
          // Messages raised before the view existed were held back; showing them here also makes
          // the factory show later messages at once.
          dialogFactory.ShowBufferedMessaged();

          // The project file of the command line, opened once the dialogs show (the upgrade may ask).
          string[] arguments = Environment.GetCommandLineArgs();
          // Index 0 is the executable itself, so the second entry is taken as the project file and
          // any further arguments are ignored.
          if (arguments.Length > 1)
          {
            GuiData.Instance.LoadProject(arguments[1], false);
          }

          // A project opened from the command line changes the file name, so the start dialogs are
          // skipped in that case.
          if (GuiData.Instance.CurrentFileName == FileConstants.NewFileName && !Project.IsProjectDirty)
          {
            if (UserConfiguration.Instance.ShowStartDialog)
            {
              // BeginInvoke defers the modal dialog until Loaded has returned; both dialogs are
              // queued at the same priority, so the start dialog opens before the quick-start one.
              Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
              {
                var startUpDialog = new StartUpDialog();
                startUpDialog.ShowDialog();
              }), System.Windows.Threading.DispatcherPriority.Normal);
            }

            if (UserConfiguration.Instance.ShowQuickstartDialog)
            {
              Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
              {
                var quickstartDialog = new QuickStartDialog();
                quickstartDialog.ShowDialog();
              }), System.Windows.Threading.DispatcherPriority.Normal);
            }

          }
        }

        #endregion Event handling
    }

    #endregion Class declarations
}
