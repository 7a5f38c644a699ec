using MeldaRo.Gui.Resources;
using MeldaRo.ProjectConfiguration;

namespace MeldaRo.Gui.Views.Dialog
{
  /// <summary>
  /// Asks for the text of a new note of the project description; the note carries the current user.
  /// </summary>
  internal sealed class AddNoteDialog : AddLogicNoteDialog
  {
    public AddNoteDialog()
    {
      Title = Resource.GuiDescriptionAddNoteTitle;
    }

    /// <summary>
    /// the note the user wrote
    /// </summary>
    public ProjectDescriptionViewModel.Note Note
    {
      get { return new ProjectDescriptionViewModel.Note { Text = Text, User = GuiData.Instance.UserManagement.CurrentUser.UserName }; }
    }
  }
}
