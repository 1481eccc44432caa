// Stands in for PureComponents.EntrySet.Lists: the LightGrid column, row and cell, written from their callers in
// UltraTorrent only.
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;

namespace PureComponents.EntrySet.Lists
{
    /// <summary>
    /// A grid column: header text, width, binding, and a filter on the cell texts it lets through.
    /// </summary>
    public class LightGridColumn
    {
        #region Fields

        // The filter: DownloadsControl.FilterGrid reaches these two fields and IsFilterChanged by reflection,
        // by name. While m_IsFilterMenuActive is set, a row shows only if its cell text in this column is a key
        // of m_CheckedCollection.
        private Hashtable m_CheckedCollection;
        private bool m_IsFilterMenuActive;
        private string _Text = string.Empty;
        private int _Width = 100;

        #endregion

        #region Designer properties

        public bool AllowAutomaticColumnResizing { get; set; }
        public bool AllowFilterMenu { get; set; }
        public LightGridColumnDataType DataType { get; set; }
        public LightGridEditControlType EditControlType { get; set; }
        public string Filter { get; set; }
        public ContentAlignment FxTextAlignment { get; set; }
        public ContentAlignment TextAlignment { get; set; }
        public ContentAlignment TextCellAlignment { get; set; }
        public LightGridListBoxBinding ListBoxBinding { get; set; }
        public bool ReadOnly { get; set; }
        public bool ShowFxText { get; set; }
        public LightGridColumnStyle Style { get; set; }

        #endregion

        /// <summary>The grid the column belongs to.</summary>
        public LightGrid Parent { get; set; }

        /// <summary>Names the DataItem properties that DataBind reads.</summary>
        public LightGridColumnBinding ColumnBinding { get; set; }

        /// <summary>With Visible set, the cells draw a progress bar.</summary>
        public LightGridProgressBarStyle ProgressBar { get; set; }

        /// <summary>The header text.</summary>
        public string Text
        {
            get { return _Text; }
            set { _Text = value; Parent?.RequestRepaint(); }
        }

        public int Width
        {
            get { return _Width; }
            set { _Width = value; Parent?.RequestRepaint(); }
        }

        /// <summary>Set with the filter fields; the caller repaints the grid.</summary>
        private bool IsFilterChanged { get; set; }

        internal bool Shows(LightGridRow row, int index)
        {
            Hashtable wanted = m_CheckedCollection;
            return !m_IsFilterMenuActive || wanted == null || wanted.ContainsKey(row.Cells[index].Text);
        }
    }

    /// <summary>A grid row: a data item and one cell per column.</summary>
    public class LightGridRow
    {
        internal LightGrid Grid;
        internal bool IsSelected;

        public object DataItem { get; set; }

        public LightGridCell[] Cells { get; private set; } = new LightGridCell[0];

        internal void Attach(LightGrid grid)
        {
            Grid = grid;
            Cells = new LightGridCell[grid.Columns.Count];
            for (int i = 0; i < Cells.Length; i++)
                Cells[i] = new LightGridCell();
        }

        internal void Detach()
        {
            Grid = null;
            IsSelected = false;
        }

        /// <summary>
        /// Fills each cell from DataItem: the text from the property its column's DisplayMember names, the progress
        /// from the one ProgressBarValueMember names. A missing property or a null DataItem leaves the cell empty.
        /// </summary>
        public void DataBind()
        {
            LightGrid grid = Grid;
            if (grid == null)
                return;
            for (int i = 0; i < Cells.Length; i++)
            {
                LightGridColumnBinding binding = grid.Columns[i].ColumnBinding;
                Cells[i].Text = Convert.ToString(Read(binding?.DisplayMember));
                Cells[i].Progress = Convert.ToDouble(Read(binding?.ProgressBarValueMember));
            }
            grid.RequestRepaint();
        }

        private object Read(string member)
        {
            object item = DataItem;
            PropertyInfo property = item == null || string.IsNullOrEmpty(member) ? null : item.GetType().GetProperty(member);
            return property?.GetValue(item, null);
        }
    }

    public class LightGridCell
    {
        internal double Progress;

        public string Text { get; set; } = string.Empty;
    }
}
