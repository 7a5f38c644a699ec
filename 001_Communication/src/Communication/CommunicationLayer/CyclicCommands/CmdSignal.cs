/*
 * Queues no SDOs. Once finished, it calls OnSignaled so a listener can synchronize with the point
 * at which this command was processed. A failure result is treated as impossible and throws.
 */
using NLog;
using MeldaRo.Tools.Safe;

namespace MeldaRo.Communication.CommunicationLayer.CyclicCommands
{
    internal sealed class CmdSignal : CyclicCommandBase
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public CmdSignal(CommunicationData communicationData)
            : base(communicationData)
        {
        }

        public override void HandleCommunicationFeedback()
        {
            if (IsFinishSuccessful)
            {
                Logger.Info("Emitting signal for synchronization purposes.");

                CommunicationData.CommunicationLayerFeedback.OnSignaled();
            }
            else
            {
                throw new MeldaRoException("The signal command cannot be in error state.");
            }
        }
    }
}
