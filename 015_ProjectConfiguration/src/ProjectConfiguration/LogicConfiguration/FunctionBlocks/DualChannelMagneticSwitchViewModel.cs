using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.Gui.Interfaces;
using MeldaRo.Tools.Safe;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks
{
    /// <summary>
    /// ViewModel for DualChannelMagneticSwitch
    /// </summary>
    public sealed class DualChannelMagneticSwitchViewModel : DualChannelBaseViewModel<DualChannelMagneticSwitchConfig>, IConfigurationItemFunctionBlockTimeable, IFunctionBlockDualChannel
    {
        /// <summary>
        /// Ctor
        /// </summary>
        public DualChannelMagneticSwitchViewModel()
        {
            // Output 1 must be enabled before OnNumberOfIOsChanged so the recalculated I/O count
            // includes it.
            SetOutputEnabled(1, true);
            OnNumberOfIOsChanged();

            // MinDelay is the lower bound for the DiscrepancyTime editor, so it has to follow
            // cycle-time changes.
            this.LogicPage.Station.Compiler.AddPropertyChangedHandler("CpuCycleTime", OnCpuCycleTimeChanged);
        }

        /// <summary> Called when CPU cycle time has changed. </summary>
        void OnCpuCycleTimeChanged()
        {
            // MinDelay is derived rather than stored, so only the binding is refreshed.
            OnPropertyChangedNotDirty("MinDelay");
        }

        /// <summary>
        /// DiscrepancyTime
        /// </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.Parameters)]
        [DisplayType(DisplayTypes.Time, 0, "ms", MinValueBinding = "MinDelay", MaxValue = 3000, Ticks = 10)]
        public ushort DiscrepancyTime
        {
            get { return TargetConfig.DiscrepancyTime; }
            set
            {
                // The current value is passed along with the new one so the change can be undone.
                AddToUndoManagerAndCompile("DiscrepancyTime", DiscrepancyTime, value, delegate
                {
                    TargetConfig.DiscrepancyTime = value;
                    OnPropertyAndProjectCrcChanged("DiscrepancyTime");
                });
            }
        }

        /// <summary>
        /// EvaluationMode
        /// </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.Parameters)]
        [DisplayType(DisplayTypes.Enum, 1)]
        public DualChannelBase.DualChannelSubModes EvaluationMode
        {
            get { return TargetConfig.EvaluationMode; }
            set
            {
                AddToUndoManagerAndCompile("EvaluationMode", EvaluationMode, value, delegate
                {
                    TargetConfig.EvaluationMode = value;
                    OnPropertyAndProjectCrcChanged("EvaluationMode");
                });
            }
        }

        // ### END Properties ###

        /// <summary>
        /// The minimum possible on and off delay, depending on CPU cycle time.
        /// Must be between 0 and the CpuCycleTime.
        /// </summary>
        [UsedImplicitly]
        public uint MinDelay
        {
            get
            {
                int cpuTimeReduced = this.LogicPage.Station.Compiler.CpuCycleTime - 1; // just to be sure. One ms of CPU time probably wouldn't lead to a difference.
                // Rounds the cycle time up to a multiple of 10 ms, e.g. 20 gives 20 and 25 gives
                // 30. A cycle time of 0 gives 10, because -1 / 10 truncates to 0.
                return (uint)(10 * (cpuTimeReduced / 10 + 1));
            }
        }

        /// <summary> Returns message resources if the timings don't match the CPU cycle time. Should be inlined. </summary>
        /// <param name="cpuCycleTime">CPU cycle time in Milliseconds</param>
        /// <returns>Message resources if the timings don't match the CPU cycle time</returns>
        public FunctionBlockErrorTypes GetTimingErrors(int cpuCycleTime)
        {
            // DiscrepancyTime is the only timing of this block checked against the cycle time.
            return TimingUtil.GetError(TimingUtil.CheckTiming(DiscrepancyTime, cpuCycleTime));
        }
    }
}
