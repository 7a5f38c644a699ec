/*
 * Configures the sequential muting variant, which turns on the B1 and B2 light array inputs and
 * replaces the base timing defaults. It exposes direction detection and start condition as
 * undoable comboboxes by overriding the plain base setters. It also hides the base stop condition
 * behind a property typed with the SeqAndParMutingStopConditionTypes enum.
 */
using MeldaRo.Gui.Interfaces;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using static MeldaRo.ProjectConfiguration.Target.FunctionBlock.MutingBase;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.Muting
{
    public sealed class MutingSequentialViewModel : MutingBaseViewModel<MutingSequentialConfig>
    {
        public MutingSequentialViewModel()
        {
            // Positions 3 and 4 are PortB1 and PortB2, which the base constructor added disabled.
            // OnNumberOfIOsChanged at the end refreshes the count after these changes.
            SetInputEnabled(3u, true);
            SetInputEnabled(4u, true);
            // GetTimingErrors skips a discrepancy time of zero. A DropoutTime of 50 is stored as 5
            // tens of milliseconds.
            DiscrepancyMonitoringTime = 0;
            DropoutTime = 50;
            OnNumberOfIOsChanged();
        }

        #region Properties

        [DisplayCategory(DisplayCategoryAttribute.Categories.Advanced)]
        [DisplayType(DisplayTypes.Combobox, 0)]
        public override DirectionalDetectionTypes DirectionalDetection
        {
            get { return base.DirectionalDetection; }
            set
            {
                AddToUndoManagerAndCompile(nameof(DirectionalDetection), DirectionalDetection, value, () =>
                {
                    base.DirectionalDetection = value;
                    OnPropertyAndProjectCrcChanged(nameof(DirectionalDetection));
                });
            }
        }

        [DisplayCategory(DisplayCategoryAttribute.Categories.Advanced)]
        [DisplayType(DisplayTypes.Combobox, 1)]
        public override MutingStartConditionTypes MutingStartCondition
        {
            get { return base.MutingStartCondition; }
            set
            {
                AddToUndoManagerAndCompile(nameof(MutingStartCondition), MutingStartCondition, value, () =>
                {
                    base.MutingStartCondition = value;
                    OnPropertyAndProjectCrcChanged(nameof(MutingStartCondition));
                });
            }
        }

        /// <summary>
        /// Declared without override, so it hides the base property rather than replacing it. The
        /// two enums are converted by casting, which maps values by their underlying number, and
        /// writes reach the base setter through base.
        /// </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.Advanced)]
        [DisplayType(DisplayTypes.Combobox, 10)]
        public SeqAndParMutingStopConditionTypes MutingStopCondition
        {
            get { return (SeqAndParMutingStopConditionTypes) base.MutingStopCondition; }
            set
            {
                AddToUndoManagerAndCompile(nameof(MutingStopCondition), MutingStopCondition, value, () =>
                {
                    base.MutingStopCondition = (MutingStopConditionTypes) value;
                    OnPropertyAndProjectCrcChanged(nameof(MutingStopCondition));
                });
                // Also raised after the undoable action call, so the enabled state of
                // AdditionalMutingTime and its reset are re-evaluated.
                OnPropertyAndProjectCrcChanged(nameof(IsAdditionalMutingTimeEnabled));
            }
        }

        #endregion
    }
}
