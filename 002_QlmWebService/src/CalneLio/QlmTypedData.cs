// Written for part 002: the typed DataSets and TableAdapters of CalneLio are missing from the code base (only pieces of
// three adapters stand). These are the shared pieces of the ones written from their callers: a typed table, a typed
// row and a table adapter over ADO.NET through ZallaTraFactory (the ODBC engine on MariaDB; '?' parameters).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Linq;
using ZallaTra;

namespace CalneLio
{
    /// <summary>A typed table: its columns ("Name:type" specs, type one of string int long bool date double decimal guid
    /// bytes; string when left out), its rows typed as TRow.</summary>
    public class QlmDataTable<TRow> : TypedTableBase<TRow> where TRow : DataRow
    {
        public QlmDataTable(string tableName, string columns)
        {
            TableName = tableName;
            foreach (string spec in columns.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                string[] nt = spec.Split(':');
                Columns.Add(nt[0], nt.Length > 1 ? ColumnType(nt[1]) : typeof(string));
            }
        }

        private static Type ColumnType(string name) => name switch
        {
            "int" => typeof(int), "long" => typeof(long), "bool" => typeof(bool), "date" => typeof(DateTime),
            "double" => typeof(double), "decimal" => typeof(decimal), "guid" => typeof(Guid), "bytes" => typeof(byte[]),
            _ => typeof(string)
        };

        public TRow this[int index] => (TRow)Rows[index];
        public int Count => Rows.Count;
        protected override Type GetRowType() => typeof(TRow);
        protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => (TRow)Activator.CreateInstance(typeof(TRow), builder);
        protected override DataTable CreateInstance() => (DataTable)Activator.CreateInstance(GetType());
        public TRow NewTypedRow() => (TRow)NewRow();
        public void AddTypedRow(TRow row) => Rows.Add(row);
        public void RemoveTypedRow(TRow row) => Rows.Remove(row);
        public TRow FindBy(string column, object value) => this.FirstOrDefault(r => r.RowState != DataRowState.Deleted && Equals(r[column], value));
    }

    /// <summary>A typed row: a column read as DBNull throws StrongTypingException, as generated typed rows do.</summary>
    public class QlmDataRow : DataRow
    {
        public QlmDataRow(DataRowBuilder builder) : base(builder) { }

        protected T Get<T>(string column)
        {
            object value = this[column];
            if (value is DBNull)
                throw new StrongTypingException($"The value for column '{column}' in table '{Table.TableName}' is DBNull.", null);
            Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (value is T typed) return typed;
            if (type == typeof(Guid)) return (T)(object)Guid.Parse(value.ToString());
            return (T)Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        protected void Set(string column, object value) => this[column] = value ?? DBNull.Value;
    }

    /// <summary>A table adapter over one table or view: its connection (ZallaTraFactory), queries with '?'
    /// parameters, and Update of a typed table's changed rows by its key.</summary>
    public class QlmTableAdapter : Component
    {
        private DbConnection connection;
        private readonly string table;
        private readonly string key;
        private readonly bool keyIsIdentity;

        public QlmTableAdapter(string table, string key, bool keyIsIdentity = true)
        {
            this.table = table;
            this.key = key;
            this.keyIsIdentity = keyIsIdentity;
        }

        public DbConnection Connection
        {
            get { return connection ??= ZallaTraFactory.CreateConnection(""); }
            set { connection = value; }
        }

        public bool ClearBeforeFill { get; set; } = true;

        private int commandTimeout = -1;

        /// <summary>The timeout (seconds) of the adapter's commands (the server's queryTimeout setting).</summary>
        public int SetCommandTimeout { set { commandTimeout = value; } }

        /// <summary>Deletes every row of the table (the admin's full data-set upload replaces it).</summary>
        public virtual int DeleteAll() => Execute($"DELETE FROM {table}");

        public DbCommand Command(string sql, object[] args)
        {
            DbCommand command = ZallaTraFactory.CreateCommand(Connection);
            command.CommandText = sql;
            if (commandTimeout >= 0) command.CommandTimeout = commandTimeout;
            foreach (object arg in args)
            {
                DbParameter parameter = command.CreateParameter();
                parameter.Value = arg ?? DBNull.Value;
                command.Parameters.Add(parameter);
            }
            return command;
        }

