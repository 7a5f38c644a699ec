using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using MeldaRo.ObjectRepository;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.LogicConfiguration;
using MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks;
using MeldaRo.Tools;
using MeldaRo.Tools.Undo;
using Xunit;

namespace MeldaRo.Tests.ProjectConfiguration
{
    // A new project with the module library, as the start project and GuiData make them, and items placed on the current
    // page as a double-click in the library's tree does in the Logic view (RepositoryTreeView.AddItemToCurrentView).
    internal static class LibraryProject
    {
        public static Repository Library => (Repository)Locator.GetService<IRepository>();

        public static List<IRepositoryItem> Cpus
        {
            get
            {
                if (Locator.GetService<FilterLocator>() == null)
                {
                    Locator.RegisterService<FilterLocator>(new FilterLocator());
                    Locator.RegisterService<IRepository>(new Repository());
                }
                return Repository.CpuTypes.Keys.ToList();
            }
        }

        public static Station NewStation(string cpuName) => NewStation(Cpus.First(cpu => cpu.Name == cpuName));

        public static Station NewStation(IRepositoryItem cpu)
        {
            var project = new Project();
            new UserManagement(project);
            Station station = project.CurrentStation;
            station.AddItem((IConfigurationItem)cpu.NewInstance(true));
            // The page's editor, once shown, answers where its view is scrolled to.
            station.CurrentLogicPage.ScrollViewOffset += () => new Point(0, 0);
            return station;
        }

        public static IConfigurationItemPortProvider Add(string name)
        {
            Func<IEnumerable<ITreeViewItem>, IEnumerable<ITreeViewItem>> all = null;
            all = items => items.SelectMany(item => new[] { item }.Concat(all(item.Children ?? Enumerable.Empty<ITreeViewItem>())));
            var item = (IConfigurationItem)all(Library.LogicConfigurationItems.Concat(Library.InputConfigurationItems).Concat(Library.OutputConfigurationItems))
                .OfType<IRepositoryItem>().First(libraryItem => libraryItem.Name == name).NewInstance(true);
            Station station = Project.CurrentProject.CurrentStation;
            using (UndoManager.Current.CreateDisposableCollection())
            {
                if (item is IConfigurationItemIoContainer && station.AddItem(item))
                {
                    item = (IConfigurationItem)((IRepositoryItem)((ITreeViewItem)item).Children.Single()).NewInstance(true);
                }
                station.CurrentLogicPage.AddItem(item);
            }
            return (IConfigurationItemPortProvider)item;
        }

        // Project.SaveProject without its wait cursor, then GuiData.LoadProject.
        public static Project SavedAndOpened()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".spf");
            try
            {
                Project.CurrentProject.GetProjectFile(file).Save(file, true);
                var project = new Project(ProjectFile.Load(file));
                new UserManagement(project);
                return project;
            }
            finally
            {
                File.Delete(file);
            }
        }

        public static void Wire(IConfigurationItemPortProvider source, IConfigurationItemPortProvider sink, int input)
        {
            Project.CurrentProject.CurrentStation.CurrentLogicPage.AddConnection(sink.InputPorts.ElementAt(input), source.OutputPorts.First());
        }

        // F1 = OR(A, F2), F2 = AND(F1, B), F1 to the actuator; each block with the two inputs it uses (the inputs spinner).
        public static IConfigurationItemPortProvider[] Latch(string cpuName)
        {
            NewStation(cpuName);
            var or = (OrViewModel)Add("OR");
            var and = (AndViewModel)Add("AND");
            IConfigurationItemPortProvider a = Add("Single channel NO"), b = Add("Single channel NO"), actuator = Add("Single channel output");
            or.VariableNumberOfInputs = 2;
            and.VariableNumberOfInputs = 2;
            Wire(a, or, 0);
            Wire(and, or, 1);
            Wire(or, and, 0);
            Wire(b, and, 1);
            Wire(or, actuator, 0);
            return new IConfigurationItemPortProvider[] { or, and, a, b, actuator };
        }
    }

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
                var and = (AndViewModel)LibraryProject.Add("AND");
                var or = (OrViewModel)LibraryProject.Add("OR");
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
            IConfigurationItemPortProvider[] latch = LibraryProject.Latch("COP2-EN");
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
        public void AProjectWithPagesSavedAndOpenedBackHasItsBlocksLinesAndChecksum()
        {
            LibraryProject.Latch("COP1");
            Station station = Project.CurrentProject.CurrentStation;
            station.AddLogicPage();
            station.CurrentLogicPage.ScrollViewOffset += () => new Point(0, 0);
            LibraryProject.Add("NOT");
            Func<Station, IEnumerable<string>> blocks = of => ((MeldaRo.Compiler.Compiler)of.Compiler).OrderedFunctionBlocks.Select(block => block.GetType().Name);
            string[] order = blocks(station).ToArray();
            Project opened = LibraryProject.SavedAndOpened();

            Station read = opened.CurrentStation;
            Assert.Equal(station.Crc, read.Crc);
            Assert.Equal(new[] { 5, 1 }, read.LogicPages.Select(page => page.PortProviders.Count()));
            Assert.Equal(5, Lines(read.LogicPages[0]).Count(line => line.SubConnections.Any()));
            Assert.Equal(order, blocks(read));
        }
    }
}
