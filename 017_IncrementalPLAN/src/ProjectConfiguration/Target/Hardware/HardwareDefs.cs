/*
 * Per-module maximum counts and channel counts, grouped by module kind.
 */
namespace MeldaRo.ProjectConfiguration.Target.Hardware
{
  public static class HardwareDefs
  {
    /// <summary>
    /// Inside HardwareDefs this nested CpuModule hides the top-level Hardware.CpuModule, so reach
    /// that one by its full name.
    /// </summary>
    public static class CpuModule
    {
      public const int MaxCount = 1;
      public const uint InputChannels = 20;
      public const uint OutputChannels = 8;
    }

    public static class IoModule
    {
      /// <summary>
      /// Twelve modules with 8 inputs each give 96 inputs.
      /// </summary>
      public const int MaxCount = 12;
      public const uint InputChannels = 8;
      public const uint OutputChannels = 4;
    }

    public static class GatewayModule
    {
      public const int MaxCount = 2;
      public const int SizeMappingGateway = 50;
    }
  }
}
