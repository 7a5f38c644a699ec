/*
 * Builds a report as an in-memory XML tree and saves it together with its images as PNG files. The
 * constructor places a Body element under Root, and every content call appends to a current body
 * element. AddChapter moves that element down into each new Title and back up when a chapter of
 * the same or a higher rank begins. A separate Toc tree of Entry elements follows the chapters the
 * same way. Images are kept in the order they are numbered, so Save can write each one under the
 * name its XML element refers to.
 */
namespace MeldaRo.ReportGeneratorRenderer
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Xml.Linq;

    using MeldaRo.ReportGenerator;
    using MeldaRo.ReportGenerator.Interfaces;

    public sealed class ReportRendererXml : IReportRenderer
    {
        #region Constants and Fields
        /// <summary>
        /// Fixed top container. AddTopPage writes here directly, whatever chapter is open.
        /// </summary>
        private readonly XElement myBodyElement = new XElement("Body");

        private readonly XDocument myDocument = new XDocument();

        /// <summary>
        /// Index i holds the image named PictureFileName(i) in the XML. It stays in step with
        /// myNumberOfPictures because both add paths append and increment together.
        /// </summary>
        private readonly List<Image> myImages = new List<Image>();

        private readonly XElement myRoot = new XElement("Root");

        /// <summary>
        /// Not part of the document until AddTableOfContents embeds it.
        /// </summary>
        private readonly XElement myTableOfContent = new XElement("Toc");

        /// <summary>
        /// Insertion point for content: Body at first, then the Title element of the most recently
        /// opened chapter.
        /// </summary>
        private XElement myCurrentBodyElement;

        /// <summary>
        /// -1 means no chapter is open, so the first chapter at level 0 or above climbs nothing.
        /// </summary>
        private int myCurrentLevel = -1;

        private XElement myCurrentTocElement;

        private int myNumberOfPictures;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="ReportRendererXml" /> class.
        /// </summary>
        public ReportRendererXml()
        {
            this.myCurrentTocElement = this.myTableOfContent;

            this.myDocument.Add(this.myRoot);
            this.myRoot.Add(this.myBodyElement);
            this.myCurrentBodyElement = this.myBodyElement;
        }

        #endregion

        #region Public Properties
        public XDocument Document
        {
            get
            {
                return this.myDocument;
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// The add chapter.
        /// </summary>
        /// <param name="title">
        /// The title.
        /// </param>
        /// <param name="level">
        /// The level.
        /// </param>
        /// <param name="doPageBreakBefore">
        /// The do page break before.
        /// </param>
        public void AddChapter(string title, int level, bool doPageBreakBefore)
        {
            XElement parent = this.myCurrentTocElement;

            var entry = new XElement("Entry", new XAttribute("Title", title), new XAttribute("Level", level));

            // Climbs one parent per step in both trees, taking myCurrentLevel - level + 1 steps.
            // Example: open level 2, new level 1 gives two steps. The Toc parent moves from the
            // level-2 entry to the level-0 entry, so the new entry becomes a sibling of the old
            // level-1 entry.
            while (level <= this.myCurrentLevel)
            {
                parent = parent.Parent;

                this.myCurrentBodyElement = this.myCurrentBodyElement.Parent;
                this.myCurrentLevel--;
            }

            parent.Add(entry);
            this.myCurrentLevel = level;
            this.myCurrentTocElement = entry;

            // Making the Title the insertion point nests all following content inside this chapter
            // until the next AddChapter call.
            var titleElement = new XElement("Title", new XAttribute("Title", title));
            this.myCurrentBodyElement.Add(titleElement);
            this.myCurrentBodyElement = titleElement;
        }

        /// <summary>
        /// The add empty line.
        /// </summary>
        /// <param name="pageBrake">
        /// The page brake.
        /// </param>
        /// <param name="count">
        /// The count.
        /// </param>
        public void AddEmptyLine(bool pageBrake = false, int count = 1)
        {
            // A count of zero or less adds no blank lines; a page break can still follow.
            for (int i = 0; i < count; i++)
            {
                this.myCurrentBodyElement.Add(new XElement("BlankLine"));
            }

            if (pageBrake)
            {
                this.myCurrentBodyElement.Add(new XElement("PageBreak"));
            }
        }

        /// <summary>
        /// The add image.
        /// </summary>
        /// <param name="img">
        /// The img.
        /// </param>
        /// <param name="alignment">
        /// The alignment.
        /// </param>
        public void AddImage(Image img, Alignments alignment)
        {
            // The alignment enum becomes the element's text. The name uses the counter before it
            // is incremented, so the first image is Image0000.png.
            this.myCurrentBodyElement.Add(
                new XElement("Image", alignment, new XAttribute("Name", PictureFileName(this.myNumberOfPictures))));
            this.myImages.Add(img);

            this.myNumberOfPictures++;
        }

        /// <summary>
        /// The add images.
        /// </summary>
        /// <param name="img">
        /// The img.
        /// </param>
        /// <param name="alignment">
        /// The alignment.
        /// </param>
        public void AddImages(IEnumerable<Image> img, Alignments alignment)
        {
            foreach (var image in img)
            {
                this.AddImage(image, alignment);
            }
        }

        /// <summary>
        /// The add table.
        /// </summary>
        /// <param name="table">
        /// The table.
        /// </param>
        /// <param name="style">
        /// The style.
        /// </param>
        public void AddTable(TableData table, TableStyles style)
        {
            int headlines = 0;
            if (table == null)
            {
                return;
            }

            var tableElement = new XElement("Table", new XAttribute("Style", style));

            // Headlines come first, then data rows. Example: 2 headlines and RowNumber 5 give j
            // 0–1 from Headlines and j 2–4 from Rows[0..2].
            var rows = table.RowNumber;
            if (rows <= 0)
            {
                // On a null table, zero rows or zero columns, nothing is added to the body.
                return;
            }

            var columns = table.Columns;
            if (columns <= 0)
            {
                return;
            }

            headlines += table.Headlines.Count;

            for (var j = 0; j < rows; j++)
            {
                var tableRow = j < headlines ? table.Headlines[j] : table.Rows[j - headlines];
                var row = new XElement("Row");

                // A row contributes at most Columns cells. A shorter Cells array yields fewer
                // Column elements rather than padding.
                for (var i = 0; i < columns && i < tableRow.Cells.Length; i++)
                {
                    var column = new XElement("Column", tableRow.Cells[i].Text);

                    if (tableRow.Cells[i].Image != null)
                    {
                        // Shares the counter with AddImage, so image names stay unique across
                        // tables and free-standing images.
                        column.Add(new XElement("HasPicture", new XAttribute("Name", PictureFileName(this.myNumberOfPictures))));
                        this.myImages.Add(tableRow.Cells[i].Image);
                        this.myNumberOfPictures++;
                    }

                    row.Add(column);
                }

                tableElement.Add(row);
            }

            this.myCurrentBodyElement.Add(tableElement);
        }

        /// <summary>
        /// The add table of contents.
        /// </summary>
        public void AddTableOfContents()
        {
            // The first call attaches the live Toc element, so chapters added later still appear
            // in it. LINQ to XML clones an element that already has a parent, so any further call
            // inserts a snapshot.
            this.myCurrentBodyElement.Add(new XElement("TableOfContent", this.myTableOfContent));
        }

        /// <summary>
        /// The add text.
        /// </summary>
        /// <param name="text">
        /// The text.
        /// </param>
        public void AddText(string text)
        {
            this.myCurrentBodyElement.Add(new XElement("Text", text));
        }

        /// <summary>
        /// The add text rtf.
        /// </summary>
        /// <param name="rtf">
        /// The rtf.
        /// </param>
        public void AddTextRtf(string rtf)
        {
            // CDATA keeps the RTF markup as one literal block instead of escaping each character.
            this.myCurrentBodyElement.Add(new XElement("RtfText", new XCData(rtf)));
        }

        /// <summary>
        /// The add top page.
        /// </summary>
        /// <param name="general">
        /// The general.
        /// </param>
        /// <param name="notes">
        /// The notes.
        /// </param>
        public void AddTopPage(GeneralInformation general, TableData notes)
        {
            var element = new XElement(
                "TopPage", 
                new XElement("Name", general.ProjectName), 
                new XElement("Hash", general.ProjectHash), 
                new XElement("Filename", general.FileName), 
                new XElement("Date", general.CreationDate));

            // Element names are 1-based (StationCrc1, StationCrc2 …), while the list is read
            // 0-based.
            for (var i = 1; i <= general.StationCrcs.Count; i++)
            {
                element.Add(new XElement("StationCrc" + i, general.StationCrcs[i - 1]));
            }

            this.myBodyElement.Add(element);
        }

        /// <summary>
        /// The header and footer.
        /// </summary>
        /// <param name="general">
        /// The general.
        /// </param>
        public void HeaderAndFooter(GeneralInformation general)
        {
            var header = new XElement(
                "Header", new XElement("Date", general.CreationDate), new XElement("Project", general.ProjectName));

            var footer = new XElement("Footer", string.Empty);

            // FooterAndHeader is added empty; header and footer become its siblings directly under
            // Root.
            this.myDocument.Root.Add(new XElement("FooterAndHeader"), header, footer);
        }

        /// <summary>
        /// The save.
        /// </summary>
        /// <param name="filename">
        /// The filename.
        /// </param>
        public void Save(string filename)
        {
            // The images go into the folder of the resolved full path, so a relative filename
            // places them beside the XML in the current directory.
            this.myDocument.Save(filename);

            string folder = Path.GetDirectoryName(Path.GetFullPath(filename));
            for (int i = 0; i < this.myImages.Count; i++)
            {
                this.myImages[i].Save(Path.Combine(folder, PictureFileName(i)), ImageFormat.Png);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// D04 pads to at least four digits: 7 gives Image0007.png, and 12345 gives Image12345.png.
        /// </summary>
        private static string PictureFileName(int number)
        {
            return string.Format("Image{0:D04}.png", number);
        }

        #endregion
    }
}
