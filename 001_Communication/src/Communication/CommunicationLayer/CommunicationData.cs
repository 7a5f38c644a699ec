/*
 * Holds the state that the communication object, its polling thread and the SDO callbacks share
 * for one station: two command queues, the current command, user and operating state, the force
 * mode data and the terminate flag. GetNextCyclicCommand serves the priority queue before the
 * cyclic one.
 */
namespace MeldaRo.Communication.CommunicationLayer
{
	#region using

	using NLog;

	using MeldaRo.Communication.CommunicationLayer.CyclicCommands;
	using MeldaRo.Communication.Interfaces;
	using MeldaRo.ProjectConfiguration.Target.Sdo;
	using MeldaRo.Tools;

	#endregion

	internal sealed class CommunicationData
	{
		#region Static Fields

		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		#endregion

		#region Fields

		public readonly ICommunicationLayerFeedback CommunicationLayerFeedback;

		public readonly StationCommunicationInfo Information;

		public readonly RateInterval ControlSequelInterval = new RateInterval();

		public readonly MessageQ<CyclicCommandBase> CyclicCommands = new MessageQ<CyclicCommandBase>();

		public readonly CommunicationDataForceMode ForceMode = new CommunicationDataForceMode();

		public readonly MessageQ<CyclicCommandBase> PriorityCommands = new MessageQ<CyclicCommandBase>();

		public readonly ISdoLayerCommand SdoLayerCommand;

		private readonly TimeInterval myCyclicOnlineDataInterval = new TimeInterval(250);

		public CyclicCommandBase CurrentCommand;

		private bool myIsEnabledCurrentOperatingState;

		public Login CurrentUser;

		/// <summary>
		/// Volatile because it is set from SDO error callbacks and read by the polling thread and
		/// by every enqueue.
		/// </summary>
		public volatile bool TerminateRequestPending;

		#endregion

		#region Constructors 

		public CommunicationData(
			StationCommunicationInfo station,
			ICommunicationLayerFeedback communicationLayerFeedback,
			ISdoLayerCommand sdoLayerCommand)
		{
			this.Information = station;
			this.CommunicationLayerFeedback = communicationLayerFeedback;
			this.SdoLayerCommand = sdoLayerCommand;
			// Operating-state tracking starts enabled with an empty SystemOperatingState, so
			// CurrentOperatingState is non-null until tracking is switched off.
			this.IsEnabledCurrentOperatingState = true;
			this.CurrentOperatingState = new SystemOperatingState();
		}

		#endregion

		#region Public Properties

		public ControlIdentifiers CmdTargetState { get; set; }

		public bool IsActive { get; private set; }

		internal SystemOperatingState CurrentOperatingState { get; private set; }

		/// <summary>
		/// Switching tracking off also sets CurrentOperatingState to null, and UpdateOperatingState
		/// then leaves it null. Switching tracking back on does not restore a value until the next
		/// update.
		/// </summary>
		internal bool IsEnabledCurrentOperatingState
		{
			private get
			{
				return this.myIsEnabledCurrentOperatingState;
			}

			set
			{
				if (!value)
				{
					this.CurrentOperatingState = null;
				}
				this.myIsEnabledCurrentOperatingState = value;
			}
		}

		#endregion

		#region Public Methods and Operators

		public void EnableCyclicIntervals(bool enable)
		{
			this.IsActive = enable;
			Logger.Info("Triggering of cyclic intervals is {0}.", enable ? "started" : "stopped");
		}

		public override string ToString()
		{
			return string.Format("control-sequel interval: {0}, online-data interval: {1}", this.ControlSequelInterval, this.myCyclicOnlineDataInterval);
		}

		#endregion

		#region Methods

		/// <summary>
		/// Any queued priority command is taken before the cyclic queue is read, so priority
		/// commands overtake cyclic ones that were queued earlier.
		/// </summary>
		internal CyclicCommandBase GetNextCyclicCommand()
		{
			if (this.PriorityCommands.Count > 0)
			{
				return this.PriorityCommands.Receive(25);
			}

			return this.CyclicCommands.Receive(25);
		}

		/// <summary>
		/// While tracking is disabled, the new state is ignored and force mode is not updated
		/// either.
		/// </summary>
		internal void UpdateOperatingState(SystemOperatingState operatingState)
		{
			if (this.IsEnabledCurrentOperatingState)
			{
				this.CurrentOperatingState = operatingState;
				this.ForceMode.UpdateOperatingState(operatingState);
			}
		}

		#endregion
	}
}
