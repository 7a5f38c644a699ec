/*
 * Configures a multi-hand enable block with six inputs in a fixed index order: three two-hand
 * inputs (0 to 2), two enable conditions (3 and 4) and a cycle request (5). It has one output.
 * TwoHandInputNumber (2 to 3) switches input 2 on or off, and EnablingInputNumber (0 to 2)
 * switches inputs 3 and 4. TriggerType is only stored. Each setter writes the config and updates
 * the port states inside one delegate.
 */
using MeldaRo.Tools;
using MeldaRo.Gui.Interfaces;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks
{
    /// <summary>
    /// ViewModel for MultipleTwoHand
    /// </summary>
    public sealed class MultipleTwoHandViewModel : FunctionBlockViewModelBase<MultipleTwoHandConfig>
    {
        /// <summary>
        /// Ctor.
        /// </summary>
        public MultipleTwoHandViewModel()
        {
            AddInput("PortTwohand1", isEnabled: true);
            AddInput("PortTwohand2", isEnabled: true);
            // The third two-hand input and both enable conditions start disabled until the counts
            // below switch them on. The cycle request stays at index 5 either way.
            AddInput("PortTwohand3");
            AddInput("PortEnableCondition1");
            AddInput("PortEnableCondition2");
            AddInput("PortCycleRequest", isEnabled: true);
            AddOutput("PortEnable", isEnabled: true);
            OnNumberOfIOsChanged();
        }

        /// <summary>
        /// Allows the user to specify the number of conditions that may be used. Property.
        /// </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.Parameters)]
        [DisplayType(DisplayTypes.IntegerUpDown, 2, 0, 2, 1)]
        public int EnablingInputNumber
        {
            // The config holds a uint, which is cast to int for the up/down editor.
            get { return (int)TargetConfig.EnablingInputNumber; }
            set
            {
                AddToUndoManagerAndCompile("EnablingInputNumber", EnablingInputNumber, value, delegate
                {
                    TargetConfig.EnablingInputNumber = (uint)value;
                    // The count maps onto indexes 3 and 4: 0 disables both, 1 enables only index
                    // 3, and 2 enables both.
                    SetInputEnabled(3, value > 0);
                    SetInputEnabled(4, value > 1);
                    // Called after both enable changes, so the port states are final when it runs.
                    OnNumberOfIOsChanged();
                    OnPropertyAndProjectCrcChanged("EnablingInputNumber");
                });
            }
        }

        /// <summary>
        /// Allows the user to change the Trigger type. Property.
        /// </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.Parameters)]
        [DisplayType(DisplayTypes.Enum, 0)]
        public MultipleTwoHandConfig.TriggerTypes TriggerType
        {
            get { return TargetConfig.TriggerType; }
            set
            {
                AddToUndoManagerAndCompile("TriggerType", TriggerType, value, delegate
                {
                    // Unlike the two count setters, this setter changes no ports.
                    TargetConfig.TriggerType = value;
                    OnPropertyAndProjectCrcChanged("TriggerType");
                });
            }
        }

        /// <summary>
        /// Allows the user to specify the required number of inputs to be activated for output assertion. Property.
        /// </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.Parameters)]
        [DisplayType(DisplayTypes.IntegerUpDown, 1, 2, 3, 1)]
        public int TwoHandInputNumber
        {
            get { return (int)TargetConfig.TwoHandInputNumber; }
            set
            {
                AddToUndoManagerAndCompile("TwoHandInputNumber", TwoHandInputNumber, value, delegate
                {
                    TargetConfig.TwoHandInputNumber = (uint)value;
                    // Only index 2 depends on this value: 3 enables it, and 2 leaves the first two
                    // two-hand inputs as the only ones.
                    SetInputEnabled(2, value > 2);
                    OnNumberOfIOsChanged();
                    OnPropertyAndProjectCrcChanged("TwoHandInputNumber");
                });
            }
        }
    }
}
