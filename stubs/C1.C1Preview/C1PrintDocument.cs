// Stand-in for ComponentOne C1.C1Preview.C1PrintDocument (no package registry serves ComponentOne), written from
// its callers in 004 and 018 (ReportRenderer). It keeps what the code puts into the document (body objects in
// order, page layouts, outline, styles, document info) and draws nothing: no pages are laid out or printed.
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

        /// <summary>An XPS document with no pages: the stand-in draws nothing.</summary>
        public XpsC1Doc GetXpsC1Doc()
        {
            Package package = Package.Open(new MemoryStream(), FileMode.Create, FileAccess.ReadWrite);
            return new XpsC1Doc(new XpsDocument(package), package);
        }

        /// <summary>Prints nothing; tells that nothing was printed.</summary>
        public bool PrintDialog()
        {
            return false;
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
