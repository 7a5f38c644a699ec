using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.Gui.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.Tools.Safe;
namespace MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks
{
    /// <summary>
    /// ViewModel for OnDelay
    /// </summary>
    public sealed class OnDelayViewModel : OnOffDelayBaseViewModel<OnDelayConfig>
    {
        /// <summary>
        /// Ctor
        /// </summary>
        public OnDelayViewModel() : base(1, 1)
        {
        }
    }
}
