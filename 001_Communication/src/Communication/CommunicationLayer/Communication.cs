/*
 * Drives one station's link to a target. Public calls turn requests into cyclic command objects
 * and queue them in the shared CommunicationData. The SDO layer reports received data and errors
 * back through OnSdoReceived and OnErrorOccured, which hand them to the command currently being
 * processed. A background thread wakes every 250 ms and adds status, online, LED, diagnosis and
 * force-refresh commands according to the periodic mask and the force state. Once
 * TerminateRequestPending is set, no further command is queued and the polling thread ends.
 */
namespace MeldaRo.Communication.CommunicationLayer
{
	#region using

	using System;
	using System.Text;
	using System.Threading;

	using NLog;

	using MeldaRo.Communication.CommunicationLayer.CyclicCommands;
	using MeldaRo.Communication.DataLayer;
	using MeldaRo.Communication.Interfaces;
	using MeldaRo.ProjectConfiguration.Target.Hardware;
	using MeldaRo.ProjectConfiguration.Target.Sdo;
	using MeldaRo.ProjectConfiguration.Target.User;
	using MeldaRo.Tools;
	using MeldaRo.Tools.Safe;

	using ErrorTypes = MeldaRo.Tools.ErrorTypes;

	#endregion

	public sealed partial class Communication : ICommunicationLayerCommand, IDisposable, ISdoLayerFeedback
	{
		#region Static Fields

		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		#endregion

		#region Fields

		/// <summary>
		/// Shared with the SDO layer callbacks and both threads; it holds the command queues, the
		/// operating state, the force state and the terminate flag.
		/// </summary>
		private readonly CommunicationData myCommunicationData;

		private readonly Thread myCommunicationThread;

		private readonly Thread myOnlineTimerDataThread;

		/// <summary>
		/// Collects forced IO entries across SetForceValue calls, so each call sends the complete
		/// set and not just the changed bit.
		/// </summary>
		private readonly ForceCommandManager myForceCommandManager = new ForceCommandManager();
		
		/// <summary>
		/// Loop condition of the polling thread. The thread sets it to true on entry, and Dispose
		/// or a pending terminate clears it.
		/// </summary>
		private bool myIsOnlineTimerThreadActiveFlag;

		/// <summary>
		/// Bitmask chosen through SetPeriodIntervalMask and read on every polling tick, so a change
		/// takes effect on the next 250 ms tick.
		/// </summary>
		private PeriodicCommands myPeriodicCommands;

		#endregion

		#region Constructors 

		public Communication(StationCommunicationInfo station, ICommunicationLayerFeedback communicationLayerFeedback)
			: this(station, communicationLayerFeedback, new DataLayerFactory())
		{
		}

		/// <summary>
		/// Both the feedback and the factory must be non-null, or a MeldaRoException is thrown. The
		/// SDO layer is built with this instance as its feedback and the shared data is assigned
		/// before the SDO layer and both threads start, so callbacks and thread loops find
		/// myCommunicationData set.
		/// </summary>
		public Communication(
			StationCommunicationInfo station,
			ICommunicationLayerFeedback communicationLayerFeedback,
			IDataLayerFactory dataLayerFactory)
		{
			if (communicationLayerFeedback != null && dataLayerFactory != null)
			{
				var sdoLayer = new SdoLayer.SdoLayer(dataLayerFactory.CreateDataLayer(station), this);
				this.myCommunicationData = new CommunicationData(station, communicationLayerFeedback, sdoLayer);
				sdoLayer.Start();

				var threadName = string.Format("Communication-{0}", station.StationId);
				this.myCommunicationThread = new Thread(this.CommunicationThreadFunction)
					{
						Name = threadName,
						IsBackground = true,
					};
				this.myCommunicationThread.Start();

				this.myOnlineTimerDataThread = new Thread(this.OnlineDataTimerFunction)
				{
					Name = "OnlineDataTimerThread",
					IsBackground = true,
				};
				this.myOnlineTimerDataThread.Start();

				Logger.Info(
					"Communication layer created successfully for {0}, thread \"{1}\" started \"{2}\".",
					station,
					threadName,
					this.myCommunicationThread.ThreadState);
				Logger.Info("{0}.", this.myCommunicationData);
			}
			else
			{
				throw new MeldaRoException("Invalid feedback layer or data layer factory!");
			}
		}

		#endregion

		#region Public Properties

		public StationCommunicationInfo CommunicationInfo { get { return this.myCommunicationData.Information; } }

		#endregion

