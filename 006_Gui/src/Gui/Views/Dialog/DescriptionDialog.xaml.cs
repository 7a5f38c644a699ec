using System.Windows;

using MeldaRo.Gui.Tools;
using MeldaRo.ProjectConfiguration;
using static MeldaRo.ProjectConfiguration.ProjectDescriptionViewModel;
using MeldaRo.Tools;

namespace MeldaRo.Gui.Views.Dialog
{
  /// <summary>
  /// Interaction logic for DescriptionDialog.xaml
  /// </summary>
  public partial class DescriptionDialog
  {
    #region Constructor

    public DescriptionDialog()
      : base(null)
    {
      InitializeComponent();

      DataContext = GuiData.Instance.Project.ProjectDescription;

      myDeleteCommand = new RelayCommand(
                              obj =>
                              {
                                var selectedNote = myNotesGrid.SelectedItem as Note;
                                if (selectedNote != null)
                                {
                                  GuiData.Instance.Project.ProjectDescription.Notes.Remove(selectedNote);
                                }
                              },
                              obj => myNotesGrid.SelectedValue != null && !GuiData.Instance.Settings.Connection.IsConnected
                            );
    }

    #endregion



    #region Properties

    public RelayCommand DeleteNoteCommand
    {
      get { return myDeleteCommand; }
    }

    #endregion



    #region [Event-Handler] Methods

    /// <summary>
    /// the add note button was clicked ==> create a note and add it to list
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void AddNoteOnClick(object sender, RoutedEventArgs e)
    {
      var noteDialog = new AddNoteDialog();
      // ReSharper disable RedundantBoolCompare
      if (noteDialog.ShowDialog() == true)
      // ReSharper restore RedundantBoolCompare
      {
        GuiData.Instance.Project.ProjectDescription.Notes.Insert(0, noteDialog.Note);
      }
    }

    /// <summary>
    /// the OK button was pressed ==> close the window
    /// </summary>
    private void OnOK(object sender, RoutedEventArgs e)
    {
      Close();
    }

    #endregion



    #region Fields

    private readonly RelayCommand myDeleteCommand;

    #endregion
  }
}
