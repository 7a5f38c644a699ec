namespace MeldaRo.ReportGenerator.Interfaces
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;

    /// <summary>
    /// A table of a report: headline rows, then rows, each with up to <see cref="Columns"/> cells.
    /// A row with fewer cells spans its last cell over the remaining columns.
    /// </summary>
    public sealed class TableData
    {
        public TableData(int columns)
        {
            Columns = columns;
        }

        public int Columns { get; }

        public IList<TableDataRow> Headlines { get; } = new List<TableDataRow>();

        public IList<TableDataRow> Rows { get; } = new List<TableDataRow>();

        /// <summary>The number of all rows, headlines included.</summary>
        public int RowNumber
        {
            get { return Headlines.Count + Rows.Count; }
        }

        /// <summary>Adds a row with one text cell per column given.</summary>
        public void AddRowColumns(params string[] texts)
        {
            Rows.Add(new TableDataRow(texts));
        }
    }

    public sealed class TableDataRow
    {
        public TableDataRow(IEnumerable<string> texts)
        {
            Cells = texts.Select(text => new TableDataCell { Text = text }).ToArray();
        }

        public TableDataCell[] Cells { get; }

        /// <summary>The height as a size such as "8mm"; null for the height of the content.</summary>
        public string Height { get; set; }

        public float TextAngle { get; set; }

        public bool HasBackgroundColor { get; set; }
    }

    public sealed class TableDataCell
    {
        public string Text { get; set; }

        public Image Image { get; set; }

        /// <summary>The height of the image as a size such as "20mm".</summary>
        public string ImageHeight { get; set; }
    }
}
