/*
 * Provides a symbol picker: a grid lookup editor over a Symbols table that a background worker
 * fills from a market data provider with equity, forex-future and forex results plus derived
 * future-root rows. Each row's MruIndex gives its place in a recently used list, with -1 meaning
 * none. A custom sort shows those rows first in index order, and the category row filter also
 * admits them. Pressing Enter or closing the popup fires NewSymbol after an ambiguity check; when
 * the typed symbol matches several visible rows, the check instead reopens the popup filtered to
 * that symbol. GetState and SetState carry the category flags and recently used list as
 * DataContract bytes, and state set before loading waits in _state until the load completes.
 */
#region Using
using AnalyzerInterface;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using TradeStation.MarketData.Common;
using TradeStation.MarketData.Interop;

#endregion Using

namespace SymbolLookup
{
    [SuppressMessage("Resharper","InconsistentNaming")]
    public partial class SymbolLookupControl : XtraUserControl
    {
        #region Private attributes

        /// <summary>
        /// Second control whose data set is refilled with the same symbols each time this control's
        /// load completes; set through BindData.
        /// </summary>
        SymbolLookupControl    _other;
        /// <summary>
        /// Created when a non-null provider is assigned; it calls OnReconnected and is disposed
        /// with the control.
        /// </summary>
        ConnectionWatcher      _connectionWatcher;
        /// <summary>
        /// Extra height in pixels for the separator under the last recently used row, used both
        /// when painting rows and when sizing the popup.
        /// </summary>
        const    int           MruRowSeparatorHeight = 8;
        /// <summary>
        /// Number of ordinary rows the popup's minimum height makes room for, on top of the
        /// recently used rows.
        /// </summary>
        const    int           MinRows = 12;
        private  string        lastFiredSymbol;
        private  string        file = "Symbols.xml";
        /// <summary>
        /// The user id and password are read only by the background load, and only when no provider
        /// is assigned, to create a temporary provider.
        /// </summary>
        private  string        uid = "";
        private  string        pwd = "";
        /// <summary>
        /// Provider supplied from outside; the background load uses it but disposes only the
        /// temporary one it creates itself.
        /// </summary>
        private  CALMarketDataProvider _mdp;
        /// <summary>
        /// Flags for the instrument categories the list shows; they are combined with OR and tested
        /// with AND throughout.
        /// </summary>
        [Flags]
        private enum CheckState
        {
            None = 0,
            Stock = 0x01,
            Index = 0x02,
            Future = 0x04,
        }

        /// <summary>
        /// Starts as equities and indexes; GetCheckState forces this value back whenever futures
        /// are not supported.
        /// </summary>
        private CheckState _checkState = CheckState.Stock | CheckState.Index;

        /// <summary>
        /// Raised by FireNewSymbol with the typed text and, when a row is selected, that row's
        /// description and type.
        /// </summary>
        public event NewSymbolDelegate NewSymbol;
        public class NewSymbolEventArgs : EventArgs
        {
            private string symbol;
            private string desc;
            private InstrumentType type;
            public string Symbol    => symbol;
            public string Description => desc;
            public InstrumentType Type => type;

            public NewSymbolEventArgs( string symb, string desc,InstrumentType type )
            {
                this.symbol = symb;
                this.desc   = desc;
                this.type   = type;
            }
        }

        public delegate void NewSymbolDelegate(object sender, NewSymbolEventArgs e);

        /// <summary>
        /// One symbol row as plain values, used both for loader results and for saved recently used
        /// entries; mruindex is -1 for rows outside the list.
        /// </summary>
        [Serializable]
        private struct Result
        {
            public string symbol;
            public string desc;
            public InstrumentType cat;
            public string exchange;
            public string root;
            public int mruindex;
        }

        /// <summary>
        /// Reads the editor's displayed text but writes its edit value.
        /// </summary>
        [Browsable(false)]
        public string Caption
        {
            get { return lookUpEdit1.Text; }
            set { lookUpEdit1.EditValue = value; }
        }

        [Browsable(false)]
        public string SymbolsFile
        {
            get { return file; }
            set { file = value; }
        }

        [Browsable(false)]
        public string UserId
        {
            get { return uid; }
            set { uid = value; }
        }

        [Browsable(false)]
        public string Password
        {
            get { return pwd; }
            set { pwd = value; }
        }

        [Browsable(false)]
        public CALMarketDataProvider MarketDataProvider
        {
            get { return _mdp; }
            set
            {
                // Each assignment of a non-null provider creates a new watcher bound to it.
                _mdp = value;
                if (_mdp != null)
                {
                    _connectionWatcher = new ConnectionWatcher(_mdp, OnReconnected);
                }
            }
        }

        /// <summary>
        /// Called by the connection watcher. It loads the symbols only if no load has succeeded
        /// yet and none is running.
        /// </summary>
        private void OnReconnected()
        {
            if (!SymbolsLoaded && !backgroundWorker1.IsBusy)
            {
                LoadSymbols();
			}
        }

        /// <summary>
        /// Setting this also shows or hides the editor's second button, the funnel that opens the
        /// category menu.
        /// </summary>
        [Browsable(false)]
        public bool ControlSupportsFutures
        {
            get
            {
                return _controlSupportsFutures;
            }
            set
            {
                _controlSupportsFutures = value;
                lookUpEdit1.Properties.Buttons[1].Visible = value;
            }
        }

