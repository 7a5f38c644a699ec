/*
 * Presents the choice between downloading the host project to the target, uploading the target's
 * project, starting a new project or cancelling, and returns that choice as a Result. The
 * constructor fills the dialog through InitOverviewHints. That method builds the host and target
 * summary texts, puts a hint into the download or upload area when an action is blocked, and
 * creates the logic engine checker. Only afterwards are CanDownload and CanUpload computed, since
 * CanDownload reads that checker. Each button handler stores its Result in myResult and closes the
 * window, and ShowDialog hands that stored value back.
 */
namespace MeldaRo.Gui.Views.Dialog
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Xml.Linq;

    using MeldaRo.Communication.CommunicationLayer.CyclicCommands;
    using MeldaRo.Global.Contracts;
    using MeldaRo.Gui.Tools;
    using MeldaRo.Localization;
    using MeldaRo.ProjectConfiguration.HardwareConfiguration;
    using MeldaRo.Simulation;
    using MeldaRo.Tools;

    using DORTELIN.XControls;

    public sealed partial class ProjectSelectionDialog : TargetWindow
    {
        /// <summary>
        /// Station checksum value that this dialog treats as an empty project, both for the host
        /// station and for the target file's first station CRC; an empty host project blocks
        /// download.
        /// </summary>
        private const Int32 EmptyProjectHash = 0x1EE498;

        /// <summary>
        /// Created only for a non-empty host project; it stays null otherwise, which on its own
        /// makes CanDownload false.
        /// </summary>
        private LogicEngineChecker myLogicEngineChecker;
        /// <summary>
        /// Set by the button handlers; if the window is closed any other way it keeps its default
        /// value, Cancel, the enum's first member.
        /// </summary>
        private Result myResult;

        public ProjectSelectionDialog(bool canUpload, bool canDownload, ProjectConfiguration.Project hostProject, ProjectFile targetProjectFile, ProjectConfiguration.Target.Sdo.SystemOperatingState lastOperatingState, ProjectConfiguration.Target.Hardware.HardwareScan hardwareScan,MeldaRoError error)
            : base(null)
        {
            InitializeComponent();
            this.DataContext = this;
            // Must run before the CanDownload expression, because it is what assigns
            // myLogicEngineChecker.
            InitOverviewHints(hostProject, targetProjectFile, lastOperatingState, hardwareScan,error);

            // Download requires the caller's permission, write rights for the current user, a
            // valid host project, an SD card that is not write-protected, a non-empty host station
            // and a logic engine check without error; && short-circuits, so the null check guards
            // the HasError read.
            this.CanDownload = canDownload &&
                               GuiData.Instance.UserManagement.CurrentUser.WriteTarget &&
                               hostProject.IsValid &&
                               !hardwareScan.SdCard.IsWriteProtect &&
                               hostProject.CurrentStation.Crc != EmptyProjectHash &&
                               this.myLogicEngineChecker != null &&
                               !this.myLogicEngineChecker.HasError;

            // The hardware compatibility check runs last and can only turn CanDownload from true
            // to false.
            if (this.CanDownload)
            {
                // Changes to the CPU need to be considered in the Construction Level Number
                // From the controllers construction level number we need to get the corresponding CPU version and compare it with the host
                if (string.IsNullOrEmpty(hardwareScan.VersionCodeExtended.ConstructionLevel.MajorVersion))
                {
                    // Without an extended construction-level major version, the version code of
                    // the first scanned module is compared against the host CPU module's version.
                    this.CanDownload = hardwareScan.Modules[0].VersionCode
                                                   .IsProjectCompatible(hostProject.CurrentStation.HardwareModules.CpuModule.Version);
                }
                else
                {
                    // With a construction level present, the extended version code is compared
                    // against the whole host CPU module.
                    this.CanDownload = hardwareScan.VersionCodeExtended
                                                   .IsProjectCompatible(hostProject.CurrentStation.HardwareModules.CpuModule);
                }
            }

            // Upload needs the caller's permission, a non-null target project file and read rights
            // for the current user; the hint for a missing file is set in InitOverviewHints.
            this.CanUpload = canUpload && targetProjectFile != null && GuiData.Instance.UserManagement.CurrentUser.ReadTarget;
        }

        public bool CanDownload { get; private set; }

        public bool CanUpload { get; private set; }

        public String HostProjectInfo { get; private set; }

        public String TargetProjectInfo { get; private set; }

        public String HostProjectName { get; private set; }

        public String TargetProjectName { get; private set; }

        /// <summary>
        /// Returns the action stored by whichever handler closed the window instead of the base
        /// class result.
        /// </summary>
        public Result ShowDialog()
        {
            base.ShowDialog();
            return this.myResult;
        }

        private void CancelOnClick(object sender, RoutedEventArgs e)
        {
            GuiData.Instance.UserManagement.CheckUser();
            this.myResult = Result.Cancel;
            this.Close();
        }

        private void DownloadOnClick(object sender, RoutedEventArgs e)
        {
            this.myResult = Result.Download;
            this.Close();
        }

        private void InitOverviewHints(ProjectConfiguration.Project hostProject, ProjectFile targetProjectFile, ProjectConfiguration.Target.Sdo.SystemOperatingState lastOperatingState, ProjectConfiguration.Target.Hardware.HardwareScan hardwareScan, MeldaRoError error)
        {
            this.Title = string.Format(Gui.Resources.Resource.GuiChooseProjectText, hostProject.CurrentStation.Communication.CommunicationInfo.Name);
            this.myDownloadImage.DataContext = hostProject.CurrentStation;
            // The upload image binds to an anonymous object whose Modules list has one entry per
            // child of each Host element in the target configuration, skipping LogicPage and
            // LogicItemFactory. Each entry's Name is the TagName attribute of its Properties
            // element, or, when that is empty or missing, the element type name followed by the
            // hardware module id in brackets; for example, type name X with id 3 gives X[3].
            this.myUploadImage.DataContext = targetProjectFile == null ? null : new
            {
                Modules = targetProjectFile.Configuration.Descendants("Host").Elements()
                    .Where(element => element.Name != "LogicPage" && element.Name != "LogicItemFactory")
                    .Select(element => element.Element("Properties"))
                    .Select(properties => new { Name = string.IsNullOrEmpty((string)properties?.Attribute("TagName")) ? string.Format("{0}[{1}]", ProjectConfiguration.ConfigurationItemBase.GetElementTypeName((string)properties?.Attribute("ElementType")), (string)properties?.Attribute("HardwareModuleId")) : (string)properties.Attribute("TagName") }).ToList()
            };

            var hostProjectHash = hostProject.ProjectHash;

            // An empty host station only gets a fixed text and hint, and no logic engine checker
            // is created.
            if (hostProject.CurrentStation.Crc == EmptyProjectHash)
            {
                HostProjectName = String.Format("{0} [{1}]:", Gui.Resources.Resource.GuiHostProject, Path.GetFileName(hostProject.FileName));
                HostProjectInfo = String.Format("{0}", Gui.Resources.Resource.GuiEmptyProject);
                this.myDownloadGrid.Content = Gui.Resources.Resource.GuiEmptyProjectHint;
            }
            else
            {
                // Casts the station compiler to Compiler.Compiler to pass its ordered function
                // blocks and output mappings to the checker; the checker's HasError feeds both the
                // hint below and CanDownload.
                this.myLogicEngineChecker = new LogicEngineChecker(hostProject.CurrentStation.LogicEngine, ((Compiler.Compiler)hostProject.CurrentStation.Compiler).OrderedFunctionBlocks, ((Compiler.Compiler)hostProject.CurrentStation.Compiler).OutputMappings);
                var projectInfo = new System.Text.StringBuilder();
                projectInfo.AppendLineFormat("- {0}", hostProject.IsVerified ? Gui.Resources.Resource.GuiProjectVerified : Gui.Resources.Resource.GuiProjectNotVerified);
                // X08 pads the checksum to eight uppercase hex digits, e.g. 0x0000ABCD.
                projectInfo.AppendLineFormat("- {0}: 0x{1:X08}", Gui.Resources.Resource.GuiChecksum, hostProject.CurrentStation.Crc);
                // Only the first 17 characters of the hash's hex string are shown, followed by an
                // ellipsis.
                projectInfo.AppendLineFormat("- {0}: {1} ...", Gui.Resources.Resource.GuiProjectHash, hostProjectHash.AsHexString().Substring(0, 17));

                // Only the first blocking reason in this order becomes the download hint: missing
                // write rights, write-protected SD card, logic engine error, invalid project, then
                // CPU incompatibility.
                if (!GuiData.Instance.UserManagement.CurrentUser.WriteTarget)
                {
                    this.myDownloadGrid.Content = Gui.Resources.Resource.GuiCurrentUserNoWriteTargetHint;
                }
                else if (hardwareScan.SdCard.IsWriteProtect)
                {
                    this.myDownloadGrid.Content = Gui.Resources.Resource.GuiSdCardWirteProtectedHint;
                }
                else if (this.myLogicEngineChecker.HasError)
                {
                    this.myDownloadGrid.Content = String.Format(Gui.Resources.Resource.GuiLogicEngineErrorHint, this.myLogicEngineChecker.Error, this.myLogicEngineChecker.Detail);
                }
                else if (!hostProject.IsValid)
                {
                    this.myDownloadGrid.Content = Gui.Resources.Resource.GuiProjectIsInvalid;
                }
                else
                {
                    // Changes to the CPU need to be considered in the Construction Level Number
                    // From the controllers construction level number we need to get the corresponding CPU version and compare it with the host
                    bool isCompatible = false;
                    // Assigned on both branches and read only for the incompatibility hint.
                    string targetCpuVersion;

                    if (string.IsNullOrEmpty(hardwareScan.VersionCodeExtended.ConstructionLevel.MajorVersion))
                    {
                        isCompatible = hardwareScan.Modules[0].VersionCode
                                                   .IsProjectCompatible(hostProject.CurrentStation.HardwareModules.CpuModule.Version);
                        // Localized text for the first module's CPU build revision, looked up by
                        // its string form in the ProjectConfiguration localization service.
                        targetCpuVersion = MeldaRo.Localization.LocalizationManager.GetService("ProjectConfiguration").GetString(hardwareScan.Modules[0].VersionCode
                                                                                                          .GetCpuBuildRevison().ToString());
                    }
                    else
                    {
                        isCompatible = hardwareScan.VersionCodeExtended
                                                   .IsProjectCompatible(hostProject.CurrentStation.HardwareModules.CpuModule);
                        targetCpuVersion = hardwareScan.VersionCodeExtended.ConstructionLevel.ToString();
                    }

                    // Compatible hardware leaves the download area without a hint.
                    if (!isCompatible)
                    {
                        string hostCpuVersion = LocalizationManager.GetService("ProjectConfiguration").GetString(hostProject.CurrentStation.HardwareModules.
                                                                                      CpuModule.Version.ToString());

                        this.myDownloadGrid.Content = String.Format(Gui.Resources.Resource.GuiHardwareVersionNotCompatibleHint, targetCpuVersion, hostCpuVersion);
                    }
                }

                // Shows the label with the host file name, path removed, in brackets, followed by
                // a colon.
                HostProjectName = String.Format("{0} [{1}]:", Gui.Resources.Resource.GuiHostProject, Path.GetFileName(hostProject.FileName));
                HostProjectInfo = projectInfo.ToString();
            }

            if (targetProjectFile != null)
            {
                // Only the first station CRC of the target file decides whether it is shown as
                // empty.
                if (targetProjectFile.StationCrcs[0] == EmptyProjectHash)
                {
                    TargetProjectName = String.Format("{0} [{1}]:", Gui.Resources.Resource.GuiTargetProject, targetProjectFile.Filename);
                    TargetProjectInfo = String.Format("{0}", Gui.Resources.Resource.GuiEmptyProject);
                    this.myUploadGrid.Content = Gui.Resources.Resource.GuiEmptyProjectHint;
                }
                else
                {
                    var targetProjectInfo = new System.Text.StringBuilder();
                    // The target's verification state comes from the last operating state passed
                    // in, not from the file.
                    targetProjectInfo.AppendLineFormat("- {0}", lastOperatingState.IsVerified()
                                                                    ? Gui.Resources.Resource.GuiProjectVerified
                                                                    : Gui.Resources.Resource.GuiProjectNotVerified);
                    targetProjectInfo.AppendLineFormat("- {0}: 0x{1:X08}", Gui.Resources.Resource.GuiChecksum, targetProjectFile.StationCrcs[0]);
                    targetProjectInfo.AppendLineFormat("- {0}: {1} ...", Gui.Resources.Resource.GuiProjectHash, targetProjectFile.Hash.AsHexString().Substring(0, 17));

                    TargetProjectName = String.Format("{0} [{1}]:", Gui.Resources.Resource.GuiTargetProject, targetProjectFile.Filename);
                    TargetProjectInfo = targetProjectInfo.ToString();
                }
            }
            else
            {
                // Without a target project file, the caller's error description is shown if one
                // was given; otherwise the project is reported as corrupt. In both cases CanUpload
                // is false.
                TargetProjectName = String.Format("{0}:", Gui.Resources.Resource.GuiTargetProject);
                if (error != null)
                {
                    TargetProjectInfo = String.Format("{0}", error.Description);
                    this.myUploadGrid.Content = error.Description;
                }

                else
                {
                    TargetProjectInfo = String.Format("{0}", Gui.Resources.Resource.GuiProjectCorrupt);
                    this.myUploadGrid.Content = Gui.Resources.Resource.GuiProjectCorruptHint;
                }

            }
        }

        private void NewProjectOnClick(object sender, RoutedEventArgs e)
        {
            this.myResult = Result.New;
            this.Close();
        }

        private void UploadOnClick(object sender, RoutedEventArgs e)
        {
            this.myResult = Result.Upload;
            this.Close();
        }

        /// <summary>
        /// Outcome returned by ShowDialog; each value is set by exactly one button handler.
        /// </summary>
        public enum Result
        {
            Cancel,
            Download,
            Upload,
            New,
        }
    }
}
