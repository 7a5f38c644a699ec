using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using MeldaRo.ObjectRepository;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.Tests.ProjectConfiguration;
using MeldaRo.Tools;
using Xunit;

namespace MeldaRo.Tests.ObjectRepository
{
    // The library (Repository) keeps static state that StationCompileTests' library shares.
    [Collection("ProjectConfiguration")]
    public class RepositoryFilterTests
    {
        // Repository nodes as the loader builds them from the module library (the constructor is internal to the loader).
        private static RepositoryNode Node(string elementType, string cpuIds = null, params RepositoryNode[] children)
        {
            var element = new XElement("Node", new XAttribute("ElementType", elementType));
            if (cpuIds != null)
            {
                element.Add(new XAttribute("CpuIds", cpuIds));
            }
            var node = (RepositoryNode)Activator.CreateInstance(typeof(RepositoryNode), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { element }, null);
            foreach (RepositoryNode child in children)
            {
                node.Children.Add(child);
            }
            return node;
        }

        [Fact]
        public void TheSearchTextShowsTheHitsTheirParentsAndEverythingBelowAHit()
        {
            RepositoryNode and = Node("And"), or = Node("Or"), xor = Node("Xor");
            RepositoryNode logic = Node("Logic", null, and, or, xor);
            var filter = new StringComparisonFilter();
            new IsVisibleVisitor(filter).AddCollection(new[] { logic });

            // The header is the English text of the element type.
            Assert.Equal("XOR", xor.Header);

            filter.FilterText = "xo";
            Assert.Equal(new[] { true, false, false, true }, new[] { logic, and, or, xor }.Select(node => node.IsVisible));

            filter.FilterText = "LOGIC";
            Assert.All(new[] { logic, and, or, xor }, node => Assert.True(node.IsVisible));
        }

        [Fact]
        public void AnElementTheCurrentCpuDoesNotSupportStaysHiddenEvenWhenTheSearchHitsIt()
        {
            RepositoryNode canOpen = Node("GatewayCanOpen", "1002,1003");
            RepositoryNode modbus = Node("GatewayModbus");
            RepositoryNode gateways = Node("TypeGroupGateway", null, canOpen, modbus);
            var text = new StringComparisonFilter();
            var cpu = new IsElementSupportedByCpuFilter();
            new IsVisibleVisitor(new Filter[] { text, cpu }).AddCollection(new[] { gateways });

            cpu.CurrentCpuId = 1001;
            Assert.False(canOpen.IsVisible);
            Assert.True(modbus.IsVisible);

            text.FilterText = "CANopen";
            Assert.False(canOpen.IsVisible);
            Assert.False(modbus.IsVisible);
            Assert.False(gateways.IsVisible);

            cpu.CurrentCpuId = 1003;
            Assert.True(canOpen.IsVisible);
            Assert.True(gateways.IsVisible);

            cpu.CurrentCpuId = 1001;
            cpu.IsEnabled = false;
            Assert.True(canOpen.IsVisible);
        }

        [Fact]
        public void AnUpdaterOverAFilledCollectionReportsTheItemsItAlreadyHoldsWithTheirChildren()
        {
            // As IsGenericVisibleVisitor.AddObservableCollection hands it a collection that may hold items already.
            RepositoryNode and = Node("And");
            RepositoryNode logic = Node("Logic", null, and);
            var added = new List<ITreeViewItem>();
            new CollectionChangedUpdater<ITreeViewItem>(new ObservableCollectionEx<ITreeViewItem> { logic }, added.Add);
            Assert.Equal(new ITreeViewItem[] { and, logic }, added);
        }

        [Fact]
        public void TheLibraryGreysOutWhatTheStationMayNotAddAsItsRuleTellsIt()
        {
            // GuiData.SetProject hands the station's rule (HardwareViewModel.CheckNumberOfConfigurationItems) to the
            // library: without a CPU only a CPU may be added, with one no second CPU.
            Repository repository = LibraryProject.Library;
            Station station = LibraryProject.NewProject().CurrentStation;
            List<RepositoryItem> items = repository.HardwareConfigurationItems.SelectMany(node => node.GetChildren()).OfType<RepositoryItem>().ToList();
            RepositoryItem cpu = items.First(item => item.IsCPU);
            RepositoryItem[] others = items.Where(item => new[] { "IoModuleSdio", "GatewayProfibus", "DummyModule" }.Contains(item.ElementType)).ToArray();
            Assert.Equal(3, others.Length);

            Assert.True(cpu.IsSelectable);
            Assert.All(others, item => Assert.False(item.IsSelectable));

            station.AddItem(LibraryProject.Item<IConfigurationItem>("1001"));
            Assert.False(cpu.IsSelectable);
            Assert.All(others, item => Assert.True(item.IsSelectable));
        }
    }
}
