using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using MeldaRo.Gui;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration;
using MeldaRo.ProjectConfiguration.HardwareConfiguration;
using MeldaRo.ProjectConfiguration.HardwareConfiguration.CPUs;
using MeldaRo.ProjectConfiguration.HardwareConfiguration.Gateways;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.IoConfiguration;
using MeldaRo.ProjectConfiguration.IoConfiguration.ConfigurableIos;
using MeldaRo.Tools;
using MeldaRo.Tools.Undo;
using Xunit;

namespace MeldaRo.Tests.ProjectConfiguration
{
    // The files of the Hardware and Gateway views: custom IO libraries, a gateway's data mapping, and what the project file
    // keeps of a module.
    [Collection("ProjectConfiguration")]
    public sealed class HardwareFileTests : IDisposable
    {
        private readonly string myFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            foreach (string extension in new[] { ".iol", ".csv", ".spg" })
            {
                File.Delete(myFile + extension);
            }
        }

        [Fact]
        public void ACustomIoTypeIsSavedWithItsLibraryAndOpenedIntoAnotherProject()
        {
            // The add library button of the hardware tree, then the library's add element button: IoDialog makes a dual
            // channel NC input of its list, and the library adds what the dialog returns.
            Project project = LibraryProject.NewProject();
            project.ProjectLibraries.CreateNewConfigurationItemIoLibrary("Door switches");
            var library = (ItemFactoryLibrary)project.ProjectLibraries.CustomIoTypesLibraries.Single();
            library.AddFactory(new ConfigurableConfigurationItemInputHardware
            {
                InputMode = ConfigurationItemInputHardware.InputModes.DualChannelEquivalentChainedNC,
                Library = library,
                DiscrepancyTimeDefault = 500
            });

            // The library's save link signs its configuration into the file its dialog names (ItemFactoryLibrary.SaveLibrary);
            // the import button of another project opens the file through GuiData.LoadProject.
            string file = myFile + ".iol";
            XDocumentPortal.Save(file, new XDocument(library.GuiConfiguration));
            LibraryProject.NewProject();
            GuiData.Instance.LoadProject(file, false);

            IItemFactoryLibrary opened = Project.CurrentProject.ProjectLibraries.CustomIoTypesLibraries.Single();
            Assert.Equal("Door switches", ((ITreeViewItem)opened).TagName);
            var type = (ConfigurableConfigurationItemInputHardware)opened.Factories.Single();
            // An input of the type, as placing it makes one: a dual channel input with the type's settings.
            var input = (ConfigurationItemInputHardware)type.NewInstance(true);
            Assert.Equal(ConfigurationItemInputHardware.InputModes.DualChannelEquivalentChainedNC, input.InputMode);
            Assert.Equal(500u, ((IIoDualInputHardware)input).SyncTime);
        }

        [Fact]
        public void AModulesChangedTreeIconIsUndoneAndKeptWithItsDocumentationWhenTheProjectIsSavedAndOpened()
        {
            // A dummy module in the Hardware view; in its property view the icon button's list, bound to TreeIcon
            // (ChangeIconButton), and the documentation dialog's OK (UserDocumentationDialog).
            Station station = LibraryProject.NewStation("1001");
            var dummy = LibraryProject.Item<DummyModuleViewModel>("1104");
            station.AddItem(dummy);
            string icon = dummy.TreeIcon;
            dummy.TreeIcon = "HardwareSAORS1";
            UndoManager.Current.Undo();
            Assert.Equal(icon, dummy.TreeIcon);
            UndoManager.Current.Redo();
            dummy.UserDocumentation = @"{\rtf1 Spare slot for the press}";

            var opened = (DummyModuleViewModel)LibraryProject.SavedAndOpened().CurrentStation.HardwareModules.Modules.Last();
            Assert.Equal("HardwareSAORS1", opened.TreeIcon);
            Assert.Equal(@"{\rtf1 Spare slot for the press}", opened.UserDocumentation);
        }

        [Fact]
        public void AGatewaysDataMappingIsExportedAndImportedAsCsvAndSpg()
        {
            // A COP2-ENI with its PROFINET gateway; in the Gateway view a byte and a bit from the network get names
            // and the first byte to the network (the CPU's inputs I1 - I8) is deleted.
            IGateway Gateway()
            {
                Station station = LibraryProject.NewStation();
                station.AutomaticHardwareGenerationEnabled = false;
                station.AddItem(LibraryProject.Item<IConfigurationItem>("1004"));
                ((CpuCOP2ENI_D_VM)station.HardwareModules.CpuModule).Gateway = CpuCOP2ENI_D_VM.GatewayModeV4.Profinet;
                return station.CurrentGateway;
            }

            IGateway gateway = Gateway();
            gateway.Inputs.DataBytes[5].TagName = "Door";
            gateway.Inputs.DataBytes[5].DataBits[3].TagName = "Door closed";
            ((GatewayDataByte)gateway.Outputs.DataBytes[0]).Remove();
            // The header's export button (GatewayViewHeader), to each file type.
            gateway.Export(myFile + ".csv");
            gateway.Export(myFile + ".spg");

            // The import button in another project; the .csv holds the names of the bytes from the network only.
            gateway = Gateway();
            Assert.True(gateway.Outputs.DataBytes[0].IsUsed);
            gateway.Import(myFile + ".csv", true, true);
            Assert.Equal("Door", gateway.Inputs.DataBytes[5].TagName);
            Assert.Equal("Door closed", gateway.Inputs.DataBytes[5].DataBits[3].TagName);
            Assert.True(gateway.Outputs.DataBytes[0].IsUsed);

            // The .spg holds both directions; the direction dialog chose the one to the network only.
            gateway = Gateway();
            gateway.Import(myFile + ".spg", true, false);
            Assert.False(gateway.Outputs.DataBytes[0].IsUsed);
            Assert.NotEqual("Door", gateway.Inputs.DataBytes[5].TagName);
            gateway.Import(myFile + ".spg", false, true);
            Assert.Equal("Door closed", gateway.Inputs.DataBytes[5].DataBits[3].TagName);

            // Delete in the Gateway view, then undo: the byte gets its bits' names back.
            ((GatewayDataByte)gateway.Inputs.DataBytes[5]).Remove();
            Assert.Equal(string.Empty, gateway.Inputs.DataBytes[5].DataBits[3].TagName);
            UndoManager.Current.Undo();
            Assert.Equal("Door closed", gateway.Inputs.DataBytes[5].DataBits[3].TagName);
        }
    }
}
