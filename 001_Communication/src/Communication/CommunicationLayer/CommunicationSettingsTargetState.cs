/*
 * Maps a target-state control command to the wait before a follow-up command and to whether a
 * delay command is used.
 */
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
            case ControlIdentifiers.SoftwareReset:
            case ControlIdentifiers.ReadEmptyConfig:
               // Reset and empty-config reading allow 10 * 1000 = 10000, in the same units as
               // StateChangeTimeMin, and use no delay command.
               return new TargetStateDescriptor(false, 10 * 1000);

            case ControlIdentifiers.ReadConfig:
               return new TargetStateDescriptor(false, 20 * 1000);

            case ControlIdentifiers.Run:
            case ControlIdentifiers.Stop:
            case ControlIdentifiers.Force:
               // Run, Stop and Force use the minimum state change time together with a delay
               // command.
               return new TargetStateDescriptor(true, StateChangeTimeMin);
         }

         // Any other identifier throws, including unlisted enum values.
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
