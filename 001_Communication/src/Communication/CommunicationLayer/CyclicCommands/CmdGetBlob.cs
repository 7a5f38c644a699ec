/*
 * Reads a blob SDO of a given type and, when that type has a metadata companion, reads its
 * metadata too, then hands the content and the metadata to the feedback receiver. For the keysec
 * challenge and response types, the finish hook turns a not-acknowledge reply into success, so the
 * success path runs instead of error reporting.
 */
using MeldaRo.Communication.CommunicationLayer.Sdo;
using MeldaRo.ProjectConfiguration.Target.Sdo;
using MeldaRo.Tools;

namespace MeldaRo.Communication.CommunicationLayer.CyclicCommands
{
    internal sealed class CmdGetBlob : CyclicCommandBase
    {
        private readonly SdoTypes mySdoType;

        public CmdGetBlob(CommunicationData communicationData, SdoTypes sdoType)
            : base(communicationData)
        {
            mySdoType = sdoType;
            SdoCommitter.Add(SdoContainerFactory.CreateReadBlob(communicationData.Information.StationId, sdoType, 0));

            var sdoTypeMetaData = sdoType.GetMetaDataSdoType();
            // A metadata type of 0 means no companion read is queued.
            if (sdoTypeMetaData != 0)
            {
                SdoCommitter.Add(SdoContainerFactory.CreateReadBlobMetaData(communicationData.Information.StationId, sdoTypeMetaData));
            }
        }

        public override void HandleCommunicationFeedback()
        {
            if (IsFinishSuccessful)
            {
                CommunicationData.CommunicationLayerFeedback.OnGetBlob(mySdoType, SdoCommitter.GetBlob(mySdoType).Content, SdoCommitter.GetBlobMetaData(mySdoType));
            }
            else
            {
                base.HandleCommunicationFeedback();
            }
        }

        protected override void QueryFinishState(ref ErrorTypes result)
        {
            // Runs inside SetFinishState before the result is stored, so rewriting the result here
            // decides which branch HandleCommunicationFeedback takes.
            if (mySdoType == SdoTypes.KeysecChallenge || mySdoType == SdoTypes.KeysecResponse)
            {
                if (result == ErrorTypes.NotAcknowledge)
                {
                    result = ErrorTypes.NoError;
                }
            }
        }
    }
}