        /// <summary>
        /// Columns are added first so that the sort and style handlers attached below have columns
        /// to act on.
        /// </summary>
        public SymbolLookupControl()
        {
            this.InitializeComponent();
            AddColumns();

            // DefaultView is sorted by symbol so that lookUpEdit1_ProcessNewValue can search it
            // with FindRows.
            dataSet1.Symbols.DefaultView.Sort = dataSet1.Symbols.SymbolColumn.ColumnName;
            // The editor gets its own DataView, so the row filter that SetViewFilter puts on it
            // leaves DefaultView unfiltered.
            lookUpEdit1.Properties.DataSource = new DataView(dataSet1.Symbols);
            lookUpEdit1.Properties.DisplayMember = dataSet1.Symbols.SymbolColumn.ColumnName;
            lookUpEdit1.SearchFields = new string[] { dataSet1.Symbols.SymbolColumn.ColumnName, dataSet1.Symbols.DescriptionColumn.ColumnName };
            // Applies the starting category filter before any text is typed.
            SetViewFilter();

            lookUpEdit1.Closed += lookUpEdit1_Closed;
            lookUpEdit1.EditValueChanging += lookUpEdit1_EditValueChanging;
            lookUpEdit1.CustomDisplayText += lookUpEdit1_CustomDisplayText;
            lookUpEdit1.KeyDown += lookUpEdit1_KeyDown;
            lookUpEdit1.ProcessNewValue += lookUpEdit1_ProcessNewValue;
            lookUpEdit1.Properties.View.CustomColumnSort += View_CustomColumnSort;
            lookUpEdit1.Properties.View.CustomColumnDisplayText += View_CustomColumnDisplayText;
            lookUpEdit1.Properties.View.RowCellStyle += View_RowCellStyle;

            lookUpEdit1.Properties.QueryPopUp += Properties_QueryPopUp;
            // The popup view is used as a CustomGridView, whose row separator event gives the
            // recently used block its taller gap.
            var customGrid = lookUpEdit1.Properties.View as CustomGridView;

            customGrid.CustomRowSeparatorHeight += SymbolLookupControl_RowSeparatorHeight;
            // Lets typed text that matches no row remain as the edit value;
            // lookUpEdit1_ProcessNewValue handles it.
            lookUpEdit1.Properties.AcceptEditorTextAsNewValue = DefaultBoolean.True;
            lookUpEdit1.GotFocus += LookUpEdit1_GotFocus;
        }

        private void LookUpEdit1_GotFocus(object sender, EventArgs e)
        {
            // Deferred with BeginInvoke so that the selection is made after the focus event has
            // been processed.
            lookUpEdit1.BeginInvoke(new Action(SelectAllText));
        }

        /// <summary>
        /// Selects with a fixed length of 100, which covers any text up to that length.
        /// </summary>
        void SelectAllText()
		{
            lookUpEdit1.SelectionStart = 0;
            lookUpEdit1.SelectionLength = 100;
        }

        /// <summary>
        /// Sets the popup's minimum height before it opens: one row height times recently used rows
        /// plus MinRows, plus the separator when there are recently used rows, plus 2. For example,
        /// with rows 20 pixels high and 3 recently used rows the height is (3+12)*20 + 8 + 2 = 310.
        /// </summary>
        private void Properties_QueryPopUp(object sender, CancelEventArgs e)
        {
            GridLookUpEdit edit = (GridLookUpEdit)sender;
            GridViewInfo gridViewInfo = (GridViewInfo)lookUpEdit1.Properties.View.GetViewInfo();
            // The height of row 0 is taken as the height of every row.
            int rowHeight = gridViewInfo.CalcRowHeight(gridViewInfo.GInfo.Graphics, 0, 0, 0);
            var rowsCount = GetMruViewRowsCount();
            int rowsHeight = (rowsCount+MinRows) * rowHeight;
            if (rowsCount>0)
            {
                rowsHeight += MruRowSeparatorHeight;
            }
            rowsHeight += 2;
            edit.Properties.PopupFormMinSize = new Size(0, rowsHeight);
		}

