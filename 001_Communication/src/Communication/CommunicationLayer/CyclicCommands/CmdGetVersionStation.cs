/*
 * Reads the extended version code and the SD card info of the station itself, with no module index
 * passed. On success it reports both in one OnGetVersionStation call; failures take the base error
 * path.
 */
using MeldaRo.Communication.CommunicationLayer.Sdo;
using MeldaRo.ProjectConfiguration.Target.Sdo;

namespace MeldaRo.Communication.CommunicationLayer.CyclicCommands
{
    internal sealed class CmdGetVersionStation : CyclicCommandBase
    {
        public CmdGetVersionStation(CommunicationData communicationData)
            : base(communicationData)
        {
            // Both reads share one committer, so the command finishes only when ProcessSdoResponse
            // reports the whole set as processed.
            SdoCommitter.Add(SdoContainerFactory.CreateReadModuleVersionCodeExtended(communicationData.Information.StationId));
            SdoCommitter.Add(SdoContainerFactory.CreateReadSdCardInfo(communicationData.Information.StationId));
        }
        public override void HandleCommunicationFeedback()
        {
            if (IsFinishSuccessful)
            {
                CommunicationData.CommunicationLayerFeedback.OnGetVersionStation(
                    SdoCommitter.Get<ModuleVersionCodeExtended>(SdoTypes.ModuleVersionCodeExtended),
                    SdoCommitter.Get<SdCardInfo>(SdoTypes.SdCardInfo));
            }
            else
            {
                base.HandleCommunicationFeedback();
            }
        }
    }
}
