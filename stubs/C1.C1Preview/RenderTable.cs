// Stand-in for ComponentOne C1.C1Preview.RenderTable, written from its callers in 018 (ReportRenderer): it keeps
// the cells, rows, columns and row groups the code fills (each grows on first use, as in C1); DocumentLayout lays it out.
using System.Collections.Generic;

namespace C1.C1Preview
{
    public enum TableSizingModeEnum
    {
        Auto
    }

    public enum SplitBehaviorEnum
    {
        SplitIfNeeded,
        SplitNewPage
    }

    public class RenderTable : RenderObject
    {
        public Style CellStyle { get; } = new Style();

        public TableSizingModeEnum ColumnSizingMode { get; set; }

        public SplitBehaviorEnum SplitVertBehavior { get; set; }

        public TableCells Cells { get; } = new TableCells();

        public TableVectors<TableCol> Cols { get; } = new TableVectors<TableCol>();

        public TableVectors<TableRow> Rows { get; } = new TableVectors<TableRow>();

        public TableVectorGroups RowGroups { get; } = new TableVectorGroups();
    }

    public class TableCell
    {
        public string Text { get; set; }

        public Style Style { get; } = new Style();

        public int SpanCols { get; set; } = 1;

        public RenderObject RenderObject { get; set; }
    }

    public class TableCells
    {
        private readonly Dictionary<(int, int), TableCell> myCells = new Dictionary<(int, int), TableCell>();

        public TableCell this[int row, int col]
        {
            get
            {
                if (!myCells.TryGetValue((row, col), out TableCell cell))
                {
                    cell = new TableCell();
                    myCells.Add((row, col), cell);
                }
                return cell;
            }
        }

        internal IEnumerable<(int, int)> Keys => myCells.Keys;

        internal bool TryGet(int row, int col, out TableCell cell)
        {
            return myCells.TryGetValue((row, col), out cell);
        }
    }

    public class TableCol
    {
        public string Width { get; set; }
    }

    public class TableRow
    {
        public Style Style { get; } = new Style();

        public string Height { get; set; }
    }

    public class TableVectors<T> where T : new()
    {
        private readonly List<T> myItems = new List<T>();

        public T this[int index]
        {
            get
            {
                while (myItems.Count <= index)
                {
                    myItems.Add(new T());
                }
                return myItems[index];
            }
        }

        internal int Count => myItems.Count;
    }

    /// <summary>A run of rows (first index, count), e.g. the header rows repeated on each page.</summary>
    public class TableVectorGroup
    {
        public bool PageHeader { get; set; }
    }

    public class TableVectorGroups
    {
        private readonly Dictionary<(int, int), TableVectorGroup> myGroups = new Dictionary<(int, int), TableVectorGroup>();

        public TableVectorGroup this[int first, int count]
        {
            get
            {
                if (!myGroups.TryGetValue((first, count), out TableVectorGroup group))
                {
                    group = new TableVectorGroup();
                    myGroups.Add((first, count), group);
                }
                return group;
            }
        }

        internal IEnumerable<KeyValuePair<(int, int), TableVectorGroup>> Items => myGroups;
    }
}
