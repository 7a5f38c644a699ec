/*
 * Configures a selector block with two to eight input channels, one output per channel, an
 * optional error output and a discrepancy time checked against the CPU cycle. Each channel's flag
 * is stored in TargetConfig.ErrorPortEnabled and exposed as Output1 to Output8, each shown only
 * while its IsEnabledN is true. Changing VariableNumberOfInputs first resizes the ports through
 * the port reducer, which can move flags between channels via ChangeConnectedPorts.
 * SetEnabledState then enables the first N inputs and outputs and clears the flags of channels
 * that fell away. All user edits go through AddToUndoManagerAndCompile.
 */
using MeldaRo.Gui.Interfaces;
using MeldaRo.Tools.Safe;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks
{
    public sealed class SelectorViewModel : FunctionBlockViewModelBase<SelectorConfig>, IConfigurationItemFunctionBlockTimeable
    {
        /// <summary>
        /// Property names of Output1 to Output8 by channel index, used to raise the change for a
        /// flag altered by index. Only indices 0 to 7 exist.
        /// </summary>
        private static readonly string[] OutputNamess = { "Output1", "Output2", "Output3", "Output4", "Output5", "Output6", "Output7", "Output8" };
        private readonly EquivalentPortReducer myPortReducer;

        public SelectorViewModel()
        {
            // Every port from index 0 is treated as equivalent. When a connection moves from one
            // channel to another, the reducer calls ChangeConnectedPorts so the channel's flag
            // moves with it.
            myPortReducer = new EquivalentPortReducer(this, changeEquivalentOutput: true, startIndexOfEquivalentPorts: 0, numberOfEquivalentPorts: int.MaxValue, outputStartIndex: 0, callback: ChangeConnectedPorts);
            // Inputs 0 to 7 and outputs 0 to 7 form the channels, with the first two enabled.
            // Output 8 is the error flag, off until HasErrorOutput is set.
            AddInput("PortInput1", true, "", true); 
            AddInput("PortInput2", true, "", true); 
            AddInput("PortInput3", false, "", true);
            AddInput("PortInput4", false, "", true);
            AddInput("PortInput5", false, "", true);
            AddInput("PortInput6", false, "", true);
            AddInput("PortInput7", false, "", true);
            AddInput("PortInput8", false, "", true);
            AddOutput("PortOutput1", true, "", true);
            AddOutput("PortOutput2", true, "", true);
            AddOutput("PortOutput3", false, "", true);
            AddOutput("PortOutput4", false, "", true);
            AddOutput("PortOutput5", false, "", true);
            AddOutput("PortOutput6", false, "", true);
            AddOutput("PortOutput7", false, "", true);
            AddOutput("PortOutput8", false, "", true);
            AddOutput("PortErrorFlag", false, "PortErrorOutput", true);
            OnNumberOfIOsChanged();
        }

        /// <summary>
        /// A value of zero turns off the timing check in GetTimingErrors.
        /// </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.SelectorSettings), DisplayType(DisplayTypes.Numeric, Unit = "ms", MinValue = 0, MaxValue = 10000, Ticks = 10)]
        public ushort DiscrepancyTime
        {
            get { return TargetConfig.DiscrepancyTime; }
            set
            {
                AddToUndoManagerAndCompile("DiscrepancyTime", DiscrepancyTime, value, () =>
                {
                    TargetConfig.DiscrepancyTime = value;
                    OnPropertyAndProjectCrcChanged("DiscrepancyTime");
                });
            }
        }

        [DisplayCategory(DisplayCategoryAttribute.Categories.IO), DisplayType]
        public bool HasErrorOutput
        {
            // Output 8 is the error flag added last in the constructor. SetEnabledState never
            // touches it, so it survives changes of the input count.
            get { return GetIsOutputEnabled(8); }
            set
            {
                AddToUndoManagerAndCompile("HasErrorOutput", HasErrorOutput, value, () =>
                {
                    SetOutputEnabled(8, value);
                    OnNumberOfIOsChanged();
                    OnPropertyAndProjectCrcChanged("HasErrorOutput");
                });
            }
        }

        /// <summary>
        /// The getter derives the state from NumberOfInputs, so the value given to the setter is
        /// not stored. Setting false clears Output1 through the undo manager, and any set raises a
        /// change that also updates the project CRC. IsEnabled1 is the VisibleBinding of Output1,
        /// and IsEnabled2 to IsEnabled8 work the same way for their channels.
        /// </summary>
        [UsedImplicitly]
        public bool IsEnabled1
        {
            get { return NumberOfInputs >= 1; }
            set
            {
                if (!value){ Output1 = false;}
                OnPropertyAndProjectCrcChanged("IsEnabled1");
            }
        }

        [UsedImplicitly]
        public bool IsEnabled2
        {
            get { return NumberOfInputs >= 2; }
            set
            {
                if (!value) { Output2 = false; }
                OnPropertyAndProjectCrcChanged("IsEnabled2");
            }
        }

        [UsedImplicitly]
        public bool IsEnabled3
        {
            get { return NumberOfInputs >= 3; }
            set
            {
                if (!value) { Output3 = false; }
                OnPropertyAndProjectCrcChanged("IsEnabled3");
            }
        }

        [UsedImplicitly]
        public bool IsEnabled4
        {
            get { return NumberOfInputs >= 4; }
            set
            {
                if (!value) { Output4 = false; }
                OnPropertyAndProjectCrcChanged("IsEnabled4");
            }
        }

        [UsedImplicitly]
        public bool IsEnabled5
        {
            get { return NumberOfInputs >= 5; }
            set
            {
                if (!value) { Output5 = false; }
                OnPropertyAndProjectCrcChanged("IsEnabled5");
            }
        }

        [UsedImplicitly]
        public bool IsEnabled6
        {
            get { return NumberOfInputs >= 6; }
            set
            {
                if (!value) { Output6 = false; }
                OnPropertyAndProjectCrcChanged("IsEnabled6");
            }
        }

        [UsedImplicitly]
        public bool IsEnabled7
        {
            get { return NumberOfInputs >= 7; }
            set
            {
                if (!value) { Output7 = false; }
                OnPropertyAndProjectCrcChanged("IsEnabled7");
            }
        }

        [UsedImplicitly]
        public bool IsEnabled8
        {
            get { return NumberOfInputs >= 8; }
            set
            {
                if (!value) { Output8 = false; }
                OnPropertyAndProjectCrcChanged("IsEnabled8");
            }
        }

        [DisplayCategory(DisplayCategoryAttribute.Categories.OutputSignals),DisplayType(VisibleBinding = "IsEnabled1")]
        public bool Output1
        {
            // OutputN always uses element N-1 and notifies through OnOutputChanged with that same
            // index.
            get { return TargetConfig.ErrorPortEnabled[0]; }
            set
            {
                AddToUndoManagerAndCompile("Output1", Output1, value, () =>
                {
                    TargetConfig.ErrorPortEnabled[0] = value;
                    OnOutputChanged(0);
                });
            }
        }


        [DisplayCategory(DisplayCategoryAttribute.Categories.OutputSignals), DisplayType(VisibleBinding = "IsEnabled2")]
        public bool Output2
        {
            get { return TargetConfig.ErrorPortEnabled[1]; }
            set
            {
                AddToUndoManagerAndCompile("Output2", Output2, value, () =>
                {
                    TargetConfig.ErrorPortEnabled[1] = value;
                    OnOutputChanged(1);
                });
            }
        }

        [DisplayCategory(DisplayCategoryAttribute.Categories.OutputSignals), DisplayType(VisibleBinding = "IsEnabled3")]
        public bool Output3
        {
            get { return TargetConfig.ErrorPortEnabled[2]; }
            set
            {
                AddToUndoManagerAndCompile("Output3", Output3, value, () =>
                {
                    TargetConfig.ErrorPortEnabled[2] = value;
                    OnOutputChanged(2);
                });
            }
        }

        [DisplayCategory(DisplayCategoryAttribute.Categories.OutputSignals), DisplayType(VisibleBinding = "IsEnabled4")]
        public bool Output4
        {
            get { return TargetConfig.ErrorPortEnabled[3]; }
            set
            {
                AddToUndoManagerAndCompile("Output4", Output4, value, () =>
                {
                    TargetConfig.ErrorPortEnabled[3] = value;
                    OnOutputChanged(3);
                });
            }
        }

        [DisplayCategory(DisplayCategoryAttribute.Categories.OutputSignals), DisplayType(VisibleBinding = "IsEnabled5")]
        public bool Output5
        {
            get { return TargetConfig.ErrorPortEnabled[4]; }
            set
            {
                AddToUndoManagerAndCompile("Output5", Output5, value, () =>
                {
                    TargetConfig.ErrorPortEnabled[4] = value;
                    OnOutputChanged(4);
                });
            }
        }

        [DisplayCategory(DisplayCategoryAttribute.Categories.OutputSignals), DisplayType(VisibleBinding = "IsEnabled6")]
        public bool Output6
        {
            get { return TargetConfig.ErrorPortEnabled[5]; }
            set
            {
                AddToUndoManagerAndCompile("Output6", Output6, value, () =>
                {
                    TargetConfig.ErrorPortEnabled[5] = value;
                    OnOutputChanged(5);
                });
            }
        }

        [DisplayCategory(DisplayCategoryAttribute.Categories.OutputSignals), DisplayType(VisibleBinding = "IsEnabled7")]
        public bool Output7
        {
            get { return TargetConfig.ErrorPortEnabled[6]; }
            set
            {
                AddToUndoManagerAndCompile("Output7", Output7, value, () =>
                {
                    TargetConfig.ErrorPortEnabled[6] = value;
                    OnOutputChanged(6);
                });
            }
        }

        [DisplayCategory(DisplayCategoryAttribute.Categories.OutputSignals), DisplayType(VisibleBinding = "IsEnabled8")]
        public bool Output8
        {
            get { return TargetConfig.ErrorPortEnabled[7]; }
            set
            {
                AddToUndoManagerAndCompile("Output8", Output8, value, () =>
                {
                    TargetConfig.ErrorPortEnabled[7] = value;
                    OnOutputChanged(7);
                });
            }
        }

        /// <summary>
        /// The count covers all of NumberOfInputs, since every input is a channel; the editor
        /// limits it to 2 to 8.
        /// </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.IO), DisplayType(DisplayTypes.Numeric, ResourceName = "Inputs", MinValue = 2, MaxValue = 8)]
        public int VariableNumberOfInputs
        {
            get { return NumberOfInputs; }
            set
            {
                AddToUndoManagerAndCompile("VariableNumberOfInputs", NumberOfInputs, value, () =>
                {
                    // The reducer reorders connections and flags while the old count is still set.
                    // NumberOfInputs is then updated before SetEnabledState, because the
                    // IsEnabledN getters that method triggers read it.
                    myPortReducer.ChangeNumberOfInputs(value);
                    NumberOfInputs = value;
                    SetEnabledState(value);
                    OnPropertyAndProjectCrcChanged("VariableNumberOfInputs");
                });
            }
        }

        public FunctionBlockErrorTypes GetTimingErrors(int cpuCycleTime)
        {
            bool isAllTimingOk = true;

            // With a zero discrepancy time there is no check and the result stays OK; otherwise
            // CheckTiming may clear isAllTimingOk through the ref argument.
            if (DiscrepancyTime > 0 )
            {
                TimingUtil.CheckTiming(DiscrepancyTime, cpuCycleTime, ref isAllTimingOk);
            }
            return TimingUtil.GetError(isAllTimingOk);
        }

        /// <summary>
        /// The flag is copied straight into the array, outside the undo manager. The index to must
        /// lie in 0 to 7 because OutputNamess holds eight names.
        /// </summary>
        private void ChangeConnectedPorts(int from, int to)
        {
            TargetConfig.ErrorPortEnabled[to] = TargetConfig.ErrorPortEnabled[from];
            OnOutputChanged(to);
        }

        private void OnOutputChanged(int index)
        {
            // Raises the change for the matching OutputN property so its bindings refresh and the
            // project CRC is updated.
            OnPropertyAndProjectCrcChanged(OutputNamess[index]);
        }

        /// <summary>
        /// Takes the channel count. For 3, IsEnabled1 to IsEnabled3 are set true and IsEnabled4 to
        /// IsEnabled8 false, which clears Output4 to Output8; inputs and outputs 0 to 2 are then
        /// enabled and 3 to 7 disabled.
        /// </summary>
        private void SetEnabledState(int output)
        {
            IsEnabled1 = output >= 1;
            IsEnabled2 = output >= 2;
            IsEnabled3 = output >= 3;
            IsEnabled4 = output >= 4;
            IsEnabled5 = output >= 5;
            IsEnabled6 = output >= 6;
            IsEnabled7 = output >= 7;
            IsEnabled8 = output >= 8;
            // The loop stops at index 7, leaving error output 8 as HasErrorOutput set it.
            for (uint i = 0; i < 8; i++)
            {
                SetInputEnabled(i, i < output);
                SetOutputEnabled(i, i < output);
            }
            OnNumberOfIOsChanged();
        }
    }
}
