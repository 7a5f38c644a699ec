// Stand-in for ComponentOne C1.WPF.PdfViewer.C1PdfViewer (no package registry serves ComponentOne), written from
// its callers in 006 (LicenceInformationDialog) and 004. It shows the document's text, read with PdfPig, as
// scrollable read-only text (page by page, line by line); it draws no pages.
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using UglyToad.PdfPig;
using UglyToad.PdfPig.DocumentLayoutAnalysis.TextExtractor;

namespace C1.WPF.PdfViewer
{
    public class C1PdfViewer : ContentControl
    {
        public void LoadDocument(Stream stream)
        {
            using (PdfDocument document = PdfDocument.Open(stream))
            {
                Content = new TextBox
                {
                    IsReadOnly = true,
                    TextWrapping = TextWrapping.Wrap,
                    VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                    Text = string.Join(Environment.NewLine + Environment.NewLine, document.GetPages().Select(page => ContentOrderTextExtractor.GetText(page)))
                };
            }
        }
    }
}
