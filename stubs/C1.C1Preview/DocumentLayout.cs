// The pages of a C1PrintDocument (stand-in for C1's own layout engine): the body objects go in order into WPF
// FlowDocuments, one for each page layout that LayoutChangeAfter switches to, and are paged by WPF; each page gets the
// page header and footer with [PageNo] and [PageCount]. A table's header rows are repeated where the table goes on to
// a new page, and the table of contents shows the pages of its targets (both found by laying out again until they hold).
// XPS, printing and PDF export all take the pages from here.
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using WpfCell = System.Windows.Documents.TableCell;
using WpfRow = System.Windows.Documents.TableRow;

namespace C1.C1Preview
{
    internal sealed class DocumentLayout : DocumentPaginator
    {
        private readonly C1PrintDocument myDocument;

        private readonly List<Part> myParts = new List<Part>();

        private readonly Dictionary<RenderObject, (int Part, Block Block)> myBlocks = new Dictionary<RenderObject, (int, Block)>();

        private readonly List<(RenderTable Table, int Row, int Part, WpfRow Previous, WpfRow Element)> myRows =
            new List<(RenderTable, int, int, WpfRow, WpfRow)>();

        private readonly HashSet<(RenderTable, int)> mySplits = new HashSet<(RenderTable, int)>();

        private Dictionary<RenderObject, int> myTocPages = new Dictionary<RenderObject, int>();

        private Size myPageSize;

        private int myPageCount;

        private int myPageNo;

        public DocumentLayout(C1PrintDocument document)
        {
            myDocument = document;
            PageSettings settings = document.PageLayout.PageSettings;
            Size paper = settings.PaperKind == PaperKind.Letter ? new Size(Mm(215.9), Mm(279.4)) : new Size(Mm(210), Mm(297));
            myPageSize = settings.Landscape ? new Size(paper.Height, paper.Width) : paper;
            while (true)
            {
                Build();
                var split = myRows.FirstOrDefault(r => PageOf(r.Part, r.Previous) != PageOf(r.Part, r.Element));
                Dictionary<RenderObject, int> tocPages = myDocument.Body.Children.OfType<RenderToc>().SelectMany(t => t.Items)
                    .Select(i => i.Target).Distinct().ToDictionary(t => t, t => GetPageNumber(t) + 1);
                if (split.Table == null && tocPages.All(p => myTocPages.TryGetValue(p.Key, out int page) && page == p.Value))
                {
                    break;
                }
                if (split.Table != null)
                {
                    mySplits.Add((split.Table, split.Row));
                }
                myTocPages = tocPages;
            }
        }

        public override bool IsPageCountValid => true;

        public override int PageCount => myPageCount;

        public override Size PageSize
        {
            get { return myPageSize; }
            set { myPageSize = value; }
        }

        public override IDocumentPaginatorSource Source => myParts.First(p => p.Paginator != null).Flow;

        /// <summary>The page (from 0) that shows the object, or -1.</summary>
        internal int GetPageNumber(RenderObject target)
        {
            return target != null && myBlocks.TryGetValue(target, out var block) ? PageOf(block.Part, block.Block) : -1;
        }

        public override DocumentPage GetPage(int pageNumber)
        {
            Part part = myParts.Last(p => p.Paginator != null && p.First <= pageNumber);
            DocumentPage page = part.Paginator.GetPage(pageNumber - part.First);
            PageLayout layout = pageNumber == 0 && myDocument.PageLayouts.FirstPage != null ? myDocument.PageLayouts.FirstPage : part.Layout;
            var visual = new ContainerVisual();
            visual.Children.Add(page.Visual);
            myPageNo = pageNumber + 1;
            PageSettings margins = part.Layout.PageSettings;
            RenderObject header = layout.PageHeader ?? myDocument.PageLayout.PageHeader;
            AddBand(visual, header, margins, Fixed(margins.TopMargin, 0));
            RenderObject footer = layout.PageFooter ?? myDocument.PageLayout.PageFooter;
            AddBand(visual, footer, margins, myPageSize.Height - Fixed(margins.BottomMargin, 0) - Fixed(footer?.Height, Mm(10)));
            return new DocumentPage(visual, myPageSize, page.BleedBox, page.ContentBox);
        }

        internal static double Mm(double mm)
        {
            return mm * 96 / 25.4;
        }

