// Stand-in for ComponentOne C1.C1Preview.Style and its parts (Borders, LineDef, offsets, image alignment),
// written from their callers in 018 (ReportRenderer, ReportConfig). It keeps the values the code sets.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using Color = System.Windows.Media.Color;

namespace C1.C1Preview
{
    public enum AlignHorzEnum
    {
        Left,
        Center,
        Right
    }

    public enum AlignVertEnum
    {
        Center
    }

    public enum FlowAlignEnum
    {
        Center
    }

    public enum ImageAlignHorzEnum
    {
        Center
    }

    public enum ImageAlignVertEnum
    {
        Center
    }

    public class Style
    {
        /// <summary>The style this one was made from (the style given to a render object).</summary>
        public Style Parent { get; set; }

        public StyleCollection Children { get; } = new StyleCollection();

        public Font Font { get; set; }

        public Color TextColor { get; set; }

        public Color BackColor { get; set; }

        /// <summary>
        /// The horizontal text alignment: the callers set either an <see cref="AlignHorzEnum"/> or the program's own
        /// alignment enum, so the stand-in keeps either.
        /// </summary>
        public Enum TextAlignHorz { get; set; }

        public AlignVertEnum TextAlignVert { get; set; }

        public FlowAlignEnum FlowAlign { get; set; }

        public double TextAngle { get; set; }

        public Borders Borders { get; set; }

        public Offsets Padding { get; } = new Offsets();

        public Offsets Spacing { get; } = new Offsets();

        public ImageAlign ImageAlign { get; } = new ImageAlign();
    }

    public class StyleCollection : Collection<Style>
    {
        public Style Add()
        {
            var style = new Style();
            base.Add(style);
            return style;
        }
    }

    /// <summary>Four sizes around an object, as the strings the code gives ("1mm").</summary>
    public class Offsets
    {
        public string Left { get; set; }

        public string Right { get; set; }

        public string Top { get; set; }

        public string Bottom { get; set; }
    }

    public class ImageAlign
    {
        public bool BestFit { get; set; }

        public bool KeepAspectRatio { get; set; }

        public ImageAlignHorzEnum AlignHorz { get; set; }

        public ImageAlignVertEnum AlignVert { get; set; }
    }

    public class LineDef
    {
        public LineDef(string width, Color color)
        {
            Width = width;
            Color = color;
        }

        public LineDef(double width, Color color)
            : this(width.ToString(System.Globalization.CultureInfo.InvariantCulture), color)
        {
        }

        public string Width { get; }

        public Color Color { get; }
    }

    public class Borders
    {
        public LineDef Left { get; set; }

        public LineDef Right { get; set; }

        public LineDef Top { get; set; }

        public LineDef Bottom { get; set; }

        /// <summary>Sets all four borders.</summary>
        public LineDef All
        {
            set
            {
                Left = value;
                Right = value;
                Top = value;
                Bottom = value;
            }
        }
    }
}
