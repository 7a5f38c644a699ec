/*
 * Fixed rules for IO module states and for the period and gap of test outputs.
 */
namespace MeldaRo.ProjectConfiguration.Target.Hardware
{
  public static class IoHardware
  {
    // The following enums must not change
    public enum IoModuleState
    {
      /// <summary>
      /// The numbers are not contiguous: 1, 2, 14 and 15.
      /// </summary>
      IoInternal = 1,
      IoExternal = 2,

      IoInput = 14,

      IoOutput = 15,
    }

    public static class TestOutputs
    {
      public static class Period
      {
        /// <summary>
        /// Default 200 is in this list, and Max 1000 equals its last entry.
        /// </summary>
        public static readonly ushort[] Allowed = new ushort[] { 0, 40, 200, 400, 600, 800, 1000 };
        public const ushort Default = 200;
        public const ushort Max = 1000;
        public const ushort MinDefault = 0;
        /// <summary>
        /// MinDefault and MaxDefault together span the full ushort range, 0 to 65535.
        /// </summary>
        public const ushort MaxDefault = (0xFFFF);
      }

      public static class Gap
      {
        public const byte ShortGap = 0;
        /// <summary>
        /// With ShortGap at 0, this evaluates to 1.
        /// </summary>
        public const byte EffectiveShortGap = (ShortGap + 1);
        public const byte Max = 100;
        public const byte Default = 0;
        public const byte MinDefault = 0;
        /// <summary>
        /// 0xFF is the largest byte value, 255.
        /// </summary>
        public const byte MaxDefault = 0xFF;
      }
    }
  }
}
