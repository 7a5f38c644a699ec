/*
 * Configures the bidirectional cross muting variant on top of MutingBaseViewModel: input C1 is
 * switched off at construction, and the stop condition is exposed as an undoable combobox.
 */
using MeldaRo.Gui.Interfaces;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using static MeldaRo.ProjectConfiguration.Target.FunctionBlock.MutingBase;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.Muting
{
    public sealed class MutingCrossBidirectionalViewModel : MutingBaseViewModel<MutingCrossBidirectionalConfig>
    {
        public MutingCrossBidirectionalViewModel()
        {
            // Goes through the undoable base setter, which also disables PortC1 at position 7 and
            // recounts the IOs.
            UseInputC1 = false;
        }

        public override bool UseInputC1
        {
            get { return base.UseInputC1; }
            set { base.UseInputC1 = value; }
        }

        #region Properties

        [DisplayCategory(DisplayCategoryAttribute.Categories.Advanced)]
        [DisplayType(DisplayTypes.Combobox, 10)]
        public override MutingStopConditionTypes MutingStopCondition
        {
            get { return base.MutingStopCondition; }
            set
            {
                AddToUndoManagerAndCompile(nameof(MutingStopCondition), MutingStopCondition, value, () =>
                {
                    base.MutingStopCondition = value;
                    OnPropertyAndProjectCrcChanged(nameof(MutingStopCondition));
                });
                // Also raised after the undoable action call, so the enabled state of
                // AdditionalMutingTime is re-read for the new stop condition.
                OnPropertyAndProjectCrcChanged(nameof(IsAdditionalMutingTimeEnabled));
            }
        }
        #endregion
    }
}
