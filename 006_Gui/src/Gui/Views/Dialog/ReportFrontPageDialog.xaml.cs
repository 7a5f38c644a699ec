namespace MeldaRo.Gui.Views.Dialog
{
  using System;
  using System.Text;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Media.Imaging;
  using Gui;
  using MeldaRo.Tools;

  /// <summary>
  /// User input dialog for words/styles on protocol
  /// </summary>
  public partial class ReportFrontPageDialog
  {
    /// <summary>
    /// Maximum allowed width of configured report front page image. Shape is kept.
    /// </summary>
    private const int MaxImageWidth = 256;

    /// <summary>
    /// Maximum allowed height of configured report front page image. Shape is kept.
    /// </summary>
    private const int MaxImageHeight = 128;

    /// <summary>
    /// Address lines text boxes.
    /// </summary>
    private readonly TextBox[] myAddressTextBoxes;

    /// <summary>
    /// Whether an image was chosen or reset; else the settings keep theirs (a blank one stays "no logo").
    /// </summary>
    private bool myIsImageChanged;

    /// <summary>
    /// Initializes a new instance of the <see cref="ReportFrontPageDialog"/> class.
    /// </summary>
    public ReportFrontPageDialog() : base(null)
    {
      InitializeComponent();
      // This must come after InitializeComponent, which creates the named text boxes.
      myAddressTextBoxes = new[] { myAddressLine1, myAddressLine2, myAddressLine3, myAddressLine4 };

      this.DataContextChanged += this.OnDataContextChanged;
    }

    /// <summary>
    /// Handle usage of add image button.
    /// </summary>
    /// <param name="sender">Event sender.</param>
    /// <param name="e">Event arguments.</param>
    private void ChooseImageOnClick(object sender, RoutedEventArgs e)
    {
      var dialog = new System.Windows.Forms.OpenFileDialog { Filter = FileConstants.FileFilterImages };
      if (System.Windows.Forms.DialogResult.OK == dialog.ShowDialog())
      {
        try
        {
          var uri = new Uri(dialog.FileName);
          // The image is first fitted to the height limit; if it is still wider than 256, it is
          // decoded again, fitted to the width instead. Since shape is kept, a 1000×200 image at
          // height 128 would be 640 wide, so it ends up 256×51.
          var bitmap = ImageTools.DecodeImage(uri, null, MaxImageHeight);
          if (bitmap.PixelWidth > MaxImageWidth)
          {
            bitmap = ImageTools.DecodeImage(uri, null, 0, MaxImageWidth);
          }

          myImage.Source = bitmap;
          myIsImageChanged = true;
        }
        catch (Exception exception)
        {
          // A failed decode leaves the shown image and the change flag as they were.
          MsgBox.Show(exception.Message, string.Empty, MessageBoxButton.OK, MessageBoxImage.Error);
        }
      }
    }

    /// <summary>
    /// Handles clicks on Cancel button.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">Arguments.</param>
    private void OnCancel(object sender, RoutedEventArgs e)
    {
      this.DialogResult = false;
    }

    /// <summary>
    /// Handles the DataContextChanged event of the OnDataContextChanged control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="dependencyPropertyChangedEventArgs">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
    private void OnDataContextChanged(
      object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
    {
      var settings = (ReportFrontPageSettings)this.DataContext;
      this.InitDataFromReportFrontPageSettings(settings);
    }

    /// <summary>
    /// Initializes input data from settings.
    /// </summary>
    /// <param name="settings">Settings defining initial values.</param>
    private void InitDataFromReportFrontPageSettings(ReportFrontPageSettings settings)
    {
      myImage.Source = ImageTools.ToImage(settings.Image);
      myCompanyName.Text = settings.Company.Content;
      myCompanyStyle.SelectedFontColor = settings.Company.FontColor;
      myCompanyStyle.SelectedFontSize = settings.Company.FontSize;

      string[] addressLines = settings.Address.Content.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
      for (int i = 0; i < myAddressTextBoxes.Length; i++)
      {
        // Stored lines beyond the fourth are dropped, and boxes without a matching line are
        // cleared.
        myAddressTextBoxes[i].Text = i < addressLines.Length ? addressLines[i] : string.Empty;
      }

      myAddressStyle.SelectedFontColor = settings.Address.FontColor;
      myAddressStyle.SelectedFontSize = settings.Address.FontSize;
    }

    /// <summary>
    /// Handles clicks on OK button.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">Arguments.</param>
    private void OnOK(object sender, RoutedEventArgs e)
    {
      // OK edits the bound settings object in place, while Cancel leaves it untouched.
      var settings = (ReportFrontPageSettings)this.DataContext;
      if (myIsImageChanged)
      {
        // This is skipped unless an image was picked or reset, so the stored bytes are left as
        // they are.
        settings.Image = ImageTools.GetBytes((BitmapImage)myImage.Source);
      }
      settings.Company.Content = myCompanyName.Text;
      settings.Company.FontColor = myCompanyStyle.SelectedFontColor;
      settings.Company.FontSize = myCompanyStyle.SelectedFontSize;
      
      var addressBuilder = new StringBuilder();
      foreach (var line in this.myAddressTextBoxes)
      {
        // AppendLine also ends the last line with a newline, so four lines "A","B","","" are
        // stored as "A\r\nB\r\n\r\n\r\n". On reload, Split then yields five parts, and the fifth
        // is dropped by the four-box loop.
        addressBuilder.AppendLine(line.Text);
      }

      settings.Address.Content = addressBuilder.ToString();
      settings.Address.FontColor = myAddressStyle.SelectedFontColor;
      settings.Address.FontSize = myAddressStyle.SelectedFontSize;

      this.DialogResult = true;
    }

    /// <summary>
    /// Handle usage of reset button.
    /// </summary>
    /// <param name="sender">Event sender.</param>
    /// <param name="e">Event arguments.</param>
    private void OnReset(object sender, RoutedEventArgs e)
    {
      var settings = (ReportFrontPageSettings)this.DataContext;
      this.InitDataFromReportFrontPageSettings(settings.DefaultSettings);
      // This is set so that OK writes the default image, even though no file was chosen.
      myIsImageChanged = true;
    }
  }
}
