namespace MeldaRo.Gui.MainViews
{
	/// <summary>
	/// The diagnosis view: the diagnostic messages the current station reported.
	/// </summary>
	internal sealed partial class DiagnosisView : UserControlBase
	{
		public DiagnosisView()
		{
			InitializeComponent();
		}
	}
}
