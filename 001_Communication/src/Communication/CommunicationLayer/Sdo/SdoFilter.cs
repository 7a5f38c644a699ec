using MeldaRo.ProjectConfiguration.Target.Sdo;
using MeldaRo.Communication.CommunicationLayer.CyclicCommands;

namespace MeldaRo.Communication.CommunicationLayer.Sdo
{
   internal static class SdoFilter
   {
      /// <summary>
      /// Decides from the current operating state whether an SDO type should be skipped, returning
      /// true to skip. A lambda over it fits the Func&lt;SdoTypes, bool&gt; that
      /// SdoCommitter.ApplyFilter takes, where true marks an entry as done without sending.
      /// </summary>
      internal static bool FilterByOperatingState(this SystemOperatingState operatingState, SdoTypes sdoType)
      {
         // Starts as true, so listed types are forwarded unless a case clears it.
         var forwardCheck = true;

         switch(sdoType)
         {
            case SdoTypes.LoadMap:
               // LoadMap is forwarded only in the idle, executing or force state; any other state
               // gives forwardCheck false and therefore a return of true.
               forwardCheck = operatingState.IsIdle() || operatingState.IsExecuting() || operatingState.IsForce();
               break;

            case SdoTypes.ControlPc2Target:
            case SdoTypes.FsmPm2Sc:
            case SdoTypes.FsmPm2Tc:
            case SdoTypes.FsmTc2Pm:
            case SdoTypes.HoldingRegister:
            case SdoTypes.HoldingRegisterMetaData:
            case SdoTypes.RestoreRecord:
            case SdoTypes.Force:
            case SdoTypes.IoPins:
            case SdoTypes.IpConfiguration:
            case SdoTypes.LmParameterSet:
            case SdoTypes.Noop:
            case SdoTypes.StatisticsCommand:
            case SdoTypes.ForceValueRead:
            case SdoTypes.ForceValueWrite:
            case SdoTypes.ForceValueDelete:
            case SdoTypes.DeviceIdentification:
            case SdoTypes.ProjectIdentification:
            case SdoTypes.DiagnosticsRead:
            case SdoTypes.EventHistory:
            case SdoTypes.SystemTime:
            case SdoTypes.PasswordChange:
            case SdoTypes.ModuleConfiguration:
            case SdoTypes.NetworkStatus:
            case SdoTypes.FirmwareInfo:
            case SdoTypes.LogicStatistics:
               break;

            default:
               // Types not listed here throw instead of defaulting to either result.
               throw new System.ArgumentOutOfRangeException("sdoType");
         }

         return !forwardCheck;
      }
   }
}
