using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Security;
using System.Security.Cryptography;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Xml.Linq;

using NLog;

using MeldaRo.Global.Contracts;

using Microsoft.Win32;
using CultureInfo = System.Globalization.CultureInfo;
using Rectangle = System.Drawing.Rectangle;
using Screen = System.Windows.Forms.Screen;

namespace MeldaRo.Tools
{
  /// <summary>
  /// The user's preferences for Meldaro.
  /// Use the <see cref="Instance"/> property for instantiating the singleton.
  /// </summary>
  public sealed class UserConfiguration
  {

    #region internal structures


    public sealed class StationIp : INotifyPropertyChanged
    {

      private string myIp;

      private string myName;

      public string Ip {
        get { return myIp; }
        set {
          myIp = value;
          NotifyPropertyChanged("Ip");
        }
      }

      public string Name {
        get { return myName; }
        set {
          myName = value;
          NotifyPropertyChanged("Name");
        }
      }

      #region INotifyPropertyChanged implementation

      public event PropertyChangedEventHandler PropertyChanged;

      public void NotifyPropertyChanged(string nameOfProperty)
      {
        if (PropertyChanged != null)
        {
          PropertyChanged(this, new PropertyChangedEventArgs(nameOfProperty));
        }
      }

      #endregion
    }

    #endregion

    #region registry keys constants

    /// <summary>
    /// If one or more characters are in a station name they need to be separated with this character from the ip.
    /// Without the delimiter it is no valid.
    /// </summary>
    private const char ConfigurableStationDelimiter = '#';

    /// <summary>
    /// The number of remembered recent projects
    /// which are kept on the start page.
    /// </summary>
    private const int NumberOfRecentProjects = 8;

    private const string TRUE = "True";

    private const string FALSE = "False";

    private const string Subkey = @"SOFTWARE\Bribelia Electric GmbH\meldaRo6\Settings";
    private const string PROXY_SUBKEY = "Proxy";
    private const string AutoLogOutEnabledKey = "Auto Log Out Enabled";
    private const string AutoLogOutIntervalKey = "Auto Log Out Interval";
    private const string AutoSaveEnabledKey = "Auto Save Enabled";
    private const string AutoSaveIntervalKey = "Auto Save Interval";
    private const string ConfigurableStationIpKey = "Configurable Station {0:D02}";
    private const string DiagnosticUpdateIntervalKey = "Diagnostic Update Interval";
    private const string GatewayKey = "GatewaySchema";
    private const string HardwareFavoritesKey = "Hardware Favorites";
    private const string LanguageKey = "Language";
    private const string LogicFavoritesKey = "Logic Favorites";
    private const string RecentProjectsKey = "RecentProjects {0:D02}";
    private const string ReportFrontPageKey = "ReportFrontPage";
    private const string ShowJumpOversKey = "Use JumpOvers";
    private const string ShowStartDialogKey = "Show Start Dialog";
    private const string TagNameKey = "TagNameSchema";
    private const string UseOpenSpaceGeneratorKey = "Use OpenSpace Generator";
    private const string SHOW_GRID_KEY = "Show Grid";
    private const string SHOW_IO_TEXT_KEY = "Show IO Text";
    private const string CHECK_FOR_UPDATES_INTERVAL_KEY = "Check For Updates";
    private const string SHOW_UPDATES_IN_TITLE_BAR_KEY = "Show Updates In Title Bar";
    private const string LAST_CHECK_FOR_UPDATES_KEY = "Checked for Updates on";
    private const string HELP_VERSION_KEY = "Help version";

    private const string DEFAULT_STATION_CAPABILITIES = "Default Station Capabilities";
    private const string ALLOW_AUTOMATIC_DOWNGRADES = "Allow Automatic Downgrades";
    private const string DEFAULT_TERMINAL_TYPE = "Default Terminal Type";

    private const string SHOW_LATEST_MODULES_ONLY = "Show only latest Modules by default";
    private const string SHOW_FILTER_IN_MODULES_VIEW = "Show filter in Modules View";
    private const string AUTOMATIC_MODULE_CONFIGURATION_ACTIVATED_IN_NEW_PROJECTS = "Automatic Module configuration activated in new projects";
    private const string AUTOMATIC_MODULE_CONFIGURATION_ACTIVATED_IN_LOADED_PROJECTS = "Automatic Module configuration activated in loaded projects";
    private const string EXPAND_MODULE_VIEW_AFTER_PLACEMENT = "Expand module view after placement";

    private const string PROXY_USAGE = "Use Proxy";
    private const string PROXY_NEEDS_AUTHENTICATION = "Use Authentication";
    private const string PROXY_URL = "URL";
    private const string PROXY_PORT = "Port";
    private const string PROXY_USER = "Username";
    private const string PROXY_PASSWORD1 = "PassKey 1";
    private const string PROXY_PASSWORD2 = "PassKey 2";
    private const string PROXY_DOMAIN = "Domain";

    private const string UPDATESERVERURL_KEY = "Update Server URL";

    private const string DOWNLOADMANUALSURL_KEY = "Download Manuals URL";
    private const string ENABLE_COMPATIBILITY_MODE = "EnableCompatibilityMode";
    private const string CUSTOM_LAYOUT_KEY = "CustomLayout";
    private const string USE_DEFAULT_LAYOUT_KEY = "UseDefaultLayout";
    private const string DEFAULT_LAYOUT_KEY = "DefaultLayout";
    private const string ShowQuickstartDialogKey = "Show Quickstart Dialog";


    #endregion

