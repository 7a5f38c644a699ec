using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Windows;
using System.Xml.Linq;
using MeldaRo.Communication.CommunicationLayer.CyclicCommands;
using MeldaRo.Communication.Interfaces;
using MeldaRo.Gui;
using MeldaRo.Gui.Communication;
using MeldaRo.Gui.Views.Dialog;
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
            // CommunicationCallbacks.OnGetBlob adds each message line of every read; the controller sends all its messages
            // each time.
            Station station = LibraryProject.NewStation();
            object activities = Activator.CreateInstance(typeof(GuiData).Assembly.GetType("MeldaRo.Gui.Communication.CommunicationActivities"), true);
            object callbacks = Activator.CreateInstance(typeof(GuiData).Assembly.GetType("MeldaRo.Gui.Communication.CommunicationCallbacks"), activities, GuiData.Instance.CurrentCommunication);
            using (var connection = new ControllerConnection())
            {
                connection.LogIn();
                // The connection's view model goes on with the current station, as after a connect.
                typeof(CommunicationViewModel).GetMethod("TakeCurrentStation", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(GuiData.Instance.CurrentCommunication, new object[] { connection.Communication });
                connection.Communication.LoadProjectToTarget(new byte[] { 1 });
                connection.WaitFor("OnSetState");
                connection.Communication.GetTargetStatus();
                connection.WaitFor("OnGetStatus");
                connection.Communication.GetDiagnosis();
                RunDispatched(callbacks, "OnGetBlob", connection.WaitFor("OnGetBlob", a => (SdoTypes)a[0] == SdoTypes.DiagnosisDataFull));
                connection.Communication.SetRunningMode(true);
                connection.WaitFor("OnSetState");
                connection.Communication.GetDiagnosis();
                RunDispatched(callbacks, "OnGetBlob", connection.WaitFor("OnGetBlob", a => (SdoTypes)a[0] == SdoTypes.DiagnosisDataFull));

                Assert.Equal(new[] { "Operating state ConfigRequired -> Idle", "Operating state Idle -> Executing" }, station.DiagnosticMessages.Messages.Select(message => message.Data.Description));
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
            // its id, with the hash of the password typed in its PasswordBox); on the login it asks the status, on the status
            // it checks the state (CommunicationUtil.PrepareTargetTask) and reads the device's project, which it saves (its
            // WinForms file dialog, which Mono can't make, fails there) and then loads an empty one. The window can't be
            // made here: the test makes its object without it and hands it the device's answers.
            Project project = LibraryProject.NewProject();
            var dialog = (ResetStationDialog)FormatterServices.GetUninitializedObject(typeof(ResetStationDialog));
            using (var connection = new ControllerConnection())
            {
                connection.LogIn();
                connection.Communication.LoadProjectToTarget(project.GetProjectFile(GuiData.Instance.CurrentFileName).GetBinaryContent());
                connection.WaitFor("OnSetState");
                connection.Controller.AddUser(UserId.BribeliaService, "service", ControllerConnection.PasswordHash, new UserRights { ReadTarget = true, WriteTarget = true, ControlTarget = true });
                typeof(ResetStationDialog).GetField("myCommunication", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(dialog, connection.Communication);

                connection.Communication.LoginTarget("service", UserId.BribeliaService, Encryption.GetHash("secret"), false);
                dialog.OnGetLogin((Login)connection.WaitFor("OnGetLogin")[0]);
                RunDispatched(dialog, "OnGetStatus", connection.WaitFor("OnGetStatus"));
                object[] read = connection.WaitFor("OnGetBlob", a => (SdoTypes)a[0] == SdoTypes.ProjectConfig);
                Assert.Equal(project.ProjectHash, ProjectFile.FromBinary((byte[])read[1]).Hash);
                RunDispatched(dialog, "OnGetBlob", read);

                connection.WaitFor("OnSetState");
                connection.Communication.GetTargetStatus();
                Assert.False(((SystemOperatingState)connection.WaitFor("OnGetStatus")[0]).IsProjectConfigValid());
            }
        }

        // Runs what a callback of the program hands to the WPF dispatcher (Application.Current.Dispatcher, which the WPF
        // stand-in lacks) as the dispatcher would: the method that the compiler makes of the callback's lambda, on the
        // callback's object and arguments.
        private static void RunDispatched(object feedback, string callback, object[] arguments)
        {
            Func<MethodInfo, bool> isLambda = method => method.Name.StartsWith("<" + callback + ">");
            Type closure = feedback.GetType().GetNestedTypes(BindingFlags.NonPublic).Single(type => type.GetMethods(BindingFlags.Instance | BindingFlags.NonPublic).Any(isLambda));
            object lambda = Activator.CreateInstance(closure);
            closure.GetField("<>4__this").SetValue(lambda, feedback);
            ParameterInfo[] parameters = feedback.GetType().GetMethod(callback).GetParameters();
            for (int index = 0; index < parameters.Length; index++)
            {
                closure.GetField(parameters[index].Name)?.SetValue(lambda, arguments[index]);
            }
            closure.GetMethods(BindingFlags.Instance | BindingFlags.NonPublic).Single(isLambda).Invoke(lambda, null);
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
