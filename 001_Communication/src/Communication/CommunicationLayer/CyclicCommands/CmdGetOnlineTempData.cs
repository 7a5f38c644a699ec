namespace MeldaRo.Communication.CommunicationLayer.CyclicCommands
{
	using NLog;
    using MeldaRo.Communication.CommunicationLayer.Sdo;
    using MeldaRo.Communication.Interfaces;
    using MeldaRo.ProjectConfiguration.Target.Sdo;
    using MeldaRo.Tools;

	/// <summary>
	/// Cyclic command class for reading online data.
	/// </summary>
	internal class CmdGetOnlineTempData : CyclicCommandBase
	{
		#region Constructors and Destructors

		/// <summary>
		/// Constructor of the <see cref="CmdGetOnlineTempData"/> class.
		/// </summary>
		/// <param name="communicationData">Object with all communication data.</param>
		public CmdGetOnlineTempData(CommunicationData communicationData) 
            : base(communicationData)
		{
            this.SdoCommitter.Add(SdoContainerFactory.CreateReadBlob(communicationData.Information.StationId, SdoTypes.OnlineDataTempVector, 600));
            this.SdoCommitter.Add(SdoContainerFactory.CreateReadBlob(communicationData.Information.StationId, SdoTypes.OnlineData, 516));
		}

		#endregion

		#region Methods

		/// <inheritdoc />
		public override void HandleCommunicationFeedback()
		{
			if (this.IsFinishSuccessful)
			{
				this.CommunicationData.CommunicationLayerFeedback.OnGetOnlineData(this.SdoCommitter.GetBlob(SdoTypes.OnlineDataTempVector).Content, this.SdoCommitter.GetBlob(SdoTypes.OnlineData).Content);
			}
			else
			{
				base.HandleCommunicationFeedback();
			}
		}

        /// <summary>
        /// Logger for this class
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		/// <inheritdoc />
		protected override void QueryFinishState(ref ErrorTypes result)
		{
			// check the length if the query was successful
			if (result.IsOk())
			{
				// get the blobs
				Blob myOnlineTempBlob = this.SdoCommitter.GetBlob(SdoTypes.OnlineDataTempVector);
				Blob myOnlineBlob = this.SdoCommitter.GetBlob(SdoTypes.OnlineData);

				// check, if the blob sizes are within the limits
				if ((myOnlineTempBlob.Content.Length != 600) ||
				    (myOnlineBlob.Content.Length != 516))
				{
					// report corrupt SDO
					result = ProtocolErrorTypes.OldProtocolStructure;

                    Logger.Error("Invalid SDO content: temp-vector = {0} bytes, online-data = {1} bytes", myOnlineTempBlob.Content.Length, myOnlineBlob.Content.Length);
				}
			}
		}

		#endregion
	}
}