    /// <summary>
    /// Contains the default values.
    /// Every configuration/registry key should be present here with its default value.
    /// </summary>
    public static readonly Dictionary<string, object>
        DEFAULTS = new Dictionary<string, object>
            {
              {AutoLogOutEnabledKey, FALSE},
              {AutoLogOutIntervalKey, 5},
              {AutoSaveEnabledKey, TRUE},
              {AutoSaveIntervalKey, 5},
              {ConfigurableStationIpKey, string.Empty},
              {DiagnosticUpdateIntervalKey, 5},
              {GatewayKey, string.Empty},
              {HardwareFavoritesKey, string.Empty},
              {LanguageKey, string.Empty},
              {LogicFavoritesKey, string.Empty},
              {RecentProjectsKey, string.Empty},
              {ReportFrontPageKey, string.Empty},
              {ShowJumpOversKey, FALSE},
              {ShowStartDialogKey, TRUE},
              {TagNameKey, string.Empty},
              {UseOpenSpaceGeneratorKey, FALSE},
              {UPDATESERVERURL_KEY, "http://downloads.example/meldaro6/VersionInfo.sp6.xml"},
              {DOWNLOADMANUALSURL_KEY, "http://downloads.example/meldaro6/manuals/"},
              {CHECK_FOR_UPDATES_INTERVAL_KEY, CheckForUpdatesInterval.OnEveryStart},
              {LAST_CHECK_FOR_UPDATES_KEY, 0},
              {SHOW_UPDATES_IN_TITLE_BAR_KEY, TRUE},
              {HELP_VERSION_KEY, string.Empty},
              {AUTOMATIC_MODULE_CONFIGURATION_ACTIVATED_IN_NEW_PROJECTS, TRUE},
              {AUTOMATIC_MODULE_CONFIGURATION_ACTIVATED_IN_LOADED_PROJECTS, FALSE},
              {EXPAND_MODULE_VIEW_AFTER_PLACEMENT, FALSE},
              {PROXY_USAGE, ProxyUsage.NoProxy},
              {PROXY_URL, String.Empty},
              {PROXY_PORT, String.Empty},
              {PROXY_NEEDS_AUTHENTICATION, FALSE},
              {PROXY_USER, String.Empty},
              {PROXY_PASSWORD1, new byte[0]},
              {PROXY_PASSWORD2, new byte[0]},
              {PROXY_DOMAIN, String.Empty},
              {ENABLE_COMPATIBILITY_MODE, FALSE},
              {SHOW_GRID_KEY, TRUE},
              {SHOW_IO_TEXT_KEY, FALSE},
              {DEFAULT_LAYOUT_KEY, String.Empty},
              {USE_DEFAULT_LAYOUT_KEY, TRUE},
              {CUSTOM_LAYOUT_KEY, String.Empty},
              {DEFAULT_STATION_CAPABILITIES, String.Empty},
              {ALLOW_AUTOMATIC_DOWNGRADES, TRUE},
              {DEFAULT_TERMINAL_TYPE, TerminalTypes.ModularSafetyController_520C_3XP0 },
              {SHOW_LATEST_MODULES_ONLY, TRUE},
              {SHOW_FILTER_IN_MODULES_VIEW, TRUE},
              {ShowQuickstartDialogKey, TRUE}
            };

    public enum CheckForUpdatesInterval
    {
      Disabled = 0,
      OnEveryStart = 1,
      OnStartOnceAWeek = 2,
      OnStartOnceAMonth = 3
    }

    public enum ProxyUsage
    {
      NoProxy = 0,
      UseSystemSettings = 1,
      UseProxy = 2
    }

    /// <summary>
    /// Logger for logging exceptions.
    /// </summary>
    static Logger Logger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// The time in minutes after which MeldaRo automatically logs out.
    /// </summary>
    private int myAutoLogOutInterval;

    /// <summary>
    /// The time in minutes in which the autosave triggers.
    /// </summary>
    private int myAutoSaveInterval;

    /// <summary>
    /// The contained configurable station entries.
    /// </summary>
    public List<StationIp> ConfiguredStationIps { get; set; }

    /// <summary>
    /// The language the users has chosen.
    /// </summary>
    public CultureInfo CultureInfo { get; set; }

    /// <summary>
    /// The time in seconds in which the Diagnostic view updates its display.
    /// </summary>
    private int myDiagnosticUpdateInterval;

    /// <summary>
    /// This schema is used to generated SymbolicTagNames of hardware devices
    /// and their I/Os.
    /// </summary>
    private string myGatewaySchema;

    /// <summary>
    /// The favourite items of the Hardware toolbox.
    /// </summary>
    private string myHardwareFavorites;

    /// <summary>
    /// If <c>true</c> MeldaRo should automatically log the user out
    /// with an otherwise idle MeldaRo.
    /// </summary>
    private bool myIsAutoLogoutEnabled;

    /// <summary>
    /// If <c>true</c> MeldaRo should automatically save the project
    /// after the specified interval (see <see cref="AutoSaveInterval"/>).
    /// </summary>
    private bool myIsAutosaveEnabled;

    /// <summary>
    /// The favourite items of the Logic toolbox.
    /// </summary>
    private string myLogicFavorites;

    /// <summary>
    /// Holds whether the dialog on startup is shown or not.
    /// </summary>
    private bool myShowStartDialog;

    /// <summary>
    /// This schema is used to generated SymbolicTagNames of hardware devices
    /// and their I/Os.
    /// </summary>
    private string myTagNameSchema;

    /// <summary>
    /// If <c>true</c> MeldaRo uses virtual jumpovers for signal lines
    /// which are drawn over a large distance.
    /// </summary>
    private bool myUseJumpOversForConnections;

    /// <summary>
    /// If <c>true</c> use the OpenSpace generator to generate OpenSpace files.
    /// </summary>
    private bool myUseOpenSpaceGenerator;

    /// <summary>
    /// The URL for the update server.
    /// </summary>
    private string myUpdateServerURL;

    /// <summary>
    /// The URL for the site from which the manuals can be downloaded.
    /// </summary>
    private string myDownloadManualsURL;

    /// <summary>
    /// If true, enable the backround grid of the drawing area.
    /// </summary>
    private bool myShowGrid;

    /// <summary>
    /// If true, enable text display under I/O objects.
    /// </summary>
    private bool myShowIOText;

    /// <summary>
    /// Defines how MELDARO checks for available updates. Update Info is still resolved in
    /// description view if Interval is set to disabled.
    /// </summary>
    private CheckForUpdatesInterval myCheckForUpdates;

    /// <summary>
    /// If true, the title bar indicates that there are updates for MELDARO available.
    /// </summary>
    private bool myShowUpdatesInTitlebar;

    /// <summary>
    /// Content of default station capabilities which eventually should be used when explicitly committed.
    /// </summary>
    private string myDefaultStationCapabilities;

    /// <summary>
    /// Contains a project's docking layout in the Visual Engineer
    /// </summary>
    private string myCustomDockingLayout;
    
    /// <summary>
    /// Contains meldaRo's standard docking layout in the Visual Engineer.
    /// </summary>
    private string myDefaultDockingLayout;

    /// <summary>
    /// indicates whether a proxy is used to connect to the internet, and if so with what settings
    /// </summary>
    private ProxyUsage myProxyUseProxy;

