using System.Windows;
using MeldaRo.Global.Contracts;
using MeldaRo.Global.Contracts.GUI.Extensions;
using MeldaRo.Gui;
using MeldaRo.Gui.Views.Dialog;
using MeldaRo.Localization;
using MeldaRo.ObjectRepository;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.Tools;
using NLog;

namespace MeldaRo
{
    /// <summary>
    /// The start of MeldaRo: registers the services that the parts fetch with <see cref="Locator.GetService{T}"/>,
    /// takes the user's settings and shows the main window (whose MainView opens the project given on the command line).
    /// </summary>
    public partial class App
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            Logger.Info("MeldaRo starts");

            UserConfiguration configuration = UserConfiguration.Instance;
            if (configuration.CultureInfo != null)
            {
                LocalizationManager.Culture = configuration.CultureInfo;
            }

            // The order matters: the repository's filters are taken from the filter locator.
            Locator.RegisterService<FilterLocator>(new FilterLocator());
            var distributor = new StatusMessageDistributor();
            distributor.RegisterClient(new LoggerBridge());
            Locator.RegisterService<IStatusMessageDistributor>(distributor);
            var dialogs = new GuiDialogs();
            Locator.RegisterService<IDialogFactory>(dialogs);
            MeldaRoError.ShowEvent += (error, details) => dialogs.ShowMsgBox(error.Description, error.Category, MessageBoxButton.OK,
                error.Severity == MeldaRoError.Severities.Warning ? MessageBoxImage.Warning : MessageBoxImage.Error, details ?? string.Empty);
            MeldaRoErrorCollection.ShowEvent += errors => errors.ForEach(error => error.Show());
            MsgBox.ShowMessage = true;
            var repository = new Repository();
            Locator.RegisterService<IRepository>(repository);

            MainWindow = new MainWindow();
            MainWindow.Show();
            GlobalCommandHandler.RegisterGlobalCommands();
            CheckForUpdatesIfDue(configuration);
        }

        /// <summary>The update check at start, as often as the user setting asks; a newer version is shown in the
        /// title bar or in the update dialog.</summary>
        private void CheckForUpdatesIfDue(UserConfiguration configuration)
        {
            double daysSinceLastCheck = (System.DateTime.Now - configuration.LastCheckedForUpdates).TotalDays;
            bool isDue = configuration.CheckForUpdates == UserConfiguration.CheckForUpdatesInterval.OnEveryStart
                         || (configuration.CheckForUpdates == UserConfiguration.CheckForUpdatesInterval.OnStartOnceAWeek && daysSinceLastCheck >= 7)
                         || (configuration.CheckForUpdates == UserConfiguration.CheckForUpdatesInterval.OnStartOnceAMonth && daysSinceLastCheck >= 30);
            if (!isDue || string.IsNullOrEmpty(configuration.UpdateServerURL))
            {
                return;
            }

            var updateHelper = new UpdateHelper();
            updateHelper.UpdateInformationsReceived += (sender, update) =>
            {
                if (!update.NewVersionAvailable)
                {
                    return;
                }
                if (configuration.ShowUpdatesInTitleBar)
                {
                    MainWindow.Title += " - " + Gui.Resources.Resource.GuiUpdateDialogNewUpdateAvailable;
                }
                else
                {
                    new UpdateDialog().ShowDialog();
                }
            };
            updateHelper.CheckForUpdatesAsync();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            GuiData.Instance.Settings.Connection.IsSimulating = false;
            UserConfiguration.Instance.SaveRegistry();
            Logger.Info("MeldaRo ends");
            base.OnExit(e);
        }
    }
}
