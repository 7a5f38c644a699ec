namespace MeldaRo.Communication.CommunicationLayer.CyclicCommands
{
	using System;
	using NLog;
    using MeldaRo.Communication.CommunicationLayer.Sdo;
    using MeldaRo.Communication.Interfaces;
    using MeldaRo.ProjectConfiguration.Target.Sdo;
    using MeldaRo.Tools;

	/// <summary>
	/// Cyclic command class for reading online data.
	/// </summary>
	internal sealed class CmdGetOnlineData : CyclicCommandBase
	{
		#region Constants

	    /// <summary>
	    /// Logger for this class
	    /// </summary>
	    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		#endregion

		#region Fields

		/// <summary>
		/// Flag indicating if the online temperature vector SDO must be read.
		/// </summary>
		private readonly Boolean myGetTempData;

		#endregion

		#region Constructors and Destructors

		/// <summary>
		/// Constructor of the <see cref="CmdGetOnlineData"/> class.
		/// </summary>
		/// <param name="communicationData">Object with all communication data.</param>
		/// <param name="getTempData">Flag indicating if the online temperature vector SDO must be read.</param>
		public CmdGetOnlineData(CommunicationData communicationData, Boolean getTempData = true)
            : base(communicationData)
		{
			// Both later methods use this flag to decide whether the temperature blob exists, so
			// it must match what the constructor added.
			this.myGetTempData = getTempData;

			if (getTempData)
			{
                // The requested lengths, 600 here and 516 below, must stay equal to the exact
                // lengths checked in QueryFinishState.
                this.SdoCommitter.Add(SdoContainerFactory.CreateReadBlob(communicationData.Information.StationId, SdoTypes.OnlineDataTempVector, 600));
			}

            this.SdoCommitter.Add(SdoContainerFactory.CreateReadBlob(communicationData.Information.StationId, SdoTypes.OnlineData, 516));
		}

		#endregion

		#region Methods

		/// <inheritdoc />
		public override void HandleCommunicationFeedback()
		{
			if (this.IsFinishSuccessful)
			{
                // Without temperature data, null is passed on, so the receiver must accept a null
                // temperature message.
                Byte[] onlineDataMessage = this.myGetTempData ? this.SdoCommitter.GetBlob(SdoTypes.OnlineDataTempVector).Content : null;
                Byte[] onlineStatus = this.SdoCommitter.GetBlob(SdoTypes.OnlineData).Content;

                this.CommunicationData.CommunicationLayerFeedback.OnGetOnlineData(onlineDataMessage, onlineStatus);
			}
			else
			{
				base.HandleCommunicationFeedback();
			}
		}

		/// <inheritdoc />
		protected override void QueryFinishState(ref ErrorTypes result)
		{
			// check the length if the query was successful
			if (result.IsOk())
			{
				// get the blobs
				Blob onlineTempBlob = this.myGetTempData ? this.SdoCommitter.GetBlob(SdoTypes.OnlineDataTempVector) : null;
				// Only exact lengths pass, so a 512-byte online blob is reported as
				// OldProtocolStructure even though the read itself succeeded.
				Blob onlineBlob = this.SdoCommitter.GetBlob(SdoTypes.OnlineData);

				// check, if the blob sizes are within the limits
				if ((onlineBlob.Content.Length != 516) ||
				    ((onlineTempBlob != null) && (onlineTempBlob.Content.Length != 600)))
				{
					// report corrupt SDO
					result = ProtocolErrorTypes.OldProtocolStructure;

					// The temperature length is logged only when that blob was requested.
					if (onlineTempBlob != null)
					{
						Logger.Error("Invalid SDO content: temp-vector = {0} bytes, online-data = {1} bytes", onlineTempBlob.Content.Length, onlineBlob.Content.Length);
					}
					else
					{
						Logger.Error("Invalid SDO content: online-data = {0} bytes", onlineBlob.Content.Length);
					}
				}
			}
		}

		#endregion
	}
}