        /// <summary>
        /// Only the row at handle count-1, the last of the recently used rows that the sort places
        /// first, gets the taller separator.
        /// </summary>
        void SymbolLookupControl_RowSeparatorHeight(object sender, CustomGridView.RowSeparatorEventArgs e)
        {
            var mruViewRowsCount = GetMruViewRowsCount();
            if (e.RowHandle == mruViewRowsCount - 1)
            {
                e.Height = MruRowSeparatorHeight;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Persisted state: the category flags and the recently used entries in index order.
        /// </summary>
        [Serializable]
        private struct StateData
        {
            public CheckState ChkState;
            public List<Result> MruList;
        }

        /// <summary>
        /// Before symbols load, the table holds no recently used marks, so a list kept from
        /// SetState is returned unchanged; otherwise the list is read back from the table. Any
        /// failure returns a one-byte zero array, which SetState cannot read and so ignores.
        /// </summary>
        public byte[] GetState()
        {
            StateData data;
            try
            {
                data.ChkState = GetCheckState();
                if (!this.SymbolsLoaded && _state.MruList!=null)
                {
                    data.MruList = _state.MruList;
                }
                else
                {
                    data.MruList = GetMruList();
                }

                using (MemoryStream ms = new MemoryStream())
                {
                    var serializer = new DataContractSerializer(typeof(StateData));
                    serializer.WriteObject(ms, data);
                    ms.Seek(0, SeekOrigin.Begin);
                    return ms.ToArray();
                }
            }
            catch (Exception)
            {
                return new byte[1];
            }
        }

        /// <summary>
        /// Null is ignored. Unreadable bytes leave _state as it was, because ReadObject throws
        /// before the assignment. If symbols are not loaded yet, RunWorkerCompleted applies the
        /// state after the load.
        /// </summary>
        public void SetState(byte[] buf)
        {
            if (buf == null) return;

            try
            {
                using (MemoryStream ms = new MemoryStream(buf))
                {
                    var serializer = new DataContractSerializer(typeof(StateData));
                    _state = (StateData)serializer.ReadObject(ms);
                }
                if (SymbolsLoaded)
                {
                    ApplyState();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Last state read by SetState; ApplyState uses it once symbols are loaded, and GetState
        /// returns it before then.
        /// </summary>
        private StateData _state;

        /// <summary>
        /// Matches each saved entry by both symbol and type, because the same symbol can exist
        /// under several types. Saved entries with no matching row are dropped.
        /// The saved categories are checked again too.
        /// </summary>
        private void ApplyState()
        {
            // Without a saved list, the saved category flags are not restored either.
            if (_state.MruList == null)
            {
                return;
            }
            SetCheckState(_state.ChkState);
            // Every existing mark is cleared first, so afterwards only saved entries are marked.
            ClearMruList();
            foreach (var res in _state.MruList)
            {
                var rows = dataSet1.Symbols.Where(r => r.Symbol == res.symbol && (InstrumentType)r.Type == res.cat);
                if (rows.Count()>0)
                {
                    var first = rows.First();
                    // The saved index is copied as it is and not renumbered, so gaps left by
                    // dropped entries remain.
                    first.MruIndex = res.mruindex;
                }
            }
        }

        /// <summary>
        /// Length limit of the recently used list; MoveToMruList unmarks entries whose index
        /// reaches it, and zero keeps the list empty.
        /// </summary>
        private int _maxMruSymbols=5;
        public int MaxMruSymbols
        {
            get { return _maxMruSymbols; }
            set { _maxMruSymbols = value; }
        }

        /// <summary>
        /// Builds Result copies of the marked rows in index order, for saving.
        /// </summary>
        private List<Result> GetMruList()
        {
            var mruList = dataSet1.Symbols.Where(r => r.MruIndex != -1).OrderBy(r=>r.MruIndex);
            var simpleMruList = new List<Result>();
            foreach (var r in mruList)
            {
                simpleMruList.Add(new Result {symbol=r.Symbol,desc=r.Description,cat=(InstrumentType)r.Type,exchange=r.Exchange,root=r.Root,mruindex=r.MruIndex});
            }
            return simpleMruList;
        }

        private void ClearMruList()
        {
            var mruList = dataSet1.Symbols.Where(r => r.MruIndex != -1).OrderBy(r => r.MruIndex);
            foreach (var r in mruList)
            {
                r.MruIndex=-1;
            }
        }

        /// <summary>
        /// Counts the leading view rows that carry an index and stops at the first unmarked one.
        /// This equals the number of visible recently used rows because View_CustomColumnSort sorts
        /// them first.
        /// </summary>
        private int GetMruViewRowsCount()
        {
            var grid = lookUpEdit1.Properties.View;
            int count = 0;
            for (int i = 0; i < grid.RowCount; i++)
            {
                var r = (DataSet1.SymbolsRow)grid.GetDataRow(i);
                if (r.MruIndex== -1)
                {
                    break;
                }
                count++;
            }
            return count;
        }

        /// <summary>
        /// Deferred query over the rows the view currently shows, ordered by index. Each
        /// enumeration reruns it against current values, which is why MoveToMruList queries again
        /// after changing indexes.
        /// </summary>
        private IEnumerable<DataSet1.SymbolsRow> GetMruDataRows()
        {
            var dataSource = lookUpEdit1.Properties.DataSource as DataView;

            var mruDataRows = from DataRowView rowView in dataSource
                where ((DataSet1.SymbolsRow) rowView.Row).MruIndex != -1
                orderby ((DataSet1.SymbolsRow) rowView.Row).MruIndex
                select rowView.Row as DataSet1.SymbolsRow;
            return mruDataRows;
        }

        /// <summary>
        /// Trim list to max n.
        /// </summary>
        public void TrimMruList( int n )
        {
            // Unmarks each visible row whose index is n or more and leaves lower indexes
            // unchanged; with n of 3, indexes 0, 1 and 2 stay.
            try
            {
                var mruDataRows = GetMruDataRows();
                foreach (var row in mruDataRows)
                {
                    if (row.MruIndex >= n)
                    {
                        row.MruIndex = -1;
                    }
                }
            }
            catch (Exception e)
            {
                LogHelper.For(this).Error("Exception:", e);
            }
        }

        /// <summary>
        /// Makes the row index 0. The first loop walks marked rows in index order up to the chosen
        /// row, shifting each down one and unmarking any that reach MaxMruSymbols; the second pass
        /// renumbers from 0 to close the chosen row's old slot. With a limit of 5 and A0 B1 C2,
        /// choosing C gives A1 B2 C0, which renumbers to C0 A1 B2. Choosing an unmarked row when A0
        /// to E4 are marked pushes E to 5, which unmarks it.
        /// </summary>
        private void MoveToMruList(DataSet1.SymbolsRow row)
        {
            try
            {
                var mruDataRows = GetMruDataRows();
                foreach (var r in mruDataRows)
                {
                    if (r == row)
                    {
                        break;
                    }
                    r.MruIndex++;
                    if (r.MruIndex >= MaxMruSymbols)
                    {
                        r.MruIndex = -1;
                    }
                }
                // When MaxMruSymbols is zero or below, the chosen row is not marked.
                if (MaxMruSymbols>0)
                {
                    row.MruIndex = 0;
                }
                else
                {
                    row.MruIndex = -1;
                }
                   
                
                // Queried again because the indexes have changed, so the chosen row now comes
                // first.
                mruDataRows = GetMruDataRows();
                int i = 0;
                foreach (var r in mruDataRows)
                {
                    if (r.MruIndex >= MaxMruSymbols)
                    {
                        r.MruIndex = -1;
                        continue;
                    }
                    r.MruIndex = i++;
                }
            }
            catch (Exception e)
            {
                LogHelper.For(this).Error("Exception:", e);
                // The message is also shown as an error icon beside the editor.
                SetError(e.Message);
            }
        }

        /// <summary>
        /// Only string edit values are changed, and they are shown as they are; other values keep
        /// the editor's own text.
        /// </summary>
        private void lookUpEdit1_CustomDisplayText(object sender, CustomDisplayTextEventArgs e)
        {
            if (e.Value != null)
                if (e.Value is string)
                {
                    e.DisplayText = e.Value.ToString();
                }
        }


        /// <summary>
        /// Forex future roots get a grey-tinted background, and recently used rows are shown in
        /// bold, in one font made at the first such paint.
        /// </summary>
        private void View_RowCellStyle(object sender, RowCellStyleEventArgs e)
        {
            var grid = sender as GridView;
            if (grid == null)
                return;
            var r = grid.GetDataRow(e.RowHandle) as DataSet1.SymbolsRow;
            if (r == null)
                return;

            // Rows without a type keep the default style, including the normal font when they are
            // recently used.
            if (r.IsTypeNull())
                return;

            var type = (InstrumentType) r.Type;

            if (type == InstrumentType.ForexFutureRoot)
            {
                e.Appearance.BackColor = ColorHelper.Lerp(e.Appearance.BackColor, Color.LightGray, 0.4f);
            }

            if (r.MruIndex != -1)
            {
                if (_mruFont == null)
                {
                    _mruFont = new Font(e.Appearance.Font , FontStyle.Bold);
                }
                e.Appearance.Font = _mruFont;
            }
        }

        /// <summary>
        /// Case-insensitive exact match against the rows the view currently shows, so the active
        /// filter limits which duplicates are counted.
        /// </summary>
        private IEnumerable<DataRow> FindSymbolDataViewRows(string symbol)
        {
            DataView dataSource = lookUpEdit1.Properties.DataSource as DataView;
            var ret = from DataRowView rowView in dataSource
                      where string.Compare(((DataSet1.SymbolsRow)rowView.Row).Symbol, symbol, true) == 0
                      select rowView.Row;
            return ret;
        }

        /// <summary>
        /// Set when CheckForAmbiguity has opened the filtered popup. While it is set, SetViewFilter
        /// limits the list to the typed symbol and the next check passes once. Every KeyDown clears
        /// it.
        /// </summary>
        bool _bAmbiguosPopped;

        /// <summary>
        /// Returns false when more than one visible row has the typed symbol, after showing the
        /// popup filtered to it with the first row focused. Returns true for empty text, for zero
        /// or one match, or when the previous check already opened the popup, in which case the
        /// flag is cleared. For example, two visible rows both with symbol X under different types
        /// give false.
        /// </summary>
        bool CheckForAmbiguity()
        {
            if (_bAmbiguosPopped)
            {
                _bAmbiguosPopped = false;
                return true;
            }
            string symbol = lookUpEdit1.Text;
            if (string.IsNullOrEmpty(symbol))
                return true;

            if (FindSymbolDataViewRows(symbol).Count() > 1)
            {
                _bAmbiguosPopped = true;
                // SetViewFilter must run after the flag is set, so that it adds the symbol
                // condition.
                SetViewFilter();
                lookUpEdit1.ShowPopup();
                lookUpEdit1.Properties.View.FocusedRowHandle = 0;
                return false;
            }
            return true;
        }

        /// <summary>
        /// With a selected row, the event carries that row's description and type, and the row
        /// moves to the top of the recently used list. Typed text with no row gets an empty
        /// description and a type from the flags: QuantityUnit if equities or indexes are on, else
        /// FutureUnit if futures are on, else InstrTypeInvalid. Whitespace-only text fires nothing,
        /// and the list is updated only when there are handlers.
        /// </summary>
        private void FireNewSymbol()
		{
            if (!string.IsNullOrWhiteSpace(lookUpEdit1.Text))
            {
                if (NewSymbol != null)
                {
                    string desc = "";
                    InstrumentType type=InstrumentType.InstrTypeInvalid;

                    var selected = lookUpEdit1.GetSelectedDataRow() as DataRowView;
                    if (selected != null)
                    {
                        var dataRow = selected.Row as DataSet1.SymbolsRow;
                        desc   = dataRow.Description;
                        type   = (InstrumentType)dataRow.Type;

                        MoveToMruList(dataRow);
                    }
                    else
                    {
                        CheckState chk = GetCheckState();
                        if ((chk & CheckState.Stock)!=0 || (chk & CheckState.Index) != 0)
                        {
                            type = InstrumentType.QuantityUnit;
                        } else if ((chk & CheckState.Future) != 0)
                        {
                            type = InstrumentType.FutureUnit;
                        }

                    }
                    NewSymbol(this,new NewSymbolEventArgs(lookUpEdit1.Text,desc,type));
                }
                // Recorded even when there are no handlers.
                lastFiredSymbol = lookUpEdit1.Text;
            }
        }

        /// <summary>
        /// Every key clears the ambiguity flag and restores the category filter, so each Return is
        /// checked from scratch. Only Return goes on to check and fire, and a Return that the check
        /// blocks is marked handled.
        /// </summary>
        void lookUpEdit1_KeyDown(object sender, KeyEventArgs e)
        {
            _bAmbiguosPopped = false;
            SetViewFilter();
            if (e.KeyData == Keys.Return)
            {
                if (CheckForAmbiguity() == false)
                {
                    e.Handled = true;
                    return;
                }
                FireNewSymbol();
            }
        }

        /// <summary>
        /// Only a normal close fires. When Return closed the popup, the ambiguity check runs first
        /// and may reopen it; a close by another key or a click fires at once.
        /// </summary>
        void lookUpEdit1_Closed(object sender, ClosedEventArgs e)
        {
            if (e.CloseMode == PopupCloseMode.Normal)
            {
                if (lookUpEdit1.KeyPressed == Keys.Return)
                {
                    if (CheckForAmbiguity() == false)
                    {
                        return;
                    }
                }
               
                FireNewSymbol();
            }  
        }

        private void lookUpEdit1_QueryCloseUp(object sender, CancelEventArgs e)
        {

        }

        /// <summary>
        /// The filter is rebuilt on each change, so while the ambiguity flag is set the symbol
        /// condition uses the current text.
        /// </summary>
        private void lookUpEdit1_EditValueChanging(object sender, ChangingEventArgs e)
        {
            SetViewFilter();
        }







        #region XtraGridView

        /// <summary>
        /// Only the Type column is changed: QuantityUnit shows the Stock resource text, other types
        /// show GetDescription text, and null or DBNull cells keep their default text.
        /// </summary>
        private void View_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
        {
            if (e.Value == null || e.Value == DBNull.Value)
            {
                return;
            }
            if (e.Column.FieldName == dataSet1.Symbols.TypeColumn.ColumnName)
            {
                if ((InstrumentType)e.Value == InstrumentType.QuantityUnit)
                {
                    e.DisplayText = Properties.Resources.Stock;
                }
                else
                {
                    e.DisplayText = ((InstrumentType)e.Value).GetDescription();
                }
            }
        }

        /// <summary>
        /// Adds four read-only, unfocusable columns, with user sorting, grouping and filtering
        /// turned off. Symbol and Description are sorted ascending in custom mode, so their
        /// comparisons go through View_CustomColumnSort, which handles only Symbol; Exchange and
        /// Type are not sorted.
        /// </summary>
        private void AddColumns()
        {
            var grid = lookUpEdit1.Properties.View;
            var symcol = grid.Columns.AddField(dataSet1.Symbols.SymbolColumn.ColumnName);
            symcol.Caption = Properties.Resources.Symbol;
            symcol.OptionsColumn.AllowEdit = false;
            symcol.OptionsColumn.AllowFocus = false;
            symcol.OptionsColumn.ReadOnly = true;
            symcol.OptionsColumn.AllowSort = DefaultBoolean.False;
            symcol.OptionsColumn.AllowGroup = DefaultBoolean.False;
            symcol.OptionsFilter.AllowAutoFilter = false;
            symcol.OptionsFilter.AllowFilter = false;
            symcol.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Near;
            symcol.Visible = true;
            symcol.SortMode = ColumnSortMode.Custom;
            symcol.SortOrder = ColumnSortOrder.Ascending;

            var desccol = grid.Columns.AddField(dataSet1.Symbols.DescriptionColumn.ColumnName);
            desccol.Caption = Properties.Resources.Description;
            desccol.OptionsColumn.AllowEdit = false;
            desccol.OptionsColumn.AllowFocus = false;
            desccol.OptionsColumn.ReadOnly = true;
            desccol.OptionsColumn.AllowSort = DefaultBoolean.False;
            desccol.OptionsColumn.AllowGroup = DefaultBoolean.False;
            desccol.OptionsFilter.AllowAutoFilter = false;
            desccol.OptionsFilter.AllowFilter = false;
            desccol.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Near;
            desccol.Visible = true;
            desccol.SortMode = ColumnSortMode.Custom;
            desccol.SortOrder = ColumnSortOrder.Ascending;


            var exchangecol = grid.Columns.AddField(dataSet1.Symbols.ExchangeColumn.ColumnName);
            exchangecol.Caption = Properties.Resources.Exchange;
            exchangecol.OptionsColumn.AllowEdit = false;
            exchangecol.OptionsColumn.AllowFocus = false;
            exchangecol.OptionsColumn.ReadOnly = true;
            exchangecol.OptionsColumn.AllowSort = DefaultBoolean.False;
            exchangecol.OptionsColumn.AllowGroup = DefaultBoolean.False;
            exchangecol.OptionsFilter.AllowAutoFilter = false;
            exchangecol.OptionsFilter.AllowFilter = false;
            exchangecol.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Near;
            exchangecol.Visible = true;

            var typecol = grid.Columns.AddField(dataSet1.Symbols.TypeColumn.ColumnName);
            typecol.Caption = Properties.Resources.Type;
            typecol.OptionsColumn.AllowEdit = false;
            typecol.OptionsColumn.AllowFocus = false;
            typecol.OptionsColumn.ReadOnly = true;
            typecol.OptionsColumn.AllowSort = DefaultBoolean.False;
            typecol.OptionsColumn.AllowGroup = DefaultBoolean.False;
            typecol.OptionsFilter.AllowAutoFilter = false;
            typecol.OptionsFilter.AllowFilter = false;
            typecol.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Near;
            typecol.Visible = true;
        }

        /// <summary>
        /// Orders Symbol values in steps, each ending the comparison once it applies: recently used
        /// rows first, by index; then, for two future-type rows, roots instead of symbols; a first
        /// value equal to the search text before others; equal values by type; values that both
        /// start with the search text alphabetically, ignoring case; a value with that prefix
        /// before one without; otherwise equal.
        /// </summary>
        void View_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            if (e.Column.FieldName == dataSet1.Symbols.SymbolColumn.ColumnName)
            {
                var s1 = e.Value1 as string;
                var s2 = e.Value2 as string;

                // Empty values and identical symbols are left unhandled, so the grid's default
                // comparison decides them.
                if (string.IsNullOrEmpty(s1) || string.IsNullOrEmpty(s2))
                {
                    return;
                }
                if (s1 == s2)
                {
                    return;
                }

                var row1 = ((DataRowView)e.RowObject1).Row as DataSet1.SymbolsRow;
                var row2 = ((DataRowView)e.RowObject2).Row as DataSet1.SymbolsRow;

                if (row1 == null || row2 == null)
                {
                    return;
                }

                // handle MRU
                var mru1 = row1.MruIndex;
                var mru2 = row2.MruIndex;
                // Two marked rows order by ascending index, and a marked row always comes before
                // an unmarked one.
                if (mru1 != mru2)
                {
                    if (mru1 != -1 && mru2 != -1)
                    {
                        e.Result = mru1 > mru2 ? 1 : -1;
                        e.Handled = true;
                        return;    
                    } else if (mru1 != -1 && mru2 == -1)
                    {
                        e.Result = -1;
                        e.Handled = true;
                        return;
                    } else if (mru1 == -1 && mru2 != -1)
                    {
                        e.Result = +1;
                        e.Handled = true;
                        return;
                    }
                }
              
                // When both rows are futures or forex-future roots, their roots are compared. A
                // root row and its contracts then compare equal on text and fall through to the
                // type order.
                var type1 = (InstrumentType)row1.Type;
                var type2 = (InstrumentType)row2.Type;
                if (type1 == InstrumentType.ForexFutureRoot || type1 == InstrumentType.FutureUnit)
                {
                    if (type2 == InstrumentType.ForexFutureRoot || type2 == InstrumentType.FutureUnit)
                    {
                        s1 = row1.Root;
                        s2 = row2.Root;
                    }
                }

                // A null AutoSearchText becomes empty. Every value starts with it, so the prefix
                // step then orders values alphabetically.
                var text = lookUpEdit1.AutoSearchText != null ? lookUpEdit1.AutoSearchText.ToString() : "";
                if (string.Compare(s1, text, true) == 0)
                {
                    if (string.Compare(s1, s2, true) == 0)
                    {
                        // type2 - type1 puts the higher type value first among rows with the same
                        // text.
                        e.Result = type2-type1;
                        e.Handled = true;
                        return;
                    }
                    e.Result = -1;
                    e.Handled = true;
                    return;
                }

                if (string.Compare(s1, s2, true) == 0)
                {
                    e.Result = type2 - type1;
                    e.Handled = true;
                    return;
                }

                // Prefix tests ignore case. If s2 equals the search text and s1 only starts with
                // it, the alphabetical compare puts the shorter s2 first.
                bool s1st = s1.StartsWith(text, StringComparison.OrdinalIgnoreCase);
                bool s2st = s2.StartsWith(text, StringComparison.OrdinalIgnoreCase);

                if (s1st && s2st)
                {
                    e.Result = string.Compare(s1, s2, true);
                    e.Handled = true;
                    return;
                }

                if (s1st && !s2st)
                {
                    e.Result = -1;
                    e.Handled = true;
                    return;
                }

                if (!s1st && s2st)
                {
                    e.Result = 1;
                    e.Handled = true;
                    return;
                }

                // Rows that do not start with the search text compare equal, so their relative
                // order is not set here.
                e.Result = 0;
                e.Handled = true;

            }
        }

        #endregion       

        /// <summary>
        /// For typed text, FindRows on the symbol-sorted DefaultView looks for a row with that
        /// symbol; a match replaces the text with the first row's stored symbol.
        /// </summary>
        void lookUpEdit1_ProcessNewValue(object sender, ProcessNewValueEventArgs e)
        {
            string symbol = e.DisplayValue as string;
            if (string.IsNullOrEmpty(symbol))
                return;
            try
            {
                DataRowView[] rowViews = dataSet1.Symbols.DefaultView.FindRows(symbol);
                if (rowViews.Length > 0)
                {
                    e.DisplayValue = ((DataSet1.SymbolsRow)rowViews[0].Row).Symbol;
                }
                // Marked handled even without a match, so the typed text is kept as the new value.
                e.Handled = true;
            }
            catch (Exception ex)
            {
                LogHelper.For(this).Error("Exception:", ex);
            }
        }


        public bool NullValuePromptShowForEmptyValue
        {
            get { return lookUpEdit1.Properties.NullValuePromptShowForEmptyValue; }
            set { lookUpEdit1.Properties.NullValuePromptShowForEmptyValue = value; }
        }
        public string NullValuePrompt
        {
            get { return lookUpEdit1.Properties.NullValuePrompt; }
            set { lookUpEdit1.Properties.NullValuePrompt = value; }
        }

        private IContainer components;
        private CustomGridLookUpEdit lookUpEdit1;
        private DataSet1 dataSet1;
        private BackgroundWorker backgroundWorker1;
        private DXErrorProvider dxErrorProvider1;
        private bool _controlSupportsFutures;
        private Font _mruFont;

        /// <summary>
        /// Set to true only after a load that returned at least one symbol, and never reset.
        /// </summary>
        [Browsable(false)]
        public bool SymbolsLoaded { get; private set; }

        /// <summary>
        /// RunWorkerAsync throws if a load is still running, which is why OnReconnected checks
        /// IsBusy first.
        /// </summary>
        public void LoadSymbols()
        {
            backgroundWorker1.RunWorkerAsync();
        }

        /// <summary>
        /// The other control's table is then refilled on each later load of this one.
        /// </summary>
        public void BindData(SymbolLookupControl other)
        {
            _other = other;
        }

        private void SymbolLookupControl_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Replaces every row in the table, which also drops recently used marks;
        /// RunWorkerCompleted restores them afterwards with ApplyState. BeginLoadData and
        /// EndLoadData suspend notifications, index upkeep and constraints during the bulk load.
        /// </summary>
        private void LoadNewSet(DataSet1 dataSet, IEnumerable<Result> symbols )
        {
            try
            {
                dataSet.Symbols.Clear();
                dataSet.Symbols.BeginLoadData();
                foreach (var sym in symbols)
                {
                    loadSymbol(dataSet.Symbols, sym );
                }
                dataSet.Symbols.EndLoadData();
            }
            catch (Exception ex)
            {
                LogHelper.For(this).Error("Exception:", ex);
                SetError(ex.Message);
            }
        }

        /// <summary>
        /// Null or empty text clears all errors; any other text shows as an error icon at the
        /// editor's middle right.
        /// </summary>
        public void SetError(string err)
        {
            if ( string.IsNullOrEmpty(err) )
            {
                dxErrorProvider1.ClearErrors();
            }
            else
            {
                dxErrorProvider1.SetIconAlignment(lookUpEdit1, ErrorIconAlignment.MiddleRight);
                dxErrorProvider1.SetError(lookUpEdit1, err);
            }
        }

        /// <summary>
        /// Fills the five known columns by ordinal and leaves the others null, which LoadDataRow
        /// replaces with column defaults. Passing false leaves the row's changes unaccepted, and a
        /// table with a primary key would have a matching row updated in place.
        /// </summary>
        private DataSet1.SymbolsRow loadSymbol(DataSet1.SymbolsDataTable dt, Result s)
        {
            object[] args = new object[dt.Columns.Count];

            args[dt.SymbolColumn.Ordinal] = s.symbol;
            args[dt.DescriptionColumn.Ordinal] = s.desc;
            args[dt.ExchangeColumn.Ordinal] = s.exchange;
            args[dt.TypeColumn.Ordinal] = (int)s.cat;
            args[dt.RootColumn.Ordinal] = s.root;
            return (DataSet1.SymbolsRow)dt.LoadDataRow(args, false);
        }

        /// <summary>
        /// Cancels the symbol load and stops the connection watcher before the components and the
        /// bold font are released.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            backgroundWorker1.CancelAsync();
            if ( _connectionWatcher != null)
			{
                _connectionWatcher.Dispose();
			}
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing && (_mruFont != null))
            {
                _mruFont.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Runs on a worker thread. Uses the assigned provider, or creates one from UserId and
        /// Password that the finally block disposes. The list becomes the result before any query;
        /// a failure replaces it with a message string, which RunWorkerCompleted tells apart by
        /// type.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            CALMarketDataProvider mdp = null;

            if ( MarketDataProvider != null )
            {
                mdp = MarketDataProvider;
            }
            else
            {
                mdp = new CALMarketDataProvider( UserId, Password);
            }

            try
            {
                List<Result> lst = new List<Result>();
                e.Result = lst;
                LogHelper.For(this).InfoFormat("Loading Symbols Started");
                doQueryAll(lst, mdp);
                LogHelper.For(this).InfoFormat("Loading Symbols Completed. Count: {0}", lst.Count);
            }
            catch (Exception ex)
            {
                e.Result = Properties.Resources.Cantloadnewsymbols + " "+ex.Message;
            }
            finally
            {
                if ( MarketDataProvider == null )
                    mdp.Dispose();
            }
        }

        /// <summary>
        /// Runs on the UI thread. A cancelled or null result does nothing, and a string is shown as
        /// an error. An empty list changes nothing and leaves SymbolsLoaded false, so a later
        /// reconnect tries again. A non-empty list fills this table and the bound control's table,
        /// then queues ApplyState and the clearing of errors.
        /// </summary>
        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled || e.Result == null)
                return;

            if (e.Result is string)
            {
                SetError((string) e.Result);
            }
            else if (e.Result is List<Result>)
            {
                var lst = e.Result as List<Result>;
                if (lst.Count>0)
                {
                    LoadNewSet(dataSet1, lst );
                    if (_other != null)
                    {
                        LoadNewSet(_other.dataSet1, lst);
                    }
                    SymbolsLoaded = true;
                    this.BeginInvoke(new Action(ApplyState));
                    this.BeginInvoke(new Action<string>(SetError),"");
                }
            }
        }

        /// <summary>
        /// Order matters: addFutureRoots reads the results collected so far, so roots come only
        /// from FutureUnit rows returned by the first query.
        /// </summary>
        private void doQueryAll(List<Result> lst, CALMarketDataProvider mdp)
        {
            doQuerySubset(lst, mdp, SymbolCategory.Equity, new char[] { }, LookupFilter.US);
            addFutureRoots(lst);
            doQuerySubset(lst, mdp, SymbolCategory.ForexFuture, new char[] { });
            doQuerySubset(lst, mdp, SymbolCategory.Forex, new char[] { } );
        }

        /// <summary>
        /// Adds one result for each symbol of the category that the provider returns, with its
        /// category mapped to an instrument type and no place in the recently used list.
        /// </summary>
        private void doQuerySubset(List<Result> lst, CALMarketDataProvider mdp, SymbolCategory category, char[] letters, LookupFilter filter = LookupFilter.None)
        {
            foreach (var s in mdp.LookupSymbols(category, letters, filter))
            {
                lst.Add(new Result {symbol=s.Symbol,desc=s.Description,cat=FromCALCategory(s.Category),exchange=s.Exchange,root=s.Root,mruindex=-1});
            }
        }

        /// <summary>
        /// Adds one ForexFutureRoot row per distinct root among FutureUnit results, taking the
        /// exchange and description from the first contract of each root. The description is split
        /// on month abbreviations, and the first piece is used only when exactly two pieces remain;
        /// text of the form "A Mar B" gives "A " with its trailing space.
        /// </summary>
        private static void addFutureRoots(List<Result> lst)
        {
            var futures = lst.Where(r=>r.cat == InstrumentType.FutureUnit);
            var roots = from x in futures group x by x.root into g select g.First();
            // ToArray fixes the roots before lst grows, because the query reads lst lazily and the
            // list cannot change during that enumeration.
            foreach (var root in roots.ToArray())
            {
                var desc = root.desc;
                var words = desc.Split(new string[]
                {
                    "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec"
                }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 2)
                {
                    if (words[0].Length>0)
                    { 
                        desc = words[0];
                    }
                }

                lst.Add(new Result
                {
                    symbol = root.root,
                    desc = desc,
                    cat = InstrumentType.ForexFutureRoot,
                    exchange = root.exchange,
                    root = root.root,
                    mruindex = -1,
                });
            }
        }

        /// <summary>
        /// Rebuilds the filter only when the flags actually change.
        /// </summary>
        void SetCheckState(CheckState cs)
        {
            if (cs != _checkState)
            {
                _checkState = cs;
                SetViewFilter();
            }
        }

        /// <summary>
        /// Has a side effect: when futures are unsupported, it overwrites _checkState with Stock |
        /// Index, so any restored Future flag is discarded on the next read.
        /// </summary>
        CheckState GetCheckState()
        {
            if (ControlSupportsFutures == false)
            {
                _checkState = CheckState.Stock | CheckState.Index;
            }     
            return _checkState;
        }

        /// <summary>
        /// Builds a DataView row filter that ORs one clause per checked category, compares Type to
        /// the enum's integer value as text, and always ORs in rows whose MruIndex is not -1. For
        /// Stock | Index the form is [Type] = 'q' OR [Type] = 'g' OR [MruIndex] &lt;&gt; '-1',
        /// where q and g are the values of QuantityUnit and GlobalIndexUnit.
        /// </summary>
        string GetCategoryFilterString()
        {
            var filter = "";
            CheckState cs = GetCheckState();
            if ((cs & CheckState.Stock) != 0)
            {
                filter =
                    String.Format(
                        "[{0}] = '{1}'",
                        dataSet1.Symbols.TypeColumn.ColumnName,
                        (int)InstrumentType.QuantityUnit);
            }

            if ((cs & CheckState.Index) != 0)
            {
                if ( !string.IsNullOrEmpty(filter))
                {
                    filter += " OR ";
                }
                filter +=
                    string.Format(
                        "[{0}] = '{1}'",
                        dataSet1.Symbols.TypeColumn.ColumnName,
                        (int)InstrumentType.GlobalIndexUnit);
            }

            if ((cs & CheckState.Future) != 0)
            {
                if (!string.IsNullOrEmpty(filter))
                {
                    filter += " OR ";
                }
                filter +=
                    string.Format(
                        "[{0}] IN ('{1}','{2}')",
                        dataSet1.Symbols.TypeColumn.ColumnName,
                        (int)InstrumentType.FutureUnit,
                        (int)InstrumentType.ForexFutureRoot);
            }

            // With no category checked, the filter is only the recently used clause.
            if (!string.IsNullOrEmpty(filter))
            {
                filter += " OR ";
            }
            
            filter += string.Format("[{0}] <> '-1'", dataSet1.Symbols.MruIndexColumn.ColumnName);

            return filter;
        }

        /// <summary>
        /// While the ambiguity flag is set and text is present, the category filter is wrapped in
        /// parentheses and ANDed with an exact symbol match. Quotes are doubled for the filter
        /// syntax, so O'X becomes [Symbol] = 'O''X'.
        /// </summary>
        void SetViewFilter()
        {
            var dataSource = lookUpEdit1.Properties.DataSource as DataView;

            string filter = GetCategoryFilterString();

            if (_bAmbiguosPopped)
            {
                string symbol = lookUpEdit1.Text;
                if (!string.IsNullOrEmpty(symbol))
                {
                    if (!string.IsNullOrEmpty(filter))
                    {
                        filter = filter.Insert(0, "(");
                        filter = filter + ")";
                        filter += " AND ";

                    }
                    filter += string.Format("[{0}] = '{1}'", dataSet1.Symbols.SymbolColumn.ColumnName, symbol.Replace("'", "''"));
                }
            }
            dataSource.RowFilter = filter;
        }

        /// <summary>
        /// Maps each provider category to one instrument type; categories not listed become
        /// InstrTypeInvalid.
        /// </summary>
        public static InstrumentType FromCALCategory(SymbolCategory c)
        {
            switch (c)
            {
                case SymbolCategory.Forex: return InstrumentType.Currency;
                case SymbolCategory.ForexFuture: return InstrumentType.ForexFutureUnit;
                case SymbolCategory.Stock: return InstrumentType.QuantityUnit;
                case SymbolCategory.Equity: return InstrumentType.EquityUnit;
                case SymbolCategory.Future: return InstrumentType.FutureUnit;
                case SymbolCategory.Index: return InstrumentType.GlobalIndexUnit;
                case SymbolCategory.Option: return InstrumentType.OptionSpecific;
                default: return InstrumentType.InstrTypeInvalid;
            }
        }

        /// <summary>
        /// Only the second button, the funnel, opens the menu, placed at the button's lower left
        /// corner.
        /// </summary>
        private void lookUpEdit1_ButtonPressed(object sender, ButtonPressedEventArgs e)
        {
            if (e.Button.Index == 1)
            {
                var inf = ((ButtonEditViewInfo)lookUpEdit1.GetViewInfo()).ButtonInfoByButton(e.Button);
                var pt = new Point(inf.Bounds.Left + 1, inf.Bounds.Bottom - 1);
                DisplaySettingsMenu(pt);
            }
        }

        public IDXMenuManager MenuManager { get; set; }

        /// <summary>
        /// Shows two check items built from the current flags and tagged 0 and 1 for
        /// OnSettingsChanged. Both appear checked only when the flags hold futures together with
        /// stocks or indexes, which choosing a menu item never produces.
        /// </summary>
        private void DisplaySettingsMenu(Point pt)
        {
            var symbolLookupMenu = new DXPopupMenu();

            var cs = GetCheckState();

            bool bChecked = (cs & CheckState.Stock) != 0 || (cs & CheckState.Index) != 0;
            var equityLink = new DXMenuCheckItem("Equities and Indexes", bChecked, null, OnSettingsChanged);
            equityLink.Tag = 0;
            symbolLookupMenu.Items.Add(equityLink);
            bChecked = (cs & CheckState.Future) != 0;
            var futureLink = new DXMenuCheckItem("Futures", bChecked, null, OnSettingsChanged);
            futureLink.Tag = 1;
            symbolLookupMenu.Items.Add(futureLink);

            symbolLookupMenu.Show(MenuManager, lookUpEdit1, pt);
        }

        /// <summary>
        /// Tag 0 selects Stock and Index, and tag 1 selects Future. The typed text is cleared only
        /// when the category actually changes.
        /// </summary>
        void OnSettingsChanged(object sender, EventArgs e)
        {
            var mi = sender as DXMenuItem;
            // Any other tag falls back to Stock alone.
            var cs = CheckState.Stock;
            if ((int)mi.Tag == 0)
            {
                cs = CheckState.Stock | CheckState.Index;
            } else if ((int)mi.Tag == 1)
            {
                cs = CheckState.Future;
            }

            bool changed = cs != _checkState;
            SetCheckState(cs);
            if (changed)
            {
                lookUpEdit1.Text = "";
            }
        }

        /// <summary>
        /// Creates the data set, the cancellable worker wired to DoWork and RunWorkerCompleted, the
        /// error provider and the editor. The editor's combo button is at index 0 and the funnel
        /// glyph at index 1, and ControlSupportsFutures and lookUpEdit1_ButtonPressed refer to the
        /// funnel by that index. BeginInit and EndInit bracket the property setup.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            SerializableAppearanceObject serializableAppearanceObject1 = new SerializableAppearanceObject();
            SuperToolTip superToolTip1 = new SuperToolTip();
            this.dataSet1 = new DataSet1();
            this.backgroundWorker1 = new BackgroundWorker();
            this.dxErrorProvider1 = new DXErrorProvider(this.components);
            this.lookUpEdit1 = new CustomGridLookUpEdit();
            ((ISupportInitialize)(this.dataSet1)).BeginInit();
            ((ISupportInitialize)(this.dxErrorProvider1)).BeginInit();
            ((ISupportInitialize)(this.lookUpEdit1.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // dataSet1
            // 
            this.dataSet1.DataSetName = "DataSet1";
            this.dataSet1.SchemaSerializationMode = SchemaSerializationMode.IncludeSchema;
            // 
            // backgroundWorker1
            // 
            this.backgroundWorker1.WorkerSupportsCancellation = true;
            this.backgroundWorker1.DoWork += new DoWorkEventHandler(this.backgroundWorker1_DoWork);
            this.backgroundWorker1.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
            // 
            // dxErrorProvider1
            // 
            this.dxErrorProvider1.ContainerControl = this;
            // 
            // lookUpEdit1
            // 
            this.lookUpEdit1.CausesValidation = false;
            this.lookUpEdit1.Dock = DockStyle.Fill;
            this.lookUpEdit1.Location = new Point(0, 0);
            this.lookUpEdit1.Name = "lookUpEdit1";
            this.lookUpEdit1.Properties.AllowGlyphSkinning = DefaultBoolean.True;
            this.lookUpEdit1.Properties.AutoComplete = false;
            this.lookUpEdit1.Properties.BestFitMode = BestFitMode.BestFitResizePopup;
            this.lookUpEdit1.Properties.Buttons.AddRange(new EditorButton[] {
                new EditorButton(ButtonPredefines.Combo),
                new EditorButton(ButtonPredefines.Glyph, "", -1, true, true, true, ImageLocation.MiddleCenter, ((Image)(Properties.Resources.Funnel)), new KeyShortcut(Keys.None), serializableAppearanceObject1, "Toggle between Equities and Futures", null, superToolTip1, true)});
            this.lookUpEdit1.Properties.ImmediatePopup = true;
            this.lookUpEdit1.Properties.ShowFooter = false;
            this.lookUpEdit1.Properties.TextEditStyle = TextEditStyles.Standard;
            this.lookUpEdit1.SearchFields = new string[0];
            this.lookUpEdit1.Size = new Size(229, 20);
            this.lookUpEdit1.TabIndex = 0;
            this.lookUpEdit1.QueryCloseUp += new CancelEventHandler(this.lookUpEdit1_QueryCloseUp);
            this.lookUpEdit1.ButtonPressed += new ButtonPressedEventHandler(this.lookUpEdit1_ButtonPressed);
            // 
            // SymbolLookupControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.lookUpEdit1);
            this.Name = "SymbolLookupControl";
            this.Size = new Size(229, 22);
            this.Load += new EventHandler(this.SymbolLookupControl_Load);
            ((ISupportInitialize)(this.dataSet1)).EndInit();
            ((ISupportInitialize)(this.dxErrorProvider1)).EndInit();
            ((ISupportInitialize)(this.lookUpEdit1.Properties)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

    }
}
