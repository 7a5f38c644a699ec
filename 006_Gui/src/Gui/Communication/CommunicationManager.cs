using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Linq;
using System.Threading.Tasks;
using MeldaRo.Communication.Interfaces;
using MeldaRo.Gui.Resources;
using MeldaRo.ProjectConfiguration.Target.Protocol;
using MeldaRo.Tools;

namespace MeldaRo.Gui.Communication
{
    /// <summary>
    /// The stations the tool can connect to: a USB station on each COM port of the PC and an Ethernet station for each
    /// address configured in the settings (<see cref="UserConfiguration.ConfiguredStationIps"/>) or in the network
    /// configuration of the project's station; searched in the background.
    /// </summary>
    public sealed class CommunicationManager
    {
        private bool myIsUpdating;

        public CommunicationManager()
        {
            AvailableStations = new ObservableCollection<StationCommunicationInfo>();
        }

        public event EventHandler OnAsyncUpdateFinished;

        public ObservableCollection<StationCommunicationInfo> AvailableStations { get; private set; }

        /// <summary>Starts searching the stations.</summary>
        /// <param name="silent">True to search without the busy indicator.</param>
        /// <returns>False if a search is running already.</returns>
        public bool UpdateAvailableStationsAsync(bool silent)
        {
            if (myIsUpdating)
            {
                return false;
            }

            myIsUpdating = true;
            if (!silent)
            {
                GuiData.Instance.Settings.TargetBusyIndicator.Show(Resource.GuiBusyTextSearchDevices);
            }

            var projectAddress = GuiData.Instance.Project?.CurrentStation?.NetworkConfiguration?.IpAddress;
            Task.Run(() => FindStations(projectAddress)).ContinueWith(task =>
            {
                AvailableStations.Clear();
                foreach (var station in task.Result)
                {
                    AvailableStations.Add(station);
                }

                myIsUpdating = false;
                if (!silent)
                {
                    GuiData.Instance.Settings.TargetBusyIndicator.Hide();
                }

                OnAsyncUpdateFinished?.Invoke(this, EventArgs.Empty);
            }, TaskScheduler.FromCurrentSynchronizationContext());
            return true;
        }

        private static List<StationCommunicationInfo> FindStations(string projectAddress)
        {
            var stations = SerialPort.GetPortNames().Distinct().OrderBy(port => port)
                .Select(port => new StationCommunicationInfo { CommunicationType = CommunicationTypes.Usb, ComPort = port, Name = port, StationId = PeerId.ClassTypes.ElravelProStationId1 })
                .ToList();
            var addresses = UserConfiguration.Instance.ConfiguredStationIps.Where(station => !string.IsNullOrWhiteSpace(station.Ip)).ToList();
            if (!string.IsNullOrWhiteSpace(projectAddress) && addresses.All(station => station.Ip != projectAddress))
            {
                addresses.Add(new UserConfiguration.StationIp { Name = projectAddress, Ip = projectAddress });
            }

            stations.AddRange(addresses.Select(station => new StationCommunicationInfo { CommunicationType = CommunicationTypes.Ethernet, IpAddress = station.Ip.Trim(), Name = station.Name, StationId = PeerId.ClassTypes.ElravelProStationId1 }));
            return stations;
        }
    }
}
