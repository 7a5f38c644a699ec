using MeldaRo.ProjectConfiguration.Target.FunctionBlock;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks
{
    /// <summary>
    /// ViewModel for OffDelay
    /// </summary>
    public sealed class OffDelayViewModel : OnOffDelayBaseViewModel<OffDelayConfig>
    {
        /// <summary>
        /// Ctor
        /// </summary>
        public OffDelayViewModel() : base(1, 1)
        {
        }
    }
}
