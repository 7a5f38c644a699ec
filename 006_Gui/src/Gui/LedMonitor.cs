using MeldaRo.ProjectConfiguration.Target.Sdo;

namespace MeldaRo.Gui
{
   /// <summary>
   /// This class updates all LEDs of all hardware modules of the current station.
   /// </summary>
   public static class LedMonitor
   {
      /// <summary>
      /// This function updates all LEDs of all hardware modules of the current station.
      /// </summary>
      public static void Update(LedMonitorStation ledMonitor) 
      {
         // Update all hardware modules of the current station.
         foreach (var hardwareModule in GuiData.Instance.Project.CurrentStation.Modules)
         {
            // Only modules of the current station are updated, and all read the same ledMonitor.
            hardwareModule.UpdateLedStatus(ledMonitor);
         }
      }
   }

}