        /// <summary>A size as C1 writes it ("5mm", "2pt", "50%" of <paramref name="whole"/>); NaN for "auto" and expressions.</summary>
        private static double Length(string value, double whole)
        {
            value = (value ?? string.Empty).Trim();
            int unit = value.Length - (value.EndsWith("mm") || value.EndsWith("pt") ? 2 : value.EndsWith("%") ? 1 : 0);
            if (!double.TryParse(value.Substring(0, unit), NumberStyles.Float, CultureInfo.InvariantCulture, out double number))
            {
                return double.NaN;
            }
            return value.EndsWith("mm") ? Mm(number) : value.EndsWith("%") ? number * whole / 100 : number * 96 / 72;
        }

        private static double Fixed(string value, double fallback)
        {
            double length = Length(value, 0);
            return double.IsNaN(length) ? fallback : length;
        }

        private static Thickness Offsets(Offsets offsets, Thickness current)
        {
            return new Thickness(Fixed(offsets.Left, current.Left), Fixed(offsets.Top, current.Top),
                Fixed(offsets.Right, current.Right), Fixed(offsets.Bottom, current.Bottom));
        }

        /// <summary>Puts the style (after the style it was made from) on the element.</summary>
        private static void Apply(TextElement element, Style style)
        {
            if (style.Parent != null)
            {
                Apply(element, style.Parent);
            }
            if (style.Font != null)
            {
                element.FontFamily = new FontFamily(style.Font.Name);
                element.FontSize = style.Font.SizeInPoints * 96 / 72;
                element.FontWeight = style.Font.Bold ? FontWeights.Bold : FontWeights.Normal;
                element.FontStyle = style.Font.Italic ? FontStyles.Italic : FontStyles.Normal;
            }
            if (style.TextColor.A != 0)
            {
                element.Foreground = new SolidColorBrush(style.TextColor);
            }
            if (style.BackColor.A != 0)
            {
                element.Background = new SolidColorBrush(style.BackColor);
            }
            TextAlignment alignment = style.TextAlignHorz == null ? TextAlignment.Left
                : Convert.ToInt32(style.TextAlignHorz) == 1 ? TextAlignment.Center : Convert.ToInt32(style.TextAlignHorz) == 2 ? TextAlignment.Right : TextAlignment.Left;
            Borders borders = style.Borders;
            LineDef line = borders == null ? null : borders.Left ?? borders.Top ?? borders.Right ?? borders.Bottom;
            Thickness thickness = borders == null ? new Thickness(0)
                : new Thickness(Fixed(borders.Left?.Width, 0), Fixed(borders.Top?.Width, 0), Fixed(borders.Right?.Width, 0), Fixed(borders.Bottom?.Width, 0));
            if (element is Block block)
            {
                block.Margin = new Thickness(block.Margin.Left, Fixed(style.Spacing.Top, block.Margin.Top), block.Margin.Right, Fixed(style.Spacing.Bottom, block.Margin.Bottom));
                block.Padding = Offsets(style.Padding, block.Padding);
                block.TextAlignment = style.TextAlignHorz == null ? block.TextAlignment : alignment;
                if (line != null)
                {
                    block.BorderThickness = thickness;
                    block.BorderBrush = new SolidColorBrush(line.Color);
                }
            }
            else if (element is WpfCell cell)
            {
                cell.Padding = Offsets(style.Padding, cell.Padding);
                cell.TextAlignment = style.TextAlignHorz == null ? cell.TextAlignment : alignment;
                if (line != null)
                {
                    cell.BorderThickness = thickness;
                    cell.BorderBrush = new SolidColorBrush(line.Color);
                }
            }
        }

        private static UIElement ToImage(RenderImage image, double width)
        {
            if (image.Image == null)
            {
                return new Canvas();
            }
            var stream = new MemoryStream();
            image.Image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
            stream.Position = 0;
            var bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.StreamSource = stream;
            bitmap.EndInit();
            string x = image.X ?? string.Empty;
            return new Image
            {
                Source = bitmap,
                Stretch = Stretch.Uniform,
                StretchDirection = StretchDirection.DownOnly,
                MaxWidth = width,
                Height = Length(image.Height, 0),
                HorizontalAlignment = x.StartsWith("parent.width") ? HorizontalAlignment.Right
                    : x.Contains("/ 2") || image.Style.ImageAlign.AlignHorz == ImageAlignHorzEnum.Center ? HorizontalAlignment.Center : HorizontalAlignment.Left
            };
        }

        private static FlowDocument NewFlow(Size size, Thickness padding)
        {
            return new FlowDocument
            {
                PageWidth = size.Width,
                PageHeight = size.Height,
                PagePadding = padding,
                ColumnWidth = double.PositiveInfinity,
                FontFamily = new FontFamily("Arial"),
                FontSize = 10 * 96 / 72
            };
        }

