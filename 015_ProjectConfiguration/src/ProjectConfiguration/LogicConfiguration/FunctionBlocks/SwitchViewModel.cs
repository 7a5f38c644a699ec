/*
 * Represents a Switch block whose channel mode decides which inputs, outputs and discrepancy times
 * apply. Each editable property writes into the SwitchConfig through AddToUndoManagerAndCompile
 * and then enables or disables the matching ports by index, so those indices depend on the order
 * of the AddInput and AddOutput calls in the constructor. OnTargetConfigurationUpdated derives the
 * two discrepancy-enabled flags from Channel, and clearing a flag zeroes its times through their
 * own setters. MinDelay follows the compiler's CPU cycle time and sets the lower bound of the
 * sliders, and GetTimingErrors checks the enabled, non-zero times against a given cycle time.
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
  ///   The View Model Representation for the Switch e.g. when using a Switch element in the logic diagram.
  /// </summary>
  public sealed class SwitchViewModel :
    FunctionBlockViewModelBase<SwitchConfig>,
    IConfigurationItemFunctionBlockTimeable
  {
    /// <summary>
    /// Held only in the view model and not in SwitchConfig; OnTargetConfigurationUpdated recomputes
    /// both flags from Channel.
    /// </summary>
    private bool myIsDiscrepancyTime1Enabled;
    private bool myIsDiscrepancyTime2Enabled;

    /// <summary>
    ///   Default Constructor.
    /// </summary>
    public SwitchViewModel()
    {
      // Input indices used below: 0 PortInput, 1 PortInput2, 2 PortInput2A, 3 PortInput2B, 4
      // PortFunctionTest.
      AddInput ("PortInput", true);
      AddInput ("PortInput2");
      AddInput ("PortInput2A");
      AddInput ("PortInput2B");
      AddInput ("PortFunctionTest");
      // Output indices used below: 0 PortEnable, 1 and 2 the two discrepancy pairs, 3
      // PortFunctionTestRequest, 4 PortSyncError, 5 PortFunctionTestError; only PortEnable is
      // passed true.
      AddOutput ("PortEnable", true);
      AddOutput ("PortDiscrepancyTimePair1", false, "PortErrorSignal");
      AddOutput ("PortDiscrepancyTimePair2", false, "PortErrorSignal");
      AddOutput ("PortFunctionTestRequest", false, "PortDisplay");
      AddOutput ("PortSyncError", false, "PortErrorSignal");
      AddOutput ("PortFunctionTestError", false, "PortErrorSignal");

      OnNumberOfIOsChanged();
      // MinDelay is computed from CpuCycleTime, so each cycle time change re-announces MinDelay,
      // which the sliders use as their MinValueBinding.
      LogicPage.Station.Compiler.AddPropertyChangedHandler ("CpuCycleTime", () => OnPropertyChangedNotDirty ("MinDelay"));
    }

    #region Properties

    /// <summary>
    ///   The Channel.
    /// </summary>
    [DisplayCategory (DisplayCategoryAttribute.Categories.Parameter_Switch)]
    [DisplayType (DisplayTypes.ComboBoxEnum, 0, "")]
    public SwitchConfig.ChannelModes Channel
    {
      get { return TargetConfig.ChannelMode; }
      set
      {
        AddToUndoManagerAndCompile (
          "Channel", Channel, value,
          () =>
            {
              TargetConfig.ChannelMode = value;
              // Recomputes the discrepancy flags and the enabling of inputs 1 to 3 for the new
              // mode before the port count change is reported.
              OnTargetConfigurationUpdated();
              OnNumberOfIOsChanged();
              OnPropertyAndProjectCrcChanged ("Channel");
            });

        // This renaming of the first two inputs runs after, and outside, the action given to the
        // undo manager. SingleChannelMode renames only input 0, and any other mode value leaves
        // both names as they are.
        switch (value)
          {
            case SwitchConfig.ChannelModes.SingleChannelMode:
                Inputs[0].ElementType = "PortInput";
              break;

            case SwitchConfig.ChannelModes.DualChannelOnePair:
              Inputs[0].ElementType = "PortInput1";
              Inputs[1].ElementType = "PortInput2";
              break;

            case SwitchConfig.ChannelModes.DualChannelTwoPair:
              Inputs[0].ElementType = "PortInput1A";
              Inputs[1].ElementType = "PortInput1B";
              break;
          }
      }
    }

    /// <summary>
    ///   Discrepancy Time 1.
    /// </summary>
    [DisplayCategory (DisplayCategoryAttribute.Categories.Parameter_Switch)]
    [DisplayType (DisplayTypes.Slider, 3, "ms", MinValueBinding = "MinDelay", MaxValue = 30000, Ticks = 10,
      EnabledBinding = "IsDiscrepancyTime1Enabled", CanBeDeactivated = true)]
    public ushort DiscrepancyTime1
    {
      get { return TargetConfig.DiscrepancyTime1; }
      set
      {
        AddToUndoManagerAndCompile (
          "DiscrepancyTime1", DiscrepancyTime1, value,
          () =>
            {
              TargetConfig.DiscrepancyTime1 = value;
              // Output 1, PortDiscrepancyTimePair1, is enabled only for a non-zero time, so
              // setting 0 turns that port off.
              SetOutputEnabled (1, value > 0);
              OnNumberOfIOsChanged();
              OnPropertyAndProjectCrcChanged ("DiscrepancyTime1");
            });
      }
    }

    /// <summary>
    ///   Discrepancy Time 1&2.
    /// </summary>
    [DisplayCategory (DisplayCategoryAttribute.Categories.Parameter_Switch)]
    [DisplayType (DisplayTypes.Slider, 4, "ms",
      MinValueBinding =
        "MinDelay", MaxValue = 30000, Ticks = 10, EnabledBinding = "IsDiscrepancyTime2Enabled", CanBeDeactivated = true)
    ]
    public ushort DiscrepancyTime1And2
    {
      get { return TargetConfig.DiscrepancyTime1And2; }
      set
      {
        AddToUndoManagerAndCompile (
          "DiscrepancyTime1And2", DiscrepancyTime1And2, value,
          () =>
            {
              TargetConfig.DiscrepancyTime1And2 = value;
              // A non-zero combined time enables output 4, PortSyncError.
              SetOutputEnabled (4, value > 0);
              OnNumberOfIOsChanged();
              OnPropertyAndProjectCrcChanged ("DiscrepancyTime1And2");
            });
      }
    }

    /// <summary>
    ///   Discrepancy Time 2.
    /// </summary>
    [DisplayCategory (DisplayCategoryAttribute.Categories.Parameter_Switch)]
    [DisplayType (DisplayTypes.Slider, 5, "ms", MinValueBinding = "MinDelay", MaxValue = 30000, Ticks = 10,
      EnabledBinding = "IsDiscrepancyTime2Enabled", CanBeDeactivated = true)]
    public ushort DiscrepancyTime2
    {
      get { return TargetConfig.DiscrepancyTime2; }
      set
      {
        AddToUndoManagerAndCompile (
          "DiscrepancyTime2", DiscrepancyTime2, value,
          () =>
            {
              TargetConfig.DiscrepancyTime2 = value;
              // Output 2 is PortDiscrepancyTimePair2, enabled only for a non-zero time.
              SetOutputEnabled (2, value > 0);
              OnNumberOfIOsChanged();
              OnPropertyAndProjectCrcChanged ("DiscrepancyTime2");
            });
      }
    }

    /// <summary>
    ///   The Evaluation Mode.
    /// </summary>
    [DisplayCategory (DisplayCategoryAttribute.Categories.Parameter_Switch)]
    [DisplayType (DisplayTypes.ComboBoxEnum, 1, "", EnabledBinding = "IsDiscrepancyTime1Enabled")]
    public SwitchConfig.EvaluationModes EvaluationMode
    {
      get { return TargetConfig.EvaluationMode; }
      set
      {
        AddToUndoManagerAndCompile (
          "EvaluationMode", EvaluationMode, value,
          () => TargetConfig.EvaluationMode = value);
        // Raised after the undo call rather than inside the action. No port change is reported
        // because this mode adds or removes no ports.
        OnPropertyAndProjectCrcChanged ("EvaluationMode");
      }
    }

    /// <summary>
    ///   Function Test.
    /// </summary>
    [DisplayCategory (DisplayCategoryAttribute.Categories.Parameter_Switch)]
    [DisplayType (DisplayTypes.CheckBox, 2)]
    public bool FunctionTestNeeded
    {
      get { return TargetConfig.FunctionTestInput; }
      set
      {
        AddToUndoManagerAndCompile (
          "FunctionTestNeeded", FunctionTestNeeded, value,
          () =>
            {
              TargetConfig.FunctionTestInput = value;
              // Input 4 (PortFunctionTest) and outputs 3 and 5 (the function test request and
              // error) follow the checkbox together.
              SetInputEnabled (4, value);
              SetOutputEnabled (3, value);
              SetOutputEnabled (5, value);
              OnNumberOfIOsChanged();
            });
      }
    }

    /// <summary>
    /// Is the Discrepancy 1 enabled?
    /// </summary>
    [UsedImplicitly]
    public bool IsDiscrepancyTime1Enabled
    {
      get { return myIsDiscrepancyTime1Enabled;  }
      set
        {
          myIsDiscrepancyTime1Enabled = value;
          // Clearing the flag zeroes DiscrepancyTime1 through its setter, which also disables
          // output 1. Setting the flag to true does not restore an earlier time.
          if (!value)
            {
              DiscrepancyTime1 = 0;
            }
          OnPropertyAndProjectCrcChanged("IsDiscrepancyTime1Enabled");
        }
    }

    /// <summary>
    /// Is the Discrepancy 2 enabled?
    /// </summary>
    [UsedImplicitly]
    public bool IsDiscrepancyTime2Enabled
    {
      get { return myIsDiscrepancyTime2Enabled; }
      set
        {
          myIsDiscrepancyTime2Enabled = value;
          if (!value)
            {
              // Both times tied to the second flag are zeroed, each through its own setter, so
              // outputs 2 and 4 are disabled as well.
              DiscrepancyTime2 = 0;
              DiscrepancyTime1And2 = 0;
            }
          OnPropertyAndProjectCrcChanged ("IsDiscrepancyTime2Enabled");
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
          // Rounds the cycle time up to a multiple of 10. For 25: 24/10 = 2, giving 30. For 30:
          // 29/10 = 2, giving 30 again. For 0: -1/10 = 0 under integer division, giving 10.
          int check = LogicPage.Station.Compiler.CpuCycleTime - 1;
          return (uint) (10*(check/10 + 1));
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
      // Starts as no error, and each CheckTiming call can clear it through the ref parameter.
      // Times of 0, and times whose group is disabled, are skipped.
      bool noError = true;

      if (IsDiscrepancyTime1Enabled
          && DiscrepancyTime1 > 0)
        {
          TimingUtil.CheckTiming (DiscrepancyTime1,cpuCycleTime, ref noError);
        }
      // DiscrepancyTime1And2 is grouped with DiscrepancyTime2 under the second flag, which matches
      // its EnabledBinding.
      if (IsDiscrepancyTime2Enabled)
        {
          if (DiscrepancyTime2 > 0)
            {
              TimingUtil.CheckTiming (DiscrepancyTime2, cpuCycleTime, ref noError);
            }
          if (DiscrepancyTime1And2 > 0)
            {
              TimingUtil.CheckTiming (DiscrepancyTime1And2, cpuCycleTime, ref noError);
            }
        }

      return TimingUtil.GetError (noError);
    }

    /// <summary>
    ///   Getting called if properties are set from outside e.g. if the undo-manager is performing a undo/redo.
    /// </summary>
    public override void OnTargetConfigurationUpdated()
    {
      // Time 1 applies to both dual-channel modes and time 2 only to the two-pair mode. Setting a
      // flag to false here zeroes its times through the flag setters.
      IsDiscrepancyTime1Enabled = (Channel == SwitchConfig.ChannelModes.DualChannelOnePair ||
                               Channel == SwitchConfig.ChannelModes.DualChannelTwoPair);
      IsDiscrepancyTime2Enabled = (Channel == SwitchConfig.ChannelModes.DualChannelTwoPair);

      // Reset Evaluation Mode if only one channel is chosen.
      if (Channel == SwitchConfig.ChannelModes.SingleChannelMode)
        EvaluationMode = SwitchConfig.EvaluationModes.Complementary;

      // Needed so If in another configuration, e.g. One Channel the Input B a inactive constant but in its Target Config
      // is active, you see this correctly in the inputs tab.
      SetInputEnabled (1, IsDiscrepancyTime1Enabled);
      // Inputs 2 and 3 (PortInput2A and PortInput2B) are used only in the two-pair mode.
      SetInputEnabled (2, IsDiscrepancyTime2Enabled);
      SetInputEnabled (3, IsDiscrepancyTime2Enabled);
    }

    #endregion
  }
}
