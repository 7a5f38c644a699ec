/*
 * Reads the device configuration of one gateway module and reports it together with the module
 * index held in the committer. The constructor rejects any index that PeerId does not class as a
 * gateway and throws before any SDO is queued.
 */
using MeldaRo.Communication.CommunicationLayer.Sdo;
using MeldaRo.ProjectConfiguration.Target.Protocol;
using MeldaRo.ProjectConfiguration.Target.Sdo;
using MeldaRo.Tools.Safe;

namespace MeldaRo.Communication.CommunicationLayer.CyclicCommands
{
    internal sealed class CmdGetGateway : CyclicCommandBase
    {
        public CmdGetGateway(CommunicationData communicationData, int moduleIndex)
            : base(communicationData)
        {
            if (!PeerId.IsGatewayModule(moduleIndex))
            {
                throw new MeldaRoException("The module-index {0} indicates no gateway module.", moduleIndex);
            }

            SdoCommitter.Add(SdoContainerFactory.CreateReadCanOpenDeviceInfo(communicationData.Information.StationId, moduleIndex));
        }
        public override void HandleCommunicationFeedback()
        {
            if (IsFinishSuccessful)
            {
                // The module index is taken from the committer for the stored response, not from
                // the constructor argument.
                CommunicationData.CommunicationLayerFeedback.OnGetGateway(
                    SdoCommitter.GetModuleIndex(SdoTypes.GatewayDeviceConfig),
                    SdoCommitter.Get<GatewayDeviceConfig>(SdoTypes.GatewayDeviceConfig));
            }
            else
            {
                base.HandleCommunicationFeedback();
            }
        }
    }
}
