/*
 * Reads four values of one module, queued in this order in a single committer: the type code, the
 * serial number, the version code, and the hardware version with the software CRC. On success it
 * reports all four together. When the slot holds a module and its index is a gateway index, it
 * also queues a CmdGetGateway on the priority queue, so the gateway configuration read follows.
 */
using NLog;
using MeldaRo.Communication.CommunicationLayer.Sdo;
using MeldaRo.Global.Contracts;
using MeldaRo.ProjectConfiguration.Target.Protocol;
using MeldaRo.ProjectConfiguration.Target.Sdo;
using MeldaRo.Tools;

namespace MeldaRo.Communication.CommunicationLayer.CyclicCommands
{
    internal sealed class CmdGetVersion : CyclicCommandBase
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        
        public CmdGetVersion(CommunicationData communicationData, int moduleIndex)
            : base(communicationData)
        {
            SdoCommitter.Add(SdoContainerFactory.CreateReadModuleTypeCode(communicationData.Information.StationId, moduleIndex));
            SdoCommitter.Add(SdoContainerFactory.CreateReadSerialNumber(communicationData.Information.StationId, moduleIndex));
            SdoCommitter.Add(SdoContainerFactory.CreateReadModuleVersionCode(communicationData.Information.StationId, moduleIndex));
            SdoCommitter.Add(SdoContainerFactory.CreateReadHardwareVersionAndSoftwareCrc(communicationData.Information.StationId, moduleIndex));
        }

        public override void HandleCommunicationFeedback()
        {
            if (IsFinishSuccessful)
            {
                var moduleIndex = SdoCommitter.GetModuleIndex(SdoTypes.ModuleTypeCode);
                var moduleTypeCodeSdo = SdoCommitter.Get<ModuleTypeCode>(SdoTypes.ModuleTypeCode);

                // Both checks are needed. An empty slot at a gateway index skips the gateway read,
                // and the index check also keeps the CmdGetGateway constructor from throwing.
                if (!moduleTypeCodeSdo.IsNoModule && PeerId.IsGatewayModule(moduleIndex))
                {
                    Logger.Info("Gateway-Module {0} found at {1}, now querying gateway info and configuration from the this module.", moduleTypeCodeSdo.ModuleType, moduleIndex);
                    // Queued before OnGetVersion is called, so the gateway read is already pending
                    // when the version is reported.
                    CommunicationData.PriorityCommands.Send(new CmdGetGateway(CommunicationData, moduleIndex));
                }

                CommunicationData.CommunicationLayerFeedback.OnGetVersion(
                    moduleIndex,
                    moduleTypeCodeSdo,
                    SdoCommitter.Get<SerialNumber>(SdoTypes.SerialNumber),
                    SdoCommitter.Get<ModuleVersionCode>(SdoTypes.ModuleVersionCode),
                    SdoCommitter.Get<HardwareVersionAndSoftwareCrc>(SdoTypes.HardwareVersionAndSoftwareCrc));
            }
            else
            {
                base.HandleCommunicationFeedback();
            }
        }
    }
}
