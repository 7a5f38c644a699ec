/*
 * Writes binary content as a blob SDO. When the blob type has a metadata companion, it also writes
 * metadata built fresh by BlobMetaData.Now. There is no feedback override, so only failures are
 * reported, through the base class.
 */
using MeldaRo.Communication.CommunicationLayer.Sdo;
using MeldaRo.ProjectConfiguration.Target.Sdo;

namespace MeldaRo.Communication.CommunicationLayer.CyclicCommands
{
    internal sealed class CmdSetBlob : CyclicCommandBase
    {
        public CmdSetBlob(CommunicationData communicationData, SdoTypes sdoType, byte[] binaryData)
            : base(communicationData)
        {           
            SdoCommitter.Add(SdoContainerFactory.CreateWriteBlob(communicationData.Information.StationId, sdoType, new Blob { Content = binaryData }));

            var sdoTypeMetaData = sdoType.GetMetaDataSdoType();
            if (sdoTypeMetaData != 0)
            {
                var binMetaData = BlobMetaData.Now(false, false, false, true);

                SdoCommitter.Add(SdoContainerFactory.CreateWriteBlobMetaData(communicationData.Information.StationId, sdoTypeMetaData, binMetaData));
            }
        }
    }
}
