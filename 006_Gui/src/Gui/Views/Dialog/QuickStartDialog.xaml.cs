namespace MeldaRo.Gui.Views.Dialog
{
  using System.Reflection;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Navigation;
  using Tools;
  using HelpLibrary;
  
  /// <summary>
  /// Displays the Quick Start screen in a HTML control
  /// </summary>
  public partial class QuickStartDialog : ModalWindow
  {
    /// <summary>
    /// Help name for navigation
    /// </summary>
    public static string QuickStartHelpName = "QuickStart";
    private bool myDeactivatedScriptErrors;

    /// <summary>
    /// Initializes a new instance of the <see cref="QuickStartDialog"/> class.
    /// </summary>
    public QuickStartDialog()
      : base(null)
    {
      InitializeComponent();

      // get help file name
      var address = new System.Uri(HelpContentProvider.GetHtmlHelpName(QuickStartHelpName));

      myWebBrowser.Navigate(address.AbsoluteUri);
    }

    /// <summary>
    /// Mies the webrowser on navigated.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="System.Windows.Navigation.NavigationEventArgs"/> instance containing the event data.</param>
    private void MyWebrowserOnNavigated(object sender, NavigationEventArgs e)
    {
      // only hide script errors once
      if (this.myDeactivatedScriptErrors)
      {
        return;
      }

      FieldInfo fiComWebBrowser = typeof(WebBrowser).GetField(
        "_axIWebBrowser2",
        BindingFlags.Instance | BindingFlags.NonPublic);

      if (fiComWebBrowser == null)
      {
        return;
      }

      object objComWebBrowser = fiComWebBrowser.GetValue(sender as WebBrowser);

      if (objComWebBrowser == null)
      {
        return;
      }

      objComWebBrowser.GetType().InvokeMember("Silent", BindingFlags.SetProperty, null, objComWebBrowser, new object[] { true });

      myDeactivatedScriptErrors = true;
    }
  }
}
