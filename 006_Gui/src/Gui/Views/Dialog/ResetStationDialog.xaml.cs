/*
 * Resets a station and can also read its station code, driving the target through a chain of
 * communication callbacks. For a reset, ResetButtonClicked logs in with the hashed password.
 * OnGetLogin asks for the target status, and OnGetStatus prepares the target and asks for its
 * configuration. OnGetBlob offers to save that configuration as a project file and then loads an
 * empty project. OnSetState reports success and closes the window. Most callbacks queue their work
 * on the application dispatcher, so UI updates and state changes happen asynchronously on the UI
 * thread; OnGetLogin and the flag check in OnGetStatus run directly on the calling thread.
 */
namespace MeldaRo.Gui.Views.Dialog
{
    using System;
    using System.IO;
    using System.Windows;

    using NLog;

    using MeldaRo.Communication.Interfaces;
    using MeldaRo.Gui.Communication;
    using MeldaRo.Gui.Resources;
    using MeldaRo.Gui.Tools;
    using MeldaRo.ProjectConfiguration;
    using MeldaRo.ProjectConfiguration.Target.Sdo;
    using MeldaRo.Tools;

    /// <summary>
    /// Interaction logic for ResetStationDialog.xaml 
    /// </summary>
    public sealed partial class ResetStationDialog : ModalWindow, ICommunicationLayerFeedback
    {
        #region Constants and Fields

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// A new instance is created on each button click and shared by all callbacks;
        /// OnStateChanged disposes it once the connection reports termination.
        /// </summary>
        private ICommunicationLayerCommand myCommunication;

        /// <summary>
        /// Set by OnGetLogin so that only the first status reply after login continues the reset.
        /// OnGetStatus clears it before acting.
        /// </summary>
        private bool myDoResetStationFlag;
        /// <summary>
        /// Set just before the empty project is loaded, so OnSetState can recognise that state
        /// reply as the end of the reset.
        /// </summary>
        private bool myIsWaitingForStationReset;

        #endregion

        public ResetStationDialog()
            : base(null)
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Must be set before either button is clicked, since both pass it to the new communication
        /// object.
        /// </summary>
        internal StationCommunicationInfo Station { private get; set; }

        #region ICommunicationLayerFeedback implementation

        /// <summary>
        /// Hides the busy indicator and reports the error. The connection is then terminated unless
        /// error.IsTerminateReason() is true.
        /// </summary>
        public void OnErrorOccured(ErrorTypes error)
        {
            if (Application.Current != null)
            {
                Application.Current.Dispatcher.BeginInvoke(
                    (Action)(() =>
                    {
                        GuiData.Instance.Settings.TargetBusyIndicator.Hide();

                        switch (error)
                        {
                            case ErrorTypes.DataLayerConnectionFailure:
                                {
                                    // Connection failures are shown directly with no owner; every
                                    // other error goes through CommunicationUtil.HandleError.
                                    ErrorTypes.DataLayerConnectionFailure.Show(null);
                                }
                                break;
                            default:
                                {
                                    CommunicationUtil.HandleError(error);
                                }
                                break;
                        }

                        if (!error.IsTerminateReason())
                        {
                            this.myCommunication.Terminate();
                        }
                    })
                    );
            }
        }

