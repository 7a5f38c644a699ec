namespace MeldaRo.Gui.Views.Dialog
{
  using System;
  using System.ComponentModel;
  using System.Diagnostics;
  using System.Reflection;
  using System.Windows.Controls;
  using Gui;
  using HelpLibrary;
  using ProjectConfiguration;
  using MeldaRo.Tools;

  /// <summary>
  /// Window for viewing the help in HTML format.
  /// </summary>
  public sealed partial class HTMLHelpContentViewerDialog
  {
    /// <summary>
    /// The help window name
    /// </summary>
    private const string HelpWindowName = "HelpWindow";

    /// <summary>
    /// Backing field.
    /// </summary>
    private bool myDeactivatedScriptErrors;

    /// <summary>
    /// Backing field.
    /// </summary>
    private Project myProject;
    
    /// <summary>
    /// Closing handler
    /// </summary>
    public event EventHandler<EventArgs> CloseWindow;

    /// <summary>
    /// Initializes a new instance of the <see cref="HTMLHelpContentViewerDialog"/> class.
    /// </summary>
    public HTMLHelpContentViewerDialog()
    {
      InitializeComponent();

      myWebrowser.Navigated += (s, e) => HideScriptErrors(myWebrowser, true);

      GuiData.Instance.ProjectChanged += InstanceOnProjectChanged;
      InstanceOnProjectChanged();

      UserConfiguration.RestoreWindowPosition(
        this, HelpWindowName, new System.Drawing.Rectangle((int)Left, (int)Top, (int)Width, (int)Height));
    }

    /// <summary>
    /// Raises the <see cref="E:System.Windows.Window.Closed"/> event.
    /// </summary>
    /// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
    protected override void OnClosed(EventArgs e)
    {
      base.OnClosed(e);

      this.myProject.PropertyChanged -= ProjectOnPropertyChanged;
    }

    /// <summary>
    /// Stores dialog position in settings
    /// </summary>
    /// <param name="sender">Window</param>
    /// <param name="e">Event args</param>
    private void HelpContentViewerDialogOnClosing(object sender, CancelEventArgs e)
    {
      // store the position and size
      UserConfiguration.StoreWindowPosition(this, HelpWindowName);
      if (this.CloseWindow != null)
      {
        this.CloseWindow(this, null);
      }
      else
      {
        this.Close();
      }
    }

    /// <summary>
    /// Calls this when the project changed.
    /// </summary>
    private void InstanceOnProjectChanged()
    {
      if (this.myProject != null)
      {
          this.myProject.PropertyChanged -= this.ProjectOnPropertyChanged;
      }

      this.myProject = GuiData.Instance.Project;
      myProject.PropertyChanged += ProjectOnPropertyChanged;
    }
    
    /// <summary>
    /// Mies the pdf viewer on context menu opening.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="System.Windows.Controls.ContextMenuEventArgs" /> instance containing the event data.</param>
    private void MyPdfViewerOnContextMenuOpening(object sender, ContextMenuEventArgs e)
    {
      // do not allow a context menu
      e.Handled = true;
    }

    /// <summary>
    /// Called when [close clicked].
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The e.</param>
    private void OnCloseClicked(object sender, System.Windows.RoutedEventArgs e)
    {
      this.Close();
    }

    /// <summary>
    /// Called when [manual click].
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
    private void OnManualClick(object sender, System.Windows.RoutedEventArgs e)
    {
      try
      {
        Process.Start(HelpContentProvider.GetHtmlHelpName(GuiData.Instance.Project.CurrentConfigurationItem.HelpResourceName));
      }
      catch (Exception)
      {
        ErrorTypes.HtmlHelpNotFoundError.Show();
      }
    }

    /// <summary>
    /// Method to change the help content if project changed
    /// </summary>
    /// <param name="sender">Project (Play window)</param>
    /// <param name="propertyChangedEventArgs">EventArgs</param>
    private void ProjectOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
    {
      if (propertyChangedEventArgs.PropertyName == "CurrentConfigurationItem")
      {
        // do lazy loading otherwise the Help could show up the wrong info
        this.Dispatcher.BeginInvoke(
            new Action(
            () =>
            {
              this.SetHelpContent();
            }));
      }
    }

    /// <summary>
    /// Whether navigating to the help content is enabled.
    /// </summary>
    private bool myHasLastHelpFlag = true;

    /// <summary>
    /// Resource name of the last shown help.
    /// </summary>
    private string myLastHelp = "UnusedHelpName";

    /// <summary>
    /// Sets the help content.
    /// </summary>
    public void SetHelpContent()
    {
      string resourceName;

      if (myKeepSync.IsChecked == false)
      {
        return;
      }

      resourceName = GuiData.Instance.Project.CurrentConfigurationItem.HelpResourceName;
      if (!this.myLastHelp.Equals(resourceName))
      {
        string htmlHelpName = HelpContentProvider.GetHtmlHelpName(resourceName);
        if (htmlHelpName.EndsWith("index.html") && myWebrowser.IsLoaded)
        {
          return;
        }
        
        if(!string.IsNullOrEmpty(htmlHelpName) && htmlHelpName.Substring(1, 2) == ":\\")
        {
          htmlHelpName = string.Format("\\\\127.0.0.1\\{0}$\\{1}", htmlHelpName.Substring(0, 1).ToLower(), htmlHelpName.Remove(0, 3));
        }
          
        if (myHasLastHelpFlag)
        {
          myWebrowser.Navigate(htmlHelpName);
          
          this.Title = string.Format("{0} {1}", MeldaRo.Gui.Resources.Resource.GuiHelpButtonText, GuiData.Instance.Project.CurrentConfigurationItem.Header);
        }

      }

      this.myLastHelp = resourceName;
    }

    /// <summary>
    /// Turns the specified script errors on or off.
    /// </summary>
    public void HideScriptErrors(WebBrowser wb, bool Hide)
    {
      if (myDeactivatedScriptErrors)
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

      object objComWebBrowser = fiComWebBrowser.GetValue(wb);

      if (objComWebBrowser == null)
      {
        return;
      }

      objComWebBrowser.GetType().InvokeMember("Silent", BindingFlags.SetProperty, null, objComWebBrowser, new object[] { Hide });

      myDeactivatedScriptErrors = true;
    }
  }
}
