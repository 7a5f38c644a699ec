using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using System.Xml.Linq;
using MeldaRo.Gui;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration;
using MeldaRo.ProjectConfiguration.HardwareConfiguration;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Gateway;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.LogicConfiguration;
using MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks;
using MeldaRo.ProjectConfiguration.Target.User;
using MeldaRo.Tools;
using MeldaRo.Tools.Undo;
using Xunit;

namespace MeldaRo.Tests.ProjectConfiguration
{
    // The project's jobs of the main menu and the dialogs, through the model code that each window calls.
    [Collection("ProjectConfiguration")]
    public class ProjectJobTests
    {
        [Fact]
        public void TheAutosaveTimerWritesTheChangedProjectToItsBackupFile()
        {
            // Project.Init starts the timer with the user's interval in minutes (0 here: due at once); its tick saves a changed
            // project beside its file through the dispatcher, whose queue is run here as the program's message loop runs it.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".spf");
            string backup = FileConstants.GetBackupFileName(file);
            UserConfiguration settings = UserConfiguration.Instance;
            int interval = settings.AutoSaveInterval;
            bool enabled = settings.IsAutosaveEnabled;
            try
            {
                settings.AutoSaveInterval = 0;
                settings.IsAutosaveEnabled = true;
                LibraryProject.NewProject().CurrentStation.TagName = "Door";
                GuiData.Instance.CurrentFileName = file;
                for (DateTime end = DateTime.Now.AddSeconds(10); !File.Exists(backup) && DateTime.Now < end;)
                {
                    var frame = new DispatcherFrame();
                    Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => frame.Continue = false));
                    Dispatcher.PushFrame(frame);
                }