    /// <summary>
    /// URL of proxy
    /// </summary>
    private string myProxyURL;

    /// <summary>
    /// connection port of proxy
    /// </summary>
    private string myProxyPort;

    /// <summary>
    /// If MELDARO should try to authenticate with a proxy.
    /// </summary>
    private bool myProxyNeedsAuthentication;

    /// <summary>
    /// Username to authenticate at the proxy
    /// </summary>
    private string myProxyUsername;

    private string myProxyDomain;

    private bool myShowQuickstartDialog;
    /// <summary>
    /// the actual proxy object
    /// </summary>
    public IWebProxy ProxyConfiguration { get; private set; }

    public ProxyUsage ProxyUseProxy
    {
      get { return myProxyUseProxy; }
      set { myProxyUseProxy = value; }
    }

    public string ProxyURL
    {
      get { return myProxyURL; }
      set { myProxyURL = value; }
      
    }

    public string ProxyPort
    {
      get { return myProxyPort; }
      set { myProxyPort = value; }
   
    }

    public bool ProxyNeedsAuthentication
    {
      get { return myProxyNeedsAuthentication; }
      set { myProxyNeedsAuthentication = value; }
    
    }

    public string ProxyUsername
    {
      get { return myProxyUsername; }
      set { myProxyUsername = value; }

    }

    public SecureString ProxyPassword
    {
      get
      {
        RegistryKey subKey = OpenRegistry(PROXY_SUBKEY);

        byte[] bytes_password1 = subKey.GetValue<byte[]>(PROXY_PASSWORD1);
        byte[] bytes_password2 = subKey.GetValue<byte[]>(PROXY_PASSWORD2);
        
        subKey.Close();
        
        try
        {
          if (bytes_password1 != null && bytes_password2 != null)
          {
            SecureString password = new SecureString();
            byte[] raw_password = ProtectedData.Unprotect(bytes_password1, bytes_password2,
                                                          DataProtectionScope.CurrentUser);
            foreach (char c in Encoding.UTF8.GetString(raw_password))
            {
              password.AppendChar(c);
            }
            return password;
          }

        }
        catch (Exception)
        {
          return null;
        } 
        return null;
      }

      set
      {
        byte[] bytes_password2 = new byte[20];
        byte[] bytes_password1 = null;

        if (value != null)
        {
          using (RNGCryptoServiceProvider rng_provider = new RNGCryptoServiceProvider())
          {
            rng_provider.GetBytes(bytes_password2);
          }

          bytes_password1 = ProtectedData.Protect(ConvertToUNSecureByteArray(value), bytes_password2,
                                                    DataProtectionScope.CurrentUser);
        }

        RegistryKey subKey = OpenRegistry(PROXY_SUBKEY);
        subKey.SetValue(PROXY_PASSWORD1, bytes_password1 ?? new byte[1]);
        subKey.SetValue(PROXY_PASSWORD2, bytes_password2);
        subKey.Close();
      }
    }

    public string ProxyDomain
    {
      get { return myProxyDomain; }
      set { myProxyDomain = value; }
    }

    /// <summary>
    /// The default number of seconds after which MeldaRo automatically logs out.
    /// </summary>
    public int AutoLogOutInterval
    {
      get { return myAutoLogOutInterval; }
      set { myAutoLogOutInterval = value; }
    }

    /// <summary>
    /// The default number of minutes in which the autosave triggers.
    /// </summary>
    public int AutoSaveInterval
    {
      get { return myAutoSaveInterval; }
      set { myAutoSaveInterval = value; }
    }

    /// <summary>
    /// The time in seconds in which the Diagnostic view updates its display.
    /// </summary>
    public int DiagnosticUpdateInterval
    {
      get { return myDiagnosticUpdateInterval; }
      set { myDiagnosticUpdateInterval = value; }
    }

    /// <summary>
    /// This schema is used to generated SymbolicTagNames of hardware devices
    /// and their I/Os.
    /// </summary>
    public string GatewaySchema
    {
      get
      {
        if (string.IsNullOrWhiteSpace(myGatewaySchema))
        {
          return null;
        }
        return myGatewaySchema;
      }
      set { myGatewaySchema = value; }
    }

    /// <summary>
    /// The favourite items of the Hardware toolbox.
    /// </summary>
    public string HardwareFavorites
    {
      get
      {
        return myHardwareFavorites;
      }
      set
      {
        myHardwareFavorites = value;
      }
    }

    /// <summary>
    /// If <c>true</c> MeldaRo should automatically log the user out
    /// with an otherwise idle MeldaRo.
    /// </summary>
    public bool IsAutoLogoutEnabled
    {
      get { return myIsAutoLogoutEnabled; }
      set { myIsAutoLogoutEnabled = value; }
    }

    /// <summary>
    /// If <c>true</c> MeldaRo should automatically save the project
    /// after the specified interval (see <see cref="AutoSaveInterval"/>).
    /// </summary>
    public bool IsAutosaveEnabled
    {
      get { return myIsAutosaveEnabled; }
      set { myIsAutosaveEnabled = value; }
    }

    /// <summary>
    /// The favourite items of the Logic toolbox.
    /// </summary>
    public string LogicFavorites
    {
      get
      {
        return myLogicFavorites;
      }
      set
      {
        myLogicFavorites = value;
      }
    }

    /// <summary>
    /// Access to the recent projects.
    /// </summary>
    public ObservableCollection<FileWrapper> RecentProjects { get; private set; }

    private readonly ReportFrontPageSettings myReportFrontPage = new ReportFrontPageSettings {DefaultSettings = new ReportFrontPageSettings()};

    /// <summary>
    /// the configuration for the front page of printed reports
    /// </summary>
    public ReportFrontPageSettings ReportFrontPage
    {
      get { return myReportFrontPage; }
    }

    /// <summary>
    /// Holds whether the dialog on startup is shown or not.
    /// </summary>
    public bool ShowStartDialog
    {
      get
      {
        return myShowStartDialog;
      } 
      set
      {
        myShowStartDialog = value;
      }
    }

    public bool ShowQuickstartDialog
    {
      get { return myShowQuickstartDialog; }
      set
      {
        myShowQuickstartDialog = value;
      }
    }

    /// <summary>
    /// This schema is used to generated SymbolicTagNames of hardware devices
    /// and their I/Os.
    /// </summary>
    public string TagNameSchema
    {
      get
      {
        if (String.IsNullOrWhiteSpace(myTagNameSchema))
        {
          return null;
        }
        return myTagNameSchema;
      }
      set { myTagNameSchema = value; }
    }

