/*
 * Reads the target users data as the step that confirms a connection. On success it announces
 * ConnectionEstablished before the data itself reaches OnGetTargetUsersData through the generic
 * base. On failure it marks termination as pending whatever the error type is, then lets the base
 * report the error.
 */
using NLog;
using MeldaRo.ProjectConfiguration.Target.Sdo;
using MeldaRo.Tools.Safe;
using StateTypes = MeldaRo.Communication.Interfaces.StateTypes;

namespace MeldaRo.Communication.CommunicationLayer.CyclicCommands
{
    internal sealed class CmdGetUserData : CmdGetSdo<TargetUsersData>
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        
        public CmdGetUserData(CommunicationData communicationData)
            : base(communicationData, communicationData.CommunicationLayerFeedback.OnGetTargetUsersData)
        {
        }

        public override void HandleCommunicationFeedback()
        {
            if (IsFinishSuccessful)
            {
                Logger.Info("Communication was established successfully.");

                CommunicationData.CommunicationLayerFeedback.OnStateChanged(StateTypes.ConnectionEstablished);
                
                base.HandleCommunicationFeedback();
            }
            else
            {
                // Set before the base call, so termination is requested even when the error is not
                // a terminate reason.
                CommunicationData.TerminateRequestPending = true;
                Logger.Error("No communication could be established! Will be terminated automatically.");

                base.HandleCommunicationFeedback();
            }
        }
    }
}
