using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Threading;
using MeldaRo.Gui;
using MeldaRo.Gui.Communication;
using MeldaRo.Gui.NavigationAreaItems;
using MeldaRo.ObjectRepository;
using MeldaRo.ProjectConfiguration.LogicConfiguration;
using MeldaRo.Tests.Communication;
using MeldaRo.Tests.ProjectConfiguration;
using MeldaRo.Tools;
using Xceed.Wpf.AvalonDock;
using Xceed.Wpf.AvalonDock.Layout;
using Xunit;

namespace MeldaRo.Tests.Gui
{
    /// <summary>006's GuiData (a singleton, with the services the start project registers) and what runs on it.</summary>
    [Collection("ProjectConfiguration")]
    public class GuiDataTests
    {
        static GuiDataTests()
        {
            Repository library = LibraryProject.Library;
        }

        [Fact]
        public void ANewProjectTakesThePagesOfTheGoneStationOutOfTheDocumentPanes()
        {
            // The dock without windows: the panes are added after the stand-in's manager has laid out its (empty) panel.
            var root = new LayoutRoot { RootPanel = new LayoutPanel() };
            DockSettings dock = GuiData.Instance.Settings.Dock;
            dock.DockManager = new DockingManager { Layout = root };
            root.RootPanel.Children.Add(new LayoutDocumentPane());
            LogicPage page = GuiData.Instance.Project.CurrentStation.LogicPages[0];
            dock.EnsureDocumentIsOpen(new LogicPageLayoutDocument(null, page) { ContentId = "2_" + page.Id });
            // A page the user dragged into a second document pane.
            root.RootPanel.Children.Add(new LayoutDocumentPane { Children = { new LogicPageLayoutDocument(null, page) { ContentId = "1_" + page.Id } } });

            GuiData.Instance.NewProject();

            Assert.Empty(dock.FindContent<LogicPageLayoutDocument>(null));
        }

        [Fact]
        public void TheStationListHoldsEachUsbPortAndTheFixedAddressesAsTheUserEditsThem()
        {
            // The connection header's edit button: the dialog's OK puts the edited addresses into the user settings
            // (ConfigurableStationIpDialog.OnOK), then the header searches the stations again (HeaderConnectionView.OnRefreshClick).
            UserConfiguration settings = UserConfiguration.Instance;
            List<UserConfiguration.StationIp> before = settings.ConfiguredStationIps;
            CommunicationManager manager = GuiData.Instance.CommunicationManager;
            var finished = new AutoResetEvent(false);
            EventHandler onFinished = (sender, args) => finished.Set();
            Func<UserConfiguration.StationIp[], IEnumerable<string>> edited = addresses =>
            {
                settings.ConfiguredStationIps = addresses.ToList();
                // The busy window, which needs WPF, is kept closed; the search hides it when it ends.
                using (GuiData.Instance.Settings.TargetBusyIndicator.CreateSuppressor())
                {
                    Assert.True(manager.UpdateAvailableStationsAsync(false));
                    Assert.True(finished.WaitOne(10000));
                }
                return manager.AvailableStations.Select(station => station.CommunicationType + " " + station.DisplayText.Trim()).ToArray();
            };
            // A new project's station has no network address, which the list would add after the fixed ones.
            LibraryProject.NewProject();
            manager.OnAsyncUpdateFinished += onFinished;
            try
            {
                // A station on each serial port of the PC (none on some machines), then one for each fixed address.
                string[] ports = SerialPort.GetPortNames().Select(port => "Usb " + port + " | " + port).ToArray();
                var press = new UserConfiguration.StationIp { Name = "Press", Ip = "10.0.0.1" };
                var saw = new UserConfiguration.StationIp { Name = "Saw", Ip = "10.0.0.2" };
                Assert.Equal(ports.Concat(new[] { "Ethernet Press | 10.0.0.1", "Ethernet Saw | 10.0.0.2" }), edited(new[] { press, saw }));
                Assert.Equal(ports.Concat(new[] { "Ethernet Saw | 10.0.0.2" }), edited(new[] { saw }));
            }
            finally
            {
                manager.OnAsyncUpdateFinished -= onFinished;
                settings.ConfiguredStationIps = before;
            }
        }

        [Fact]
        public void UnverifyCompletesWithTheStatusesTheDeviceSendsAfterTheCommand()
        {
            // CommunicationActivities and VerifyData are internal to 006.
            Type activitiesType = typeof(GuiData).Assembly.GetType("MeldaRo.Gui.Communication.CommunicationActivities");
            object activities = Activator.CreateInstance(activitiesType, true);
            Func<string> current = () => activitiesType.GetProperty("CurrentActivity", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(activities).ToString();
            // The busy window, which needs WPF, is kept closed as around the program's own dialogs, and hidden at the end.
            using (GuiData.Instance.Settings.TargetBusyIndicator.CreateSuppressor())
            using (var connection = new ControllerConnection())
            {
                connection.LogIn();
                GuiData.Instance.Project.CurrentStation.Communication = connection.Communication;
                // VerifyType.Unverify (0), as the Unverify command of CommunicationViewModel calls it.
                activitiesType.GetMethod("DoActivityVerify", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(activities, new object[] { 0 });

                // The device reports unverified; the activity takes a few statuses to trust it, then it is done.
                for (int status = 0; status < 10 && current() == "ProjectVerifying"; status++)
                {
                    connection.Communication.GetTargetStatus();
                    activitiesType.GetMethod("OnGetStatus").Invoke(activities, new[] { connection.WaitFor("OnGetStatus")[0] });
                }
                Assert.Equal("ProjectVerified", current());
                GuiData.Instance.Settings.TargetBusyIndicator.Hide();
            }
        }
    }
}