        private static DynamicDocumentPaginator Paginate(FlowDocument flow)
        {
            var paginator = (DynamicDocumentPaginator)((IDocumentPaginatorSource)flow).DocumentPaginator;
            paginator.PageSize = new Size(flow.PageWidth, flow.PageHeight);
            paginator.ComputePageCount();
            return paginator;
        }

        private int PageOf(int part, TextElement element)
        {
            return myParts[part].First + myParts[part].Paginator.GetPageNumber(element.ContentStart);
        }

        /// <summary>Lays the body out once: a part for each page layout, each paged.</summary>
        private void Build()
        {
            myParts.Clear();
            myBlocks.Clear();
            myRows.Clear();
            var part = new Part(this, myDocument.PageLayout);
            myParts.Add(part);
            bool breakBefore = false;
            foreach (RenderObject item in myDocument.Body.Children)
            {
                Block block = ToBlock(item, part.Width);
                block.BreakPageBefore = breakBefore || item.BreakBefore == BreakEnum.Page;
                myBlocks[item] = (myParts.Count - 1, block);
                part.Flow.Blocks.Add(block);
                breakBefore = item.BreakAfter == BreakEnum.Page;
                if (item.LayoutChangeAfter != null)
                {
                    part = new Part(this, item.LayoutChangeAfter.PageLayout);
                    myParts.Add(part);
                    breakBefore = false;
                }
            }
            myPageCount = 0;
            foreach (Part each in myParts.Where(p => p.Flow.Blocks.Count > 0))
            {
                each.First = myPageCount;
                each.Paginator = Paginate(each.Flow);
                myPageCount += each.Paginator.PageCount;
            }
        }

        private void AddBand(ContainerVisual visual, RenderObject band, PageSettings margins, double top)
        {
            if (band == null)
            {
                return;
            }
            double width = myPageSize.Width - Fixed(margins.LeftMargin, 0) - Fixed(margins.RightMargin, 0);
            FlowDocument flow = NewFlow(new Size(width, Fixed(band.Height, Mm(10))), new Thickness(0));
            flow.Blocks.Add(ToBlock(band, width));
            var place = new ContainerVisual { Transform = new TranslateTransform(Fixed(margins.LeftMargin, 0), top) };
            place.Children.Add(Paginate(flow).GetPage(0).Visual);
            visual.Children.Add(place);
        }

        /// <summary>The text as C1 shows it: [PageNo] and [PageCount] filled in, \[ and \] as brackets.</summary>
        private string Expand(string text)
        {
            return (text ?? string.Empty).Replace("[PageNo]", myPageNo.ToString()).Replace("[PageCount]", myPageCount.ToString())
                .Replace("\\[", "[").Replace("\\]", "]");
        }

        private Block ToBlock(RenderObject item, double width)
        {
            Block block;
            switch (item)
            {
                case RenderText text:
                    block = new Paragraph(new Run(Expand(text.Text)));
                    break;
                case RenderRichText rich:
                    block = new Section();
                    new TextRange(block.ContentStart, block.ContentEnd).Load(new MemoryStream(Encoding.UTF8.GetBytes(rich.Rtf ?? string.Empty)), DataFormats.Rtf);
                    break;
                case RenderImage image:
                    block = new BlockUIContainer(ToImage(image, width));
                    break;
                case RenderToc toc:
                    block = ToToc(toc);
                    break;
                case RenderTable table:
                    block = ToTable(table, width);
                    break;
                default:
                    var section = new Section();
                    foreach (RenderObject child in ((RenderArea)item).Children)
                    {
                        section.Blocks.Add(ToBlock(child, width));
                    }
                    if (section.Blocks.Count == 0)
                    {
                        section.Blocks.Add(new BlockUIContainer(new Canvas { Height = Fixed(item.Height, 0) }));
                    }
                    block = section;
                    break;
            }
            block.Margin = new Thickness(0);
            Apply(block, item.Style);
            return block;
        }

