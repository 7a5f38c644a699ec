/*
 * Presents a muting function block's settings to the configuration UI and writes them into a
 * target configuration of type TMutingBase. The constructor registers eight inputs and six
 * outputs, sets default times, and subscribes to the compiler's CPU cycle time so that the minimum
 * bounds of two timing fields refresh. Most setters wrap the change in AddToUndoManagerAndCompile
 * and then raise a property-and-CRC change. Some toggles also enable or disable an input or output
 * by its position and recount the IOs. GetTimingErrors checks the two millisecond timings against
 * a given cycle time, and subclasses override or hide properties to expose each variant's own
 * options.
 */
using MeldaRo.Gui.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.Tools.Safe;
using static MeldaRo.ProjectConfiguration.Target.FunctionBlock.MutingBase;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.Muting
{
    /// <summary>
    /// TMutingBase needs a parameterless constructor, and every setting is read from and written to
    /// TargetConfig of that type.
    /// </summary>
    public abstract class MutingBaseViewModel<TMutingBase> : FunctionBlockViewModelBase<TMutingBase>, IConfigurationItemFunctionBlockTimeable, IFunctionBlockMuting where TMutingBase : MutingBase, new()
    {
        protected MutingBaseViewModel()
        {
            // The indices passed to SetInputEnabled later match this adding order counted from
            // zero: 3 and 4 in the sequential subclass, 5 for override, 6 for conveyor and 7 for
            // C1. Reordering or inserting inputs here would point those calls at the wrong port.
            AddInput("PortBWSOSSD", true, "", true);

            // Light array
            AddInput("PortA1", true, "", true);
            AddInput("PortA2", true, "", true);
            // B1 and B2 are added with false, unlike the A pair. The sequential subclass turns
            // them on at positions 3 and 4.
            AddInput("PortB1", false, "", true);
            AddInput("PortB2", false, "", true);

            // Override
            AddInput("PortOverride", true, "PortRisingFallingEdge", true);

            // Conveyor input
            AddInput("PortConveyor", true, "", true);

            // Mode input
            AddInput("PortC1", true, "", true);


            // Outputs
            AddOutput("PortEnable", true, "", true);
            // Outputs use the same zero-based order, so SetOutputEnabled(3u, ...) refers to
            // PortOverrideRequired.
            AddOutput("PortMutingLamp", true, "PortDisplay", true);
            AddOutput("PortMutingStatus", true, "", true);
            AddOutput("PortOverrideRequired", true, "PortDisplay", true);
            AddOutput("PortMutingError", true, "PortErrorSignal", true);
            AddOutput("PortErrorFlag", false, "PortErrorOutput", true);


            // Update unused input/outputs
            OnNumberOfIOsChanged();


            // A cycle time change alters both minimum bounds but no stored setting, so they are
            // notified without marking the project dirty.
            LogicPage.Station.Compiler.AddPropertyChangedHandler("CpuCycleTime", () =>
            {
                OnPropertyChangedNotDirty(nameof(MinDiscrepancyMonitoringTime));
                OnPropertyChangedNotDirty(nameof(MinDropoutTime));
            });

            // Set default values
            MutingOverallTime = 600;
            // These assignments go through the undoable setters. Subclass constructors run
            // afterwards and can replace them, as the sequential variant does.
            DiscrepancyMonitoringTime = 3000;
            DropoutTime = 300;
        }

        #region Properties

        [DisplayCategory]
        [DisplayType(DisplayTypes.Combobox, 9, EnabledBinding = nameof(IsAdditionalMutingTimeEnabled))]
        public AdditionalMutingTimes AdditionalMutingTime
        {
            get { return TargetConfig.AdditionalMutingTime; }
            set
            {
                AddToUndoManagerAndCompile(nameof(AdditionalMutingTime), AdditionalMutingTime, value, () =>
                {
                    TargetConfig.AdditionalMutingTime = value;
                    OnPropertyAndProjectCrcChanged(nameof(AdditionalMutingTime));
                });
            }
        }

        /// <summary>
        /// This setter writes straight to the target, with no undo entry and no display attributes.
        /// Subclasses that expose it override the setter to add both.
        /// </summary>
        public virtual DirectionalDetectionTypes DirectionalDetection
        {
            get { return TargetConfig.DirectionalDetection; }
            set
            {
                TargetConfig.DirectionalDetection = value;
                OnPropertyAndProjectCrcChanged(nameof(DirectionalDetection));
            }
        }

        [DisplayCategory]
        [DisplayType(DisplayTypes.Numeric, 6, "ms", CanBeDeactivated = true, MaxValue = 3000, Ticks = 10, MinValueBinding = nameof(MinDiscrepancyMonitoringTime))]
        public int DiscrepancyMonitoringTime
        {
            get { return TargetConfig.DiscrepancyMonitoringTime; }
            set
            {
                AddToUndoManagerAndCompile(nameof(DiscrepancyMonitoringTime), DiscrepancyMonitoringTime, value, () =>
                {
                    // Stored as a ushort, and the display attribute caps entry at 3000 ms.
                    TargetConfig.DiscrepancyMonitoringTime = (ushort) value;
                    OnPropertyAndProjectCrcChanged(nameof(DiscrepancyMonitoringTime));
                });
            }
        }

        [DisplayCategory]
        [DisplayType(DisplayTypes.Numeric, 8, "ms", CanBeDeactivated = true, MaxValue = 1000, Ticks = 10, MinValueBinding = nameof(MinDropoutTime))]
        public int DropoutTime
        {
            // Stored in a byte as tens of milliseconds and scaled back here. For example, setting
            // 305 stores 30 and reads back as 300.
            get { return TargetConfig.DropoutTime * 10; }
            set
            {
                AddToUndoManagerAndCompile(nameof(DropoutTime), DropoutTime, value, () =>
                {
                    TargetConfig.DropoutTime = (byte)(value / 10);
                    OnPropertyAndProjectCrcChanged(nameof(DropoutTime));
                });
            }
        }

        [UsedImplicitly]
        public bool IsAdditionalMutingTimeEnabled
        {
            get
            {
                // Reading this getter has a side effect. When the stop condition is anything other
                // than LastMutingSensor, it sets AdditionalMutingTime to Ms0 through the undoable
                // setter, so any binding that queries the enabled state also clears the time.
                var isAdditionalMutingTimeEnabled = MutingStopCondition == MutingStopConditionTypes.LastMutingSensor;

                if (!isAdditionalMutingTimeEnabled)
                {
                    AdditionalMutingTime = AdditionalMutingTimes.Ms0;
                }

                return isAdditionalMutingTimeEnabled;
            }
        }

        [UsedImplicitly]
        public uint MinDiscrepancyMonitoringTime
        {
            get
            {
                int cpuCycleTime = LogicPage.Station.Compiler.CpuCycleTime;

                // Rounds the cycle time up to the next multiple of 10 ms, with a floor of 10. For
                // example, 10 gives 10, 11 gives 10 + 10*(0/10+1) = 20, and 25 gives 10 +
                // 10*(14/10+1) = 30.
                return cpuCycleTime <= 10 ? 10u : (uint)(10 + 10 * ((cpuCycleTime - 10 - 1) / 10 + 1));
            }
        }

        [UsedImplicitly]
        public uint MinDropoutTime
        {
            get
            {
                int cpuCycleTime = LogicPage.Station.Compiler.CpuCycleTime;

                // Uses the same formula as MinDiscrepancyMonitoringTime, and both are renotified
                // together by the constructor's CpuCycleTime handler.
                return cpuCycleTime <= 10 ? 10u : (uint)(10 + 10 * ((cpuCycleTime - 10 - 1) / 10 + 1));
            }
        }

        [DisplayCategory]
        [DisplayType(DisplayTypes.Numeric, 4, 5.0, 3600.0, 1.0, "s", CanBeDeactivated = true)]
        public ushort MutingOverallTime
        {
            get { return TargetConfig.MutingOverallTime; }
            set
            {
                AddToUndoManagerAndCompile(nameof(MutingOverallTime), MutingOverallTime, value, () =>
                {
                    TargetConfig.MutingOverallTime = value;
                    OnPropertyAndProjectCrcChanged(nameof(MutingOverallTime));
                });
            }
        }

        public virtual MutingStartConditionTypes MutingStartCondition
        {
            get { return TargetConfig.MutingStartCondition; }
            set
            {
                TargetConfig.MutingStartCondition = value;
                OnPropertyAndProjectCrcChanged(nameof(MutingStartCondition));
            }
        }

        public virtual MutingStopConditionTypes MutingStopCondition
        {
            get { return TargetConfig.MutingStopCondition; }
            set
            {
                TargetConfig.MutingStopCondition = value;
                // Raises the change for IsAdditionalMutingTimeEnabled rather than for this
                // property, so bindings re-read the enabled state along with its reset of
                // AdditionalMutingTime. Subclasses raise this property's own name themselves.
                OnPropertyAndProjectCrcChanged(nameof(IsAdditionalMutingTimeEnabled));
            }
        }

        [DisplayCategory]
        [DisplayType(DisplayTypes.Combobox, 11)]
        public MinimumOverridePulseTimes OverridePulseMinimumTimes
        {
            get { return TargetConfig.OverridePulseMinimumTimes; }
            set
            {
                AddToUndoManagerAndCompile(nameof(OverridePulseMinimumTimes), OverridePulseMinimumTimes, value, () =>
                {
                    TargetConfig.OverridePulseMinimumTimes = value;
                    OnPropertyAndProjectCrcChanged(nameof(OverridePulseMinimumTimes));
                });
            }
        }

        [DisplayCategory(DisplayCategoryAttribute.Categories.Advanced)]
        [DisplayType(DisplayTypes.Checkbox, 12)]
        public bool UseConveyerSignal
        {
            get { return TargetConfig.UseConveyerSignal; }
            set
            {
                AddToUndoManagerAndCompile(nameof(UseConveyerSignal), UseConveyerSignal, value, () =>
                {
                    TargetConfig.UseConveyerSignal = value;
                    // 6 is PortConveyor's position. OnNumberOfIOsChanged follows the enable change
                    // so the IO count is updated.
                    SetInputEnabled(6u, value);
                    OnNumberOfIOsChanged();
                    OnPropertyAndProjectCrcChanged(nameof(UseConveyerSignal));
                });
            }
        }

        [DisplayCategory(DisplayCategoryAttribute.Categories.Advanced)]
        [DisplayType(DisplayTypes.Checkbox, 13)]
        public virtual bool UseInputC1
        {
            get { return TargetConfig.UseInputC1; }
            set
            {
                AddToUndoManagerAndCompile(nameof(UseInputC1), UseInputC1, value, () =>
                {
                    TargetConfig.UseInputC1 = value;
                    // 7 is PortC1's position.
                    SetInputEnabled(7u, value);
                    OnNumberOfIOsChanged();
                    OnPropertyAndProjectCrcChanged(nameof(UseInputC1));
                });
            }
        }

        [DisplayCategory(DisplayCategoryAttribute.Categories.Advanced)]
        [DisplayType(DisplayTypes.Checkbox, 14)]
        public bool UseOverrideInput
        {
            get
            {
                return TargetConfig.UseOverrideInput;
            }

            set
            {
                AddToUndoManagerAndCompile(nameof(UseOverrideInput), UseOverrideInput, value, () =>
                {
                    TargetConfig.UseOverrideInput = value;
                    // The override option drives both PortOverride (input 5) and
                    // PortOverrideRequired (output 3).
                    SetInputEnabled(5u, value);
                    SetOutputEnabled(3u, value);
                    OnNumberOfIOsChanged();
                    OnPropertyAndProjectCrcChanged(nameof(UseOverrideInput));
                });
            }
        }

        #endregion

        public FunctionBlockErrorTypes GetTimingErrors(int cpuCycleTime)
        {
            var isModelSafe = true;

            // A time of zero is not checked. Each nonzero time goes to CheckTiming, which may
            // update isModelSafe through the ref parameter, and GetError turns the final flag into
            // the error type.
            if (DiscrepancyMonitoringTime != 0)
            {
                TimingUtil.CheckTiming((uint)DiscrepancyMonitoringTime, cpuCycleTime, ref isModelSafe);
            }

            if (DropoutTime != 0)
            {
                // This is the scaled millisecond value, not the stored tens.
                TimingUtil.CheckTiming((uint)DropoutTime, cpuCycleTime, ref isModelSafe);
            }

            return TimingUtil.GetError(isModelSafe);
        }

        public override void OnTargetConfigurationUpdated()
        {
            // Re-applies the override output's enabled state from the stored flag, so that output
            // 3 matches UseOverrideInput after the target configuration is updated.
            SetOutputEnabled(3u, UseOverrideInput);
        }
    }
}
