namespace MeldaRo.Communication.CommunicationLayer.CyclicCommands
{
	using MeldaRo.Communication.CommunicationLayer.Sdo;
	using MeldaRo.ProjectConfiguration.Target.Sdo;

	/// <summary>
	/// Cyclic command class for setting and getting the user login and station code.
	/// </summary>
	internal sealed class CmdSetGetLoginStationCode : CmdSetGetLogin
	{
		#region Constructors and Destructors

		/// <summary>
		/// Constructor of the <see cref="CmdSetGetLoginStationCode"/> class.
		/// </summary>
		/// <param name="communicationData">Object with all communication data.</param>
		/// <param name="sdoData">User login data.</param>
		public CmdSetGetLoginStationCode(CommunicationData communicationData, Login sdoData)
            : base(communicationData, sdoData)
		{
			this.SdoCommitter.Add(SdoContainerFactory.CreateReadSerialNumber(communicationData.Information.StationId, 0));
		}

		#endregion

		#region Methods

		/// <inheritdoc />
		public override void HandleCommunicationFeedback()
		{
			if (this.IsFinishSuccessful)
			{
				Login login = this.ProcessLogin();
				SerialNumber serialNumber = this.SdoCommitter.Get<SerialNumber>(SdoTypes.SerialNumber);

                this.CommunicationData.CommunicationLayerFeedback.OnGetStationCode(login, serialNumber);
			}
			else
			{
				base.HandleCommunicationFeedback();
			}
		}

		#endregion
	}
}
