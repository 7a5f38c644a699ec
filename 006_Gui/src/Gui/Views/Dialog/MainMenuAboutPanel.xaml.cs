/*
 * Shows the program version with its revision in brackets, the entry assembly's build time read
 * from its file header, and the program name with an italic middle part. Its links and buttons
 * open the license, support, update and quick start dialogs. The support mail is only sent when
 * its dialog returns true.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Documents;
using System.Windows.Navigation;
using MeldaRo.HelpLibrary;
using MeldaRo.Tools;

namespace MeldaRo.Gui.Views.Dialog
{
  /// <summary>
  /// Interaction logic for MainMenuAboutPanel.xaml
  /// </summary>
  public partial class MainMenuAboutPanel
  {
    #region Constructor

    /// <summary>
    /// default constructor
    /// </summary>
    public MainMenuAboutPanel()
    {
      InitializeComponent();
      Version = string.Format("{0} [{1}]", VersionTools.GetCurrentVersion(), VersionTools.GetSvnVersion());
      Date = RetrieveLinkerTimestamp();

      myProgrammName.Inlines.Add(new Run(MeldaRo.Gui.Resources.Resource.GuiAboutProjectText + " "));
      myProgrammName.Inlines.Add(new Italic(new Run(MeldaRo.Tools.Resources.Resource.ToolsProgramNameItalicPart)));
      myProgrammName.Inlines.Add(new Run(MeldaRo.Tools.Resources.Resource.ToolsProgramNameNormalPart));
    }

    #endregion



    #region Properties

    /// <summary>
    /// the date this dll was compiled
    /// </summary>
    public DateTime Date { get; private set; }

    /// <summary>
    /// the version number of MeldaRo
    /// </summary>
    public string Version { get; private set; }

    #endregion



    #region Methods

    /// <summary>
    /// pick up the build date of this assembly
    /// http://stackoverflow.com/questions/1600962/displaying-the-build-date/1600990#1600990
    /// </summary>
    private static DateTime RetrieveLinkerTimestamp()
    {
      // Only the first 2048 bytes of the entry executable are read; both offsets used below must
      // fall inside them, or BitConverter throws.
      string filePath = Assembly.GetEntryAssembly().Location;
      var buffer = new byte[2048];

      Stream stream = null;
      try
      {
        stream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
        stream.Read(buffer, 0, 2048);
      }
      finally
      {
        if (stream != null)
        {
          stream.Close();
        }
      }

      // The int at byte 60 gives the position of a second header, and the int 8 bytes past that
      // position is taken as seconds since 1970.
      int i = BitConverter.ToInt32(buffer, 60);
      int secondsSince1970 = BitConverter.ToInt32(buffer, i + 8);

      var dt = new DateTime(1970, 1, 1, 0, 0, 0); // epoche is 01.01.1970
      // The hours of the local UTC offset are added afterwards to show local time, e.g. 3600
      // seconds with a +2:00 offset gives 03:00 on 1 January 1970.
      dt = dt.AddSeconds(secondsSince1970);
      dt = dt.AddHours(TimeZone.CurrentTimeZone.GetUtcOffset(dt).Hours);
      return dt;
    }

    #endregion



    #region [Event-Handler] Methods

    /// <summary>
    /// this event is called on clicking on a hyperlink
    /// </summary>
    private void HyperlinkOnRequestNavigate(object sender, RequestNavigateEventArgs e)
    {
      // Starts the link's absolute URI as a process so the system opens it; marking the event
      // handled keeps the hosting control from navigating itself.
      Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
      e.Handled = true;
    }

    private void OnClickLicenceInformation(object sender, System.Windows.RoutedEventArgs e)
    {
      new LicenceInformationDialog()
      {
        PdfContent = HelpContentProvider.GetLicenceStream(),
        Title = MeldaRo.Gui.Resources.Resource.GuiLicenseDialogHeader
      }.ShowDialog();
    }

    private void OnClickSupportRequest(object sender, System.Windows.RoutedEventArgs e)
    {
      var dialog = new SendMailDialog();
      if (dialog.ShowDialog() == true)
      {
        dialog.SendMail();
      }
    }

    private void OnClickUpdate(object sender, System.Windows.RoutedEventArgs e)
    {
      new UpdateDialog().ShowDialog();
    }

    private void OnClickVersionInformation(object sender, System.Windows.RoutedEventArgs e)
    {
      new QuickStartDialog().ShowDialog();
    }

    #endregion
  }
}
