/*
 * Queues no SDOs. Once it finishes successfully, it sets TerminateRequestPending so the shared
 * communication data records a termination request. A failure result throws MeldaRoException.
 */
using NLog;
using MeldaRo.Tools.Safe;

namespace MeldaRo.Communication.CommunicationLayer.CyclicCommands
{
    internal sealed class CmdTerminate : CyclicCommandBase
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public CmdTerminate(CommunicationData communicationData)
            : base(communicationData)
        {
        }

        public override void HandleCommunicationFeedback()
        {
            if (IsFinishSuccessful)
            {
                Logger.Info("Communication will be terminated now.");
                CommunicationData.TerminateRequestPending = true;
            }
            else
            {
                throw new MeldaRoException("The terminate command cannot be in error state.");
            }
        }
    }
}
