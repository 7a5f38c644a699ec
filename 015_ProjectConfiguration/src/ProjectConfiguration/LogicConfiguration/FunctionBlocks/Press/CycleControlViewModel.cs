/*
 * Edits the cycle control settings of a press function block, held in CycleControlConfig through
 * TargetConfig. The constructor adds seven inputs and seven outputs in fixed order, seeds defaults
 * through the property setters so that their pin switching runs, and finishes with
 * OnNumberOfIOsChanged. Several settings decide which pins are enabled: Release2 and
 * StartupMutingTimeMaximum each switch one input, RestartInterlock and StartPosition each switch
 * an input and an output, and HasErrorOutput switches one output. Every setter hands its name,
 * current value, new value and an apply-lambda to the undo manager. Release2, RestartInterlock and
 * StartFirstCycle also call OnTargetConfigurationUpdated after the CRC notification.
 */
using MeldaRo.Gui.Interfaces;
using MeldaRo.ProjectConfiguration.Target;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.ProjectConfiguration.Undo;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.Press
{
    /// <summary>
    /// This function block covers the cycle control features for presses.
    /// </summary>
    public sealed class CycleControlViewModel : FunctionBlockViewModelBase<CycleControlConfig>
    {
        /// <summary>
        /// Input and output indices live in separate lists, so equal numbers do not clash. Inputs
        /// are EN1 0, EN2 1, PSDI 2, Top 3, Up 4, Start 5, ControlOfDrive 6. Outputs are Enable 0,
        /// StartRequired 1, BreakRequired 2, PSDItimeout 3, ProtectiveFieldInterrupted 4,
        /// StartHereNotPossible 5, PortErrorFlag 6.
        /// </summary>
        private const int ControlOfDriveIndex = 6;
        private const int ErrorIndex = 6;
        /// <summary>
        /// Counts outputs: position 1 is StartRequired, the output that RestartInterlock switches.
        /// </summary>
        private const int OutputRestartRequiredIndex = 1;
        private const int Release2Index = 1;
        /// <summary>
        /// Counts inputs: position 5 is Start, the input that RestartInterlock switches alongside
        /// StartRequired.
        /// </summary>
        private const int RestartIndex = 5;
        private const int StartHereNotPossibleIndex = 5;

        public CycleControlViewModel()
        {
            // initialize the inputs
            AddInput("EN1");
            AddInput("EN2");
            AddInput("PSDI");
            AddInput("Top");
            AddInput("Up");
            AddInput("Start", true, "PortRisingFallingEdge");
            AddInput("ControlOfDrive", false);


            // initialize the outputs
            AddOutput("Enable");
            AddOutput("StartRequired", true, "PortDisplay", true);
            AddOutput("BreakRequired", true, "PortDisplay", true);
            AddOutput("PSDItimeout", true, "PortErrorSignal", true);
            AddOutput("ProtectiveFieldInterrupted", true, "PortErrorSignal", true);
            AddOutput("StartHereNotPossible", false, "", true);
            AddOutput("PortErrorFlag", false, "PortErrorOutput", true);

            // The defaults go through the setters. RestartInterlock Always and Release2 EveryStart
            // leave their pins enabled, and the nonzero muting time enables input 4. StartPosition
            // and HasErrorOutput are not set here.
            CycleCount = 1;
            CycleTimeMonitoring = 30;
            StartupMutingTimeMaximum = 30;
            Release2 = CycleControlConfig.Release2Types.EveryStart;
            RestartInterlock = CycleControlConfig.RestartInterlockModes.Always;

            OnNumberOfIOsChanged();
        }

        [DisplayType(DisplayTypes.NumberBox, 0, 1, 8, 1)]
        [DisplayCategory(DisplayCategoryAttribute.Categories.BasicSettings)]
        public int CycleCount
        {
            get { return TargetConfig.CycleCount; }
            set
            {
                this.AddToUndoManagerAndCompile(nameof(CycleCount), CycleCount, value, () =>
                {
                    // The int is narrowed to byte in the default unchecked context, which keeps
                    // only the low 8 bits: 8 is stored as 8, but 257 would be stored as 1.
                    TargetConfig.CycleCount = (byte)value;
                    OnPropertyAndProjectCrcChanged(nameof(CycleCount));
                });
            }
        }

        [DisplayType(DisplayTypes.DurationNumberBox, 3, 0, 500, 1, "s")]
        [DisplayCategory(DisplayCategoryAttribute.Categories.BasicSettings)]
        public ushort CycleTimeMonitoring
        {
            get { return TargetConfig.CycleTimeMonitoring; }
            set
            {
                this.AddToUndoManagerAndCompile(nameof(CycleTimeMonitoring), CycleTimeMonitoring, value, () =>
                {
                    // Stored as given. A new time switches no pin, so only the CRC notification
                    // follows.
                    TargetConfig.CycleTimeMonitoring = value;
                    OnPropertyAndProjectCrcChanged(nameof(CycleTimeMonitoring));
                });
            }
        }

        [DisplayType(DisplayTypes.BoolCheckBox, 1)]
        [DisplayCategory(DisplayCategoryAttribute.Categories.Optional)]
        public bool HasErrorOutput
        {
            get { return TargetConfig.UseFaultPresent; }
            set
            {
                this.AddToUndoManagerAndCompile(nameof(HasErrorOutput), HasErrorOutput, value, () =>
                {
                    // Switches output 6, PortErrorFlag, and the flag itself is stored as
                    // UseFaultPresent.
                    SetOutputEnabled(ErrorIndex, value);
                    TargetConfig.UseFaultPresent = value;
                    OnNumberOfIOsChanged();
                    OnPropertyAndProjectCrcChanged(nameof(HasErrorOutput));
                });
            }
        }

        [DisplayType(DisplayTypes.CustomIntComboBox, 1)]
        [DisplayCategory(DisplayCategoryAttribute.Categories.BasicSettings)]
        public CycleControlConfig.CycleControlModes Mode
        {
            get { return TargetConfig.Mode; }
            set
            {
                this.AddToUndoManagerAndCompile(nameof(Mode), Mode, value, () =>
                {
                    // Switches no pin, so OnNumberOfIOsChanged is skipped and only the CRC
                    // notification is raised.
                    TargetConfig.Mode = value;
                    OnPropertyAndProjectCrcChanged(nameof(Mode));
                });
            }
        }

        [DisplayType(DisplayTypes.CustomIntComboBox, 9)]
        [DisplayCategory(DisplayCategoryAttribute.Categories.BasicSettings)]
        public FunctionBlock.PulseTimes PulseTimeMinimum
        {
            get { return TargetConfig.PulseTimeMinimum; }
            set
            {
                this.AddToUndoManagerAndCompile(nameof(PulseTimeMinimum), PulseTimeMinimum, value, () =>
                {
                    TargetConfig.PulseTimeMinimum = value;
                    OnPropertyAndProjectCrcChanged(nameof(PulseTimeMinimum));
                });
            }
        }

        [DisplayType(DisplayTypes.CustomIntComboBox, 4)]
        [DisplayCategory(DisplayCategoryAttribute.Categories.BasicSettings)]
        public CycleControlConfig.Release2Types Release2
        {
            get { return TargetConfig.Release2; }
            set
            {
                this.AddToUndoManagerAndCompile(nameof(Release2), Release2, value, () =>
                {
                    // Any type except R2None enables the EN2 input at index 1. Here the pin is
                    // switched and OnNumberOfIOsChanged is raised before the config value is
                    // written.
                    SetInputEnabled(Release2Index, value != CycleControlConfig.Release2Types.R2None);
                    OnNumberOfIOsChanged();
                    TargetConfig.Release2 = value;
                    OnPropertyAndProjectCrcChanged(nameof(Release2));
                    // Raised last, after the stored value and the CRC notification have already
                    // been updated.
                    OnTargetConfigurationUpdated();
                });
            }
        }

        [DisplayType(DisplayTypes.CustomIntComboBox, 6)]
        [DisplayCategory(DisplayCategoryAttribute.Categories.BasicSettings)]
        public CycleControlConfig.RestartInterlockModes RestartInterlock
        {
            get { return TargetConfig.RestartInterlock; }
            set
            {
                this.AddToUndoManagerAndCompile(nameof(RestartInterlock), RestartInterlock, value, () =>
                {
                    // Mode None disables both the Start input at index 5 and the StartRequired
                    // output at index 1. Every other mode enables both, so the two pins always
                    // switch together.
                    SetInputEnabled(RestartIndex, value != CycleControlConfig.RestartInterlockModes.None);
                    SetOutputEnabled(OutputRestartRequiredIndex, value != CycleControlConfig.RestartInterlockModes.None);
                    OnNumberOfIOsChanged();
                    TargetConfig.RestartInterlock = value;
                    OnPropertyAndProjectCrcChanged(nameof(RestartInterlock));
                    OnTargetConfigurationUpdated();
                });
            }
        }

        [DisplayType(DisplayTypes.CustomIntComboBox, 7)]
        [DisplayCategory(DisplayCategoryAttribute.Categories.BasicSettings)]
        public FunctionBlock.PulseTimes RestartPulseTimeMinimum
        {
            get { return TargetConfig.RestartPulseTimeMinimum; }
            set
            {
                // Stored separately from PulseTimeMinimum and, like it, switches no pin.
                this.AddToUndoManagerAndCompile(nameof(RestartPulseTimeMinimum), RestartPulseTimeMinimum, value, () =>
                {
                    TargetConfig.RestartPulseTimeMinimum = value;
                    OnPropertyAndProjectCrcChanged(nameof(RestartPulseTimeMinimum));
                });
            }
        }

        [DisplayType(DisplayTypes.CustomIntComboBox, 5)]
        [DisplayCategory(DisplayCategoryAttribute.Categories.BasicSettings)]
        public CycleControlConfig.StartFirstCycleTypes StartFirstCycle
        {
            get { return TargetConfig.StartFirstCycle; }
            set
            {
                // Unlike the other setters, this one calls AddToUndoManager rather than
                // AddToUndoManagerAndCompile, and it switches no pin.
                this.AddToUndoManager(nameof(StartFirstCycle), StartFirstCycle, value,
                    () =>
                    {
                        TargetConfig.StartFirstCycle = value;
                        OnPropertyAndProjectCrcChanged(nameof(StartFirstCycle));
                        OnTargetConfigurationUpdated();
                    });
            }
        }

        [DisplayType(DisplayTypes.CustomIntComboBox, 8)]
        [DisplayCategory(DisplayCategoryAttribute.Categories.BasicSettings)]
        public CycleControlConfig.StartPositionTypes StartPosition
        {
            get { return TargetConfig.StartPosition; }
            set
            {
                this.AddToUndoManagerAndCompile(nameof(StartPosition), StartPosition, value, () =>
                {
                    // Only OnTop enables the ControlOfDrive input (input 6) and the
                    // StartHereNotPossible output (output 5). Any other start position disables
                    // both.
                    SetInputEnabled(ControlOfDriveIndex, value == CycleControlConfig.StartPositionTypes.OnTop);
                    SetOutputEnabled(StartHereNotPossibleIndex, value == CycleControlConfig.StartPositionTypes.OnTop);
                    OnNumberOfIOsChanged();
                    TargetConfig.StartPosition = value;
                    OnPropertyAndProjectCrcChanged(nameof(StartPosition));
                });
            }
        }

        [DisplayType(DisplayTypes.DurationNumberBox, 2, 0, 7200, 1, "s")]
        [DisplayCategory(DisplayCategoryAttribute.Categories.BasicSettings)]
        public ushort StartupMutingTimeMaximum
        {
            get { return TargetConfig.StartupMutingTimeMaximum; }
            set
            {
                this.AddToUndoManagerAndCompile(nameof(StartupMutingTimeMaximum), StartupMutingTimeMaximum, value, () =>
                {
                    // A maximum of zero disables input 4, which is Up in add order. Any other
                    // value enables it, such as the constructor's default of 30.
                    SetInputEnabled(4, value != 0);
                    OnNumberOfIOsChanged();
                    TargetConfig.StartupMutingTimeMaximum = value;
                    OnPropertyAndProjectCrcChanged(nameof(StartupMutingTimeMaximum));
                });
            }
        }
    }
}
