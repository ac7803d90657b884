// STAND-IN, not the real provider: the Access (Jet/ACE) OLE DB engine cannot be had under Mono
// ("OleDb is not implemented"). These System.Data.OleDb types hold only the members SMSClient calls
// and hand the work to SQLite through Mono.Data.Sqlite, mapping the few Access SQL forms the
// managers use. An Excel data source is read through ExcelDataReader (OleDbExcel.cs).
// Compiled into the program only when not building on Windows (see src/SMSClient.csproj).
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public enum OleDbType { Binary, Date, Integer, Numeric, VarChar, VarWChar }

    public static class OleDbSchemaGuid
    {
        public static readonly Guid Tables = new Guid("c8b52229-5cf3-11ce-ade5-00aa0044773d");
    }

    public sealed class OleDbConnection : IDisposable
    {
        // One SQLite connection per database file, shared by every OleDbConnection on it, so that a
        // connection opened while another holds a transaction (as Access allows) does not lock.
        private static readonly Dictionary<string, SqliteConnection> databases = new Dictionary<string, SqliteConnection>();
        private static readonly Regex placeholder = new Regex(@"'(?:[^']|'')*'|\[[^\]]*\]|#([^#]*)#|@\w+|\?|\bdate\s*\(\s*\)(?:\s*([+-])\s*(\d+))?|\b(day|month)\s*\(", RegexOptions.IgnoreCase);

        internal SqliteConnection Sqlite;
        internal DataSet Excel;
        internal OleDbTransaction Pending;
        private bool open;

        public OleDbConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public string ConnectionString { get; set; }

        public ConnectionState State
        {
            get { return open ? ConnectionState.Open : ConnectionState.Closed; }
        }

        public void Open()
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = ConnectionString;
            string source = Convert.ToString(builder["Data Source"]);
            object extended;
            if (builder.TryGetValue("Extended Properties", out extended) && Convert.ToString(extended).IndexOf("Excel", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                Excel = OleDbExcel.Load(source);
            }
            else
            {
                Sqlite = Database(source);
            }
            open = true;
        }

        private static SqliteConnection Database(string source)
        {
            string dataDirectory = AppDomain.CurrentDomain.GetData("DataDirectory") as string ?? AppDomain.CurrentDomain.BaseDirectory;
            string path = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                source.Replace("|DataDirectory|", dataDirectory + "/").Replace('\\', '/')));
            lock (databases)
            {
                SqliteConnection sqlite;
                if (!databases.TryGetValue(path, out sqlite))
                {
                    bool create = !File.Exists(path);
                    sqlite = new SqliteConnection("Data Source=" + path);
                    sqlite.Open();
                    if (create)
                    {
                        // A new database gets the program's schema (schema.sql beside the program).
                        using (SqliteCommand cmd = new SqliteCommand(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql")), sqlite))
                        {
                            cmd.ExecuteNonQuery();
                        }
                    }
                    databases[path] = sqlite;
                }
                return sqlite;
            }
        }

        public OleDbTransaction BeginTransaction()
        {
            Pending = new OleDbTransaction(this);
            return Pending;
        }

        public DataTable GetOleDbSchemaTable(Guid schema, object[] restrictions)
        {
            DataTable tables = new DataTable("Tables");
            tables.Columns.Add("TABLE_NAME", typeof(string));
            foreach (DataTable sheet in Excel.Tables)
            {
                tables.Rows.Add(sheet.TableName);
            }
            return tables;
        }

        public void Close()
        {
            if (Pending != null)
            {
                Pending.Rollback();
            }
            open = false;
        }

        public void Dispose()
        {
            Close();
        }

        /// <summary>
        /// Access SQL to SQLite: #date# literals, date() and date()+n, day(), month(), and the ? and @name
        /// placeholders, which are bound by position as OleDb does; a "note" column becomes text.
        /// </summary>
        internal static string Translate(string sql)
        {
            string translated = placeholder.Replace(sql, delegate (Match m)
            {
                string token = m.Value;
                if (m.Groups[1].Success)
                {
                    // Access reads a #date# literal month first (or as yyyy-mm-dd), whatever the culture.
                    return "'" + DateTime.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
                }
                if (m.Groups[4].Success)
                {
                    return m.Groups[4].Value.ToLowerInvariant() == "day" ? "strftime('%d'," : "strftime('%m',";
                }
                if (token.StartsWith("@") || token == "?")
                {
                    return "?";
                }
                if (token.StartsWith("'") || token.StartsWith("["))
                {
                    return token;
                }
                // date()+n is the date n days on.
                return m.Groups[2].Success ? "date('now','localtime','" + m.Groups[2].Value + m.Groups[3].Value + " days')" : "date('now','localtime')";
            });
            return Regex.Replace(translated, @"^(\s*alter\s+table\s.+\sadd\s+column\s.+\s)note\s*$", "${1}text", RegexOptions.IgnoreCase);
        }
    }

    public sealed class OleDbTransaction
    {
        private static int count;
        private readonly string name;
        private bool done;

        internal OleDbTransaction(OleDbConnection connection)
        {
            Connection = connection;
            name = "t" + (++count);
            Run("savepoint " + name);
        }

        public OleDbConnection Connection { get; private set; }

        public void Commit()
        {
            Run("release " + name);
        }

        public void Rollback()
        {
            if (!done)
            {
                Run("rollback to " + name);
                Run("release " + name);
            }
        }

        private void Run(string sql)
        {
            done = sql.StartsWith("release");
            if (done)
            {
                Connection.Pending = null;
            }
            lock (Connection.Sqlite)
            {
                using (SqliteCommand cmd = new SqliteCommand(sql, Connection.Sqlite))
                {
                    cmd.ExecuteNonQuery();
                }
            }
        }
    }
}
