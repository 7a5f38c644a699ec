/*
 * Configures an overrun function block with a drive-control input, up to four incremental inputs
 * and up to four outputs, and keeps the enabled ports in step with the chosen mode and
 * plausibility setting. OverrunMode and PlausibilityActive write into TargetConfig through the
 * undo manager. Both then call PlausibilityOverrunModeChanged, which works out which error outputs
 * exist from the two settings together. MinDelay follows the station's CPU cycle time and is the
 * editor's lower limit for ToleranceTime. GetTimingErrors checks ToleranceTime against a given
 * cycle time.
 */
using MeldaRo.Gui.Interfaces;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.Tools.Safe;
using OverrunConfig = MeldaRo.ProjectConfiguration.Target.FunctionBlock.OverrunConfig;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks
{
    public sealed class OverrunViewModel : FunctionBlockViewModelBase<OverrunConfig>, IConfigurationItemFunctionBlockTimeable
    {

        /// <summary>
        /// Input indices are 0 for drive control and 1 to 4 for the incremental inputs. Output
        /// indices are 0 for ramp-down end, 1 and 2 for the two plausibility errors and 3 for the
        /// accumulated error flag. The mode and plausibility code below addresses the ports by
        /// these indices.
        /// </summary>
        public OverrunViewModel()
        {
            AddInput("PortDriveControl", true, "", true);
            AddInput("PortIncremental1", true, "", true);
            AddInput("PortIncremental2", false, "", true);
            AddInput("PortIncremental3", false, "", true);
            AddInput("PortIncremental4", false, "", true);
            AddOutput("PortRampDownEnd", true, "", true);
            AddOutput("PortPlausibilityError12", false, "", true);
            AddOutput("PortPlausibilityError34", false, "", true);
            AddOutput("AccumulatedErrorFlag", false, "", true);
            OnNumberOfIOsChanged();
            // MinDelay is computed from CpuCycleTime, so the lower limit for ToleranceTime is
            // refreshed whenever the cycle time changes, without marking the project dirty.
            LogicPage.Station.Compiler.AddPropertyChangedHandler("CpuCycleTime", () => OnPropertyChangedNotDirty("MinDelay"));
        }
        
        /// <summary>
        /// False only in OneChannel mode; it enables the PlausibilityActive editor through its
        /// EnabledBinding.
        /// </summary>
        public bool IsPlausibilityPossible
        {
            get { return OverrunMode != OverrunConfig.OverrunModes.OneChannel; }
        }

        [UsedImplicitly]
        public uint MinDelay
        {
            get
            {
                // Cycle times up to 100 give 100; above that, the excess over 100 is rounded up to
                // a multiple of 10 and added to 100. For 105: (105-100-1)/10+1 = 1, giving 110;
                // 110 also gives 110; 111 gives 10/10+1 = 2, giving 120.
                int cpuCycleTime = LogicPage.Station.Compiler.CpuCycleTime;

                return cpuCycleTime <= 100 ? 100 : (uint)(100 + 10 * ((cpuCycleTime - 100 - 1) / 10 + 1));
            }
        }

        [DisplayCategory(DisplayCategoryAttribute.Categories.OverrunSettings), DisplayType(DisplayTypes.EnumItem)]
        public OverrunConfig.OverrunModes OverrunMode
        {
            get { return TargetConfig.Mode; }
            set
            {
                AddToUndoManagerAndCompile("OverrunMode", OverrunMode, value, () =>
                {
                    // Returns early when the mode is unchanged, so ports and outputs are not
                    // recomputed.
                    if (TargetConfig.Mode == value)
                    {
                        return;
                    }
                    // The mode is stored first because PlausibilityOverrunModeChanged reads
                    // TargetConfig.Mode. Incremental input 2 exists in every mode but OneChannel,
                    // and inputs 3 and 4 only in DualChannelTwice.
                    TargetConfig.Mode = value;
                    SetInputEnabled(2, value != OverrunConfig.OverrunModes.OneChannel);
                    SetInputEnabled(3, value == OverrunConfig.OverrunModes.DualChannelTwice);
                    SetInputEnabled(4, value == OverrunConfig.OverrunModes.DualChannelTwice);
                    PlausibilityOverrunModeChanged();
                    // Plausibility is forced off in OneChannel mode, matching
                    // IsPlausibilityPossible. This setter goes through the undo manager and
                    // recomputes the error outputs once more.
                    if (value == OverrunConfig.OverrunModes.OneChannel)
                    {
                        PlausibilityActive = false;
                    }
                    OnPropertyAndProjectCrcChanged("OverrunMode");
                    OnPropertyChangedNotDirty("IsPlausibilityPossible");
                });
            }
        }

        [DisplayCategory(DisplayCategoryAttribute.Categories.OverrunSettings), DisplayType(EnabledBinding = "IsPlausibilityPossible")]
        public bool PlausibilityActive
        {
            get { return TargetConfig.Plausibility == OverrunConfig.PlausibilityTypes.Active; }
            set
            {
                AddToUndoManagerAndCompile("PlausibilityActive", PlausibilityActive, value, () =>
                {
                    // Maps the bool onto the two PlausibilityTypes values stored in the target
                    // config.
                    TargetConfig.Plausibility = value ? OverrunConfig.PlausibilityTypes.Active : OverrunConfig.PlausibilityTypes.Inactive;
                    PlausibilityOverrunModeChanged();
                    OnPropertyAndProjectCrcChanged("PlausibilityActive");
                });
            }
        }

        /// <summary>
        /// The editor limits the value to MinDelay through 10000 ms in steps of 10. The setter
        /// itself stores any ushort without clamping.
        /// </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.OverrunSettings), DisplayType(DisplayTypes.Numeric,Unit="ms",MaxValue=10000,Ticks=10,MinValueBinding="MinDelay")]
        public ushort ToleranceTime
        {
            get { return TargetConfig.Mintime; }
            set
            {
                AddToUndoManagerAndCompile("ToleranceTime", ToleranceTime, value, () =>
                {
                    TargetConfig.Mintime = value;
                    OnPropertyAndProjectCrcChanged("ToleranceTime");
                });
            }
        }

        public FunctionBlockErrorTypes GetTimingErrors(int cpuCycleTime)
        {
            // Only the tolerance time is checked; GetError turns CheckTiming's result into a
            // function block error.
            return TimingUtil.GetError(TimingUtil.CheckTiming((uint) ToleranceTime, cpuCycleTime));
        }

        /// <summary>
        /// Error output 1 needs plausibility and any mode but OneChannel; outputs 2 and 3 need
        /// plausibility and DualChannelTwice. With plausibility off, all three are disabled
        /// whatever the mode.
        /// </summary>
        private void PlausibilityOverrunModeChanged()
        {
            SetOutputEnabled(1, PlausibilityActive && TargetConfig.Mode != OverrunConfig.OverrunModes.OneChannel);
            SetOutputEnabled(2, PlausibilityActive && TargetConfig.Mode == OverrunConfig.OverrunModes.DualChannelTwice);
            SetOutputEnabled(3, PlausibilityActive && TargetConfig.Mode == OverrunConfig.OverrunModes.DualChannelTwice);
            OnNumberOfIOsChanged();
        }
    }
}
