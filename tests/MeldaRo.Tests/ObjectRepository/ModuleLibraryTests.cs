using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using MeldaRo.ObjectRepository;
using MeldaRo.ObjectRepository.Resources;
using MeldaRo.Tests.ProjectConfiguration;
using Xunit;

namespace MeldaRo.Tests.ObjectRepository
{
    // The module library as the start project loads it (Repository, registered by LibraryProject.Library).
    [Collection("ProjectConfiguration")]
    public class ModuleLibraryTests
    {
        [Fact]
        public void TheLoadedLibraryHoldsEveryItemOfItsFilesOnceWithATextForEveryHeader()
        {
            Repository library = LibraryProject.Library;
            var sections = new[] { library.HardwareConfigurationItems, library.InputConfigurationItems, library.OutputConfigurationItems, library.LogicConfigurationItems };
            Assert.All(sections, section => Assert.NotEmpty(section));
            List<RepositoryTreeItem> nodes = sections.SelectMany(section => section).Cast<RepositoryTreeItem>().ToList();
            List<RepositoryTreeItem> items = nodes.SelectMany(node => node.Children)
                .SelectMany(child => child is RepositoryItemContainer container ? container.Items.Cast<object>() : new[] { child }).Cast<RepositoryTreeItem>().ToList();

            // The loader stops at the first item whose class it cannot find (an IO nested in an item fails the item), so
            // each item of the files is in the tree once; an id the files use twice would be there twice.
            IEnumerable<int> ids = new[] { "HardwareRepository.xml", "LogicRepository.xml" }.SelectMany(name =>
            {
                using (Stream stream = typeof(Repository).Assembly.GetManifestResourceStream("MeldaRo.ObjectRepository.Resources." + name))
                {
                    return XDocument.Load(stream).Descendants("Item").Where(item => !item.Ancestors("Item").Any()).Select(item => (int)item.Attribute("Id")).ToList();
                }
            });
            Assert.Equal(ids.Distinct().OrderBy(id => id), items.Select(item => item.Id).OrderBy(id => id));

            // Each header and addendum takes its text from the library's resources (the header falls back to the bare key,
            // the addendum is null without a text).
            Assert.All(nodes.Concat(items), item => Assert.Equal(Resource.ResourceManager.GetString("Repository" + item.ElementType), item.Header));
            Assert.All(items, item => Assert.NotNull(item.Addendum));
        }
    }
}
