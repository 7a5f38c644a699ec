/*
 * Lets the user edit the configured station IPs on a copy. The constructor copies
 * UserConfiguration.Instance.ConfiguredStationIps into the observable Stations collection, and the
 * add and delete buttons change only that copy. OnOK writes the copy back as a new list and closes
 * with a true result.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MeldaRo.Gui.Tools;
using MeldaRo.Tools;
using static MeldaRo.Tools.UserConfiguration;


namespace MeldaRo.Gui.Views.Dialog {

    /// <summary>
    /// Interaction logic for ConfigurableStationIpDialog.xaml
    /// </summary>
    public partial class ConfigurableStationIpDialog : ModalWindow {
        public ObservableCollection<StationIp> Stations {
            get; private set;
        }


        public ConfigurableStationIpDialog()
            : base( null ) {
            InitializeComponent();
            this.DataContext = this;
            Stations = new ObservableCollection<StationIp>();
            UserConfiguration.Instance.ConfiguredStationIps.ToList()
                .ForEach( ( station ) => { Stations.Add( station ); } );
        }


        private void OnOK( object sender, RoutedEventArgs e )
        {
            UserConfiguration.Instance.ConfiguredStationIps = Stations.ToList();
            DialogResult = true;
        }

        private void OnDeleteStationClick( object sender, RoutedEventArgs e )
        {
            // Each row's button carries its StationIp as DataContext. If the sender is not a
            // Control or holds no StationIp, the cast yields null and nothing is removed.
            StationIp station = ( sender as Control )?.DataContext as StationIp;
            if( null != station ) {
                Stations.Remove( station );
            }
        }

        private void OnAddClick( object sender, RoutedEventArgs e )
        {
            Stations.Add( new StationIp() );
        }
    }

}
