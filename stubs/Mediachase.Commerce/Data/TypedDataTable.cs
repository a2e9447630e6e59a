// Stand-in for the commerce host library (typed DataSet support): base table/row types the typed DTO tables derive from.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace Mediachase.Data
{
    /// <summary>A DataTable whose rows are of type TRow: indexer, Count and typed enumeration (so LINQ works).</summary>
    public class TypedDataTable<TRow> : DataTable, IEnumerable<TRow> where TRow : DataRow
    {
        /// <summary>
        /// Every row is built as TRow through its builder constructor, whether public or not, so
        /// the indexer and typed enumeration can cast each row. CreateInstance keeps the derived
        /// table type when a table is cloned. The TypedDataRow accessors write null as DBNull, read
        /// DBNull as the type's default, and give no children or parent when the named relation is
        /// missing.
        /// </summary>
        public TypedDataTable() { }

        public TypedDataTable(string tableName) : base(tableName) { }

        public int Count => Rows.Count;

        public TRow this[int index] => (TRow)Rows[index];

        protected DataColumn AddColumn(string name, Type type, bool allowNull = true)
        {
            var column = Columns.Add(name, type);
            column.AllowDBNull = allowNull;
            return column;
        }

        public IEnumerator<TRow> GetEnumerator()
        {
            foreach (DataRow row in Rows)
            {
                yield return (TRow)row;
            }
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        protected override Type GetRowType() => typeof(TRow);

        protected override DataRow NewRowFromBuilder(DataRowBuilder builder) =>
            (TRow)Activator.CreateInstance(typeof(TRow), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { builder }, null);

        protected override DataTable CreateInstance() => (DataTable)Activator.CreateInstance(GetType(), true);
    }

    /// <summary>Row base with typed column access; DBNull reads as the type's default value.</summary>
    public class TypedDataRow : DataRow
    {
        protected internal TypedDataRow(DataRowBuilder builder) : base(builder) { }

        protected T Get<T>(string column)
        {
            object value = this[column];
            return value == null || value == DBNull.Value ? default(T) : (T)value;
        }

        protected void Set<T>(string column, T value)
        {
            this[column] = (object)value ?? DBNull.Value;
        }

        protected TChild[] Children<TChild>(string relationName) where TChild : DataRow
        {
            var relation = Table.ChildRelations[relationName];
            if (relation == null)
            {
                return new TChild[0];
            }
            var rows = GetChildRows(relation);
            var result = new TChild[rows.Length];
            for (int i = 0; i < rows.Length; i++)
            {
                result[i] = (TChild)rows[i];
            }
            return result;
        }

        protected TParent Parent<TParent>(string relationName) where TParent : DataRow
        {
            var relation = Table.ParentRelations[relationName];
            return relation == null ? null : (TParent)GetParentRow(relation);
        }
    }
}
