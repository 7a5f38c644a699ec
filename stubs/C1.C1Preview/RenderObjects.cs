// Stand-in for the render objects of ComponentOne C1.C1Preview (RenderText, RenderArea, RenderImage, RenderRichText,
// RenderToc), written from their callers in 018 (ReportRenderer). Each keeps what the code sets; DocumentLayout lays them out.
// Sizes and positions are kept as the strings the code gives ("10mm", "100%", "parent.width - width").
using System.Collections.ObjectModel;
using System.Drawing;
using Color = System.Windows.Media.Color;

namespace C1.C1Preview
{
    public enum BreakEnum
    {
        None,
        Page
    }

    public abstract class RenderObject
    {
        public Style Style { get; } = new Style();

        public string X { get; set; }

        public string Width { get; set; }

        public string Height { get; set; }

        public BreakEnum BreakBefore { get; set; }

        public BreakEnum BreakAfter { get; set; }

        public LayoutChangeNewPage LayoutChangeAfter { get; set; }
    }

    public class RenderObjectCollection : Collection<RenderObject>
    {
    }

    public class RenderArea : RenderObject
    {
        public RenderObjectCollection Children { get; } = new RenderObjectCollection();
    }

    public class RenderText : RenderObject
    {
        public RenderText(string text)
        {
            Text = text;
        }

        public RenderText(string text, Style style)
            : this(text)
        {
            Style.Parent = style;
        }

        public RenderText(string text, Font font, Color textColor, AlignHorzEnum textAlignHorz)
            : this(text)
        {
            Style.Font = font;
            Style.TextColor = textColor;
            Style.TextAlignHorz = textAlignHorz;
        }

        public string Text { get; }
    }

    public class RenderImage : RenderObject
    {
        public RenderImage(Image image)
        {
            Image = image;
        }

        public Image Image { get; }
    }

    public class RenderRichText : RenderObject
    {
        public RenderRichText(C1PrintDocument document, string rtf)
        {
            Rtf = rtf;
        }

        public string Rtf { get; }
    }

    /// <summary>A table of contents: the entries as they were added, each pointing at its target.</summary>
    public class RenderToc : RenderObject
    {
        public Collection<RenderTocItem> Items { get; } = new Collection<RenderTocItem>();

        public bool LinksOnPageNumbersOnly { get; set; }

        public bool PageNumbersAtRight { get; set; }

        public char FillChar { get; set; }

        public string LevelSpacing { get; set; }

        public bool ShowPageNumbers { get; set; }

        public void AddItem(string text, RenderObject target, int level)
        {
            Items.Add(new RenderTocItem { Text = text, Target = target, Level = level });
        }
    }

    public class RenderTocItem
    {
        public string Text { get; set; }

        public RenderObject Target { get; set; }

        public int Level { get; set; }
    }
}
