/*
 * Represents a Valve Monitor block. Its properties write into a ValveMonitorConfig through
 * AddToUndoManagerAndCompile and enable or disable ports by their constructor index. ValveType
 * decides which control, feedback and output ports apply, and ResetMode decides whether the reset
 * input is used and whether PulseTime can be edited. MinDelay follows the compiler's CPU cycle
 * time with a floor of 50 and sets the lower bound of both delay sliders, while GetTimingErrors
 * checks the delays against a given cycle time.
 */
#region

using MeldaRo.Gui.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.Tools.Safe;

#endregion

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks
{
  /// <summary>
  ///   The View Model Representation for the Valve Monitor e.g. when using a Valve Monitor element in the logic diagram.
  /// </summary>
  public sealed class ValveMonitorViewModel :
    FunctionBlockViewModelBase<ValveMonitorConfig>,
    IConfigurationItemFunctionBlockTimeable
  {
    /// <summary>
    ///   Default Constructor.
    /// </summary>
    public ValveMonitorViewModel()
    {
      // Input indices used below: 0 PortControl1, 1 PortControl2, 2 PortFeedback1, 3
      // PortFeedback2, 4 PortReset.
      AddInput ("PortControl1", true);
      AddInput ("PortControl2");
      AddInput ("PortFeedback1", true, "PortReadBackSignal");
      AddInput ("PortFeedback2", false, "PortReadBackSignal");
      AddInput ("PortReset", true, "PortRisingFallingEdge");
      // Output indices used below: 0 PortOutput1, 1 PortOutput2, 2 PortFeedbackError, 3
      // PortDirectionError.
      AddOutput ("PortOutput1", true);
      AddOutput ("PortOutput2");
      AddOutput ("PortFeedbackError", true, "PortErrorSignal");
      AddOutput ("PortDirectionError", false, "PortErrorSignal");
      OnNumberOfIOsChanged();
      // Re-announces MinDelay whenever the CPU cycle time changes, because both delay sliders take
      // their minimum from it.
      LogicPage.Station.Compiler.AddPropertyChangedHandler ("CpuCycleTime", () => OnPropertyChangedNotDirty ("MinDelay"));
    }

    #region Properties

    /// <summary>
    ///   Is Continuous Valve Monitoring Active?
    /// </summary>
    [DisplayCategory (DisplayCategoryAttribute.Categories.Parameter_ValveMonitor)]
    [DisplayType (DisplayTypes.CheckBox, 2)]
    public bool IsContinuousValveMonitoringActive
    {
      get { return TargetConfig.ContinuousMonitoring; }
      set
      {
        AddToUndoManagerAndCompile (
          "IsContinuousValveMonitoringActive", IsContinuousValveMonitoringActive, value,
          () =>
            {
              TargetConfig.ContinuousMonitoring = value;
              // Only the config value and its notification change here; no port is enabled or
              // disabled by this setting.
              OnPropertyAndProjectCrcChanged ("IsContinuousValveMonitoringActive");
            });
      }
    }

    /// <summary>
    ///   Is the Reset Mode manual?
    /// </summary>
    [UsedImplicitly]
    public bool IsResetModeManual
    {
      // Read-only and derived from ResetMode. The ResetMode setter raises its change so that
      // PulseTime's EnabledBinding updates.
      get { return TargetConfig.ResetMode == FunctionBlock.SetModes.Manual; }
    }

    /// <summary>
    ///   Time of activ output.
    /// </summary>
    [DisplayCategory (DisplayCategoryAttribute.Categories.Parameter_ValveMonitor)]
    [DisplayType (DisplayTypes.Slider, 4, "ms", MinValueBinding = "MinDelay", Ticks = 10, MaxValue = 10000,
      CanBeDeactivated = true)]
    public ushort MaxOffDelay
    {
      get { return TargetConfig.MaxOffDelay; }
      set
      {
        AddToUndoManagerAndCompile (
          "MaxOffDelay", MaxOffDelay, value,
          () =>
            {
              TargetConfig.MaxOffDelay = value;
              OnPropertyAndProjectCrcChanged ("MaxOffDelay");
            });
      }
    }

    /// <summary>
    ///   Time of unactive output
    /// </summary>
    [DisplayCategory (DisplayCategoryAttribute.Categories.Parameter_ValveMonitor)]
    [DisplayType (DisplayTypes.Slider, 6, "ms", MinValueBinding = "MinDelay", Ticks = 10, MaxValue = 10000,
      CanBeDeactivated = true)]
    public ushort MaxOnDelay
    {
      get { return TargetConfig.MaxOnDelay; }
      set
      {
        AddToUndoManagerAndCompile (
          "MaxOnDelay", MaxOnDelay, value,
          () =>
            {
              TargetConfig.MaxOnDelay = value;
              OnPropertyAndProjectCrcChanged ("MaxOnDelay");
            });
      }
    }

    /// <summary>
    /// The minimum possible delay value.
    /// </summary>
    [UsedImplicitly]
    public uint MinDelay
    {
      get
        {
          int cpuTime = LogicPage.Station.Compiler.CpuCycleTime;
          // Rounds up to 50 plus a multiple of 10. 45 gives 50. 51 gives 0/10 + 1 = 1, so 60. 60
          // gives 9/10 + 1 = 1, so 60. 65 gives 14/10 + 1 = 2, so 70.
          return cpuTime <= 50 ? 50u : (uint)(50 + 10*(((cpuTime - 50 - 1) / 10) + 1));
        }
    }

    /// <summary>
    ///   The Pulse time of the output
    /// </summary>
    [DisplayCategory(DisplayCategoryAttribute.Categories.Parameter_ValveMonitor)]
    [DisplayType(DisplayTypes.ComboBoxEnum, 1, "", EnabledBinding = "IsResetModeManual")]
    public FunctionBlock.PulseTimes PulseTime
    {
      get { return TargetConfig.ResetPulseTime; }
      set
      {
        AddToUndoManagerAndCompile(
          "PulseTime", PulseTime, value,
          () =>
          {
            TargetConfig.ResetPulseTime = value;
            OnPropertyAndProjectCrcChanged("PulseTime");
          });
      }
    }

    /// <summary>
    ///   The Reset Mode.
    /// </summary>
    [DisplayCategory (DisplayCategoryAttribute.Categories.Parameter_ValveMonitor)]
    [DisplayType (DisplayTypes.ComboBoxEnum, 0)]
    public ViewmodelSetModes ResetMode
    {
      // Converts by cast in both directions, so ViewmodelSetModes and FunctionBlock.SetModes must
      // share their underlying values.
      get { return (ViewmodelSetModes) TargetConfig.ResetMode; }
      set
      {
        AddToUndoManagerAndCompile (
          "ResetMode", ResetMode, value,
          () =>
            {
              TargetConfig.ResetMode = (FunctionBlock.SetModes) value;
              // The reset input, index 4, is used only in manual mode.
              SetInputEnabled (4, TargetConfig.ResetMode == FunctionBlock.SetModes.Manual);
              OnNumberOfIOsChanged();
              OnPropertyAndProjectCrcChanged ("ResetMode");
              // Announced so that PulseTime, which binds its enabled state to IsResetModeManual,
              // refreshes with the mode.
              OnPropertyAndProjectCrcChanged ("IsResetModeManual");
            });

        // Choosing automatic also resets PulseTime to Ms100 through its own setter. That setter
        // makes its own AddToUndoManagerAndCompile call after the mode change.
        if (value == ViewmodelSetModes.Automatic)
          PulseTime = FunctionBlock.PulseTimes.Ms100;
      }
    }

    /// <summary>
    ///   The Valve Types this View Model represents.
    /// </summary>
    [DisplayCategory (DisplayCategoryAttribute.Categories.Parameter_ValveMonitor)]
    [DisplayType (DisplayTypes.ComboBoxEnum, 3)]
    public ValveMonitorConfig.ValveTypes ValveType
    {
      get { return TargetConfig.ValveType; }
      set
      {
        AddToUndoManagerAndCompile (
          "ValveType", ValveType, value,
          () =>
            {
              TargetConfig.ValveType = value;
              // Single uses no second feedback input and no second output. Only Directed adds the
              // second control input and the direction error output.
              SetInputEnabled (3, value != ValveMonitorConfig.ValveTypes.Single);
              SetInputEnabled (1, value == ValveMonitorConfig.ValveTypes.Directed);
              SetOutputEnabled (1, value != ValveMonitorConfig.ValveTypes.Single);
              SetOutputEnabled (3, value == ValveMonitorConfig.ValveTypes.Directed);
              OnNumberOfIOsChanged();
              OnPropertyAndProjectCrcChanged ("ValveType");
            });
      }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Calculates potential timing errors for this configuration
    /// </summary>
    /// <param name="cpuCycleTime">the current CPU cycle time</param>
    /// <returns>the found timing errors</returns>
    public FunctionBlockErrorTypes GetTimingErrors (int cpuCycleTime)
    {
      bool noError = true;

      // Only delays above 50 are checked, so 0 and exactly 50 are both skipped. noError starts
      // true, and CheckTiming can clear it through the ref parameter.
      if (MaxOffDelay > 50)
        {
          TimingUtil.CheckTiming (MaxOffDelay,cpuCycleTime, ref noError);
        }

      if (MaxOnDelay > 50)
        {
          TimingUtil.CheckTiming (MaxOnDelay,cpuCycleTime, ref noError);
        }

      return TimingUtil.GetError (noError);
    }

    #endregion
  }
}
