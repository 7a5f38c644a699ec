/*
 * Extension methods that interpret a SystemOperatingState holding the operating states reported by
 * two safety controllers. Each operating-state predicate first requires both controllers to report
 * the same state and then compares only controller 1's value, while the status methods read
 * StatusSystem flags directly without that check. IsTargetInState tells whether a control
 * command's target has been reached, and IsTargetStateAllowed tells whether that command may be
 * issued from the current state. Both throw ArgumentOutOfRangeException for control identifiers
 * they do not handle.
 */
using MeldaRo.ProjectConfiguration.Target.Sdo;

namespace MeldaRo.Communication.CommunicationLayer.CyclicCommands
{
   public static class SystemOperatingStateExtensions
   {
      /// <summary>
      /// Returns false for a null state. Because the predicates below call this before anything
      /// else and &amp;&amp; short-circuits, they return false for null instead of dereferencing
      /// it.
      /// </summary>
      public static bool IsOperatingStateNonambiguous(this SystemOperatingState operatingState)
      {
         return operatingState != null && operatingState.OperatingStateSafetyController1 == operatingState.OperatingStateSafetyController2;
      }

      /// <summary>
      /// Compares both controllers against the given state, so a mismatch on either yields false.
      /// Unlike the one-argument overload, there is no null check, so a null operatingState throws
      /// NullReferenceException.
      /// </summary>
      public static bool IsOperatingStateNonambiguous(this SystemOperatingState operatingState, OperatingStates state)
      {
	      return state == operatingState.OperatingStateSafetyController1 && state == operatingState.OperatingStateSafetyController2;
      }

      public static bool IsAbort(this SystemOperatingState operatingState)
      {
         // Checking controller 1 alone is enough once both controllers agree. For example,
         // controller 1 at Abort and controller 2 at Idle gives false.
         return operatingState.IsOperatingStateNonambiguous() && OperatingStates.Abort == operatingState.OperatingStateSafetyController1;
      }

      public static bool IsConfigRequired(this SystemOperatingState operatingState)
      {
	      return operatingState.IsOperatingStateNonambiguous() && OperatingStates.ConfigRequired == operatingState.OperatingStateSafetyController1;
      }

      public static bool IsConfiguring(this SystemOperatingState operatingState)
      {
         return operatingState.IsOperatingStateNonambiguous() && OperatingStates.Configuring == operatingState.OperatingStateSafetyController1;
      }

      public static bool IsCriticalFault(this SystemOperatingState operatingState)
      {
	      return operatingState.IsOperatingStateNonambiguous() && OperatingStates.CriticalFault == operatingState.OperatingStateSafetyController1;
      }

	   public static bool IsExecuting(this SystemOperatingState operatingState)
      {
	      return operatingState.IsOperatingStateNonambiguous() && OperatingStates.Executing == operatingState.OperatingStateSafetyController1;
      }

      public static bool IsForce(this SystemOperatingState operatingState)
      {
         return operatingState.IsOperatingStateNonambiguous() && OperatingStates.Force == operatingState.OperatingStateSafetyController1;
      }

      public static bool IsHardwareMatching(this SystemOperatingState operatingState)
      {
         // Reads the flag without checking whether the controllers agree, so it answers even while
         // the operating state is ambiguous.
         return !operatingState.StatusSystem.HardwareDifference;
      }

      public static bool IsIdle(this SystemOperatingState operatingState)
      {
	      return operatingState.IsOperatingStateNonambiguous() && OperatingStates.Idle == operatingState.OperatingStateSafetyController1;
      }

      public static bool IsInit(this SystemOperatingState operatingState)
      {
	      return operatingState.IsOperatingStateNonambiguous() && OperatingStates.Init == operatingState.OperatingStateSafetyController1;
      }

      public static bool IsPowerUp(this SystemOperatingState operatingState)
      {
	      return operatingState.IsOperatingStateNonambiguous() && (OperatingStates.PowerUp == operatingState.OperatingStateSafetyController1);
      }

