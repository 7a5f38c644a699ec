/*
 * Shows or hides the logic list according to the current user's ViewLogic flag, checking it again
 * whenever the user management reports a change of CurrentUser, SimulationMode or IsConnected. The
 * user management is taken from GuiData at construction and again on every project change. Mouse
 * handlers make the project or its current station the current configuration item, and the link
 * button opens the current file's folder in Explorer.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using DORTELIN.XControls;
using MeldaRo.Localization;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration;
using MeldaRo.ProjectConfiguration.Interfaces;

namespace MeldaRo.Gui.MainViews
{
	internal sealed partial class OverviewView : UserControlBase
	{
		private UserManagement myUserManagement;

		public OverviewView()
		{
			InitializeComponent();

			// Listen to Project change
			ProjectChanged();
			// ProjectChanged runs once before the event is hooked, so the first project's user
			// management is listened to before any project switch happens.
			GuiData.Instance.ProjectChanged += ProjectChanged;
		}

		private void ProjectChanged()
		{
			// remove listener from previous project
			if (myUserManagement != null)
			{
				// The previous user management is unhooked first; otherwise it would keep updating
				// this view after a project switch.
				myUserManagement.PropertyChanged -= UserManagementOnPropertyChanged;
			}
			myUserManagement = GuiData.Instance.UserManagement;
			myUserManagement.PropertyChanged += UserManagementOnPropertyChanged;
		}

		public void UserManagementOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
		{
			if (
				// user management
				propertyChangedEventArgs.PropertyName.Equals("CurrentUser") ||
				// enter simulation mode will cause user change
				propertyChangedEventArgs.PropertyName.Equals("SimulationMode") ||
				// connect or disconnect with a different station
				propertyChangedEventArgs.PropertyName.Equals("IsConnected"))
			{
				UpdateEnabledState();
			}
		}

		private void UpdateEnabledState()
		{
			// Logic
			myLogicListView.IsEnabled = GuiData.Instance.UserManagement.CurrentUser.ViewLogic;
			// The list is both disabled and collapsed, so a user without ViewLogic can neither see
			// it nor use it.
			myLogicListView.Visibility = GuiData.Instance.UserManagement.CurrentUser.ViewLogic
				? Visibility.Visible
				: Visibility.Collapsed;
		}

		private void ProjectOnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			Project.CurrentConfigurationItem = Project;
		}

		private void StationOnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			Project.CurrentConfigurationItem = Project.CurrentStation;
		}

		private void LinkButton_Click(object sender, RoutedEventArgs e)
		{
			if (GuiData.Instance.CurrentFileName?.Contains("\\") == true)
			{
				var startInfo = new ProcessStartInfo
				{
					FileName = "explorer",
					Arguments = "\"" + GuiData.Instance.CurrentFileName.Substring(0, GuiData.Instance.CurrentFileName.LastIndexOf('\\')) + "\""
				};
				Process.Start(startInfo);
			}
		}
	}
}
