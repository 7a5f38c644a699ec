/*
 * Configures the unidirectional cross muting variant: input C1 is switched on at construction, and
 * the stop condition is exposed as an undoable combobox, as in the bidirectional variant.
 */
using MeldaRo.Gui.Interfaces;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using static MeldaRo.ProjectConfiguration.Target.FunctionBlock.MutingBase;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.Muting
{
    public sealed class MutingCrossUnidirectionalViewModel : MutingBaseViewModel<MutingCrossUnidirectionalConfig>
    {
        public MutingCrossUnidirectionalViewModel()
        {
            UseInputC1 = true;
        }

        /// <summary>
        /// Only the getter is overridden, and it reads TargetConfig directly. The set accessor,
        /// including the constructor's assignment, still uses the undoable base setter, which
        /// enables PortC1 and recounts the IOs.
        /// </summary>
        public override bool UseInputC1
        {
            get { return TargetConfig.UseInputC1; }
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
                OnPropertyAndProjectCrcChanged(nameof(IsAdditionalMutingTimeEnabled));
            }
        }

        #endregion
    }
}
