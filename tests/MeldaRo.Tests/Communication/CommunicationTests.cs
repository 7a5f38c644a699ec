using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Xml.Linq;
using MeldaRo.Communication.CommunicationLayer.CyclicCommands;
using MeldaRo.Communication.Interfaces;
using MeldaRo.Gui;
using MeldaRo.ProjectConfiguration;
using MeldaRo.ProjectConfiguration.Target.Hardware;
using MeldaRo.ProjectConfiguration.Target.Protocol;
using MeldaRo.ProjectConfiguration.Target.Sdo;
using MeldaRo.ProjectConfiguration.Target.User;
using MeldaRo.Tests.ProjectConfiguration;
using MeldaRo.Tools;
using Xunit;

namespace MeldaRo.Tests.Communication
{
    /// <summary>The tool's Communication as the program drives it, against the controller stand-in.</summary>
    // The stand-in listens on the one port 3900: GuiDataTests, which starts it too, runs in the same collection.
    [Collection("ProjectConfiguration")]
    public class CommunicationTests
    {
        [Fact]
        public void ConnectLogInByNameThenReadStatusAndVersions()
        {
            using (var connection = new ControllerConnection())
            {
                Assert.Equal(StateTypes.ConnectionEstablished, connection.WaitFor("OnStateChanged")[0]);

                // 001 keeps the controller's answer to the login as its current user (CmdSetGetLogin); with that user's
                // right to read, the step after the login (CommunicationActivities) reads the communication settings and
                // polls the status.
                connection.LogIn();
                connection.Communication.EnablePeriodicallyData();
                connection.WaitFor("OnGetBlob", a => (SdoTypes)a[0] == SdoTypes.CommunicationConfig);
                connection.WaitFor("OnGetStatus");
                connection.WaitFor("OnGetStatus");

                // Reading the hardware asks each slot of the station, from the CPU's to the second gateway's, then the
                // station's versions, and signals the end.
                connection.Communication.ReadHardwareConfig();
                connection.WaitFor("OnSignaled");
                var slots = Enumerable.Range(0, PeerId.Gateway2ModuleIndex + 1).Select(slot => (int)connection.WaitFor("OnGetVersion")[0]);
                Assert.Equal(Enumerable.Range(PeerId.CpuModuleIndex, PeerId.Gateway2ModuleIndex + 1), slots);
                connection.WaitFor("OnGetVersionStation");
            }
        }

        [Fact]
        public void WithoutAControllerTheConnectionFailsAndEnds()
        {
            using (var connection = new ControllerConnection(withController: false))
            {
                Assert.Equal(ErrorTypes.DataLayerConnectionFailure, connection.WaitFor("OnErrorOccured")[0]);
                Assert.Equal(StateTypes.ConnectionTerminated, connection.WaitFor("OnStateChanged")[0]);
            }
        }

        [Fact]
        public void AProjectBlobLargerThanOneFrameIsWrittenAndReadBack()
        {
            using (var connection = new ControllerConnection())
            {
                connection.LogIn();
                byte[] project = Enumerable.Range(0, 2500).Select(i => (byte)(i * 7)).ToArray();

                connection.Communication.LoadProjectToTarget(project);
                var state = (SystemOperatingState)connection.WaitFor("OnSetState")[0];
                Assert.Equal(OperatingStates.Idle, state.OperatingStateSafetyController1);
                Assert.Equal(project, connection.Controller.GetSdo(SdoTypes.ProjectConfig));

                connection.Communication.GetTargetConfig();
                var blob = connection.WaitFor("OnGetBlob", a => (SdoTypes)a[0] == SdoTypes.ProjectConfig);
                Assert.Equal(project, blob[1]);
                Assert.NotNull(blob[2]);
            }
        }

        [Fact]
        public void TheProgramIsStartedAndStopped()
        {
            using (var connection = new ControllerConnection())
            {
                connection.LogIn();
                connection.Communication.LoadProjectToTarget(new byte[] { 1, 2, 3 });
                connection.WaitFor("OnSetState");

                connection.Communication.SetRunningMode(true);
                var running = (SystemOperatingState)connection.WaitFor("OnSetState")[0];
                Assert.True(running.IsExecuting());

                connection.Communication.SetRunningMode(false);
                var stopped = (SystemOperatingState)connection.WaitFor("OnSetState")[0];
                Assert.True(stopped.IsIdle());
            }
        }

        [Fact]
        public void StartingWithoutAProjectIsRefused()
        {
            using (var connection = new ControllerConnection())
            {
                connection.LogIn();
                connection.Communication.SetRunningMode(true);

                // 001 checks the state the device reports before it commands one (CmdSetStatePrequel, IsTargetStateAllowed):
                // it refuses the start and reports no new state; the device does not run.
                Assert.Equal(ErrorTypes.TargetStateFailed, connection.WaitFor("OnErrorOccured")[0]);
                connection.Communication.GetTargetStatus();
                Assert.False(((SystemOperatingState)connection.WaitFor("OnGetStatus")[0]).IsExecuting());
                Assert.False(connection.HasCall("OnSetState"));
            }
        }

