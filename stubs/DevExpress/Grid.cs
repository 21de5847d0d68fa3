// Stand-in for the commercial Windows Forms grid library that SymbolLookupControl is built on.
// A plain Windows Forms replacement written from the control's calls: only the members it uses.
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.XtraGrid
{
    public enum ColumnSortMode { Default, Custom }

    /// <summary>
    /// The drop-down list: draws the view's rows under a header of column captions, with the
    /// focused row highlighted and each row's gap below it. A click chooses a row.
    /// </summary>
    internal class GridControl : Control
    {
        readonly GridLookUpEdit _edit;
        int _topRow;

        public GridControl(GridLookUpEdit edit)
        {
            _edit = edit;
            DoubleBuffered = true;
            SetStyle(ControlStyles.Selectable, false);
            BackColor = SystemColors.Window;
        }

        GridView View => _edit.Properties.View;

        List<GridColumn> VisibleColumns => View.Columns.Where(c => c.Visible).ToList();

        internal void ScrollTo(int rowHandle)
        {
            int shown = Math.Max(1, (Height - View.RowHeight) / View.RowHeight - 1);
            _topRow = Math.Max(0, Math.Min(_topRow, rowHandle));
            if (rowHandle >= _topRow + shown)
            {
                _topRow = rowHandle - shown + 1;
            }
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var columns = VisibleColumns;
            // Each visible column gets an equal share of the width, because columns here have no
            // Width of their own, unlike DevExpress columns.
            int width = Width / Math.Max(1, columns.Count), height = View.RowHeight;
            for (int c = 0; c < columns.Count; c++)
            {
                var cell = new Rectangle(c * width, 0, width, height);
                e.Graphics.FillRectangle(SystemBrushes.Control, cell);
                TextRenderer.DrawText(e.Graphics, columns[c].Caption, Font, cell, SystemColors.ControlText, TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
            }
            int y = height;
            for (int row = _topRow; row < View.RowCount && y < Height; row++)
            {
                bool focused = row == View.FocusedRowHandle;
                for (int c = 0; c < columns.Count; c++)
                {
                    var style = new RowCellStyleEventArgs(row, focused ? SystemColors.Highlight : BackColor, Font);
                    View.RaiseRowCellStyle(style);
                    var cell = new Rectangle(c * width, y, width, height);
                    using (var brush = new SolidBrush(style.Appearance.BackColor))
                    {
                        e.Graphics.FillRectangle(brush, cell);
                    }
                    TextRenderer.DrawText(e.Graphics, View.GetDisplayText(row, columns[c]), style.Appearance.Font, cell,
                        focused ? SystemColors.HighlightText : ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
                }
                y += height + View.GetRowGap(row);
            }
            ControlPaint.DrawBorder(e.Graphics, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            _topRow = Math.Max(0, Math.Min(View.RowCount - 1, _topRow - e.Delta / 40));
            Invalidate();
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            int y = View.RowHeight;
            for (int row = _topRow; row < View.RowCount && y <= e.Y; row++)
            {
                y += View.RowHeight;
                if (e.Y < y)
                {
                    _edit.ChooseRow(row);
                    return;
                }
                y += View.GetRowGap(row);
            }
        }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    /// <summary>
    /// The options in this class and the next, like AppearanceCell, are only stored in this stub.
    /// DevExpress applies them to editing, focus, sorting, grouping, filtering and the look of
    /// cells.
    /// </summary>
    public class OptionsColumn
    {
        public bool AllowEdit { get; set; }
        public bool AllowFocus { get; set; }
        public bool ReadOnly { get; set; }
        public DefaultBoolean AllowSort { get; set; }
        public DefaultBoolean AllowGroup { get; set; }
    }

    public class OptionsColumnFilter
    {
        public bool AllowAutoFilter { get; set; }
        public bool AllowFilter { get; set; }
    }

    public class GridColumn
    {
        public string FieldName { get; internal set; }
        public string Caption { get; set; }
        public bool Visible { get; set; }
        public ColumnSortMode SortMode { get; set; }
        public ColumnSortOrder SortOrder { get; set; }
        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
        public OptionsColumnFilter OptionsFilter { get; } = new OptionsColumnFilter();
        public AppearanceObject AppearanceCell { get; } = new AppearanceObject();
    }

    public class GridColumnCollection : List<GridColumn>
    {
        public GridColumn AddField(string fieldName)
        {
            var column = new GridColumn { FieldName = fieldName };
            Add(column);
            return column;
        }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public class CustomColumnSortEventArgs : EventArgs
    {
        public GridColumn Column { get; }
        public object Value1 { get; }
        public object Value2 { get; }
        public object RowObject1 { get; }
        public object RowObject2 { get; }
        public int Result { get; set; }
        public bool Handled { get; set; }

        public CustomColumnSortEventArgs(GridColumn column, DataRowView row1, DataRowView row2)
        {
            Column = column;
            RowObject1 = row1;
            RowObject2 = row2;
            Value1 = row1[column.FieldName];
            Value2 = row2[column.FieldName];
        }
    }

    public class CustomColumnDisplayTextEventArgs : EventArgs
    {
        public GridColumn Column { get; }
        public object Value { get; }
        public string DisplayText { get; set; }

        public CustomColumnDisplayTextEventArgs(GridColumn column, object value)
        {
            Column = column;
            Value = value;
            DisplayText = Convert.ToString(value);
        }
    }

    public class ColumnView
    {
        public GridColumnCollection Columns { get; } = new GridColumnCollection();
    }
}

namespace DevExpress.XtraGrid.Views.Base.ViewInfo
{
    public class GraphicsInfo
    {
        /// <summary>
        /// Not used: row heights come from the grid's font.
        /// </summary>
        public Graphics Graphics => null;
    }

    public class BaseViewInfo
    {
        public GraphicsInfo GInfo { get; } = new GraphicsInfo();
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public class RowCellStyleEventArgs : EventArgs
    {
        public int RowHandle { get; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();

        public RowCellStyleEventArgs(int rowHandle, Color backColor, Font font)
        {
            RowHandle = rowHandle;
            Appearance.BackColor = backColor;
            Appearance.Font = font;
        }
    }

    /// <summary>
    /// The editor's rows: those of its DataView that the editor lists, sorted by the columns
    /// with a SortOrder in column order. They are worked out again after each change of the
    /// data or of the editor's search, and the first row is focused then.
    /// </summary>
    public class GridView : ColumnView
    {
        internal GridLookUpEdit Edit;
        List<DataRowView> _rows;
        int _focusedRowHandle = -1;

        public event EventHandler<CustomColumnSortEventArgs> CustomColumnSort;
        public event EventHandler<CustomColumnDisplayTextEventArgs> CustomColumnDisplayText;
        public event EventHandler<RowCellStyleEventArgs> RowCellStyle;

        internal int RowHeight => Control.DefaultFont.Height + 5;

        internal List<DataRowView> Rows
        {
            get
            {
                if (_rows == null)
                {
                    var source = Edit.Properties.DataSource as DataView;
                    // Sort keys follow the order of Columns, because these columns have no
                    // SortIndex, and a Descending column still sorts ascending in Compare.
                    // DevExpress orders by SortIndex and sorts Descending columns from largest to
                    // smallest.
                    var sorted = Columns.Where(c => c.SortOrder != ColumnSortOrder.None).ToList();
                    var listed = source == null ? new DataRowView[0] : source.Cast<DataRowView>().Where(Edit.IsRowListed);
                    _rows = listed.OrderBy(r => r, Comparer<DataRowView>.Create((a, b) => Compare(sorted, a, b))).ToList();
                    _focusedRowHandle = _rows.Count > 0 ? 0 : -1;
                }
                return _rows;
            }
        }

        public int RowCount => Rows.Count;

        public int FocusedRowHandle
        {
            get { return Rows.Count > 0 ? _focusedRowHandle : -1; }
            set
            {
                _focusedRowHandle = Math.Max(0, Math.Min(Rows.Count - 1, value));
                Edit.Popup.ScrollTo(_focusedRowHandle);
            }
        }

        public DataRow GetDataRow(int rowHandle)
        {
            return rowHandle >= 0 && rowHandle < RowCount ? Rows[rowHandle].Row : null;
        }

        public BaseViewInfo GetViewInfo()
        {
            return new GridViewInfo(this);
        }

        internal void RefreshRows()
        {
            _rows = null;
            Edit.Popup.Invalidate();
        }

        /// <summary>
        /// The gap drawn under a row; a derived view may give one.
        /// </summary>
        protected internal virtual int GetRowGap(int rowHandle)
        {
            return 0;
        }

        internal string GetDisplayText(int rowHandle, GridColumn column)
        {
            var e = new CustomColumnDisplayTextEventArgs(column, Rows[rowHandle][column.FieldName]);
            CustomColumnDisplayText?.Invoke(this, e);
            return e.DisplayText;
        }

        internal void RaiseRowCellStyle(RowCellStyleEventArgs e)
        {
            RowCellStyle?.Invoke(this, e);
        }

        int Compare(List<GridColumn> columns, DataRowView row1, DataRowView row2)
        {
            foreach (var column in columns)
            {
                var e = new CustomColumnSortEventArgs(column, row1, row2);
                if (column.SortMode == ColumnSortMode.Custom)
                {
                    CustomColumnSort?.Invoke(this, e);
                }
                int result = e.Handled ? e.Result : Comparer.Default.Compare(e.Value1 as IComparable, e.Value2 as IComparable);
                if (result != 0)
                {
                    return result;
                }
            }
            return 0;
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    public class GridViewInfo : BaseViewInfo
    {
        readonly GridView _view;

        public GridViewInfo(GridView view)
        {
            _view = view;
        }

        public int CalcRowHeight(Graphics graphics, int rowHandle, int minHeight, int level)
        {
            return Math.Max(minHeight, _view.RowHeight);
        }
    }
}
