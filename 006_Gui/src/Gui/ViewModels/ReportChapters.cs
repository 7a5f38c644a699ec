/*
 * Keeps a chapter tree under a root entry and a list of the chapters whose title contains the
 * current search text. Setting FilterText passes the text to the inner filter, which tells its
 * registered visitors only when the text changes. The one visitor, registered in the constructor,
 * clears Hits and rebuilds it by walking the tree from Root.
 */
namespace MeldaRo.Gui.ViewModels {
    using ReportGenerator.Interfaces;
    using System;
    using System.Collections.Generic;
    using MeldaRo.Tools;
    using MeldaRo.Tools.Safe;

    public sealed class ReportChapters {
        private class StringComparisonFilter : IFilter<ReportChapterEntry> {
            public string FilterText {
                get => myFilterText;
                set {
                    // Returning on an unchanged text stops the visitors from rebuilding Hits for
                    // the same search.
                    if (myFilterText == value) {
                        return;
                    }
                    myFilterText = value;
                    foreach (IVisitor visitor in myVisitors)
                    {
                        visitor.UpdateFilter();
                    }
                }
            }
            public void AddVisitor(IVisitor visitor)
                => myVisitors.Add(visitor);

            public FilterStatus Check(ReportChapterEntry item)
            {
                FilterStatus status = FilterStatus.Checked;
                // A null or empty text yields Checked, never CheckedAll, so AddHits adds nothing
                // and Hits ends empty.
                if (!string.IsNullOrEmpty(FilterText))
                {
                    // The match is an ordinal, case-insensitive substring test, so the text
                    // "intro" hits a chapter titled "Introduction".
                    if (item.Entry.IndexOf(FilterText, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        status = FilterStatus.CheckedAll;
                    }
                    else
                    {
                        status = FilterStatus.NotChecked;
                    }
                }
                return status;
            }

            private string myFilterText;
            readonly List<IVisitor> myVisitors = new List<IVisitor>();
        }

        // The chapter search of the search flyout in the report view: the chapters whose title holds the text.
        private readonly StringComparisonFilter myFilter = new StringComparisonFilter();

        [UsedImplicitly]
        public IReportChapterEntry Root { get; private set; }

        public ReportChapters(IReportRenderer report) {
            ReportChapterEntry entry = new ReportChapterEntry("Root");
            Root = entry;
            // Report is static on ReportChapterEntry, so all entries share the renderer passed to
            // the most recently constructed ReportChapters.
            ReportChapterEntry.Report = report;
            myFilter.AddVisitor(new HitVisitor(this));
        }

        public string FilterText {
            get => myFilter.FilterText;
            set => myFilter.FilterText = value;
        }

        /// <summary>The chapters that the search text hits, in the order of the report.</summary>
        public IList<ReportChapterEntry> Hits { get; } = new List<ReportChapterEntry>();

        private void AddHits(IReportChapterEntry parent) {
            foreach (ReportChapterEntry chapter in parent.Children) {
                if (myFilter.Check(chapter) == FilterStatus.CheckedAll) {
                    Hits.Add(chapter);
                }
                // Recursing after the parent is added lists each chapter before its subchapters.
                AddHits(chapter);
            }
        }

        private sealed class HitVisitor : IVisitor {
            private readonly ReportChapters myChapters;

            public HitVisitor(ReportChapters chapters)
                => myChapters = chapters;

            public void UpdateFilter() {
                // Clearing first keeps the hits of the previous text out of the new list.
                myChapters.Hits.Clear();
                myChapters.AddHits(myChapters.Root);
            }
        }
    }
}
