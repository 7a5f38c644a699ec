namespace MeldaRo.Gui.ViewModels
{
    using System.Collections.Generic;

    /// <summary>
    /// A chapter of the report as the chapter tree shows it: its title and its sub-chapters.
    /// </summary>
    public interface IReportChapterEntry
    {
        string Entry { get; }

        IEnumerable<IReportChapterEntry> Children { get; }
    }
}
