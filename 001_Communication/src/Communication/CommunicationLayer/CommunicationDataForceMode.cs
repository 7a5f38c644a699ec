/*
 * Tracks whether force mode is active by holding a ForceValue that exists only while the
 * SafetyController operating state unambiguously reports Force. UpdateOperatingState creates it,
 * stamped with both safety controller serials, when that state is entered and drops it when the
 * state is left. IsActive simply tests whether it exists.
 */
using NLog;
using MeldaRo.Communication.CommunicationLayer.CyclicCommands;
using MeldaRo.ProjectConfiguration.Target.Hardware;
using MeldaRo.ProjectConfiguration.Target.Sdo;


namespace MeldaRo.Communication.CommunicationLayer
{
   internal sealed class CommunicationDataForceMode
   {
      /// <summary>
      /// Volatile, so every read sees the most recently assigned reference; null means force mode
      /// is off.
      /// </summary>
      public volatile ForceValue ForceValueSdo = null;

      public bool IsActive { get { return ForceValueSdo != null; } }

      public void UpdateOperatingState(SystemOperatingState operatingState)
      {
         bool isOperatingStateNonambiguous = operatingState.IsOperatingStateNonambiguous(OperatingStates.Force);

         if (IsActive)
         {
            // even if force forwarding is still processed by the remote peer we give priority to the most recent operating state from the SafetyController
            if (!isOperatingStateNonambiguous)
            {
               ForceValueSdo = null;

               Logger.Info("Force was deactivated.");
            }
         }
         else
         {
            if (isOperatingStateNonambiguous)
            {
               ForceValueSdo = new ForceValue
               {
                  SerialSafetyController1 = operatingState.TicketSafetyController1.Serial,
                  SerialSafetyController2 = operatingState.TicketSafetyController2.Serial
               };
            }
         }
      }

      private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
   }
}
