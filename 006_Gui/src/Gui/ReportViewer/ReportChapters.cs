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
                if (!string.IsNullOrEmpty(FilterText))
                {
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

        [UsedImplicitly]
        public IReportChapterEntry Root { get; private set; }

        public ReportChapters(IReportRenderer report) {
            ReportChapterEntry entry = new ReportChapterEntry("Root");
            Root = entry;
            ReportChapterEntry.Report = report;
        }
    }
}