      /// <summary>
      /// Checks whether the below <see cref="SystemOperatingState"/> is in the given state.
      /// In case the state is ambiguous (not all SAFE Safety Controller are at the same level), 
      /// it is assumed that the cmdTargetState is <b>not</b> reached.
      /// </summary>
      /// <param name="operatingState"></param>
      /// <param name="cmdTargetState">The expected state.</param>
      /// <param name="isPrequel">Special case: IDLE is the predecessor of INIT.
      /// In case there is an IDLE to INIT transition, you are required to set this to true, 
      /// otherwise <c>false</c>.
      /// In case there is no special case, set <paramref name="isPrequel"/> to <c>false</c>.
      /// </param>
      /// <exception cref="System.ArgumentOutOfRangeException"></exception>
      /// <returns>True in case the below <see cref="SystemOperatingState"/> is in the given state.</returns>
      public static bool IsTargetInState(this SystemOperatingState operatingState, ControlIdentifiers cmdTargetState, bool isPrequel)
      {
         // This runs before the switch. An ambiguous state therefore returns false even for an
         // identifier the switch would reject, and no exception is thrown.
         if (!operatingState.IsOperatingStateNonambiguous())
         {
            return false; // ambiguous state.
         }

	      var operatingStateSafetyController = operatingState.OperatingStateSafetyController1;
         switch (cmdTargetState)
         {
            case ControlIdentifiers.ReadEmptyConfig:
            case ControlIdentifiers.ReadConfig:
		         // A configuration read counts as reached in either Idle or ConfigRequired. It is
		         // never reached while isPrequel is true.
		         return !isPrequel && (OperatingStates.Idle == operatingStateSafetyController || OperatingStates.ConfigRequired == operatingStateSafetyController);
	         case ControlIdentifiers.Stop:
	            // Stop is satisfied by either Idle or Init and ignores isPrequel.
	            return OperatingStates.Idle == operatingStateSafetyController || OperatingStates.Init == operatingStateSafetyController;
	         case ControlIdentifiers.Run:
               return OperatingStates.Executing == operatingStateSafetyController;
            case ControlIdentifiers.Force:
               return OperatingStates.Force == operatingStateSafetyController;
            // With isPrequel true this always returns false. A caller tracking the
            // IDLE-before-INIT step therefore does not see the reset as complete until it passes
            // false and the controllers agree on Init.
            case ControlIdentifiers.SoftwareReset:
               // special: Idle is prequel of init
               return !isPrequel && OperatingStates.Init == operatingStateSafetyController;
            default:
               throw new System.ArgumentOutOfRangeException(nameof(cmdTargetState));
         }
      }

      /// <summary>
      /// Unlike IsTargetInState, the agreement check is applied per case. Stop and ReadConfig
      /// return true even when the controllers disagree, while the other commands require
      /// agreement.
      /// </summary>
      public static bool IsTargetStateAllowed(this SystemOperatingState operatingState, ControlIdentifiers cmdTargetState, bool isVerified)
      {
	      var operatingStateSafetyController = operatingState.OperatingStateSafetyController1;
         switch (cmdTargetState)
         {
            case ControlIdentifiers.ReadEmptyConfig:
            case ControlIdentifiers.SoftwareReset:
               // Reading an empty configuration and a software reset are permitted from any of
               // Idle, Init or ConfigRequired.
               return operatingState.IsOperatingStateNonambiguous() && (OperatingStates.Idle == operatingStateSafetyController || OperatingStates.Init == operatingStateSafetyController || OperatingStates.ConfigRequired == operatingStateSafetyController);
            case ControlIdentifiers.Stop:
               return true;
            case ControlIdentifiers.Run:
               return operatingState.IsOperatingStateNonambiguous() && OperatingStates.Idle == operatingStateSafetyController;
            case ControlIdentifiers.Force:
               // Force needs the same Idle state as Run and is additionally refused when
               // isVerified is true. For example, Idle with isVerified true gives false.
               return operatingState.IsOperatingStateNonambiguous() && OperatingStates.Idle == operatingStateSafetyController && !isVerified;
            case ControlIdentifiers.ReadConfig:
               return true;
            default:
               throw new System.ArgumentOutOfRangeException(nameof(cmdTargetState));
         }
      }

      public static bool IsProjectConfigValid(this SystemOperatingState operatingState)
      {
	      var sys = operatingState.StatusSystem;
         // Valid only when neither flag is set. Either ProjectXmlNeeded or ProjectXmlInvalid alone
         // makes the configuration invalid.
         return !(sys.ProjectXmlNeeded || sys.ProjectXmlInvalid);
      }

      public static bool IsSdCardPresent(this SystemOperatingState operatingState)
      {
         return operatingState.StatusSystem.SdCardPresent;
      }

      public static bool IsStandardUsersDatActive(this SystemOperatingState operatingState)
      {
	      return operatingState.StatusSystem.UsersDatDefault;
      }

      public static bool IsVerified(this SystemOperatingState operatingState)
      {
	      var sys = operatingState.StatusSystem;
	      // Both flags are consulted, so VerifyOk and VerifyError set together count as not
	      // verified.
	      return sys.VerifyOk && !sys.VerifyError;
      }

      public static bool IsVerifyError(this SystemOperatingState operatingState)
      {
         return operatingState.StatusSystem.VerifyError;
      }

      public static bool IsVoltageDropDetected(this SystemOperatingState operatingState)
      {
	      return operatingState.StatusSystem.VoltageNok;
      }

      public static bool IsWaitForBusOff(this SystemOperatingState operatingState)
      {
         // This follows the same pattern as the other state predicates: agreement first, then
         // controller 1 against WaitForBusOff.
         return operatingState.IsOperatingStateNonambiguous() && OperatingStates.WaitForBusOff == operatingState.OperatingStateSafetyController1;
      }

      public static bool HasSystemConfigChanged(this SystemOperatingState operatingState)
      {
         // Returns the raw flag and does not check whether the controllers agree.
         return operatingState.StatusSystem.ConfigYamlChanged;
      }
   }
}
