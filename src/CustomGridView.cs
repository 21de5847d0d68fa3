using DevExpress.XtraGrid.Views.Grid;
using System;

namespace SymbolLookup
{
    /// <summary>
    /// A grid view that asks, for each row it shows, for the height of the gap under that row.
    /// </summary>
    public class CustomGridView : GridView
    {
        public class RowSeparatorEventArgs : EventArgs
        {
            public RowSeparatorEventArgs(int rowHandle)
            {
                RowHandle = rowHandle;
            }

            public int RowHandle { get; }
            public int Height { get; set; }
            public bool Handled { get; set; }
        }

        public event EventHandler<RowSeparatorEventArgs> CustomRowSeparatorHeight;

        protected override int GetRowGap(int rowHandle)
        {
            var e = new RowSeparatorEventArgs(rowHandle);
            CustomRowSeparatorHeight?.Invoke(this, e);
            return e.Handled ? e.Height : 0;
        }
    }
}
