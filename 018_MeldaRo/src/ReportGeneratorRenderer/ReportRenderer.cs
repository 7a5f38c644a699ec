/*
 * Builds a printable report as a C1PrintDocument and outputs it as a PDF file, as an XPS fixed
 * document sequence or through a print dialog. The constructor creates five chapter styles and two
 * page layouts. Every Add method then appends to the end of the document body, so callers add
 * content in reading order. AddChapter registers each headline in the RenderToc made by
 * AddTableOfContents and uses myCurrentNode and myLastLevel to place outline nodes by level. The
 * top page ends by switching later pages to the second layout.
 */
namespace MeldaRo.ReportGeneratorRenderer
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Printing;
    using System.Linq;
    using System.Text;
    using System.Windows.Documents;
    using System.Windows.Media;

    using C1.C1Preview;
    using C1.C1Preview.Export;
    using C1.C1Preview.Export.Xps;

    using MeldaRo.ReportGenerator;
    using MeldaRo.ReportGenerator.Interfaces;
    using MeldaRo.ReportGenerator.Resources;

    using Color = System.Windows.Media.Color;
    using ColorConverter = System.Windows.Media.ColorConverter;

    public sealed class ReportRenderer : IReportRenderer, IDisposable
    {
        #region Constants and Fields

        /// <summary>
        /// The document that all Add methods append to; PDF export, printing and the XPS view all
        /// read from it.
        /// </summary>
        private readonly C1PrintDocument myDocument = new C1PrintDocument();

        /// <summary>
        /// One style per chapter level, indexed by the level passed to AddChapter, so valid levels
        /// run from 0 to TocNumberOfLevels - 1.
        /// </summary>
        private Style[] myChapterStyles;

        /// <summary>
        /// Outline node of the last chapter added; AddChapter climbs its Parent chain to find where
        /// the next node belongs.
        /// </summary>
        private OutlineNode myCurrentNode;

        /// <summary>
        /// Level of myCurrentNode, compared with each new chapter level to decide how far to climb.
        /// </summary>
        private int myLastLevel;

        /// <summary>
        /// Index 0 is the document's own layout, used from the start; index 1 is a clone with wider
        /// side margins, switched to after the top page.
        /// </summary>
        private PageLayout[] myPageLayouts;

        /// <summary>
        /// Null until AddTableOfContents runs; AddChapter adds every headline to it.
        /// </summary>
        private RenderToc myToc;

        /// <summary>
        /// Created by GetFixedDocumentSequence and held so Dispose can release it.
        /// </summary>
        private XpsC1Doc myXpsDoc;

        /// <summary>
        /// Size of myChapterStyles, which caps the chapter levels AddChapter accepts.
        /// </summary>
        private const int TocNumberOfLevels = 5;
        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="ReportRenderer" /> class.
        /// </summary>
        public ReportRenderer()
        {
            // Both steps only fill fields and document settings, and the Add methods rely on them
            // being in place.
            this.CreateResources();
            this.PageSettings();
        }

        #endregion

        #region Public Methods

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
            // The level indexes myChapterStyles directly, so it must lie between 0 and 4; the
            // displayed title is escaped, while the outline node below keeps the raw title.
            var headline = new RenderText(EscapeBrackets(title), this.myChapterStyles[level]);

            if (doPageBreakBefore)
            {
                headline.BreakBefore = BreakEnum.Page;
            }


            this.myDocument.Body.Children.Add(headline);

            // Needs AddTableOfContents to have run first, since myToc is null until then. TOC
            // levels are one higher than chapter levels, so a level-0 chapter is entered as TOC
            // level 1.
            this.myToc.AddItem(headline.Text, headline, level + 1);

            var node = new OutlineNode(title, headline);
            // Level-0 chapters become top-level outline entries, and deeper levels attach below
            // myCurrentNode, so the first chapter added must be level 0 for myCurrentNode to be
            // set.
            if (level == 0)
            {
                this.myDocument.Outlines.Add(node);
            }
            else
            {
                // Climbs back to the parent for the new level. Example: last level 3, new level 1:
                // the loop runs 3 - 1 + 1 = 3 times, from the level-3 node up to the level-0 node,
                // and the new node becomes its child. A deeper level is added directly under the
                // last node, even when it skips levels.
                if (level <= this.myLastLevel)
                {
                    for (int i = this.myLastLevel - level + 1; i > 0; i--)
                    {
                        this.myCurrentNode = this.myCurrentNode.Parent;
                    }
                }

                this.myCurrentNode.Children.Add(node);
            }

            // The new node becomes the anchor for the next chapter.
            this.myCurrentNode = node;
            this.myLastLevel = level;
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
            // Each blank line is a RenderText holding one space; a count of 0 or less adds none.
            for (int i = 0; i < count; i++)
            {
                this.myDocument.Body.Children.Add(new RenderText(" "));
            }

            if (pageBrake)
            {
                // The page break is a separate space-only line with a break after it, so the next
                // content starts on a new page.
                var pageBreak = new RenderText(" ") { BreakAfter = BreakEnum.Page };
                this.myDocument.Body.Children.Add(pageBreak);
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
            // The image sits in its own RenderArea so that its X expression is measured against
            // that frame's width.
            RenderArea frame = new RenderArea();
            RenderImage image = new RenderImage(img);
            image.Style.ImageAlign.BestFit = true;
            image.Style.ImageAlign.KeepAspectRatio = true;
            // X takes a layout expression; Left, or any other value, keeps the default position.
            // Example for Center: parent width 160 mm and image width 60 mm give X = 80 - 30 = 50
            // mm.
            switch (alignment)
            {
                case Alignments.Center:
                    image.X = "(parent.width / 2) - (width / 2)";
                    break;

                case Alignments.Right:
                    image.X = "parent.width - width";
                    break;
            }

            frame.Children.Add(image);

            this.myDocument.Body.Children.Add(frame);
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
            // Each image gets its own frame, so images stack vertically in input order.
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
            // Counts the headline rows written, which is also the offset between render-table rows
            // and table.Rows.
            int headlines = 0;
            // A null table, zero rows or zero columns add nothing to the document.
            if (table == null)
            {
                return;
            }

            // Padding, widths, fonts, borders, colors and alignment all come from the
            // configuration of the given style.
            var tableConfiguration = ReportConfig.TableConfiguration.GetStyle(style);

            var tableRender = new RenderTable
                                  {
                                      SplitVertBehavior = tableConfiguration.TableSplitBehaviour,
                                      Width = tableConfiguration.TableWidth,
                                      ColumnSizingMode = TableSizingModeEnum.Auto
                                  };

            tableRender.CellStyle.Padding.Left = tableConfiguration.PaddingLeft;
            tableRender.CellStyle.Padding.Right = tableConfiguration.PaddingRight;
            tableRender.CellStyle.Padding.Top = tableConfiguration.PaddingTop;
            tableRender.CellStyle.Padding.Bottom = tableConfiguration.PaddingBottom;

            int rows = table.RowNumber;

            if (rows <= 0)
            {
                return;
            }

            var columns = table.Columns;
            if (columns <= 0)
            {
                return;
            }

            // Each column width is looked up by column index through GetRowWidth.
            for (var i = 0; i < columns; i++)
            {
                tableRender.Cols[i].Width = tableConfiguration.GetRowWidth(i);
            }

            // Headline rows fill the first rows of the render table and are grouped as a page
            // header, which the table repeats at the top of each page it flows onto.
            if (table.Headlines.Count > 0)
            {
                tableRender.RowGroups[0, table.Headlines.Count].PageHeader = true;

                for (int j = 0; j < table.Headlines.Count; j++)
                {
                    var r = table.Headlines[j];
                    // Cells beyond the table's column count are ignored.
                    for (var i = 0; i < columns && i < r.Cells.Length; i++)
                    {
                        tableRender.Cells[j, i].Text = r.Cells[i].Text;
                        tableRender.Cells[j, i].Style.TextAlignHorz = tableConfiguration.GetTextAlignHorz(i);
                        tableRender.Cells[j, i].Style.TextAlignVert = tableConfiguration.TextAlignVert;
                        tableRender.Cells[j, i].Style.Font = tableConfiguration.HeadlineFont;
                        tableRender.Cells[j, i].Style.Borders = tableConfiguration.GetCellBorder(i);

                        // A row shorter than the table lets its last cell span the rest. Example:
                        // 4 columns and 2 cells: the cell at i = 1 spans 4 - 1 = 3 columns.
                        if (columns > r.Cells.Length && i == r.Cells.Length - 1)
                        {
                            tableRender.Cells[j, i].SpanCols = columns - i;
                        }
                    }

                    tableRender.Rows[j].Style.BackColor = tableConfiguration.HeadlineColor;
                    tableRender.Rows[j].Height = r.Height;
                    tableRender.Rows[j].Style.TextAngle = r.TextAngle;
                    headlines++;
                }
            }

            // Data rows follow the headlines and are read as table.Rows[j - headlines], so
            // RowNumber must count headline and data rows together. Example: 2 headlines and 5
            // data rows give RowNumber 7, and render rows 2 to 6 hold data rows 0 to 4.
            for (var j = headlines; j < rows; j++)
            {
                tableRender.Rows[j].Height = table.Rows[j - headlines].Height;

                for (var i = 0; i < columns && i < table.Rows[j - headlines].Cells.Length; i++)
                {
                    // Data text passes through EscapeBrackets, which drops control characters and
                    // escapes square brackets.
                    tableRender.Cells[j, i].Text = EscapeBrackets(table.Rows[j - headlines].Cells[i].Text);
                    tableRender.Cells[j, i].Style.TextAlignHorz = tableConfiguration.GetTextAlignHorz(i);
                    tableRender.Cells[j, i].Style.TextAlignVert = tableConfiguration.TextAlignVert;
                    tableRender.Cells[j, i].Style.Font = tableConfiguration.GetCellFont(i);
                    tableRender.Cells[j, i].Style.Borders = tableConfiguration.GetCellBorder(i);

                    if (columns > table.Rows[j - headlines].Cells.Length
                        && i == table.Rows[j - headlines].Cells.Length - 1)
                    {
                        tableRender.Cells[j, i].SpanCols = columns - i;
                    }
                }

                // Only rows flagged HasBackgroundColor get the configured background; the rest
                // keep the default.
                if (table.Rows[j - headlines].HasBackgroundColor)
                {
                    tableRender.Rows[j].Style.BackColor = tableConfiguration.BackgroundColor;
                }
            }

            // A second pass runs after text and styles are set; a cell image replaces the cell's
            // render object, is centered in the cell and takes the height given by the cell data.
            for (var j = headlines; j < rows; j++)
            {
                for (var i = 0; i < columns && i < table.Rows[j - headlines].Cells.Length; i++)
                {
                    if (table.Rows[j - headlines].Cells[i].Image != null)
                    {
                        var cell = tableRender.Cells[j, i];
                        cell.RenderObject = new RenderImage(table.Rows[j - headlines].Cells[i].Image)
                                                {
                                                    Height =
                                                        table.Rows[j - headlines].Cells[i]
                                                        .ImageHeight
                                                };
                        tableRender.Cells[j, i].RenderObject.Style.ImageAlign.AlignHorz = ImageAlignHorzEnum.Center;
                        tableRender.Cells[j, i].RenderObject.Style.ImageAlign.AlignVert = ImageAlignVertEnum.Center;
                    }
                }
            }

            // The table is appended only after every row is filled.
            this.myDocument.Body.Children.Add(tableRender);
        }

        /// <summary>
        /// The add table of contents.
        /// </summary>
        public void AddTableOfContents()
        {
            // Heading for the table of contents, followed by 20 mm of space before the entries.
            this.myDocument.Body.Children.Add(
                new RenderText(
                    ResHeadlines.ReportToc, 
                    ReportConfig.Fonts.Big, 
                    Colors.DarkBlue, 
                    AlignHorzEnum.Left));

            this.AddSpace(20);

            // Created empty and filled by later AddChapter calls; LayoutChangeAfter starts a new
            // page with myPageLayouts[0] after the entries.
            this.myToc = new RenderToc
                             {
                                 LinksOnPageNumbersOnly = true, 
                                 PageNumbersAtRight = true, 
                                 FillChar = ' ', 
                                 LevelSpacing = "6mm", 
                                 ShowPageNumbers = true, 
                                 LayoutChangeAfter = new LayoutChangeNewPage(this.myPageLayouts[0])
                             };

            this.myToc.Style.Font = ReportConfig.Fonts.TableOfContent;

            this.myDocument.Body.Children.Add(this.myToc);
        }

        /// <summary>
        /// The add text.
        /// </summary>
        /// <param name="text">
        /// The text.
        /// </param>
        public void AddText(string text)
        {
            // Plain text is escaped, while AddTextRtf passes its RTF to RenderRichText unchanged.
            this.myDocument.Body.Children.Add(new RenderText(EscapeBrackets(text)));
        }

        /// <summary>
        /// The add text rtf.
        /// </summary>
        /// <param name="rtf">
        /// The rtf.
        /// </param>
        public void AddTextRtf(string rtf)
        {
            this.myDocument.Body.Children.Add(new RenderRichText(this.myDocument, rtf));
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
            // The author is the current Windows user name and the creation time is the local time
            // of this call.
            this.myDocument.DocumentInfo.Author = Environment.UserName;
            this.myDocument.DocumentInfo.Company = ResHeadlines.ReportCompanyName;
            this.myDocument.DocumentInfo.CreationTime = DateTime.Now;
            this.myDocument.DocumentInfo.Subject = Resource.ReportDocumentTitle;
            this.myDocument.DocumentInfo.Title = general.ProjectName;
            // The first page gets its own layout with an empty header and footer, so the title
            // page shows neither.
            this.myDocument.PageLayouts.FirstPage = new PageLayout()
                                                        { PageHeader = new RenderText(string.Empty), PageFooter = new RenderText(string.Empty) };

            this.AddSpace(40);

            this.AddTextToTopPage(ResHeadlines.ReportToolName, ReportConfig.Colors.Headline, ReportConfig.Fonts.Big);
            this.AddSpace(20);
            // A missing front-page image passes null to AddImage; otherwise the stored bytes are
            // decoded into an Image.
            this.AddImage(general.FrontPage.Image == null ? null : Image.FromStream(new System.IO.MemoryStream(general.FrontPage.Image)), Alignments.Center);
            this.AddSpace(10);

            // Company and address fonts are Tahoma bold at the configured size; colors are parsed
            // from strings by the WPF ColorConverter, so they take forms such as "#FF0000" or a
            // color name.
            var companyFont = new Font("Tahoma", (float)general.FrontPage.Company.FontSize, FontStyle.Bold);
            Color companyColor = (Color)ColorConverter.ConvertFromString(general.FrontPage.Company.FontColor);
            this.AddTextToTopPage(general.FrontPage.Company.Content, companyColor, companyFont);
            this.AddSpace(5);

            // A one-cell table sized to its content and centered, which centers the address block
            // on the page.
            var addressTable = new RenderTable { Width = "auto", ColumnSizingMode = TableSizingModeEnum.Auto };
            addressTable.Style.FlowAlign = FlowAlignEnum.Center;

            addressTable.Cells[0, 0].Text = general.FrontPage.Address.Content;
            var normalFont = new Font("Tahoma", (float)general.FrontPage.Address.FontSize, FontStyle.Bold);
            addressTable.Cells[0, 0].Style.Font = normalFont;
            addressTable.Cells[0, 0].Style.TextColor = (Color)ColorConverter.ConvertFromString(general.FrontPage.Address.FontColor);

            this.myDocument.Body.Children.Add(addressTable);
            this.AddSpace(10);

            // An invalid report shows only the invalid message; a valid one shows verified or not
            // verified, the latter in the warning color.
            if (general.IsReportValid)
            {
                this.AddTextToTopPage(
                    general.IsVerfied ? Resource.ReportVerfied : Resource.ReportNotVerified, 
                    general.IsVerfied ? ReportConfig.Colors.Headline : ReportConfig.Colors.Warning, 
                    ReportConfig.Fonts.Big);
            }
            else
            {
                this.AddTextToTopPage(
                    ResHeadlines.ReportProjectIsInvalid, 
                    ReportConfig.Colors.Error, 
                    ReportConfig.Fonts.Big);
            }

            this.AddSpace(10);

            // A two-column table of labels and values, each label ending in a colon.
            var generalinfoTable = new TableData(2);
            generalinfoTable.AddRowColumns(string.Concat(Resource.ReportProject, ": "), general.ProjectName);
            generalinfoTable.AddRowColumns(string.Concat(Resource.ReportFilename, ": "), general.FileName);
            generalinfoTable.AddRowColumns(string.Concat(Resource.ReportApplicationName, ": "), general.ApplicationName);
            generalinfoTable.AddRowColumns(string.Concat(Resource.ReportCustomer, ": "), general.Customer);
            // One CRC row per station; StationNames is read with the same index, so it needs at
            // least as many entries as StationCrcs.
            for (var i = 0; i < general.StationCrcs.Count; i++)
            {
                generalinfoTable.AddRowColumns(
                    string.Format("{0} {1}:", Resource.ReportCRC, general.StationNames[i]), general.StationCrcs[i]);
            }

            generalinfoTable.AddRowColumns(string.Concat(Resource.ReportCreationDate, ": "), general.CreationDate);
            this.AddTable(generalinfoTable, TableStyles.General);
            this.AddSpace(10);

            // The description is shown only when present, centered under its own label.
            if (!string.IsNullOrEmpty(general.Description))
            {
                this.myDocument.Body.Children.Add(
                    new RenderText(
                        string.Concat(ResHeadlines.ReportProjectDescription, ":"), 
                        ReportConfig.Fonts.Headline3, 
                        ReportConfig.Colors.Normal, 
                        AlignHorzEnum.Center));
                this.myDocument.Body.Children.Add(
                    new RenderText(
                        general.Description, 
                        ReportConfig.Fonts.Headline3, 
                        ReportConfig.Colors.Normal, 
                        AlignHorzEnum.Center));
            }

            this.AddSpace(7);

            // A null notes table adds nothing, as AddTable returns early.
            this.AddTable(notes, TableStyles.ProjectNote);

            // An empty text whose LayoutChangeAfter switches the following pages to
            // myPageLayouts[1] with its wider margins, ending the top page.
            this.myDocument.Body.Children.Add(
                new RenderText(string.Empty) { LayoutChangeAfter = new LayoutChangeNewPage(this.myPageLayouts[1]) });
        }

        /// <summary>
        /// The dispose.
        /// </summary>
        public void Dispose()
        {
            // Releases only the XPS document created by GetFixedDocumentSequence.
            if (this.myXpsDoc != null)
            {
                this.myXpsDoc.Dispose();
            }
        }

        /// <summary>
        /// The get fixed document sequence.
        /// </summary>
        /// <returns>
        /// The <see cref="FixedDocumentSequence"/>.
        /// </returns>
        public FixedDocumentSequence GetFixedDocumentSequence()
        {
            // The XPS doc is kept in myXpsDoc so that Dispose can release it once the caller is
            // done with the sequence.
            this.myXpsDoc = this.myDocument.GetXpsC1Doc();
            return this.myXpsDoc.XpsDocument.GetFixedDocumentSequence();
        }

        /// <summary>
        /// The header and footer.
        /// </summary>
        /// <param name="general">
        /// The general.
        /// </param>
        public void HeaderAndFooter(GeneralInformation general)
        {
            // Header: creation date on the left and project name on the right, across the full
            // width.
            var headerTable = new RenderTable { Width = "100%" };

            headerTable.Cells[0, 0].RenderObject = new RenderText(
                general.CreationDate, 
                ReportConfig.Fonts.HeaderFooter, 
                ReportConfig.Colors.HeaderFooter, 
                AlignHorzEnum.Left);
            headerTable.Cells[0, 1].RenderObject = new RenderText(
                general.ProjectName, 
                ReportConfig.Fonts.HeaderFooter, 
                ReportConfig.Colors.HeaderFooter, 
                AlignHorzEnum.Right);

            // Set on the document's main layout, which is the same object as myPageLayouts[0].
            this.myDocument.PageLayout.PageHeader = headerTable;
            this.myDocument.PageLayout.PageHeader.Height = "10mm";

            // Footer of three cells: vendor on the left, an empty centered cell, and
            // general.PageNumbering on the right.
            var footerTable = new RenderTable { Width = "100%" };

            footerTable.Cells[0, 0].RenderObject = new RenderText(
                general.Vendor, 
                ReportConfig.Fonts.HeaderFooter, 
                ReportConfig.Colors.HeaderFooter, 
                AlignHorzEnum.Left);
            footerTable.Cells[0, 1].RenderObject = new RenderText(
                string.Empty, 
                ReportConfig.Fonts.HeaderFooter, 
                ReportConfig.Colors.HeaderFooter, 
                AlignHorzEnum.Center);
            footerTable.Cells[0, 2].RenderObject = new RenderText(
                general.PageNumbering, 
                ReportConfig.Fonts.HeaderFooter, 
                ReportConfig.Colors.HeaderFooter, 
                AlignHorzEnum.Right);

            this.myDocument.PageLayout.PageFooter = footerTable;
            this.myDocument.PageLayout.PageFooter.Height = "10mm";
        }

        /// <summary>
        /// The save.
        /// </summary>
        /// <param name="filename">
        /// The filename.
        /// </param>
        public void Save(string filename)
        {
            // Writes a PDF without showing export options; UseOutlines opens the viewer with the
            // outline that AddChapter built.
            var pdfExporter = new PdfExporter { Document = this.myDocument, ShowOptions = false };
            pdfExporter.ViewerPreferences.PageLayout = PageLayoutEnum.TwoPageRight;
            pdfExporter.ViewerPreferences.FitWindow = true;
            pdfExporter.ViewerPreferences.CenterWindow = true;
            pdfExporter.ViewerPreferences.PageMode = PageModeEnum.UseOutlines;
            pdfExporter.Export(filename);
        }

        /// <summary>
        /// Prints the document.
        /// </summary>
        public void ShowPrintDialog()
        {
            // Opens the library's print dialog for the whole document.
            this.myDocument.PrintDialog();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Removes characters below 32 except tab (9), line feed (10) and carriage return (13),
        /// then escapes square brackets with a backslash so they print as literal text. Example:
        /// "A[1]" followed by a bell character becomes "A\[1\]". Null stays null, and a string made
        /// only of dropped characters becomes empty.
        /// </summary>
        private static string EscapeBrackets(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                var cleanedText = new StringBuilder(text.Length);

                foreach (char c in text.Where(c => (c >= 32 || c == 10 || c == 13 || c == 9)))
                {
                    cleanedText.Append(c);
                }

                text = cleanedText.ToString();
            }

            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            return text.Replace("[", "\\[").Replace("]", "\\]");
        }

        private void AddSpace(int heightInMm)
        {
            // An empty full-page-width area whose height gives vertical spacing; 20 gives "20mm".
            var space = new RenderArea { Width = "page.width", Height = string.Format("{0}mm", heightInMm) };
            this.myDocument.Body.Children.Add(space);
        }

        /// <summary>
        ///     The add text to top page.
        /// </summary>
        /// <param name="text">
        ///     The text.
        /// </param>
        private void AddTextToTopPage(string text, Color color, Font font)
        {
            this.myDocument.Body.Children.Add(new RenderText(text, font, color, AlignHorzEnum.Center));
        }

        /// <summary>
        ///     Creates the resources for the document such as colors, sizes and fonts.
        /// </summary>
        private void CreateResources()
        {
            // Each style is added as a child of the document style. Levels 3 and 4 share the
            // Headline4 font, and only level 0 has a background color and no top spacing.
            this.myChapterStyles = new Style[TocNumberOfLevels];

            this.myChapterStyles[0] = this.myDocument.Style.Children.Add();
            this.myChapterStyles[0].Font = ReportConfig.Fonts.Headline1;
            this.myChapterStyles[0].BackColor = ReportConfig.Colors.HeadlineBg;
            this.myChapterStyles[0].Spacing.Top = "0mm";
            this.myChapterStyles[0].Spacing.Bottom = "3mm";
            this.myChapterStyles[0].Padding.Left = "0mm";

            this.myChapterStyles[1] = this.myDocument.Style.Children.Add();
            this.myChapterStyles[1].Font = ReportConfig.Fonts.Headline2;
            this.myChapterStyles[1].Spacing.Top = "5mm";
            this.myChapterStyles[1].Spacing.Bottom = "2mm";

            this.myChapterStyles[2] = this.myDocument.Style.Children.Add();
            this.myChapterStyles[2].Font = ReportConfig.Fonts.Headline3;
            this.myChapterStyles[2].Spacing.Top = "5mm";
            this.myChapterStyles[2].Spacing.Bottom = "2mm";

            this.myChapterStyles[3] = this.myDocument.Style.Children.Add();
            this.myChapterStyles[3].Font = ReportConfig.Fonts.Headline4;
            this.myChapterStyles[3].Spacing.Top = "5mm";
            this.myChapterStyles[3].Spacing.Bottom = "2mm";

            this.myChapterStyles[4] = this.myDocument.Style.Children.Add();
            this.myChapterStyles[4].Font = ReportConfig.Fonts.Headline4;
            this.myChapterStyles[4].Spacing.Top = "5mm";
            this.myChapterStyles[4].Spacing.Bottom = "2mm";
        }

        private void PageSettings()
        {
            // A paper kind of A4 or Letter is kept; any other becomes A4.
            if (this.myDocument.PageLayout.PageSettings.PaperKind != PaperKind.A4
                && this.myDocument.PageLayout.PageSettings.PaperKind != PaperKind.Letter)
            {
                this.myDocument.PageLayout.PageSettings.PaperKind = PaperKind.A4;
            }

            this.myDocument.PageLayout.PageSettings.Landscape = false;

            // The margins are set before the clone below so that layout 1 starts from them and
            // then widens only its left and right margins to 40 mm and 25 mm.
            this.myPageLayouts = new PageLayout[2];

            this.myDocument.PageLayout.PageSettings.TopMargin = "5mm";
            this.myDocument.PageLayout.PageSettings.BottomMargin = "5mm";
            this.myDocument.PageLayout.PageSettings.LeftMargin = "25mm";
            this.myDocument.PageLayout.PageSettings.RightMargin = "10mm";

            // Page 1: Title page
            this.myPageLayouts[0] = this.myDocument.PageLayout;

            // Page 2 and following: All other pages
            this.myPageLayouts[1] = this.myDocument.PageLayout.Clone();
            this.myPageLayouts[1].PageSettings.LeftMargin = "40mm";
            this.myPageLayouts[1].PageSettings.RightMargin = "25mm";
        }
        #endregion
    }
}
