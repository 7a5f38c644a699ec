/*
 * Lets the user pick a UI language from a list preselected with the current one. On save, a
 * changed culture is applied to localization and to the user configuration, and the user is asked
 * whether to save and restart. A yes saves the project under a busy indicator, then shuts the
 * application down and starts it again on the saved file.
 */
using System;
using System.Diagnostics;
using System.Timers;
using System.Windows;
using MeldaRo.Gui.Tools;
using MeldaRo.Localization;
using MeldaRo.ProjectConfiguration;
using MeldaRo.Tools;

namespace MeldaRo.Gui.Views.Dialog
{
  /// <summary>
  /// Interaction logic for LanguageSelectionDialog.xaml
  /// </summary>
  public partial class LanguageSelectionDialog
  {
    #region Fields

    /// <summary>
    /// Logger
    /// </summary>
    private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

    // This is the culture when the window opens
    private readonly System.Globalization.CultureInfo myCurrentCulture;

    #endregion



    #region Constructor

    public LanguageSelectionDialog()
      : base(null)
    {
      InitializeComponent();
      // Captured once at open so OnSaveClick can tell whether the selection differs.
      myCurrentCulture = UserConfiguration.Instance.CultureInfo;
      myLanguageList.SelectedItem = LanguagesViewModel.CurrentLanguage;
    }

    #endregion



    #region Methods

    private void OnSaveClick(object sender, RoutedEventArgs e)
    {
      var save = false;
      string filename = string.Empty;

      if (!myCurrentCulture.Equals(((Language)myLanguageList.SelectedItem).CultureInfo))
      {
        Project.CurrentProject.IsProjectDirty = true;

        filename = GuiData.Instance.CurrentFileName;
        // An unsaved new project has only a placeholder name, so it is saved to the temporary file
        // instead.
        if (filename.Equals(FileConstants.NewFileName))
        {
          filename = GuiData.TemporaryFilename;
        }
        save = MsgBox.Show(MeldaRo.Gui.Resources.Resource.GuiLanguageChangedMessageBox, MeldaRo.Gui.Resources.Resource.GuiLanguageChangedHeader, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.Yes;

        // The culture is switched whatever the user answered; only the save and restart depend on
        // the answer.
        LocalizationManager.Culture = ((Language)myLanguageList.SelectedItem).CultureInfo;
        UserConfiguration.Instance.CultureInfo = LocalizationManager.Culture;
      }

      if (save)
      {
        try
        {
          using (new BusyIndicator(MeldaRo.Gui.Resources.Resource.GuiBusyTextSaveProject))
          {
            Project.CurrentProject.SaveProject(filename);
            Logger.Info("Save project in file: {0}", filename);
          }
        }
        catch (Exception ex)
        {
          // After a failed save the dialog closes without restarting, but the new culture stays
          // set.
          Logger.Error(ex, "Saving project in file {0} failed", filename);
          MsgBox.Show(ex.Message, MeldaRo.Gui.Resources.Resource.GuiLanguageChangedHeader, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
          Close();
          return;
        }

        // Registered before Shutdown so it runs on exit, relaunching this program with the quoted
        // file name in which every ".spf" becomes ".SETDIRTYFLAG.spf", e.g. a.spf becomes
        // a.SETDIRTYFLAG.spf.
        System.Windows.Application.Current.Exit += (s, e1) => Process.Start(System.Windows.Application.ResourceAssembly.Location, string.Format("\"{0}\"", filename.Replace(".spf", ".SETDIRTYFLAG.spf")));
        System.Windows.Application.Current.Shutdown();
      }

      Close();
    }

    #endregion
  }
}
