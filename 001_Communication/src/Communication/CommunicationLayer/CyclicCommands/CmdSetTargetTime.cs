/*
 * Sends the host clock to the target as a count of seconds, and signals OnTargetTimeRefreshed on
 * success.
 */
using System;
using MeldaRo.Communication.CommunicationLayer.Sdo;
using MeldaRo.ProjectConfiguration.Target.Sdo;

namespace MeldaRo.Communication.CommunicationLayer.CyclicCommands
{
    internal class CmdSetTargetTime : CyclicCommandBase
    {
        public CmdSetTargetTime(CommunicationData communicationData)
            : base(communicationData)
        {
            // DateTime.Now is local time, so this counts local wall-clock seconds since the base
            // moment built in this line. For example, 100.7 seconds past it gives 100, because the
            // cast to uint drops the fraction.
            var timestamp = (uint)((DateTime.Now.Subtract(new DateTime(1970, 1, 1, 0, 0, 0))).TotalSeconds);
            var sdoData = new TargetTime { Timestamp = timestamp };

            SdoCommitter.Add(SdoContainerFactory.CreateTargetTime(communicationData.Information.StationId, sdoData));
        }

        public override void HandleCommunicationFeedback()
        {
            if (IsFinishSuccessful)
            {
                CommunicationData.CommunicationLayerFeedback.OnTargetTimeRefreshed();
            }
            else
            {
                base.HandleCommunicationFeedback();
            }
        }
    }
}
