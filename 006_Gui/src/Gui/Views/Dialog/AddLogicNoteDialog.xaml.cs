using System.Windows;
using MeldaRo.Gui.Tools;

namespace MeldaRo.Gui.Views.Dialog
{
  /// <summary>
  /// Edits the text of a note (on a logic page, or a new one of the project description).
  /// </summary>
  internal partial class AddLogicNoteDialog : ModalWindow
  {
    public AddLogicNoteDialog()
      : base(null)
    {
      InitializeComponent();
    }

    /// <summary>
    /// the text of the note
    /// </summary>
    public string Text
    {
      get { return myTextBox.Text; }
      set { myTextBox.Text = value; }
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
      myTextBox.Focus();
    }

    private void OnOK(object sender, RoutedEventArgs e)
    {
      DialogResult = true;
    }
  }
}
