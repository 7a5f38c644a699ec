namespace MeldaRo.ReportGenerator.Interfaces
{
    /// <summary>
    /// The horizontal alignment of an image or of a table column's text in a report.
    /// </summary>
    public enum Alignments
    {
        Left,
        Center,
        Right,
        Centered = Center
    }
}
