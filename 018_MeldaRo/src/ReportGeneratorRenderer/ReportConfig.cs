/*
 * Holds the shared styling for a C1Preview report renderer: colors, fonts, border line
 * definitions, page margins and a table of layout settings for each table style.
 * TableConfiguration fills a static dictionary keyed by TableStyles once, in its static
 * constructor. Callers fetch an entry with GetStyle and then ask its per-column getters for width,
 * alignment, font and border. Each getter falls back to a style-wide default when the column index
 * runs past the end of that style's array. Lengths are C1 measurement strings such as "0.25mm",
 * "20%" or "auto".
 */
#region Using Directives

using System.Collections.Generic;
using System.Drawing;
using System.Windows.Media;

using C1.C1Preview;

using MeldaRo.ReportGenerator.Interfaces;

using Color = System.Windows.Media.Color;

#endregion

namespace MeldaRo.ReportGeneratorRenderer
{
    internal static class ReportConfig
    {
        public static class Colors
        {
            #region Static Fields

            public static readonly Color AlternatingRowBackground = System.Windows.Media.Colors.WhiteSmoke;
            public static readonly Color Error = System.Windows.Media.Colors.Red;
            public static readonly Color HeaderFooter = System.Windows.Media.Colors.Black;
            /// <summary>
            /// The only color built from explicit RGB components rather than taken from a named
            /// color.
            /// </summary>
            public static readonly Color Headline = Color.FromRgb(68, 187, 0);
            public static readonly Color HeadlineBg = System.Windows.Media.Colors.LightGray;
            public static readonly Color Normal = System.Windows.Media.Colors.Black;
            public static readonly Color Table = System.Windows.Media.Colors.LightBlue;
            public static readonly Color TableBackground = System.Windows.Media.Colors.PowderBlue;
            public static readonly Color Warning = System.Windows.Media.Colors.DarkOrange;

            #endregion
        }

        public static class Fonts
        {
            #region Static Fields

            /// <summary>
            /// Each font is built once when the class is first used and the same instance is shared
            /// by every table configuration that refers to it; the numeric sizes are in points, the
            /// default unit of this Font constructor.
            /// </summary>
            public static readonly Font Big            = new Font("Tahoma", 20, FontStyle.Bold);
            public static readonly Font Bold           = new Font("Arial",  10, FontStyle.Bold);
            public static readonly Font HeaderFooter   = new Font("Helvetica", 8);
            public static readonly Font Headline1      = new Font("Verdana", 18, FontStyle.Bold);
            public static readonly Font Headline2      = new Font("Tahoma",  15, FontStyle.Bold);
            public static readonly Font Headline3      = new Font("Tahoma",  12, FontStyle.Bold);
            public static readonly Font Headline4      = new Font("Tahoma",  10, FontStyle.Bold);
            public static readonly Font Medium         = new Font("Arial",   8);
            public static readonly Font Normal         = new Font("Arial",   10);
            public static readonly Font Small          = new Font("Arial",   6, FontStyle.Regular);
            public static readonly Font TableOfContent = new Font("Arial",   10);

            #endregion
        }

        /// <summary>
        /// Private, so these line definitions are reachable only from inside ReportConfig, in
        /// practice from the table styles below; every visible line is 0.25mm wide in the
        /// TableBackground color.
        /// </summary>
        private static class Borders
        {
            #region Static Fields

            /// <summary>
            /// The nested class is itself named Borders, so the C1 type has to be written fully
            /// qualified to avoid resolving to this class.
            /// </summary>
            public static readonly C1.C1Preview.Borders Bottom =
                new C1.C1Preview.Borders { Bottom = new LineDef("0.25mm", Colors.TableBackground) };

            public static readonly C1.C1Preview.Borders LeftBottom =
                new C1.C1Preview.Borders
                {
                    Left = new LineDef("0.25mm", Colors.TableBackground),
                    Bottom = new LineDef("0.25mm", Colors.TableBackground)
                };

            public static readonly C1.C1Preview.Borders LeftRightBottom =
                new C1.C1Preview.Borders
                {
                    Left = new LineDef("0.25mm", Colors.TableBackground),
                    Right = new LineDef("0.25mm", Colors.TableBackground),
                    Bottom = new LineDef("0.25mm", Colors.TableBackground)
                };