    /// <summary>
    /// If <c>true</c> MeldaRo uses virtual jumpovers for signal lines
    /// which are drawn over a large distance.
    /// </summary>
    public bool UseJumpOversForConnections
    {
      get { return myUseJumpOversForConnections; }
      set { myUseJumpOversForConnections = value; }
    }

    /// <summary>
    /// If <c>true</c> use the OpenSpace generator to generate OpenSpace files.
    /// </summary>
    public bool UseOpenSpaceGenerator
    {
      get { return myUseOpenSpaceGenerator; }
      set { myUseOpenSpaceGenerator = value; }
    }

    /// <summary>
    /// If true, enable the backround grid of the drawing area.
    /// </summary>
    public bool ShowGrid
    {
      get {return myShowGrid; }
      set { myShowGrid = value; }
    }

    /// <summary>
    /// If true, display text under I/O objects.
    /// </summary>
    public bool ShowIOText
    {
      get {return myShowIOText; }
      set { myShowIOText = value; }
    }

    /// <summary>
    /// Holds a URL for the update server to get the current version info from.
    /// </summary>
    public string UpdateServerURL
    {
      get {return myUpdateServerURL;}
    }

    /// <summary>
    /// Download URL for manuals.
    /// </summary>
    public string DownloadManualsURL
    {
      get { return myDownloadManualsURL; }
    }

    /// <summary>
    /// Defines how MELDARO checks for  available updates.
    /// </summary>
    public CheckForUpdatesInterval CheckForUpdates
    {
      get {return myCheckForUpdates; }
      set { myCheckForUpdates = value; }
    }

    /// <summary>
    /// If true, the title bar indicates that there are updates for MELDARO available.
    /// </summary>
    public bool ShowUpdatesInTitleBar
    {
      get {return myShowUpdatesInTitlebar; }
      set { myShowUpdatesInTitlebar = value; }
    }

    public DateTime LastCheckedForUpdates { get; set; }

    public string HelpVersion { get; set; }

    public bool IsCompatibilityModeEnabled { get; set; }

    /// <summary>
    /// Updates and returns the list of available default station capabilities
    /// </summary>
    public List<string> DefaultStationCapabilities
    {
      get
      {
        // only return something if string is set
        if (string.IsNullOrEmpty(myDefaultStationCapabilities))
        {
          return new List<string>();
        }
        return myDefaultStationCapabilities.Split(',').ToList();
      }
      set
      {
        myDefaultStationCapabilities = string.Empty;
        if (value != null)
        {
          foreach (var mCapability in value)
          {
            myDefaultStationCapabilities += mCapability + ",";
          }
          // remove trailing separator
          myDefaultStationCapabilities = myDefaultStationCapabilities.TrimEnd(',');
        }
      }
    }

    public TerminalTypes DefaultTerminalType { get; set; }

    public bool ShowOnlyLatestModules { get; set; }
    public bool ShowFilterInModulesView { get; set; }

    public bool AutomaticModuleConfigurationActivatedInNewProjects { get; set; }
    public bool AutomaticModuleConfigurationActivatedInLoadedProjects { get; set; }

    public bool AllowAutomaticDowngrades { get; set; }

    public bool ExpandModuleViewAfterPlacement { get; set; }

    public bool DefaultLayoutUnset
    {
      get { return string.IsNullOrEmpty(DefaultLayout); }
    }

    public string DefaultLayout
    {
      get { return myDefaultDockingLayout; }
      set { myDefaultDockingLayout = value; }
    }

    /// <summary>
    /// flag indicates whether user wants to use the default docking layout for VE
    /// </summary>
    public bool UseDefaultLayout { get; set; }

    /// <summary>
    /// Gets the docking layout for VE which MELDARO should currently use
    /// </summary>
    public string DockingLayout
    {
      get
      {
        if (UseDefaultLayout)
        {
          return myDefaultDockingLayout;
        }
        return myCustomDockingLayout;
      }
      set
      {
        UseDefaultLayout = false;
        myCustomDockingLayout = value;
      }
    }

    /// <summary>
    /// The singleton instance of <see cref="UserConfiguration"/>.
    /// </summary>
    private static UserConfiguration _objInstance;

    /// <summary>
    /// Returns an instance of the <see cref="UserConfiguration"/> object.
    /// </summary>
    public static UserConfiguration Instance
    {
      get
      {
        if (_objInstance == null)
        {
          lock (_objLock)
          {
            if (_objInstance == null)
            {
              _objInstance = new UserConfiguration();
            }
          }
        }
        return _objInstance;
      }
    }

    /// <summary>
    /// Object used for thread handling.
    /// </summary>
    private static object _objLock = new object();

    /// <summary>
    /// Initializes this instance of <see cref="UserConfiguration"/> from the registry.
    /// </summary>
    private UserConfiguration()
    {
      ReadRegistry();
    }

