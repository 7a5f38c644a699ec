/*
 * Builds the editing view of a function block stored in ContactMonitorUniversalPressConfig. The
 * constructor adds six inputs and seven outputs in fixed order, marks the ReleaseLimited pin
 * inverted and sets defaults through the property setters. Each setter passes its name, the old
 * and new value and an apply-lambda to AddToUndoManagerAndCompile. The lambda writes TargetConfig
 * and calls OnPropertyAndProjectCrcChanged, and the two setters that govern optional pins also
 * switch the pin and call OnNumberOfIOsChanged. No property here switches the SCC input at
 * position 4.
 */
using System.Linq;
using MeldaRo.Gui.Interfaces;
using MeldaRo.ProjectConfiguration.LogicConfiguration.Ports;
using MeldaRo.ProjectConfiguration.Target;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.ProjectConfiguration.Undo;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.Press
{
    public sealed class ContactMonitorUniversalPressViewModel : FunctionBlockViewModelBase<ContactMonitorUniversalPressConfig>
    {
        /// <summary>
        /// The two indices count separate lists: ErrorIndex 6 is the seventh output, PortErrorFlag,
        /// while RestartIndex 1 is the second input, Restart.
        /// </summary>
        private const int ErrorIndex = 6;
        private const int RestartIndex = 1;

        public ContactMonitorUniversalPressViewModel()
        {
            AddInput("Start", true, "24_Something");
            AddInput("Restart", true, "PortRisingFallingEdge");
            AddInput("TDC");
            AddInput("BDC");
            AddInput("SCC", true, "", true);
            AddInput("ReleaseLimited");
            // Throws if no input with ElementType "ReleaseLimited" exists, because FirstOrDefault
            // then returns null, so this line must stay after that AddInput.
            Inputs.FirstOrDefault(n=> n.ElementType.Equals("ReleaseLimited")).IoPin.Invert = true;

            AddOutput("Enable");
            AddOutput("Top");
            AddOutput("Up");
            AddOutput("RestartRequired", true, "PortDisplay", true);
            AddOutput("ContactError", true, "PortErrorSignal", true);
            AddOutput("OverrunError", true, "PortErrorSignal", true);
            AddOutput("PortErrorFlag", false, "PortErrorOutput", true);

            UseRestartInput = true;
            // Defaults BdcSignalsPerCycle to ZeroToTwo. Unlike UseRestartInput, this setting
            // switches no pin.
            BdcSignalsPerCycle = ContactMonitorUniversalPressConfig.SignalsPerCycle.ZeroToTwo;

            OnNumberOfIOsChanged();
        }

        [DisplayType(DisplayTypes.CustomIntComboBox, 1)]
        [DisplayCategory(DisplayCategoryAttribute.Categories.BasicSettings)]
        public ContactMonitorUniversalPressConfig.SignalsPerCycle BdcSignalsPerCycle
        {
            get { return TargetConfig.BdcSignalsPerCycle; }
            set
            {
                this.AddToUndoManagerAndCompile(nameof(BdcSignalsPerCycle),BdcSignalsPerCycle, value, () =>
                {
                    // No pin depends on this value, so OnNumberOfIOsChanged is not called.
                    TargetConfig.BdcSignalsPerCycle = value;
                    OnPropertyAndProjectCrcChanged(nameof(BdcSignalsPerCycle));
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
                    // Switches only the PortErrorFlag output, and the config field behind this
                    // property is named UseFaultPresent.
                    SetOutputEnabled(ErrorIndex, value);
                    TargetConfig.UseFaultPresent = value;
                    OnNumberOfIOsChanged();
                    OnPropertyAndProjectCrcChanged(nameof(HasErrorOutput));
                });
            }
        }

        [DisplayType(DisplayTypes.CustomIntComboBox, 2)]
        [DisplayCategory(DisplayCategoryAttribute.Categories.BasicSettings)]
        public FunctionBlock.PulseTimes RestartPulseTimeMinimum
        {
            get { return TargetConfig.RestartPulseTimeMinimum; }
            set
            {
                this.AddToUndoManagerAndCompile(nameof(RestartPulseTimeMinimum), RestartPulseTimeMinimum, value, () =>
                {
                    TargetConfig.RestartPulseTimeMinimum = value;
                    OnPropertyAndProjectCrcChanged(nameof(RestartPulseTimeMinimum));
                });
            }
        }

        [DisplayType(DisplayTypes.BoolCheckBox, 0)]
        [DisplayCategory(DisplayCategoryAttribute.Categories.BasicSettings)]
        public bool UseRestartInput
        {
            get { return TargetConfig.UseRestartInput; }
            set
            {
                this.AddToUndoManagerAndCompile(nameof(UseRestartInput), UseRestartInput, value, () =>
                {
                    // Switches the Restart input at index 1 to match the flag. The constructor's
                    // default of true leaves it enabled.
                    SetInputEnabled(RestartIndex, value);
                    TargetConfig.UseRestartInput = value;
                    OnNumberOfIOsChanged();
                    OnPropertyAndProjectCrcChanged(nameof(UseRestartInput));
                });
            }
        }
    }
}
