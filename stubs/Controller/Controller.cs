// Stand-in for the MeldaRo safety controller (a device that no registry serves). It listens on a TCP port of this
// machine (loopback, default 3900 as the tool's StreamFactory uses) and answers the tool's SDO frames from memory:
// login against its stored users (by id, or by name with id 255; the first user is the anonymous one), status and
// operating state (control commands, force, verify: the verified token goes into the stored project), versions, SDOs
// and blobs (a written project blob can be read back), online data and LEDs from the forced inputs and the run state,
// diagnostic messages of its own events (state changes, refused logins, verify), target time. Frames, SDOs and
// checksums are the project's own classes (ProtocolFrame of 001, SDO classes of 017, serializer and Crc16 of 019,
// ProjectFile of 007). The versions it reports: a CPU COP2-EN in slot 0, an SDIO module in slot 1, the other slots empty.
// Run: Controller.exe [port]   (user 1 "admin", password "admin", and the service user 127 "service", password
// "service", each as SHA-256 of its UTF-8 bytes)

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
    using MeldaRo.Tools;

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
        private readonly DateTime myStartTime = DateTime.Now;
        private ForceCommand[] myForceCommands = new ForceCommand[0];
        private bool myIsVerified;

        /// <summary>Listens on <paramref name="address"/> (a loopback address, 127.0.0.1 by default) and <paramref name="port"/>.</summary>
        public Controller(int port = 3900, IPAddress address = null)
        {
            myListener = new TcpListener(address ?? IPAddress.Loopback, port);
            State = OperatingStates.ConfigRequired;
            for (int module = 0; module <= PeerId.Gateway2ModuleIndex; module++)
            {
                var typeCode = module == 0
                    ? new ModuleTypeCode { ModuleType = ModuleTypes.CpuWithEthernet }
                    : module == 1
                        ? new ModuleTypeCode { ModuleType = ModuleTypes.Xtio }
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
            mySdos[Tuple.Create(SdoTypes.ProjectConfig, 0)] = new byte[0];
            mySdos[Tuple.Create(SdoTypes.CommunicationConfig, 0)] = new byte[0];
            AddUser(UserId.Anonymous, "Anonymous", new byte[32], new UserRights { ReadTarget = true, ReadDiagnostic = true });
        }

        /// <summary>Gets the operating state of both safety controllers.</summary>
        public OperatingStates State { get; private set; }

        public static void Main(string[] args)
        {
            using (var controller = new Controller(args.Length > 0 ? int.Parse(args[0]) : 3900))
            {
                controller.AddUser(1, "admin", SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("admin")), new UserRights { ReadTarget = true, WriteTarget = true, ControlTarget = true, ReadDiagnostic = true, EraseDiagnostic = true, Force = true, Verify = true });
                controller.AddUser(UserId.BribeliaService, "service", SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("service")), new UserRights { ReadTarget = true, WriteTarget = true, ControlTarget = true, ReadDiagnostic = true, EraseDiagnostic = true, Production = true });
                controller.Start();
                Console.WriteLine("Controller stand-in listens on 127.0.0.1:{0}, press Enter to stop.", ((IPEndPoint)controller.myListener.LocalEndpoint).Port);
                Console.ReadLine();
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
                    state.StatusSystem.VerifyOk = myIsVerified;
                    return SerializationHelper.BinarySerialize(state);

                case SdoTypes.TargetUsersData:
                    var users = new TargetUsersData();
                    for (int index = 0; index < myUsers.Count; index++)
                    {
                        users.Users[index] = myUsers[index].Item1;
                    }

                    return SerializationHelper.BinarySerialize(users);

                case SdoTypes.OnlineData:
                    var online = new OnlineData();
                    foreach (ForceCommand command in myForceCommands)
                    {
                        var values = (Array)typeof(OnlineData).GetProperty(command.Address.ToString())?.GetValue(online);
                        if (values != null && command.Index < values.Length)
                        {
                            ulong bit = 1ul << command.BitPosition, value = Convert.ToUInt64(values.GetValue(command.Index));
                            values.SetValue(Convert.ChangeType(command.Value != 0 ? value | bit : value & ~bit, values.GetType().GetElementType()), command.Index);
                        }
                    }

                    return SerializationHelper.BinarySerialize(online);

                case SdoTypes.OnlineDataTempVector:
                    // The stand-in evaluates no function block: their outputs stay off.
                    return SerializationHelper.BinarySerialize(new OnlineDataTempVector());

                case SdoTypes.LedMonitorStation:
                    var leds = new LedMonitorStation();
                    var inputs = new OnlineData();
                    SerializationHelper.BinaryDeserialize(inputs, Read(Tuple.Create(SdoTypes.OnlineData, 0)));
                    for (int input = 0; input < leds.CpuModuleInputStates.Length; input++)
                    {
                        bool isOn = (inputs.InputCpu[input / 8] & (1 << (input % 8))) != 0;
                        leds.CpuModuleInputStates[input] = isOn ? LedMonitorModule.InputOutputLedState.On : LedMonitorModule.InputOutputLedState.Off;
                    }

                    for (int part = 0; part < 4; part++)
                    {
                        leds.CpuModuleSupplyGreenStates[part] = true;
                        leds.CpuModuleStatusGreenStates[part] = State == OperatingStates.Executing || (State != OperatingStates.ConfigRequired && part < 2);
                        leds.CpuModuleStatusRedStates[part] = State == OperatingStates.ConfigRequired && part < 2;
                        leds.CpuModuleVerifyYellowStates[part] = myIsVerified;
                    }

                    return SerializationHelper.BinarySerialize(leds);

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

        /// <summary>Records an event of the controller as a diagnostic message (severity 1 = info, 3 = error; source CPU).</summary>
        private void Record(int severity, int categoryId, string category, string description)
        {
            myDiagnosticMessages.Add(string.Format(
                "{0};{1};{2};{3};0;CPU;{4:X2};{5};{6}",
                severity,
                severity == 1 ? "Info" : "Error",
                (uint)(DateTime.Now - myStartTime).TotalSeconds,
                SdoUtil.GetSecondsSinceUnixEpoch(),
                categoryId,
                category,
                description));
        }

        private void SetState(OperatingStates state)
        {
            if (state != State)
            {
                Record(1, 1, "State", "Operating state " + State + " -> " + state);
            }

            if (state != OperatingStates.Force)
            {
                myForceCommands = new ForceCommand[0];
            }

            State = state;
        }

        /// <summary>The project stored on the controller, null if the stored blob is no project file of the tool.</summary>
        private ProjectFile ReadProject()
        {
            try
            {
                return ProjectFile.FromBinary(GetSdo(SdoTypes.ProjectConfig));
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>The verified token that the controller writes into the project for the checksum it verified, as Base64.</summary>
        public static string VerifiedTokenText(uint crc, uint timestamp)
        {
            uint check = crc ^ 0xFF0000FF;
            return Convert.ToBase64String(BitConverter.GetBytes(check).Concat(BitConverter.GetBytes(crc + check)).Concat(BitConverter.GetBytes(timestamp)).ToArray());
        }

        /// <summary>Verifies or unverifies the stored project: the verified state and the token in the stored project file.</summary>
        private void SetVerified(VerifyConfiguration verify)
        {
            myIsVerified = verify.IsVerified;
            Record(1, 3, "Verify", verify.IsVerified ? string.Format("Project verified, CRC 0x{0:X08}", verify.CrcTarget) : "Project unverified");
            ProjectFile project = ReadProject();
            if (project == null)
            {
                return;
            }

            if (verify.IsVerified)
            {
                project.VerifiedToken.FromBase64String(VerifiedTokenText(verify.CrcTarget, verify.Timestamp));
            }
            else
            {
                project.VerifiedToken.Reset();
            }

            mySdos[Tuple.Create(SdoTypes.ProjectConfig, 0)] = project.GetBinaryContent();
        }

        private ErrorFlags Write(Tuple<SdoTypes, int> key, byte[] data, out byte[] answer)
        {
            answer = new byte[0];
            switch (key.Item1)
            {
                case SdoTypes.Login:
                    var login = new Login();
                    SerializationHelper.BinaryDeserialize(login, data);
                    var user = myUsers.FirstOrDefault(u => login.UserId == UserId.IgnoreUserId ? u.Item1.NameString == login.UserNameString : u.Item2 == login.UserId);
                    if (!UserId.IsAnonymousOrLogout(login.UserId) && (user == null || !user.Item3.SequenceEqual(login.Password)))
                    {
                        Record(3, 2, "Login", "Login refused, user " + (login.UserId == UserId.IgnoreUserId ? login.UserNameString : login.UserId.ToString()));
                        return ErrorFlags.InvalidPassword;
                    }

                    var loggedIn = new Login { UserId = user?.Item2 ?? login.UserId, PasswordType = Login.PasswordTypes.NotUsed, LastLoginTimestamp = SdoUtil.GetSecondsSinceUnixEpoch() };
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
                        case 3u: SetState(GetSdo(SdoTypes.ProjectConfig).Length == 0 ? OperatingStates.ConfigRequired : OperatingStates.Idle); break;
                        case 4u: SetState(OperatingStates.Idle); break;
                        case 5u: SetState(OperatingStates.Executing); break;
                        case 9u: SetState(OperatingStates.Init); break;
                        default: return ErrorFlags.StateChangeNotPossible;
                    }

                    return 0;

                case SdoTypes.ForceEnable:
                    SetState(OperatingStates.Force);
                    break;

                case SdoTypes.ForceValue:
                    var forceValue = new ForceValue();
                    SerializationHelper.BinaryDeserialize(forceValue, data);
                    myForceCommands = forceValue.ForceCommandsSafetyController1.Take(forceValue.CountSafetyController1).ToArray();
                    break;

                case SdoTypes.VerifyConfiguration:
                    var verify = new VerifyConfiguration();
                    SerializationHelper.BinaryDeserialize(verify, data);
                    SetVerified(verify);
                    break;

                case SdoTypes.LogDelete:
                    myDiagnosticMessages.Clear();
                    return 0;
            }

            mySdos[key] = data;
            if (key.Item1 == SdoTypes.ProjectConfig)
            {
                myIsVerified = ReadProject()?.VerifiedToken.IsVerified == true;
            }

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
