namespace MeldaRo.Gui.LogicalViews
{
	/// <summary>
	/// The logic as a matrix: the logic pages of the current station as tiles; the one chosen becomes the current page.
	/// </summary>
	internal sealed partial class LogicControlMatrix : LogicPagesView
	{
		public LogicControlMatrix()
		{
			InitializeComponent();
		}
	}
}
