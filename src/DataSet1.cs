/*
 * A typed DataSet built by hand. Its one table creates SymbolsRow objects through GetRowType and
 * NewRowFromBuilder, so every row in it can be read through typed properties and the table can be
 * enumerated as SymbolsRow. Column objects are kept on the table, and each row finds them through
 * its own table, so cells are looked up by column rather than by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace SymbolLookup
{
    /// <summary>
    /// The symbol list: one table, Symbols. MruIndex is a row's place in the recently used list,
    /// and -1 for a row that is not in it.
    /// </summary>
    public class DataSet1 : DataSet
    {
        public DataSet1()
        {
            // The property initializer has run before this body, so the table already exists here.
            Tables.Add(Symbols);
        }

        public SymbolsDataTable Symbols { get; } = new SymbolsDataTable();

        public class SymbolsDataTable : DataTable, IEnumerable<SymbolsRow>
        {
            public SymbolsDataTable() : base("Symbols")
            {
                SymbolColumn = Columns.Add("Symbol", typeof(string));
                DescriptionColumn = Columns.Add("Description", typeof(string));
                ExchangeColumn = Columns.Add("Exchange", typeof(string));
                TypeColumn = Columns.Add("Type", typeof(int));
                RootColumn = Columns.Add("Root", typeof(string));
                MruIndexColumn = Columns.Add("MruIndex", typeof(int));
                // A new row gets -1 unless its MruIndex is set.
                MruIndexColumn.DefaultValue = -1;
            }

            public DataColumn SymbolColumn { get; }
            public DataColumn DescriptionColumn { get; }
            public DataColumn ExchangeColumn { get; }
            public DataColumn TypeColumn { get; }
            public DataColumn RootColumn { get; }
            public DataColumn MruIndexColumn { get; }

            public IEnumerator<SymbolsRow> GetEnumerator()
            {
                // The cast holds because NewRowFromBuilder makes each row of this table a
                // SymbolsRow.
                return Rows.Cast<SymbolsRow>().GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            protected override Type GetRowType()
            {
                return typeof(SymbolsRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new SymbolsRow(builder);
            }
        }

        public class SymbolsRow : DataRow
        {
            readonly SymbolsDataTable _table;

            internal SymbolsRow(DataRowBuilder builder) : base(builder)
            {
                // The builder has tied the row to its table before this runs.
                _table = (SymbolsDataTable)Table;
            }

            /// <summary>
            /// Each getter casts the cell. A null cell holds DBNull, and the cast then throws
            /// InvalidCastException, so test with IsTypeNull before reading Type.
            /// </summary>
            public string Symbol => (string)this[_table.SymbolColumn];
            public string Description => (string)this[_table.DescriptionColumn];
            public string Exchange => (string)this[_table.ExchangeColumn];
            public int Type => (int)this[_table.TypeColumn];
            public string Root => (string)this[_table.RootColumn];

            public int MruIndex
            {
                get { return (int)this[_table.MruIndexColumn]; }
                set { this[_table.MruIndexColumn] = value; }
            }

            public bool IsTypeNull()
            {
                return IsNull(_table.TypeColumn);
            }
        }
    }
}
