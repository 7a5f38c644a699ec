using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using MeldaRo.Communication.DataLayer;
using MeldaRo.Communication.Interfaces;
using MeldaRo.ProjectConfiguration.Target.Protocol;
using MeldaRo.ProjectConfiguration.Target.Sdo;
using MeldaRo.ProjectConfiguration.Target.User;
using MeldaRo.Stubs.Controller;
using MeldaRo.Tools;
using Xunit;

namespace MeldaRo.Tests.Communication
{
    /// <summary>The tool's Communication connected to the controller stand-in on port 3900, which StreamFactory fixes.</summary>
    internal sealed class ControllerConnection : ICommunicationLayerFeedback, IDisposable
    {
        /// <summary>A loopback address of this test process's own (127.x.y.z from its id), so that two test runs at once don't clash.</summary>
        public static readonly string Address = "127." + string.Join(".", new[] { 16, 8, 0 }.Select(shift => (Process.GetCurrentProcess().Id >> shift) & 255));

        public const byte UserId = 3;
        public const string UserName = "Service";
        public static readonly byte[] PasswordHash = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("secret"));

        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(15);
        private readonly List<Tuple<string, object[]>> myCalls = new List<Tuple<string, object[]>>();

        public ControllerConnection(bool withController = true)
        {
            StreamFactory.EthernetReceiveTimeout = 5000;
            if (withController)
            {
                Controller = new Controller(address: IPAddress.Parse(Address));
                Controller.AddUser(UserId, UserName, PasswordHash, new UserRights { ReadTarget = true, WriteTarget = true, ControlTarget = true, ReadDiagnostic = true, Force = true });
                Controller.Start();
            }

            var station = new StationCommunicationInfo { CommunicationType = CommunicationTypes.Ethernet, IpAddress = Address, StationId = PeerId.ClassTypes.ElravelProStationId1 };
            Communication = new MeldaRo.Communication.CommunicationLayer.Communication(station, this);
            if (withController)
            {
                Communication.Initiate();
                WaitFor("OnGetTargetUsersData");
            }
        }

        public MeldaRo.Communication.CommunicationLayer.Communication Communication { get; }

        public Controller Controller { get; }

        public void Dispose()
        {
            Communication.Dispose();
            Controller?.Dispose();
        }

        /// <summary>Logs in as the login panel does: by name, with the user id 255.</summary>
        public Login LogIn()
        {
            Communication.LoginTarget(UserName, byte.MaxValue, PasswordHash, true);
            return (Login)WaitFor("OnGetLogin")[0];
        }

        /// <summary>Waits for a callback (with arguments that match) that has not been waited for yet.</summary>
        public object[] WaitFor(string callback, Func<object[], bool> match = null)
        {
            DateTime deadline = DateTime.Now + Timeout;
            lock (myCalls)
            {
                while (true)
                {
                    var call = myCalls.FirstOrDefault(c => c.Item1 == callback && (match == null || match(c.Item2)));
                    if (call != null)
                    {
                        myCalls.Remove(call);
                        return call.Item2;
                    }

                    TimeSpan left = deadline - DateTime.Now;
                    Assert.True(left > TimeSpan.Zero, "No " + callback + " within " + Timeout + ", calls: " + string.Join(", ", myCalls.Select(c => c.Item1)));
                    Monitor.Wait(myCalls, left);
                }
            }
        }

        public bool HasCall(string callback)
        {
            lock (myCalls)
            {
                return myCalls.Any(c => c.Item1 == callback);
            }
        }

        private void Record(string callback, params object[] arguments)
        {
            lock (myCalls)
            {
                myCalls.Add(Tuple.Create(callback, arguments));
                Monitor.PulseAll(myCalls);
            }
        }

        public void OnGetBlob(SdoTypes sdoType, byte[] binaryData, BlobMetaData metaData) => Record(nameof(OnGetBlob), sdoType, binaryData, metaData);
        public void OnGetGateway(int moduleIndex, GatewayDeviceConfig gatewayDeviceConfig) => Record(nameof(OnGetGateway), moduleIndex);
        public void OnGetLogin(Login login) => Record(nameof(OnGetLogin), login);
        public void OnGetMacAddress(MacAddress macAddress) => Record(nameof(OnGetMacAddress), macAddress);
        public void OnGetOnlineData(byte[] tempVector, byte[] onlineData) => Record(nameof(OnGetOnlineData));
        public void OnGetStationCode(Login login, SerialNumber serialNumber) => Record(nameof(OnGetStationCode), login, serialNumber);
        public void OnGetStatus(SystemOperatingState operatingState) => Record(nameof(OnGetStatus), operatingState);
        public void OnGetTargetUsersData(TargetUsersData targetUsersData) => Record(nameof(OnGetTargetUsersData), targetUsersData);
        public void OnGetVerifyConfiguration(VerifyConfiguration verifyConfiguration) => Record(nameof(OnGetVerifyConfiguration), verifyConfiguration);
        public void OnGetVersion(int moduleIndex, ModuleTypeCode moduleTypeCode, SerialNumber serialNumber, ModuleVersionCode moduleVersionCode, HardwareVersionAndSoftwareCrc hardwareVersionAndSoftwareCrc) => Record(nameof(OnGetVersion), moduleIndex, moduleTypeCode, serialNumber, moduleVersionCode, hardwareVersionAndSoftwareCrc);
        public void OnGetVersionStation(ModuleVersionCodeExtended moduleVersionCodeExtended, SdCardInfo sdCardInfo) => Record(nameof(OnGetVersionStation), moduleVersionCodeExtended, sdCardInfo);
        public void OnLedMonitorUpdated(LedMonitorStation ledMonitor) => Record(nameof(OnLedMonitorUpdated));
        public void OnSdoReceived(TimeSpan time) { }
        public void OnSetState(SystemOperatingState operatingState) => Record(nameof(OnSetState), operatingState);
        public void OnSignaled() => Record(nameof(OnSignaled));
        public void OnStateChanged(StateTypes state) => Record(nameof(OnStateChanged), state);
        public void OnTargetTimeRefreshed() => Record(nameof(OnTargetTimeRefreshed));
        public void OnErrorOccured(ErrorTypes error) => Record(nameof(OnErrorOccured), error);
    }
}