		#region Public Methods and Operators

		public void ClearDiagnosis()
		{
			Logger.Info("Clearing diagnosis.");
			this.EnqueueCyclicCommand(new CmdSetSdo<LogDelete>(this.myCommunicationData, false, new LogDelete { LogIndex = uint.MaxValue }));
		}

		/// <summary>
		/// Valid only while force mode is active; otherwise it logs an error and returns without
		/// queuing anything. Force mode is left by requesting the Stop state.
		/// </summary>
		public void DisableForceMode()
		{
			if (!this.myCommunicationData.ForceMode.IsActive)
			{
				Logger.Error("Deactivating Force-Mode is not possible cause it is not active!");
				return;
			}

			Logger.Info("Disabling force mode.");
			this.EnqueueCyclicCommand(new CmdSetStatePrequel(this.myCommunicationData, ControlIdentifiers.Stop));
		}

		/// <summary>
		/// The flag is cleared first, so the polling loop exits after its current 250 ms sleep. A
		/// Stop for active force mode is queued before CmdTerminate, so it is handled first; if a
		/// terminate request is already pending, both are dropped by EnqueueCyclicCommand. Each
		/// join waits at most 1000 ms, and a thread still running after that is left as a
		/// background thread.
		/// </summary>
		public void Dispose()
		{
			this.myIsOnlineTimerThreadActiveFlag = false;
			if (this.myCommunicationThread.IsAlive)
			{
				if (this.myCommunicationData.ForceMode.IsActive)
				{
					Logger.Info("Dispose detected active force mode, will stop target now.");
					this.DisableForceMode();
				}
				this.EnqueueCyclicCommand(new CmdTerminate(this.myCommunicationData));
				var joinResult = this.myCommunicationThread.Join(1000);
				Logger.Info("Communication thread was terminated, join-result = {0}.", joinResult);
			}

			this.myOnlineTimerDataThread.Join(1000);

			Logger.Info("Communication was disposed successfully.");
		}

		public bool IsAlive()
		{
			return (this.myCommunicationThread != null) && this.myCommunicationThread.IsAlive;
		}

		/// <summary>
		/// Throws if force mode is already on, and a forceActiveTime of 0 is replaced by 96. The
		/// current operating state seeds the force manager. Then Stop and a Force prequel with the
		/// fixed bitmask are queued in that order, so the target is stopped before it enters force
		/// mode.
		/// </summary>
		public void EnableForceMode(ushort forceActiveTime)
		{
			if (this.myCommunicationData.ForceMode.IsActive)
			{
				throw new MeldaRoException("Force-Mode is active already!");
			}

			if (forceActiveTime == 0)
			{
				forceActiveTime = 96;
			}

			Logger.Info("Enabling force mode, force-bitmask = 0x{0:X}, force-active-time = {1}.", 65477590u, forceActiveTime);
			this.myForceCommandManager.Init(this.myCommunicationData.CurrentOperatingState);
			this.EnqueueCyclicCommand(new CmdSetStatePrequel(this.myCommunicationData, ControlIdentifiers.Stop));
			this.EnqueueCyclicCommand(
				new CmdSetStatePrequel(this.myCommunicationData, ControlIdentifiers.Force) { ForceBitmask = 65477590, ForceActiveTime = forceActiveTime });
		}

		/// <summary>
		/// Does nothing unless the current user may read the target. It sets IsActive, which the
		/// polling thread checks on each tick, and puts a communication-config read on the priority
		/// queue so it goes ahead of queued cyclic commands.
		/// </summary>
		public void EnablePeriodicallyData()
		{
			if (this.myCommunicationData.CurrentUser.UserRights.ReadTarget)
			{
				this.myCommunicationData.EnableCyclicIntervals(true);
				this.myCommunicationData.PriorityCommands.Send(new CmdGetBlob(this.myCommunicationData, SdoTypes.CommunicationConfig));
			}
		}

		public void GetCommunicationConfigFromTarget()
		{
			Logger.Info("Loading communication configuration from target.");
			this.EnqueueCyclicCommand(new CmdGetBlob(this.myCommunicationData, SdoTypes.CommunicationConfig));
		}

