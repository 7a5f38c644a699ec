// Stand-in for ComponentOne C1.WPF.PdfViewer.C1PdfViewer (no package registry serves ComponentOne), written from
// its callers in 006 (LicenceInformationDialog) and 004. It takes the document; it shows no pages.
using System.IO;
using System.Windows.Controls;

namespace C1.WPF.PdfViewer
{
    public class C1PdfViewer : Control
    {
        public void LoadDocument(Stream stream)
        {
        }
    }
}
