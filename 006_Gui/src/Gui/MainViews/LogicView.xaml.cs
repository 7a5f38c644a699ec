using MeldaRo.Gui.LogicalViews;

namespace MeldaRo.Gui.MainViews
{
	/// <summary>
	/// The logic view: the logic pages of the current station; the one chosen becomes the current page.
	/// </summary>
	internal sealed partial class LogicView : LogicPagesView
	{
		public LogicView()
		{
			InitializeComponent();
		}
	}
}
