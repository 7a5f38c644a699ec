/*
 * Generic write of one SDO whose type code comes from SdoTypeToEnum.Map for the CLR type.
 * isWriteRead selects WriteRead instead of Write. There is no feedback override, so a read-back
 * value is passed nowhere and only failures are reported by the base class.
 */
using MeldaRo.Communication.CommunicationLayer.Sdo;
using MeldaRo.ProjectConfiguration.Target.Protocol;

namespace MeldaRo.Communication.CommunicationLayer.CyclicCommands
{
    internal class CmdSetSdo<TSdoType> : CyclicCommandBase
        where TSdoType : class, new()
    {
        public CmdSetSdo(CommunicationData communicationData, bool isWriteRead, TSdoType sdoData)
            : base(communicationData)
        {
            var command = isWriteRead ? ProtocolCommandTypes.WriteRead : ProtocolCommandTypes.Write;

            SdoCommitter.Add(new SdoContainerSerializableObject(
                communicationData.Information.StationId, 0, SdoTypeToEnum.Map[typeof(TSdoType)], command, sdoData));
        }

        protected override string CommandName
        {
            get
            {
                return string.Format("CmdSet{0}", SdoTypeToEnum.Map[typeof(TSdoType)]);
            }
        }
    }
}
