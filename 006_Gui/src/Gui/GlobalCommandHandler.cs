/*
 * Binds WPF application commands and the program's own commands to static handlers on the main
 * window, and implements those handlers against the shared GuiData singleton and the current
 * project. Each CanExecute handler decides enablement from the connection state, the user's
 * rights, the focused view type or the command parameter. Several handlers also go through
 * CommandShouldBeExecuted, so the focused, editable view decides. Execute handlers act on the
 * command parameter, or on the project's current configuration item when there is none, and most
 * of them open a modal dialog. RegisterGlobalCommands must run once the main window exists,
 * because every binding is added to its CommandBindings.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Ink;
using MeldaRo.Gui.Interfaces;
using MeldaRo.Global.Contracts;
using MeldaRo.Gui.LogicalViews;
using MeldaRo.Gui.NavigationAreaItems;
using MeldaRo.Gui.Tools;
using MeldaRo.Gui.Views.Dialog;
using MeldaRo.ObjectRepository;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration;
using MeldaRo.ProjectConfiguration.HardwareConfiguration.CPUs;
using MeldaRo.ProjectConfiguration.HardwareConfiguration;
using MeldaRo.ProjectConfiguration.HardwareConfiguration.Gateways;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.IoConfiguration;
using MeldaRo.ProjectConfiguration.IoConfiguration.ConfigurableIos;
using MeldaRo.ProjectConfiguration.LogicConfiguration;
using MeldaRo.ProjectConfiguration.Target;
using MeldaRo.Tools;
using MeldaRo.Tools.Undo;
using Xceed.Wpf.AvalonDock.Layout;

namespace MeldaRo.Gui
{
  public static class GlobalCommandHandler
  {
    /// <summary>
    /// Returns false only when the project is dirty and the save dialog ends with any result other
    /// than OK. A clean project returns true without showing anything, so callers such as Close and
    /// New go ahead only on true.
    /// </summary>
    public static bool DiscardChanges()
    {
      var result = true;
      if (GuiData.Instance.Project.IsProjectDirty)
      {
        var dialog = new SaveProjectDialog();
        dialog.ShowDialog();
        if (dialog.Result != DialogResult.OK)
        {
          result = false;
        }
      }
      return result;
    }

    /// <summary>
    /// Commands bound without a CanExecute handler count as always enabled, because a WPF
    /// CommandBinding with only an Executed handler reports CanExecute as true. Save As, New and
    /// Open share CanOpenExecute, so all three are enabled only while the connection is editable.
    /// </summary>
    public static void RegisterGlobalCommands()
    {
      RegisterCommand(new CommandBinding(ApplicationCommands.Find, FindExecuted));

      RegisterCommand(new CommandBinding(ApplicationCommands.Close, CloseExecuted));
      RegisterCommand(new CommandBinding(ApplicationCommands.Undo, UndoExecuted, CanUndoExecute));
      RegisterCommand(new CommandBinding(ApplicationCommands.Redo, RedoExecuted, CanRedoExecute));

      RegisterCommand(new CommandBinding(ApplicationCommands.Delete, DeleteExecuted, CanDeleteExecute));

      RegisterCommand(new CommandBinding(ApplicationCommands.Help, HelpExecuted, HelpCanExecute));
      RegisterCommand(new CommandBinding(ApplicationCommands.Save, SaveExecuted, SaveCanExecute));
      RegisterCommand(new CommandBinding(ApplicationCommands.Open, OpenExecuted, CanOpenExecute));
      RegisterCommand(new CommandBinding(ApplicationCommands.SaveAs, SaveAsExecuted, CanOpenExecute));
      RegisterCommand(new CommandBinding(ApplicationCommands.New, NewProject, CanOpenExecute));

      RegisterCommand(new CommandBinding(MeldaRoCommands.CreateNewCustomElement, CreateNewCfb, CanCreateNewCfb));

      RegisterCommand(new CommandBinding(MeldaRoCommands.AddToFavorites, AddToFavoritesExecuted));

      RegisterCommand(new CommandBinding(MeldaRoCommands.Edit, EditExecuted, CanEditExecute));

      RegisterCommand(new CommandBinding(MeldaRoCommands.ResetStation, ResetStationExecuted, CanResetStationExecute));
      RegisterCommand(new CommandBinding(MeldaRoCommands.HardwareState, HardwareStatusExecute, HardwareStatusCanExecute));
      RegisterCommand(new CommandBinding(MeldaRoCommands.ConvertCPU, ConvertCPUExecuted));

      RegisterCommand(new CommandBinding(MeldaRoCommands.EditReportFrontPage, EditReportFrontPageExecuted));
      RegisterCommand(new CommandBinding(MeldaRoCommands.EditProjectDescription, EditProjectDescriptionExecuted));
      RegisterCommand(new CommandBinding(MeldaRoCommands.EditLogMessages, EditLogMessagesExecuted, EditLogCanMessagesExecute));

      RegisterCommand(new CommandBinding(MeldaRoCommands.OpenUserManager, OpenUserManagerDialogExecuted, OpenUserManagerDialogCanExecute));

      // Logic-view commands are registered after the global ones, through their own handler class.
      LogicEditorCommandHandler.RegisterLogicViewCommands();
    }

    /// <summary>
    /// Returns true only when the user confirms the file dialog and SaveProject then succeeds;
    /// cancelling returns false and changes nothing.
    /// </summary>
    public static Boolean SaveAs(String filter, String fileName = null)
    {
      // With no name given, the default is the current file's name without extension. An unsaved
      // project, whose name equals FileConstants.NewFileName, is offered the project's name
      // instead.
      if (fileName == null)
      {
        fileName = System.IO.Path.GetFileNameWithoutExtension(GuiData.Instance.CurrentFileName);
        if (FileConstants.NewFileName == fileName)
        {
          fileName = Project.CurrentProject.Name;
        }
      }

      var saveFileDialog = new SaveFileDialog { Filter = filter, FileName = fileName };

      // The dialog opens in the current file's folder; a new project has no folder part, so the
      // dialog keeps its default folder.
      var currentDirectory = System.IO.Path.GetDirectoryName(GuiData.Instance.CurrentFileName);
      if (!String.IsNullOrWhiteSpace(currentDirectory))
      {
        saveFileDialog.InitialDirectory = currentDirectory;
      }

      var result = DialogResult.OK == saveFileDialog.ShowDialog();
      if (result)
      {
        // The path is stored before saving because SaveProject takes the target from
        // CurrentFileName; it stays set even if the save then fails.
        GuiData.Instance.CurrentFileName = saveFileDialog.FileName;
        result = GuiData.Instance.SaveProject();
      }

      return result;
    }

    /// <summary>
    /// Needed when a command can be executed in more than one view. Then the view is executed who has the GUI Focus (MouseOver = true)
    /// </summary>
    internal static Boolean CommandShouldBeExecuted()
    {
      // Where a document is active, the view that owns it; else, a tree's pane too, the current view.
      DockSettings dock = GuiData.Instance.Settings.Dock;
      ViewType focused = dock.FocusedViewType;
      NavigationAreaItem view = (dock.DockManager?.Layout.ActiveContent is LayoutDocument ? dock.AreaNavigationData.FirstOrDefault(item => item.ViewType == focused) : null) ?? dock.CurrentView;
      // A null view, where no document view matches and no current view is set, counts as not
      // executable.
      return view != null && view.IsEditable;
    }

    private static void AddToFavoritesExecuted(Object sender, ExecutedRoutedEventArgs e)
    {
      // The command parameter takes precedence, and the current configuration item is used only
      // when the parameter is null; anything that is not a repository item is ignored.
      if ((e.Parameter ?? Project.CurrentProject.CurrentConfigurationItem) is IRepositoryItem)
      {
        var item = (e.Parameter ?? Project.CurrentProject.CurrentConfigurationItem) as IRepositoryItem;
        FavoritesRepository repository = null;
        // Only the Hardware and Logic views own a favorites repository. In any other view, or if
        // the repository is not a FavoritesRepository, the item is not added.
        if (GuiData.Instance.Settings.Dock.FocusedViewType == ViewType.Hardware)
        {
          repository = GuiData.Instance.Repository.HardwareFavorites as FavoritesRepository;
        }
        else if (GuiData.Instance.Settings.Dock.FocusedViewType == ViewType.Logic)
        {
          repository = GuiData.Instance.Repository.LogicFavorites as FavoritesRepository;
        }

        if (repository != null)
        {
          repository.AddFavorite(item);
        }
      }
    }

    private static void CanCreateNewCfb(Object sender, CanExecuteRoutedEventArgs e)
    {
      if (CommandShouldBeExecuted())
      {
        var factory = e.Parameter as IItemFactory;
        // Enabled only for an item factory whose library is in Edit mode, so a read-only library
        // cannot receive new custom elements.
        e.CanExecute = factory != null && factory.Library.LibraryMode == LibraryMode.Edit;
      }
    }

    private static void CanDeleteExecute(Object s, CanExecuteRoutedEventArgs e)
    {
      // With no current view the handler returns early and CanExecute keeps its default of false.
      if (GuiData.Instance.Settings.Dock.CurrentView == null)
      {
        return;
      }

      var item = e.Parameter as ITreeViewItem ?? Project.CurrentProject.CurrentConfigurationItem;
      // Repository items are checked first, in every view, and the repository alone decides if
      // they can be deleted.
      if (item is IObjectRepositoryItem)
      {
        var repItem = item as IRepositoryItem;
        e.CanExecute = GuiData.Instance.Repository.CanDelete(repItem);
      }
      else if (GuiData.Instance.Settings.Dock.FocusedViewType == ViewType.Diagnosis)
      {
        // The device's diagnosis is erased while connected, where no view is editable.
        e.CanExecute = GuiData.Instance.UserManagement.CurrentUser.EraseDiagnostic;
      }
      else
      {
        // The remaining cases also need the focused view to be editable, so nothing else is
        // deletable while the view is read-only.
        if (CommandShouldBeExecuted())
        {
          if (GuiData.Instance.Settings.Dock.FocusedViewType == ViewType.Hardware || GuiData.Instance.Settings.Dock.FocusedViewType == ViewType.Logic)
          {
            // In Hardware and Logic views, either the project can remove the item or the open
            // logic page's command handler accepts it.
            e.CanExecute = Project.CurrentProject.CanRemoveItem(item)
           || (Project.CurrentProject.CurrentStation.CurrentLogicPage != null && Project.CurrentProject.CurrentStation.CurrentLogicPage.CommandHandler.CanDeleteExecute(item));
          }
          else if (GuiData.Instance.Settings.Dock.FocusedViewType == ViewType.Gateway)
          {
            var gatewayItem = item as GatewayDataByte;
            if (gatewayItem != null)
            {
              // A gateway byte can be deleted only while it is used or reserved; free bytes and
              // non-byte items stay disabled.
              e.CanExecute = (gatewayItem.IsUsed || gatewayItem.IsReserved);
            }
          }
          else if (GuiData.Instance.Settings.Dock.FocusedViewType == ViewType.Documents)
          {
            // In the Documents view the station's remove-page command decides, so the item is
            // presumably a logic page.
            e.CanExecute = Project.CurrentProject.CurrentStation.RemoveLogicPageCommand.CanExecute(item);
          }
        }
      }
    }

    /// <summary>
    /// Both branches set CanExecute to true, so Edit is enabled for every parameter.
    /// </summary>
    private static void CanEditExecute(Object sender, CanExecuteRoutedEventArgs canExecuteRoutedEventArgs)
    {
      if (canExecuteRoutedEventArgs.Parameter is Note)
      {
        canExecuteRoutedEventArgs.CanExecute = true;
      }
      else
      {
        canExecuteRoutedEventArgs.CanExecute = true;

        var item = canExecuteRoutedEventArgs.Parameter as ITreeViewItem;
        if (item != null)
        {
          canExecuteRoutedEventArgs.CanExecute |= !Object.Equals(item, GuiData.Instance.Project.CurrentConfigurationItem);
        }
      }
    }

    private static void CanOpenExecute(Object sender, CanExecuteRoutedEventArgs e)
    {
      // Open, Save As and New all route here, and are enabled only while the connection reports
      // the project as editable.
      e.CanExecute = GuiData.Instance.Settings.Connection.IsEditable;
    }

    private static void CanRedoExecute(Object sender, CanExecuteRoutedEventArgs e)
    {
      // Redo needs an editable focused view and a step on the current undo stack; otherwise
      // CanExecute stays false.
      if (CommandShouldBeExecuted())
      {
        e.CanExecute = UndoManager.Current.CanRedo;
      }
    }

    private static void CanResetStationExecute(Object sender, CanExecuteRoutedEventArgs e)
    {
      // A station reset is offered only while offline.
      e.CanExecute = !GuiData.Instance.Settings.Connection.IsConnected;
    }

    private static void CanUndoExecute(Object sender, CanExecuteRoutedEventArgs e)
    {
      // Undo needs an editable focused view and a step on the current undo stack.
      if (CommandShouldBeExecuted())
      {
        e.CanExecute = UndoManager.Current.CanUndo;
      }
    }

    private static void CloseExecuted(Object sender, ExecutedRoutedEventArgs executedRoutedEventArgs)
    {
      // Shuts down only when DiscardChanges returns true, so declining the save prompt keeps the
      // application open.
      if (DiscardChanges()) { System.Windows.Application.Current.Shutdown(); }
    }

    private static void ConvertCPUExecuted(Object sender, ExecutedRoutedEventArgs e)
    {
      // The cast expects the station's CPU module to be a CpuBaseViewModel; its factory is handed
      // to the dialog as the CPU to convert from.
      var oldCpu = (CpuBaseViewModel)Project.CurrentProject.CurrentStation.HardwareModules.CpuModule;
      var convertDialog = new ConvertCpuDialog { Cpu = oldCpu.Factory };
      convertDialog.ShowDialog();
    }

    private static void CreateNewCfb(Object sender, ExecutedRoutedEventArgs e)
    {
      if (CommandShouldBeExecuted())
      {
        // Like CanCreateNewCfb, this runs only for an editable focused view, and then branches on
        // the view type to decide what the parameter is.
        if (GuiData.Instance.Settings.Dock.FocusedViewType == ViewType.Hardware)
        {
          var customIoFactory = (IItemFactory)e.Parameter;
          // A fresh factory of the same runtime type is created, which needs a public
          // parameterless constructor, and it shares the original's GUI configuration. The dialog
          // therefore edits a new element instead of the template.
          var newCustomIoFactory = (IItemFactory)Activator.CreateInstance(customIoFactory.GetType());
          newCustomIoFactory.GuiConfiguration = customIoFactory.GuiConfiguration;

          // The dialog is editable only when the template's library is in Edit mode.
          var dialog = new IoDialog(customIoFactory.Library, customIoFactory.Library.LibraryMode == LibraryMode.Edit, newCustomIoFactory);

          // The new factory joins the library only if the dialog returns true and the user then
          // answers Yes to the save prompt.
          if (true == dialog.ShowDialog()
            && MessageBoxResult.Yes == MsgBox.Show(Resources.Resource.GuiSaveCustomIoConfirmationText, Resources.Resource.GuiSaveProjectText, MessageBoxButton.YesNo))
          {
            ((ItemFactoryLibrary)customIoFactory.Library).AddFactory(dialog.GetConfigurationItemIo());
          }
        }
        else if (GuiData.Instance.Settings.Dock.FocusedViewType == ViewType.Logic)
        {
          // In the Logic view the parameter must be a CustomFunctionBlockFactory, and its
          // blueprint is opened for editing.
          var factory = (CustomFunctionBlockFactory)e.Parameter;
          factory.ShowBlueprint();
        }
      }
    }

    private static void DeleteExecuted(Object sender, ExecutedRoutedEventArgs e)
    {
      // The wait cursor stays for the whole deletion and is restored when the using block ends,
      // even on an exception.
      using (new WaitCursor())
      {
        var item = e.Parameter as ITreeViewItem ?? Project.CurrentProject.CurrentConfigurationItem;
        // The handler takes the same branches as CanDeleteExecute. Repository items go to the
        // repository, and all other items go by the focused view type alone.
        if (item is IObjectRepositoryItem)
        {
          var repItem = item as IRepositoryItem;
          GuiData.Instance.Repository.Delete(repItem);
        }
        else
        {
          if (GuiData.Instance.Settings.Dock.FocusedViewType == ViewType.Hardware)
          {
            Project.CurrentProject.RemoveItem(item);
            // After removal from the project, any item that is not a ConfigurableConfigurationItem
            // is also passed to the open logic page's handler, if a page is open.
            if (!(item is ConfigurableConfigurationItem))
            {
              Project.CurrentProject.CurrentStation.CurrentLogicPage?.CommandHandler.DeleteExecuted(item);
            }
          }
          else if (GuiData.Instance.Settings.Dock.FocusedViewType == ViewType.Logic)
          {
            // The Logic view expects a current logic page.
            Project.CurrentProject.CurrentStation.CurrentLogicPage.CommandHandler.DeleteExecuted(item);
          }
          else if (GuiData.Instance.Settings.Dock.FocusedViewType == ViewType.Gateway)
          {
            ((GatewayDataByte)item).Remove();
          }
          else if (GuiData.Instance.Settings.Dock.FocusedViewType == ViewType.Documents)
          {
            // Documents delete through the station's remove-page command, the same one
            // CanDeleteExecute asks.
            Project.CurrentProject.CurrentStation.RemoveLogicPageCommand.Execute(item);
          }
          else if (GuiData.Instance.Settings.Dock.FocusedViewType == ViewType.Diagnosis
                   && MessageBoxResult.Yes == MsgBox.Show(Resources.Resource.GuiDeleteDiagnosticQuestion, Resources.Resource.GuiDeleteDiagnosticHeader, MessageBoxButton.YesNo))
          {
            // After confirmation, diagnosis is cleared on the device when a communication object
            // exists, and the local message list is emptied in either case.
            Project.CurrentProject.CurrentStation.Communication?.ClearDiagnosis();
            Project.CurrentProject.CurrentStation.DiagnosticMessages.Clear();
          }
        }
      }
    }

    private static void EditExecuted(Object sender, ExecutedRoutedEventArgs executedRoutedEventArgs)
    {
      // A Note parameter is edited in a text dialog, and its text changes only when the dialog
      // returns true.
      var note = executedRoutedEventArgs.Parameter as Note;
      if (note != null)
      {
        // It is a logic note
        var noteDialog = new AddLogicNoteDialog { Text = note.Text };
        if (true == noteDialog.ShowDialog())
        {
          note.Text = noteDialog.Text;
        }
      }
      else
      {
        // otherwise, set focus to property settings and update them
        var item = executedRoutedEventArgs.Parameter as ITreeViewItem;
        // Any other tree item becomes the current configuration item unless it already is, and the
        // property pane is then shown for it.
        if (item != null && !Object.Equals(item, GuiData.Instance.Project.CurrentConfigurationItem))
        {
          GuiData.Instance.Project.CurrentConfigurationItem = item;
        }

        GuiData.Instance.Settings.Dock.ShowPropertySettings();
      }
    }

    private static void EditLogCanMessagesExecute(Object sender, CanExecuteRoutedEventArgs e)
    {
      // Editing log messages follows the current user's right to change logic.
      e.CanExecute = GuiData.Instance.UserManagement.CurrentUser.ChangeLogic;
    }

    private static void EditLogMessagesExecuted(Object sender, ExecutedRoutedEventArgs e)
    {
      var dialog = new LogMessageEditorDialog();
      dialog.ShowDialog();
    }

    private static void EditProjectDescriptionExecuted(Object sender, ExecutedRoutedEventArgs e)
    {
      var dialog = new DescriptionDialog();
      dialog.ShowDialog();
    }

    private static void EditReportFrontPageExecuted(Object o, ExecutedRoutedEventArgs e)
    {
      // The dialog binds directly to the project's report front page settings, so its edits act on
      // those settings.
      var descriptionDialog = new ReportFrontPageDialog
      {
        DataContext = Project.CurrentProject.ReportFrontPageSettings,
      };
      descriptionDialog.ShowDialog();
    }

    private static void FindExecuted(Object sender, ExecutedRoutedEventArgs executedRoutedEventArgs)
    {
      GuiData.Instance.Settings.SearchTextBox.Focus();
    }

    private static void HardwareStatusCanExecute(Object sender, CanExecuteRoutedEventArgs canExecuteRoutedEventArgs)
    {
      // Hardware status is only available while connected; the command parameter becomes the
      // dialog's data context.
      canExecuteRoutedEventArgs.CanExecute = GuiData.Instance.Settings.Connection.IsConnected;
    }

    private static void HardwareStatusExecute(Object sender, ExecutedRoutedEventArgs executedRoutedEventArgs)
    {
      var hardwareConfigItem = executedRoutedEventArgs.Parameter;
      var dialog = new HardwareStatusDialog { DataContext = hardwareConfigItem };
      dialog.ShowDialog();
    }

    private static void HelpCanExecute(Object sender, CanExecuteRoutedEventArgs e)
    {
      // Help's enablement and effect are both delegated to GuiData; executing it toggles the help
      // state instead of opening a fixed page.
      e.CanExecute = GuiData.Instance.CanExecute_ContextHelp();
    }

    private static void HelpExecuted(Object sender, ExecutedRoutedEventArgs e)
    {
      GuiData.Instance.ToggleHelpState();
    }

    private static void NewProject(Object sender, RoutedEventArgs e)
    {
      // A new project is created only after the dirty-project prompt allows discarding changes.
      if (DiscardChanges())
      {
        GuiData.Instance.NewProject();
      }
    }

    private static void OpenExecuted(Object sender, ExecutedRoutedEventArgs e)
    {
      var openFileDialog = new OpenFileDialog { Filter = FileConstants.FileFilterAllProgramFiles };
      if (DialogResult.OK == openFileDialog.ShowDialog())
      {
        // The project loads only when the file dialog returns OK; cancelling leaves the current
        // project open.
        GuiData.Instance.LoadProject(openFileDialog.FileName);
      }
    }

    private static void OpenUserManagerDialogCanExecute(Object sender, CanExecuteRoutedEventArgs e)
    {
      // Enabled for a user with the EditUser right, or for any logged-in user while the connection
      // is editable.
      e.CanExecute = (GuiData.Instance.UserManagement.IsLoggedIn && GuiData.Instance.Settings.Connection.IsEditable)
        || GuiData.Instance.UserManagement.CurrentUser.EditUser;
    }

    private static void OpenUserManagerDialogExecuted(Object sender, ExecutedRoutedEventArgs e)
    {
      // Users with the EditUser right get the full user manager; other logged-in users can only
      // change their own password.
      if (GuiData.Instance.UserManagement.CurrentUser.EditUser)
      {
        var userDialog = new UserManagerDialog();
        userDialog.ShowDialog();
      }
      else if (GuiData.Instance.UserManagement.IsLoggedIn)
      {
        var dialog = new EditPasswordDialog(GuiData.Instance.UserManagement.CurrentUser.PasswordHash, true);
        dialog.ShowDialog();

        // The new hash is stored only when the dialog result is explicitly true; a null or false
        // result keeps the old password.
        if (dialog.DialogResult != null && dialog.DialogResult.Value == true)
        {
          GuiData.Instance.UserManagement.CurrentUser.PasswordHash = dialog.PasswordHash;
        }
      }
    }

    private static void RedoExecuted(Object sender, ExecutedRoutedEventArgs executedRoutedEventArgs)
    {
      using (new WaitCursor())
      {
        UndoManager.Current.Redo();
      }
    }

    /// <summary>
    /// Bindings go onto the main window, so they apply to command sources inside that window.
    /// </summary>
    private static void RegisterCommand(CommandBinding command)
    {
      System.Windows.Application.Current.MainWindow.CommandBindings.Add(command);
    }

    private static void ResetStationExecuted(Object sender, ExecutedRoutedEventArgs e)
    {
      var stationSelectionDialog = new ChooseStationDialog();
      // The reset dialog opens only after a station has been chosen and confirmed; a null
      // selection ends the command.
      if (true == stationSelectionDialog.ShowDialog())
      {
        var selectedStation = stationSelectionDialog.SelectedStation;
        if (selectedStation != null)
        {
          var resetDialog = new ResetStationDialog { Station = selectedStation };
          resetDialog.ShowDialog();
        }
      }
    }

    // ReSharper disable once UnusedParameter.Local
    private static void SaveAsExecuted(Object sender, ExecutedRoutedEventArgs e)
    {
      // Uses the project-file filter and the default name worked out by SaveAs.
      SaveAs(FileConstants.FileFilterProjectFile);
    }

    private static void SaveCanExecute(Object sender, CanExecuteRoutedEventArgs e)
    {
      if (CommandShouldBeExecuted())
      {
        // Save is enabled only for a dirty project whose focused view is editable.
        e.CanExecute = GuiData.Instance.Project.IsProjectDirty;
      }
    }

    private static void SaveExecuted(Object sender, ExecutedRoutedEventArgs e)
    {
      if (GuiData.Instance.CurrentFileName == FileConstants.NewFileName)
      {
        SaveAsExecuted(null, e); // new project can not be saved directly, because he has a new file name
      }
      else
      {
        // A project that already has a file name is saved straight to CurrentFileName without a
        // dialog.
        GuiData.Instance.SaveProject();
      }
    }

    private static void UndoExecuted(Object sender, ExecutedRoutedEventArgs executedRoutedEventArgs)
    {
      using (new WaitCursor())
      {
        // Undo and redo act on whatever undo stack UndoManager.Current points to at the moment,
        // under a wait cursor.
        UndoManager.Current.Undo();
      }
    }
  }
}
