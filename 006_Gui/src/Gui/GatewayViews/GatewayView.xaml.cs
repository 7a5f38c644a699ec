namespace MeldaRo.Gui.GatewayViews
{
	/// <summary>
	/// The gateway view: the tabs of the current gateway of the station.
	/// </summary>
	internal sealed partial class GatewayView : UserControlBase
	{
		public GatewayView()
		{
			InitializeComponent();
		}
	}
}
