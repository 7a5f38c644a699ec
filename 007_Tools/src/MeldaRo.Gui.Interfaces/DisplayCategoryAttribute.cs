using System;

namespace MeldaRo.Gui.Interfaces
{
    /// <summary>
    ///   The category (an expander of the property view) a property is shown in. The categories are ordered by their
    ///   value; <see cref="DisplayName"/> is the resource key of the category's title, which takes
    ///   <see cref="DisplayNumber"/> as its argument when that is not 0.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class DisplayCategoryAttribute : Attribute
    {
        public enum Categories
        {
            None,
            Project,
            General,
            GeneralData,
            GeneralSettings,
            BasicSettings,
            Common,
            Info,
            Information,
            Category1,
            Standard,
            Settings,
            Configuration,
            Parameters,
            Hardware,
            HardwareConfiguration,
            HardwareIoMapping,
            ModuleConfigurationSpecific,
            IoConfiguration_Type,
            IO,
            Io,
            IO_DataSet,
            IoAttributes,
            InputSettings,
            OutputSignals,
            Ports,
            Testpuls,
            TestingParameters,
            TestOutputSettings,
            Debounce,
            ContactProtection,
            EnableConditions,
            Evaluation,
            Suppression,
            SelectorSettings,
            OverrunSettings,
            Overflow,
            Underflow,
            Underlinedsensor,
            Parameter_And,
            Parameter_Switch,
            Parameter_ValveMonitor,
            SNS4074_ParameterizationMode,
            SNS4074_Advanced,
            Gateway,
            GatewayDataBitsManager,
            CANopen,
            CANopenExpert,
            Supervisal,
            Diagnosis,
            Firmware,
            Export,
            Display,
            Details,
            Children,
            TreeView,
            Optional,
            Advanced,
            Misc
        }

        public DisplayCategoryAttribute()
        {
        }

        public DisplayCategoryAttribute(Categories category, int displayNumber = 0)
        {
            Name = category;
            DisplayNumber = displayNumber;
        }

        public Categories Name
        {
            get => (Categories)DisplayIndex;
            set
            {
                DisplayIndex = (int)value;
                DisplayName = value.ToString();
            }
        }

        public int Position { get => DisplayNumber; set => DisplayNumber = value; }

        public int DisplayIndex { get; private set; }

        public string DisplayName { get; private set; }

        public int DisplayNumber { get; private set; }
    }
}
