namespace MeldaRo.Gui.LogicalViews
{
	/// <summary>
	/// The overview of the logic: the logic pages of the current station with their errors; the one chosen becomes the current page.
	/// </summary>
	internal sealed partial class LogicControlOverview : LogicPagesView
	{
		public LogicControlOverview()
		{
			InitializeComponent();
		}
	}
}