        /// <summary>
        /// Only ProjectConfig blobs are acted on; any other SDO type is ignored.
        /// </summary>
        public void OnGetBlob(SdoTypes sdoType, byte[] binaryData, BlobMetaData metaData)
        {
            if (Application.Current != null)
            {
                Application.Current.Dispatcher.BeginInvoke(
                    (Action)(() =>
                    {
                        switch (sdoType)
                        {
                            case SdoTypes.ProjectConfig:
                                {
                                    // NOTE: Save target configuration as project file on host.
                                    try
                                    {
                                        // If parsing or the save dialog throws, the outer catch
                                        // only logs the error, and the reset still goes on to load
                                        // the empty project.
                                        ProjectFile projectFile = ProjectFile.FromBinary(binaryData);

                                        System.Windows.Forms.SaveFileDialog fileDialog = new System.Windows.Forms.SaveFileDialog
                                            {
                                                Filter = FileConstants.FileFilterProjectFile,
                                                FileName = projectFile.Filename,
                                            };

                                        // Opens the dialog in the folder of the currently open
                                        // file; a null or blank folder leaves the dialog's
                                        // default.
                                        string initialDirectory = Path.GetDirectoryName(GuiData.Instance.CurrentFileName);
                                        if (!string.IsNullOrWhiteSpace(initialDirectory))
                                        {
                                            fileDialog.InitialDirectory = initialDirectory;
                                        }

                                        System.Windows.Forms.DialogResult result = System.Windows.Forms.DialogResult.Abort;
                                        // The busy indicator is suppressed only while the save
                                        // dialog is open; disposing the suppressor ends that.
                                        using (GuiData.Instance.Settings.TargetBusyIndicator.CreateSuppressor())
                                        {
                                            result = fileDialog.ShowDialog();
                                        }

                                        // Any result other than OK skips saving, but the reset
                                        // still continues.
                                        if (System.Windows.Forms.DialogResult.OK == result)
                                        {
                                            try
                                            {
                                                projectFile.Save(fileDialog.FileName, true);
                                            }
                                            catch (Exception e)
                                            {
                                                Logger.Error("Saving the target configuration as project file failed, \"{0}\".", e.Message);
                                                GuiData.Instance.Settings.TargetBusyIndicator.Hide();
                                                MsgBox.Show(e.Message, Resource.GuiStationReset, MessageBoxButton.OK, MessageBoxImage.Error);
                                                this.myCommunication.Terminate();
                                                // A failed save aborts the reset: break leaves the
                                                // switch, so the empty project is never loaded.
                                                break;
                                            }
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        Logger.Error("Creating project file from target configuration failed, \"{0}\".", e.Message);
                                    }

                                    // NOTE: Load and run empty project on target to reset station.
                                    this.myIsWaitingForStationReset = true;
                                    // Loading an empty project is what resets the station;
                                    // OnSetState picks up the reply.
                                    this.myCommunication.LoadProjectToTarget(new byte[0]);
                                }
                                break;
                        }
                    })
                    );
            }
        }

        public void OnGetGateway(int moduleIndex, GatewayDeviceConfig gatewayDeviceConfig)
        {
        }

        /// <summary>
        /// Not dispatched, so it runs on the calling thread. The flag tells OnGetStatus that this
        /// status request belongs to the reset.
        /// </summary>
        public void OnGetLogin(Login login)
        {
            this.myCommunication.GetTargetStatus();
            this.myDoResetStationFlag = true;
        }

        public void OnGetMacAddress(MacAddress macAddress)
        {
        }

        public void OnGetOnlineData(byte[] tempVector, byte[] onlineData)
        {
        }

        /// <summary>
        /// Formats the code as build, week and year with 5, 2 and 3 digits, then the last-login
        /// timestamp as 8 hex digits. For example, build 42, week 7, year 19 and timestamp 0x1A2B
        /// give "00042.07.019 00001A2B".
        /// </summary>
        public void OnGetStationCode(Login login, SerialNumber serialNumber)
        {
            if (Application.Current != null)
            {
                Application.Current.Dispatcher.BeginInvoke(
                    (Action)(() =>
                    {
                        Logger.Info("Station code, build = {0}, week = {1}, year = {2}, last-login = 0x{3:X08}", serialNumber.Build, serialNumber.Week, serialNumber.Year, login.LastLoginTimestamp);
                        this.myStationCode.Text = string.Format("{0:D05}.{1:D02}.{2:D03} {3:X08}", serialNumber.Build, serialNumber.Week, serialNumber.Year, login.LastLoginTimestamp);
                    })
                    );
            }
        }

        /// <summary>
        /// Status replies outside a reset are ignored. If PrepareTargetTask succeeds, the
        /// configuration is requested and arrives in OnGetBlob; otherwise the connection is
        /// terminated.
        /// </summary>
        public void OnGetStatus(SystemOperatingState operatingState)
        {
            if (this.myDoResetStationFlag)
            {
                this.myDoResetStationFlag = false;

                if (Application.Current != null)
                {
                    Application.Current.Dispatcher.BeginInvoke(
                        (Action)(() =>
                        {
                            if (CommunicationUtil.PrepareTargetTask(this.myCommunication, operatingState, false, Resource.GuiTargetResetStation))
                            {
                                this.myCommunication.GetTargetConfig();
                            }
                            else
                            {
                                this.myCommunication.Terminate();
                            }
                        })
                        );
                }
            }
        }

        public void OnGetTargetUsersData(TargetUsersData targetUsersData)
        {
        }

        public void OnGetVerifyConfiguration(VerifyConfiguration verifyConfiguration)
        {
        }

        public void OnGetVersion(
            int moduleIndex,
            ModuleTypeCode moduleTypeCode,
            SerialNumber serialNumber,
            ModuleVersionCode moduleVersionCode,
            HardwareVersionAndSoftwareCrc hardwareVersionAndSoftwareCrc)
        {
        }

        public void OnGetVersionStation(ModuleVersionCodeExtended moduleVersionCodeExtended, SdCardInfo sdCardInfo)
        {
        }

        public void OnLedMonitorUpdated(LedMonitorStation ledMonitor)
        {
        }

        /// <summary>
        /// Any state reply while waiting counts as the reset having succeeded.
        /// </summary>
        public void OnSetState(SystemOperatingState operatingState)
        {
            if (Application.Current != null)
            {
                Application.Current.Dispatcher.BeginInvoke(
                    (Action)(() =>
                        {
                            if (this.myIsWaitingForStationReset)
                            {
                                GuiData.Instance.Settings.TargetBusyIndicator.Hide();

                                MsgBox.Show(Resource.GuiStationResetSuccessText, Resource.GuiStationReset, MessageBoxButton.OK, MessageBoxImage.Information);

                                this.myIsWaitingForStationReset = false;
                                this.myCommunication.Terminate();

                                this.Close();
                            }
                        })
                    );
            }
        }

        public void OnSignaled()
        {
        }

        /// <summary>
        /// Disposal waits for the terminated state, so every Terminate call elsewhere ends here,
        /// where the busy indicator is also hidden.
        /// </summary>
        public void OnStateChanged(StateTypes state)
        {
            if (Application.Current != null)
            {
                Application.Current.Dispatcher.BeginInvoke(
                    (Action)(() =>
                        {
                            if (StateTypes.ConnectionTerminated == state)
                            {
                                GuiData.Instance.Settings.TargetBusyIndicator.Hide();
                                this.myCommunication.Dispose();
                            }
                        })
                    );
            }
        }

        public void OnTargetTimeRefreshed()
        {
        }

        public void OnSdoReceived(TimeSpan time)
        {
        }

        #endregion

        private void CancelButtonClicked(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Initiate, the request and Terminate are issued back to back. The code arrives later in
        /// OnGetStationCode, and the busy indicator is hidden when termination is reported.
        /// </summary>
        private void GetStationCodeButtonClicked(object sender, RoutedEventArgs e)
        {
            GuiData.Instance.Settings.TargetBusyIndicator.Show(Resource.GuiBusyTextTargetGetStationCode);

            this.myCommunication = new MeldaRo.Communication.CommunicationLayer.Communication(this.Station, this);
            this.myCommunication.Initiate();
            this.myCommunication.GetStationCode();
            this.myCommunication.Terminate();
        }

        private void ResetButtonClicked(object sender, RoutedEventArgs e)
        {
            GuiData.Instance.Settings.TargetBusyIndicator.Show(Resource.GuiBusyTextTargetResetStation);

            this.myCommunication = new MeldaRo.Communication.CommunicationLayer.Communication(this.Station, this);
            this.myCommunication.Initiate();

            // NOTE: hash user given password
            byte[] hashedPassword = Encryption.GetHash(this.myPasswordBox.Password);
            this.myCommunication.LoginTarget("service", MeldaRo.ProjectConfiguration.Target.User.UserId.BribeliaService, hashedPassword, false);
        }
    }
}
