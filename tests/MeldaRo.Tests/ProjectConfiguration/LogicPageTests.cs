using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Xml.Linq;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.LogicConfiguration;
using MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks;
using MeldaRo.Tools.Undo;
using Xunit;

namespace MeldaRo.Tests.ProjectConfiguration
{
    [Collection("ProjectConfiguration")]
    public class LogicPageTests
    {
        private static IEnumerable<PortConnection> Lines(LogicPage page) => page.ConfigurationItemsLogic.OfType<PortConnection>();

        [Fact]
        public void AnAndAndAnOrFromTheLibraryAreWiredToSensorsAndAnActuatorWithEveryCpu()
        {
            foreach (IRepositoryItem cpu in LibraryProject.Cpus)
            {
                Station station = LibraryProject.NewStation(cpu);
                // The OR is placed before the AND that feeds it: the compiler runs the AND first.
                var or = (OrViewModel)LibraryProject.Add("OR");
                var and = (AndViewModel)LibraryProject.Add("AND");
                IConfigurationItemPortProvider first = LibraryProject.Add("Single channel NO"), second = LibraryProject.Add("Single channel NO");
                IConfigurationItemPortProvider actuator = LibraryProject.Add("Single channel output");
                and.VariableNumberOfInputs = 2;
                or.VariableNumberOfInputs = 2;
                LibraryProject.Wire(first, and, 0);
                LibraryProject.Wire(second, and, 1);
                LibraryProject.Wire(and, or, 0);
                LibraryProject.Wire(second, or, 1);
                LibraryProject.Wire(or, actuator, 0);

                var compiler = (MeldaRo.Compiler.Compiler)station.Compiler;
                Assert.True(compiler.Result, cpu.Name);
                Assert.Equal(new IConfigurationItemFunctionBlock[] { and, or }, compiler.OrderedFunctionBlocks);
                Assert.Equal(first.OutputPorts.First().IoPin, and.FunctionBlockBase.Inputs[0]);
                Assert.Equal(and.OutputPorts.First().IoPin, or.FunctionBlockBase.Inputs[0]);
                Assert.Equal(or.OutputPorts.First().IoPin, compiler.OutputMappings.Single().Source.IoPin);
                Assert.All(Lines(station.CurrentLogicPage), line => Assert.NotEmpty(line.SubConnections));
            }
        }

        [Fact]
        public void AMovedBlockUndoneAndRedoneKeepsItsLinesAndOthersItCrosses()
        {
            IConfigurationItemPortProvider[] latch = LibraryProject.Latch("1002");
            LogicPage page = Project.CurrentProject.CurrentStation.CurrentLogicPage;
            var and = (ILogicItemWithSize)latch[1];
            Vector position = and.Position;
            Func<string> routes = () => string.Join("|", Lines(page).Select(line => string.Join(";", line.Route.Select(node => node.X + "," + node.Y))));
            string before = routes();

            // To the right, across the line from the OR to the actuator.
            Assert.True(page.MoveItemsOnLogicPage(new[] { and }, LogicPage.MoveDirection.Right, 400));
            Assert.Equal(position + new Vector(400, 0), and.Position);
            Assert.All(Lines(page), line => Assert.NotEmpty(line.SubConnections));
            string moved = routes();
            Assert.NotEqual(before, moved);

            UndoManager.Current.Undo();
            Assert.Equal(position, and.Position);
            Assert.All(Lines(page), line => Assert.NotEmpty(line.SubConnections));
            Assert.Equal(before, routes());

            UndoManager.Current.Redo();
            Assert.Equal(position + new Vector(400, 0), and.Position);
            Assert.All(Lines(page), line => Assert.NotEmpty(line.SubConnections));
            Assert.Equal(moved, routes());
            Assert.Equal(5, page.GuiConfiguration.Element("Connections").Elements().Count());
        }

        [Fact]
        public void AModuleRenameTheInputsSpinnerAWireAndAPasteAreOneUndoStepEachAndACopyNone()
        {
            // Each edit is one Ctrl+Z: what it records itself (names that follow the module's, the new line's icon, the
            // copies' settings) is part of its step, and the copy is made aside from the undo list (LogicPageCommandHandler).
            IConfigurationItemPortProvider[] latch = LibraryProject.Latch("1004");
            Station station = Project.CurrentProject.CurrentStation;
            var gateway = LibraryProject.Item<IConfigurationItem>("1201");
            station.AddItem(gateway);
            var and = (AndViewModel)latch[1];
            LogicPage page = station.CurrentLogicPage;
            page.SelectedItems.Add(and);
            var edits = new Action[]
            {
                () => gateway.TagName = "Bus", () => and.VariableNumberOfInputs = 3, () => LibraryProject.Wire(latch[2], and, 2),
                page.CommandHandler.CopyExecuted, () => page.CommandHandler.PasteExecuted(new Vector(0, 400), false),
            };
            Assert.Equal(new[] { 1, 1, 1, 0, 1 }, edits.Select(edit =>
            {
                int before = UndoSteps();
                edit();
                return UndoSteps() - before;
            }));
            Assert.Equal(2, page.PortProviders.OfType<AndViewModel>().Count());
        }

        private static int UndoSteps() =>
            ((ICollection)typeof(UndoManager).GetField("myUndoItems", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(UndoManager.Current)).Count;

        [Fact]
        public void AProjectWithPagesSavedAndOpenedBackHasItsBlocksLinesAndChecksum()
        {
            LibraryProject.Latch("1001");
            Station station = Project.CurrentProject.CurrentStation;
            station.AddLogicPage();
            station.CurrentLogicPage.ScrollViewOffset += () => new Point(0, 0);
            LibraryProject.Add("NOT");
            Func<Station, IEnumerable<string>> blocks = of => ((MeldaRo.Compiler.Compiler)of.Compiler).OrderedFunctionBlocks.Select(block => block.GetType().Name);
            string[] order = blocks(station).ToArray();
            XElement routes = station.LogicPages[0].GuiConfiguration.Element("Paths");
            Project opened = LibraryProject.SavedAndOpened();

            Station read = opened.CurrentStation;
            Assert.Equal(station.Crc, read.Crc);
            Assert.Equal(new[] { 5, 1 }, read.LogicPages.Select(page => page.PortProviders.Count()));
            Assert.Equal(5, Lines(read.LogicPages[0]).Count(line => line.SubConnections.Any()));
            // The pieces of the lines drawn on the page keep the routes they were saved with.
            Assert.True(XNode.DeepEquals(routes, read.LogicPages[0].GuiConfiguration.Element("Paths")));
            Assert.Equal(order, blocks(read));
        }
    }
}