		/// <summary>
		/// Requests full diagnosis data only when the operating state and the user are known, the
		/// user may read diagnostics, an SD card is present and no voltage drop is reported;
		/// otherwise it does nothing. The polling thread also calls it each time the diagnosis
		/// counter runs out.
		/// </summary>
		public void GetDiagnosis()
		{
			if ((this.myCommunicationData.CurrentOperatingState != null)
				&& (this.myCommunicationData.CurrentUser != null)
				&& this.myCommunicationData.CurrentUser.UserRights.ReadDiagnostic
				&& this.myCommunicationData.CurrentOperatingState.IsSdCardPresent()
				&& !this.myCommunicationData.CurrentOperatingState.IsVoltageDropDetected())
			{
				this.EnqueueCyclicCommand(new CmdGetBlob(this.myCommunicationData, SdoTypes.DiagnosisDataFull));
			}
		}

		/// <summary>
		/// Logs in as user id 0 with a default Login and queues the combined login and station-code
		/// command.
		/// </summary>
		public void GetStationCode()
		{
			Logger.Info("Getting station code from target.");
			var login = new Login { UserId = 0 };
			Logger.Info("Login to target, user-name = \"{0}\", user-id = {1}, password = {2}.", login.UserNameString, login.UserId, BitConverter.ToString(login.Password));
			this.EnqueueCyclicCommand(new CmdSetGetLoginStationCode(this.myCommunicationData, login));
		}

		public void GetTargetConfig()
		{
			Logger.Info("Getting target configuration.");
			this.EnqueueCyclicCommand(new CmdGetBlob(this.myCommunicationData, SdoTypes.ProjectConfig));
		}

		/// <summary>
		/// The string is sent as UTF-8 bytes, so a non-ASCII character such as "ä" takes two bytes.
		/// </summary>
		public void LoadCommunicationConfigToTarget(string configuration)
		{
			Logger.Info("Loading communication configuration to target.");
			var bytes = Encoding.UTF8.GetBytes(configuration);
			this.EnqueueCyclicCommand(new CmdSetBlob(this.myCommunicationData, SdoTypes.CommunicationConfig, bytes));
		}

		/// <summary>
		/// Writes the project blob, then queues a prequel that makes the target read it. An empty
		/// array selects ReadEmptyConfig instead of ReadConfig.
		/// </summary>
		public void LoadProjectToTarget(byte[] configuration)
		{
			Logger.Info("Loading project to target.");
			this.EnqueueCyclicCommand(new CmdSetBlob(this.myCommunicationData, SdoTypes.ProjectConfig, configuration));
			var prequel = configuration.Length == 0 ? ControlIdentifiers.ReadEmptyConfig : ControlIdentifiers.ReadConfig;
			this.EnqueueCyclicCommand(new CmdSetStatePrequel(this.myCommunicationData, prequel));
		}

		/// <summary>
		/// The password must already be a 32-byte SHA-256 hash, or a MeldaRoException is thrown;
		/// the length check comes first, so even an anonymous or logout request needs a 32-byte
		/// array. Anonymous or logout ids send a Login carrying only the user id. Other ids send
		/// the name converted to an SDO string, the hash copied into the Login password buffer and
		/// PasswordType Sha256.
		/// </summary>
		public void LoginTarget(string userName, byte userId, byte[] password, bool startCyclicOperatingMode)
		{
			Logger.Info("Login to target, user-name = \"{0}\", user-id = {1}.", userName, userId);

			if (password.Length != 32)
			{
				throw new MeldaRoException("SHA-256 hash expected, actual length = {0}", password.Length);
			}

			if (UserId.IsAnonymousOrLogout(userId))
			{
				this.EnqueueCyclicCommand(new CmdSetGetLogin(this.myCommunicationData, new Login { UserId = userId }));
				return;
			}

			var login = new Login { UserId = userId, PasswordType = Login.PasswordTypes.Sha256 };
			SdoUtil.ConvertToSdoString(userName, login.UserName);
			Buffer.BlockCopy(password, 0, login.Password, 0, 32);
			this.EnqueueCyclicCommand(startCyclicOperatingMode
				? (CyclicCommandBase)new CmdSetGetLogin(this.myCommunicationData, login)
				: new CmdSetGetLogin(this.myCommunicationData, login));
		}

		/// <summary>
		/// Called by the SDO layer. An error goes to the command being processed if there is one,
		/// otherwise straight to the feedback. Errors that count as terminate reasons set
		/// TerminateRequestPending, which blocks all further queuing and ends the polling thread on
		/// its next tick.
		/// </summary>
		public void OnErrorOccured(ErrorTypes error)
		{
			if (this.myCommunicationData.CurrentCommand != null)
			{
				this.myCommunicationData.CurrentCommand.OnErrorOccured(error);
			}
			else
			{
				this.myCommunicationData.CommunicationLayerFeedback.OnErrorOccured(error);
			}

			if (error.IsTerminateReason())
			{
				this.myCommunicationData.TerminateRequestPending = true;
			}
		}