                Assert.Equal("Door", new Project(ProjectFile.Load(backup)).CurrentStation.TagName);
                Assert.False(File.Exists(file));
            }
            finally
            {
                settings.AutoSaveInterval = interval;
                settings.IsAutosaveEnabled = enabled;
                File.Delete(backup);
            }
        }

        [Fact]
        public void ASelectedSensorIsDeletedFromThePageAndTheHardwareAndTheDeleteIsUndone()
        {
            IConfigurationItemPortProvider[] latch = LibraryProject.Latch("1001");
            Station station = Project.CurrentProject.CurrentStation;
            LogicPage page = station.CurrentLogicPage;
            Func<string> state = () => page.PortProviders.Count() + " blocks and IOs, " + page.ConfigurationItemsLogic.OfType<PortConnection>().Count()
                + " lines, " + station.HardwareModules.CpuModule.IoList.Count() + " IOs on the CPU";
            Assert.Equal("5 blocks and IOs, 5 lines, 3 IOs on the CPU", state());

            // Delete in the Logic view (GlobalCommandHandler.DeleteExecuted) removes the page's selection, as the editor's list
            // keeps it, and with the automatic module configuration the sensor's hardware as well.
            page.SelectedItems.Add((IConfigurationItemLogic)latch[3]);
            page.CommandHandler.DeleteExecuted(Project.CurrentProject.CurrentConfigurationItem);
            Assert.Equal("4 blocks and IOs, 4 lines, 2 IOs on the CPU", state());
            UndoManager.Current.Undo();
            Assert.Equal("5 blocks and IOs, 5 lines, 3 IOs on the CPU", state());
        }

        [Fact]
        public void TheProjectDescriptionAndANoteWrittenUnderOneCultureAreReadBackUnderAnother()
        {
            // The description dialog (DescriptionDialog) edits the project's description; a new note goes first.
            ProjectDescriptionViewModel description = LibraryProject.NewProject().ProjectDescription;
            description.Customer = "Meyer & Söhne";
            description.Description = "Press <2>";
            var note = new ProjectDescriptionViewModel.Note { Text = "Door switch changed", User = "Meyer" };
            description.Notes.Insert(0, note);
            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                // The file that Project.SaveProject writes, opened as GuiData.LoadProject does, on a computer of another language.
                CultureInfo.CurrentCulture = new CultureInfo("en-US");
                byte[] content = Project.CurrentProject.GetProjectFile("Press.spf").GetBinaryContent();
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                GuiData.Instance.LoadProject(ProjectFile.FromBinary(content));

                ProjectDescriptionViewModel read = GuiData.Instance.Project.ProjectDescription;
                Assert.Equal("Meyer & Söhne", read.Customer);
                Assert.Equal("Press <2>", read.Description);
                Assert.Equal(description.Notes.Select(each => each.Text), read.Notes.Select(each => each.Text));
                Assert.Equal("Meyer", read.Notes[0].User);
                Assert.Equal(note.Time, read.Notes[0].Time);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ALogMessageEditedAsTheEditorDoesIsOfferedToTheMessageGeneratorAndKeptInTheProject()
        {
            // A message generator shows the third log message; that message has no text yet.
            LibraryProject.NewStation("1001");
            var generator = (LogGeneratorViewModel)LibraryProject.Add("Message generator");
            generator.VariableNumberOfInputs = 1;
            generator.Message1 = 2;
            Assert.True(generator.CustomErrors.HasFlag(FunctionBlockErrorTypes.LogMessageIsEmpty));

            // The log message editor (LogMessageEditorDialog) edits clones and updates the originals with the changed ones.
            LogMessageViewModel original = Project.CurrentProject.LogMessages[2];
            var edited = (LogMessageViewModel)original.Clone();
            edited.Message = "Door <1> open; \"check\"";
            edited.Severity = LogMessageViewModel.Severities.SystemError;
            Assert.True(edited.Equals(original));
            original.Update(edited);
            Assert.Equal(new[] { original }, Project.CurrentProject.AvailableLogMessages);
            Assert.False(generator.CustomErrors.HasFlag(FunctionBlockErrorTypes.LogMessageIsEmpty));

            LogMessageViewModel read = LibraryProject.SavedAndOpened().AvailableLogMessages.Single();
            Assert.Equal("Door <1> open; \"check\"", read.Message);
            Assert.Equal(LogMessageViewModel.Severities.SystemError, read.Severity);
        }

        [Fact]
        public void UsersExportedAndImportedIntoAnotherProjectLogInWithTheirPassword()
        {
            // The user manager (UserManagerDialog) adds a user as OnAddUser does; OnExport writes each user's GuiConfiguration
            // into the users file, OnImport makes a user of each element of the file, OK takes the list over. (OnImport's rule,
            // no user of a name already there, sits behind its WinForms file dialog, which Mono can't make.)
            var meyer = new UserConfigurationViewModel("Meyer", "Passwört", "FootUserDefinedDark", new UserRights { ChangeLogic = true });
            var file = XElement.Parse(new XElement("Users", meyer.GuiConfiguration).ToString());
            // The project keeps SHA-256 of the UTF-8 password, which the login sends to the controller, which holds the same.
            Assert.Equal("q2mA/ZNW3UtTZMAk70gH5QoeexMaDMKZ3BuwTzGl/Dw=", meyer.PasswordHash);

            Project other = LibraryProject.NewProject();
            IEnumerable<UserConfigurationViewModel> imported = file.Elements().Select(element => new UserConfigurationViewModel { GuiConfiguration = element });
            GuiData.Instance.UserManagement.UpdateUserList(other.Users.Concat(imported).ToList());

            Assert.True(GuiData.Instance.UserManagement.Login("Meyer", "Passwört"));
            Assert.True(GuiData.Instance.UserManagement.CurrentUser.ChangeLogic);
            Assert.False(GuiData.Instance.UserManagement.CurrentUser.ChangeModule);
        }

        [Fact]
        public void TheNamingSchemaRenamesTheIosAndGatewayBitsOfTheStation()
        {
            Station station = LibraryProject.NewStation("1004");
            var sensor = LibraryProject.Item<IConfigurationItemIoContainer>("3003");
            station.AddItem(sensor);
            // The placed IO is named with its module's tags (the default schema), and follows the module's rename.
            Assert.Equal("Dual channel NO.COP2-ENI[0].I1/I2 COP2-ENI[0].Dual channel NO", sensor.Name + " " + ((ConfigurationItemBase)sensor).SystemName);
            ((IConfigurationItem)station.HardwareModules.CpuModule).TagName = "Main";
            Assert.Equal("Dual channel NO.Main.I1/I2", sensor.Name);
            var gateway = LibraryProject.Item<GatewayProfibusViewModel>("1201");
            station.AddItem(gateway);
            IGatewayDataBit bit = gateway.InputDataBlocks.DataBits.First();
            bit.TagName = "Start";
            UserConfiguration settings = UserConfiguration.Instance;
            string ioSchema = settings.TagNameSchema, gatewaySchema = settings.GatewaySchema;
            try
            {
                // The tag name settings dialog (TagNameSettingsDialog.OnSaveClick) stores both schemas and renames the station.
                settings.TagNameSchema = "[ModuleNr]/[IO] [Tag] ([ModuleType])";
                settings.GatewaySchema = "[ModuleNr]:[ByteNr].[BitNr] [Tag]";
                station.UpdateName();
                Assert.Equal("0/I1/I2 Dual channel NO (COP2-ENI)", ((ITreeViewItem)sensor).Children.Single().Name);
                Assert.Equal("13:0.0 Start", bit.Name);
            }
            finally
            {
                settings.TagNameSchema = ioSchema;
                settings.GatewaySchema = gatewaySchema;
            }
        }

        [Fact]
        public void AProjectWithAnOlderLibraryIsUpgradedWhenTheQuestionIsAnsweredYesAndKeptWhenNo()
        {
            LibraryProject.NewProject().ProjectLibraries.CreateNewFunctionBlockLibrary("Press blocks");
            Project.CurrentProject.ProjectLibraries.CustomFunctionBlockLibraries.OfType<ItemFactoryLibrary>().Single().Version = 0.5;

            // GuiData.LoadProject asks through the program's dialog service, which shows the question and gives the answer.
            foreach (MessageBoxResult answer in new[] { MessageBoxResult.No, MessageBoxResult.Yes })
            {
                using (Dialogs.Answering(answer))
                {
                    Assert.Equal(answer == MessageBoxResult.No, LibraryProject.SavedAndOpened().ProjectLibraries.IsOutDated);
                }
            }
        }
    }
}
