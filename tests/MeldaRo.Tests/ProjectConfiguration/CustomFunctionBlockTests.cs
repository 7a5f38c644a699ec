using System;
using System.Linq;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.LogicConfiguration;
using MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.ProjectConfiguration.Target.Hardware;
using MeldaRo.ProjectConfiguration.Target.Sdo;
using MeldaRo.Serialization;
using MeldaRo.Stubs.Controller;
using MeldaRo.Tools.Undo;
using Xunit;

namespace MeldaRo.Tests.ProjectConfiguration
{
    // Custom function blocks of a station made from the module library (LibraryProject): saved into a library of the
    // project and placed from it, compiled into the station's program and simulated on the station's own logic engine.
    [Collection("ProjectConfiguration")]
    public class CustomFunctionBlockTests
    {
        // An OR of two sensors (its output to an actuator) grouped and saved into a new library, as the Logic view's
        // "Group" and "Save as custom function block" commands do, then placed from that library on the page as a
        // double-click in the library's tree does (the item's NewInstance added to the page in one undo step).
        private static CustomFunctionBlock PlacedFromLibrary()
        {
            Station station = LibraryProject.NewStation("1002");
            var or = (OrViewModel)LibraryProject.Add("OR");
            or.VariableNumberOfInputs = 2;
            LibraryProject.Wire(LibraryProject.Add("Single channel NO"), or, 0);
            LibraryProject.Wire(LibraryProject.Add("Single channel NO"), or, 1);
            LibraryProject.Wire(or, LibraryProject.Add("Single channel output"), 0);
            station.CurrentLogicPage.SelectedItems.Add(or);
            station.CurrentLogicPage.CommandHandler.GroupExecuted("Either");
            ProjectLibraries libraries = Project.CurrentProject.ProjectLibraries;
            libraries.CreateNewFunctionBlockLibrary("Blocks");
            GroupLogicPage group = station.LogicPages.OfType<GroupLogicPage>().Single();
            group.SaveAsNewCustomFunctionBlock(new LanguageTagNames(), group.TreeIcon, libraries.CustomFunctionBlockLibraries.Single());

            var placed = (CustomFunctionBlock)((IRepositoryItem)libraries.CustomFunctionBlockLibraries.Single().Factories.Single()).NewInstance(true);
            using (UndoManager.Current.CreateDisposableCollection())
            {
                station.CurrentLogicPage.AddItem(placed);
            }
            return placed;
        }

        private static string Program(Station station) => string.Join("|", ((MeldaRo.Compiler.Compiler)station.Compiler).OrderedFunctionBlocks
            .Select(block => Convert.ToBase64String(SerializationHelper.BinarySerialize(block.FunctionBlockBase))));

        [Fact]
        public void ACustomFunctionBlockPlacedFromItsLibraryIsInTheDeviceProgramAndKeepsItsChecksumAfterOpening()
        {
            CustomFunctionBlock placed = PlacedFromLibrary();
            IConfigurationItemPortProvider c = LibraryProject.Add("Single channel NO"), d = LibraryProject.Add("Single channel NO");
            IConfigurationItemPortProvider actuator = LibraryProject.Add("Single channel output");
            LibraryProject.Wire(c, placed, 0);
            LibraryProject.Wire(d, placed, 1);
            LibraryProject.Wire(placed, actuator, 0);

            // The block's OR is in the station's program, fed by C and D, and the actuator takes its output.
            Station station = Project.CurrentProject.CurrentStation;
            var compiler = (MeldaRo.Compiler.Compiler)station.Compiler;
            IConfigurationItemFunctionBlock or = Assert.Single(placed.OrderedFunctionBlocks);
            Assert.Contains(or, compiler.OrderedFunctionBlocks);
            Assert.Equal(new[] { c.OutputPorts.First().IoPin, d.OutputPorts.First().IoPin }, or.FunctionBlockBase.Inputs.Take(2));
            Assert.Equal(or.OutputPorts.First().IoPin, compiler.OutputMappings.Single(mapping => ReferenceEquals(mapping.Sink, actuator.InputPorts.Single())).Source.IoPin);
            Assert.Equal(new[] { true, false, true, false }, LibraryProject.Simulated(station, actuator, c, c, d, d));

            // Verified on the station (the token it gives for the checksum), saved and opened: the same program and
            // checksum, so opening does not repair the target data and keeps the token.
            station.UpdateTargetCrc();
            uint crc = station.Crc;
            string program = Program(station);
            var token = new VerifiedToken();
            token.FromBase64String(Controller.VerifiedTokenText(crc, 0));
            Project.CurrentProject.AcceptVerifiedToken(token);
            Project opened = LibraryProject.SavedAndOpened();
            Assert.Equal(program, Program(opened.CurrentStation));
            Assert.True(opened.IsVerified);
            opened.CurrentStation.UpdateTargetCrc();
            Assert.Equal(crc, opened.CurrentStation.Crc);
        }