        [Fact]
        public void AWrongPasswordIsRefusedAndNoDiagnosisIsReadUntilALoginAndTheDiagnosisIsCleared()
        {
            using (var connection = new ControllerConnection())
            {
                connection.LogIn();
                connection.Communication.GetTargetStatus();
                connection.WaitFor("OnGetStatus");

                // A refused login drops 001's current user (CmdSetGetLogin), so GetDiagnosis asks the controller nothing.
                connection.Communication.LoginTarget(ControllerConnection.UserName, byte.MaxValue, new byte[32], true);
                Assert.Equal(ErrorTypes.InvalidPassword, connection.WaitFor("OnErrorOccured")[0]);
                Assert.False(connection.HasCall("OnGetLogin"));
                connection.Communication.GetDiagnosis();
                connection.Communication.GetTargetStatus();
                connection.WaitFor("OnGetStatus");
                Assert.False(connection.HasCall("OnGetBlob"));

                connection.LogIn();
                connection.Communication.GetDiagnosis();
                Assert.NotEmpty(ReadDiagnosis(connection));

                connection.Communication.ClearDiagnosis();
                connection.Communication.GetDiagnosis();
                Assert.Empty(ReadDiagnosis(connection));
            }
        }

        [Fact]
        public void AfterVerifyTheStatusReportsVerifiedAndTheProjectCarriesTheToken()
        {
            using (var connection = new ControllerConnection())
            {
                connection.LogIn();
                connection.Communication.LoadProjectToTarget(ProjectFile.FromConfiguration(new XElement("Project")).GetBinaryContent());
                connection.WaitFor("OnSetState");

                connection.Communication.SetVerifiedState(true, 0x12345678);
                connection.Communication.GetTargetStatus();
                Assert.True(((SystemOperatingState)connection.WaitFor("OnGetStatus")[0]).IsVerified());

                connection.Communication.GetTargetConfig();
                var project = ProjectFile.FromBinary((byte[])connection.WaitFor("OnGetBlob", a => (SdoTypes)a[0] == SdoTypes.ProjectConfig)[1]);
                Assert.True(project.VerifiedToken.IsVerified);
                Assert.Equal(0x12345678u, project.VerifiedToken.Crc);
            }
        }

        [Fact]
        public void TheTargetTimeIsSet()
        {
            using (var connection = new ControllerConnection())
            {
                connection.LogIn();
                connection.Communication.SetHostTimeToTarget();
                connection.WaitFor("OnTargetTimeRefreshed");

                var time = new TargetTime();
                MeldaRo.Serialization.SerializationHelper.BinaryDeserialize(time, connection.Controller.GetSdo(SdoTypes.TargetTime));
                Assert.InRange(SdoUtil.GetSecondsSinceUnixEpoch() - time.Timestamp, 0u, 60u);
            }
        }

        [Fact]
        public void ForceModeIsEnabledAndAForceValueSent()
        {
            using (var connection = new ControllerConnection())
            {
                connection.LogIn();
                connection.Communication.LoadProjectToTarget(new byte[] { 1 });
                connection.WaitFor("OnSetState");

                connection.Communication.EnableForceMode(10);
                Assert.True(((SystemOperatingState)connection.WaitFor("OnSetState")[0]).IsForce());

                connection.Communication.SetForceValue(IoTypes.InputCpu, 2, 1, true, 1);
                var forceValue = new ForceValue();
                Assert.True(SpinWaitFor(() => connection.Controller.GetSdo(SdoTypes.ForceValue) != null));
                MeldaRo.Serialization.SerializationHelper.BinaryDeserialize(forceValue, connection.Controller.GetSdo(SdoTypes.ForceValue));
                Assert.Equal(1, forceValue.CountSafetyController1);
                Assert.Equal(IoTypes.InputCpu, forceValue.ForceCommandsSafetyController1[0].Address);

                connection.Communication.DisableForceMode();
                Assert.True(((SystemOperatingState)connection.WaitFor("OnSetState")[0]).IsIdle());
            }
        }

