namespace MeldaRo.Gui.ViewModels
{
    using System.Collections.Generic;
    using ReportGenerator.Interfaces;

    /// <summary>
    /// A chapter of the report being rendered: adding a sub-chapter renders its headline with <see cref="Report"/>
    /// one level below this one. The root ("Root") stands above the top chapters and is not rendered.
    /// </summary>
    public sealed class ReportChapterEntry : IReportChapterEntry
    {
        private readonly List<IReportChapterEntry> myChildren = new List<IReportChapterEntry>();

        private readonly int myLevel;

        public ReportChapterEntry(string entry)
            : this(entry, -1, null)
        {
        }

        private ReportChapterEntry(string entry, int level, ReportChapterEntry parent)
        {
            Entry = entry;
            myLevel = level;
            Parent = parent;
        }

        /// <summary>The renderer that the chapters of the report being built go to.</summary>
        public static IReportRenderer Report { get; set; }

        public string Entry { get; }

        /// <summary>The chapter this one is a sub-chapter of (null for the root).</summary>
        public ReportChapterEntry Parent { get; }

        public IEnumerable<IReportChapterEntry> Children => myChildren;

        /// <summary>Renders a sub-chapter's headline and returns the sub-chapter.</summary>
        public ReportChapterEntry AddChapter(string title, bool doPageBreakBefore = false)
        {
            var chapter = new ReportChapterEntry(title, myLevel + 1, this);
            Report.AddChapter(title, chapter.myLevel, doPageBreakBefore);
            myChildren.Add(chapter);
            return chapter;
        }
    }
}
