/*
 * Modal dialog that shows the passed text as its label, puts the cursor in the name box once
 * loaded, and on OK stores the box text in EnteredName and ends with a true result. Cancel or any
 * other close leaves EnteredName unset and the result false.
 */
using System;
using System.Windows;
using MeldaRo.Gui.Tools;
using System.Windows.Controls;

namespace MeldaRo.Gui.Views.Dialog
{
  /// <summary>
  /// Interaction logic for EnterNameDialog.xaml
  /// </summary>
  sealed partial class EnterNameDialog : ModalWindow
  {
    #region Constructor

    public EnterNameDialog(string type)
      : base(null)
    {
      InitializeComponent();
      myTextBlock.Text = type;
    }

    #endregion



    #region Properties

    /// <summary>
    /// the name the user entered
    /// </summary>
    public string EnteredName
    {
      get;
      private set;
    }

    #endregion



    #region [Event-Handler] Methods

    private void CustomFunctionBlockDialogOnLoaded(object sender, RoutedEventArgs e)
    {
      myNameTextBox.Focus();
    }

    private void OnCancel(object sender, RoutedEventArgs e)
    {
      DialogResult = false;
    }

    private void OnClosed(object sender, EventArgs e)
    {
      if (!DialogResult.HasValue)
      {
        DialogResult = false;
      }
    }

    /// <summary>
    /// the ok button was clicked
    /// </summary>
    private void OnOK(object sender, RoutedEventArgs e)
    {
      // Stored here so the caller can read it after ShowDialog returns; setting DialogResult then
      // closes the modal window.
      EnteredName = myNameTextBox.Text;
      DialogResult = true;
    }

    #endregion
  }
}
