/*
 * Base for commands that queue SDO reads and writes in a per-command SdoCommitter and finish
 * through a ManualResetEvent. Prepare applies the optional type filter and commits the first SDO.
 * Each OnSdoReceived then either finishes the command, when the committer reports the set
 * complete, or commits the next SDO. OnErrorOccured finishes the command with an error unless it
 * has already finished. Every finish passes through SetFinishState, which lets a subclass rewrite
 * the result in QueryFinishState before it is stored and Finished is set;
 * HandleCommunicationFeedback then acts on the stored result.
 */
using System;
using System.Threading;
using NLog;
using MeldaRo.Communication.CommunicationLayer.Sdo;
using MeldaRo.Communication.Interfaces;
using MeldaRo.ProjectConfiguration.Target.Sdo;
using MeldaRo.Tools;
using MeldaRo.Tools.Safe;

namespace MeldaRo.Communication.CommunicationLayer.CyclicCommands
{
    internal abstract class CyclicCommandBase : ISdoLayerFeedback
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        protected readonly CommunicationData CommunicationData;
        protected readonly SdoCommitter SdoCommitter;

        protected CyclicCommandBase(CommunicationData communicationData)
        {
            CommunicationData = communicationData;
            // NotSentYet marks a command that has not finished yet.
            FinishResult = ErrorTypes.NotSentYet;
            SdoCommitter = new SdoCommitter();
            Finished = new ManualResetEvent(false);
        }

        public bool EmitSignal { get; set; }
        
        public ManualResetEvent Finished
        {
            get;
            private set;
        }

        public bool IsFinishSuccessful
        {
            get
            {
                return FinishResult.IsOk();
            }
        }

        internal Func<SdoTypes, bool> SdoFilter
        {
            private get;
            set;
        }

        protected virtual string CommandName
        {
            get
            {
                return GetType().Name;
            }
        }

        private ErrorTypes FinishResult
        {
            get;
            set;
        }

        public virtual void HandleCommunicationFeedback()
        {
            if (!IsFinishSuccessful)
            {
                // Default failure handling that subclasses call: report the error, and mark
                // termination as pending when the error type is a terminate reason.
                CommunicationData.CommunicationLayerFeedback.OnErrorOccured(FinishResult);

                if (FinishResult.IsTerminateReason())
                {
                    CommunicationData.TerminateRequestPending = true;
                }
            }
        }

        public void OnErrorOccured(ErrorTypes error)
        {
            // WaitOne(0) tests the event without blocking, so an error arriving after the command
            // has already finished cannot overwrite its result.
            if (!Finished.WaitOne(0))
            {
                SetFinishState(error);
            }
        }

        public void OnSdoReceived(ISdoContainer sdoContainer)
        {
            if (SdoCommitter.ProcessSdoResponse(sdoContainer))
            {
                SetFinishState(ErrorTypes.NoError);
            }
            else
            {
                if (!SdoCommitter.CommitSingle(CommunicationData.SdoLayerCommand))
                {
                    Logger.Warn("Committing next SDO failed, {0}!", this);
                }
            }
        }

        public virtual void Prepare()
        {
            SdoCommitter.ApplyFilter(SdoFilter);

            if (!SdoCommitter.CommitSingle(CommunicationData.SdoLayerCommand))
            {
                Logger.Warn("Committing first SDO failed, {0}!", this);
                return;
            }

            // If nothing is left to acknowledge after the first commit, the command finishes here
            // instead of waiting for OnSdoReceived.
            if (SdoCommitter.IsFullyAcknowledged)
            {
                SetFinishState(ErrorTypes.NoError);
            }
        }

        public override string ToString()
        {
            return string.Format("[{0}] finished = {1}, finish result = {2}, {3}", CommandName, Finished.WaitOne(0), FinishResult, SdoCommitter);
        }

        protected virtual void QueryFinishState(ref ErrorTypes result)
        {
        }

        protected void SetFinishState(ErrorTypes result)
        {
            try
            {
                QueryFinishState(ref result);
            }
            catch (Exception)
            {
                // The local result is changed before rethrowing, so the finally block stores
                // InternalError and still sets Finished, which leaves waiters unblocked.
                result = ErrorTypes.InternalError;
                throw;
            }
            finally
            {
                FinishResult = result;
                Finished.Set();
                Logger.Info("Cyclic command finished: {0}.", this);
            }
        }
    }
}