        [Fact]
        public void TheDiagnosisListHoldsEachMessageOnceThoughEveryReadSendsTheWholeList()
        {
            // E11: the Diagnosis view lists, and its header exports as CSV, the station's DiagnosticMessages, to which
            // CommunicationCallbacks adds each message line of every read; the controller sends all its messages each time.
            Station station = LibraryProject.NewStation();
            using (var connection = new ControllerConnection())
            {
                connection.LogIn();
                connection.Communication.LoadProjectToTarget(new byte[] { 1 });
                connection.WaitFor("OnSetState");
                connection.Communication.GetTargetStatus();
                connection.WaitFor("OnGetStatus");
                connection.Communication.GetDiagnosis();
                string[] first = ReadDiagnosis(connection);
                connection.Communication.SetRunningMode(true);
                connection.WaitFor("OnSetState");
                connection.Communication.GetDiagnosis();
                string[] second = ReadDiagnosis(connection);

                foreach (string line in first.Concat(second))
                {
                    station.DiagnosticMessages.AddMessage(new DiagnosticMessageViewModel(line));
                }
                Assert.True(first.Length < second.Length);
                Assert.Equal(second.Length, station.DiagnosticMessages.Messages.Count);
            }
        }

        [Fact]
        public void TheNetworkConfigurationIsSentAndReadBack()
        {
            // E13: the station's properties edit its NetworkConfiguration; the Send button (Station.SendStationCommand,
            // after the user's Yes) writes it to the device as YAML, and a read, which CommunicationCallbacks hands to
            // Station.SetNetworkConfiguration, fills a station's properties with it.
            Station station = LibraryProject.NewStation();
            NetworkConfiguration network = station.NetworkConfiguration;
            network.DeviceName = "press-7";
            network.UseDhcp = true;
            network.IpAddress = "192.168.10.7";
            network.SntpServerName = "time.example";
            using (Dialogs.Answering(MessageBoxResult.Yes))
            using (var connection = new ControllerConnection())
            {
                connection.LogIn();
                station.Communication = connection.Communication;
                network.SendStationConfiguration.Execute(null);

                Station other = LibraryProject.NewStation();
                connection.Communication.GetCommunicationConfigFromTarget();
                other.SetNetworkConfiguration(Encoding.UTF8.GetString((byte[])connection.WaitFor("OnGetBlob", a => (SdoTypes)a[0] == SdoTypes.CommunicationConfig)[1]));
                NetworkConfiguration read = other.NetworkConfiguration;
                Assert.Equal(new object[] { "press-7", true, "192.168.10.7", "time.example" }, new object[] { read.DeviceName, read.UseDhcp, read.IpAddress, read.SntpServerName });
            }
        }

        [Fact]
        public void TheServiceResetReadsTheDevicesProjectAndLeavesTheDeviceEmpty()
        {
            // E14: ResetStationDialog, a WPF window that is its own connection's feedback, logs in as the service user (by
            // its id, with the hash of the typed password), checks the state (CommunicationUtil.PrepareTargetTask), reads
            // the device's project to save it and loads an empty one. The test makes the dialog's calls in its order.
            Project project = LibraryProject.NewProject();
            using (var connection = new ControllerConnection())
            {
                connection.LogIn();
                connection.Communication.LoadProjectToTarget(project.GetProjectFile(GuiData.Instance.CurrentFileName).GetBinaryContent());
                connection.WaitFor("OnSetState");
                connection.Controller.AddUser(UserId.BribeliaService, "service", ControllerConnection.PasswordHash, new UserRights { ReadTarget = true, WriteTarget = true, ControlTarget = true });

                connection.Communication.LoginTarget("service", UserId.BribeliaService, Encryption.GetHash("secret"), false);
                connection.WaitFor("OnGetLogin");
                connection.Communication.GetTargetStatus();
                object status = connection.WaitFor("OnGetStatus")[0];
                MethodInfo prepareTargetTask = typeof(GuiData).Assembly.GetType("MeldaRo.Gui.Communication.CommunicationUtil").GetMethod("PrepareTargetTask", BindingFlags.Static | BindingFlags.NonPublic);
                Assert.True((bool)prepareTargetTask.Invoke(null, new[] { connection.Communication, status, false, "reset" }));
                connection.Communication.GetTargetConfig();
                var saved = ProjectFile.FromBinary((byte[])connection.WaitFor("OnGetBlob", a => (SdoTypes)a[0] == SdoTypes.ProjectConfig)[1]);
                Assert.Equal(project.ProjectHash, saved.Hash);

                connection.Communication.LoadProjectToTarget(new byte[0]);
                connection.WaitFor("OnSetState");
                connection.Communication.GetTargetStatus();
                Assert.False(((SystemOperatingState)connection.WaitFor("OnGetStatus")[0]).IsProjectConfigValid());
            }
        }

        private static string[] ReadDiagnosis(ControllerConnection connection)
        {
            var blob = (byte[])connection.WaitFor("OnGetBlob", a => (SdoTypes)a[0] == SdoTypes.DiagnosisDataFull)[1];
            return Encoding.UTF8.GetString(blob).Split(new[] { "\r\n" }, System.StringSplitOptions.None)
                .Where(line => !DiagnosticMessageViewModel.IsHeader(line)).ToArray();
        }

        private static bool SpinWaitFor(System.Func<bool> condition)
        {
            return System.Threading.SpinWait.SpinUntil(condition, 10000);
        }
    }
}
