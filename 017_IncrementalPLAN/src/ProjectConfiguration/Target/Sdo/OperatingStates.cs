namespace MeldaRo.ProjectConfiguration.Target.Sdo
{
  // The following enums must not change
  public enum OperatingStates
  {
    PowerUp,

    Init,

    ConfigRequired,

    Configuring,

    Idle,

    Executing,

    Abort,

    CriticalFault,

    /// <summary>
    /// An explicit 9 leaves 8 unused. Force is 0x15, which is 21.
    /// </summary>
    WaitForBusOff = 9,

    Force = 0x15
  }
}
