// Stand-in for the MeldaRo safety controller (a device that no registry serves). It listens on a TCP port of this
// machine (loopback, default 3900 as the tool's StreamFactory uses) and answers the tool's SDO frames from memory:
// login against its stored users, status and operating state (control commands, force), versions, SDOs and blobs
// (a written project blob can be read back), diagnostic messages, target time. Frames, SDOs and checksums are the
// project's own classes (ProtocolFrame of 001, SDO classes of 017, serializer and Crc16 of 019).
// Run: Controller.exe [port]   (user 1 "admin", password "admin" as SHA-256 of its UTF-8 bytes)

namespace MeldaRo.Stubs.Controller
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Security.Cryptography;
    using System.Text;
    using System.Threading;

    using MeldaRo.Communication.Protocol;
    using MeldaRo.Global.Contracts;
    using MeldaRo.ProjectConfiguration.Target.Protocol;
    using MeldaRo.ProjectConfiguration.Target.Sdo;
    using MeldaRo.ProjectConfiguration.Target.User;
    using MeldaRo.Serialization;

    using ErrorFlags = MeldaRo.ProjectConfiguration.Target.Sdo.CommandErrorDescription.ErrorFlags;

    public sealed class Controller : IDisposable
    {
        public const string DiagnosticHeader = "Severity-ID;Severity;Timestamp;Local time;Source-ID;Source;Category-ID;Category;Description";

        private const int SegmentSize = 998;

        private readonly object myLock = new object();
        private readonly TcpListener myListener;
        private readonly List<TcpClient> myClients = new List<TcpClient>();
        private readonly Dictionary<Tuple<SdoTypes, int>, byte[]> mySdos = new Dictionary<Tuple<SdoTypes, int>, byte[]>();
        private readonly List<Tuple<TargetUser, byte, byte[]>> myUsers = new List<Tuple<TargetUser, byte, byte[]>>();
        private readonly List<string> myDiagnosticMessages = new List<string>();

        public Controller(int port = 3900)
        {
            myListener = new TcpListener(IPAddress.Loopback, port);
            State = OperatingStates.ConfigRequired;
            for (int module = 0; module <= PeerId.Gateway2ModuleIndex; module++)
            {
                var typeCode = module == 0
                    ? new ModuleTypeCode { ModuleType = ModuleTypes.CpuWithEthernet }
                    : new ModuleTypeCode { DeviceName = ModuleTypeCode.PlatformTypes.Dummy, SafetyCategory = ModuleTypeCode.SafetyCategories.NoSil };
                Store(SdoTypes.ModuleTypeCode, module, typeCode);
                Store(SdoTypes.SerialNumber, module, new SerialNumber());
                Store(SdoTypes.ModuleVersionCode, module, new ModuleVersionCode { ModuleMajorVersion = (byte)(module == 0 ? 5 : 0) });
                Store(SdoTypes.HardwareVersionAndSoftwareCrc, module, new HardwareVersionAndSoftwareCrc());
            }

            Store(SdoTypes.ModuleVersionCodeExtended, 0, new ModuleVersionCodeExtended());
            Store(SdoTypes.SdCardInfo, 0, new SdCardInfo());
            Store(SdoTypes.VerifyConfiguration, 0, new VerifyConfiguration());
            Store(SdoTypes.ProjectConfigMetaData, 0, new BlobMetaData());
            Store(SdoTypes.CommunicationConfigMetaData, 0, new BlobMetaData());
            Store(SdoTypes.OnlineData, 0, new OnlineData());
            Store(SdoTypes.OnlineDataTempVector, 0, new OnlineDataTempVector());
            Store(SdoTypes.LedMonitorStation, 0, new LedMonitorStation());
            mySdos[Tuple.Create(SdoTypes.ProjectConfig, 0)] = new byte[0];
            mySdos[Tuple.Create(SdoTypes.CommunicationConfig, 0)] = new byte[0];
        }

        /// <summary>Gets the operating state of both safety controllers.</summary>
        public OperatingStates State { get; private set; }

        public static void Main(string[] args)
        {
            using (var controller = new Controller(args.Length > 0 ? int.Parse(args[0]) : 3900))
            {
                controller.AddUser(1, "admin", SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("admin")), new UserRights { ReadTarget = true, WriteTarget = true, ControlTarget = true, ReadDiagnostic = true, Force = true, Verify = true });
                controller.Start();
                Console.WriteLine("Controller stand-in listens on 127.0.0.1:{0}, press Enter to stop.", ((IPEndPoint)controller.myListener.LocalEndpoint).Port);
                Console.ReadLine();
            }
        }

        public void AddDiagnosticMessage(string csvLine)
        {
            lock (myLock)
            {
                myDiagnosticMessages.Add(csvLine);
            }
        }

        public void AddUser(byte userId, string name, byte[] passwordHash, UserRights rights)
        {
            var user = new TargetUser { Rights = rights };
            SdoUtil.ConvertToSdoString(name, user.Name);
            lock (myLock)
            {
                myUsers.Add(Tuple.Create(user, userId, passwordHash));
            }
        }

        public void Dispose()
        {
            myListener.Stop();
            lock (myClients)
            {
                myClients.ForEach(c => c.Close());
            }
        }

        /// <summary>Gets an SDO or blob as the controller holds it.</summary>
        public byte[] GetSdo(SdoTypes sdoType, int moduleIndex = 0)
        {
            lock (myLock)
            {
                byte[] data;
                return mySdos.TryGetValue(Tuple.Create(sdoType, moduleIndex), out data) ? data : null;
            }
        }

        public void Start()
        {
            myListener.Start();
            new Thread(AcceptClients) { IsBackground = true, Name = "Controller" }.Start();
        }

        private static bool ReadExactly(Stream stream, byte[] data, int offset, int count)
        {
            while (count > 0)
            {
                int read = stream.Read(data, offset, count);
                if (read == 0)
                {
                    return false;
                }

                offset += read;
                count -= read;
            }

            return true;
        }

        private void AcceptClients()
        {
            try
            {
                while (true)
                {
                    TcpClient client = myListener.AcceptTcpClient();
                    lock (myClients)
                    {
                        myClients.Add(client);
                    }

                    new Thread(() => Serve(client)) { IsBackground = true, Name = "Controller client" }.Start();
                }
            }
            catch (SocketException)
            {
                // The listener was stopped.
            }
        }

        private void Serve(TcpClient client)
        {
            var session = new Session();
            try
            {
                using (client)
                {
                    NetworkStream stream = client.GetStream();
                    var data = new byte[ProtocolHeader.Size + 1000];
                    while (ReadExactly(stream, data, 0, ProtocolHeader.ByteOffsetUserDataSize + 2))
                    {
                        int length = (int)ProtocolHeader.Size + BitConverter.ToUInt16(data, ProtocolHeader.ByteOffsetUserDataSize);
                        if (length > data.Length || !ReadExactly(stream, data, ProtocolHeader.ByteOffsetUserDataSize + 2, length - ProtocolHeader.ByteOffsetUserDataSize - 2))
                        {
                            return;
                        }

                        var request = new ProtocolFrame();
                        bool isValid = request.Deserialize(data) == MeldaRo.Tools.ErrorTypes.NoError;
                        byte[] answer;
                        lock (myLock)
                        {
                            answer = Answer(request, isValid, session).Serialize();
                        }

                        stream.Write(answer, 0, answer.Length);
                    }
                }
            }
            catch (IOException)
            {
                // The tool closed the connection.
            }
            catch (ObjectDisposedException)
            {
                // The controller was stopped.
            }
        }

        private ProtocolFrame Answer(ProtocolFrame request, bool isValid, Session session)
        {
            ProtocolHeader header = request.Header;
            var response = new ProtocolFrame
            {
                Header = new ProtocolHeader { DestinationId = header.SourceId, SourceId = header.DestinationId, TransactionId = header.TransactionId, SdoId = header.SdoId },
                UserData = new byte[0]
            };
            response.Header.Command.Type = header.Command.Type;
            response.Header.Command.SegmentationType = header.Command.SegmentationType;

            ErrorFlags errors = isValid ? 0 : ErrorFlags.TelegramCrcError;
            var key = Tuple.Create(header.SdoId, header.DestinationId.ModuleIndex);
            if (errors == 0 && header.Command.Type == ProtocolCommandTypes.Read)
            {
                if (header.Command.SegmentationType != SegmentationTypes.SegmentInner)
                {
                    session.ReadData = Read(key);
                    session.ReadOffset = 0;
                }

                if (session.ReadData == null)
                {
                    errors = ErrorFlags.SdoNotDefined;
                }
                else
                {
                    int count = Math.Min(SegmentSize, session.ReadData.Length - session.ReadOffset);
                    bool isFirst = session.ReadOffset == 0;
                    bool isLast = session.ReadOffset + count == session.ReadData.Length;
                    response.UserData = session.ReadData.Skip(session.ReadOffset).Take(count).ToArray();
                    response.Header.TotalUserDataSize = (uint)session.ReadData.Length;
                    response.Header.Command.SegmentationType = isFirst
                        ? (isLast ? SegmentationTypes.Unsegmented : SegmentationTypes.SegmentBegin)
                        : (isLast ? SegmentationTypes.SegmentEnd : SegmentationTypes.SegmentInner);
                    session.ReadOffset += count;
                }
            }
            else if (errors == 0)
            {
                if (header.Command.SegmentationType == SegmentationTypes.Unsegmented || header.Command.SegmentationType == SegmentationTypes.SegmentBegin)
                {
                    session.WriteData = new MemoryStream();
                }

                session.WriteData.Write(request.UserData, 0, request.UserData.Length);
                if (header.Command.SegmentationType == SegmentationTypes.Unsegmented || header.Command.SegmentationType == SegmentationTypes.SegmentEnd)
                {
                    byte[] answer;
                    errors = Write(key, session.WriteData.ToArray(), out answer);
                    if (errors == 0 && header.Command.Type == ProtocolCommandTypes.WriteRead)
                    {
                        response.UserData = answer;
                        response.Header.TotalUserDataSize = (uint)answer.Length;
                    }
                }
            }

            response.Header.Command.IsAcknowledge = errors == 0;
            response.Header.Command.IsNotAcknowledge = errors != 0;
            if (errors != 0)
            {
                var description = new CommandErrorDescription { Errors = errors, DestinationId = header.DestinationId, SourceId = header.SourceId, TransactionId = header.TransactionId, Command = header.Command, SdoId = header.SdoId };
                response.UserData = SerializationHelper.BinarySerialize(description);
                response.Header.TotalUserDataSize = (uint)response.UserData.Length;
            }

            return response;
        }

        private byte[] Read(Tuple<SdoTypes, int> key)
        {
            switch (key.Item1)
            {
                case SdoTypes.SystemOperatingState:
                    var state = new SystemOperatingState { OperatingStateSafetyController1 = State, OperatingStateSafetyController2 = State };
                    state.StatusSystem.SdCardPresent = true;
                    state.StatusSystem.ForceActive = State == OperatingStates.Force;
                    state.StatusSystem.ProjectXmlNeeded = GetSdo(SdoTypes.ProjectConfig).Length == 0;
                    return SerializationHelper.BinarySerialize(state);

                case SdoTypes.TargetUsersData:
                    var users = new TargetUsersData();
                    myUsers.ForEach(u => users.Users[u.Item2] = u.Item1);
                    return SerializationHelper.BinarySerialize(users);

                case SdoTypes.DiagnosisDataFull:
                    return Encoding.UTF8.GetBytes(string.Join("\r\n", new[] { DiagnosticHeader }.Concat(myDiagnosticMessages)));

                default:
                    return GetSdo(key.Item1, key.Item2);
            }
        }

        private void Store(SdoTypes sdoType, int moduleIndex, object sdo)
        {
            mySdos[Tuple.Create(sdoType, moduleIndex)] = SerializationHelper.BinarySerialize(sdo);
        }

        private ErrorFlags Write(Tuple<SdoTypes, int> key, byte[] data, out byte[] answer)
        {
            answer = new byte[0];
            switch (key.Item1)
            {
                case SdoTypes.Login:
                    var login = new Login();
                    SerializationHelper.BinaryDeserialize(login, data);
                    var user = myUsers.FirstOrDefault(u => u.Item2 == login.UserId);
                    if (!UserId.IsAnonymousOrLogout(login.UserId) && (user == null || !user.Item3.SequenceEqual(login.Password)))
                    {
                        return ErrorFlags.InvalidPassword;
                    }

                    var loggedIn = new Login { UserId = login.UserId, PasswordType = Login.PasswordTypes.NotUsed, LastLoginTimestamp = SdoUtil.GetSecondsSinceUnixEpoch() };
                    if (user != null)
                    {
                        loggedIn.UserName = user.Item1.Name;
                        loggedIn.UserRights = user.Item1.Rights;
                    }

                    answer = SerializationHelper.BinarySerialize(loggedIn);
                    return 0;

                case SdoTypes.Control:
                    var control = new Control();
                    SerializationHelper.BinaryDeserialize(control, data);
                    switch (control.StateCommandSafetyController1)
                    {
                        case 3u: State = GetSdo(SdoTypes.ProjectConfig).Length == 0 ? OperatingStates.ConfigRequired : OperatingStates.Idle; break;
                        case 4u: State = OperatingStates.Idle; break;
                        case 5u: State = OperatingStates.Executing; break;
                        case 9u: State = OperatingStates.Init; break;
                        default: return ErrorFlags.StateChangeNotPossible;
                    }

                    return 0;

                case SdoTypes.ForceEnable:
                    State = OperatingStates.Force;
                    break;

                case SdoTypes.LogDelete:
                    myDiagnosticMessages.Clear();
                    return 0;
            }

            mySdos[key] = data;
            return 0;
        }

        /// <summary>The segments of the read and write in progress on one connection.</summary>
        private sealed class Session
        {
            public byte[] ReadData;
            public int ReadOffset;
            public MemoryStream WriteData;
        }
    }
}