        /// <summary>Fills the table with the rows of sql (a whole SELECT, or a WHERE/ORDER clause of this table).</summary>
        public int FillWith(DataTable dataTable, string sql, params object[] args)
        {
            if (!sql.TrimStart().StartsWith("SELECT", StringComparison.OrdinalIgnoreCase))
                sql = $"SELECT * FROM {table} {sql}";
            if (ClearBeforeFill)
                dataTable.Clear();
            DbDataAdapter adapter = ZallaTraFactory.CreateDataAdapter();
            adapter.SelectCommand = Command(sql, args);
            return adapter.Fill(dataTable);
        }

        public TTable GetWith<TTable>(string sql, params object[] args) where TTable : DataTable, new()
        {
            TTable dataTable = new TTable();
            FillWith(dataTable, sql, args);
            return dataTable;
        }

        public int Execute(string sql, params object[] args)
        {
            DbCommand command = Command(sql, args);
            bool open = Connection.State == ConnectionState.Open;
            if (!open) Connection.Open();
            try { return command.ExecuteNonQuery(); }
            finally { if (!open) Connection.Close(); }
        }

        public object Scalar(string sql, params object[] args)
        {
            DbCommand command = Command(sql, args);
            bool open = Connection.State == ConnectionState.Open;
            if (!open) Connection.Open();
            try { object value = command.ExecuteScalar(); return value is DBNull ? null : value; }
            finally { if (!open) Connection.Close(); }
        }

        /// <summary>Inserts the given columns' values; returns the rows added.</summary>
        public int InsertValues(string columns, params object[] values)
        {
            string marks = string.Join(",", columns.Split(',').Select(c => "?"));
            return Execute($"INSERT INTO {table} ({string.Join(",", columns.Split(',').Select(c => "`" + c.Trim() + "`"))}) VALUES ({marks})", values); // `Key`, `separator`: reserved words
        }

        /// <summary>Writes the added, changed and deleted rows of the table to the database, by its key column(s).</summary>
        public virtual int Update(DataTable dataTable) => UpdateRows(dataTable.Rows.Cast<DataRow>().ToArray());

        private int UpdateRows(DataRow[] rows)
        {
            bool open = Connection.State == ConnectionState.Open;
            if (!open) Connection.Open();
            try { return rows.Sum(UpdateRow); }
            finally { if (!open) Connection.Close(); }
        }

        public virtual int Update(DataSet dataSet) => dataSet.Tables.Cast<DataTable>().Sum(Update);

        public virtual int Update(DataRow dataRow) => UpdateRows(new[] { dataRow });

        public virtual int Update(DataRow[] dataRows) => UpdateRows(dataRows);

        // The key: a column, or the columns that tell a row (ID,Major,Minor: a product's versions share its ID).
        private string KeyWhere => string.Join(" AND ", key.Split(',').Select(k => k + "=?"));
        private object[] KeyOriginals(DataRow row) => key.Split(',').Select(k => row[k, DataRowVersion.Original]).ToArray();

        private int UpdateRow(DataRow row)
        {
            int count = 0;
            var columns = row.Table.Columns.Cast<DataColumn>().Where(c => !(keyIsIdentity && string.Equals(c.ColumnName, key, StringComparison.OrdinalIgnoreCase))).ToList();
            switch (row.RowState)
            {
                case DataRowState.Added:
                    count = InsertValues(string.Join(",", columns.Select(c => c.ColumnName)), columns.Select(c => row[c]).ToArray());
                    if (keyIsIdentity && row.Table.Columns.Contains(key))
                    {
                        bool ro = row.Table.Columns[key].ReadOnly;
                        row.Table.Columns[key].ReadOnly = false;
                        row[key] = Convert.ChangeType(Scalar("SELECT LAST_INSERT_ID()"), row.Table.Columns[key].DataType);
                        row.Table.Columns[key].ReadOnly = ro;
                    }
                    break;
                case DataRowState.Modified:
                    count = Execute($"UPDATE {table} SET {string.Join(",", columns.Select(c => "`" + c.ColumnName + "`=?"))} WHERE {KeyWhere}",
                        columns.Select(c => row[c]).Concat(KeyOriginals(row)).ToArray());
                    break;
                case DataRowState.Deleted:
                    count = Execute($"DELETE FROM {table} WHERE {KeyWhere}", KeyOriginals(row));
                    break;
            }
            if (row.RowState != DataRowState.Detached)
                row.AcceptChanges();
            return count;
        }
    }

