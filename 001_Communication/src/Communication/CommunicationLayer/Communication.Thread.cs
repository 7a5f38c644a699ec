namespace MeldaRo.Communication.CommunicationLayer
{
	#region using

	using System;

	using MeldaRo.Communication.CommunicationLayer.CyclicCommands;
	using MeldaRo.Communication.Interfaces;

	#endregion

	public sealed partial class Communication
	{
		#region Public Methods and Operators

		public void GetTargetStatus()
		{
			Logger.Info("Getting target status.");
			this.EnqueueCyclicCommand(new CmdGetStatus(this.myCommunicationData));
		}

		public void Initiate()
		{
			Logger.Info("Initiating communication with {0}.", this.myCommunicationData.Information);
			this.EnqueueCyclicCommand(new CmdGetUserData(this.myCommunicationData));
		}

		#endregion

		#region Methods

		/// <summary>
		/// Runs the cyclic commands one after the other until termination is requested, then closes the SDO layer.
		/// </summary>
		private void CommunicationThreadFunction()
		{
			while (!this.myCommunicationData.TerminateRequestPending)
			{
				this.MonitorIntervals();

				var cyclicCommand = this.myCommunicationData.GetNextCyclicCommand();
				if (cyclicCommand != null)
				{
					this.ProcessCyclicCommand(cyclicCommand);
				}
			}

			this.myCommunicationData.EnableCyclicIntervals(false);
			this.myCommunicationData.SdoLayerCommand.Close();
			this.myCommunicationData.CommunicationLayerFeedback.OnStateChanged(StateTypes.ConnectionTerminated);
			Logger.Info("Communication thread ended.");
		}

		/// <summary>
		/// Commits the SDOs of the command, waits until they are answered and hands the result to the feedback.
		/// </summary>
		/// <param name="cyclicCommand">The command.</param>
		private void ProcessCyclicCommand(CyclicCommandBase cyclicCommand)
		{
			try
			{
				this.myCommunicationData.CurrentCommand = cyclicCommand;
				cyclicCommand.Prepare();

				while (!cyclicCommand.Finished.WaitOne(CommunicationSettings.BaseTime))
				{
					if (this.myCommunicationData.TerminateRequestPending)
					{
						Logger.Info("Terminate request is pending, command {0} is dropped.", cyclicCommand);
						return;
					}
				}

				this.myCommunicationData.CurrentCommand = null;
				cyclicCommand.HandleCommunicationFeedback();

				if (cyclicCommand.EmitSignal)
				{
					this.myCommunicationData.PriorityCommands.Send(new CmdSignal(this.myCommunicationData));
				}
			}
			catch (Exception exception)
			{
				Logger.Error(exception, "Command {0} failed!", cyclicCommand);
			}
			finally
			{
				this.myCommunicationData.CurrentCommand = null;
			}
		}

		#endregion
	}
}
