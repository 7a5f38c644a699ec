/*
 * Modal dialog with two check boxes; after OK sets a true result, callers read their states
 * through CpuToNetwork and NetworkToCpu.
 */
namespace MeldaRo.Gui.Views.Dialog
{
  /// <summary>
  /// Interaction logic for GatewayConfigurationDialog.xaml
  /// </summary>
  public partial class GatewayConfigurationDialog
  {
    #region Constructor

    public GatewayConfigurationDialog()
      : base(null)
    {
      InitializeComponent();
    }

    #endregion



    #region Properties

    public bool CpuToNetwork
    {
      get
      {
        // An undetermined check box state (null) counts as false, so the caller always gets a
        // plain bool.
        if (myCpuToNetwork.IsChecked != null)
        {
          return myCpuToNetwork.IsChecked.Value;
        }

        return false;
      }
    }

    public bool NetworkToCpu
    {
      get
      {
        if (myNetworkToCpu.IsChecked != null)
        {
          return myNetworkToCpu.IsChecked.Value;
        }

        return false;
      }
    }
    
    #endregion
    


    #region [Event-Handler] Methods

    /// <summary>
    /// ok button was pressed and selection was made
    /// </summary>
    private void OkOnClick(object sender, System.Windows.RoutedEventArgs e)
    {
      // Setting DialogResult closes the modal dialog and makes ShowDialog return true.
      DialogResult = true;
    }

    #endregion
  }
}
