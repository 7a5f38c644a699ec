// Stand-in for ComponentOne C1.C1Preview.C1PrintDocument (no package registry serves ComponentOne), written from
// its callers in 004 and 018 (ReportRenderer). It keeps what the code puts into the document (body objects in
// order, page layouts, outline, styles, document info); DocumentLayout lays it out into pages for the XPS document,
// the print and the PDF export.
using System;
using System.IO;
using System.IO.Packaging;
using C1.C1Preview.Export.Xps;
using System.Windows.Xps.Packaging;

namespace C1.C1Preview
{
    public class C1PrintDocument
    {
        public RenderArea Body { get; } = new RenderArea();

        public DocumentInfo DocumentInfo { get; } = new DocumentInfo();

        public OutlineNodeCollection Outlines { get; } = new OutlineNodeCollection(null);

        public PageLayout PageLayout { get; } = new PageLayout();

        public PageLayouts PageLayouts { get; } = new PageLayouts();

        public Style Style { get; } = new Style();

        /// <summary>The document's pages written into an in-memory XPS package, registered under a pack URI of its own.</summary>
        public XpsC1Doc GetXpsC1Doc()
        {
            Package package = Package.Open(new MemoryStream(), FileMode.Create, FileAccess.ReadWrite);
            var packUri = new Uri("pack://c1doc" + Guid.NewGuid().ToString("N") + ".xps");
            PackageStore.AddPackage(packUri, package);
            var xpsDocument = new XpsDocument(package, CompressionOption.Maximum, packUri.AbsoluteUri);
            XpsDocument.CreateXpsDocumentWriter(xpsDocument).Write(new DocumentLayout(this));
            return new XpsC1Doc(xpsDocument, package, packUri);
        }

        /// <summary>Shows WPF's print dialog and prints the pages; tells whether they were printed.</summary>
        public bool PrintDialog()
        {
            var dialog = new System.Windows.Controls.PrintDialog();
            if (dialog.ShowDialog() != true)
            {
                return false;
            }
            dialog.PrintDocument(new DocumentLayout(this), DocumentInfo.Title);
            return true;
        }
    }

    public class DocumentInfo
    {
        public string Author { get; set; }

        public string Company { get; set; }

        public System.DateTime CreationTime { get; set; }

        public string Subject { get; set; }

        public string Title { get; set; }
    }
}
