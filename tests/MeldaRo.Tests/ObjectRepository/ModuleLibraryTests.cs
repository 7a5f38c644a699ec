using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using MeldaRo.ObjectRepository;
using MeldaRo.ObjectRepository.Resources;
using Xunit;

namespace MeldaRo.Tests.ObjectRepository
{
    public class ModuleLibraryTests
    {
        private static XDocument Load(string name)
        {
            using (Stream stream = typeof(Repository).Assembly.GetManifestResourceStream("MeldaRo.ObjectRepository.Resources." + name))
            {
                Assert.NotNull(stream);
                return XDocument.Load(stream);
            }
        }

        [Fact]
        public void TheEmbeddedLibraryHasTheSectionsTheLoaderReadsWithUniqueIdsAndATextForEveryHeader()
        {
            XDocument hardware = Load("HardwareRepository.xml");
            XDocument logic = Load("LogicRepository.xml");
            var sections = new[] { "HardwareRepository", "InputRepository", "OutputRepository" }.Select(name => hardware.Root.Element(name))
                .Concat(new[] { logic.Root.Element("FunctionBlocks") }).ToList();
            Assert.All(sections, section => Assert.NotEmpty(section.Elements()));

            List<XElement> items = sections.SelectMany(section => section.Descendants("Item")).ToList();
            Assert.All(items, item => Assert.All(new[] { "Id", "Namespace", "Class" }, name => Assert.NotNull(item.Attribute(name))));
            // Repository items share one id registry, so an id may be used once in both files.
            Assert.Equal(items.Count, items.Select(item => (int)item.Attribute("Id")).Distinct().Count());

            IEnumerable<string> keys = sections.SelectMany(section => section.Descendants())
                .SelectMany(element => new[] { (string)element.Attribute("ElementType"), (string)element.Attribute("Addendum") })
                .Where(key => key != null);
            Assert.All(keys, key => Assert.False(string.IsNullOrEmpty(Resource.ResourceManager.GetString("Repository" + key)), key));
        }
    }
}