            /// <summary>
            /// Sets all four sides at once with a zero width; it is the CellBorderDefault of every
            /// configuration.
            /// </summary>
            public static readonly C1.C1Preview.Borders NoBorder =
                new C1.C1Preview.Borders { All = new LineDef(0, Colors.Normal) };

            public static readonly C1.C1Preview.Borders RightBottom =
                new C1.C1Preview.Borders
                {
                    Right = new LineDef("0.25mm", Colors.TableBackground),
                    Bottom = new LineDef("0.25mm", Colors.TableBackground)
                };

            #endregion
        }

        /// <summary>
        /// A private constructor means instances exist only as the entries the static constructor
        /// registers, so every caller asking for the same style gets the same shared object.
        /// </summary>
        public sealed class TableConfiguration
        {
            private static readonly Dictionary<TableStyles, TableConfiguration> TableStylesDictionary;

            /// <summary>
            /// Runs once, before the first access to TableConfiguration, so GetStyle always sees a
            /// filled dictionary. Dictionary.Add throws on a repeated key, so each TableStyles
            /// value can be registered only once here.
            /// </summary>
            static TableConfiguration()
            {
                TableStylesDictionary = new Dictionary<TableStyles, TableConfiguration>();

                // Default overrides nothing: every column falls back to an "auto" width, Left
                // alignment, the Normal font and no border.
                var tableStyle = new TableConfiguration();
                TableStylesDictionary.Add(TableStyles.Default, tableStyle);

                // Two auto-width columns, the first right-aligned and the second left-aligned, so
                // their text meets at the shared column edge; a third column would fall back to
                // Left alignment and the Normal font.
                tableStyle = new TableConfiguration
                {
                    RowWidth = new[] { "auto", "auto" },
                    TextAlignHorz = new[] { Alignments.Right, Alignments.Left },
                    CellFonts = new[] { Fonts.Headline2, Fonts.Headline2 }
                };
                TableStylesDictionary.Add(TableStyles.DefaultCentered, tableStyle);

                // Every listed width equals RowWidthDefault, so this style lays out column widths
                // exactly as Default does.
                tableStyle = new TableConfiguration
                {
                    RowWidth = new[] { "auto", "auto", "auto", "auto", "auto", "auto", "auto", "auto", "auto", "auto", "auto", "auto", "auto" }
                };
                TableStylesDictionary.Add(TableStyles.Table1, tableStyle);

                // Fixed millimetre widths for most leading columns, with "auto" in between. For
                // example, GetRowWidth(0) gives "6mm", GetRowWidth(5) gives "auto", and
                // GetRowWidth(13) falls past the 13 entries to "auto".
                tableStyle = new TableConfiguration
                {
                    RowWidth = new[] { "6mm", "12mm", "10mm", "8mm", "11mm", "auto", "15mm", "15mm", "20mm", "auto", "auto", "auto", "auto" }
                };
                TableStylesDictionary.Add(TableStyles.Table2, tableStyle);

                tableStyle = new TableConfiguration
                {
                    RowWidth = new[] { "6mm", "10mm", "8mm", "11mm", "auto", "20mm", "auto", "auto", "auto", "auto", "auto", "auto", "auto" }
                };
                TableStylesDictionary.Add(TableStyles.Table3, tableStyle);

                // Only the first column is left-aligned; columns 1 to 5 are centered, and any
                // column beyond index 5 reverts to Left.
                tableStyle = new TableConfiguration
                {
                    RowWidth = new[] { "45mm", "12mm", "auto", "auto", "auto", "auto" },
                    TextAlignHorz = new[] { Alignments.Left, Alignments.Centered, Alignments.Centered, Alignments.Centered, Alignments.Centered, Alignments.Centered }
                };

                TableStylesDictionary.Add(TableStyles.Table4, tableStyle);

                // Twelve columns in four groups of three cells, set in Bold, Normal and Medium.
                // Each group opens with a left border and the final cell adds a right border. Each
                // group is 4% + 3% + 18% = 25% wide, so the four groups fill 100%.
                tableStyle = new TableConfiguration
                {
                    CellFonts   = new[] { Fonts.Bold, Fonts.Normal, Fonts.Medium, Fonts.Bold, Fonts.Normal, Fonts.Medium, Fonts.Bold, Fonts.Normal, Fonts.Medium, Fonts.Bold, Fonts.Normal, Fonts.Medium },
                    CellBorders = new[] { Borders.LeftBottom, Borders.Bottom, Borders.Bottom, Borders.LeftBottom, Borders.Bottom, Borders.Bottom, Borders.LeftBottom, Borders.Bottom, Borders.Bottom, Borders.LeftBottom, Borders.Bottom, Borders.RightBottom },
                    RowWidth    = new[] { "4%", "3%", "18%", "4%", "3%", "18%", "4%", "3%", "18%", "4%", "3%", "18%" }
                };

                TableStylesDictionary.Add(TableStyles.caltarix_AV_Table, tableStyle);

                // Only the middle column has a fixed share; the two outer columns size themselves.
                tableStyle = new TableConfiguration
                {
                    RowWidth = new[] { "auto", "33%", "auto" }
                };
                TableStylesDictionary.Add(TableStyles.Table5, tableStyle);

                // The five widths add up to 13 + 21 + 46 + 10 + 10 = 100%, and the last two
                // columns are centered.
                tableStyle = new TableConfiguration
                {
                    RowWidth = new[] { "13%", "21%", "46%", "10%", "10%" },
                    TextAlignHorz = new[] { Alignments.Left, Alignments.Left, Alignments.Left, Alignments.Centered, Alignments.Centered }
                };
                TableStylesDictionary.Add(TableStyles.Table8, tableStyle);

                tableStyle = new TableConfiguration
                {
                    RowWidth = new[] { "10mm", "auto", "auto", "auto", "auto", "auto", "auto", "auto", "auto", "auto", "auto", "auto", "auto" }
                };
                TableStylesDictionary.Add(TableStyles.Table6, tableStyle);

                tableStyle = new TableConfiguration
                             {
                                 RowWidth    = new[] { "30%", "auto", "auto", "auto", "auto", "auto", "auto", "auto", "auto", "auto", "auto", "auto", "auto" }
                             };
                TableStylesDictionary.Add(TableStyles.Table7, tableStyle);

                // Besides widths and alignment, this is one of only two styles that changes
                // table-wide values: it lets the table split when needed instead of SplitNewPage
                // and uses the alternating-row color as its background.
                tableStyle = new TableConfiguration
                             {
                                 RowWidth = new[] { "20mm", "30mm", "30mm", "auto", "auto" },
                                 TextAlignHorz = new[] { Alignments.Right, Alignments.Left, Alignments.Left, Alignments.Left, Alignments.Left },
                                 TableSplitBehaviour = SplitBehaviorEnum.SplitIfNeeded,
                                 BackgroundColor = Colors.AlternatingRowBackground
                             };
                TableStylesDictionary.Add(TableStyles.Table9, tableStyle);

                tableStyle = new TableConfiguration
                { RowWidth = new[] { "auto", "auto", "auto", "auto", "auto", "auto", "auto", "auto", "auto", "auto", "auto", "auto", "auto" } };
                TableStylesDictionary.Add(TableStyles.Table10, tableStyle);

                // TextAlignHorz stays empty here, so the Centered default applies to every column.
                // Only column 0 gets 20% and the rest are "auto"; the headline uses the Small
                // font.
                tableStyle = new TableConfiguration
                {
                    HeadlineFont = Fonts.Small,
                    RowWidth = new[] { "20%" },
                    TextAlignHorzDefault = Alignments.Centered
                };
                TableStylesDictionary.Add(TableStyles.Table11, tableStyle);

                tableStyle = new TableConfiguration
                {
                    RowWidth = new[] { "30%" }
                };
                TableStylesDictionary.Add(TableStyles.Table12, tableStyle);

                // The five widths add up to 100%.
                tableStyle = new TableConfiguration
                {
                    RowWidth = new[] { "20%", "15%", "15%", "20%", "30%" }
                };
                TableStylesDictionary.Add(TableStyles.Table13, tableStyle);

                // A single 10mm column; any further column would be "auto".
                tableStyle = new TableConfiguration
                {
                    RowWidth = new[] { "10mm" }
                };
                TableStylesDictionary.Add(TableStyles.LegendBox, tableStyle);
            }

