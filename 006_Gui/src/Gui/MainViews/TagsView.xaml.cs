using System.Windows;

namespace MeldaRo.Gui.MainViews
{
	/// <summary>
	/// The tags view: the tag names of the project's items (its registry), read again each time the view is shown.
	/// </summary>
	internal sealed partial class TagsView : UserControlBase
	{
		public TagsView()
		{
			InitializeComponent();
		}

		private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if ((bool)e.NewValue)
			{
				myTagsGrid.ItemsSource = Project.Registry.Items;
			}
		}
	}
}
