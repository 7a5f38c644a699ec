/*
 * Writes a force value only while force mode is active, and keeps the written SDO in ForceMode on
 * success. When force mode is off, Prepare finishes the command at once with ForceModeIsNotActive
 * and commits nothing. SkipFeedback then keeps that expected outcome from being reported as an
 * error.
 */
using NLog;
using MeldaRo.Communication.CommunicationLayer.Sdo;
using MeldaRo.ProjectConfiguration.Target.Sdo;
using MeldaRo.Tools;

namespace MeldaRo.Communication.CommunicationLayer.CyclicCommands
{
    internal sealed class CmdSetForceValue : CyclicCommandBase
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        
        /// <summary>
        /// Set only by the skip branch in Prepare; any other failure still reaches the base error
        /// report.
        /// </summary>
        private bool SkipFeedback { get; set; }

        public CmdSetForceValue(CommunicationData communicationData, ForceValue sdoData)
            : base(communicationData)
        {
            SdoCommitter.Add(SdoContainerFactory.CreateWriteForceValue(communicationData.Information.StationId, sdoData));
        }

        public override void HandleCommunicationFeedback()
        {
            if (IsFinishSuccessful)
            {
                var forceValue = SdoCommitter.Get<ForceValue>(SdoTypes.ForceValue);
                
                // The value is read back from the committer's stored response, not taken from the
                // constructor argument.
                CommunicationData.ForceMode.ForceValueSdo = forceValue;
            }
            else if (!SkipFeedback)
            {
                base.HandleCommunicationFeedback();
            }
        }

        public override void Prepare()
        {
            if (CommunicationData.ForceMode.IsActive)
            {
                base.Prepare();
            }
            else
            {
                Logger.Info("Skipping force value cause Force-Mode is not active, {0}.", ToString());
                SkipFeedback = true;
                SetFinishState(ErrorTypes.ForceModeIsNotActive);
            }
        }
    }
}
