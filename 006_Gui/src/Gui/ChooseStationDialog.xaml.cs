using System.Windows;
using MeldaRo.Communication.Interfaces;
using MeldaRo.Gui.Tools;

namespace MeldaRo.Gui
{
    /// <summary>
    /// Lets the user choose one of the stations that <see cref="Communication.CommunicationManager"/> finds.
    /// </summary>
    public sealed partial class ChooseStationDialog : ModalWindow
    {
        public ChooseStationDialog()
            : base(null)
        {
            InitializeComponent();
            myStationList.ItemsSource = GuiData.Instance.CommunicationManager.AvailableStations;
            GuiData.Instance.CommunicationManager.UpdateAvailableStationsAsync(true);
        }

        public StationCommunicationInfo SelectedStation
        {
            get { return myStationList.SelectedItem as StationCommunicationInfo; }
        }

        private void OnOkClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
