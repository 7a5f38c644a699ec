namespace MeldaRo.ReportGenerator.Interfaces
{
    using System.Collections.Generic;
    using System.Drawing;

    /// <summary>
    /// Renders a report piece by piece into a document (a printable document, or XML) and saves it.
    /// Chapters are numbered by level: 0 is a top chapter, 1 a chapter below it, and so on.
    /// </summary>
    public interface IReportRenderer
    {
        void AddChapter(string title, int level, bool doPageBreakBefore);

        void AddEmptyLine(bool pageBrake = false, int count = 1);

        void AddImage(Image img, Alignments alignment);

        void AddImages(IEnumerable<Image> img, Alignments alignment);

        void AddTable(TableData table, TableStyles style);

        void AddTableOfContents();

        void AddText(string text);

        void AddTextRtf(string rtf);

        void AddTopPage(GeneralInformation general, TableData notes);

        void HeaderAndFooter(GeneralInformation general);

        void Save(string filename);
    }
}
