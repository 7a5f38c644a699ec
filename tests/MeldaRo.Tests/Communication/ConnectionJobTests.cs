using System;
using System.Linq;
using System.Reflection;
using MeldaRo.Gui;
using MeldaRo.ProjectConfiguration;
using MeldaRo.ProjectConfiguration.Target.Hardware;
using MeldaRo.ProjectConfiguration.Target.Protocol;
using MeldaRo.ProjectConfiguration.Target.Sdo;
using MeldaRo.ProjectConfiguration.Target.User;
using MeldaRo.Stubs.Controller;
using MeldaRo.Tests.ProjectConfiguration;
using MeldaRo.Tools;
using Xunit;

namespace MeldaRo.Tests.Communication
{
    /// <summary>
    /// The jobs of a connection through 006: the project choice (ProjectSelectionDialog) through CommunicationActivities
    /// against the controller stand-in, and the login panel. CommunicationCallbacks hands the device's answers to the
    /// activities on the WPF dispatcher, which the WPF stand-in lacks; the tests hand them over in the order they came.
    /// </summary>
    [Collection("ProjectConfiguration")]
    public class ConnectionJobTests
    {
        private static readonly Type Activities = typeof(GuiData).Assembly.GetType("MeldaRo.Gui.Communication.CommunicationActivities");

        [Fact]
        public void ConnectingToADeviceWithTheSameProjectRefreshesTheHardwareWithoutAskingWhichProjectToKeep()
        {
            // E3: after the login the activities read the device's status and project file and compare its hash with the
            // current project's; equal, they read the hardware and are done, else they would open the project choice.
            Station station = LibraryProject.NewStation();
            using (GuiData.Instance.Settings.TargetBusyIndicator.CreateSuppressor())
            using (var connection = new ControllerConnection())
            {
                connection.LogIn();
                station.Communication = connection.Communication;
                connection.Communication.LoadProjectToTarget(GuiData.Instance.Project.GetProjectFile(GuiData.Instance.CurrentFileName).GetBinaryContent());
                connection.WaitFor("OnSetState");

                object activities = Activator.CreateInstance(Activities, true);
                Call(activities, "DoActivitySynchronizeProjects");
                Pass(connection, activities, "OnGetStatus");
                Pass(connection, activities, "OnGetBlob", a => (SdoTypes)a[0] == SdoTypes.ProjectConfig);
                PassHardware(connection, activities);
                Pass(connection, activities, "OnSignaled");
                Assert.Equal("HardwareRefreshed", Activities.GetProperty("CurrentActivity", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(activities).ToString());
            }
        }

        [Fact]
        public void DownloadSendsTheCurrentProjectsFile()
        {
            // E4: Download in the project choice (and the download command) runs DoActivityLoadProjectToTarget, which
            // checks the device's last status (no question while the device is unverified) and sends the file of the
            // current project: its name, hash and verified token, which E3's comparison on the next connect rests on.
            Station station = LibraryProject.NewStation("1001");
            using (GuiData.Instance.Settings.TargetBusyIndicator.CreateSuppressor())
            using (var connection = new ControllerConnection())
            {
                connection.LogIn();
                station.Communication = connection.Communication;
                object activities = Activator.CreateInstance(Activities, true);
                connection.Communication.GetTargetStatus();
                Pass(connection, activities, "OnGetStatus");

                // First the unverified project, then the same project verified on the device: it carries the token the
                // device wrote into it (checks of the CRC, a time).
                ProjectFile sent = null;
                foreach (bool verified in new[] { false, true })
                {
                    if (verified)
                    {
                        var token = new VerifiedToken();
                        token.FromBase64String(Controller.VerifiedTokenText(0x12345678u, 1));
                        GuiData.Instance.Project.AcceptVerifiedToken(token);
                    }

                    Call(activities, "DoActivityLoadProjectToTarget");
                    // Its busy window, which needs WPF, stays closed.
                    GuiData.Instance.Settings.TargetBusyIndicator.Hide();
                    connection.WaitFor("OnSetState");
                    sent = ProjectFile.FromBinary(connection.Controller.GetSdo(SdoTypes.ProjectConfig));
                    Assert.Equal(GuiData.Instance.Project.ProjectHash, sent.Hash);
                }

                Assert.Equal(GuiData.Instance.CurrentFileName, sent.Filename);
                Assert.Equal(0x12345678u, sent.VerifiedToken.Crc);
            }
        }

        [Fact]
        public void ANewProjectFromTheHardwareHoldsTheModulesTheDeviceReports()
        {
            // E6: New in the project choice reads the hardware into the activities' HardwareScan; on the signal they make
            // the new project of it with GuiData.NewProject(HardwareScan), then show the start view, whose views need
            // WPF: the test makes that call itself once the answers are in.
            LibraryProject.NewProject();
            using (var connection = new ControllerConnection())
            {
                connection.LogIn();
                object activities = Activator.CreateInstance(Activities, true);
                Call(activities, "SetNextActivity", Enum.Parse(Activities.GetNestedType("ActivityTypes", BindingFlags.NonPublic), "HardwareProjectCreating"));
                connection.Communication.ReadHardwareConfig();
                PassHardware(connection, activities);

                var scan = (HardwareScan)Activities.GetProperty("HardwareScan").GetValue(activities);
                GuiData.Instance.NewProject(scan, addModules: false);
                // The library's module for each module the stand-in reports: the CPU (COP2-EN) in slot 0, an SDIO in slot 1.
                Station station = GuiData.Instance.Project.CurrentStation;
                Assert.Equal(new[] { "0 1002", "1 1101" }, station.Modules.Select(module => module.HardwareModuleId + " " + module.Factory.Id));
            }
        }

        [Fact]
        public void AProgramUserLogsInWithThePasswordAndOut()
        {
            // E15: not connected, the login panel logs a user of the project in with GuiData's
            // UserManagement.Login(name, password) and out with Logout, which makes the default user current again.
            Project project = LibraryProject.NewProject();
            var user = new UserConfigurationViewModel("Anna", "Passwört", "FootUserOperatorDark", new UserRights { ReadTarget = true });
            project.Users.Add(user);
            UserManagement users = GuiData.Instance.UserManagement;

            Assert.False(users.Login("Anna", "passwört"));
            Assert.False(users.IsLoggedIn);
            Assert.True(users.Login("Anna", "Passwört"));
            Assert.Same(user, users.CurrentUser);
            users.Logout();
            Assert.True(users.CurrentUser.IsDefault);
        }

        private static object Call(object activities, string method, params object[] arguments) =>
            Activities.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(activities, arguments);

        private static void Pass(ControllerConnection connection, object activities, string callback, Func<object[], bool> match = null) =>
            Call(activities, callback, connection.WaitFor(callback, match));

        // The answers of Communication.ReadHardwareConfig before its signal: the version of each slot, then the station's.
        private static void PassHardware(ControllerConnection connection, object activities)
        {
            for (int slot = 0; slot <= PeerId.Gateway2ModuleIndex; slot++)
            {
                Pass(connection, activities, "OnGetVersion");
            }
            Pass(connection, activities, "OnGetVersionStation");
        }
    }
}
