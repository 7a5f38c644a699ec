/*
 * Internal sizes of each logic IO area.
 */
using MeldaRo.ProjectConfiguration.Target.Hardware;

namespace MeldaRo.ProjectConfiguration.Target.Logic
{
  public static class LogicDefs
  {
    /// <summary>
    /// Several sizes equal limits elsewhere: 12 for Sdio matches IoModule.MaxCount, and 50 per
    /// gateway matches SizeMappingGateway.
    /// </summary>
    internal const int SizeInputCommon = 1;
    internal const int SizeInputCpu = 4;
    internal const int SizeInputCpuFlags = 10;
    /// <summary>
    /// CPU word inputs have a size constant, but the visible CPU output sizes list no word entry.
    /// </summary>
    internal const int SizeInputCpuWord = 10;
    internal const int SizeInputGateway1 = 50;
    internal const int SizeInputGateway2 = 50;
    internal const int SizeInputNetNonsafe = 50;
    internal const int SizeInputNetSafe = 64;
    internal const int SizeInputSdio = 12;
    internal const int SizeOutputCpu = 1;
    internal const int SizeOutputCpuFlags = 10;
    internal const int SizeOutputGateway1 = 50;
    internal const int SizeOutputGateway2 = 50;
    internal const int SizeOutputNetNonsafe = 50;
    internal const int SizeOutputSdio = 12;
    internal const int SizeStatusCpu = 3;
    internal const int SizeStatusExGateway1 = 1;
    internal const int SizeStatusExGateway2 = 1;
    internal const int SizeStatusExNetNonsafe = 1;
    internal const int SizeStatusGateway1 = 1;
    internal const int SizeStatusGateway2 = 1;
    internal const int SizeStatusNetNonSafe = 1;
    internal const int SizeStatusNetSafe = 2;

    internal const int SizeStatusSdio = 12;

    /// <summary>
    /// The temporary area, 300, is the largest size in the list.
    /// </summary>
    internal const int SizeTemporary = 300;
  }
}
