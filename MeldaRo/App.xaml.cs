using System.Windows;
using MeldaRo.Global.Contracts;
using MeldaRo.Localization;
using MeldaRo.Tools;
using NLog;

namespace MeldaRo
{
    /// <summary>
    /// The start of MeldaRo: registers the services that the parts fetch with <see cref="Locator.GetService{T}"/>,
    /// takes the user's settings and shows the main window.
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

            var distributor = new StatusMessageDistributor();
            distributor.RegisterClient(new LoggerBridge());
            Locator.RegisterService<IStatusMessageDistributor>(distributor);

            MainWindow = new MainWindow();
            MainWindow.Show();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            UserConfiguration.Instance.SaveRegistry();
            Logger.Info("MeldaRo ends");
            base.OnExit(e);
        }
    }
}
