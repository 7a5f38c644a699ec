/*
 * Writes a Control SDO that carries the safety controller tickets and a command. After a
 * successful software reset it disables the cyclic intervals, restarts the SDO layer and queues
 * CmdGetUserData, which repeats the connection step. Any other successful control command has no
 * follow-up here.
 */
using NLog;
using MeldaRo.Communication.CommunicationLayer.Sdo;
using MeldaRo.ProjectConfiguration.Target.Sdo;

namespace MeldaRo.Communication.CommunicationLayer.CyclicCommands
{
    internal sealed class CmdSetControl : CyclicCommandBase
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public CmdSetControl(CommunicationData communicationData, Control sdoData)
            : base(communicationData)
        {           
            SdoCommitter.Add(SdoContainerFactory.CreateWriteControl(communicationData.Information.StationId, sdoData));
        }

        public override void HandleCommunicationFeedback()
        {
            if (IsFinishSuccessful)
            {
                var control = SdoCommitter.Get<Control>(SdoTypes.Control);
                if (control.IsCommand(ControlIdentifiers.SoftwareReset))
                {
                    Logger.Info("Target was reset, now restarting the data layer...");

                    // The order is kept: intervals off, then the layer restarted, then the
                    // connection read queued on the restarted layer.
                    CommunicationData.EnableCyclicIntervals(false);
                    CommunicationData.SdoLayerCommand.Restart();

                    CommunicationData.PriorityCommands.Send(new CmdGetUserData(CommunicationData));
                }                
            }
            else
            {
                base.HandleCommunicationFeedback();
            }
        }
    }
}
