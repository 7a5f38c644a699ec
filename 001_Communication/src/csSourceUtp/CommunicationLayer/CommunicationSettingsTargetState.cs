using MeldaRo.ProjectConfiguration.Target.Sdo;
using System;

namespace MeldaRo.Communication.CommunicationLayer
{
   internal static class CommunicationSettingsTargetState
   {
      internal const int StateChangeTimeMin = 500;

      internal static TargetStateDescriptor GetControlSequelInterval(ControlIdentifiers cmdTargetState)
      {
         switch(cmdTargetState)
         {
            case ControlIdentifiers.Shutdown:
            case ControlIdentifiers.Reboot:
               return new TargetStateDescriptor(false, 10 * 1000);

            case ControlIdentifiers.Restart:
               return new TargetStateDescriptor(false, 20 * 1000);

            case ControlIdentifiers.Error:
            case ControlIdentifiers.PilotError:
            case ControlIdentifiers.SbOpen:
               return new TargetStateDescriptor(true, StateChangeTimeMin);
         }

         throw new ArgumentOutOfRangeException("cmdTargetState");
      }

      public struct TargetStateDescriptor
      {
         public readonly int SequelCommandTime;
         public readonly bool UseDelayCommand;

         public TargetStateDescriptor(bool useDelayCommand, int sequelCommandTime)
         {
            UseDelayCommand = useDelayCommand;
            SequelCommandTime = sequelCommandTime;
         }
      }
   }
}
