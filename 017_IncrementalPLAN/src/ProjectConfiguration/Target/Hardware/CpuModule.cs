/*
 * Channel counts and offsets for the CPU module, as compile-time constants.
 */
namespace MeldaRo.ProjectConfiguration.Target.Hardware
{
  public static class CpuModule
  {
    /// <summary>
    /// 0xC is 12.
    /// </summary>
    public const uint MotionChannelOffset = 0xC;

    public const uint MotionInputChannels = 4;

    /// <summary>
    /// Declared before TestOutputChannels; C# const order does not matter, so this is 4.
    /// </summary>
    public const uint PhysicalTestOutputChannels = TestOutputChannels;

    public const uint TestOutputChannels = 4;

    internal const uint DiscrepancyTimeChannels = 10;
  }
}
