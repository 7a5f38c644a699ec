using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using MeldaRo.Communication.Interfaces;
using MeldaRo.Gui.Resources;
using MeldaRo.ProjectConfiguration;
using MeldaRo.Tools;

namespace MeldaRo.Gui.Communication
{
    /// <summary>
    /// The connection to the device of the current station: connects to a station through 001's Communication, leads
    /// login and project synchronization (<see cref="CommunicationActivities"/>), holds the device state that the views
    /// show and the commands that control the device.
    /// </summary>
    public sealed class CommunicationViewModel : INotifyPropertyChanged
    {
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        private CommunicationActivities myActivities;
        private Station myStation;
        private bool myIsConnected;
        private bool myIsRunning;
        private bool myCanVerify;
        private bool myCanForce;
        private bool myIsHardwareMatching;
        private bool myCanTargetExecuteCommands;
        private bool myIsTimeForForceExpired;
        private int myReceiveTime;
        private string myDiagnosisUpdateTime;

        public CommunicationViewModel()
        {
            Users = new ObservableCollection<UserConfigurationViewModel>();
            ConnectCommand = new RelayCommand(station => Connect((StationCommunicationInfo)station, false), station => !IsConnected && station is StationCommunicationInfo);
            DisconnectCommand = new RelayCommand(o => Station.Communication.Dispose(), o => IsConnected);
            StartCommand = new RelayCommand(o => SetRunningMode(true), o => CanTargetExecuteCommands && CurrentUser.ControlTarget && !IsRunning);
            StopCommand = new RelayCommand(o => SetRunningMode(false), o => CanTargetExecuteCommands && CurrentUser.ControlTarget && IsRunning);
            DownloadCommand = new RelayCommand(o => myActivities.DoActivityLoadProjectToTarget(), o => CanTargetExecuteCommands && CurrentUser.WriteTarget);
            VerifyCommand = new RelayCommand(o => myActivities.DoActivityVerify(VerifyData.VerifyType.Verify), o => CanTargetExecuteCommands && CanVerify && CurrentUser.Verify && !GuiData.Instance.Project.IsVerified);
            UnverifyCommand = new RelayCommand(o => myActivities.DoActivityVerify(VerifyData.VerifyType.Unverify), o => CanTargetExecuteCommands && CurrentUser.Verify && GuiData.Instance.Project.IsVerified);
            ForceModeCommand = new RelayCommand(o => SetForceMode(!GuiData.Instance.Settings.Connection.ForceMode), o => CanTargetExecuteCommands && CanForce && CurrentUser.Force);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Station Station
        {
            get { return myStation; }
            private set { SetField(ref myStation, value); }
        }

        public ObservableCollection<UserConfigurationViewModel> Users { get; private set; }

        public ICommand ConnectCommand { get; private set; }

        public ICommand DisconnectCommand { get; private set; }

        public ICommand StartCommand { get; private set; }

        public ICommand StopCommand { get; private set; }

        public ICommand DownloadCommand { get; private set; }

        public ICommand VerifyCommand { get; private set; }

        public ICommand UnverifyCommand { get; private set; }

        public ICommand ForceModeCommand { get; private set; }

        public bool IsConnected
        {
            get { return myIsConnected; }
            set
            {
                if (SetField(ref myIsConnected, value))
                {
                    GuiData.Instance.Project.IsConnected = value;
                    if (!value)
                    {
                        Users.Clear();
                        CanTargetExecuteCommands = false;
                        IsRunning = false;
                        GuiData.Instance.Settings.Connection.ForceMode = false;
                        Station.NetworkConfiguration.IsNetworkConfigurationAllowed = false;
                        Station.NetworkConfiguration.CanRefreshTargetTime = false;
                        GuiData.Instance.UserManagement.CheckUser();
                    }
                }
            }
        }

        public bool IsRunning
        {
            get { return myIsRunning; }
            set { SetField(ref myIsRunning, value); }
        }

        public bool CanVerify
        {
            get { return myCanVerify; }
            set { SetField(ref myCanVerify, value); }
        }

        public bool CanForce
        {
            get { return myCanForce; }
            set { SetField(ref myCanForce, value); }
        }

        public bool IsHardwareMatching
        {
            get { return myIsHardwareMatching; }
            set { SetField(ref myIsHardwareMatching, value); }
        }

        public bool CanTargetExecuteCommands
        {
            get { return myCanTargetExecuteCommands; }
            set { SetField(ref myCanTargetExecuteCommands, value); }
        }

        public bool IsTimeForForceExpired
        {
            get { return myIsTimeForForceExpired; }
            set { SetField(ref myIsTimeForForceExpired, value); }
        }

        /// <summary>Gets or sets the average answer time of the device in ms.</summary>
        public int ReceiveTime
        {
            get { return myReceiveTime; }
            set { SetField(ref myReceiveTime, value); }
        }

        public string DiagnosisUpdateTime
        {
            get { return myDiagnosisUpdateTime; }
            set { SetField(ref myDiagnosisUpdateTime, value); }
        }

        private static UserConfigurationViewModel CurrentUser
        {
            get { return GuiData.Instance.UserManagement.CurrentUser; }
        }

        /// <summary>Connects again to the station after the project was exchanged (upload from the device).</summary>
        public void ReestablishConnection(StationCommunicationInfo station)
        {
            Station.Communication.Dispose();
            Connect(station, true);
        }

        /// <summary>Goes on with the connection on the current project's station (a new project made from the connected station).</summary>
        internal void TakeCurrentStation(ICommunicationLayerCommand communication)
        {
            Station = GuiData.Instance.Project.CurrentStation;
            Station.Communication = communication;
            GuiData.Instance.Project.IsConnected = IsConnected;
        }

        public void SetForceMode(bool activate)
        {
            GuiData.Instance.Settings.TargetBusyIndicator.Show(activate ? Resource.GuiBusyTextTargetStartForceMode : Resource.GuiBusyTextTargetStopForceMode);
            if (activate)
            {
                Station.Communication.EnableForceMode(0);
            }
            else
            {
                Station.Communication.DisableForceMode();
            }

            GuiData.Instance.Settings.Connection.ForceMode = activate;
        }

        private void Connect(StationCommunicationInfo station, bool isReconnect)
        {
            Logger.Info("Connecting to {0}, reconnect = {1}.", station, isReconnect);
            Station = GuiData.Instance.Project.CurrentStation;
            myActivities = new CommunicationActivities { IsReconnect = isReconnect };
            GuiData.Instance.Settings.TargetBusyIndicator.Show(Resource.GuiBusyTextTargetConnectToStation);
            Station.Communication = new MeldaRo.Communication.CommunicationLayer.Communication(station, new CommunicationCallbacks(myActivities, this));
            Station.Communication.SetPeriodIntervalMask(PeriodicCommands.OnlineData | PeriodicCommands.OnlineTempVector | PeriodicCommands.LedData);
            Station.Communication.GetTargetStatus();
            Station.Communication.Initiate();
            Station.Communication.ReadHardwareConfig();
        }

        private void SetRunningMode(bool start)
        {
            GuiData.Instance.Settings.TargetBusyIndicator.Show(start ? Resource.GuiBusyTextTargetStart : Resource.GuiBusyTextTargetStop);
            Station.Communication.SetRunningMode(start);
        }

        private bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (Equals(field, value))
            {
                return false;
            }

            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            return true;
        }
    }
}
