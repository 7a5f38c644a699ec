/*
 * Shared input limits and input mode codes for modules.
 */
namespace MeldaRo.ProjectConfiguration.Target.Shared
{
  public static class ModuleDefs
  {
    public static class DiscrepancyTime
    {
      /// <summary>
      /// Discrepancy times run from 0 to 30000.
      /// </summary>
      public const ushort Max = 30000;
      public const ushort Min = 0;
    }

    // The following enums must not change
    public enum InputModes
    {
      /// <summary>
      /// Modes are numbered 0 (SingleChannel) to 4 (Motion).
      /// </summary>
      SingleChannel,

      DualChannelEquivalentChained,

      DualChannelEquivalentShortCircuit,

      DualChannelComplementary,

      Motion,
    }

    public enum MotionInputModes
    {
      /// <summary>
      /// Normal is 0, so default(MotionInputModes) selects it.
      /// </summary>
      Normal = 0, // default

      FourChannel,

      TwoChannel,

      SingleChannelAntivalent,

      SingleChannel
    }
  }
}
