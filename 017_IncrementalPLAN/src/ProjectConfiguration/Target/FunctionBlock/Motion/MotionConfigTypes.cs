/*
 * Describes motion function block settings as small classes with serialization attributes: each
 * member gets an index and a width, and each class a size. The widths, read as bits, fit the class
 * sizes. For example, CalculatePositionConfig has 16 bits, 16 bits of padding and 32 bits, which
 * is 64 bits, or the 8 bytes declared. The unit enums sit beside the classes so the widths can be
 * checked against their largest values.
 */
using System;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock.Motion
{
  public class MotionConfigTypes
  {
    public enum RestartType
    {
      Manual,
      Auto
    }

    public enum AllowedDirections
    {
      Right,
      Left
    }

    /// <summary>
    /// Starts at 30, so the implicit values run from MetersMinute = 31 to RadsMillisecond = 44. The
    /// largest of these fits the 8-bit VelocityType member.
    /// </summary>
    public enum VelocityTypes
    {
      KilometersHour = 30,
      MetersMinute,
      MillimetersSecond,
      CentimetersSecond,
      MetersSecond,
      InchsSecond,
      YardsSecond,
      FeetSecond,
      MilesHour,
      RotationsSecond,
      RotationsMinute,
      DegreesSecond,
      DegreesMilliSecond,
      RadsSecond,
      RadsMillisecond,
    }

    public enum TimeUnits
    {
      /// <summary>
      /// Starts at 1, so default(TimeUnits), which is 0, names no unit. The constructors below set
      /// Unit for that reason.
      /// </summary>
      Millisecond = 1,
      Second,
      Minute,
      Hour
    }

    public enum CompareOutputTypes
    {
      /// <summary>
      /// Starts at 1, so HigherSpeed is 3 and Average is 5. The largest value fits the 4-bit
      /// VelocitySelection member.
      /// </summary>
      ValueSensor1 = 1,
      ValueSensor2,
      HigherSpeed,
      LowerSpeed,
      Average
    }

    public enum BypassOrMuteType
    {
      NoMuteOrBypass,
      UseMute,
      UseBypass
    }

    [SerializationClass(8)]
    public class CalculatePositionConfig
    {
      [SerializationMember(1, 16)]
      [SerializationMemberPadding(16, PaddingTypes.AfterMember)]
      public Int16 StartValue { get; set; }

      [SerializationMember(2, 32)]
      public Int32 MaxPosition { get; set; }
    }

    /// <summary>
    /// The two 16-bit members give 32 bits, which matches the 4-byte class size.
    /// </summary>
    [SerializationClass(4)]
    public class CalculateVelocityConfig
    {
      [SerializationMember(0, 16)]
      public TimeUnits Unit { get; set; }

      [SerializationMember(1, 16)]
      public ushort Interval { get; set; }

      /// <summary>
      /// Defaults to an interval of 1 second. Without this, Unit would be 0, which matches no
      /// TimeUnits member.
      /// </summary>
      public CalculateVelocityConfig()
      {
        Unit = TimeUnits.Second;
        Interval = 1;
      }
    }

    [SerializationClass(4)]
    public class CalculateDirectionConfig
    {
      [SerializationMember(0, 16)]
      public Int16 Tolerance { get; set; }

      /// <summary>
      /// A 1-bit width holds Right (0) and Left (1).
      /// </summary>
      [SerializationMember(1, 1)]
      public AllowedDirections Direction { get; set; }

      [SerializationMember(2, 1)]
      public bool InvertDirection { get; set; }

      /// <summary>
      /// A 3-bit width holds 0 to 7, which covers Hour = 4.
      /// </summary>
      [SerializationMember(3, 3)]
      public TimeUnits Unit { get; set; }

      [SerializationMember(4, 2)]
      public Byte ToleranceTimeWeighting { get; set; }

      public CalculateDirectionConfig()
      {
        Unit = TimeUnits.Second;
      }
    }

    [SerializationClass(24)]
    public class CompareVelocityConfig
    {
      [SerializationMember(0, 16)]
      public ushort Tolerance { get; set; }

      [SerializationMember(1, 16)]
      public ushort VelocityAbsolute { get; set; }

      [SerializationMember(2, 8)]
      public Byte VelocityRelative { get; set; }

      [SerializationMember(3, 1)]
      public bool CompareActive { get; set; }

      [SerializationMember(4, 1)]
      public bool CompareDirection { get; set; }

      [SerializationMember(5, 1)]
      public bool VelocityAbsoluteActive { get; set; }

      [SerializationMember(6, 1)]
      public bool VelocityRelativeActive { get; set; }

      [SerializationMember(7, 4)]
      public CompareOutputTypes VelocitySelection { get; set; }

      /// <summary>
      /// Sets VelocitySelection because 0 is not a CompareOutputTypes member.
      /// </summary>
      public CompareVelocityConfig()
      {
        VelocityRelative = 1;
        VelocitySelection = CompareOutputTypes.HigherSpeed;
      }
    }

    [SerializationClass(5)]
    public class MotionInputFb
    {
      [SerializationMember(0, 16)]
      public ushort Numerator { get; set; }

      [SerializationMember(1, 16)]
      public ushort Denominator { get; set; }

      [SerializationMember(2, 8)]
      public VelocityTypes VelocityType { get; set; }

      /// <summary>
      /// A 1/1 ratio and MetersSecond (34) are the starting scaling.
      /// </summary>
      public MotionInputFb()
      {
        Numerator = 1;
        Denominator = 1;
        VelocityType = VelocityTypes.MetersSecond;
      }
    }

    /// <summary>
    /// 32 + 32 + 8 + 4 × 1 is 76 bits, which fits in the declared 10 bytes (80 bits).
    /// </summary>
    [SerializationClass(10)]
    public class Range
    {
      [SerializationMember(0, 32)]
      public Int32 Low { get; set; }

      [SerializationMember(1, 32)]
      public Int32 High { get; set; }

      [SerializationMember(3, 8)]
      public Byte Hysteresis { get; set; }

      [SerializationMember(4, 1)]
      public bool IsEnabled { get; set; }

      [SerializationMember(5, 1)]
      public bool UseReset { get; set; }

      [SerializationMember(6, 1)]
      public bool UseBypass { get; set; }

      [SerializationMember(7, 1)]
      public bool UseMute { get; set; }
    }
  }
}
