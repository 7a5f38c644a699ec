// Stand-in for the page layouts and the outline of ComponentOne C1.C1Preview (PageLayout, PageLayouts,
// LayoutChangeNewPage, OutlineNode), written from their callers in 018 (ReportRenderer). It keeps what is set.
using System.Collections.ObjectModel;
using System.Drawing.Printing;

namespace C1.C1Preview
{
    public class PageLayout
    {
        public PageSettings PageSettings { get; private set; } = new PageSettings();

        public RenderObject PageHeader { get; set; }

        public RenderObject PageFooter { get; set; }

        public PageLayout Clone()
        {
            var clone = (PageLayout)MemberwiseClone();
            clone.PageSettings = (PageSettings)PageSettings.MemberwiseCopy();
            return clone;
        }
    }

    public class PageSettings
    {
        public PaperKind PaperKind { get; set; }

        public bool Landscape { get; set; }

        public string TopMargin { get; set; }

        public string BottomMargin { get; set; }

        public string LeftMargin { get; set; }

        public string RightMargin { get; set; }

        internal object MemberwiseCopy()
        {
            return MemberwiseClone();
        }
    }

    public class PageLayouts
    {
        public PageLayout FirstPage { get; set; }
    }

    /// <summary>Starts a new page with the given layout after the object that carries it.</summary>
    public class LayoutChangeNewPage
    {
        public LayoutChangeNewPage(PageLayout pageLayout)
        {
            PageLayout = pageLayout;
        }

        public PageLayout PageLayout { get; }
    }

    public class OutlineNode
    {
        public OutlineNode(string caption, RenderObject target)
        {
            Caption = caption;
            Target = target;
            Children = new OutlineNodeCollection(this);
        }

        public string Caption { get; }

        public RenderObject Target { get; }

        public OutlineNode Parent { get; internal set; }

        public OutlineNodeCollection Children { get; }
    }

    /// <summary>The nodes below a node (or the document's top nodes); adding a node makes the owner its parent.</summary>
    public class OutlineNodeCollection : Collection<OutlineNode>
    {
        private readonly OutlineNode myOwner;

        internal OutlineNodeCollection(OutlineNode owner)
        {
            myOwner = owner;
        }

        protected override void InsertItem(int index, OutlineNode item)
        {
            item.Parent = myOwner;
            base.InsertItem(index, item);
        }
    }
}
