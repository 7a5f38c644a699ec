using System.Windows;
using System.Windows.Controls;
using DORTELIN.XControls;
using MeldaRo.Communication;
using MeldaRo.Gui.Views.Dialog;
using MeldaRo.Localization;
using MeldaRo.ObjectRepository;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration;

namespace MeldaRo.Gui.Views
{
	/// <summary>
	/// Interaction logic for HeaderConnectionView.xaml
	/// </summary>
	internal sealed partial class HeaderConnectionView
	{
		public HeaderConnectionView()
		{
			InitializeComponent();
			DataContext = GuiData.Instance.CurrentCommunication;
			mySelectionList.ItemsSource = GuiData.Instance.CommunicationManager.AvailableStations;
			// The refresh button is turned back on only when the manager reports that the
			// asynchronous update has finished.
			GuiData.Instance.CommunicationManager.OnAsyncUpdateFinished += (s, e) =>
			{
				myRefreshButton.IsEnabled = true;
			};
		}

		private void OnRefreshClick(object sender, RoutedEventArgs e)
		{
			// The button is disabled only when the call returns true, so a refresh that does not
			// start leaves it usable.
			if (GuiData.Instance.CommunicationManager.UpdateAvailableStationsAsync(false))
			{
				myRefreshButton.IsEnabled = false;
			}
		}

		private void OnEditClick(object sender, RoutedEventArgs e)
		{
			if (new ConfigurableStationIpDialog().ShowDialog() == true)
			{
				// Passing null is acceptable because OnRefreshClick uses neither argument.
				OnRefreshClick(this, null);
			}
		}
	}
}
