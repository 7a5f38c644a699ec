using System.Windows;
using System.Windows.Controls;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.Tools.Safe;

namespace MeldaRo.Gui.UserControls
{
    /// <summary>
    /// A function block on a logic page: its box with name and icon and its enabled input and output ports at their
    /// places; the tooltip lists its parameters.
    /// </summary>
    [UsedImplicitly]
    public sealed partial class FunctionBlockCustomControl
    {
        public FunctionBlockCustomControl()
        {
            InitializeComponent();
        }

        private void OnToolTipOpening(object sender, ToolTipEventArgs e)
        {
            var functionBlock = DataContext as IFunctionBlock;
            if (functionBlock != null)
            {
                ((FrameworkElement)sender).ToolTip = new FlowDocumentScrollViewer
                {
                    Document = functionBlock.ParameterDescription,
                    VerticalScrollBarVisibility = ScrollBarVisibility.Disabled
                };
            }
        }
    }
}
