// Stand-in for ComponentOne C1.C1Preview.Export.Xps.XpsC1Doc, written from its caller in 018
// (ReportRenderer.GetFixedDocumentSequence): an XPS document over an in-memory package that holds the pages.
using System;
using System.IO.Packaging;
using System.Windows.Xps.Packaging;

namespace C1.C1Preview.Export.Xps
{
    public class XpsC1Doc : IDisposable
    {
        private readonly Package myPackage;

        private readonly Uri myPackUri;

        internal XpsC1Doc(XpsDocument xpsDocument, Package package, Uri packUri)
        {
            XpsDocument = xpsDocument;
            myPackage = package;
            myPackUri = packUri;
        }

        public XpsDocument XpsDocument { get; }

        public void Dispose()
        {
            XpsDocument.Close();
            myPackage.Close();
            PackageStore.RemovePackage(myPackUri);
        }
    }
}