        // The latch through the placed block, found by its wires: its OR takes C and the AND's output, the AND takes the OR's
        // output and D. The OR's input fed back takes the AND's output pin, and the actuator holds while D is on.
        private static void AssertTheLatchHolds(Station station)
        {
            var and = station.CurrentLogicPage.PortProviders.OfType<AndViewModel>().Single();
            Func<IConfigurationItemPort, IConfigurationItemPortProvider> wiredTo = port => port.ConfigurationItemPorts.Single().PortProvider;
            var placed = (CustomFunctionBlock)wiredTo(and.InputPorts.First());
            IConfigurationItemPortProvider c = wiredTo(placed.InputPorts.First()), d = wiredTo(and.InputPorts.ElementAt(1));
            IConfigurationItemPortProvider actuator = placed.OutputPorts.First().ConfigurationItemPorts.Select(port => port.PortProvider).Single(item => item != and);
            IConfigurationItemFunctionBlock or = placed.OrderedFunctionBlocks.Single();
            Assert.Equal(new IoPin(IoTypes.Temporary, and.FunctionBlockBase.Number, 0), or.FunctionBlockBase.Inputs[1]);
            Assert.Equal(new[] { false, true, true, false }, LibraryProject.Simulated(station, actuator, d, c, c, d));
        }

        [Fact]
        public void ALatchThroughACustomFunctionBlockHoldsAfterADeleteRenumbersTheBlocksAfterUndoRedoAndAfterOpening()
        {
            CustomFunctionBlock placed = PlacedFromLibrary();
            var and = (AndViewModel)LibraryProject.Add("AND");
            IConfigurationItemPortProvider c = LibraryProject.Add("Single channel NO"), d = LibraryProject.Add("Single channel NO");
            IConfigurationItemPortProvider actuator = LibraryProject.Add("Single channel output");
            and.VariableNumberOfInputs = 2;
            LibraryProject.Wire(c, placed, 0);
            LibraryProject.Wire(placed, and, 0);
            LibraryProject.Wire(and, placed, 1);
            LibraryProject.Wire(d, and, 1);
            LibraryProject.Wire(placed, actuator, 0);
            Station station = Project.CurrentProject.CurrentStation;
            AssertTheLatchHolds(station);

            // The grouped block before it deleted with the page's Delete command: the blocks after it take new numbers.
            station.CurrentLogicPage.SelectedItems.Clear();
            station.CurrentLogicPage.SelectedItems.Add(station.CurrentLogicPage.PortProviders.OfType<CustomFunctionBlock>().Single(block => block != placed));
            station.CurrentLogicPage.CommandHandler.DeleteExecuted(null);
            AssertTheLatchHolds(station);
            UndoManager.Current.Undo();
            AssertTheLatchHolds(station);
            UndoManager.Current.Redo();
            AssertTheLatchHolds(station);
            AssertTheLatchHolds(LibraryProject.SavedAndOpened().CurrentStation);
        }
    }
}
