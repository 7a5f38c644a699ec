/*
 * Checks, after a state-change write, whether the target reached CommunicationData.CmdTargetState.
 * Its feedback always re-enables current-operating-state handling. On success it stores and
 * reports the new operating state and stops the control-sequel interval. A final sequel reports
 * failure and also stops the interval; a non-final one fails silently and leaves the interval
 * enabled.
 */
using NLog;
using MeldaRo.Communication.CommunicationLayer.Sdo;
using MeldaRo.Communication.Interfaces;
using MeldaRo.ProjectConfiguration.Target.Sdo;
using MeldaRo.Tools;

namespace MeldaRo.Communication.CommunicationLayer.CyclicCommands
{
    internal sealed class CmdSetStateSequel : CmdSetStateBase
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// True for the sequel queued after a CmdDelay in CmdSetStatePrequel. It decides whether a
        /// failure is logged and reported.
        /// </summary>
        private readonly bool myIsFinalSequel;
                    
        public CmdSetStateSequel(CommunicationData communicationData, bool isFinalSequel)
            : base(communicationData)
        {
            myIsFinalSequel = isFinalSequel;
        }

        public override void HandleCommunicationFeedback()
        {
            CommunicationData.IsEnabledCurrentOperatingState = true;

            if (IsFinishSuccessful)
            {
                var operatingStateSdo = SdoCommitter.Get<SystemOperatingState>(SdoTypes.SystemOperatingState);

                CommunicationData.UpdateOperatingState(operatingStateSdo);
                CommunicationData.CommunicationLayerFeedback.OnSetState(operatingStateSdo);

                CommunicationData.ControlSequelInterval.IsEnabled = false;
            }
            else
            {
                if (myIsFinalSequel)
                {
                    base.HandleCommunicationFeedback();
                    CommunicationData.ControlSequelInterval.IsEnabled = false;
                }
            }
        }

        protected override void QueryFinishState(ref ErrorTypes result)
        {
            if (result.IsOk())
            {
                // If a transition is still needed, the target has not reached the requested state.
                // The result becomes TargetStateFailed in both cases, and only the final sequel
                // logs the controller states.
                if (IsStateTransitionNecessary(CommunicationData.CmdTargetState, false))
                {
                    if (myIsFinalSequel)
                    {
                        var operatingStateSdo = SdoCommitter.Get<SystemOperatingState>(SdoTypes.SystemOperatingState);

                        Logger.Error("Target has failed in changing its state, command = '{0}', SC1 = {1}, SC2 = {2}.",
                            CommunicationData.CmdTargetState,
                            operatingStateSdo.OperatingStateSafetyController1,
                            operatingStateSdo.OperatingStateSafetyController2);
                    }

                    result = ErrorTypes.TargetStateFailed;
                    return;
                }

                Logger.Info("Target state '{0}' reached successfully.", CommunicationData.CmdTargetState);
            }
        }
    }
}
