namespace MeldaRo.ProjectConfiguration.Target.Hardware
{
  // The following enums must not change
  public enum CpuTypes
  {
    /// <summary>
    /// Numbering is implicit: Logical0 is 0 and ForceActive is 4.
    /// </summary>
    Logical0,
    Logical1,
    FirstCycle,
    VerfiyState,
    ForceActive
  }
}