		/// <summary>
		/// The feedback gets the receive time even when no command is current and the container
		/// itself is dropped with a warning.
		/// </summary>
		public void OnSdoReceived(ISdoContainer sdoContainer)
		{
			this.myCommunicationData.CommunicationLayerFeedback.OnSdoReceived(sdoContainer.ReceivedTime);
			if (this.myCommunicationData.CurrentCommand != null)
			{
				this.myCommunicationData.CurrentCommand.OnSdoReceived(sdoContainer);
			}
			else
			{
				Logger.Warn("No current cyclic command!");
			}
		}

		/// <summary>
		/// Queues 15 version reads for indices 0 to 14, then a station version read with EmitSignal
		/// set, which comes last in the queue.
		/// </summary>
		public void ReadHardwareConfig()
		{
			Logger.Info("Reading hardware configuration.");
			for (var i = 0; i <= 14; i++)
			{
				this.EnqueueCyclicCommand(new CmdGetVersion(this.myCommunicationData, i));
			}

			this.EnqueueCyclicCommand(new CmdGetVersionStation(this.myCommunicationData) { EmitSignal = true });
		}

		public void Reset()
		{
			this.EnqueueCyclicCommand(new CmdSetStatePrequel(this.myCommunicationData, ControlIdentifiers.SoftwareReset));
		}

		/// <summary>
		/// A forced entry is added or updated with the new value, and an unforced one is removed.
		/// Then the full force value, built from all remaining entries, is queued. Unforcing the
		/// last entry still sends a force value, built from an empty set.
		/// </summary>
		public void SetForceValue(IoTypes ioType, uint index, uint bitPosition, bool isForced, ushort value)
		{
			Logger.Info(
				"Setting force value, IO-type = {0}, index = {1}, bit-position = {2}, is-forced = {3}, value = 0x{4:X}.",
				ioType,
				index,
				bitPosition,
				isForced,
				value);
			if (isForced)
			{
				this.myForceCommandManager.GetOrAdd(ioType, index, bitPosition).Value = value;
			}
			else
			{
				this.myForceCommandManager.Remove(ioType, index, bitPosition);
			}

			Logger.Info("Queue has {0} force commands.", this.myForceCommandManager.Count);

			var forceValue = this.myForceCommandManager.CreateForceValue();
			this.EnqueueCyclicCommand(new CmdSetForceValue(this.myCommunicationData, forceValue));
		}

		public void SetHostTimeToTarget()
		{
			this.EnqueueCyclicCommand(new CmdSetTargetTime(this.myCommunicationData));
		}

		/// <summary>
		/// Replaces the whole mask rather than adding flags to it.
		/// </summary>
		public void SetPeriodIntervalMask(PeriodicCommands flags)
		{
			this.myPeriodicCommands = flags;
		}

		public void SetRunningMode(bool doStart)
		{
			var nextState = doStart ? ControlIdentifiers.Run : ControlIdentifiers.Stop;
			Logger.Info("Setting running mode to {0}.", nextState);
			this.EnqueueCyclicCommand(new CmdSetStatePrequel(this.myCommunicationData, nextState));
		}

		/// <summary>
		/// Verified is sent as 0x6C when true and 0 when false, together with the target CRC and
		/// the current Unix time in seconds.
		/// </summary>
		public void SetVerifiedState(bool isVerified, uint crcTarget)
		{
			Logger.Info("Setting verified state, is-verified = {0}, CRC-target = 0x{1:X}.", isVerified, crcTarget);
			var verifyConfiguration = new VerifyConfiguration
				{
					Verified = isVerified ? (byte)0x6C : (byte)0,
					CrcTarget = crcTarget,
					Timestamp = SdoUtil.GetSecondsSinceUnixEpoch()
				};
			this.EnqueueCyclicCommand(new CmdSetSdo<VerifyConfiguration>(this.myCommunicationData, false, verifyConfiguration));
		}

		public void Terminate()
		{
			this.EnqueueCyclicCommand(new CmdTerminate(this.myCommunicationData));
		}

		#endregion

		#region Methods