    /// <summary>
    /// Reads values from the registry.
    /// </summary>
    private void ReadRegistry()
    {
      RegistryKey objKey = OpenRegistry();
      try
      {
        string culture = objKey.GetValue<string>(LanguageKey);
        if (!string.IsNullOrEmpty(culture) && CultureInfo.GetCultures(System.Globalization.CultureTypes.AllCultures).Any(known => known.Name == culture))
        {
          CultureInfo = new CultureInfo(culture);
        } else if (!Thread.CurrentThread.CurrentUICulture.Parent.Equals(CultureInfo.InvariantCulture))
        {
          CultureInfo = Thread.CurrentThread.CurrentUICulture.Parent;
        } else
        {
          CultureInfo = Thread.CurrentThread.CurrentUICulture;
        }
        myHardwareFavorites = objKey.GetValue<string>(HardwareFavoritesKey);
        myLogicFavorites = objKey.GetValue<string>(LogicFavoritesKey);
        myShowStartDialog = objKey.GetValue<bool>(ShowStartDialogKey);
        myIsAutosaveEnabled = objKey.GetValue<bool>(AutoSaveEnabledKey);
        myIsAutoLogoutEnabled = objKey.GetValue<bool>(AutoLogOutEnabledKey);
        myUseJumpOversForConnections = objKey.GetValue<bool>(ShowJumpOversKey);
        myUseOpenSpaceGenerator = objKey.GetValue<bool>(UseOpenSpaceGeneratorKey);
        myAutoSaveInterval = objKey.GetValue<int>(AutoSaveIntervalKey);
        myAutoLogOutInterval = objKey.GetValue<int>(AutoLogOutIntervalKey);
        myDiagnosticUpdateInterval = objKey.GetValue<int>(DiagnosticUpdateIntervalKey);
        myTagNameSchema = objKey.GetValue<string>(TagNameKey);
        myGatewaySchema = objKey.GetValue<string>(GatewayKey);
        myShowGrid = objKey.GetValue<bool>(SHOW_GRID_KEY);
        myShowIOText = objKey.GetValue<bool>(SHOW_IO_TEXT_KEY);
        InitReportFrontPageFrom(objKey.GetValue<string>(ReportFrontPageKey));

        CheckForUpdates = objKey.GetValue<CheckForUpdatesInterval>(CHECK_FOR_UPDATES_INTERVAL_KEY);
        ShowUpdatesInTitleBar = objKey.GetValue<bool>(SHOW_UPDATES_IN_TITLE_BAR_KEY);
        LastCheckedForUpdates = new DateTime(objKey.GetValue<long>(LAST_CHECK_FOR_UPDATES_KEY));

        HelpVersion = objKey.GetValue<string>(HELP_VERSION_KEY);
        myDefaultStationCapabilities = objKey.GetValue<string>(DEFAULT_STATION_CAPABILITIES);
        DefaultTerminalType = objKey.GetValue<TerminalTypes>(DEFAULT_TERMINAL_TYPE);
        ShowOnlyLatestModules = objKey.GetValue<bool>(SHOW_LATEST_MODULES_ONLY);
        ShowFilterInModulesView = objKey.GetValue<bool>(SHOW_FILTER_IN_MODULES_VIEW);

        AutomaticModuleConfigurationActivatedInNewProjects = objKey.GetValue<bool>(AUTOMATIC_MODULE_CONFIGURATION_ACTIVATED_IN_NEW_PROJECTS);
        AutomaticModuleConfigurationActivatedInLoadedProjects = objKey.GetValue<bool>(AUTOMATIC_MODULE_CONFIGURATION_ACTIVATED_IN_LOADED_PROJECTS);

        AllowAutomaticDowngrades = objKey.GetValue<bool>(ALLOW_AUTOMATIC_DOWNGRADES);

        ExpandModuleViewAfterPlacement = objKey.GetValue<bool>(EXPAND_MODULE_VIEW_AFTER_PLACEMENT);

        UseDefaultLayout = objKey.GetValue<bool>(USE_DEFAULT_LAYOUT_KEY);
        myDefaultDockingLayout = objKey.GetValue<string>(DEFAULT_LAYOUT_KEY);
        myCustomDockingLayout = objKey.GetValue<string>(CUSTOM_LAYOUT_KEY);

        myShowQuickstartDialog = objKey.GetValue<bool>(ShowQuickstartDialogKey);

        ReadProxySettings();

        ReadExtendedRegistrySettings(objKey);

        RecentProjects = new ObservableCollection<FileWrapper>();
        for (int number = 0; true; number++)
        {
          string file = (string)objKey.GetValue(
              string.Format(RecentProjectsKey, number), string.Empty);
          if (string.IsNullOrEmpty(file))
          {
            break;
          }
          var newFile = new FileWrapper(file);
          if ( new FileInfo(file).Exists)
          {
            if (!RecentProjects.Contains(newFile))
            {
              RecentProjects.Add(newFile);
            }
          }

        }
        ConfiguredStationIps = new List<StationIp>();
        for (int iStation = 0; true; iStation++)
        {
          string configuredStation = (string)objKey.GetValue(
              string.Format(ConfigurableStationIpKey, iStation), string.Empty);
          if (string.IsNullOrEmpty(configuredStation) || !configuredStation.Contains(ConfigurableStationDelimiter))
          {
            break;
          }
          string[] nameAndIp = configuredStation.Split(ConfigurableStationDelimiter);
          ConfiguredStationIps.Add(new StationIp { Name = nameAndIp[0], Ip = nameAndIp[1] });
        }
      }
      catch (Exception objError)
      {
        Logger.Error(objError, "Could not read registry.\n Original Message: {0}", objError.Message);
        RecentProjects = RecentProjects ?? new ObservableCollection<FileWrapper>();
        ConfiguredStationIps = ConfiguredStationIps ?? new List<StationIp>();
      }
      finally
      {
        objKey.Close();
      }

      ModifyInitialValues();
    }

    private void ModifyInitialValues()
    {
      if ( string.IsNullOrEmpty(HelpVersion))
      {
        HelpVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
      }  
    }

    private void ReadExtendedRegistrySettings(RegistryKey objKey)
    {
      if (objKey == null)
      {
        return;
      }
      myUpdateServerURL = objKey.GetValue<string>(UPDATESERVERURL_KEY);
      myDownloadManualsURL = objKey.GetValue<string>(DOWNLOADMANUALSURL_KEY);
      IsCompatibilityModeEnabled = objKey.GetValue<bool>(ENABLE_COMPATIBILITY_MODE);
    }

    private void ReadProxySettings()
    {
      RegistryKey availSubKey = OpenRegistry(PROXY_SUBKEY);

      ProxyUseProxy = availSubKey.GetValue<ProxyUsage>(PROXY_USAGE);
      ProxyURL = availSubKey.GetValue<string>(PROXY_URL);
      ProxyPort = availSubKey.GetValue<string>(PROXY_PORT);
      ProxyUsername = availSubKey.GetValue<string>(PROXY_USER);
      ProxyNeedsAuthentication = availSubKey.GetValue<bool>(PROXY_NEEDS_AUTHENTICATION);
      ProxyDomain = availSubKey.GetValue<string>(PROXY_DOMAIN);

      availSubKey.Close();

      UpdateProxy();
    }

    public void UpdateProxy()
    {
      if (ProxyUseProxy == ProxyUsage.NoProxy) {
        ProxyConfiguration = null;
      }
      else if (ProxyUseProxy == ProxyUsage.UseSystemSettings)
      {
        ProxyConfiguration = WebRequest.GetSystemWebProxy();
      }
      else
      {
        ProxyConfiguration = CreateProxy(ProxyURL, ProxyPort, ProxyUsername, ProxyPassword, ProxyDomain);
      }
    }

