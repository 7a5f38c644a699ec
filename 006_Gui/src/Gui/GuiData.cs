using System;
using System.IO;
using System.Linq;
using MeldaRo.Global.Contracts;
using MeldaRo.Gui.Communication;
using MeldaRo.Gui.LogicalViews;
using MeldaRo.Gui.Views.Dialog;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration;
using MeldaRo.ProjectConfiguration.Target.Hardware;
using MeldaRo.Tools;

namespace MeldaRo.Gui
{
    /// <summary>
    /// The hub of the user interface: the project being edited with its file and its logged-in user, the settings of
    /// the dock and the connection, the communication with the station, the report and the module library. Creates,
    /// loads and saves projects and tells of a new project with <see cref="ProjectChanged"/>.
    /// </summary>
    public sealed class GuiData
    {
        private const string DirtyFlag = ".SETDIRTYFLAG";

        private HTMLHelpContentViewerDialog myHelpWindow;

        private GuiData()
        {
            CurrentCommunication = new CommunicationViewModel();
            CommunicationManager = new CommunicationManager();
            Settings = new GuiSettings(CurrentCommunication);
            Report = new ReportViewModel();
            SetProject(new Project(), FileConstants.NewFileName);
        }

        public event Action ProjectChanged;

        public static GuiData Instance { get; } = new GuiData();

        /// <summary>The file a project that was never saved is saved to before the program restarts in another language.</summary>
        public static string TemporaryFilename => Path.Combine(Path.GetTempPath(), "MeldaRoTemporaryProject.spf");

        public CommunicationManager CommunicationManager { get; }

        public CommunicationViewModel CurrentCommunication { get; }

        public string CurrentFileName
        {
            get { return Project.FileName; }
            set { Project.FileName = value; }
        }

        public Project Project { get; private set; }

        public ReportViewModel Report { get; }

        public IRepository Repository => Locator.GetService<IRepository>();

        public GuiSettings Settings { get; }

        public UserManagement UserManagement => Project.UserManagement;

        public bool CanExecute_ContextHelp()
        {
            return Project.CurrentConfigurationItem != null;
        }

        /// <summary>Opens a project (.spf or project .xml), or adds a library file (.fbl, .iol) to the current project.</summary>
        /// <param name="fileName">The file; a name with ".SETDIRTYFLAG" before the extension opens the file without it as changed.</param>
        /// <param name="askToDiscardChanges">Whether to ask first if the changes of the current project may be lost.</param>
        public void LoadProject(string fileName, bool askToDiscardChanges = true)
        {
            try
            {
                if (HasExtensionOf(FileConstants.FileFilterFunctionBlockLibrary, fileName))
                {
                    Project.ProjectLibraries.LoadFunctionBlockLibrary(fileName);
                    return;
                }

                if (HasExtensionOf(FileConstants.FileFilterIoLibrary, fileName))
                {
                    Project.ProjectLibraries.LoadIoTypesLibrary(fileName);
                    return;
                }
            }
            catch (MeldaRoError error)
            {
                error.Show();
                return;
            }

            if (askToDiscardChanges && !GlobalCommandHandler.DiscardChanges())
            {
                return;
            }

            bool setDirty = fileName.Contains(DirtyFlag);
            fileName = fileName.Replace(DirtyFlag, string.Empty);
            try
            {
                using (new WaitCursor())
                {
                    LoadProject(ProjectFile.Load(fileName));
                }
            }
            catch (MeldaRoError error)
            {
                error.Show();
                if (Project.CurrentProject != Project)
                {
                    NewProject();
                }
                return;
            }

            if (fileName == TemporaryFilename)
            {
                CurrentFileName = FileConstants.NewFileName;
            }
            else
            {
                UserConfiguration.Instance.AddProjectToRecentProjectList(fileName);
            }

            if (setDirty)
            {
                Project.SetProjectDirty(true, false);
            }
        }

        /// <summary>Makes the project of a project file (from a file or from the station) the current project.</summary>
        public void LoadProject(ProjectFile projectFile)
        {
            var project = new Project(projectFile);
            SetProject(project, projectFile.Filename ?? FileConstants.NewFileName);
            project.UpgradeProject();
        }

        public void NewProject()
        {
            SetProject(new Project(), FileConstants.NewFileName);
        }

        /// <summary>A new project with the modules that the station reported.</summary>
        /// <param name="hardwareScan">The modules of the station.</param>
        /// <param name="addModules">Whether the station may add further modules that the scanned ones need.</param>
        public void NewProject(HardwareScan hardwareScan, bool addModules)
        {
            NewProject();
            Project.CurrentStation.AutomaticHardwareGenerationEnabled = addModules;
            hardwareScan.InitializeProjectFromHardwareScan();
        }

        /// <summary>Saves the project to <see cref="CurrentFileName"/> (its extension chooses .spf or .xml); false, with the error shown, where it cannot be written.</summary>
        public bool SaveProject()
        {
            try
            {
                using (new WaitCursor())
                {
                    Project.SaveProject(CurrentFileName);
                }
            }
            catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException)
            {
                MeldaRoError.Create(exception, ErrorTypes.ProjectFileSaveErrorText).Show(exception.Message);
                return false;
            }
            Project.IsProjectDirty = false;
            UserConfiguration.Instance.AddProjectToRecentProjectList(CurrentFileName);
            return true;
        }

        /// <summary>Opens the help window that follows the current item, or closes it.</summary>
        public void ToggleHelpState()
        {
            if (myHelpWindow != null)
            {
                myHelpWindow.Close();
                return;
            }

            myHelpWindow = new HTMLHelpContentViewerDialog();
            myHelpWindow.CloseWindow += (sender, args) => myHelpWindow = null;
            myHelpWindow.Show();
            myHelpWindow.SetHelpContent();
        }

        private static bool HasExtensionOf(string fileFilter, string fileName)
        {
            return string.Equals(Path.GetExtension(fileFilter.Split('|').Last()), Path.GetExtension(fileName), StringComparison.OrdinalIgnoreCase);
        }

        private void SetProject(Project project, string fileName)
        {
            Settings.Connection.IsSimulating = false;
            Station goneStation = Project?.CurrentStation;
            Project = project;
            new UserManagement(project).PropertyChanged += (sender, args) => Settings.Dock.UpdateNavigationItems();
            CurrentFileName = fileName;
            var repository = (MeldaRo.ObjectRepository.Repository)Repository;
            // The new project cleared the filter locator's visitors (Project.Init): the library's trees follow the filter boxes again.
            repository.AddFilter();
            project.CurrentStation.HardwareModules.CpuModuleChanged += repository.CpuModuleChanged;
            repository.CpuModuleChanged(null, project.CurrentStation.HardwareModules.CpuModule);
            project.CurrentStation.ConfigurationChanged += repository.SetIsConfigurationItemAllowed;
            Settings.Dock.OnProjectChanged(goneStation, project.CurrentStation);
            ProjectChanged?.Invoke();
        }
    }
}
