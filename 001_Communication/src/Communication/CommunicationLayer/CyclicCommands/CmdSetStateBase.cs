namespace MeldaRo.Communication.CommunicationLayer.CyclicCommands
{
	using NLog;
	using MeldaRo.Communication.CommunicationLayer.Sdo;
	using MeldaRo.ProjectConfiguration.Target.Protocol;
	using MeldaRo.ProjectConfiguration.Target.Sdo;
	using MeldaRo.Serialization;

	/// <summary>
	/// Base class for cyclic command classes for state transitions.
	/// </summary>
	internal abstract class CmdSetStateBase : CyclicCommandBase
	{
		#region Constants

		/// <summary>
		/// Logger for this class
		/// </summary>
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		#endregion

		#region Constructors and Destructors

		/// <summary>
		/// Initializes a new instance of the <see cref="CmdSetStateBase"/> class.
		/// </summary>
		/// <param name="communicationData">The communication data.</param>
		protected CmdSetStateBase(CommunicationData communicationData)
            : base(communicationData)
		{
			// a state transition is very critical, so we validate the data to make sure it has not been corrupted
			this.SdoCommitter.Add(SdoContainerFactory.CreateReadSystemOperatingState(communicationData.Information.StationId));
		}

		#endregion

		#region Methods

		/// <summary>
		/// Inspects the system operating state to see if its data have been corrupted.
		/// </summary>
		/// <returns>Returns <see langword="true"/> if the data have not been corrupted, <see langword="false"/> otherwise.</returns>
		protected bool IsOperatingStateValid()
		{
			SystemOperatingState systemOperatingState = this.SdoCommitter.Get<SystemOperatingState>(SdoTypes.SystemOperatingState);
			uint myReceivedSafetyController1 = systemOperatingState.ChecksumSafetyController1;
			uint myReceivedSafetyController2 = systemOperatingState.ChecksumSafetyController2;

			// recalculate the checksum to find out weather the data were corrupted or not 
			SerializationHelper.BinarySerialize(systemOperatingState);

			bool myChecksumOk = (myReceivedSafetyController1 == systemOperatingState.ChecksumSafetyController1) &&
                                (myReceivedSafetyController2 == systemOperatingState.ChecksumSafetyController2);
			if (!myChecksumOk)
			{
                Logger.Error("Status data is corrupt, CRC-32: actual: SC1 = 0x{0:X}, SC2 = 0x{1:X}, calculated: SC1 = 0x{2:X}, SC2 = 0x{3:X}",
                    myReceivedSafetyController1, myReceivedSafetyController2, systemOperatingState.ChecksumSafetyController1, systemOperatingState.ChecksumSafetyController2);
			}

			return myChecksumOk;
		}

		/// <summary>
		/// Determines if a state transition is necessary or not.
		/// </summary>
		/// <param name="cmdTargetState">Desired target state.</param>
		/// <param name="isPrequel">Flag indicating if the prequel or the sequel must be considered when comparing the states.</param>
		/// <returns>
		/// Returns <see langword="true"/> if the data are valid and the controller is not yet in the desired state, <see langword="false"/> otherwise.
		/// </returns>
		protected bool IsStateTransitionNecessary(ControlIdentifiers cmdTargetState, bool isPrequel)
		{
			bool result = false;
			SystemOperatingState state = this.SdoCommitter.Get<SystemOperatingState>(SdoTypes.SystemOperatingState);

			if (this.IsOperatingStateValid())
			{
				Logger.Info("Status data is valid.");
				result = !state.IsTargetInState(cmdTargetState, isPrequel);
			}

			return result;
		}

		#endregion
	}
}
