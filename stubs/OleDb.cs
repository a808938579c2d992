// Stand-in for Microsoft Jet 4.0 OLE DB (System.Data.OleDb), which Mono does not implement.
// Only the members the program calls. The work is handed on to SQLite through Mono.Data.Sqlite:
// the database keeps its .mdb name, its content is an SQLite file. The Jet SQL that the program
// sends is turned into SQLite SQL, and the result columns get the .NET types that Jet gives.
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    /// <summary>
    /// In System.Data.OleDb this enum has many more members, and each one carries its OLE DB type
    /// code. Here there are only six, numbered from zero, so their numeric values differ from the
    /// library's.
    /// </summary>
    public enum OleDbType
    {
        Boolean,
        Date,
        Double,
        Integer,
        VarChar,
        VarWChar
    }

    public class OleDbConnection
    {
        private string connectionString = "";
        internal SqliteConnection sqlite = null;

        public OleDbConnection()
        {
        }

        public OleDbConnection(string connectionString)
        {
            this.connectionString = connectionString;
        }

        public string ConnectionString
        {
            get { return connectionString; }
            set { connectionString = value; }
        }

        public ConnectionState State
        {
            get { return sqlite != null && sqlite.State == ConnectionState.Open ? ConnectionState.Open : ConnectionState.Closed; }
        }

        // Data Source=<plik> z łańcucha połączenia Jet
        internal static string GetDataSource(string connectionString)
        {
            foreach (string part in connectionString.Split(';'))
            {
                int i = part.IndexOf('=');
                if (i > 0 && part.Substring(0, i).Trim().ToLowerInvariant() == "data source")
                    return part.Substring(i + 1).Trim();
            }
            throw new ArgumentException("Brak Data Source w łańcuchu połączenia");
        }

        /// <summary>
        /// OleDbConnection.Open throws InvalidOperationException when the connection is already
        /// open, and OleDbException when Jet cannot find the file. This stub checks no state, and
        /// it reports a missing file with InvalidOperationException.
        /// </summary>
        public void Open()
        {
            string path = GetDataSource(connectionString);
            if (!File.Exists(path))
                throw new InvalidOperationException(String.Format("Nie można odnaleźć pliku '{0}'.", path));
            SqliteConnection conn = new SqliteConnection("Data Source=" + path + ";Version=3");
            conn.Open();
            try
            {
                // Jet nie otwiera pliku, który nie jest bazą danych
                using (SqliteCommand cmd = new SqliteCommand("SELECT COUNT(*) FROM sqlite_master", conn))
                    cmd.ExecuteScalar();
            }
            catch (Exception)
            {
                conn.Close();
                throw new InvalidOperationException(String.Format("Plik '{0}' nie jest bazą danych.", path));
            }
            sqlite = conn;
        }

        public void Close()
        {
            if (sqlite != null)
            {
                sqlite.Close();
                sqlite = null;
            }
        }

        public OleDbCommand CreateCommand()
        {
            OleDbCommand cmd = new OleDbCommand();
            cmd.Connection = this;
            return cmd;
        }
    }

    public class OleDbParameter
    {
        public string ParameterName;
        public OleDbType OleDbType;
        public int Size;
        private object value;

        public OleDbParameter(string name, OleDbType type)
        {
            ParameterName = name;
            OleDbType = type;
        }

        public OleDbParameter(string name, OleDbType type, int size)
            : this(name, type)
        {
            Size = size;
        }

        public object Value
        {
            get { return value; }
            set { this.value = value; }
        }
    }

    public class OleDbParameterCollection
    {
        private ArrayList list = new ArrayList();

        public OleDbParameter Add(OleDbParameter parameter)
        {
            list.Add(parameter);
            return parameter;
        }

        /// <summary>
        /// The library infers the OleDbType from the value. Here the type is always VarWChar, and
        /// Prepare never reads it.
        /// </summary>
        public OleDbParameter AddWithValue(string name, object value)
        {
            OleDbParameter p = new OleDbParameter(name, OleDbType.VarWChar);
            p.Value = value;
            return Add(p);
        }

        public void Clear()
        {
            list.Clear();
        }

        public int Count
        {
            get { return list.Count; }
        }

        public OleDbParameter this[int index]
        {
            get { return (OleDbParameter)list[index]; }
        }
    }

    public class OleDbCommand
    {
        public string CommandText = "";
        /// <summary>
        /// CommandType is kept but never read, so every command runs as text. The library also runs
        /// StoredProcedure and TableDirect commands.
        /// </summary>
        public CommandType CommandType = CommandType.Text;
        public OleDbConnection Connection;
        private OleDbParameterCollection parameters = new OleDbParameterCollection();

        public OleDbCommand()
        {
        }

        public OleDbParameterCollection Parameters
        {
            get { return parameters; }
        }

        // Jet SQL -> SQLite SQL; parametry pozycyjne jak w OLE DB
        private SqliteCommand Prepare()
        {
            if (Connection == null || Connection.State != ConnectionState.Open)
                throw new InvalidOperationException("Połączenie nie jest otwarte.");
            string jet = CommandText.Replace("INT IDENTITY(1,1) PRIMARY KEY CLUSTERED", "INTEGER PRIMARY KEY AUTOINCREMENT");
            jet = jet.Replace("@@IDENTITY", "last_insert_rowid()");

            StringBuilder sql = new StringBuilder();
            int iParam = 0;
            int i = 0;
            while (i < jet.Length)
            {
                char c = jet[i];
                if (c == '\'')
                {
                    int end = jet.IndexOf('\'', i + 1);
                    while (end >= 0 && end + 1 < jet.Length && jet[end + 1] == '\'')
                        end = jet.IndexOf('\'', end + 2);
                    if (end < 0) end = jet.Length - 1;
                    sql.Append(jet, i, end - i + 1);
                    i = end + 1;
                }
                else if (c == '#')
                {
                    int end = jet.IndexOf('#', i + 1);
                    // literał daty Jet: zapis amerykański (m/d/rrrr), niezależnie od ustawień regionalnych
                    DateTime date = DateTime.Parse(jet.Substring(i + 1, end - i - 1), CultureInfo.InvariantCulture);
                    sql.Append('\'').Append(ToDbDate(date)).Append('\'');
                    i = end + 1;
                }
                else if (c == '?' || (c == '@' && i + 1 < jet.Length && (Char.IsLetterOrDigit(jet[i + 1]) || jet[i + 1] == '_')))
                {
                    i++;
                    if (c == '@')
                        while (i < jet.Length && (Char.IsLetterOrDigit(jet[i]) || jet[i] == '_')) i++;
                    sql.Append("@p").Append(iParam++);
                }
                else
                {
                    sql.Append(c);
                    i++;
                }
            }

            SqliteCommand cmd = new SqliteCommand(sql.ToString(), Connection.sqlite);
            for (int p = 0; p < iParam; p++)
            {
                // Jet reports too few parameter values with OleDbException; this stub throws
                // InvalidOperationException instead.
                if (p >= parameters.Count)
                    throw new InvalidOperationException("Brak wartości dla jednego lub kilku wymaganych parametrów.");
                cmd.Parameters.Add(new SqliteParameter("@p" + p, ToDbValue(parameters[p].Value)));
            }
            return cmd;
        }

        internal static string ToDbDate(DateTime date)
        {
            return date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        private static object ToDbValue(object value)
        {
            if (value == null || value == DBNull.Value) return DBNull.Value;
            if (value is DateTime) return ToDbDate((DateTime)value);
            if (value is bool) return (bool)value ? 1L : 0L;
            if (value is int || value is short || value is long || value is byte) return Convert.ToInt64(value);
            if (value is float || value is double || value is decimal) return Convert.ToDouble(value);
            return value.ToString();
        }

        public int ExecuteNonQuery()
        {
            using (SqliteCommand cmd = Prepare())
                return cmd.ExecuteNonQuery();
        }

        public object ExecuteScalar()
        {
            using (OleDbDataReader reader = ExecuteReader())
            {
                if (!reader.Read()) return null;
                return reader.GetValue(0);
            }
        }

        public OleDbDataReader ExecuteReader()
        {
            SqliteCommand cmd = Prepare();
            return new OleDbDataReader(cmd, cmd.ExecuteReader());
        }
    }

    public class OleDbDataReader : IDisposable
    {
        private SqliteCommand command;
        private SqliteDataReader reader;
        private Type[] types;

        internal OleDbDataReader(SqliteCommand command, SqliteDataReader reader)
        {
            this.command = command;
            this.reader = reader;
            types = new Type[reader.FieldCount];
            for (int i = 0; i < types.Length; i++)
                types[i] = JetType(reader.GetDataTypeName(i));
        }

        // typy kolumn Jet według typu zadeklarowanego w tabeli
        private static Type JetType(string decl)
        {
            decl = (decl == null) ? "" : decl.ToUpperInvariant();
            if (decl.StartsWith("BIT")) return typeof(bool);
            if (decl.Contains("INT")) return typeof(int);
            if (decl.Contains("FLOAT") || decl.Contains("REAL") || decl.Contains("DOUB")) return typeof(double);
            if (decl.Contains("DATE")) return typeof(DateTime);
            if (decl.Contains("CHAR") || decl.Contains("TEXT")) return typeof(string);
            return null;
        }

        public int FieldCount
        {
            get { return types.Length; }
        }

        public string GetName(int i)
        {
            return reader.GetName(i);
        }

        // typ kolumny; dla wyrażeń (COUNT, SUM, @@IDENTITY) null, gdy nie ma wartości
        public Type GetFieldType(int i)
        {
            // OleDbDataReader.GetFieldType always gives a type. This stub gives null for any
            // column whose declared SQLite type passes none of the tests in JetType, whether or
            // not a row holds a value.
            return types[i];
        }

        public bool Read()
        {
            return reader.Read();
        }

        public object GetValue(int i)
        {
            object raw = reader.GetValue(i);
            if (raw == null || raw == DBNull.Value) return DBNull.Value;
            Type type = types[i];
            if (type == null)
            {
                // Jet nie ma liczb 64-bitowych
                if (raw is long) return Convert.ToInt32(raw);
                return raw;
            }
            if (type == typeof(DateTime) && raw is string)
                return DateTime.Parse((string)raw, CultureInfo.InvariantCulture);
            return Convert.ChangeType(raw, type, CultureInfo.InvariantCulture);
        }

        public void Close()
        {
            reader.Close();
            command.Dispose();
        }

        public void Dispose()
        {
            Close();
        }
    }

    public class OleDbDataAdapter
    {
        public OleDbCommand SelectCommand;

        public OleDbDataAdapter()
        {
        }

        public int Fill(DataSet dataSet)
        {
            // Tables.Add throws DuplicateNameException when the DataSet already holds a table
            // named Table. A second Fill into the same DataSet therefore fails here, whereas the
            // library fills the existing table again.
            DataTable table = dataSet.Tables.Add("Table");
            int iRows = 0;
            using (OleDbDataReader reader = SelectCommand.ExecuteReader())
            {
                ArrayList rows = new ArrayList();
                while (reader.Read())
                {
                    object[] values = new object[reader.FieldCount];
                    for (int i = 0; i < values.Length; i++)
                        values[i] = reader.GetValue(i);
                    rows.Add(values);
                }
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    Type type = reader.GetFieldType(i);
                    foreach (object[] values in rows)
                        if (type == null && values[i] != DBNull.Value) type = values[i].GetType();
                    // powtórzona nazwa kolumny dostaje numer, pierwsza zostaje bez zmian
                    string name = reader.GetName(i);
                    for (int n = 1; table.Columns.Contains(name); n++)
                        name = reader.GetName(i) + n;
                    table.Columns.Add(name, type == null ? typeof(object) : type);
                }
                foreach (object[] values in rows)
                {
                    table.Rows.Add(values);
                    iRows++;
                }
            }
            table.AcceptChanges();
            return iRows;
        }
    }
}
