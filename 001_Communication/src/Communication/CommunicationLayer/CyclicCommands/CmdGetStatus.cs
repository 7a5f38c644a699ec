/*
 * Reads the system operating state, stores it in the shared communication data and then reports
 * it. The finish hook downgrades a successful read to SdCardIsMissing when the state shows no SD
 * card. That sends the command into the base error path, so neither the stored state nor
 * OnGetStatus is updated.
 */
using MeldaRo.Communication.CommunicationLayer.Sdo;
using MeldaRo.Communication.Interfaces;
using MeldaRo.ProjectConfiguration.Target.Sdo;
using MeldaRo.Tools;
using MeldaRo.Tools.Safe;

namespace MeldaRo.Communication.CommunicationLayer.CyclicCommands
{
    internal sealed class CmdGetStatus : CyclicCommandBase
    {        
        public CmdGetStatus(CommunicationData communicationData)
            : base(communicationData)
        {
            SdoCommitter.Add(SdoContainerFactory.CreateReadSystemOperatingState(communicationData.Information.StationId));
        }

        public override void HandleCommunicationFeedback()
        {
            if (IsFinishSuccessful)
            {
                var operatingStateSdo = SdoCommitter.Get<SystemOperatingState>(SdoTypes.SystemOperatingState);

                CommunicationData.UpdateOperatingState(operatingStateSdo);
                CommunicationData.CommunicationLayerFeedback.OnGetStatus(operatingStateSdo);
            }
            else
            {
                base.HandleCommunicationFeedback();
            }
        }

        protected override void QueryFinishState(ref ErrorTypes result)
        {
            // Checked only on an otherwise successful read; an earlier error is kept unchanged.
            if (result.IsOk())
            {
                var operatingStateSdo = SdoCommitter.Get<SystemOperatingState>(SdoTypes.SystemOperatingState);
                if (!operatingStateSdo.IsSdCardPresent())
                {
                    result = ErrorTypes.SdCardIsMissing;
                }
            }
        }
    }
}
