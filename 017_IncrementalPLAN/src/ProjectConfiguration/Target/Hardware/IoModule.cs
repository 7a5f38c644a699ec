/*
 * IO module channel counts by variant: SDI, SDIO and DIO.
 */
namespace MeldaRo.ProjectConfiguration.Target.Hardware
{
  public static class IoModule
  {
    public const int Inputs = 8;
    /// <summary>
    /// The SDI variant has no outputs, while XDio has 4.
    /// </summary>
    public const int OutputsSdi = 0;
    public const int OutputsXDio = 4;
    public const int ConfigurablesDio = 4;

    /// <summary>
    /// The physical test output count depends on the variant: 8, 2 or 0.
    /// </summary>
    public const uint PhysicalTestOutputChannelsSDI = 8;
    public const uint PhysicalTestOutputChannelsSDIO = 2;
    public const uint PhysicalTestOutputChannelsDIO = 0;

    public const uint TestOutputChannels = 2;

    internal const uint DiscrepancyTimeChannels = 4;
  }
}
