using MeldaRo.ProjectConfiguration.LogicConfiguration;

namespace MeldaRo.Gui.LogicalViews
{
	/// <summary>
	/// The logic as a matrix: which used input of the current station reaches which used output (<see cref="IoMatrix"/>),
	/// worked out each time the view is shown.
	/// </summary>
	internal sealed partial class LogicControlMatrix : UserControlBase
	{
		public LogicControlMatrix()
		{
			InitializeComponent();
			Loaded += (sender, args) => myMatrix.DataContext = new IoMatrix(Project.CurrentStation);
		}
	}
}
