/*
 * Holds the editable settings of a function block with a control input, four delay inputs and two
 * outputs, writing the four delay times straight into the target configuration. Each delay setter
 * goes through the undo manager and compiler. It enables or disables the matching delay input,
 * stores the value and recomputes the four maximum delays so that all delays together stay within
 * 600000 ms. The minimum delay follows the station compiler's CPU cycle time, and timing
 * validation checks only the delays that are switched on.
 */
using MeldaRo.Gui.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Gateway;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.Tools;
using MeldaRo.Tools.Safe;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks
{
    public class AdjustableOnOffDelayBaseViewModel<TDelayBase> : FunctionBlockViewModelBase<TDelayBase>, IConfigurationItemFunctionBlockTimeable, IFunctionBlockAdjustableOnOffDelay where TDelayBase : AdjustableOnOffDelayBase, new()
    {
        /// <summary>
        /// Upper bound for Delay1, bound to its editor through MaxValueBinding and kept up to date
        /// by CalculateMaxDelays. The next three fields do the same for Delay2 to Delay4.
        /// </summary>
        private uint myMaxDelay1;
        private uint myMaxDelay2;
        private uint myMaxDelay3;
        private uint myMaxDelay4;

        public AdjustableOnOffDelayBaseViewModel()
        {
            // Ports are added in this order, so the control input is input 0 and PortDelay1 to
            // PortDelay4 are inputs 1 to 4, the indexes the Delay setters pass to SetInputEnabled.
            AddInput("PortControlInput", true, "", true);
            AddInput("PortDelay1", false, "", true);
            AddInput("PortDelay2", false, "", true);
            AddInput("PortDelay3", false, "", true);
            AddInput("PortDelay4", false, "", true);
            AddOutput("PortEnable", true, "", true);
            AddOutput("PortTimeChanged", true, "", true);
            // With every delay at 0, CalculateMaxDelays would also give each maximum the full
            // 600000, so these start values match a freshly created block.
            MaxDelay1 = 600000;
            MaxDelay2 = 600000;
            MaxDelay3 = 600000;
            MaxDelay4 = 600000;
            OnNumberOfIOsChanged();
            // MinDelay is computed from the cycle time, so a cycle time change only raises its
            // notification, without marking the project dirty.
            LogicPage.Station.Compiler.AddPropertyChangedHandler("CpuCycleTime", () => OnPropertyChangedNotDirty("MinDelay"));
        }

        [DisplayCategory(DisplayCategoryAttribute.Categories.Parameters)]
        [DisplayType(DisplayTypes.Integer, 0, "ms", MinValueBinding = "MinDelay", Ticks = 10, MaxValueBinding = "MaxDelay1", CanBeDeactivated = true)]
        public uint Delay1
        {
            get { return TargetConfig.Delay[0]; }
            // The new value, the target write, the input enabling and the max recalculation run
            // together inside the action given to AddToUndoManagerAndCompile. The old value Delay1
            // is read before that action runs.
            set
            {
                AddToUndoManagerAndCompile(
                    "Delay1",
                    Delay1,
                    value,
                    () =>
                    {
                        // A delay of 0 counts as deactivated (CanBeDeactivated), so its input is
                        // enabled only while the delay is nonzero.
                        SetInputEnabled(1, value != 0);
                        TargetConfig.Delay[0] = value;
                        // This must follow the store above, because CalculateMaxDelays reads the
                        // new Delay1 back from TargetConfig.
                        CalculateMaxDelays();
                        OnNumberOfIOsChanged();
                        OnPropertyAndProjectCrcChanged("Delay1");
                    });
            }
        }

        [DisplayCategory(DisplayCategoryAttribute.Categories.Parameters)]
        [DisplayType(DisplayTypes.Integer, 1, "ms", MinValueBinding = "MinDelay", Ticks = 10, MaxValueBinding = "MaxDelay2", CanBeDeactivated = true)]
        public uint Delay2
        {
            get { return TargetConfig.Delay[1]; }
            set
            {
                AddToUndoManagerAndCompile(
                    "Delay2",
                    Delay2,
                    value,
                    () =>
                    {
                        // Same sequence as Delay1, using input 2 and array slot 1.
                        SetInputEnabled(2, value != 0);
                        TargetConfig.Delay[1] = value;
                        CalculateMaxDelays();
                        OnNumberOfIOsChanged();
                        OnPropertyAndProjectCrcChanged("Delay2");
                    });
            }
        }

        [DisplayCategory(DisplayCategoryAttribute.Categories.Parameters)]
        [DisplayType(DisplayTypes.Integer, 2, "ms", MinValueBinding = "MinDelay", Ticks = 10, MaxValueBinding = "MaxDelay3", CanBeDeactivated = true)]
        public uint Delay3
        {
            get { return TargetConfig.Delay[2]; }
            set
            {
                AddToUndoManagerAndCompile(
                    "Delay3",
                    Delay3,
                    value,
                    () =>
                    {
                        // Same sequence as Delay1, using input 3 and array slot 2.
                        SetInputEnabled(3, value != 0);
                        TargetConfig.Delay[2] = value;
                        CalculateMaxDelays();
                        OnNumberOfIOsChanged();
                        OnPropertyAndProjectCrcChanged("Delay3");
                    });
            }
        }

        [DisplayCategory(DisplayCategoryAttribute.Categories.Parameters)]
        [DisplayType(DisplayTypes.Integer, 3, "ms", MinValueBinding = "MinDelay", Ticks = 10, MaxValueBinding = "MaxDelay4", CanBeDeactivated = true)]
        public uint Delay4
        {
            get { return TargetConfig.Delay[3]; }
            set
            {
                AddToUndoManagerAndCompile(
                    "Delay4",
                    Delay4,
                    value,
                    () =>
                    {
                        // Same sequence as Delay1, using input 4 and array slot 3.
                        SetInputEnabled(4, value != 0);
                        TargetConfig.Delay[3] = value;
                        CalculateMaxDelays();
                        OnNumberOfIOsChanged();
                        OnPropertyAndProjectCrcChanged("Delay4");
                    });
            }
        }

        [UsedImplicitly]
        public uint MaxDelay1
        {
            get { return myMaxDelay1; }
            set
            {
                // Notifies only on a real change, so calling CalculateMaxDelays with unchanged
                // delays raises no events.
                if (value != myMaxDelay1)
                {
                    myMaxDelay1 = value;
                    OnPropertyAndProjectCrcChanged("MaxDelay1");
                }
            }
        }

        [UsedImplicitly]
        public uint MaxDelay2
        {
            get { return myMaxDelay2; }
            set
            {
                if (value != myMaxDelay2)
                {
                    myMaxDelay2 = value;
                    OnPropertyAndProjectCrcChanged("MaxDelay2");
                }
            }
        }

        [UsedImplicitly]
        public uint MaxDelay3
        {
            get { return myMaxDelay3; }
            set
            {
                if (value != myMaxDelay3)
                {
                    myMaxDelay3 = value;
                    OnPropertyAndProjectCrcChanged("MaxDelay3");
                }
            }
        }

        [UsedImplicitly]
        public uint MaxDelay4
        {
            get { return myMaxDelay4; }
            set
            {
                if (value != myMaxDelay4)
                {
                    myMaxDelay4 = value;
                    OnPropertyAndProjectCrcChanged("MaxDelay4");
                }
            }
        }


        [UsedImplicitly]
        public uint MinDelay
        {
            // Rounds the CPU cycle time up to the next multiple of 10 ms. For example, 25 gives
            // (24 / 10 + 1) * 10 = 30, and 20 stays 20.
            get { return (uint) (10L * ((LogicPage.Station.Compiler.CpuCycleTime - 1) / 10L + 1)); }
        }

        /// <summary>
        /// Combines the timing checks of all four delays into one valid flag, then turns that flag
        /// into the block's error type.
        /// </summary>
        public FunctionBlockErrorTypes GetTimingErrors(int cpuCycleTime)
        {
            bool isValid = true;
            CheckDelay(Delay1, cpuCycleTime, ref isValid);
            CheckDelay(Delay2, cpuCycleTime, ref isValid);
            CheckDelay(Delay3, cpuCycleTime, ref isValid);
            CheckDelay(Delay4, cpuCycleTime, ref isValid);
            return TimingUtil.GetError(isValid);
        }

        private static void CheckDelay(uint delayTime, int cpuCycleTime, ref bool isValid)
        {
            // A zero delay is deactivated and is never checked against the cycle time.
            if (delayTime > 0)
            {
                TimingUtil.CheckTiming(delayTime, cpuCycleTime, ref isValid);
            }
        }

        private void CalculateMaxDelays()
        {
            // diff is the part of the 600000 ms total that is still free. Each maximum is that
            // delay's own value plus the free part. For example, Delay1 = 100000 with the others
            // at 0 gives diff 500000, MaxDelay1 600000 and MaxDelay2 to MaxDelay4 500000 each.
            uint diff = 600000 - Delay1 - Delay2 - Delay3 - Delay4;
            MaxDelay1 = Delay1 + diff;
            MaxDelay2 = Delay2 + diff;
            MaxDelay3 = Delay3 + diff;
            MaxDelay4 = Delay4 + diff;
        }
    }
}
