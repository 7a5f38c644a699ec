namespace MeldaRo.Gui.MainViews
{
	/// <summary>
	/// The hardware view: the view of the current station.
	/// </summary>
	internal sealed partial class HardwareView : UserControlBase
	{
		public HardwareView()
		{
			InitializeComponent();
		}
	}
}
