/*
 * Pauses the thread that handles command feedback for a fixed number of milliseconds, so commands
 * queued after this one are sent later. It queues no SDOs, and it treats a failure result as
 * impossible.
 */
using System.Threading;
using NLog;
using MeldaRo.Tools.Safe;

namespace MeldaRo.Communication.CommunicationLayer.CyclicCommands
{
    internal sealed class CmdDelay : CyclicCommandBase
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly int myMillisecondsTimeout;

        public CmdDelay(CommunicationData communicationData, int millisecondsTimeout)
            : base(communicationData)
        {
            myMillisecondsTimeout = millisecondsTimeout;
        }

        public override void HandleCommunicationFeedback()
        {
            if (IsFinishSuccessful)
            {
                Logger.Info("Executing delay, communication thread '{0}' is sleeping for {1} milliseconds now.", Thread.CurrentThread.Name, myMillisecondsTimeout);
                // Blocks the calling thread for the whole timeout. A timeout of 0 only gives up
                // the rest of the time slice, and any negative value other than -1 makes
                // Thread.Sleep throw.
                Thread.Sleep(myMillisecondsTimeout);
            }
            else
            {
                throw new MeldaRoException("The delay command cannot be in error state.");
            }
        }
    }
}
