using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using MeldaRo.Gui;
using MeldaRo.ObjectRepository;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks;
using MeldaRo.Tools;
using MeldaRo.Tools.Undo;

namespace MeldaRo.Tests.ProjectConfiguration
{
    // 015's model as the program joins it (the WPF stand-ins beside the test assembly let it load under Mono): a new
    // project with the module library, as the start project and GuiData make them, and items placed on the current page
    // as a double-click in the library's tree does in the Logic view (RepositoryTreeView.AddItemToCurrentView).
    internal static class LibraryProject
    {
        // The module library and the filters as the program registers them once at its start.
        public static Repository Library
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

        // The CPUs of the library, which fills them when it is made.
        public static List<IRepositoryItem> Cpus
        {
            get
            {
                Repository library = Library;
                return Repository.CpuTypes.Keys.ToList();
            }
        }

        // A new project, made the program's project by GuiData (its users, the library's filters and rules).
        public static Project NewProject()
        {
            Repository library = Library;
            GuiData.Instance.NewProject();
            return GuiData.Instance.Project;
        }

        // A new project's station, with the CPU of this library id.
        public static Station NewStation(string cpuId = null) => NewStation(cpuId == null ? null : Library.GetItem(cpuId));

        public static Station NewStation(IRepositoryItem cpu)
        {
            Station station = NewProject().CurrentStation;
            if (cpu != null)
            {
                station.AddItem((IConfigurationItem)cpu.NewInstance(true));
            }
            // The page's editor, once shown, answers where its view is scrolled to.
            station.CurrentLogicPage.ScrollViewOffset += () => new Point(0, 0);
            return station;
        }

        // An item made from the module library, as a double-click on it does (RepositoryTreeView).
        public static T Item<T>(string id) => (T)Library.GetItem(id).NewInstance(true);

        // A block or IO of the logic library by its name.
        public static IRepositoryItem Find(string name)
        {
            Func<IEnumerable<ITreeViewItem>, IEnumerable<ITreeViewItem>> all = null;
            all = items => items.SelectMany(item => new[] { item }.Concat(all(item.Children ?? Enumerable.Empty<ITreeViewItem>())));
            return all(Library.LogicConfigurationItems.Concat(Library.InputConfigurationItems).Concat(Library.OutputConfigurationItems))
                .OfType<IRepositoryItem>().First(libraryItem => libraryItem.Name == name);
        }

        public static IConfigurationItemPortProvider Add(string name)
        {
            var item = (IConfigurationItem)Find(name).NewInstance(true);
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

        // Project.SaveProject without its wait cursor, then GuiData.LoadProject, which makes it the program's project.
        public static Project SavedAndOpened()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".spf");
            try
            {
                Project.CurrentProject.GetProjectFile(file).Save(file, true);
                GuiData.Instance.LoadProject(ProjectFile.Load(file));
                return GuiData.Instance.Project;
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

        // The actuator after each click on a sensor of the page, as the simulation toggle and a click run it.
        public static bool[] Simulated(Station station, IConfigurationItemPortProvider actuator, params IConfigurationItemPortProvider[] clicks)
        {
            ConnectionSettings connection = GuiData.Instance.Settings.Connection;
            connection.IsSimulating = true;
            try
            {
                return clicks.Select(sensor =>
                {
                    station.Logic.DispatchState((ILogicConfigurationItemHardware)sensor);
                    connection.Simulator.StepCommand.Execute(null);
                    connection.Simulator.StepCommand.Execute(null);
                    return actuator.InputPorts.Single().IsActive;
                }).ToArray();
            }
            finally
            {
                connection.IsSimulating = false;
            }
        }

        // F1 = OR(A, F2), F2 = AND(F1, B), F1 to the actuator; each block with the two inputs it uses (the inputs spinner).
        public static IConfigurationItemPortProvider[] Latch(string cpuId)
        {
            NewStation(cpuId);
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
}
