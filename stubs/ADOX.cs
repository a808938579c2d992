// Stand-in for ADOX.Catalog (Microsoft ADO Ext., COM), which does not exist on Linux.
// Catalog.Create makes the empty database file for the Jet stand-in (stubs/OleDb.cs): an SQLite file.
using System;
using System.IO;
using Mono.Data.Sqlite;

namespace ADOX
{
    public class Catalog
    {
        public object Create(string connectionString)
        {
            string path = System.Data.OleDb.OleDbConnection.GetDataSource(connectionString);
            if (File.Exists(path))
                throw new IOException(String.Format("Baza danych '{0}' już istnieje.", path));
            SqliteConnection.CreateFile(path);
            return new System.Data.OleDb.OleDbConnection(connectionString);
        }
    }
}
