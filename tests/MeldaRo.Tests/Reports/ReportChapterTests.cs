using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using MeldaRo.Gui;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.Tests.ProjectConfiguration;
using Xunit;

namespace MeldaRo.Tests.Reports
{
    // The report of 006's ReportViewModel, built with 018's XML renderer (the printable one is laid out by WPF).
    [Collection("ProjectConfiguration")]
    public class ReportChapterTests
    {
        [Fact]
        public void TheReportHasAChapterOfEachPartOfAStationAndATableOfEachLogicPage()
        {
            // The report of the latch's project, as the report view's save button builds it for a file ending in .xml
            // (ReportViewModel.Build, which the view's refresh runs with the printable renderer).
            LibraryProject.Latch("2003");
            Station station = Project.CurrentProject.CurrentStation;
            ((ITreeViewItem)station.HardwareOutputs.GetAllChildren().OfType<IIoHardware>().Single()).TagName = "Lamp";
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                GuiData.Instance.Report.Save(file);
                XElement body = XDocument.Load(file).Root.Element("Body");

                // The front page names the station's checksum, as the station computes it.
                Assert.Equal(string.Format("0x{0:X08}", station.Crc), (string)body.Element("TopPage").Element("StationCrc1"));
                XElement chapter = body.Elements("Title").Single();
                Assert.Equal(station.TagName, (string)chapter.Attribute("Title"));
                Assert.Equal(new[] { "Hardware", "Tags", "Gateways", "Logic" }, chapter.Elements("Title").Select(title => (string)title.Attribute("Title")));
                // The Tags chapter lists each placed IO with its tag, below the headline.
                Assert.Equal(
                    new[] { "Tag|Tag Name", "Single channel NO|", "Single channel NO|", "Single channel output|Lamp" },
                    chapter.Elements("Title").ElementAt(1).Element("Table").Elements("Row").Select(row => string.Join("|", row.Elements("Column").Select(column => column.Value))));
                // The logic chapter has a chapter of the page, whose table lists its blocks and IOs.
                XElement page = chapter.Elements("Title").Last().Elements("Title").Single();
                Assert.Equal(station.LogicPages.Single().Name, (string)page.Attribute("Title"));
                Assert.Equal(
                    new[] { "Type", "OR", "AND", "Single channel NO", "Single channel NO", "Single channel output" },
                    page.Element("Table").Elements("Row").Select(row => row.Elements("Column").First().Value));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