            /// <summary>
            /// Object initializers in the static constructor run after this constructor, so each
            /// style overrides only the properties it lists and keeps these values for the rest.
            /// The empty arrays keep the getters from meeting null: an unset array simply routes
            /// every index to its default.
            /// </summary>
            private TableConfiguration()
            {
                HeadlineColor        = Colors.Table;
                HeadlineFont         = Fonts.Bold;
                RowWidthDefault      = "auto";
                TextAlignHorzDefault = Alignments.Left;
                TextAlignVert        = AlignVertEnum.Center;
                CellBorderDefault    = Borders.NoBorder;
                CellFontDefault      = Fonts.Normal;
                BackgroundColor      = Colors.TableBackground;
                TableWidth           = "100%";
                TableSplitBehaviour  = SplitBehaviorEnum.SplitNewPage;
                PaddingLeft          = "1mm";
                PaddingRight         = "1mm";
                PaddingTop           = "0";
                PaddingBottom        = "0";
                RowWidth             = new string[0];
                TextAlignHorz        = new Alignments[0];
                CellFonts            = new Font[0];
                CellBorders          = new C1.C1Preview.Borders[0];
            }

            public Color BackgroundColor { get; private set; }
            public C1.C1Preview.Borders[] CellBorders { get; private set; }
            public C1.C1Preview.Borders CellBorderDefault { get; private set; }
            public Font[] CellFonts { get; private set; }
            public Font CellFontDefault { get; private set; }

