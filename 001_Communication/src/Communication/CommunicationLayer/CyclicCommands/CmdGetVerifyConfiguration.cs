namespace MeldaRo.Communication.CommunicationLayer.CyclicCommands
{
	using MeldaRo.Communication.CommunicationLayer.Sdo;
	using MeldaRo.ProjectConfiguration.Target.Sdo;

	/// <summary>
	/// Cyclic command class for reading station verify configuration.
	/// </summary>
	internal sealed class CmdGetVerifyConfiguration : CyclicCommandBase
	{
		#region Constructors and Destructors

		/// <summary>
		/// Constructor of the <see cref="CmdGetVerifyConfiguration"/> class.
		/// </summary>
		/// <param name="communicationData">Object with all communication data.</param>
		public CmdGetVerifyConfiguration(CommunicationData communicationData)
            : base(communicationData)
		{
			// The VerifyConfiguration read in HandleCommunicationFeedback must be the type this
			// factory call registers.
			this.SdoCommitter.Add(SdoContainerFactory.CreateReadVerifyConfiguration(communicationData.Information.StationId));
		}

		#endregion

		#region Methods

		/// <inheritdoc />
		public override void HandleCommunicationFeedback()
		{
			// The configuration is forwarded only after a successful finish; otherwise the base
			// class handling runs.
			if (this.IsFinishSuccessful)
			{
				VerifyConfiguration verifyConfig = this.SdoCommitter.Get<VerifyConfiguration>(SdoTypes.VerifyConfiguration);
                this.CommunicationData.CommunicationLayerFeedback.OnGetVerifyConfiguration(verifyConfig);
			}
			else
			{
				base.HandleCommunicationFeedback();
			}
		}

		#endregion
	}
}
