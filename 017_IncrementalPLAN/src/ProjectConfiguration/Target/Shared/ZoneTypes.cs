namespace MeldaRo.ProjectConfiguration.Target.Shared
{
  // The following enums must not change
  public enum ZoneTypes
  {
    /// <summary>
    /// Zone1 is 0, Zone2 is 1 and Zone1And2 is 2.
    /// </summary>
    Zone1,
    Zone2,
    Zone1And2 // Shortcut für Zone1 = Zone2. Laber auf einer IO-TypesConfiguration
  }
}
