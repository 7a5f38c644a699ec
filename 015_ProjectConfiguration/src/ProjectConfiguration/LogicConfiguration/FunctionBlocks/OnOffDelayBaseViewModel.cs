using MeldaRo.Gui.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.Tools;
using MeldaRo.Tools.Safe;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks
{
    /// <summary>
    /// ViewModel base class for OnDelay and OffDelay
    /// </summary>
    public abstract class OnOffDelayBaseViewModel<TDelayBase> : FunctionBlockViewModelBase<TDelayBase>, IConfigurationItemFunctionBlockTimeable, IFunctionBlockOnOffDelay
        where TDelayBase : OnOffDelayBase, new()
    {
        /// <summary> Derived classes can have different numbers of inputs and outputs </summary>
        protected OnOffDelayBaseViewModel(uint numberOfInputs, uint numberOfOutputs)
        {
            AddInput("PortInput", isEnabled: true);
            AddOutput("PortEnable", isEnabled: true);
            OnNumberOfIOsChanged();

            LogicPage.Station.Compiler.AddPropertyChangedHandler("CpuCycleTime", OnCpuCycleTimeChanged);
        }

        /// <summary> Called when CPU cycle time has changed. </summary>
        void OnCpuCycleTimeChanged()
        {
            OnPropertyChangedNotDirty("MinDelay");
        }

        /// <summary>
        /// Delay
        /// </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.Parameters)]
        [DisplayType(DisplayTypes.Time, 0, "ms", MinValueBinding = "MinDelay", MaxValue = 600000, Ticks = 10, CanBeDeactivated = true)]
        public uint Delay
        {
            get { return TargetConfig.Delay; }
            set
            {
                AddToUndoManagerAndCompile("Delay", Delay, value, delegate
                {
                    TargetConfig.Delay = value;
                    OnPropertyAndProjectCrcChanged("Delay");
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
                int cpuTimeReduced = LogicPage.Station.Compiler.CpuCycleTime - 1; // just to be sure. One ms of CPU time probably wouldn't lead to a difference.
                return (uint)(10L * (cpuTimeReduced / 10L + 1L));
            }
        }

        /// <summary> Returns message resources if the timings don't match the CPU cycle time. Should be inlined. </summary>
        /// <param name="cpuCycleTime">CPU cycle time in Milliseconds</param>
        /// <returns>Message resources if the timings don't match the CPU cycle time</returns>
        public FunctionBlockErrorTypes GetTimingErrors(int cpuCycleTime)
        {
            var timeOk = true;
            // only check when setting is used
            if (Delay > 0)
            {
                TimingUtil.CheckTiming(Delay, cpuCycleTime, ref timeOk);
            }
            return TimingUtil.GetError(timeOk);
        }
    }
}