            /// <summary>
            /// HeadlineColor, the paddings, TableWidth and TextAlignVert are get-only and set only
            /// in the constructor, so they are the same for every style.
            /// </summary>
            public Color HeadlineColor { get; }
            public Font HeadlineFont { get; private set; }

            public string PaddingBottom { get; }
            public string PaddingLeft { get; }
            public string PaddingRight { get; }
            public string PaddingTop { get; }
            public string[] RowWidth { get; private set; }
            public string RowWidthDefault { get; private set; }

            public SplitBehaviorEnum TableSplitBehaviour { get; private set; }
            public string TableWidth { get; }

            /// <summary>
            /// This is the only property with a public setter; because instances are shared through
            /// the dictionary, assigning it changes the default alignment for every later user of
            /// that style.
            /// </summary>
            public Alignments TextAlignHorzDefault { get; set; }
            public Alignments[] TextAlignHorz { get; private set; }
            public AlignVertEnum TextAlignVert { get; }

            /// <summary>
            /// Each of these four getters takes a zero-based column index and checks only the upper
            /// bound. Example with Table4: GetTextAlignHorz(1) gives Centered, and
            /// GetTextAlignHorz(6) is past the six entries, so it returns Left from
            /// TextAlignHorzDefault.
            /// </summary>
            public Alignments GetTextAlignHorz(int index) => index < TextAlignHorz.Length ? TextAlignHorz[index] : TextAlignHorzDefault;

            public C1.C1Preview.Borders GetCellBorder(int index) => index < CellBorders.Length ? CellBorders[index] : CellBorderDefault;

            public Font GetCellFont(int index) => index < CellFonts.Length ? CellFonts[index] : CellFontDefault;

            public string GetRowWidth(int index) => index < RowWidth.Length ? RowWidth[index] : RowWidthDefault;

            /// <summary>
            /// The dictionary indexer throws KeyNotFoundException for a TableStyles value that the
            /// static constructor never registered.
            /// </summary>
            public static TableConfiguration GetStyle(TableStyles style) => TableStylesDictionary[style];
        }

        /// <summary>
        /// Constant page geometry strings in C1 units; table-of-contents pages use wider side
        /// margins (40mm left, 25mm right) than ordinary pages (25mm and 10mm).
        /// </summary>
        public static class Page
        {
            #region Constants

            public const string FooterHeight     = "10mm";
            public const string HeaderHeight     = "10mm";
            public const string PageBottomMargin = "5mm";
            public const string PageLeftMargin   = "25mm";
            public const string PageRightMargin  = "10mm";
            public const string PageTopMargin    = "5mm";
            public const string TocPageLeftMargin = "40mm";
            public const string TocPageRightMargin = "25mm";

            #endregion
        }
    }
}
