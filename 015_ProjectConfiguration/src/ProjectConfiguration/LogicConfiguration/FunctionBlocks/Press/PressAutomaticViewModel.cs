/*
 * Edits the settings of a press function block kept in PressAutomaticConfig through TargetConfig.
 * The constructor adds seven inputs and two outputs, turns on three of the four boolean options
 * through their setters, and ends with OnNumberOfIOsChanged. Each boolean option switches pins by
 * index: UseStopRequest, UseRelease2 and UseInputStartup switch one input each, and
 * UseRestartInterlockAfterStop switches an input and an output. Every setter passes its name,
 * current value, new value and an apply-lambda to AddToUndoManagerAndCompile. The lambda switches
 * pins, calls OnNumberOfIOsChanged, writes the config, then calls OnPropertyAndProjectCrcChanged.
 */
using MeldaRo.Gui.Interfaces;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.ProjectConfiguration.Undo;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.Press
{
    public sealed class PressAutomaticViewModel : FunctionBlockViewModelBase<PressAutomaticConfig>
    {
        /// <summary>
        /// Input positions follow add order: OnStart 0, OffStop 1, EN1 2, EN2 3, Top 4, Up 5,
        /// Restart 6. RestartRequiredIndex counts outputs, where Enable is 0 and RestartRequired is
        /// 1.
        /// </summary>
        private const int OffStopIndex = 1;
        private const int Release2Index = 3;
        private const int RestartIndex = 6;
        private const int RestartRequiredIndex = 1;
        private const int UseInputStartupIndex = 5;

        public PressAutomaticViewModel()
        {
            AddInput("OnStart");
            AddInput("OffStop");
            AddInput("EN1");
            AddInput("EN2");
            AddInput("Top");
            AddInput("Up");
            AddInput("Restart", false, "PortRisingFallingEdge");

            AddOutput("Enable");
            AddOutput("RestartRequired", false, "PortDisplay", true);

            // UseRestartInterlockAfterStop is not assigned here. Its setter, the one that switches
            // the Restart input and the RestartRequired output, therefore does not run during
            // construction.
            UseRelease2 = true;
            UseInputStartup = true;
            UseStopRequest = true;

            OnNumberOfIOsChanged();
        }

        [DisplayType(DisplayTypes.CustomIntComboBox, 4)]
        [DisplayCategory(DisplayCategoryAttribute.Categories.BasicSettings)]
        public FunctionBlock.PulseTimes RestartPulseTimeMinimum
        {
            get { return TargetConfig.RestartPulseTimeMinimum; }
            set
            {
                this.AddToUndoManagerAndCompile(nameof(RestartPulseTimeMinimum), RestartPulseTimeMinimum, value, () =>
                {
                    // Switches no pin, so only the stored value and the CRC notification change.
                    TargetConfig.RestartPulseTimeMinimum = value;
                    OnPropertyAndProjectCrcChanged(nameof(RestartPulseTimeMinimum));
                });
            }
        }

        [DisplayType(DisplayTypes.BoolCheckBox, 2)]
        [DisplayCategory(DisplayCategoryAttribute.Categories.BasicSettings)]
        public bool UseInputStartup
        {
            get { return TargetConfig.UseInputStartup; }
            set
            {
                this.AddToUndoManagerAndCompile(nameof(UseInputStartup), UseInputStartup, value, () =>
                {
                    // Switches input 5, which is Up in add order, to follow the flag.
                    SetInputEnabled(UseInputStartupIndex, value);
                    OnNumberOfIOsChanged();
                    TargetConfig.UseInputStartup = value;
                    OnPropertyAndProjectCrcChanged(nameof(UseInputStartup));
                });
            }
        }

        [DisplayType(DisplayTypes.BoolCheckBox, 3)]
        [DisplayCategory(DisplayCategoryAttribute.Categories.BasicSettings)]
        public bool UseRelease2
        {
            get { return TargetConfig.UseRelease2; }
            set
            {
                this.AddToUndoManagerAndCompile(nameof(UseRelease2), UseRelease2, value, () =>
                {
                    // Switches input 3, EN2, to follow the flag.
                    SetInputEnabled(Release2Index, value);
                    OnNumberOfIOsChanged();
                    TargetConfig.UseRelease2 = value;
                    OnPropertyAndProjectCrcChanged(nameof(UseRelease2));
                });
            }
        }

        [DisplayType(DisplayTypes.BoolCheckBox, 0)]
        [DisplayCategory(DisplayCategoryAttribute.Categories.BasicSettings)]
        public bool UseRestartInterlockAfterStop
        {
            get { return TargetConfig.UseRestartInterlockAfterStop; }
            set
            {
                this.AddToUndoManagerAndCompile(nameof(UseRestartInterlockAfterStop), UseRestartInterlockAfterStop, value, () =>
                {
                    // Input 6 (Restart) and output 1 (RestartRequired) are switched together, so
                    // this setter never enables one without the other.
                    SetInputEnabled(RestartIndex, value);
                    SetOutputEnabled(RestartRequiredIndex, value);
                    OnNumberOfIOsChanged();
                    TargetConfig.UseRestartInterlockAfterStop = value;
                    OnPropertyAndProjectCrcChanged(nameof(UseRestartInterlockAfterStop));
                });
            }
        }

        [DisplayType(DisplayTypes.BoolCheckBox, 1)]
        [DisplayCategory(DisplayCategoryAttribute.Categories.BasicSettings)]
        public bool UseStopRequest
        {
            get { return TargetConfig.UseStopRequest; }
            set
            {
                this.AddToUndoManagerAndCompile(nameof(UseStopRequest), UseStopRequest, value, () =>
                {
                    // Switches input 1, OffStop.
                    SetInputEnabled(OffStopIndex, value);
                    OnNumberOfIOsChanged();
                    TargetConfig.UseStopRequest = value;
                    OnPropertyAndProjectCrcChanged(nameof(UseStopRequest));
                });
            }
        }
    }
}
