/*
 * Configures a log block with up to eight input/output port pairs, where slot i of
 * TargetConfig.LogMessages holds the message chosen for pair i. VariableNumberOfInputs hands the
 * new count to an EquivalentPortReducer and then enables the first N pairs. It also raises changes
 * for IsEnabled2 to IsEnabled8, which decide which Message editors are visible. The reducer
 * receives ChangeConnectedPorts as its callback, which moves a stored message from one slot to
 * another. CustomErrors adds a missing-message flag when a checked slot names a message the
 * current project does not list.
 */
using System.Linq;
using MeldaRo.Gui.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.Tools;
using MeldaRo.Tools.Safe;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks
{
    /// <summary>
    /// ViewModel for LogGenerator
    /// </summary>
    public sealed class LogGeneratorViewModel : FunctionBlockViewModelBase<LogGeneratorConfig>
    {
        /// <summary> Reduces the ports after a change of the variable number of inputs. </summary>
        private readonly EquivalentPortReducer myPortReducer;

        /// <summary>
        /// Ctor.
        /// </summary>
        public LogGeneratorViewModel()
        {
            // Built before any port is added, with ChangeConnectedPorts as the callback that takes
            // a source and a target slot index.
            myPortReducer = new EquivalentPortReducer(this, true, 0, int.MaxValue, 0, ChangeConnectedPorts);

            // Ports are added in index order 0 to 7, so input i, output i and LogMessages[i] line
            // up. Only pair 0 starts enabled, matching the minimum of 1 on VariableNumberOfInputs.
            AddInput("PortInput1", isEnabled: true);
            AddInput("PortInput2");
            AddInput("PortInput3");
            AddInput("PortInput4");
            AddInput("PortInput5");
            AddInput("PortInput6");
            AddInput("PortInput7");
            AddInput("PortInput8");
            AddOutput("PortOutput1", isEnabled: true);
            AddOutput("PortOutput2");
            AddOutput("PortOutput3");
            AddOutput("PortOutput4");
            AddOutput("PortOutput5");
            AddOutput("PortOutput6");
            AddOutput("PortOutput7");
            AddOutput("PortOutput8");
            OnNumberOfIOsChanged();
        }

        /// <summary>Check wether all selected messages exist </summary>
        public override FunctionBlockErrorTypes CustomErrors
        {
            get
            {
                // Starts from the base flags and ORs this block's own check into them.
                var errors = base.CustomErrors;
                // Only the first NumberOfOutputs slots are checked, so messages left in disabled
                // slots never raise an error.
                for (int i = 0; i < NumberOfOutputs; i++)
                {
                    var index = i; // this is important. you can't use a loop variable in the anonymous method
                    // Stored values are zero-based while AvailableLogMessages numbers are
                    // one-based. For example, a stored 4 matches the message whose Number is 5. No
                    // match means the slot points at nothing the project offers.
                    if (Project.CurrentProject.AvailableLogMessages.FirstOrDefault(a => a.Number - 1 == TargetConfig.LogMessages[index]) == null)
                    {
                        // ORing makes one bad slot enough, and several bad slots still produce the
                        // same single flag.
                        errors |= FunctionBlockErrorTypes.LogMessageIsEmpty;
                    }
                }
                return errors;
            }
        }

        #region IsEnabled

        /// <summary>Is true if the corresponding input is enabled </summary>
        [UsedImplicitly]
        public bool IsEnabled2
        {
            get
            {
                // True once at least two inputs exist. With 3 inputs, IsEnabled2 and IsEnabled3
                // are true and IsEnabled4 to IsEnabled8 are false. Each flag is the VisibleBinding
                // of the Message property with the same number.
                return NumberOfInputs > 1;
            }
        }

        /// <summary>Is true if the corresponding input is enabled </summary>
        [UsedImplicitly]
        public bool IsEnabled3
        {
            get
            {
                return NumberOfInputs > 2;
            }
        }

        /// <summary>Is true if the corresponding input is enabled </summary>
        [UsedImplicitly]
        public bool IsEnabled4
        {
            get
            {
                return NumberOfInputs > 3;
            }
        }

        /// <summary>Is true if the corresponding input is enabled </summary>
        [UsedImplicitly]
        public bool IsEnabled5
        {
            get
            {
                return NumberOfInputs > 4;
            }
        }

        /// <summary>Is true if the corresponding input is enabled </summary>
        [UsedImplicitly]
        public bool IsEnabled6
        {
            get
            {
                return NumberOfInputs > 5;
            }
        }

        /// <summary>Is true if the corresponding input is enabled </summary>
        [UsedImplicitly]
        public bool IsEnabled7
        {
            get
            {
                return NumberOfInputs > 6;
            }
        }

        /// <summary>Is true if the corresponding input is enabled </summary>
        [UsedImplicitly]
        public bool IsEnabled8
        {
            get
            {
                // Only true at the maximum of 8 inputs.
                return NumberOfInputs > 7;
            }
        }

        #endregion

        #region Properties
        /// <summary>Message 1 </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.Parameters)]
        [DisplayType(DisplayTypes.LogMessage, 1)]
        public byte Message1
        {
            // Slot 0 has no VisibleBinding, so its editor is always shown, since at least one
            // input stays enabled.
            get { return TargetConfig.LogMessages[0]; }
            set
            {
                // The property name, the current value, the new value and a delegate that performs
                // the write are passed on. The delegate stores the byte and raises the change
                // through OnMessageChanged with the same slot index.
                AddToUndoManagerAndCompile("Message1", Message1, value, delegate
                {
                    TargetConfig.LogMessages[0] = value;
                    OnMessageChanged(0);
                });
            }
        }

        /// <summary>Message 2 </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.Parameters)]
        [DisplayType(DisplayTypes.LogMessage, 2, VisibleBinding = "IsEnabled2")]
        public byte Message2
        {
            // Each MessageN property reads and writes slot N-1 and notifies through index N-1,
            // which MessageChanged maps back to the name "MessageN".
            get { return TargetConfig.LogMessages[1]; }
            set
            {
                AddToUndoManagerAndCompile("Message2", Message2, value, delegate
                {
                    TargetConfig.LogMessages[1] = value;
                    OnMessageChanged(1);
                });
            }
        }

        /// <summary>Message 3 </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.Parameters)]
        [DisplayType(DisplayTypes.LogMessage, 3, VisibleBinding = "IsEnabled3")]
        public byte Message3
        {
            get { return TargetConfig.LogMessages[2]; }
            set
            {
                AddToUndoManagerAndCompile("Message3", Message3, value, delegate
                {
                    TargetConfig.LogMessages[2] = value;
                    OnMessageChanged(2);
                });
            }
        }

        /// <summary>Message 4 </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.Parameters)]
        [DisplayType(DisplayTypes.LogMessage, 4, VisibleBinding = "IsEnabled4")]
        public byte Message4
        {
            get { return TargetConfig.LogMessages[3]; }
            set
            {
                AddToUndoManagerAndCompile("Message4", Message4, value, delegate
                {
                    TargetConfig.LogMessages[3] = value;
                    OnMessageChanged(3);
                });
            }
        }

        /// <summary>Message 5 </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.Parameters)]
        [DisplayType(DisplayTypes.LogMessage, 5, VisibleBinding = "IsEnabled5")]
        public byte Message5
        {
            get { return TargetConfig.LogMessages[4]; }
            set
            {
                AddToUndoManagerAndCompile("Message5", Message5, value, delegate
                {
                    TargetConfig.LogMessages[4] = value;
                    OnMessageChanged(4);
                });
            }
        }

        /// <summary>Message 6 </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.Parameters)]
        [DisplayType(DisplayTypes.LogMessage, 6, VisibleBinding = "IsEnabled6")]
        public byte Message6
        {
            get { return TargetConfig.LogMessages[5]; }
            set
            {
                AddToUndoManagerAndCompile("Message6", Message6, value, delegate
                {
                    TargetConfig.LogMessages[5] = value;
                    OnMessageChanged(5);
                });
            }
        }

        /// <summary>Message 7 </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.Parameters)]
        [DisplayType(DisplayTypes.LogMessage, 7, VisibleBinding = "IsEnabled7")]
        public byte Message7
        {
            get { return TargetConfig.LogMessages[6]; }
            set
            {
                AddToUndoManagerAndCompile("Message7", Message7, value, delegate
                {
                    TargetConfig.LogMessages[6] = value;
                    OnMessageChanged(6);
                });
            }
        }

        /// <summary>Message 8 </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.Parameters)]
        [DisplayType(DisplayTypes.LogMessage, 8, VisibleBinding = "IsEnabled8")]
        public byte Message8
        {
            // The last slot, index 7, is the upper bound of both the enable loop and
            // MessageChanged.
            get { return TargetConfig.LogMessages[7]; }
            set
            {
                AddToUndoManagerAndCompile("Message8", Message8, value, delegate
                {
                    TargetConfig.LogMessages[7] = value;
                    OnMessageChanged(7);
                });
            }
        }

        /// <summary> A command in the DisplayType to open the current LogMessageEditor </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.Parameters)]
        [DisplayType(DisplayTypes.Command, 0, CommandName = "OpenEditor", CommandPath = "OpenLogMessageEditor", HitTest = true)]
        public System.Windows.Input.ICommand OpenLogMessageEditor
        {
            get
            {
                // Read from the current project on each access, so every log block exposes that
                // project's command.
                return Project.CurrentProject.OpenLogMessageEditor;
            }
        }

        /// <summary>
        /// Changes the FunctionBlock to only have a specific number of inputs. The number of visible inputs and outputs is bound to this.
        /// </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.TreeView)]
        [DisplayType(DisplayTypes.IntegerUpDown, 0, 1, 8, 1, "", "Inputs")]
        public int VariableNumberOfInputs
        {
            // No separate count is stored; the displayed value is the base class's NumberOfInputs.
            get { return NumberOfInputs; }
            set
            {
                AddToUndoManagerAndCompile("VariableNumberOfInputs", VariableNumberOfInputs, value, delegate
                {
                    // Runs before the enable loop, so the reducer works against the port layout
                    // that existed before this change.
                    myPortReducer.ChangeNumberOfInputs(value);
                    // All eight slots are visited, and both the input and output of pair i are on
                    // exactly when i < value. For example, value 3 enables pairs 0 to 2 and
                    // disables 3 to 7. Because i is uint and value is int, the comparison happens
                    // in long, so a negative value disables every pair.
                    for (uint i = 0; i < 8; i++)
                    {
                        SetInputEnabled(i, i < value);
                        SetOutputEnabled(i, i < value);
                    }
                    // Written after the loop so that it stores the updated output count, for
                    // example 3 after setting 3 inputs.
                    TargetConfig.OutMaskForSerialization = (uint)NumberOfOutputs;
                    OnNumberOfIOsChanged();
                    OnPropertyAndProjectCrcChanged("VariableNumberOfInputs");
                    // Every IsEnabled flag is raised because any of them may have flipped. Raising
                    // them keeps the visibility of the Message editors in step with the new count.
                    OnPropertyAndProjectCrcChanged("IsEnabled2");
                    OnPropertyAndProjectCrcChanged("IsEnabled3");
                    OnPropertyAndProjectCrcChanged("IsEnabled4");
                    OnPropertyAndProjectCrcChanged("IsEnabled5");
                    OnPropertyAndProjectCrcChanged("IsEnabled6");
                    OnPropertyAndProjectCrcChanged("IsEnabled7");
                    OnPropertyAndProjectCrcChanged("IsEnabled8");
                });
            }
        }

        /// <summary>
        /// Called by the port reducer with zero-based slot indexes.
        /// </summary>
        private void ChangeConnectedPorts(int from, int to)
        {
            // The copy has to happen before the source is overwritten. For example, with from=5
            // and to=2, slot 2 takes the old slot 5 value and slot 5 then becomes 64.
            TargetConfig.LogMessages[to] = TargetConfig.LogMessages[from];
            TargetConfig.LogMessages[from] = 64;
            // Both slots changed, so both Message properties are raised.
            OnMessageChanged(from);
            OnMessageChanged(to);
        }

        /// <summary> Wrapper to access the private methods AddToUndoManagerAndCompile with index </summary>
        /// <param name="index">Index of changed message.</param>
        private void OnMessageChanged(int index)
        {
            // The zero-based index selects the property name, so index 0 raises "Message1". An
            // index outside 0 to 7 throws IndexOutOfRangeException.
            OnPropertyAndProjectCrcChanged(MessageChanged[index]);
        }

        /// <summary> Value changed order </summary>
        private static readonly string[] MessageChanged = { "Message1", "Message2", "Message3", "Message4", "Message5", "Message6", "Message7", "Message8" };
        #endregion
    }
}
