using System;
using System.Linq;
using System.Reflection;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration;
using MeldaRo.ProjectConfiguration.HardwareConfiguration;
using MeldaRo.ProjectConfiguration.HardwareConfiguration.CPUs;
using MeldaRo.ProjectConfiguration.HardwareConfiguration.Gateways;
using MeldaRo.ProjectConfiguration.HardwareConfiguration.LedViewModels;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.LogicConfiguration;
using MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks;
using MeldaRo.Tools;
using MeldaRo.Tools.Undo;
using Xunit;
using static MeldaRo.ProjectConfiguration.Target.Sdo.LedMonitorModule;

namespace MeldaRo.Tests.ProjectConfiguration
{
    [Collection("ProjectConfiguration")]
    public class HardwareJobTests
    {
        [Fact]
        public void ASensorAddedToAnEmptyStationBringsACpuFromTheLibraryAndAModuleIsAddedBesideIt()
        {
            // Automatic generation (on in a new project): the first CPU of the library that the sensor needs.
            Station station = LibraryProject.NewStation();
            var sensor = LibraryProject.Item<IConfigurationItemIoContainer>("3003");
            Assert.True(station.AddItem(sensor));
            ICpuModule cpu = station.HardwareModules.CpuModule;
            Assert.Equal(1001, cpu.Factory.Id);
            Assert.Contains(sensor, cpu.IoList);

            var module = LibraryProject.Item<IHardwareModule>("1101");
            Assert.True(station.AddItem(module));
            Assert.Equal(new IHardwareModule[] { cpu, module }, station.HardwareModules.Modules);
            UndoManager.Current.Undo();
            Assert.Equal(new IHardwareModule[] { cpu }, station.HardwareModules.Modules);
        }

        [Fact]
        public void TheModuleStateBytesMapTheStatusBitsOfTheModulesAStationHoldsAlready()
        {
            // A status byte made for a station with modules maps them as the station's own byte maps a module added later.
            Station station = LibraryProject.NewStation("1001");
            var module = LibraryProject.Item<IHardwareModule>("1101");
            Assert.True(station.AddItem(module));
            var inputs = new StatusDataByteFactory(station, StatusDataByteFactory.ByteNumber.Byte1, StatusDataByteFactory.ModuleState.Input);
            Func<StatusDataByteFactory, object[]> mapped = factory => factory.DataBits.Select(bit => (object)((HardwareDataBit)bit).HardwareItem).ToArray();
            Assert.Contains(module.ModuleInputState, mapped(station.ModuleStates[0]));
            Assert.Equal(mapped(station.ModuleStates[0]), mapped(inputs));
        }

        [Fact]
        public void ACpuConversionThatRemovesAModuleLeavesOneCpuLogsTheMovedIoAtItsNewPlaceAndIsUndone()
        {
            // The convert CPU dialog: a COP2-ENI with a gateway module and a sensor to COP1, which supports no gateway module.
            Station station = LibraryProject.NewStation("1004");
            station.AddItem(LibraryProject.Item<IConfigurationItem>("1201"));
            LibraryProject.Add("Dual channel NC");

            // The log that the dialog shows and saves names the moved IO with the new CPU and its place in the station.
            Assert.Contains("Dual channel NC.COP1[0].I1/I2 transferred", new CpuConverter("1001").Log.ToString());
            Assert.Equal(new[] { 1001 }, station.HardwareModules.Modules.Select(module => module.Factory.Id));
            UndoManager.Current.Undo();
            Assert.Equal(new[] { 1004 }, station.HardwareModules.Modules.Select(module => module.Factory.Id));
        }

        [Fact]
        public void AnIoOrAModuleDeletedWithItsWiredSensorComesBackWithItsBlockAndLineOnUndoAndGoesAgainOnRedo()
        {
            // The Hardware view's Delete (Project.RemoveItem) of the sensor's IO, then of the CPU it sits on (the only module).
            Station station = LibraryProject.NewStation("1004");
            station.AutomaticHardwareGenerationEnabled = false;
            IConfigurationItemPortProvider sensor = LibraryProject.Add("Single channel NO"), actuator = LibraryProject.Add("Single channel output");
            LibraryProject.Wire(sensor, actuator, 0);
            LogicPage page = station.CurrentLogicPage;
            var compiler = (MeldaRo.Compiler.Compiler)station.Compiler;

            foreach (ITreeViewItem item in new ITreeViewItem[] { ((IConfigurationItemIo)sensor.Factory).IoContainer, station.HardwareModules.CpuModule })
            {
                Project.CurrentProject.RemoveItem(item);
                UndoManager.Current.Undo();
                Assert.Contains(sensor, page.PortProviders);
                Assert.True(compiler.Result);
                Assert.Equal(sensor.OutputPorts.First().IoPin, compiler.OutputMappings.Single().Source.IoPin);
                UndoManager.Current.Redo();
                Assert.DoesNotContain(sensor, page.PortProviders);
                Assert.Empty(page.ConfigurationItemsLogic.OfType<PortConnection>());
                UndoManager.Current.Undo();
            }
        }

        [Fact]
        public void ACop2EniGatewayIsKeptWhenTheProjectIsOpenedAndItsChoiceIsUndoneAndRedone()
        {
            Station station = LibraryProject.NewStation();
            station.AutomaticHardwareGenerationEnabled = false;
            station.AddItem(LibraryProject.Item<IConfigurationItem>("1004"));
            var cpu = (CpuCOP2ENI_D_VM)station.HardwareModules.CpuModule;
            cpu.Gateway = CpuCOP2ENI_D_VM.GatewayModeV4.Profinet;

            var opened = new Project(ProjectFile.FromConfiguration(Project.CurrentProject.GetConfiguration()));
            var openedCpu = (CpuCOP2ENI_D_VM)opened.CurrentStation.HardwareModules.CpuModule;
            Assert.Equal(CpuCOP2ENI_D_VM.GatewayModeV4.Profinet, openedCpu.Gateway);
            Assert.NotNull(openedCpu.GatewayViewModel);
            // A sensor placed with automatic generation on keeps the gateway that the opened station needs.
            opened.CurrentStation.AutomaticHardwareGenerationEnabled = true;
            Assert.True(opened.CurrentStation.AddItem(LibraryProject.Item<IConfigurationItem>("3003")));
            Assert.Equal(CpuCOP2ENI_D_VM.GatewayModeV4.Profinet, openedCpu.Gateway);

            openedCpu.Gateway = CpuCOP2ENI_D_VM.GatewayModeV4.Modbus;
            UndoManager.Current.Undo();
            Assert.Equal(CpuCOP2ENI_D_VM.GatewayModeV4.Profinet, openedCpu.Gateway);
            UndoManager.Current.Redo();
            Assert.Equal(CpuCOP2ENI_D_VM.GatewayModeV4.Modbus, openedCpu.Gateway);
        }

        [Fact]
        public void TheRangeOfABinDecodeBlockIsUndoneAndRedone()
        {
            Station station = LibraryProject.NewStation("1004");
            var block = (BinDecodeViewModel)LibraryProject.Find("Binary decoder").NewInstance(true);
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
