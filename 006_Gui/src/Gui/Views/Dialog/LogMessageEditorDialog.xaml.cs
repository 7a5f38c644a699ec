using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using MeldaRo.Gui.Tools;
using MeldaRo.ProjectConfiguration;

namespace MeldaRo.Gui.Views.Dialog
{
  /// <summary>
  /// Edits copies of the log messages of the project; OK takes the changed ones over into the project.
  /// </summary>
  internal sealed partial class LogMessageEditorDialog : ModalWindow
  {
    private readonly List<LogMessageViewModel> myMessages;

    public LogMessageEditorDialog()
      : base(null)
    {
      InitializeComponent();

      myMessages = GuiData.Instance.Project.LogMessages.Select(message => (LogMessageViewModel)message.Clone()).ToList();
      myMessagesGrid.ItemsSource = myMessages;
    }

    public static Array SeverityValues
    {
      get { return Enum.GetValues(typeof(LogMessageViewModel.Severities)); }
    }

    private void OnOK(object sender, RoutedEventArgs e)
    {
      myMessagesGrid.CommitEdit();
      foreach (LogMessageViewModel original in GuiData.Instance.Project.LogMessages)
      {
        LogMessageViewModel edited = myMessages.FirstOrDefault(original.Equals);
        if (edited != null && (edited.Message != original.Message || edited.Severity != original.Severity))
        {
          original.Update(edited);
        }
      }
      DialogResult = true;
    }
  }
}
