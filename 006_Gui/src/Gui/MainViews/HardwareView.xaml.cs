namespace MeldaRo.Gui.MainViews
{
	/// <summary>
	/// The hardware view: the modules of the current station side by side, each in its own control.
	/// </summary>
	internal sealed partial class HardwareView : UserControlBase
	{
		public HardwareView()
		{
			InitializeComponent();
		}
	}
}
