using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.Gui.Interfaces;
using MeldaRo.Tools;
namespace MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks
{
    /// <summary>
    /// ViewModel for EdgeDetect
    /// </summary>
    public sealed class EdgeDetectViewModel : FunctionBlockViewModelBase<EdgeDetectConfig>
    {
        /// <summary>
        /// Ctor.
        /// </summary>
        public EdgeDetectViewModel()
        {
            AddInput("PortInput", isEnabled: true);
            AddOutput("PortEdgeDetected", isEnabled: true);

            OnNumberOfIOsChanged();
            SetTreeIcon();
        }

        /// <summary>
        /// A property that let's the user change the behaviour of the Edge Detect.
        /// </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.Parameters)]
        [DisplayType(DisplayTypes.Enum, 0)]
        public EdgeDetectConfig.EdgeDetectModes Mode
        {
            get { return TargetConfig.Mode; }
            set
            {
                AddToUndoManagerAndCompile("Mode", Mode, value, delegate
                {
                    TargetConfig.Mode = value;
                    OnPropertyAndProjectCrcChanged("Mode");
                });
                SetTreeIcon();
            }
        }

        /// <summary> Sets the Tree View Icon to the correct one (according to Mode) </summary>
        private void SetTreeIcon()
        {
            switch (TargetConfig.Mode)
            {
                case EdgeDetectConfig.EdgeDetectModes.Positive:
                    TreeIcon = "FBlockEdgeRisingColored";
                    break;

                case EdgeDetectConfig.EdgeDetectModes.Negative:
                    TreeIcon = "FBlockEdgeFallingColored";
                    break;

                case EdgeDetectConfig.EdgeDetectModes.PositiveAndNegative:
                    TreeIcon = "FBlockEdgeColored";
                    break;

                default:
                    break;
            }
        }
    }
}
