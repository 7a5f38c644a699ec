namespace MeldaRo.Communication.CommunicationLayer.CyclicCommands
{
	using MeldaRo.Communication.CommunicationLayer.Sdo;
	using MeldaRo.ProjectConfiguration.Target.Sdo;
	using MeldaRo.Tools;

	/// <summary>
	/// Cyclic command class for reading LED monitor data.
	/// </summary>
	internal class CmdGetLed : CyclicCommandBase
	{
		#region Constructors and Destructors


		/// <summary>
		/// Constructor of the <see cref="CmdGetLed"/> class.
		/// </summary>
		/// <param name="communicationData">Object with all communication data.</param>
		public CmdGetLed(CommunicationData communicationData) 
            : base(communicationData)
		{
			// This container is the only SDO of the command; the LedMonitorStation type fetched
			// after a successful finish must be the one this factory call registers.
			this.SdoCommitter.Add(SdoContainerFactory.CreateReadLedMonitor(communicationData.Information.StationId));
		}

		#endregion

		#region Methods

		/// <inheritdoc />
		public override void HandleCommunicationFeedback()
		{
			// Results are read from the committer only after a successful finish; any failure goes
			// to the base handling instead.
			if (this.IsFinishSuccessful)
			{
				this.CommunicationData.CommunicationLayerFeedback.OnLedMonitorUpdated(this.SdoCommitter.Get<LedMonitorStation>(SdoTypes.LedMonitorStation));
			}
			else
			{
				base.HandleCommunicationFeedback();
			}
		}

		#endregion
	}
}