    private IWebProxy CreateProxy(string proxyURL, string proxyPort, string proxyUsername, SecureString proxyPassword, string proxyDomain)
    {
      WebProxy result = new WebProxy($"http://{proxyURL}:{proxyPort}");

      if (ProxyNeedsAuthentication)
      {
        if (!string.IsNullOrEmpty(proxyUsername) && (proxyPassword != null) && (proxyPassword.Length > 0))
        {
          result.Credentials = new NetworkCredential(proxyUsername, proxyPassword, proxyDomain);
        }
        else
        {
          result.UseDefaultCredentials = true;
        }
      }
      return result;
    }

    private void SaveProxySettings()
    {
      RegistryKey availSubKey = OpenRegistry(PROXY_SUBKEY);

      availSubKey.SetValue(PROXY_USAGE, (int)ProxyUseProxy);
      availSubKey.SetValue(PROXY_URL, ProxyURL);
      availSubKey.SetValue(PROXY_PORT, ProxyPort);
      availSubKey.SetValue(PROXY_NEEDS_AUTHENTICATION, ProxyNeedsAuthentication);
      availSubKey.SetValue(PROXY_USER, ProxyUsername);
      availSubKey.SetValue(PROXY_DOMAIN, ProxyDomain);

      availSubKey.Close();
    }

    /// <summary>
    /// Saves the configuration back to the registry.
    /// </summary>
    public void SaveRegistry()
    {
      RegistryKey objKey = OpenRegistry();

      objKey.SetValue(LanguageKey, CultureInfo.Name);
      objKey.SetValue(HardwareFavoritesKey, HardwareFavorites);
      objKey.SetValue(LogicFavoritesKey, LogicFavorites);
      objKey.SetValue(ShowStartDialogKey, ShowStartDialog);
      objKey.SetValue(AutoSaveEnabledKey, IsAutosaveEnabled);
      objKey.SetValue(AutoSaveIntervalKey, AutoSaveInterval);
      objKey.SetValue(AutoLogOutEnabledKey, IsAutoLogoutEnabled);
      objKey.SetValue(AutoLogOutIntervalKey, AutoLogOutInterval);
      objKey.SetValue(DiagnosticUpdateIntervalKey, DiagnosticUpdateInterval);
      objKey.SetValue(ShowJumpOversKey, UseJumpOversForConnections);
      objKey.SetValue(UseOpenSpaceGeneratorKey, UseOpenSpaceGenerator);
      objKey.SetValue(SHOW_GRID_KEY, ShowGrid);
      objKey.SetValue(SHOW_IO_TEXT_KEY, ShowIOText);
      objKey.SetValue(ReportFrontPageKey, ReportFrontPage.Configuration);
      objKey.SetValue(CHECK_FOR_UPDATES_INTERVAL_KEY, (int)CheckForUpdates);
      objKey.SetValue(SHOW_UPDATES_IN_TITLE_BAR_KEY, ShowUpdatesInTitleBar);
      objKey.SetValue(LAST_CHECK_FOR_UPDATES_KEY, LastCheckedForUpdates.Ticks, RegistryValueKind.QWord);
      objKey.SetValue(DEFAULT_STATION_CAPABILITIES, myDefaultStationCapabilities);
      objKey.SetValue(DEFAULT_TERMINAL_TYPE, (int)DefaultTerminalType);
      objKey.SetValue(SHOW_LATEST_MODULES_ONLY, ShowOnlyLatestModules);
      objKey.SetValue(SHOW_FILTER_IN_MODULES_VIEW, ShowFilterInModulesView);
      objKey.SetValue(AUTOMATIC_MODULE_CONFIGURATION_ACTIVATED_IN_NEW_PROJECTS, AutomaticModuleConfigurationActivatedInNewProjects);
      objKey.SetValue(AUTOMATIC_MODULE_CONFIGURATION_ACTIVATED_IN_LOADED_PROJECTS, AutomaticModuleConfigurationActivatedInLoadedProjects);
      objKey.SetValue(ALLOW_AUTOMATIC_DOWNGRADES, AllowAutomaticDowngrades);
      objKey.SetValue(EXPAND_MODULE_VIEW_AFTER_PLACEMENT, ExpandModuleViewAfterPlacement);
      objKey.SetValue(USE_DEFAULT_LAYOUT_KEY, UseDefaultLayout);
      objKey.SetValue(DEFAULT_LAYOUT_KEY, myDefaultDockingLayout);
      objKey.SetValue(CUSTOM_LAYOUT_KEY, myCustomDockingLayout);
      objKey.SetValue(ShowQuickstartDialogKey, ShowQuickstartDialog);

      SaveProxySettings();

      if (TagNameSchema != null)
      {
        objKey.SetValue(TagNameKey, TagNameSchema);
      }
      if (GatewaySchema != null)
      {
        objKey.SetValue(GatewayKey, GatewaySchema);
      }
      for (int index = 0; index < RecentProjects.Count; index++)
      {
        objKey.SetValue(string.Format(RecentProjectsKey, index), RecentProjects[index].FilePath);
      }

      // Remove all existing station entries
      for (int iConfiguredStation = 0; true; iConfiguredStation++)
      {
        string configuredStationKey = string.Format(ConfigurableStationIpKey, iConfiguredStation);
        if (objKey.GetValue(configuredStationKey) == null)
        {
          break;
        }
        objKey.DeleteValue(configuredStationKey);
      }

      for (int iConfiguredStation = 0; iConfiguredStation < ConfiguredStationIps.Count; iConfiguredStation++)
      {
        objKey.SetValue(
            string.Format(ConfigurableStationIpKey, iConfiguredStation),
            ConfiguredStationIps[iConfiguredStation].Name + ConfigurableStationDelimiter +
            ConfiguredStationIps[iConfiguredStation].Ip);
      }
      objKey.Close();
    }

