// Stand-in for ComponentOne C1.C1Preview.Export.PdfExporter, written from its caller in 018 (ReportRenderer.Save).
// Export draws the document's pages (DocumentLayout, as printed and shown) into a PDF with PDFsharp 6.2.4 (MIT): the
// text, lines, fills and images of each page's WPF visuals, the document info, the outline and the viewer preferences.
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace C1.C1Preview.Export
{
    public enum PageLayoutEnum
    {
        TwoPageRight
    }

    public enum PageModeEnum
    {
        UseOutlines
    }

    public class PdfExporter
    {
        static PdfExporter()
        {
            GlobalFontSettings.UseWindowsFontsUnderWindows = true;
            GlobalFontSettings.FallbackFontResolver = new PdfSharp.Snippets.Font.FailsafeFontResolver();
        }

        public C1PrintDocument Document { get; set; }

        public bool ShowOptions { get; set; }

        public ViewerPreferences ViewerPreferences { get; } = new ViewerPreferences();

        public void Export(string fileName)
        {
            var layout = new DocumentLayout(Document);
            var pdf = new PdfDocument();
            pdf.Info.Title = Document.DocumentInfo.Title ?? string.Empty;
            pdf.Info.Author = Document.DocumentInfo.Author ?? string.Empty;
            pdf.Info.Subject = Document.DocumentInfo.Subject ?? string.Empty;
            pdf.Info.CreationDate = Document.DocumentInfo.CreationTime;
            pdf.PageLayout = ViewerPreferences.PageLayout == PageLayoutEnum.TwoPageRight ? PdfPageLayout.TwoPageRight : PdfPageLayout.SinglePage;
            pdf.PageMode = ViewerPreferences.PageMode == PageModeEnum.UseOutlines ? PdfPageMode.UseOutlines : PdfPageMode.UseNone;
            pdf.ViewerPreferences.FitWindow = ViewerPreferences.FitWindow;
            pdf.ViewerPreferences.CenterWindow = ViewerPreferences.CenterWindow;
            for (int i = 0; i < layout.PageCount; i++)
            {
                PdfPage page = pdf.AddPage();
                page.Width = XUnit.FromPoint(layout.PageSize.Width * 72 / 96);
                page.Height = XUnit.FromPoint(layout.PageSize.Height * 72 / 96);
                using (XGraphics graphics = XGraphics.FromPdfPage(page))
                {
                    graphics.ScaleTransform(72.0 / 96);
                    Draw(graphics, layout.GetPage(i).Visual);
                }
            }
            AddOutlines(pdf.Outlines, Document.Outlines, pdf, layout);
            pdf.Save(fileName);
        }

        private static void AddOutlines(PdfOutlineCollection outlines, OutlineNodeCollection nodes, PdfDocument pdf, DocumentLayout layout)
        {
            foreach (OutlineNode node in nodes)
            {
                int page = layout.GetPageNumber(node.Target);
                if (page >= 0)
                {
                    AddOutlines(outlines.Add(node.Caption, pdf.Pages[page]).Outlines, node.Children, pdf, layout);
                }
            }
        }

        private static XMatrix ToMatrix(Matrix matrix)
        {
            return new XMatrix(matrix.M11, matrix.M12, matrix.M21, matrix.M22, matrix.OffsetX, matrix.OffsetY);
        }

        private static XBrush ToBrush(Brush brush)
        {
            var solid = brush as SolidColorBrush;
            return solid == null ? null : new XSolidBrush(XColor.FromArgb(solid.Color.A, solid.Color.R, solid.Color.G, solid.Color.B));
        }

        /// <summary>Draws the visual and the visuals below it, each at its offset and transform.</summary>
        private static void Draw(XGraphics graphics, Visual visual)
        {
            XGraphicsState state = graphics.Save();
            Vector offset = VisualTreeHelper.GetOffset(visual);
            graphics.TranslateTransform(offset.X, offset.Y);
            Transform transform = VisualTreeHelper.GetTransform(visual);
            if (transform != null)
            {
                graphics.MultiplyTransform(ToMatrix(transform.Value));
            }
            DrawingGroup drawing = VisualTreeHelper.GetDrawing(visual);
            if (drawing != null)
            {
                Draw(graphics, drawing);
            }
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(visual); i++)
            {
                if (VisualTreeHelper.GetChild(visual, i) is Visual child)
                {
                    Draw(graphics, child);
                }
            }
            graphics.Restore(state);
        }

        private static void Draw(XGraphics graphics, Drawing drawing)
        {
            switch (drawing)
            {
                case DrawingGroup group:
                    XGraphicsState state = graphics.Save();
                    if (group.Transform != null)
                    {
                        graphics.MultiplyTransform(ToMatrix(group.Transform.Value));
                    }
                    foreach (Drawing child in group.Children)
                    {
                        Draw(graphics, child);
                    }
                    graphics.Restore(state);
                    break;
                case GlyphRunDrawing glyphs:
                    GlyphRun run = glyphs.GlyphRun;
                    XFontStyleEx style = (run.GlyphTypeface.Weight.ToOpenTypeWeight() >= 600 ? XFontStyleEx.Bold : XFontStyleEx.Regular)
                        | (run.GlyphTypeface.Style == FontStyles.Normal ? XFontStyleEx.Regular : XFontStyleEx.Italic);
                    var font = new XFont(run.GlyphTypeface.FamilyNames.Values.First(), run.FontRenderingEmSize, style);
                    graphics.DrawString(new string(run.Characters.ToArray()), font, ToBrush(glyphs.ForegroundBrush) ?? XBrushes.Black,
                        run.BaselineOrigin.X, run.BaselineOrigin.Y, XStringFormats.BaseLineLeft);
                    break;
                case GeometryDrawing geometry:
                    XPen pen = geometry.Pen == null || !(geometry.Pen.Brush is SolidColorBrush line) ? null
                        : new XPen(XColor.FromArgb(line.Color.A, line.Color.R, line.Color.G, line.Color.B), geometry.Pen.Thickness);
                    XBrush brush = ToBrush(geometry.Brush);
                    if (pen == null && brush == null)
                    {
                        break;
                    }
                    var path = new XGraphicsPath();
                    int figures = 0;
                    foreach (PathFigure figure in geometry.Geometry.GetFlattenedPathGeometry().Figures)
                    {
                        XPoint[] points = new[] { figure.StartPoint }.Concat(figure.Segments.SelectMany(s =>
                                s is PolyLineSegment poly ? poly.Points.ToArray() : s is LineSegment segment ? new[] { segment.Point } : new Point[0]))
                            .Select(p => new XPoint(p.X, p.Y)).ToArray();
                        if (points.Length > 1)
                        {
                            path.StartFigure();
                            path.AddLines(points);
                            if (figure.IsClosed)
                            {
                                path.CloseFigure();
                            }
                            figures++;
                        }
                    }
                    if (figures > 0)
                    {
                        graphics.DrawPath(pen, brush, path);
                    }
                    break;
                case ImageDrawing image when image.ImageSource is BitmapSource bitmap:
                    var encoder = new PngBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(bitmap));
                    var stream = new MemoryStream();
                    encoder.Save(stream);
                    stream.Position = 0;
                    graphics.DrawImage(XImage.FromStream(stream), image.Rect.X, image.Rect.Y, image.Rect.Width, image.Rect.Height);
                    break;
            }
        }
    }

    public class ViewerPreferences
    {
        public PageLayoutEnum PageLayout { get; set; }

        public PageModeEnum PageMode { get; set; }

        public bool FitWindow { get; set; }

        public bool CenterWindow { get; set; }
    }
}
