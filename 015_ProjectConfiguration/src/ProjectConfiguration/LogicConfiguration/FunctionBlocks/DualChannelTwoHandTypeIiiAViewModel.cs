/*
 * View model for a dual-channel two-hand block that adds nothing to its dual-channel base except
 * switching output 1 on when it is constructed.
 */
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks
{
    /// <summary>
    /// ViewModel for DualChannelTwoHandTypeIiiA
    /// </summary>
    public sealed class DualChannelTwoHandTypeIiiAViewModel : DualChannelBaseViewModel<DualChannelTwoHandTypeIiiAConfig>
    {
        /// <summary>
        /// Ctor
        /// </summary>
        public DualChannelTwoHandTypeIiiAViewModel()
        {
            // Output 1 is enabled before OnNumberOfIOsChanged runs, so that call sees the final
            // port states.
            SetOutputEnabled(1, true);
            OnNumberOfIOsChanged();
        }
    }
}
