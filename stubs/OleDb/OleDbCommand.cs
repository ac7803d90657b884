// STAND-IN, not the real provider: commands, parameters, readers and adapters of the Access
// OLE DB stand-in (see OleDbConnection.cs), run on SQLite through Mono.Data.Sqlite.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public sealed class OleDbCommand
    {
        public OleDbCommand(string commandText) : this(commandText, null) { }

        public OleDbCommand(string commandText, OleDbConnection connection)
        {
            CommandText = commandText;
            Connection = connection;
            Parameters = new OleDbParameterCollection();
        }

        public string CommandText { get; set; }
        public OleDbConnection Connection { get; set; }
        public OleDbTransaction Transaction { get; set; }
        public OleDbParameterCollection Parameters { get; private set; }

        internal SqliteCommand ToSqlite()
        {
            SqliteCommand cmd = new SqliteCommand(OleDbConnection.Translate(CommandText), Connection.Sqlite);
            foreach (OleDbParameter p in Parameters)
            {
                cmd.Parameters.Add(new SqliteParameter { Value = p.Value ?? DBNull.Value });
            }
            return cmd;
        }

        public int ExecuteNonQuery()
        {
            lock (Connection.Sqlite)
            {
                using (SqliteCommand cmd = ToSqlite())
                {
                    return cmd.ExecuteNonQuery();
                }
            }
        }

        public OleDbDataReader ExecuteReader()
        {
            lock (Connection.Sqlite)
            {
                using (SqliteCommand cmd = ToSqlite())
                using (SqliteDataReader reader = cmd.ExecuteReader())
                {
                    return new OleDbDataReader(reader);
                }
            }
        }

        /// <summary>
        /// The behavior argument is ignored in this stub. The real OleDbCommand honours it, for
        /// example closing the connection when the reader closes under CloseConnection.
        /// </summary>
        public OleDbDataReader ExecuteReader(CommandBehavior behavior)
        {
            return ExecuteReader();
        }
    }

    public sealed class OleDbParameter
    {
        public OleDbParameter(string name, object value)
        {
            ParameterName = name;
            Value = value;
        }

        public OleDbParameter(string name, OleDbType type) : this(name, type, 0) { }

        public OleDbParameter(string name, OleDbType type, int size)
        {
            ParameterName = name;
            OleDbType = type;
            Size = size;
        }

        public string ParameterName { get; set; }
        public OleDbType OleDbType { get; set; }
        public int Size { get; set; }
        public object Value { get; set; }
    }

    public sealed class OleDbParameterCollection : List<OleDbParameter>
    {
        public new OleDbParameter Add(OleDbParameter parameter)
        {
            base.Add(parameter);
            return parameter;
        }

        public OleDbParameter Add(string name, OleDbType type)
        {
            return Add(new OleDbParameter(name, type));
        }

        public OleDbParameter AddWithValue(string name, object value)
        {
            return Add(new OleDbParameter(name, value));
        }
    }

    /// <summary>
    /// The rows are read at once, so the SQLite statement is done before the caller reads on
    /// and writes through other connections, as Access allows.
    /// </summary>
    public sealed class OleDbDataReader : IDisposable
    {
        private readonly List<string> names = new List<string>();
        private readonly List<object[]> rows = new List<object[]>();
        private int current = -1;

        internal OleDbDataReader(SqliteDataReader reader)
        {
            for (int i = 0; i < reader.FieldCount; i++)
            {
                names.Add(reader.GetName(i));
            }
            while (reader.Read())
            {
                object[] row = new object[reader.FieldCount];
                reader.GetValues(row);
                rows.Add(row);
            }
        }

        public int FieldCount { get { return names.Count; } }
        public object this[int i] { get { return rows[current][i]; } }
        public object this[string name] { get { return rows[current][names.FindIndex(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase))]; } }

        public bool Read() { return ++current < rows.Count; }
        public string GetName(int i) { return names[i]; }
        public int GetInt32(int i) { return Convert.ToInt32(this[i]); }
        public string GetString(int i) { return (string)this[i]; }
        public bool GetBoolean(int i) { return Convert.ToBoolean(this[i]); }
        public DateTime GetDateTime(int i) { return Convert.ToDateTime(this[i]); }
        /// <summary>
        /// Close and Dispose do nothing in this stub, because all rows are already read. The real
        /// OleDbDataReader releases the open reader.
        /// </summary>
        public void Close() { }
        public void Dispose() { }
    }

    public sealed class OleDbDataAdapter
    {
        internal bool Builder;

        public OleDbDataAdapter(string selectCommandText, OleDbConnection connection)
            : this(new OleDbCommand(selectCommandText, connection)) { }

        public OleDbDataAdapter(OleDbCommand selectCommand)
        {
            SelectCommand = selectCommand;
        }

        public OleDbCommand SelectCommand { get; set; }

        public int Fill(DataSet dataSet)
        {
            return Fill(dataSet, "Table");
        }

        public int Fill(DataSet dataSet, string srcTable)
        {
            OleDbConnection connection = SelectCommand.Connection;
            bool opened = connection.State == ConnectionState.Closed;
            if (opened)
            {
                connection.Open();
            }
            try
            {
                if (connection.Excel != null)
                {
                    // For an Excel connection, this stub takes only the bracketed sheet name from
                    // the query and copies the whole sheet, ignoring the selected columns and any
                    // WHERE clause. The real provider runs the SQL.
                    string sheet = Regex.Match(SelectCommand.CommandText, @"from\s+\[(.+?)\]", RegexOptions.IgnoreCase).Groups[1].Value;
                    DataTable table = connection.Excel.Tables[sheet].Copy();
                    table.TableName = srcTable;
                    dataSet.Tables.Add(table);
                    return table.Rows.Count;
                }
                lock (connection.Sqlite)
                {
                    int count;
                    using (SqliteCommand cmd = SelectCommand.ToSqlite())
                    {
                        count = new SqliteDataAdapter(cmd).Fill(dataSet, srcTable);
                    }
                    // Mono's DataGridView makes no column for byte[] data, so binary columns are typed
                    // object here; their values are still the byte arrays.
                    DataTable filled = dataSet.Tables[srcTable];
                    foreach (DataColumn binary in filled.Columns.Cast<DataColumn>().Where(c => c.DataType == typeof(byte[])).ToList())
                    {
                        DataColumn column = filled.Columns.Add(binary.ColumnName + "$", typeof(object));
                        foreach (DataRow row in filled.Rows)
                        {
                            row[column] = row[binary];
                        }
                        int ordinal = binary.Ordinal;
                        filled.Columns.Remove(binary);
                        column.ColumnName = binary.ColumnName;
                        column.SetOrdinal(ordinal);
                        filled.AcceptChanges();
                    }
                    return count;
                }
            }
            finally
            {
                if (opened)
                {
                    connection.Close();
                }
            }
        }

        /// <summary>Writes the table's changes back, with the commands an OleDbCommandBuilder makes.</summary>
        public int Update(DataSet dataSet, string srcTable)
        {
            if (!Builder)
            {
                throw new InvalidOperationException("Update requires an OleDbCommandBuilder.");
            }
            OleDbConnection connection = SelectCommand.Connection;
            if (connection.State == ConnectionState.Closed)
            {
                // This stub opens a closed connection and leaves it open. The real adapter closes
                // it again after updating.
                connection.Open();
            }
            lock (connection.Sqlite)
            {
                using (SqliteCommand cmd = SelectCommand.ToSqlite())
                {
                    SqliteDataAdapter adapter = new SqliteDataAdapter(cmd);
                    new SqliteCommandBuilder(adapter);
                    return adapter.Update(dataSet, srcTable);
                }
            }
        }
    }

    public sealed class OleDbCommandBuilder
    {
        public OleDbCommandBuilder(OleDbDataAdapter adapter)
        {
            // The real builder generates the insert, update and delete commands. This stub only
            // marks the adapter, and Update builds SQLite commands itself.
            adapter.Builder = true;
        }
    }
}