    /// <summary>
    /// Restores the window's last saved position or default position if there is no information in the registry.
    /// </summary>
    /// <param name="window">The window that is restored.</param>
    /// <param name="windowName">The window's unique identifier for the registry.</param>
    /// <param name="defaultPosition">Default position if there is no information in the registry.</param>
    public static void RestoreWindowPosition(Window window, string windowName, Rectangle defaultPosition)
    {
      string subregistryName = string.Format(@"{0}\{1}", Subkey, windowName);
      RegistryKey objKey = Registry.CurrentUser.OpenSubKey(subregistryName, true);

      Rectangle windowRect = new Rectangle();
      WindowState windowState = WindowState.Normal;
      bool isWindowOnScreen = false;
      if (objKey != null)
      {
        try
        {
          windowRect.Y = (int)objKey.GetValue("Top");
          windowRect.X = (int)objKey.GetValue("Left");
          windowRect.Height = (int)objKey.GetValue("Height");
          windowRect.Width = (int)objKey.GetValue("Width");
          windowState = (WindowState)objKey.GetValue("State");

          isWindowOnScreen = Screen.AllScreens.Any(screen => screen.WorkingArea.IntersectsWith(windowRect));
          if (!isWindowOnScreen)
          {
            // try to move window to primary screen to resolve such registry key errors
            windowRect.X = Screen.PrimaryScreen.WorkingArea.X;
            windowRect.Y = Screen.PrimaryScreen.WorkingArea.Y;
            isWindowOnScreen = Screen.PrimaryScreen.WorkingArea.IntersectsWith(windowRect);
          }
        }
        catch (Exception)
        {
        }
        finally
        {
          objKey.Close();
        }
      }

      if (!isWindowOnScreen)
      {
        windowRect = defaultPosition;
        if (!Screen.PrimaryScreen.WorkingArea.Contains(windowRect))
        {
          windowRect = Screen.PrimaryScreen.WorkingArea;
        }
      }
      window.Top = windowRect.Top;
      window.Left = windowRect.Left;
      window.Height = windowRect.Height;
      window.Width = windowRect.Width;
      window.WindowState = windowState;
    }

    /// <summary>
    /// Stores the window's last known window state and position under <c>"[Default Subkey]\[windowName]"</c>.
    /// Possible <c>windowName</c> values are:
    /// <list type="bullet">
    /// <item>"Logic View Window"</item>
    /// <item>"Setup View Window"</item>
    /// <item>"Vitaldiagnostics Window"</item>
    /// <item>"Visual Engineer Window"</item>
    /// </list>
    /// </summary>
    /// <param name="window">The window whose state has to be stored.</param>
    /// <param name="windowName">The window's identifier.</param>
    public static void StoreWindowPosition(Window window, string windowName)
    {
      Rect windowBounds = window.RestoreBounds;

      RegistryKey objKey = OpenRegistry(windowName);
      objKey.SetValue("Top", (int)windowBounds.Top);
      objKey.SetValue("Left", (int)windowBounds.Left);
      objKey.SetValue("Height", (int)windowBounds.Height);
      objKey.SetValue("Width", (int)windowBounds.Width);
      if (window.WindowState != WindowState.Minimized)
      {
        objKey.SetValue("State", (int)window.WindowState);
      }

      objKey.Close();
    }

    /// <summary>
    /// Adds project to start up page.
    /// </summary>
    /// <param name="filename">The project's file name.</param>
    public void AddProjectToRecentProjectList(String filename)
    {
      var prefix = filename;
      var projects = RecentProjects.Where(project => project.FilePath == prefix);
      foreach (var project in projects.ToList())
      {
        RecentProjects.Remove(project);
      }

      RecentProjects.Insert(0, new FileWrapper(filename));
      while (RecentProjects.Count > NumberOfRecentProjects)
      {
        RecentProjects.RemoveAt(NumberOfRecentProjects);
      }
    }

    /// <summary>
    /// Converts a <see cref="SecureString"/> into an unsecured byte array.
    /// </summary>
    /// <param name="securePW">The secure string.</param>
    /// <returns>The byte array containing the text from the secure string.</returns>
    public byte[] ConvertToUNSecureByteArray(SecureString securePW)
    {
      IntPtr pwordPtr = IntPtr.Zero;

      try
      {

        pwordPtr = Marshal.SecureStringToGlobalAllocUnicode(securePW);
        var pwordString = Marshal.PtrToStringUni(pwordPtr);


        return Encoding.UTF8.GetBytes(pwordString);
      }
      finally
      {
        Marshal.ZeroFreeGlobalAllocUnicode(pwordPtr);
      }
    }

    /// <summary>
    /// Exports the user configuration to a XML file.
    /// </summary>
    /// <param name="filename">The file path the configuration will be stored to.</param>
    public void Export(String filename)
    {
      XElement xmlElement = new XElement("UserConfiguration");
      xmlElement.Add(new XAttribute(LanguageKey, CultureInfo.Name));
      xmlElement.Add(new XAttribute("Hardware", HardwareFavorites));
      xmlElement.Add(new XAttribute("Logic", LogicFavorites));
      xmlElement.Add(new XAttribute("TagName", TagNameSchema ?? string.Empty));
      xmlElement.Add(new XAttribute("GatewayName", GatewaySchema ?? string.Empty));
      xmlElement.Add(new XAttribute("StartDialog", ShowStartDialog));
      xmlElement.Add(new XAttribute("AutoSaveInterval", AutoSaveInterval));
      xmlElement.Add(new XAttribute("IsAutoLogoutEnabled", IsAutoLogoutEnabled));
      xmlElement.Add(new XAttribute("AutoLogOutInterval", AutoLogOutInterval));
      xmlElement.Add(new XAttribute("DiagnosticUpdateInterval", DiagnosticUpdateInterval));
      xmlElement.Add(new XAttribute("IsAutosaveEnabled", IsAutosaveEnabled));
      xmlElement.Add(new XAttribute("ShowJumpOvers", UseJumpOversForConnections));
      xmlElement.Add(new XAttribute("OpenSpaceGenerator", UseOpenSpaceGenerator));
      xmlElement.Add(new XAttribute(ReportFrontPageKey, ReportFrontPage.Configuration.ToString()));
      xmlElement.Add(new XAttribute(CHECK_FOR_UPDATES_INTERVAL_KEY.Replace(' ', '_'), (int)CheckForUpdates));
      xmlElement.Add(new XAttribute(SHOW_UPDATES_IN_TITLE_BAR_KEY.Replace(' ', '_'), ShowUpdatesInTitleBar));
      xmlElement.Add(new XAttribute(PROXY_USAGE.Replace(' ', '_'), (int)ProxyUseProxy));
      xmlElement.Add(new XAttribute(PROXY_URL.Replace(' ', '_'), ProxyURL));
      xmlElement.Add(new XAttribute(PROXY_PORT.Replace(' ', '_'), ProxyPort));
      xmlElement.Add(new XAttribute(PROXY_NEEDS_AUTHENTICATION.Replace(' ', '_'), ProxyNeedsAuthentication));
      xmlElement.Add(new XAttribute(PROXY_USER.Replace(' ', '_'), ProxyUsername));
      xmlElement.Add(new XAttribute(PROXY_DOMAIN.Replace(' ', '_'), ProxyDomain));
      xmlElement.Add(new XAttribute(ShowQuickstartDialogKey.Replace(' ', '_'),ShowQuickstartDialog));
      foreach (StationIp objStation in ConfiguredStationIps)
      {
        XElement objStationElement = new XElement("StationIp");
        objStationElement.Add(new XAttribute("Name", objStation.Name));
        objStationElement.Add(new XAttribute("Ip", objStation.Ip));
        xmlElement.Add(objStationElement);
      }
      XDocumentPortal.Save(filename, new XDocument(xmlElement));
    }

