using System.Windows;
using MeldaRo.Gui.Tools;
using MeldaRo.ProjectConfiguration;

namespace MeldaRo.Gui.Views.Dialog
{
  /// <summary>
  /// Asks for the text of a new note of the project description; the note carries the current user.
  /// </summary>
  internal sealed partial class AddNoteDialog : ModalWindow
  {
    public AddNoteDialog()
      : base(null)
    {
      InitializeComponent();
    }

    /// <summary>
    /// the note the user wrote
    /// </summary>
    public ProjectDescriptionViewModel.Note Note { get; private set; }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
      myTextBox.Focus();
    }

    private void OnOK(object sender, RoutedEventArgs e)
    {
      Note = new ProjectDescriptionViewModel.Note
      {
        Text = myTextBox.Text,
        User = GuiData.Instance.UserManagement.CurrentUser.UserName
      };
      DialogResult = true;
    }
  }
}
