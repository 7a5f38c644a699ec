using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using MeldaRo.ProjectConfiguration;

namespace MeldaRo.Gui
{
    /// <summary>
    /// The base class for all user controls.
    /// </summary>
	public class UserControlBase : UserControl
	{
		/// <summary>
        /// The constructor.
        /// </summary>
		protected UserControlBase()
		{
			// In design mode the constructor returns before touching GuiData, so Project and
			// DataContext stay unset.
			if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
			{
				return;
			}

			// Keeps Project and DataContext following whichever project GuiData currently holds.
			GuiData.Instance.ProjectChanged += InstanceOnProjectChanged;
            Project = GuiData.Instance.Project;
            DataContext = GuiData.Instance.Project;
		}

        /// <summary>
        /// The current project.
        /// </summary>
		protected Project Project { get; private set; }

		private void InstanceOnProjectChanged()
		{
			DataContext = GuiData.Instance.Project;
            Project = GuiData.Instance.Project;
		}
	}
}
