using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using MeldaRo.ReportGenerator.Interfaces;
using MeldaRo.ReportGeneratorRenderer;
using Xunit;

namespace MeldaRo.Tests.Reports
{
    // ReportRendererXml needs no WPF: it runs under Mono (System.Drawing there draws with libgdiplus).
    // Chapter levels are those of IReportRenderer: 0 is a top chapter.
    // ReportRenderer (shown, printed, PDF) is not tested here: its C1Preview document is laid out by WPF, which the
    // do-nothing WPF stand-in under Mono does not do.
    public sealed class ReportRendererXmlTests : IDisposable
    {
        private readonly string myFolder = Path.Combine(Path.GetTempPath(), "MeldaRoReport" + Guid.NewGuid().ToString("N"));

        public ReportRendererXmlTests()
        {
            Directory.CreateDirectory(myFolder);
        }

        public void Dispose()
        {
            Directory.Delete(myFolder, true);
        }

        [Fact]
        public void ASmallReportIsSavedInOrderWithItsImagesBesideIt()
        {
            var general = new GeneralInformation { ProjectName = "Press line", ProjectHash = "0xBEEF", FileName = "press.spf", CreationDate = "2026-12-10" };
            general.StationCrcs.Add("0x1234");
            var table = new TableData(2);
            table.AddRowColumns("Input", "I1.0");
            table.AddRowColumns("Output", "Q1.0");

            var report = new ReportRendererXml();
            report.AddTopPage(general, new TableData(1));
            report.AddTableOfContents();
            report.AddChapter("Hardware", 0, true);
            report.AddText("Two modules.");
            report.AddTable(table, TableStyles.Table5);
            report.AddImage(Picture(Color.Red), Alignments.Center);
            report.AddChapter("Logic", 0, true);
            string file = Path.Combine(myFolder, "report.xml");
            report.Save(file);

            XElement body = XDocument.Load(file).Root.Element("Body");
            Assert.Equal(new[] { "TopPage", "TableOfContent", "Title", "Title" }, body.Elements().Select(e => e.Name.LocalName));
            Assert.Equal("Press line", (string)body.Element("TopPage").Element("Name"));
            Assert.Equal("0x1234", (string)body.Element("TopPage").Element("StationCrc1"));
            Assert.Equal(
                new[] { "Hardware", "Logic" },
                body.Element("TableOfContent").Element("Toc").Elements("Entry").Select(e => (string)e.Attribute("Title")));

            XElement hardware = body.Elements("Title").First();
            Assert.Equal("Hardware", (string)hardware.Attribute("Title"));
            Assert.Equal(new[] { "Text", "Table", "Image" }, hardware.Elements().Select(e => e.Name.LocalName));
            Assert.Equal(
                new[] { "Input|I1.0", "Output|Q1.0" },
                hardware.Element("Table").Elements("Row").Select(row => string.Join("|", row.Elements("Column").Select(c => c.Value))));
            Assert.Equal("Center", hardware.Element("Image").Value);
            Assert.Equal("Image0000.png", (string)hardware.Element("Image").Attribute("Name"));
            Assert.False(body.Elements("Title").Last().HasElements);

            using (var saved = new Bitmap(Path.Combine(myFolder, "Image0000.png")))
            {
                Assert.Equal(Color.Red.ToArgb(), saved.GetPixel(1, 1).ToArgb());
            }
        }

        [Fact]
        public void AChapterOfALowerLevelClosesTheSubChaptersBeforeIt()
        {
            var report = new ReportRendererXml();
            report.AddTableOfContents();
            report.AddChapter("Stations", 0, false);
            report.AddChapter("Station 1", 1, false);
            report.AddChapter("Modules", 2, false);
            report.AddText("CPU");
            report.AddChapter("Station 2", 1, false);
            report.AddChapter("Notes", 0, false);

            XElement body = report.Document.Root.Element("Body");
            Assert.Equal(
                "Stations(Station 1(Modules(Text)) Station 2) Notes",
                Outline(body.Elements().Where(e => e.Name != "TableOfContent")));
            Assert.Equal(
                "Stations(Station 1(Modules) Station 2) Notes",
                Outline(body.Element("TableOfContent").Element("Toc").Elements()));
        }

        [Fact]
        public void TableRowsFollowTheHeadlinesAndPicturesAreNumberedThroughTheReport()
        {
            var table = new TableData(2);
            table.Headlines.Add(new TableDataRow(new[] { "Name", "Symbol" }));
            table.AddRowColumns("Emergency stop", string.Empty);
            table.Rows[0].Cells[1].Image = Picture(Color.Blue);

            var report = new ReportRendererXml();
            report.AddImage(Picture(Color.Red), Alignments.Left);
            report.AddTable(table, TableStyles.LegendBox);
            report.AddTable(new TableData(2), TableStyles.LegendBox);
            report.AddTable(null, TableStyles.LegendBox);
            string file = Path.Combine(myFolder, "legend.xml");
            report.Save(file);

            XElement body = XDocument.Load(file).Root.Element("Body");
            Assert.Equal(new[] { "Image", "Table" }, body.Elements().Select(e => e.Name.LocalName));
            Assert.Equal(
                new[] { "Name|Symbol", "Emergency stop|" },
                body.Element("Table").Elements("Row").Select(each => string.Join("|", each.Elements("Column").Select(c => c.Value))));
            XElement row = body.Element("Table").Elements("Row").Last();
            Assert.Equal("Image0001.png", (string)row.Elements("Column").Last().Element("HasPicture").Attribute("Name"));
            using (var saved = new Bitmap(Path.Combine(myFolder, "Image0001.png")))
            {
                Assert.Equal(Color.Blue.ToArgb(), saved.GetPixel(1, 1).ToArgb());
            }
        }

        private static Image Picture(Color color)
        {
            var picture = new Bitmap(4, 4, PixelFormat.Format32bppArgb);
            using (Graphics graphics = Graphics.FromImage(picture))
            {
                graphics.Clear(color);
            }
            return picture;
        }

        // "A(B C) D": the titles of the elements, each followed by its sub-elements in brackets; a text shows as Text.
        private static string Outline(System.Collections.Generic.IEnumerable<XElement> elements)
        {
            return string.Join(" ", elements.Select(e =>
            {
                string name = e.Name == "Text" ? "Text" : (string)e.Attribute("Title");
                return e.HasElements ? name + "(" + Outline(e.Elements()) + ")" : name;
            }));
        }
    }
}