        /// <summary>The entries, indented by level, each with the page of its target.</summary>
        private Block ToToc(RenderToc toc)
        {
            var table = new Table { CellSpacing = 0 };
            table.Columns.Add(new TableColumn { Width = new GridLength(1, GridUnitType.Star) });
            table.Columns.Add(new TableColumn { Width = new GridLength(Mm(15)) });
            var group = new TableRowGroup();
            table.RowGroups.Add(group);
            foreach (RenderTocItem item in toc.Items)
            {
                var row = new WpfRow();
                var margin = new Thickness((item.Level - 1) * Fixed(toc.LevelSpacing, 0), 0, 0, 0);
                row.Cells.Add(new WpfCell(new Paragraph(new Run(Expand(item.Text))) { Margin = margin }));
                myTocPages.TryGetValue(item.Target, out int page);
                row.Cells.Add(new WpfCell(new Paragraph(new Run(toc.ShowPageNumbers && page > 0 ? page.ToString() : string.Empty))
                {
                    Margin = new Thickness(0),
                    TextAlignment = toc.PageNumbersAtRight ? TextAlignment.Right : TextAlignment.Left
                }));
                group.Rows.Add(row);
            }
            return table;
        }

        /// <summary>The table in parts: a new part (on a new page, with the header rows again) where a split was found.</summary>
        private Block ToTable(RenderTable table, double width)
        {
            var section = new Section();
            List<(int, int)> cells = table.Cells.Keys.ToList();
            int rows = cells.Count == 0 ? 0 : cells.Max(c => c.Item1) + 1;
            int columns = Math.Max(table.Cols.Count, cells.Count == 0 ? 0 : cells.Max(c => c.Item2 + table.Cells[c.Item1, c.Item2].SpanCols));
            List<int> headers = table.RowGroups.Items.Where(g => g.Value.PageHeader)
                .SelectMany(g => Enumerable.Range(g.Key.Item1, g.Key.Item2)).ToList();
            Table part = null;
            WpfRow previous = null;
            for (int row = 0; row < rows || part == null; row++)
            {
                if (part == null || mySplits.Contains((table, row)))
                {
                    part = new Table { CellSpacing = 0, Margin = new Thickness(0), BreakPageBefore = section.Blocks.Count > 0 };
                    for (int column = 0; column < columns; column++)
                    {
                        double size = Length(column < table.Cols.Count ? table.Cols[column].Width : null, width);
                        part.Columns.Add(new TableColumn { Width = double.IsNaN(size) ? new GridLength(1, GridUnitType.Star) : new GridLength(size) });
                    }
                    part.RowGroups.Add(new TableRowGroup());
                    section.Blocks.Add(part);
                    headers.ForEach(header => AddRow(part, table, header, columns, width));
                    previous = null;
                }
                if (row < rows && !headers.Contains(row))
                {
                    WpfRow element = AddRow(part, table, row, columns, width);
                    if (previous != null && headers.Count > 0)
                    {
                        myRows.Add((table, row, myParts.Count - 1, previous, element));
                    }
                    previous = element;
                }
            }
            return section;
        }

        private WpfRow AddRow(Table part, RenderTable table, int row, int columns, double width)
        {
            var element = new WpfRow();
            if (row < table.Rows.Count)
            {
                Apply(element, table.Rows[row].Style);
            }
            for (int column = 0; column < columns;)
            {
                table.Cells.TryGet(row, column, out TableCell source);
                Block content = source?.RenderObject != null ? ToBlock(source.RenderObject, width) : new Paragraph(new Run(Expand(source?.Text)));
                content.Margin = new Thickness(0);
                var cell = new WpfCell(content) { ColumnSpan = source?.SpanCols ?? 1 };
                Apply(cell, table.CellStyle);
                if (source != null)
                {
                    Apply(cell, source.Style);
                }
                element.Cells.Add(cell);
                column += cell.ColumnSpan;
            }
            part.RowGroups[0].Rows.Add(element);
            return element;
        }

        /// <summary>The body from one page layout on, as one FlowDocument, and its pages.</summary>
        private sealed class Part
        {
            public Part(DocumentLayout owner, PageLayout layout)
            {
                Layout = layout;
                PageSettings margins = layout.PageSettings;
                RenderObject header = layout.PageHeader ?? owner.myDocument.PageLayout.PageHeader;
                RenderObject footer = layout.PageFooter ?? owner.myDocument.PageLayout.PageFooter;
                var padding = new Thickness(Fixed(margins.LeftMargin, 0), Fixed(margins.TopMargin, 0) + (header == null ? 0 : Fixed(header.Height, Mm(10))),
                    Fixed(margins.RightMargin, 0), Fixed(margins.BottomMargin, 0) + (footer == null ? 0 : Fixed(footer.Height, Mm(10))));
                Flow = NewFlow(owner.myPageSize, padding);
                Width = owner.myPageSize.Width - padding.Left - padding.Right;
            }

            public PageLayout Layout { get; }

            public FlowDocument Flow { get; }

            public double Width { get; }

            public int First { get; set; }

            public DynamicDocumentPaginator Paginator { get; set; }
        }
    }
}