		/// <summary>
		/// Single gate for all queued cyclic commands: while a terminate request is pending,
		/// commands are logged and discarded instead of queued. Writes that go straight to the
		/// priority queue bypass this check.
		/// </summary>
		private void EnqueueCyclicCommand(CyclicCommandBase cyclicCommand)
		{
			if (!this.myCommunicationData.TerminateRequestPending)
			{
				this.myCommunicationData.CyclicCommands.Send(cyclicCommand);
			}
			else
			{
				Logger.Info("Terminate request is pending, command {0} will not be added to queue!", cyclicCommand);
			}
		}

		/// <summary>
		/// Used for polling commands. It skips a command when the cyclic queue already contains an
		/// equal one, as judged by the queue's Contains, so a slow target does not build up a
		/// backlog of repeated polls.
		/// </summary>
		private void EnqueuePeriodicCommand(CyclicCommandBase cyclicCommand)
		{
			if (!this.myCommunicationData.CyclicCommands.Contains(cyclicCommand))
			{
				this.EnqueueCyclicCommand(cyclicCommand);
			}
			else
			{
				Logger.Info("Refused command: {0}", cyclicCommand);
			}
		}

		/// <summary>
		/// Sends nothing once termination is pending. When the control-sequel interval has fully
		/// elapsed, a sequel with true goes on the priority queue. Otherwise, when only the rate
		/// has elapsed, a sequel with false is sent and the rate is reset, so the next one waits a
		/// full rate period.
		/// </summary>
		private void MonitorIntervals()
		{
			if (this.myCommunicationData.TerminateRequestPending)
			{
				return;
			}

			var interval = this.myCommunicationData.ControlSequelInterval;
			if (interval.IsElapsed)
			{
				this.myCommunicationData.PriorityCommands.Send(new CmdSetStateSequel(this.myCommunicationData, true) { EmitSignal = true });
			}
			else if (interval.IsRateElapsed)
			{
				this.myCommunicationData.PriorityCommands.Send(new CmdSetStateSequel(this.myCommunicationData, false) { EmitSignal = true });
				interval.ResetRate();
			}
		}

		/// <summary>
		/// Ticks every 250 ms. It polls only while CommunicationData.IsActive is set but keeps
		/// sleeping while it is not; a pending terminate ends the loop.
		/// </summary>
		private void OnlineDataTimerFunction(object state)
		{
			this.myIsOnlineTimerThreadActiveFlag = true;
			// Converts the configured interval into 250 ms ticks; for example, an interval of 5
			// gives 5 * 1000 / 250 = 20 ticks.
			var diagnosticUpdateThreshold = UserConfiguration.Instance.DiagnosticUpdateInterval * 1000 / 250;
			// While force mode is active, force values are resent every 4 ticks, about once per
			// second.
			var forceUpdateThreshold = 4;
			var diagnosticCounter = diagnosticUpdateThreshold;
			while (this.myIsOnlineTimerThreadActiveFlag)
			{
				Thread.Sleep(250);
				if (!this.myCommunicationData.TerminateRequestPending)
				{
					if (this.myCommunicationData.IsActive)
					{
						// Status is polled on every active tick, while online and LED data are
						// polled only when their flags are set. OnlineTempVector only sets the
						// enableMonitorUnits argument of the online-data read.
						this.EnqueuePeriodicCommand(new CmdGetStatus(this.myCommunicationData));

						if (this.myPeriodicCommands.HasFlag(PeriodicCommands.OnlineData))
						{
							var enableMonitorUnits = this.myPeriodicCommands.HasFlag(PeriodicCommands.OnlineTempVector);
							this.EnqueuePeriodicCommand(new CmdGetOnlineData(this.myCommunicationData, enableMonitorUnits));
						}
						if (this.myPeriodicCommands.HasFlag(PeriodicCommands.LedData))
						{
							this.EnqueuePeriodicCommand(new CmdGetLed(this.myCommunicationData));
						}

						diagnosticCounter--;
						if (diagnosticCounter == 0)
						{
							this.GetDiagnosis();
							diagnosticCounter = diagnosticUpdateThreshold;
						}

						if (this.myCommunicationData.ForceMode.IsActive)
						{
							forceUpdateThreshold--;
							if (forceUpdateThreshold == 0)
							{
								// The force counter advances only while force mode is active and
								// is reset to 4 after each resend. The resend goes through the
								// normal queue, not the duplicate check.
								this.EnqueueCyclicCommand(new CmdSetForceValue(this.myCommunicationData, this.myCommunicationData.ForceMode.ForceValueSdo));
								forceUpdateThreshold = 4;
							}
						}
					}
				}
				else
				{
					this.myIsOnlineTimerThreadActiveFlag = false;
				}
			}
		}

		#endregion
	}
}
