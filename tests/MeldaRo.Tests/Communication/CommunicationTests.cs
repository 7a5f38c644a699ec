using System.Linq;
using System.Text;
using MeldaRo.Communication.CommunicationLayer.CyclicCommands;
using MeldaRo.Communication.Interfaces;
using MeldaRo.ProjectConfiguration.Target.Hardware;
using MeldaRo.ProjectConfiguration.Target.Sdo;
using MeldaRo.Tools;
using Xunit;

namespace MeldaRo.Tests.Communication
{
    /// <summary>The tool's Communication as the program drives it, against the controller stand-in.</summary>
    public class CommunicationTests
    {
        [Fact]
        public void ConnectLogInThenReadStatusAndVersions()
        {
            using (var connection = new ControllerConnection())
            {
                Assert.Equal(ControllerConnection.UserName, connection.Users.Users[ControllerConnection.UserId].NameString);
                Assert.Equal(StateTypes.ConnectionEstablished, connection.WaitFor("OnStateChanged")[0]);

                Login login = connection.LogIn();
                Assert.Equal(ControllerConnection.UserName, login.UserNameString);
                Assert.True(login.UserRights.ControlTarget);

                connection.Communication.GetTargetStatus();
                var status = (SystemOperatingState)connection.WaitFor("OnGetStatus")[0];
                Assert.Equal(OperatingStates.ConfigRequired, status.OperatingStateSafetyController1);
                Assert.True(status.IsSdCardPresent());

                connection.Communication.ReadHardwareConfig();
                connection.WaitFor("OnSignaled");
                Assert.Equal(5, ((ModuleVersionCode)connection.WaitFor("OnGetVersion", a => (int)a[0] == 0)[2]).ModuleMajorVersion);
                Assert.True(((ModuleTypeCode)connection.WaitFor("OnGetVersion", a => (int)a[0] == 14)[1]).IsNoModule);
                connection.WaitFor("OnGetVersionStation");
            }
        }

        [Fact]
        public void AWrongPasswordIsRefusedAndTheConnectionStaysUsable()
        {
            using (var connection = new ControllerConnection())
            {
                connection.Communication.LoginTarget(ControllerConnection.UserName, ControllerConnection.UserId, new byte[32], true);
                Assert.Equal(ErrorTypes.InvalidPassword, connection.WaitFor("OnErrorOccured")[0]);
                Assert.False(connection.HasCall("OnGetLogin"));

                Assert.Equal(ControllerConnection.UserName, connection.LogIn().UserNameString);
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

                Assert.Equal(ErrorTypes.TargetStateFailed, connection.WaitFor("OnErrorOccured")[0]);
                Assert.Equal(OperatingStates.ConfigRequired, connection.Controller.State);
            }
        }

        [Fact]
        public void DiagnosticMessagesAreReadAndCleared()
        {
            using (var connection = new ControllerConnection())
            {
                connection.Controller.AddDiagnosticMessage("2;Error;120;1700000000;1;CPU;1A;Voltage;Supply voltage too low");
                connection.LogIn();
                connection.Communication.GetTargetStatus();
                connection.WaitFor("OnGetStatus");

                connection.Communication.GetDiagnosis();
                var lines = ReadDiagnosis(connection);
                var message = new DiagnosticMessageViewModel(lines.Single());
                Assert.Equal("Supply voltage too low", message.Description);
                Assert.Equal("0x1A", message.CategoryId);

                connection.Communication.ClearDiagnosis();
                connection.Communication.GetDiagnosis();
                Assert.Empty(ReadDiagnosis(connection));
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
                Assert.InRange(SdoUtil.GetSecondsSinceUnixEpoch() - time.Timestamp, 0u, 3600u * 24);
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
