namespace MeldaRo.ReportGenerator.Interfaces
{
    /// <summary>
    /// The look of a table in a report (column widths, alignments, fonts, borders).
    /// </summary>
    public enum TableStyles
    {
        Default,
        DefaultCentered,
        Table1,
        Table2,
        Table3,
        Table4,
        Table5,
        Table6,
        Table7,
        Table8,
        Table9,
        Table10,
        Table11,
        Table12,
        Table13,
        caltarix_AV_Table,
        LegendBox,

        /// <summary>The table of the top page: labels right-aligned, values left-aligned.</summary>
        General = DefaultCentered,

        /// <summary>The project notes on the top page.</summary>
        ProjectNote = Default
    }
}
