/*
 * Receives the communication layer's feedback, updates the station, user and view-model state from
 * it, and passes each event on to the activity tracker. Most callbacks post their work to the WPF
 * dispatcher with BeginInvoke, so they return before that work runs and do nothing when no
 * Application exists. OnGetMacAddress, OnSdoReceived and the SD-card flag in OnGetVersionStation
 * run directly on the calling thread. OnGetLogin matches against the list that
 * OnGetTargetUsersData builds, and HandleStatus reads the SD-card flag that OnGetVersionStation
 * sets. CommunicationUtil shows errors and asks the user to confirm before a target task that
 * would stop execution or drop verification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using NLog;
using MeldaRo.Communication.CommunicationLayer.CyclicCommands;
using MeldaRo.Communication.Interfaces;
using MeldaRo.Gui.Resources;
using MeldaRo.Gui.Views.Dialog;
using MeldaRo.ProjectConfiguration;
using MeldaRo.ProjectConfiguration.Resources;
using MeldaRo.ProjectConfiguration.Target.Sdo;
using MeldaRo.Tools;
using Resource = MeldaRo.Gui.Resources.Resource;

namespace MeldaRo.Gui.Communication
{
	internal class CommunicationCallbacks : ICommunicationLayerFeedback
	{
		private readonly CommunicationActivities myActivities;
		private readonly CommunicationViewModel myCommunication;
		/// <summary>
		/// Rolling window of recent SDO round-trip times; OnSdoReceived caps it at 11 entries and
		/// averages it.
		/// </summary>
		private readonly List<TimeSpan> myLastSdoReceiveTimes = new List<TimeSpan>();
		/// <summary>
		/// Holds the error being handled while HandleError runs, so the same error posted again
		/// during that time is not shown twice; reset to NoError afterwards.
		/// </summary>
		private ErrorTypes myLastError;
		/// <summary>
		/// Built by OnGetTargetUsersData and searched by OnGetLogin, so the users data must arrive
		/// before the login.
		/// </summary>
		private List<UserConfigurationViewModel> myTargetUsers;

		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		public CommunicationCallbacks(CommunicationActivities activities, CommunicationViewModel communicationViewModel)
		{
			this.myCommunication = communicationViewModel;
			this.myActivities = activities;
		}

		/// <summary>
		/// Set off the dispatcher in OnGetVersionStation; HandleStatus uses it to gate verifying
		/// and network configuration.
		/// </summary>
		internal bool IsSdCardWritableFlag { get; private set; }

		/// <summary>
		/// Marks that a voltage-drop message was already added, so each drop is reported once.
		/// </summary>
		internal bool LowVoltageIsActive { get; set; }

		public void OnErrorOccured(ErrorTypes error)
		{
			if (Application.Current != null)
			{
				Application.Current.Dispatcher.BeginInvoke(new Action(() =>
				{
					GuiData.Instance.Settings.TargetBusyIndicator.Hide();

					// If HandleError shows a dialog, a repeat of the same error posted meanwhile
					// sees myLastError equal and skips the display, but still reaches the
					// activities below.
					if (this.myLastError != error)
					{
						this.myLastError = error;

						CommunicationUtil.HandleError(error);

						this.myLastError = ErrorTypes.NoError;
					}

					// Forwarded for every error, whether or not it was displayed.
					this.myActivities.OnErrorOccured(error);
				}));
			}
		}

		public void OnGetBlob(SdoTypes sdoType, byte[] binaryData, BlobMetaData metaData)
		{
			if (Application.Current != null)
			{
				Application.Current.Dispatcher.BeginInvoke(new Action(() =>
				{
					switch (sdoType)
					{
						case SdoTypes.CommunicationConfig:
							// The blob is UTF-8 text holding the network configuration.
							this.myCommunication.Station.SetNetworkConfiguration(Encoding.UTF8.GetString(binaryData));

							break;
						case SdoTypes.DiagnosisDataFull:
						case SdoTypes.DiagnosisDataIncremental:
							// Time only, 24-hour clock, hour without a leading zero, e.g.
							// "9:05:07".
							this.myCommunication.DiagnosisUpdateTime = DateTime.Now.ToString("H:mm:ss");
							Logger.Info("Received Diagnostic data, type: {0}", sdoType);
							// Lines are split on CRLF; empty lines, such as the one after a final
							// CRLF, and header lines are skipped.
							foreach (var line in Encoding.UTF8.GetString(binaryData).Split(new[] {"\r\n"}, StringSplitOptions.None))
							{
								if (!string.IsNullOrEmpty(line) && !DiagnosticMessageViewModel.IsHeader(line))
								{
									// A line that cannot be parsed is logged and dropped; the
									// remaining lines are still added.
									try
									{
										this.myCommunication.Station.DiagnosticMessages.AddMessage(new DiagnosticMessageViewModel(line));
									}
									catch (Exception)
									{
										Logger.Error("Corrupt diagnosis message from target: {0}", line);
									}
								}
							}

							break;
						}

					// Every blob type is forwarded, including those the switch ignores.
					this.myActivities.OnGetBlob(sdoType, binaryData, metaData);
				}));
			}
		}

		public void OnGetGateway(int moduleIndex, GatewayDeviceConfig gatewayDeviceConfig)
		{
			if (Application.Current != null)
			{
				Application.Current.Dispatcher.BeginInvoke(new Action(() => { this.myActivities.OnGetGateway(moduleIndex, gatewayDeviceConfig); }));
			}
		}

		public void OnGetLogin(Login login)
		{
			if (Application.Current != null)
			{
				Application.Current.Dispatcher.BeginInvoke(new Action(() =>
				{
					this.myActivities.OnGetLogin(login);

                    // Diagnostic messages from a previous session are cleared on each login.
                    this.myCommunication.Station.DiagnosticMessages.Clear();
                    
					// The user name bytes are UTF-8 with NUL padding, which is trimmed off both
					// ends before comparing with LoginName.
					var loginUser = this.myTargetUsers.FirstOrDefault(a => a.LoginName == Encoding.UTF8.GetString(login.UserName).Trim('\0'));

					if (loginUser != null)
					{
						GuiData.Instance.UserManagement.Login(loginUser);

						Logger.Info("User successfully logged in, user-name = \"{0}\", user-id = {1}.", login.UserNameString, login.UserId);
					}
					else if (myTargetUsers.Count > 0)
					{
						// With no name match, the first entry of the list is logged in; that is
						// the first user with a non-blank name.
						GuiData.Instance.UserManagement.Login(myTargetUsers[0]);

						Logger.Info("Anonymous user logged in");
					}
					else
					{
						GuiData.Instance.UserManagement.Logout();
					}

					// The GUI login above still happens; a user without ReadTarget then has the
					// connection disposed and an error shown.
					if (!login.UserRights.ReadTarget)
					{
						this.myCommunication.Station.Communication.Dispose();
						MeldaRoError.Create(ErrorTypes.ConnectionCutDueToUserRights).Show();
					}
				}));
			}
		}

		public void OnGetMacAddress(MacAddress macAddress)
		{
			// Not dispatched; the view model is written on the calling thread.
			this.myCommunication.Station.NetworkConfiguration.MacAddress = macAddress.ToString();
		}

		public void OnGetOnlineData(byte[] tempVector, byte[] onlineData)
		{
			if (Application.Current != null)
			{
				Application.Current.Dispatcher.BeginInvoke(new Action(() =>
				{
					MeldaRo.NativeMethods.LiveDataAnalyser.Instance.SetLiveData(tempVector, onlineData);
				}));
            }
		}

		public void OnGetStationCode(Login login, SerialNumber serialNumber)
		{
		}

		public void OnGetStatus(SystemOperatingState operatingState)
		{
			if (Application.Current != null)
			{
				Application.Current.Dispatcher.BeginInvoke(new Action(() => { HandleStatus(operatingState); }));
			}
		}

		public void OnGetTargetUsersData(TargetUsersData targetUsersData)
		{
			if (Application.Current != null)
			{
				Application.Current.Dispatcher.BeginInvoke(new Action(() =>
				{
					this.myCommunication.Users.Clear();

					// A new list replaces the old one on every update, as the visible Users list
					// is cleared.
					this.myTargetUsers = new List<UserConfigurationViewModel>();

					// Counts every target slot, including blank ones, so the first-user flag goes
					// to slot 0 only; if slot 0 is blank, no entry gets it.
					var userIndex = 0;
					foreach (var targetUser in targetUsersData.Users)
					{
						var userName = targetUser.NameString;
						var readTarget = targetUser.Rights.ReadTarget;
						if (!string.IsNullOrWhiteSpace(userName))
						{
							string localizedName = null;
							// For the standard users file, the first word of the name picks a
							// resource, e.g. "Admin 2" looks up "ConfigurationAdmin"; a missing
							// resource leaves localizedName null.
							if (this.myActivities.LastOperatingState.IsStandardUsersDatActive())
							{
								var nameSplit = userName.Split(' ');
								localizedName = UsernamesResources.ResourceManager.GetString("Configuration" + nameSplit[0]);
                                Logger.Info("Standard users.dat Localized: {0} to {1}", userName, localizedName);
							}
							// All non-blank users go into myTargetUsers for login matching, but
							// only those with ReadTarget appear in the visible list; each list
							// gets its own instance.
							this.myTargetUsers.Add(new UserConfigurationViewModel(targetUser, userIndex == 0, localizedName));
							if (readTarget)
							{
								this.myCommunication.Users.Add(new UserConfigurationViewModel(targetUser, userIndex == 0, localizedName));
							}
						}

						userIndex++;
					}

					this.myActivities.DoActivityTargetLogin(this.myTargetUsers);
				}));
			}
		}

		public void OnGetVerifyConfiguration(VerifyConfiguration verifyConfiguration)
		{
		}

		public void OnGetVersion(int moduleIndex, ModuleTypeCode moduleTypeCode, SerialNumber serialNumber, ModuleVersionCode moduleVersionCode, HardwareVersionAndSoftwareCrc hardwareVersionAndSoftwareCrc)
		{
			if (Application.Current != null)
			{
				Application.Current.Dispatcher.BeginInvoke(new Action(() =>
				{
					this.myActivities.OnGetVersion(moduleIndex, moduleTypeCode, serialNumber, moduleVersionCode, hardwareVersionAndSoftwareCrc);

					// The module is found by HardwareModuleId; if none matches, the update is
					// skipped.
					GuiData.Instance.Project.CurrentStation.Modules.FirstOrDefault(item => moduleIndex == item.HardwareModuleId)
					    ?.UpdateVersion(moduleTypeCode, serialNumber, moduleVersionCode, hardwareVersionAndSoftwareCrc);

					// The module at index 0 decides HasCpuNetwork: true only for the two Ethernet
					// CPU types.
					if (moduleIndex == 0)
					{
						GuiData.Instance.Project.CurrentStation.NetworkConfiguration.HasCpuNetwork = moduleTypeCode.ModuleType == Global.Contracts.ModuleTypes.CpuWithEthernet ||
						                                                                            moduleTypeCode.ModuleType == Global.Contracts.ModuleTypes.CpuWithEthernetAndIndustrialIp;
					}
				}));
			}
		}

		public void OnGetVersionStation(ModuleVersionCodeExtended moduleVersionCodeExtended, SdCardInfo sdCardInfo)
		{
			// Set before dispatching, so HandleStatus sees it even if it runs before the posted
			// work.
			this.IsSdCardWritableFlag = !sdCardInfo.IsWriteProtect;

			if (Application.Current != null)
			{
				Application.Current.Dispatcher.BeginInvoke(new Action(() =>
				{
					this.myActivities.OnGetVersionStation(moduleVersionCodeExtended, sdCardInfo);

					GuiData.Instance.Project.CurrentStation.HardwareModules.CpuModule?.UpdateVersionStation(moduleVersionCodeExtended, sdCardInfo);
				}));
			}
		}

		public void OnLedMonitorUpdated(LedMonitorStation ledMonitor)
		{
			if (Application.Current != null)
			{
				Application.Current.Dispatcher.BeginInvoke(new Action(() => { LedMonitor.Update(ledMonitor); }));
			}
		}

		public void OnSdoReceived(TimeSpan time)
		{
			// The oldest entry is removed only when more than 10 are held, so after the add there
			// are at most 11: 11 → 10 → 11.
			if (this.myLastSdoReceiveTimes.Count > 10)
			{
				this.myLastSdoReceiveTimes.RemoveAt(0);
			}

			this.myLastSdoReceiveTimes.Add(time);

			// The average is truncated to whole milliseconds, e.g. 47.8 → 47.
			var average = (int)this.myLastSdoReceiveTimes.Average(span => span.TotalMilliseconds);

			// Rounded down to a multiple of 10 by integer division: 47 → 4 → 40.
			this.myCommunication.ReceiveTime = (average/10)*10;
		}

		public void OnSetState(SystemOperatingState operatingState)
		{
			if (Application.Current != null)
			{
				Application.Current.Dispatcher.BeginInvoke(new Action(() =>
				{
					this.myActivities.OnSetState(operatingState);

					// HandleStatus sets IsRunning by the same rule when a status arrives.
					this.myCommunication.IsRunning = operatingState.IsExecuting() || operatingState.IsForce();
				}));
			}
		}

		public void OnSignaled()
		{
			if (Application.Current != null)
			{
				Application.Current.Dispatcher.BeginInvoke(new Action(() =>
				{
					this.myActivities.OnSignaled();

					// Commands are enabled only once the current activity is the hardware refresh;
					// nothing here sets the flag back to false.
					if (CommunicationActivities.ActivityTypes.HardwareRefreshed == this.myActivities.CurrentActivity)
					{
						this.myCommunication.CanTargetExecuteCommands = true;
					}
				}));
			}
		}

		public void OnStateChanged(StateTypes state)
		{
			if (Application.Current != null)
			{
				Application.Current.Dispatcher.BeginInvoke(new Action(() =>
				{
					Logger.Info("New communication state: {0}", state);

					if (StateTypes.ConnectionTerminated == state)
					{
						GuiData.Instance.Settings.TargetBusyIndicator.Hide();
					}

					// Any state other than ConnectionEstablished counts as disconnected.
					this.myCommunication.IsConnected = state == StateTypes.ConnectionEstablished;
				}));
			}
		}

		public void OnTargetTimeRefreshed()
		{
			if (Application.Current != null)
			{
				Application.Current.Dispatcher.BeginInvoke(new Action(() =>
				{
					MsgBox.Show(Resource.GuiTargetTimeSuccessfullyRefreshed, string.Empty, MessageBoxButton.OK, MessageBoxImage.Information);
				}));
			}
		}

		private void HandleStatus(SystemOperatingState operatingState)
		{
			// Called first; the checks below read myActivities.LastOperatingState rather than the
			// operatingState argument.
			this.myActivities.OnGetStatus(operatingState);

			if (!LowVoltageIsActive && myActivities.LastOperatingState.IsVoltageDropDetected())
			{
				// The timestamp is whole seconds since 1970-01-01, computed from local time.
				this.myCommunication.Station.DiagnosticMessages.AddMessage(new DiagnosticMessageViewModel(String.Format(Resource.GuiVoltageDropoutDiagnosisMessage, (ulong)(DateTime.Now - new DateTime(1970, 1, 1)).TotalSeconds)));
				LowVoltageIsActive = true;
			}

			// Clearing the flag once the drop is gone lets a later drop add a new message.
			if (LowVoltageIsActive && !myActivities.LastOperatingState.IsVoltageDropDetected())
			{
				LowVoltageIsActive = false;
			}

			var station = GuiData.Instance.Project.CurrentStation;

			var cpu = station.HardwareModules.CpuModule;
			if (cpu != null)
			{
				cpu.OperatingState = operatingState.OperatingStateSafetyController1;
				cpu.IsVerified = operatingState.IsVerified();
				cpu.IsHardwareMatching = operatingState.IsHardwareMatching();

				this.myCommunication.IsHardwareMatching = operatingState.IsHardwareMatching();
			}

			// Verify is allowed when executing or idle, or when configuration is required, the
			// hardware does not match and the project config is valid; in every case the SD card
			// must be writable.
			this.myCommunication.CanVerify = (operatingState.IsExecuting() || operatingState.IsIdle() || (operatingState.IsConfigRequired() && !operatingState.IsHardwareMatching() && operatingState.IsProjectConfigValid())) && this.IsSdCardWritableFlag;
			this.myCommunication.CanForce = operatingState.IsIdle() || operatingState.IsForce();
			this.myCommunication.IsRunning = operatingState.IsExecuting() || operatingState.IsForce();
			// True only when OperatingTime is strictly above 65000.
			this.myCommunication.IsTimeForForceExpired = operatingState.TicketSafetyController1.OperatingTime > 65000;

			// Network configuration needs a target that is neither executing nor forcing, a user
			// with WriteTarget and a writable SD card.
			station.NetworkConfiguration.IsNetworkConfigurationAllowed = !operatingState.IsExecuting() && !operatingState.IsForce() && GuiData.Instance.UserManagement.CurrentUser.WriteTarget && IsSdCardWritableFlag;
			station.NetworkConfiguration.CanRefreshTargetTime = !operatingState.IsForce() && !operatingState.IsCriticalFault() && GuiData.Instance.UserManagement.CurrentUser.ReadDiagnostic;

			// A changed system configuration triggers a new request for the communication config
			// from the target.
			if (operatingState.HasSystemConfigChanged())
			{
				Logger.Info("System configuration of target has changed -> reload");
				this.myCommunication.Station.Communication.GetCommunicationConfigFromTarget();
			}
		}
	}

	internal static class CommunicationUtil
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        internal static void HandleError(ErrorTypes error)
        {
			// Errors that count as OK are only logged, never shown to the user.
			if (error.IsOk())
            {
                Logger.Info("{0} is raised as an error!", error);
            }
            else
            {
                error.Show();
            }
        }

        /// <summary>
        /// Returns whether a target task may go ahead. An ambiguous state refuses without asking.
        /// Otherwise the user is asked only if the target is executing or verification would be
        /// lost; on OK, execution is stopped and, if needed, the host project's verified token is
        /// reset.
        /// </summary>
        internal static bool PrepareTargetTask(ICommunicationLayerCommand communication, SystemOperatingState operatingState, bool considerHostProject, string targetTaskDescription)
        {
            var commandAllowed = true;

            if (operatingState.IsOperatingStateNonambiguous())
            {
                var hostProjectVerified = GuiData.Instance.Project.IsVerified;

                var operatingStateIsExecuting = operatingState.IsExecuting();

				// With considerHostProject, verification counts as lost only when the target is
				// verified and the host project is not; without it, whenever the target is
				// verified.
				var notChecked = considerHostProject ? operatingState.IsVerified() && !hostProjectVerified
													 : operatingState.IsVerified();

                Logger.Info("Preparing '{0}', drop-executing = {1}, drop-verified = {2}, SC1-flags = 0x{3:X} ({3}), , SC2-flags = 0x{4:X} ({4}), state-flags = 0x{5:X} ({5})", targetTaskDescription, operatingStateIsExecuting, notChecked, operatingState.OperatingStateSafetyController1, operatingState.OperatingStateSafetyController2, operatingState.StatusSystem);

                if (operatingStateIsExecuting || notChecked)
                {
                    var stringBuilder = new StringBuilder();
                    if (operatingStateIsExecuting)
                    {
                        stringBuilder.AppendFormat("{0}{1}", Resource.GuiTargetTaskHintStopOperation, Environment.NewLine);
                    }
                    if (notChecked)
                    {
                        stringBuilder.AppendFormat("{0}{1}", Resource.GuiTargetTaskHintLooseVerification, Environment.NewLine);
                    }

                    // The confirmation question follows the hints after a blank line.
                    stringBuilder.AppendFormat("{0}{1}", Environment.NewLine, Resource.GuiTargetTaskConfirmation);

					MessageBoxResult result;
					// The busy indicator is held back only while the dialog is open, via the using
					// scope.
					using (GuiData.Instance.Settings.TargetBusyIndicator.CreateSuppressor())
					{
						result = MsgBox.Show(stringBuilder.ToString(), targetTaskDescription, MessageBoxButton.OKCancel, MessageBoxImage.Question);
					}

					// Only OK allows the task; Cancel or closing the box returns false.
					commandAllowed = MessageBoxResult.OK == result;

                    if (commandAllowed)
                    {
                        if (operatingStateIsExecuting)
                        {
                            communication.SetRunningMode(false);
                        }

                        // The host token is reset only when the host project was taken into
                        // account.
                        if (considerHostProject && notChecked)
                        {
                            GuiData.Instance.Project.ResetVerifiedToken();
                        }
                    }
                }
            }
            else
            {
                Logger.Error("Aborting '{0}' cause target operating state is ambiguous, SC1 = {1}, SC2 = {2}.", targetTaskDescription, operatingState.OperatingStateSafetyController1, operatingState.OperatingStateSafetyController2);
                commandAllowed = false;
            }

            return commandAllowed;
        }
    }
}