    /// <summary>
    /// Imports the user configuration data from an XML file.
    /// </summary>
    /// <param name="filename">Path to the XML file.</param>
    public void Import(String filename)
    {
      try
      {
        XDocument xDocument = XDocumentPortal.Load(filename);
        if ("UserConfiguration" == xDocument.Root.Name)
        {
          XElement xmlElement = xDocument.Root;
          if (xmlElement.Attributes().FirstOrDefault(a => a.Name == LanguageKey) != null)
          {
            CultureInfo = new CultureInfo(xDocument.Root.Attribute(LanguageKey).Value);
          }
          xmlElement.SetToValueIfAttributeIsPresent("Hardware", ref myHardwareFavorites);
          xmlElement.SetToValueIfAttributeIsPresent("Logic", ref myLogicFavorites);
          xmlElement.SetToValueIfAttributeIsPresent("StartDialog", ref myShowStartDialog);
          xmlElement.SetToValueIfAttributeIsPresent("ShowJumpOvers", ref myUseJumpOversForConnections);
          xmlElement.SetToValueIfAttributeIsPresent("TagName", ref myTagNameSchema);
          xmlElement.SetToValueIfAttributeIsPresent("GatewayName", ref myGatewaySchema);
          xmlElement.SetToValueIfAttributeIsPresent("AutoSaveInterval", ref myAutoSaveInterval);
          xmlElement.SetToValueIfAttributeIsPresent("IsAutoLogoutEnabled", ref myIsAutoLogoutEnabled);
          xmlElement.SetToValueIfAttributeIsPresent("AutoLogOutInterval", ref myAutoLogOutInterval);
          xmlElement.SetToValueIfAttributeIsPresent("DiagnosticUpdateInterval", ref myDiagnosticUpdateInterval);
          xmlElement.SetToValueIfAttributeIsPresent("IsAutosaveEnabled", ref myIsAutosaveEnabled);
          xmlElement.SetToValueIfAttributeIsPresent("ShowJumpOvers", ref myUseJumpOversForConnections);
          xmlElement.SetToValueIfAttributeIsPresent("OpenSpaceGenerator", ref myUseOpenSpaceGenerator);
          xmlElement.SetToValueIfAttributeIsPresent(CHECK_FOR_UPDATES_INTERVAL_KEY.Replace(' ', '_'), ref myCheckForUpdates);
          xmlElement.SetToValueIfAttributeIsPresent(SHOW_UPDATES_IN_TITLE_BAR_KEY.Replace(' ', '_'), ref myShowUpdatesInTitlebar);
          xmlElement.SetToValueIfAttributeIsPresent(PROXY_USAGE.Replace(' ', '_'), ref myProxyUseProxy);
          xmlElement.SetToValueIfAttributeIsPresent(PROXY_URL.Replace(' ', '_'), ref myProxyURL);
          xmlElement.SetToValueIfAttributeIsPresent(PROXY_PORT.Replace(' ', '_'), ref myProxyPort);
          xmlElement.SetToValueIfAttributeIsPresent(PROXY_NEEDS_AUTHENTICATION.Replace(' ','_'), ref myProxyNeedsAuthentication);
          xmlElement.SetToValueIfAttributeIsPresent(PROXY_USER.Replace(' ','_'), ref myProxyUsername);
          xmlElement.SetToValueIfAttributeIsPresent(PROXY_DOMAIN.Replace(' ','_'), ref myProxyDomain);
          xmlElement.SetToValueIfAttributeIsPresent(ShowQuickstartDialogKey.Replace(' ', '_'), ref myShowQuickstartDialog);
          if (xmlElement.Attributes().FirstOrDefault(a => a.Name == ReportFrontPageKey) != null)
          {
            InitReportFrontPageFrom(xDocument.Root.Attribute(ReportFrontPageKey).Value);
          }
          if (xmlElement.Elements().FirstOrDefault(a => a.Name == "StationIp") != null)
          {
            ConfiguredStationIps.Clear();
            foreach (XElement element in xDocument.Root.Elements("StationIp"))
            {
              ConfiguredStationIps.Add(new StationIp
                                          {
                                            Name = element.Attribute("Name").Value,
                                            Ip = element.Attribute("Ip").Value
                                          });
            }
          }
        }
      }
      catch (MeldaRoError) 
      {
        throw;
      }
      catch (Exception ex)
      {
        MeldaRoError.Throw(ex, ErrorTypes.ImportError);
      }
    }

    #region Tools

    /// <summary>
    /// Opens a subkey of the software registry key <see cref="Subkey"/>.
    /// Also creates the key if it does not exist.
    /// </summary>
    /// <param name="subFolder">The subkey that should be opened. If ommitted open the root subkey.</param>
    /// <returns>The opened registry key.</returns>
    private static RegistryKey OpenRegistry(string subFolder = null)
    {
      string folderName = Subkey;
      if (!string.IsNullOrEmpty(subFolder))
      {
        folderName = string.Format("{0}\\{1}", Subkey, subFolder);
      }

      RegistryKey objKey = Registry.CurrentUser.OpenSubKey(folderName, true);
      if (objKey == null)
      {
        objKey = Registry.CurrentUser.CreateSubKey(folderName);
      }

      return objKey;
    }

    private void InitReportFrontPageFrom(String content)
    {
      if (!String.IsNullOrEmpty(content))
      {
        try
        {
          using (var ms = new MemoryStream(Encoding.UTF8.GetBytes(content)))
          {
            XDocument doc = XDocument.Load(ms);
            myReportFrontPage.Configuration = doc.Root;
          }
        }
        catch (Exception e)
        {
          Logger.Error(e, "Error loading Frontpage settings: {0}", e.Message);
        }
      }
    }

    #endregion



  }
}
