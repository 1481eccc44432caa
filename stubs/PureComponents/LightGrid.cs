// Stands in for PureComponents.EntrySet.Lists.LightGrid, written from its callers in UltraTorrent only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace PureComponents.EntrySet.Lists
{
    /// <summary>
    /// An owner-drawn grid: a header, the rows that every column filter lets through, progress bars and a vertical
    /// scroll bar. Rows are added, bound and enumerated from any thread: the row list is locked and enumerated as a
    /// snapshot, and repaints asked for off the UI thread are posted to it.
    /// </summary>
    public class LightGrid : Control, ISupportInitialize
    {
        #region Fields

        private const int _HeaderHeight = 20;
        private const int _RowHeight = 20;

        internal readonly object SyncRoot = new object();
        internal readonly List<LightGridRow> RowList = new List<LightGridRow>();
        private readonly VScrollBar _ScrollBar = new VScrollBar();
        private LightGridRow _CurrentRow;
        private LightGridRow _AnchorRow;
        private int _RepaintPending;

        #endregion

        public delegate void SelectedEventHandler(object sender, RowSelectedEventArgs e);

        public class RowSelectedEventArgs : EventArgs
        {
            public RowSelectedEventArgs(LightGridRow row)
            {
                Row = row;
            }

            public LightGridRow Row { get; }
        }

        /// <summary>Raised when a click selects a row.</summary>
        public event SelectedEventHandler RowSelected;

        public LightGrid()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw
                | ControlStyles.UserPaint | ControlStyles.Selectable, true);
            BackColor = SystemColors.Window;
            Columns = new LightGridColumnCollection(this);
            Rows = new LightGridRowCollection(this);
            _ScrollBar.Dock = DockStyle.Right;
            _ScrollBar.Visible = false;
            _ScrollBar.ValueChanged += delegate { Invalidate(); };
            Controls.Add(_ScrollBar);
        }

        #region Designer properties

        public bool AllowColumnWidthChange { get; set; }
        public bool AllowDataItem { get; set; }
        public bool AllowDeleting { get; set; }
        public bool AllowEditing { get; set; }
        public bool AllowFixedColumnChange { get; set; }
        public bool AllowRowHeightChange { get; set; }
        public bool AllowSorting { get; set; }
        public bool BindingSynchronization { get; set; }
        public bool ColumnHeaderExtend { get; set; }
        public bool ShowAlternateRows { get; set; }
        public bool ShowFilterRow { get; set; }
        public bool ShowFocusRectangle { get; set; }
        public bool ShowFxText { get; set; }
        public bool ShowGridHeader { get; set; }
        public bool ShowInsertRow { get; set; }
        public bool ShowListNavigator { get; set; }
        public bool ShowRowHeader { get; set; }
        public bool ShowSelectedCellBorder { get; set; }
        public bool ShowStatusRow { get; set; }
        public bool ShowTotalRow { get; set; }
        public string HeaderText { get; set; }
        public string StatusRowText { get; set; }
        public LightGridImageResources ImageResources { get; set; }
        public LightGridLocalization Localization { get; set; }
        public LightGridStyle Style { get; set; }
        public LightGridShadowMode ShadowMode { get; set; }

        /// <summary>Single: a click selects one row. MultiExtended: Ctrl and Shift clicks add to the selection.</summary>
        public LightGridSelectionMode SelectionMode { get; set; }

        #endregion

        public LightGridColumnCollection Columns { get; }
        public LightGridRowCollection Rows { get; }

        /// <summary>The selected rows that the filters show, in grid order.</summary>
        public LightGridRow[] SelectedRows
        {
            get { return VisibleRows().FindAll(row => row.IsSelected).ToArray(); }
        }

        /// <summary>The row last clicked, while it is selected and shown; otherwise null.</summary>
        public LightGridRow SelectedRow
        {
            get { return Array.IndexOf(SelectedRows, _CurrentRow) >= 0 ? _CurrentRow : null; }
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }

        /// <summary>A snapshot of the rows that pass every column filter.</summary>
        internal List<LightGridRow> VisibleRows()
        {
            List<LightGridRow> rows;
            lock (SyncRoot)
            {
                rows = new List<LightGridRow>(RowList);
            }
            for (int i = 0; i < Columns.Count; i++)
            {
                int index = i;
                rows.RemoveAll(row => !Columns[index].Shows(row, index));
            }
            return rows;
        }

        /// <summary>Repaints now on the UI thread; from another thread, posts one repaint to it.</summary>
        internal void RequestRepaint()
        {
            if (!IsHandleCreated)
                return;
            if (!InvokeRequired)
                Invalidate();
            else if (Interlocked.Exchange(ref _RepaintPending, 1) == 0)
                BeginInvoke((MethodInvoker)delegate { _RepaintPending = 0; Invalidate(); });
        }

        private int PageRows
        {
            get { return Math.Max(1, (ClientSize.Height - _HeaderHeight) / _RowHeight); }
        }

        private int TopIndex(int count)
        {
            return Math.Max(0, Math.Min(_ScrollBar.Value, count - PageRows));
        }

        #region Painting and mouse

        protected override void OnPaint(PaintEventArgs e)
        {
            List<LightGridRow> rows = VisibleRows();
            _ScrollBar.Maximum = Math.Max(0, rows.Count - 1);
            _ScrollBar.LargeChange = PageRows;
            _ScrollBar.Visible = rows.Count > PageRows;
            int top = TopIndex(rows.Count);
            Graphics g = e.Graphics;
            using (StringFormat format = new StringFormat(StringFormatFlags.NoWrap))
            {
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;
                format.Trimming = StringTrimming.EllipsisCharacter;
                int x = 0;
                foreach (LightGridColumn column in Columns)
                {
                    Rectangle cell = new Rectangle(x, 0, Math.Max(0, column.Width), _HeaderHeight);
                    g.FillRectangle(SystemBrushes.Control, cell);
                    g.DrawRectangle(SystemPens.ControlDark, cell.X, cell.Y, cell.Width - 1, cell.Height - 1);
                    g.DrawString(column.Text, Font, SystemBrushes.ControlText, cell, format);
                    x += cell.Width;
                }
                for (int i = top; i < rows.Count && _HeaderHeight + (i - top) * _RowHeight < ClientSize.Height; i++)
                {
                    int y = _HeaderHeight + (i - top) * _RowHeight;
                    bool selected = rows[i].IsSelected;
                    if (selected)
                        g.FillRectangle(SystemBrushes.Highlight, 0, y, ClientSize.Width, _RowHeight);
                    LightGridCell[] cells = rows[i].Cells;
                    x = 0;
                    for (int c = 0; c < cells.Length; c++)
                    {
                        LightGridColumn column = Columns[c];
                        Rectangle cell = new Rectangle(x, y, Math.Max(0, column.Width), _RowHeight);
                        if (column.ProgressBar != null && column.ProgressBar.Visible)
                        {
                            Rectangle bar = Rectangle.Inflate(cell, -3, -3);
                            g.FillRectangle(Brushes.White, bar);
                            g.FillRectangle(Brushes.YellowGreen, bar.X, bar.Y, (int)(bar.Width * Math.Max(0, Math.Min(100, cells[c].Progress)) / 100), bar.Height);
                            g.DrawRectangle(Pens.Gray, bar);
                            g.DrawString(string.Format("{0:0.0} %", cells[c].Progress), Font, Brushes.Black, cell, format);
                        }
                        else
                        {
                            g.DrawString(cells[c].Text, Font, selected ? SystemBrushes.HighlightText : SystemBrushes.WindowText, cell, format);
                        }
                        x += cell.Width;
                    }
                }
            }
            base.OnPaint(e);
        }

        /// <summary>
        /// Selects the row under the mouse and raises RowSelected. A right click on a selected row keeps the
        /// selection, so the context menu acts on it.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            List<LightGridRow> rows = VisibleRows();
            int index = e.Y < _HeaderHeight ? -1 : TopIndex(rows.Count) + (e.Y - _HeaderHeight) / _RowHeight;
            if (index < 0 || index >= rows.Count)
                return;
            LightGridRow row = rows[index];
            bool extended = SelectionMode == LightGridSelectionMode.MultiExtended;
            if (extended && (ModifierKeys & Keys.Control) != 0)
            {
                row.IsSelected = !row.IsSelected;
                _AnchorRow = row;
            }
            else if (extended && (ModifierKeys & Keys.Shift) != 0 && rows.Contains(_AnchorRow))
            {
                int from = Math.Min(index, rows.IndexOf(_AnchorRow));
                int to = Math.Max(index, rows.IndexOf(_AnchorRow));
                for (int i = 0; i < rows.Count; i++)
                    rows[i].IsSelected = i >= from && i <= to;
            }
            else if (e.Button != MouseButtons.Right || !row.IsSelected)
            {
                lock (SyncRoot)
                {
                    RowList.ForEach(item => item.IsSelected = false);
                }
                row.IsSelected = true;
                _AnchorRow = row;
            }
            _CurrentRow = row;
            Invalidate();
            if (row.IsSelected && RowSelected != null)
                RowSelected(this, new RowSelectedEventArgs(row));
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (_ScrollBar.Visible)
                _ScrollBar.Value = Math.Max(0, Math.Min(_ScrollBar.Maximum - _ScrollBar.LargeChange + 1, _ScrollBar.Value - e.Delta / 40));
        }

        #endregion
    }

    /// <summary>The grid's columns, in the order the designer adds them.</summary>
    public class LightGridColumnCollection : IEnumerable
    {
        private readonly LightGrid _Grid;
        private readonly List<LightGridColumn> _Columns = new List<LightGridColumn>();

        internal LightGridColumnCollection(LightGrid grid)
        {
            _Grid = grid;
        }

        public int Count
        {
            get { return _Columns.Count; }
        }

        public LightGridColumn this[int index]
        {
            get { return _Columns[index]; }
        }

        public void AddRange(LightGridColumn[] columns)
        {
            foreach (LightGridColumn column in columns)
            {
                column.Parent = _Grid;
                _Columns.Add(column);
            }
            _Grid.RequestRepaint();
        }

        public IEnumerator GetEnumerator()
        {
            return _Columns.GetEnumerator();
        }
    }

    /// <summary>The grid's rows, safe to change and enumerate from any thread.</summary>
    public class LightGridRowCollection : IEnumerable
    {
        private readonly LightGrid _Grid;

        internal LightGridRowCollection(LightGrid grid)
        {
            _Grid = grid;
        }

        /// <summary>Adds the row and ties it to the grid, so its DataBind knows the columns.</summary>
        public void Add(LightGridRow row)
        {
            lock (_Grid.SyncRoot)
            {
                row.Attach(_Grid);
                _Grid.RowList.Add(row);
            }
            _Grid.RequestRepaint();
        }

        public void Remove(LightGridRow row)
        {
            lock (_Grid.SyncRoot)
            {
                if (_Grid.RowList.Remove(row))
                    row.Detach();
            }
            _Grid.RequestRepaint();
        }

        public void Clear()
        {
            lock (_Grid.SyncRoot)
            {
                _Grid.RowList.ForEach(row => row.Detach());
                _Grid.RowList.Clear();
            }
            _Grid.RequestRepaint();
        }

        /// <summary>Enumerates a snapshot of every row, whatever the column filters show.</summary>
        public IEnumerator GetEnumerator()
        {
            lock (_Grid.SyncRoot)
            {
                return _Grid.RowList.ToArray().GetEnumerator();
            }
        }
    }
}
