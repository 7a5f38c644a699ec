/*
 * Declares the Not block's single enabled input and single enabled output, both with an empty icon
 * string, and exposes no parameters.
 */
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks
{
    /// <summary>
    /// ViewModel for Not
    /// </summary>
    public sealed class NotViewModel : FunctionBlockViewModelBase<NotConfig>
    {
        /// <summary>
        /// Ctor
        /// </summary>
        public NotViewModel()
        {
            AddInput("PortInput", true, "", false);
            AddOutput("PortOutput", true, "", false);
            OnNumberOfIOsChanged();
        }
    }
}
