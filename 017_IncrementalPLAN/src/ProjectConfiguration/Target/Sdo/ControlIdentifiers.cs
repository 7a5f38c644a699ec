namespace MeldaRo.ProjectConfiguration.Target.Sdo
{
  // The following enums must not change
  public enum ControlIdentifiers
  {
    /// <summary>
    /// ReadConfig is 0 and ReadEmptyConfig, the last member, is 5.
    /// </summary>
    ReadConfig = 0,
    Stop,
    Run,
    Force,
    SoftwareReset,
    ReadEmptyConfig
  }
}
