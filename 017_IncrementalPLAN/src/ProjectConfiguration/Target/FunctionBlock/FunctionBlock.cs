/*
 * Defines the fixed numeric codes for function block kinds. The static FunctionBlock class groups
 * the option enums used to configure individual blocks with one size constant.
 */
namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
  // The following enums must not change
  public enum FunctionBlockTypes
  {
    /// <summary>
    /// Each kind has an explicit number, so reordering or inserting members cannot shift the codes.
    /// No member uses 15: casting 15 to FunctionBlockTypes gives a value without a name.
    /// </summary>
    Empty = 0x00, // 0x00
    And = 1,
    Or = 2,
    Xor = 3,
    Not = 4, // 0x04
    Cycle = 5,
    TFlipFlop = 6,
    Muting = 7, // 0x07
    BinDecode = 8, // 0x08
    BinCode = 9, // 0x09
    Reset = 10, // 0x0A
    OnOffDelay = 11,
    OnOffDelay2 = 12,
    EdgeDetect = 13,
    Counter = 14,
    ContactMonitor = 16,
    ValveMonitor = 17, // 0x11
    DualChannel = 18,
    DualChannelC = 19,
    RsFlipFlop = 20,
    JkFlipFlop = 21,
    Selector = 22, // 0x16
    Overrun = 23, //  0x17
    MultipleTwoHand = 24,
    Switch = 25,
    FastShutOff = 26, //  0x1A
    LogGenerator = 27, //  0x1B
    RemanentMemory = 28, //  0x1C
    CycleControl = 29,
    PressSetup = 30,
    PressSingleStroke = 31,
    PressAutomatic = 32,
    ContactMonitorUniversalPress = 33,
    ContactMonitorEccentricPress = 34,
    StandStill_SNS4074 = 35,
    SafeSpeedRange = 36,
    SafeSpeedRangeExt = 37,
    StandStillMonitor = 38,
    StandStillMonitorExt = 39,
    StandStillMonitorExt2 = 40,
  };

  public static class FunctionBlock
  {
    public enum PulseTimes
    {
      /// <summary>
      /// Implicit values: Ms100 is 0 and Ms350 is 1.
      /// </summary>
      Ms100,
      Ms350
    }

    public enum OnOffDelayModes
    {
      /// <summary>
      /// Numbering starts at 1, so SwitchOffDelay is 2 and default(OnOffDelayModes), which is 0,
      /// matches no member.
      /// </summary>
      SwitchOnDelay = 1,
      SwitchOffDelay
    }

    public enum SetModes
    {
      Unused,
      Manual,
      Automatic
    }

    /// <summary>
    /// Internal, so only code in this assembly can read it.
    /// </summary>
    internal const uint SizeSdo20 = 40;
  }
}
