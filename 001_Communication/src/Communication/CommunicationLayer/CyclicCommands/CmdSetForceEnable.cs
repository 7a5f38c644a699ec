/*
 * Writes a ForceEnable SDO built by the caller, as CmdSetStatePrequel does with tickets, bitmask
 * and active time. Only failures are reported, through the base class.
 */
using MeldaRo.Communication.CommunicationLayer.Sdo;
using MeldaRo.ProjectConfiguration.Target.Sdo;

namespace MeldaRo.Communication.CommunicationLayer.CyclicCommands
{
    internal sealed class CmdSetForceEnable : CyclicCommandBase
    {
        public CmdSetForceEnable(CommunicationData communicationData, ForceEnable sdoData)
            : base(communicationData)
        {
            SdoCommitter.Add(SdoContainerFactory.CreateWriteForceEnable(communicationData.Information.StationId, sdoData));
        }
    }
}
