/*
 * Starts a change of the target's operating state. The finish hook uses the operating state held
 * in the committer to check that the requested state is allowed. The feedback then builds a
 * ForceEnable or a Control write from the current tickets, records the requested state in
 * CommunicationData, pauses current-operating-state handling and queues the write. A sequel then
 * checks the result in one of two ways: a delay plus a final CmdSetStateSequel queued right behind
 * the write, or the control-sequel interval timer.
 */
using NLog;
using MeldaRo.Communication.CommunicationLayer.Sdo;
using MeldaRo.Communication.Interfaces;
using MeldaRo.ProjectConfiguration.Target.Sdo;
using MeldaRo.Tools;
using MeldaRo.Tools.Safe;

namespace MeldaRo.Communication.CommunicationLayer.CyclicCommands
{
    internal sealed class CmdSetStatePrequel : CmdSetStateBase
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        
        public CmdSetStatePrequel(CommunicationData communicationData, ControlIdentifiers cmdTargetState)
            : base(communicationData)
        {
            CmdTargetState = cmdTargetState;                                    
        }
                
        /// <summary>
        /// Used only when the target state is Force. They must be set before the command finishes;
        /// otherwise the ForceEnable SDO is built with 0 for both.
        /// </summary>
        public ushort ForceActiveTime { private get; set; }
        public uint ForceBitmask { private get; set; }

        private ControlIdentifiers CmdTargetState { get; set; }

        public override void HandleCommunicationFeedback()
        {
            if (IsFinishSuccessful)
            {
                if (IsStateTransitionNecessary(CmdTargetState, true))
                {
                    var operatingStateSdo = SdoCommitter.Get<SystemOperatingState>(SdoTypes.SystemOperatingState);

                    var cmd = CreateCommand(operatingStateSdo);
                    // Stored before the write is queued, because CmdSetStateSequel reads
                    // CmdTargetState from CommunicationData to decide whether the transition
                    // happened.
                    CommunicationData.CmdTargetState = CmdTargetState;

                    Logger.Info("Commanding new target state '{0}' using {1}.", CmdTargetState, cmd);

                    // Cleared here and set back to true by every CmdSetStateSequel feedback,
                    // whether it succeeds or fails.
                    CommunicationData.IsEnabledCurrentOperatingState = false;
                    CommunicationData.PriorityCommands.Send(cmd);

                    var sequelIntervall = CommunicationSettingsTargetState.GetControlSequelInterval(CmdTargetState);

                    // On the delay path three commands run back to back on the priority queue.
                    // First the write, then a sleep of SequelCommandTime milliseconds, then a
                    // final sequel whose failure is reported.
                    if (sequelIntervall.UseDelayCommand)
                    {
                        Logger.Info("Using delay command before sequel command is sent.");

                        CommunicationData.PriorityCommands.Send(new CmdDelay(CommunicationData, sequelIntervall.SequelCommandTime));
                        CommunicationData.PriorityCommands.Send(new CmdSetStateSequel(CommunicationData, true));
                    }
                    else
                    {
                        var controlSequelInterval = CommunicationData.ControlSequelInterval;
                        // The same SequelCommandTime value is used as interval ticks here, and no
                        // sequel command is queued in this branch.
                        controlSequelInterval.IntervalTicks = sequelIntervall.SequelCommandTime;
                        controlSequelInterval.RateTicks = 500;
                        controlSequelInterval.IsEnabled = true;

                        Logger.Info("Timer for sequel command is enabled, control-sequel interval: {0}", CommunicationData.ControlSequelInterval);
                    }
                }
                else
                {
                    Logger.Info("The target is in expected state for command '{0}' already, nothing to do.", CmdTargetState);
                }
            }
            else
            {
                base.HandleCommunicationFeedback();
            }
        }

        protected override void QueryFinishState(ref ErrorTypes result)
        {
            if (result.IsOk())
            {
                // An invalid operating state is reported as CorruptSdo instead of being checked
                // for the transition.
                if (IsOperatingStateValid())
                {
                    var operatingStateSdo = SdoCommitter.Get<SystemOperatingState>(SdoTypes.SystemOperatingState);

                    // A disallowed target state turns a successful read into TargetStateFailed.
                    // HandleCommunicationFeedback then takes the base error path and no write is
                    // queued.
                    if (!operatingStateSdo.IsTargetStateAllowed(CmdTargetState, operatingStateSdo.IsVerified()))
                    {
                        result = ErrorTypes.TargetStateFailed;

                        Logger.Error("Changing into state '{0}' is not allowed from current state, operating state: SC1 = {1}, SC2 = {2}, is-verified = {3}.",
                            CmdTargetState,
                            operatingStateSdo.OperatingStateSafetyController1,
                            operatingStateSdo.OperatingStateSafetyController2,
                            operatingStateSdo.IsVerified());
                    }
                }
                else
                {
                    result = ErrorTypes.CorruptSdo;
                }
            }
        }

        private CyclicCommandBase CreateCommand(SystemOperatingState operatingState)
        {
            CyclicCommandBase cmd;

            if (ControlIdentifiers.Force == CmdTargetState)
            {
                // ForceEnable uses the short form of each controller ticket, while the Control
                // branch below copies the tickets unchanged.
                var forceEnableSdo = new ForceEnable
                    {
                        TicketSafetyController1 = operatingState.TicketSafetyController1.CreateTicketShort(),
                        TicketSafetyController2 = operatingState.TicketSafetyController2.CreateTicketShort()
                    };

                forceEnableSdo.SetForceEnable(ForceBitmask, ForceActiveTime);

                cmd = new CmdSetForceEnable(CommunicationData, forceEnableSdo);
            }
            else
            {
                var controlSdo = new Control
                    {
                        TicketSafetyController1 = operatingState.TicketSafetyController1,
                        TicketSafetyController2 = operatingState.TicketSafetyController2
                    };

                controlSdo.SetControl(CmdTargetState);

                cmd = new CmdSetControl(CommunicationData, controlSdo);
            }
            return cmd;
        }
    }
}
