using System.Linq;
using System.Reflection;
using MeldaRo.ObjectRepository;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration;
using MeldaRo.ProjectConfiguration.HardwareConfiguration.CPUs;
using MeldaRo.ProjectConfiguration.HardwareConfiguration.LedViewModels;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks;
using MeldaRo.Tools;
using MeldaRo.Tools.Undo;
using Xunit;
using static MeldaRo.ProjectConfiguration.Target.Sdo.LedMonitorModule;

namespace MeldaRo.Tests.ProjectConfiguration
{
    // 015's model as the program joins it (the WPF stand-ins beside the test assembly let it load under Mono).
    internal static class Model
    {
        // The module library and the filters as the program registers them once at its start.
        internal static Repository Library
        {
            get
            {
                if (Locator.GetService<IRepository>() == null)
                {
                    Locator.RegisterService<FilterLocator>(new FilterLocator());
                    Locator.RegisterService<IRepository>(new Repository());
                }
                return (Repository)Locator.GetService<IRepository>();
            }
        }

        // A new project's station; GuiData sets the library's filters again for every project.
        internal static Station NewStation(string cpuId = null)
        {
            Repository library = Library;
            var project = new Project();
            new UserManagement(project);
            library.AddFilter();
            if (cpuId != null)
            {
                project.CurrentStation.AddItem(Item<IConfigurationItem>(cpuId));
            }
            return project.CurrentStation;
        }

        internal static T Item<T>(string id) => (T)Library.GetItem(id).NewInstance(true);

        internal static IRepositoryItem Block(string name) =>
            Library.LogicConfigurationItems.SelectMany(node => node.Children).OfType<IRepositoryItem>().First(item => item.Name == name);
    }

    [Collection("ProjectConfiguration")]
    public class HardwareJobTests
    {
        [Fact]
        public void ASensorAddedToAnEmptyStationBringsACpuFromTheLibraryAndAModuleIsAddedBesideIt()
        {
            // Automatic generation (on in a new project): the first CPU of the library that the sensor needs.
            Station station = Model.NewStation();
            var sensor = Model.Item<IConfigurationItemIoContainer>("3003");
            Assert.True(station.AddItem(sensor));
            ICpuModule cpu = station.HardwareModules.CpuModule;
            Assert.Equal(1001, cpu.Factory.Id);
            Assert.Contains(sensor, cpu.IoList);

            var module = Model.Item<IHardwareModule>("1101");
            Assert.True(station.AddItem(module));
            Assert.Equal(new IHardwareModule[] { cpu, module }, station.HardwareModules.Modules);
            UndoManager.Current.Undo();
            Assert.Equal(new IHardwareModule[] { cpu }, station.HardwareModules.Modules);
        }

        [Fact]
        public void ACop2EniGatewayIsKeptWhenTheProjectIsOpenedAndItsChoiceIsUndoneAndRedone()
        {
            Station station = Model.NewStation();
            station.AutomaticHardwareGenerationEnabled = false;
            station.AddItem(Model.Item<IConfigurationItem>("1004"));
            var cpu = (CpuCOP2ENI_D_VM)station.HardwareModules.CpuModule;
            cpu.Gateway = CpuCOP2ENI_D_VM.GatewayModeV4.Profinet;

            var opened = new Project(ProjectFile.FromConfiguration(Project.CurrentProject.GetConfiguration()));
            var openedCpu = (CpuCOP2ENI_D_VM)opened.CurrentStation.HardwareModules.CpuModule;
            Assert.Equal(CpuCOP2ENI_D_VM.GatewayModeV4.Profinet, openedCpu.Gateway);
            Assert.NotNull(openedCpu.GatewayViewModel);

            openedCpu.Gateway = CpuCOP2ENI_D_VM.GatewayModeV4.Modbus;
            UndoManager.Current.Undo();
            Assert.Equal(CpuCOP2ENI_D_VM.GatewayModeV4.Profinet, openedCpu.Gateway);
            UndoManager.Current.Redo();
            Assert.Equal(CpuCOP2ENI_D_VM.GatewayModeV4.Modbus, openedCpu.Gateway);
        }

        [Fact]
        public void TheRangeOfABinDecodeBlockIsUndoneAndRedone()
        {
            Station station = Model.NewStation("1004");
            var block = (BinDecodeViewModel)Model.Block("Binary decoder").NewInstance(true);
            station.CurrentLogicPage.AddPortProvider((IConfigurationItemPortProvider)block);
            block.Range = 2;
            UndoManager.Current.Undo();
            Assert.Equal(0, block.Range);
            UndoManager.Current.Redo();
            Assert.Equal(2, block.Range);
        }

        [Fact]
        public void AnIoLedTheDeviceReportsOffStaysDarkAndAnAlternatingOneBlinksInAntiPhase()
        {
            // Each LED over a 1 Hz period (high, low), as the LED timer updates it; a gateway LED lights green or red.
            MethodInfo gatewayUpdate = typeof(GatewayLedState).GetMethod("Update", BindingFlags.Instance | BindingFlags.NonPublic);
            string Run(InputOutputLedState mode)
            {
                var io = new IoLedState { CurrentMode = mode };
                var gateway = new GatewayLedState();
                gateway.SetMode(mode, InputOutputLedState.Off);
                return string.Join(" ", new[] { true, false }.Select(high =>
                {
                    io.Update(high);
                    gatewayUpdate.Invoke(gateway, new object[] { high, LedState.LedColors.Green });
                    return (io.InternalState ? "lit" : "dark") + "/" + (gateway.InternalState ? gateway.InternalColor.ToString() : "dark");
                }));
            }

            Assert.Equal("dark/dark dark/dark", Run(InputOutputLedState.Off));
            Assert.Equal("dark/dark lit/Green", Run(InputOutputLedState.Alternating1Hz));
            Assert.Equal("lit/Green dark/dark", Run(InputOutputLedState.Synchronously1Hz));
        }
    }
}