    /// <summary>The commands of the adapters whose Insert/Update/Delete pieces stand in the code base: the SQL follows
    /// each method's parameters (a column per parameter; the first Original_ one is the key, each other Original_ one
    /// takes a null flag and a value, as those pieces fill them), bound to the row columns for DbDataAdapter.Update.</summary>
    public static class QlmAdapterCommands
    {
        public static DbDataAdapter CreateAdapter(Type adapterType, string table, string key, DbConnection connection)
        {
            DbDataAdapter adapter = ZallaTraFactory.CreateDataAdapter();
            adapter.SelectCommand = Create(connection, $"SELECT * FROM {table}");
            adapter.InsertCommand = FromMethod(adapterType, "Insert", table, connection);
            adapter.UpdateCommand = FromMethod(adapterType, "Update", table, connection);
            adapter.DeleteCommand = FromMethod(adapterType, "Delete", table, connection);
            if (adapter is System.Data.Odbc.OdbcDataAdapter odbc) // an ODBC parameter keeps the type of its first value (a null: text) for the next rows
                odbc.RowUpdating += (sender, e) => { foreach (DbParameter parameter in e.Command.Parameters) parameter.ResetDbType(); };
            if (adapter.DeleteCommand == null)
            {
                adapter.DeleteCommand = Create(connection, $"DELETE FROM {table} WHERE {key} = ?");
                Add(adapter.DeleteCommand, key, DataRowVersion.Original, false);
            }
            return adapter;
        }

        public static DbCommand Create(DbConnection connection, string sql, int parameters = 0)
        {
            DbCommand command = ZallaTraFactory.CreateCommand(connection);
            command.CommandText = sql;
            for (int i = 0; i < parameters; i++)
                command.Parameters.Add(command.CreateParameter());
            return command;
        }

        private static void Add(DbCommand command, string column, DataRowVersion version, bool nullFlag)
        {
            DbParameter parameter = command.CreateParameter();
            parameter.SourceColumn = column;
            parameter.SourceVersion = version;
            parameter.SourceColumnNullMapping = nullFlag;
            command.Parameters.Add(parameter);
        }

        private static DbCommand FromMethod(Type adapterType, string name, string table, DbConnection connection)
        {
            var method = adapterType.GetMethods().Where(m => m.Name == name && m.GetParameters().All(p => p.ParameterType == typeof(string) || p.ParameterType.IsValueType))
                .OrderByDescending(m => m.GetParameters().Length).FirstOrDefault();
            if (method == null)
                return null;
            var set = method.GetParameters().Where(p => !p.Name.StartsWith("Original_")).Select(p => p.Name).ToList();
            var originals = method.GetParameters().Where(p => p.Name.StartsWith("Original_")).Select(p => p.Name.Substring(9)).ToList();
            DbCommand command = ZallaTraFactory.CreateCommand(connection);
            var where = originals.Select((c, i) => i == 0 ? $"{c} = ?" : $"((? = 1 AND {c} IS NULL) OR ({c} = ?))");
            command.CommandText = name == "Insert" ? $"INSERT INTO {table} ({string.Join(", ", set)}) VALUES ({string.Join(", ", set.Select(c => "?"))})"
                : name == "Update" ? $"UPDATE {table} SET {string.Join(", ", set.Select(c => c + " = ?"))} WHERE {string.Join(" AND ", where)}"
                : $"DELETE FROM {table} WHERE {string.Join(" AND ", where)}";
            foreach (string column in set)
                Add(command, column, DataRowVersion.Current, false);
            for (int i = 0; i < originals.Count; i++)
            {
                if (i > 0)
                    Add(command, originals[i], DataRowVersion.Original, true);
                Add(command, originals[i], DataRowVersion.Original, false);
            }
            return command;
        }
    }
}
