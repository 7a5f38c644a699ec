/*
 * Drives the host side of a target connection as a state machine over ActivityTypes, covering
 * login, project synchronization, hardware readout, verification and project download. The On*
 * methods receive target data such as status, blobs, versions and login replies. Each one checks
 * CurrentActivity and then stores data in the HardwareScan, advances with SetNextActivity, or asks
 * the user through a dialog. SetNextActivity chains follow-up requests, so a successful login runs
 * on into synchronization and then a hardware refresh without further calls. Errors, cancellations
 * and finished tasks fall back to HardwareRefreshed, the idle state, and the failure paths often
 * dispose the station's communication. Verification progress lives in one VerifyData instance that
 * CommunicationActivitiesUtil also writes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using MeldaRo.Communication.CommunicationLayer.CyclicCommands;
using MeldaRo.Communication.Interfaces;
using MeldaRo.Gui.Resources;
using MeldaRo.Gui.Views.Dialog;
using MeldaRo.ProjectConfiguration;
using MeldaRo.ProjectConfiguration.Target.Hardware;
using MeldaRo.ProjectConfiguration.Target.Protocol;
using MeldaRo.ProjectConfiguration.Target.Sdo;
using MeldaRo.Tools;
using MeldaRo.Tools.Safe;


namespace MeldaRo.Gui.Communication
{
    internal sealed class CommunicationActivities
    {
        /// <summary>
        /// Limit handed to the counter that decides, in OnErrorOccured, when repeated
        /// InvalidPassword errors end the connection instead of offering another login dialog; it
        /// is also written to the log.
        /// </summary>
        private const int MaxInvalidPasswordCount = 3;

        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Reset each time login starts (SetNextActivity to TargetLoginExecuting) and advanced once
        /// per InvalidPassword error during that login.
        /// </summary>
        private readonly CounterInterval myInvalidPasswordCounter = new CounterInterval(MaxInvalidPasswordCount) { IsEnabled = true };

        /// <summary>
        /// Carries the verify type, the expected CRC and the timeout from DoActivityVerify through
        /// the status polls to the final blob comparison.
        /// </summary>
        private readonly VerifyData myVerifyData = new VerifyData();

        /// <summary>
        /// Filled piece by piece by OnGetVersion, OnGetGateway and OnGetVersionStation, and reset
        /// before each hardware read so old modules do not remain; also used to build a new project
        /// from hardware.
        /// </summary>
        private HardwareScan myHardwareScan = new HardwareScan();

        /// <summary>
        /// The "-ing" values mark a request that is still outstanding and decide how incoming
        /// replies are routed; HardwareRefreshed is the idle state that errors and finished tasks
        /// return to.
        /// </summary>
        internal enum ActivityTypes
        {
            TargetLoginExecuting,
            TargetLoginExecuted,
            ProjectsSynchronizing,
            ProjectsSynchronized,
            HardwareProjectCreating,
            HardwareProjectCreated,
            HardwareRefreshing,
            HardwareRefreshed,
            ProjectVerifying,
            ProjectVerified,
            ProjectUpdating
        }

        /// <summary>
        /// Normally changed through SetNextActivity; OnErrorOccured, SelectProject on Cancel, and
        /// TerminateCommunication assign it directly, so the entry actions in SetNextActivity do
        /// not run on those paths.
        /// </summary>
        internal ActivityTypes CurrentActivity { get; private set; }

        /// <summary>
        /// Written by OnGetStatus and OnSetState; OnSignaled and IsVerifyInSync read project
        /// validity, hardware match and verify state from it, so they see only the most recent
        /// status received.
        /// </summary>
        internal SystemOperatingState LastOperatingState { get; set; }

        /// <summary>
        /// When true, a project mismatch found during synchronization ends the connection instead
        /// of opening the project selection dialog.
        /// </summary>
        internal bool IsReconnect { private get; set; }

        public HardwareScan HardwareScan
        {
            get
            {
                return myHardwareScan;
            }
            set
            {
                myHardwareScan = value;
            }
        }

        /// <summary>
        /// Checked once after a successful verification to switch force mode on, then cleared.
        /// </summary>
        public bool IsForceModePrebooked { get; set; }

        /// <summary>
        /// Cleans up according to the activity the error interrupted, then moves to
        /// HardwareRefreshed. The one exception is a wrong password that is still under the limit,
        /// which keeps login running. The direct assignment skips the entry actions in
        /// SetNextActivity, so the busy indicator is hidden here only in the verifying case.
        /// </summary>
        public void OnErrorOccured(ErrorTypes error)
        {
            var nextActivity = ActivityTypes.HardwareRefreshed;

            switch (CurrentActivity)
            {
                case ActivityTypes.ProjectVerifying:
                    GuiData.Instance.Settings.TargetBusyIndicator.Hide();
                    myVerifyData.VerifyTimeout.IsEnabled = false;
                    break;
                case ActivityTypes.ProjectsSynchronizing:
                case ActivityTypes.ProjectsSynchronized:
                case ActivityTypes.HardwareRefreshing:
                    // During synchronization or refresh, only terminating errors drop the
                    // connection; other errors just return to the idle state.
                    if (error.IsTerminateReason())
                    {
                        GuiData.Instance.Project.CurrentStation.Communication.Dispose();
                    }
                    break;
                case ActivityTypes.TargetLoginExecuting:
                    if (ErrorTypes.InvalidPassword == error)
                    {
                        // Each wrong password advances the counter; once it reports elapsed, the
                        // connection is disposed instead of showing the dialog again.
                        myInvalidPasswordCounter.Process();

                        if (myInvalidPasswordCounter.IsElapsed)
                        {
                            Logger.Warn("Invalid password was entered {0} times.", MaxInvalidPasswordCount);
                            GuiData.Instance.Project.CurrentStation.Communication.Dispose();
                        }
                        else
                        {
                            // Staying in TargetLoginExecuting lets OnGetLogin still accept a login
                            // reply after the retry.
                            nextActivity = ActivityTypes.TargetLoginExecuting;
                            using (GuiData.Instance.Settings.TargetBusyIndicator.CreateSuppressor())
                            {
                                new ConnectedUserLoginDialog().ShowDialog();
                            }
                        }
                    }
                    break;
            }

            // Logged before the assignment so that both the interrupted and the new activity
            // appear.
            Logger.Error("A communication error occurred, reason = {0}, now switching from \"{1}\" to \"{2}\".", error, CurrentActivity, nextActivity);
            CurrentActivity = nextActivity;
        }

        /// <summary>
        /// Only project-configuration blobs are handled. The same blob means the target's project
        /// during synchronization, and the confirmation of a finished verification in
        /// ProjectVerified.
        /// </summary>
        public void OnGetBlob(SdoTypes sdoType, byte[] binaryData, BlobMetaData metaData)
        {
            if (SdoTypes.ProjectConfig == sdoType)
            {
                switch (CurrentActivity)
                {
                    case ActivityTypes.ProjectsSynchronizing:
                        OnGetBlobProjectSynchronizing(binaryData);
                        break;
                    case ActivityTypes.ProjectVerified:
                        OnGetBlobProjectVerified(binaryData);
                        break;
                }
            }
        }

        public void OnGetGateway(int moduleIndex, GatewayDeviceConfig gatewayDeviceConfig)
        {
            // Only gateway module indices may store a gateway configuration; any other index
            // throws.
            if (!PeerId.IsGatewayModule(moduleIndex))
            {
                throw new MeldaRoException("Current module index {0} is no Gateway-Module.", moduleIndex);
            }

            myHardwareScan.Modules[moduleIndex].GatewayDefaultConfig = gatewayDeviceConfig;
        }

        public void OnGetLogin(Login login)
        {
            // Login replies outside a login are ignored. A successful login chains into
            // synchronization through SetNextActivity.
            if (ActivityTypes.TargetLoginExecuting == CurrentActivity)
            {
                SetNextActivity(ActivityTypes.TargetLoginExecuted);
            }
        }

        public void OnGetStatus(SystemOperatingState operatingState)
        {
            // Stored before dispatching, so the handlers and any later OnSignaled work with this
            // state.
            LastOperatingState = operatingState;

            switch (CurrentActivity)
            {
                case ActivityTypes.ProjectsSynchronizing:
                    OnGetStatusProjectsSynchronizing(operatingState);
                    break;
                case ActivityTypes.ProjectVerifying:
                    OnGetStatusProjectVerifying(operatingState);
                    break;
            }
        }

        /// <summary>
        /// Overwrites the identity fields of the scanned module at moduleIndex; the index must lie
        /// within the scan's Modules.
        /// </summary>
        public void OnGetVersion(int moduleIndex, ModuleTypeCode moduleTypeCode, SerialNumber serialNumber, ModuleVersionCode moduleVersionCode, HardwareVersionAndSoftwareCrc hardwareVersionAndSoftwareCrc)
        {
            var hardwareModule = myHardwareScan.Modules[moduleIndex];

            hardwareModule.TypeCode = moduleTypeCode;
            hardwareModule.VersionCode = moduleVersionCode;
            hardwareModule.SerialNumber = serialNumber;
            hardwareModule.HardwareVersion = hardwareVersionAndSoftwareCrc;
        }

        public void OnGetVersionStation(ModuleVersionCodeExtended moduleVersionCodeExtended, SdCardInfo sdCardInfo)
        {
            myHardwareScan.VersionCodeExtended = moduleVersionCodeExtended;
            myHardwareScan.SdCard = sdCardInfo;
        }

        /// <summary>
        /// Records the state, and hides the busy indicator only when no task is running.
        /// </summary>
        public void OnSetState(SystemOperatingState operatingState)
        {
            LastOperatingState = operatingState;

            if (ActivityTypes.HardwareRefreshed == CurrentActivity)
            {
                GuiData.Instance.Settings.TargetBusyIndicator.Hide();
            }
        }

        /// <summary>
        /// Completion signal from the target. What it finishes depends on the activity: a project
        /// download (during sync or as an update), a hardware refresh, or the hardware readout for
        /// a new project.
        /// </summary>
        public void OnSignaled()
        {
            switch (CurrentActivity)
            {
                case ActivityTypes.ProjectsSynchronizing:
                case ActivityTypes.ProjectUpdating:
                {
                    var isProjectValid = LastOperatingState.IsProjectConfigValid();
                    LastOperatingState.IsHardwareMatching();

                    var isVerifyInSync = IsVerifyInSync();
                    Logger.Info("Finishing project download, project-valid = {0}, verify-in-sync = {1}", isProjectValid, isVerifyInSync);

                    // After a download, host and target must agree on the verified state;
                    // otherwise the connection is terminated and no start is offered.
                    if (!isVerifyInSync)
                    {
                        TerminateCommunication(ErrorTypes.ProjectDownloadVerifyMismatch);
                    }
                    else
                    {
                        // A download made during sync goes to ProjectsSynchronized, which triggers
                        // a hardware refresh. A download from idle (ProjectUpdating) goes straight
                        // back to HardwareRefreshed.
                        if (ActivityTypes.ProjectsSynchronizing == CurrentActivity)
                        {
                            SetNextActivity(ActivityTypes.ProjectsSynchronized);
                        }
                        else
                        {
                            SetNextActivity(ActivityTypes.HardwareRefreshed);
                        }

                        // For a valid project the user is offered a task start, with No as the
                        // default. The start command runs only if it can execute and the user
                        // answers Yes.
                        if (isProjectValid)
                        {
                            var command = GuiData.Instance.CurrentCommunication.StartCommand;
                            if (command.CanExecute(this))
                            {
                                GuiData.Instance.Settings.TargetBusyIndicator.Hide();
                                if (MsgBox.Show(Resource.GuiTargetTaskStartQuestion, Resource.GuiDownloadProject,
                                                System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question, "", System.Windows.MessageBoxResult.No) ==
                                    System.Windows.MessageBoxResult.Yes)
                                {
                                    command.Execute(this);
                                }
                            }
                        }
                        else
                        {
                            ErrorTypes.ProjectDownloadInvalidProject.Show();
                        }
                    }

                    // Clears any wait-cursor override, whatever the outcome of the download
                    // branch.
                    System.Windows.Input.Mouse.OverrideCursor = null;
                }
                    break;
                case ActivityTypes.HardwareRefreshing:
                    // Periodic data is re-enabled after the readout. A hardware mismatch is only
                    // reported and does not end the connection.
                    GuiData.Instance.Project.CurrentStation.Communication.EnablePeriodicallyData();
                    SetNextActivity(ActivityTypes.HardwareRefreshed);

                    if (!LastOperatingState.IsHardwareMatching())
                    {
                        ErrorTypes.ProjectDownloadHardwareNotMatching.Show();
                    }
                    break;
                // ReSharper disable RedundantCaseLabel
                case ActivityTypes.HardwareProjectCreating:
                    // The new project is built from the scanned hardware. The communication and
                    // the current user are captured before NewProject and handed back afterwards
                    // through Login and TakeCurrentStation.
                    myHardwareScan.DumpToLogger();
                    var communication = GuiData.Instance.Project.CurrentStation.Communication;
                    var user = GuiData.Instance.UserManagement.CurrentUser;
                    using (GuiData.Instance.Settings.TargetBusyIndicator.CreateSuppressor())
                    {
                        GuiData.Instance.NewProject(myHardwareScan, addModules: false);
                    }
                    GuiData.Instance.UserManagement.Login(user);
                    GuiData.Instance.CurrentCommunication.TakeCurrentStation(communication);
                    SetNextActivity(ActivityTypes.HardwareProjectCreated);
                    break;
                default:
                    break;
                // ReSharper restore RedundantCaseLabel
            }
        }

        /// <summary>
        /// Sends the current project file's binary content to the target if PrepareTargetTask
        /// agrees. From idle the activity becomes ProjectUpdating; during sync it stays
        /// ProjectsSynchronizing, so OnSignaled completes the sync. If preparation is refused
        /// during sync the connection is dropped; in any other activity nothing changes.
        /// </summary>
        internal void DoActivityLoadProjectToTarget()
        {
            if (CommunicationUtil.PrepareTargetTask(GuiData.Instance.Project.CurrentStation.Communication, LastOperatingState, true, Resource.GuiDownloadProject))
            {
                if (ActivityTypes.HardwareRefreshed == CurrentActivity)
                {
                    SetNextActivity(ActivityTypes.ProjectUpdating);
                }

                GuiData.Instance.Settings.TargetBusyIndicator.Show(Resource.GuiBusyTextTargetDownloadingProject);
                var blob = GuiData.Instance.Project.GetProjectFile(GuiData.Instance.CurrentFileName).GetBinaryContent();
                GuiData.Instance.Project.CurrentStation.Communication.LoadProjectToTarget(blob);
            }
            else if (ActivityTypes.ProjectsSynchronizing == CurrentActivity)
            {
                GuiData.Instance.Project.CurrentStation.Communication.Dispose();
            }
        }

        /// <summary>
        /// Decides whether host and target hold the same project by comparing the host project hash
        /// with the hash of the received file. A failed parse counts as an empty target hash. A
        /// MeldaRoError raised by the parse is passed on to the selection dialog, while other
        /// exceptions are only logged.
        /// </summary>
        private void OnGetBlobProjectSynchronizing(byte[] binaryData)
        {
            ProjectFile targetProjectFile = null;
            MeldaRoError error = null;
            try
            {
                targetProjectFile = ProjectFile.FromBinary(binaryData);
            }
            catch (MeldaRoError spe)
            {
                Logger.Error(spe.ErrorMessage);
                error = spe;
            }
            catch (Exception ex)
            {
                Logger.Error("Creating project file from target configuration failed, \"{0}\".", ex.Message);
                // ReSharper disable RedundantEmptyObjectOrCollectionInitializer
                // Resharper disable ConstantNullCoalescingCondition
            }
            var hostProjectHash = GuiData.Instance.Project.ProjectHash;
            var targetProjectHash = targetProjectFile == null ? new byte[] { } : targetProjectFile.Hash;
            // Resharper restore ConstantNullCoalescingCondition
            // ReSharper restore RedundantEmptyObjectOrCollectionInitializer

            // synchronization complete, files are the same.
            if (hostProjectHash.SequenceEqual(targetProjectHash))
            {
                // Equal hashes are not enough: the host and target verification flags must also
                // match, and a missing file counts as unverified.
                var isVerifyInSync = targetProjectFile == null ? false : targetProjectFile.VerifiedToken.IsVerified;
                Logger.Info("The target and the host projects are equal, hash is equal, is-verify-in-sync = {0}.", isVerifyInSync);

                // Matching flags finish the sync. On a reconnect a mismatch ends the connection;
                // otherwise the user chooses between upload and download.
                if (GuiData.Instance.Project.IsVerified == isVerifyInSync)
                {
                    SetNextActivity(ActivityTypes.ProjectsSynchronized);
                }
                else if (IsReconnect)
                {
                    TerminateCommunication(ErrorTypes.ProjectSyncFailed);
                }
                else
                {
                    // ask user
                    SelectProject(true, true, targetProjectFile, error);
                }
            }
            else
            {
                Logger.Warn("The target and the host projects are different, target project is-valid = {0}, host-project-hash = \"{1}\", target-project-hash = \"{2}\".",
                    targetProjectFile != null, BitConverter.ToString(hostProjectHash), BitConverter.ToString(targetProjectHash));

                if (IsReconnect)
                {
                    // On a reconnect, the error shown depends on whether the project checker
                    // flagged the host project as invalid.
                    TerminateCommunication(Project.CurrentProject.ProjectChecker.WasInvalid ? ErrorTypes.ProjectDownloadInvalidProject : ErrorTypes.ProjectSyncFailed);
                }
                else
                {
                    // ask user
                    SelectProject(true, true, targetProjectFile, error);
                }
            }
        }

        /// <summary>
        /// Checks that the CRC in the target's verified token equals the CRC the host requested.
        /// For an unverify request CrcTarget stays 0 and SetVerifiedState(false, 0) was sent, so
        /// the token CRC must read 0 to pass. On a match the token is adopted and the activity
        /// returns to idle. On a mismatch, or on any exception, verification is aborted.
        /// </summary>
        private void OnGetBlobProjectVerified(byte[] binaryData)
        {
            try
            {
                GuiData.Instance.Settings.TargetBusyIndicator.Hide();
                var projectFile = ProjectFile.FromBinary(binaryData);

                if (projectFile.VerifiedToken.Crc == myVerifyData.CrcTarget)
                {
                    MsgBox.Show(
                        projectFile.VerifiedToken.IsVerified ? Resource.GuiVerifySuccessText : Resource.GuiUnVerifySuccessText,
                        myVerifyData.VerifyTypeResourceString,
                        System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                    Project.CurrentProject.AcceptVerifiedToken(projectFile.VerifiedToken);
                    SetNextActivity(ActivityTypes.HardwareRefreshed);

                    // Force mode requested during verification is applied only after success; the
                    // flag is cleared first so it takes effect once.
                    if (IsForceModePrebooked)
                    {
                        Logger.Info("Activate force mode due to pre-booked value.");
                        IsForceModePrebooked = false;
                        GuiData.Instance.CurrentCommunication.SetForceMode(activate: true);
                    }
                }
                else
                {
                    Logger.Error("Verification failed due to different checksums, host-CRC = 0x{0:X08}, target-CRC-from-file = 0x{1:X08}.",
                        myVerifyData.CrcTarget, projectFile.VerifiedToken.Crc);
                    AbortVerify(MeldaRoError.Create(ErrorTypes.VerifyFailureReasonCrc, myVerifyData.CrcTarget, projectFile.VerifiedToken.Crc));
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Exception occurred in verification, exception = {0}.", ex.Message);
                AbortVerify(MeldaRoError.Create(ex, ErrorTypes.VerifyException));
            }
        }

        /// <summary>
        /// If the target reports a valid project, its configuration is requested and arrives
        /// through OnGetBlob for the hash comparison. Otherwise the dialog offers no upload, since
        /// there is nothing to take from the target.
        /// </summary>
        private void OnGetStatusProjectsSynchronizing(SystemOperatingState operatingState)
        {
            var systemState = operatingState.StatusSystem;
            Logger.Info("System operating state reports the state-flags = 0x{0:X} ({0}).", systemState);

            var isProjectValid = operatingState.IsProjectConfigValid();
            var hwDiffers = !operatingState.IsHardwareMatching();
            Logger.Info("Target project is valid = {0}, hardware-differs = {1}", isProjectValid, hwDiffers);

            if (isProjectValid)
            {
                // download target project to host
                GuiData.Instance.Project.CurrentStation.Communication.GetTargetConfig();
            }
            else
            {
                // ask user
                SelectProject(false, true, null, null);
            }
        }

        /// <summary>
        /// Clears the scan before the read so modules from an earlier read do not mix in. The
        /// replies fill the scan, and OnSignaled then ends the refresh.
        /// </summary>
        internal void DoActivityRefreshHardware()
        {
            SetNextActivity(ActivityTypes.HardwareRefreshing);
            myHardwareScan.Reset();
            GuiData.Instance.Project.CurrentStation.Communication.ReadHardwareConfig();
        }

        /// <summary>
        /// Synchronization begins with a status request; the reply is handled in
        /// OnGetStatusProjectsSynchronizing.
        /// </summary>
        internal void DoActivitySynchronizeProjects()
        {
            SetNextActivity(ActivityTypes.ProjectsSynchronizing);
            GuiData.Instance.Project.CurrentStation.Communication.GetTargetStatus();
        }

        /// <summary>
        /// Logs in automatically when the current GUI user appears in the target user list with
        /// ReadTarget set. The first list entry logs in with an empty name, 0 and the hash of an
        /// empty string. Any other entry uses its login name, 0xff and the current user's stored
        /// password hash decoded from Base64. With no match, the login dialog is shown instead.
        /// </summary>
        internal void DoActivityTargetLogin(List<UserConfigurationViewModel> targetUsers)
        {
            SetNextActivity(ActivityTypes.TargetLoginExecuting);

            var currentUser = GuiData.Instance.UserManagement.CurrentUser;
            var userAutoLogin = targetUsers.FirstOrDefault(a => a.Equals(currentUser) && a.ReadTarget);

            if (userAutoLogin != null)
            {
                Logger.Info("Current GUI user is a member of the target users list with same rights, user-name = \"{0}\".", userAutoLogin.UserName);

                // First User?
                if (targetUsers.IndexOf(userAutoLogin) == 0)
                {
                    GuiData.Instance.Project.CurrentStation.Communication.LoginTarget(string.Empty, 0, Encryption.GetHash(string.Empty), true);
                }
                else
                {
                    var userPasswordHash = Convert.FromBase64String(currentUser.PasswordHash);
                    GuiData.Instance.Project.CurrentStation.Communication.LoginTarget(userAutoLogin.LoginName, 0xff, userPasswordHash, true);
                }
            }
            else
            {
                Logger.Info("No user for auto login found, showing user selection dialog...");
                using (GuiData.Instance.Settings.TargetBusyIndicator.CreateSuppressor())
                {
                    new ConnectedUserLoginDialog().ShowDialog();
                }
            }
        }

        /// <summary>
        /// CrcTarget is reset to 0 for every request. A Verify goes through the report step, which
        /// may set the CRC and send the command. Any other type sends the unverify command
        /// directly. When a command was sent, the timeout starts and status replies are then
        /// checked in ProjectVerifying; otherwise the activity returns to idle.
        /// </summary>
        internal void DoActivityVerify(VerifyData.VerifyType verifyType)
        {
            myVerifyData.CrcTarget = 0;
            myVerifyData.Type = verifyType;

            var doCommand = true;
            if (VerifyData.VerifyType.Verify == verifyType)
            {
                doCommand = CommunicationActivitiesUtil.GenerateReport(myVerifyData);
            }
            else
            {
                GuiData.Instance.Settings.TargetBusyIndicator.Show(Resource.GuiBusyTextTargetUnverifyProject);
                GuiData.Instance.Project.CurrentStation.Communication.SetVerifiedState(false, 0);
            }

            if (doCommand)
            {
                SetNextActivity(ActivityTypes.ProjectVerifying);
                myVerifyData.VerifyTimeout.IsEnabled = true;
            }
            else
            {
                SetNextActivity(ActivityTypes.HardwareRefreshed);
            }
        }

        /// <summary>
        /// Common exit for a failed verification: returns to idle, stops the timeout, hides the
        /// busy indicator and shows the error.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Rework-Candidate")]
        private void AbortVerify(MeldaRoError error)
        {
            SetNextActivity(ActivityTypes.HardwareRefreshed);
            myVerifyData.VerifyTimeout.IsEnabled = false;
            GuiData.Instance.Settings.TargetBusyIndicator.Hide();
            error.Show();
        }

        /// <summary>
        /// True when the host project's verified flag equals the verified flag in the last target
        /// status.
        /// </summary>
        private bool IsVerifyInSync()
        {
            var hostIsVerified = GuiData.Instance.Project.IsVerified;
            var targetIsVerified = LastOperatingState.IsVerified();
            var result = hostIsVerified == targetIsVerified;

            if (!result)
            {
                Logger.Info("Verification state is different, host-project-is-verified = {0}, target-project-is-verified = {1}, last-state-flags = 0x{2:X} ({2})",
                    GuiData.Instance.Project.IsVerified,
                    targetIsVerified, LastOperatingState.StatusSystem);
            }

            return result;
        }

        /// <summary>
        /// Each status received while verifying is checked in order. The timeout comes first, so
        /// even a success reported after expiry aborts. Success moves to ProjectVerified and
        /// requests the target configuration for the CRC check. A verify error aborts. Any other
        /// status simply waits for the next one.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Rework-Candidate")]
        private void OnGetStatusProjectVerifying(SystemOperatingState operatingState)
        {
            if (myVerifyData.VerifyTimeout.IsElapsed)
            {
                Logger.Error("Verification timeout elapsed, state-flags = 0x{0:X} ({0}), verify: {1}.", operatingState.StatusSystem, myVerifyData);
                AbortVerify(ErrorTypes.VerifyFailureReasonTimeout);
            }
            else if (myVerifyData.CheckSuccess(operatingState))
            {
                Logger.Info("Target reports success, verify: {0}.", myVerifyData);
                myVerifyData.VerifyTimeout.IsEnabled = false;
                SetNextActivity(ActivityTypes.ProjectVerified);
                GuiData.Instance.Project.CurrentStation.Communication.GetTargetConfig();
            }
            else if (operatingState.IsVerifyError())
            {
                Logger.Error("Target reports a verify error, state-flags = 0x{0:X} ({0}), verify: {1}.", operatingState.StatusSystem, myVerifyData);
                AbortVerify(ErrorTypes.VerifyFailureReasonVerifyError);
            }
        }

        /// <summary>
        /// Shows the modal project selection dialog and acts on the choice. Cancel returns to idle
        /// directly and disposes the connection. Download runs the download path within the current
        /// activity, and Upload loads the target's project. New resets the scan and reads hardware,
        /// which OnSignaled finishes. Any other result hides the indicator and throws.
        /// </summary>
        private void SelectProject(bool canUpload, bool canDownload, ProjectFile targetProjectFile, MeldaRoError error)
        {
            var dlgSelectedProject = new ProjectSelectionDialog(canUpload, canDownload, GuiData.Instance.Project, targetProjectFile, LastOperatingState, myHardwareScan, error);
            ProjectSelectionDialog.Result dlgResult;
            using (GuiData.Instance.Settings.TargetBusyIndicator.CreateSuppressor())
            {
                dlgResult = dlgSelectedProject.ShowDialog();
            }
            Logger.Info("ProjectSelectionDialog closed, result = {0}.", dlgResult);

            switch (dlgResult)
            {
                case ProjectSelectionDialog.Result.Cancel:
                    GuiData.Instance.Settings.TargetBusyIndicator.Hide();
                    CurrentActivity = ActivityTypes.HardwareRefreshed;
                    GuiData.Instance.Project.CurrentStation.Communication.Dispose();
                    break;
                case ProjectSelectionDialog.Result.Download:
                    DoActivityLoadProjectToTarget();
                    break;
                case ProjectSelectionDialog.Result.Upload:
                    UseTargetProjectFile(targetProjectFile);
                    break;
                case ProjectSelectionDialog.Result.New:
                    SetNextActivity(ActivityTypes.HardwareProjectCreating);
                    GuiData.Instance.Project.CurrentStation.Communication.ReadHardwareConfig();
                    break;
                default:
                    GuiData.Instance.Settings.TargetBusyIndicator.Hide();
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// The connection info is captured before LoadProject replaces the project, and the
        /// connection is then re-established with it. The loaded project is marked dirty.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Rework-Candidate")]
        private static void UseTargetProjectFile(ProjectFile targetProjectFile)
        {
            var commInfo = GuiData.Instance.Project.CurrentStation.Communication.CommunicationInfo;

            using (GuiData.Instance.Settings.TargetBusyIndicator.CreateSuppressor())
            {
                GuiData.Instance.LoadProject(targetProjectFile);
                Project.CurrentProject.SetProjectDirty(true, false);
            }

            GuiData.Instance.CurrentCommunication.ReestablishConnection(commInfo);
        }

        /// <summary>
        /// Sets the activity and runs its entry action. Some of these chain further:
        /// TargetLoginExecuted starts synchronization, and ProjectsSynchronized and
        /// HardwareProjectCreated start a hardware refresh, which itself sets HardwareRefreshing.
        /// As a result, CurrentActivity after the call may differ from the argument.
        /// </summary>
        private void SetNextActivity(ActivityTypes nextActivity)
        {
            Logger.Info("Current activity is \"{0}\", going to next activity \"{1}\".", CurrentActivity, nextActivity);
            CurrentActivity = nextActivity;

            switch (CurrentActivity)
            {
                case ActivityTypes.HardwareRefreshed:
                    GuiData.Instance.Settings.TargetBusyIndicator.Hide();
                    break;
                case ActivityTypes.ProjectsSynchronized:
                    DoActivityRefreshHardware();
                    break;
                case ActivityTypes.HardwareProjectCreating:
                    myHardwareScan.Reset();
                    break;
                case ActivityTypes.HardwareProjectCreated:
                    Project.CurrentProject.CurrentStation.AutomaticHardwareGenerationEnabled = false;
                    GuiData.Instance.Settings.TargetBusyIndicator.Hide();
                    GuiData.Instance.Settings.Dock.ShowStartupView();
                    DoActivityRefreshHardware();
                    break;
                // ReSharper disable RedundantCaseLabel
                case ActivityTypes.ProjectsSynchronizing:
                case ActivityTypes.HardwareRefreshing:
                    break;
                // ReSharper restore RedundantCaseLabel
                case ActivityTypes.TargetLoginExecuting:
                    myInvalidPasswordCounter.Reset();
                    break;
                case ActivityTypes.TargetLoginExecuted:
                    DoActivitySynchronizeProjects();
                    break;
            }
        }

        /// <summary>
        /// Sets idle directly without entry actions, shows the message, and only then disposes the
        /// communication.
        /// </summary>
        private void TerminateCommunication(MeldaRoError message)
        {
            CurrentActivity = ActivityTypes.HardwareRefreshed;
            using (GuiData.Instance.Settings.TargetBusyIndicator.CreateSuppressor())
            {
                message.Show();
            }
            GuiData.Instance.Project.CurrentStation.Communication.Dispose();
        }
    }
}
