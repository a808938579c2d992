/*
 * Manages one static OLE DB connection to a Jet database file, together with the numeric display
 * settings the program shares. SetActualDB sets the path and closes any open connection. The
 * wrappers that take no connection argument then open a connection to that path on first use and
 * reuse it until CloseConnection runs or a new path is set. CheckDB validates a candidate file
 * through its own local connection, calling each entity class's schema check in turn.
 * CreateTableSchema fills a new file over the shared connection, while file creation, compaction
 * and repair go through ADOX and JRO COM objects.
 */
using System;
using System.Data.OleDb;
using System.Data;
using ADOX;

namespace Wykonawca
{
    public class DataBase
    {
        /// <summary>
        /// Shared by every overload without a connection parameter. ConnectToAccessDB replaces it,
        /// and CloseConnection sets it to null.
        /// </summary>
        private static OleDbConnection conn = null;
        /// <summary>
        /// Read by ConnectToAccessDB and changed only by SetActualDB.
        /// </summary>
        private static string strDBPath = "";
        /// <summary>
        /// Set to a localized resource message by CheckDB, and to the exception text by
        /// CompactAccessDB, whenever they return false.
        /// </summary>
        public static string strLastError = "";
        /// <summary>
        /// {0} receives the file path, and Engine Type=5 selects the Jet 4 file format; the same
        /// template is used for opening, creating, compacting and repairing files.
        /// </summary>
        private static string strConnectionTemplate = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Jet OLEDB:Engine Type=5";
        // Dotyczy liczb zmiennoprzecinkowych

        private static int iPrecyzjaIlosc = 4;
        /// <summary>
        /// Precyzja ilości.
        /// </summary>
        public static int PrecyzjaIlosc
        {
            get { return iPrecyzjaIlosc; }

            // The setter also copies the value into nfiIlosc.NumberDecimalDigits, so formatting
            // with nfiIlosc follows a precision loaded by CParametr.CheckDBSchema without calling
            // InitPrecyzja again.
            set
            {
                iPrecyzjaIlosc = value;
                nfiIlosc.NumberDecimalDigits = value;
            }
        }

        /// <summary>
        /// The defaults of 4 digits for quantities and 2 for values apply until a database is
        /// checked and its Parametry rows are read.
        /// </summary>
        private static int iPrecyzjaWartosc = 2;
        /// <summary>
        /// Precyzja wartości.
        /// </summary>
        public static int PrecyzjaWartosc
        {
            get { return iPrecyzjaWartosc; }

            // Keeps nfiWartosc in step, just as the PrecyzjaIlosc setter does for nfiIlosc.
            set
            {
                iPrecyzjaWartosc = value;
                nfiWartosc.NumberDecimalDigits = value;
            }
        }

        /// <summary>
        /// Loaded from the Netto column of the NettoID row in Parametry by CParametr.CheckDBSchema.
        /// </summary>
        public static bool bNetto = true;
        //--------------------------
        // koniec Dotyczy liczb zmiennoprzecinkowych
        //-----------------------------
        public static System.Globalization.NumberFormatInfo nfiIlosc = new System.Globalization.NumberFormatInfo();
        /// <summary>
        /// Format objects paired with the two precisions. Only InitPrecyzja sets their separators,
        /// while the property setters also keep their digit counts current.
        /// </summary>
        public static System.Globalization.NumberFormatInfo nfiWartosc = new System.Globalization.NumberFormatInfo();

        /// <summary>
        /// Inicjalizacja struktur dat.
        /// </summary>
        public static void InitPrecyzja()
        {
            // Uses a comma as the decimal separator and a space as the group separator, so with 2
            // digits the value 1234.5 formatted with "N" gives "1 234,50".
            nfiIlosc.NumberDecimalSeparator = ",";
            nfiIlosc.NumberDecimalDigits = PrecyzjaIlosc;
            nfiIlosc.NumberGroupSeparator = " ";

            nfiWartosc.NumberDecimalSeparator = ",";
            nfiWartosc.NumberDecimalDigits = PrecyzjaWartosc;
            nfiWartosc.NumberGroupSeparator = " ";
        }

        #region Database Acces

        //INSERT/UPDATE/DELETE
        public static int ExecuteNonQuery(string strQuery)
        {
            // Each overload without a connection argument first opens the shared connection if it
            // is missing or not open, so callers never open it themselves; the command is then
            // created on that connection.
            if (!IsConnected())
            {
                ConnectToAccessDB();
            }

            OleDbCommand oleDBCommand = conn.CreateCommand();
            oleDBCommand.CommandType = CommandType.Text;
            oleDBCommand.CommandText = strQuery;

            return oleDBCommand.ExecuteNonQuery();
        }

        //SELECT
        public static OleDbDataReader ExecuteReader(string strQuery)
        {
            if (!IsConnected())
            {
                ConnectToAccessDB();
            }

            OleDbCommand oleDBCommand = conn.CreateCommand();
            oleDBCommand.CommandType = CommandType.Text;
            oleDBCommand.CommandText = strQuery;

            // The caller must close the returned reader; the shared connection itself stays open
            // afterwards.
            return oleDBCommand.ExecuteReader();
        }

        //INSERT/UPDATE/DELETE
        public static object ExecuteScalar(string strQuery)
        {
            if (!IsConnected())
            {
                ConnectToAccessDB();
            }

            OleDbCommand oleDBCommand = conn.CreateCommand();
            oleDBCommand.CommandType = CommandType.Text;
            oleDBCommand.CommandText = strQuery;

            return oleDBCommand.ExecuteScalar();
        }

        //SELECT
        public static double ExecuteScalarDouble(string strQuery)
        {
            if (!IsConnected())
            {
                ConnectToAccessDB();
            }

            OleDbCommand oleDBCommand = conn.CreateCommand();
            oleDBCommand.CommandType = CommandType.Text;
            oleDBCommand.CommandText = strQuery;

            // ExecuteScalar gives null when the query returns no rows and DBNull when the first
            // column is NULL, for example SUM over no rows; both cases return 0.0.
            object oValue = oleDBCommand.ExecuteScalar();

            if (oValue == null)
            {
                return 0.0;
            }
            if (oValue == System.DBNull.Value)
            {
                return 0.0;
            }
            else
            {
                // Unboxing needs the value to be boxed exactly as a double, so the query must
                // return a FLOAT column; an integer result would throw InvalidCastException.
                return (double)oValue;
            }
        }

        //INSERT/UPDATE/DELETE
        public static int ExecuteNonQuery(OleDbCommand oleDB)
        {
            if (!IsConnected())
            {
                ConnectToAccessDB();
            }

            // Attaches the command to the shared connection, replacing any connection it held. The
            // entity classes build their commands without a connection and rely on this step.
            oleDB.Connection = conn;
            return oleDB.ExecuteNonQuery();
        }

        //INSERT/UPDATE/DELETE
        public static object ExecuteScalar(OleDbCommand oleDB, OleDbConnection conn)
        {
            // Uses the given connection as it is and never opens it, so the caller must pass an
            // open connection; the shared field of the same name is not touched.
            oleDB.Connection = conn;
            return oleDB.ExecuteScalar();
        }

        //SELECT
        public static DataSet FillsDataSet(DataSet dataset, OleDbCommand oleDB)
        {
            if (!IsConnected())
            {
                ConnectToAccessDB();
            }

            oleDB.Connection = conn;

            OleDbDataAdapter dataAdapter = new OleDbDataAdapter();
            dataAdapter.SelectCommand = oleDB;
            dataAdapter.Fill(dataset);
            return dataset;
        }

        //SELECT
        public static DataSet FillsDataSet(DataSet dataset, OleDbCommand oleDB, OleDbConnection conn)
        {
            // Runs on the caller's connection, which is how CheckDB checks a file that is not the
            // current database. The adapter's Fill opens a closed connection itself and closes it
            // again afterwards.
            oleDB.Connection = conn;

            OleDbDataAdapter dataAdapter = new OleDbDataAdapter();
            dataAdapter.SelectCommand = oleDB;
            dataAdapter.Fill(dataset);
            return dataset;
        }

        //SELECT
        public static OleDbDataReader ExecuteReader(OleDbCommand oleDB)
        {
            if (!IsConnected())
            {
                ConnectToAccessDB();
            }

            oleDB.Connection = conn;
            return oleDB.ExecuteReader();
        }

        //INSERT/UPDATE/DELETE
        public static object ExecuteScalar(OleDbCommand oleDB)
        {
            if (!IsConnected())
            {
                ConnectToAccessDB();
            }

            oleDB.Connection = conn;
            return oleDB.ExecuteScalar();
        }

        /// <summary>
        /// Returns the last identity value generated on the shared connection. It gives the key of
        /// a row only when called right after that INSERT ran through the same connection, as
        /// CParametr does.
        /// </summary>
        public static int GetInsertedID()
        {
            if (!IsConnected())
            {
                ConnectToAccessDB();
            }

            OleDbCommand oleDBCommand = conn.CreateCommand();
            oleDBCommand.CommandType = CommandType.Text;
            oleDBCommand.CommandText = "SELECT @@IDENTITY";

            // The direct cast assumes the provider returns @@IDENTITY boxed as Int32.
            int iResult = (int)oleDBCommand.ExecuteScalar();
            return iResult;
        }

        /// <summary>
        /// A connection object that exists but is closed or broken counts as not connected, so the
        /// wrappers reopen it.
        /// </summary>
        public static bool IsConnected()
        {
            if (conn == null)
            {
                return false;
            }
            else
            {
                if (conn.State == ConnectionState.Open)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public static void CloseConnection()
        {
            if (conn != null)
            {
                try
                {
                    // The field is cleared only after Close succeeds, so the next wrapper call
                    // builds a fresh connection to the current path.
                    conn.Close();
                    conn = null;
                }
                catch (System.Exception ex)
                {
                    throw ex;
                }
                GC.Collect();
            }
        }

        #endregion

        #region Database LL

        /// <summary>
        /// Always builds a new connection from strDBPath and stores it in the field. If Open
        /// throws, the field keeps a closed connection, IsConnected stays false and the next
        /// wrapper call tries again.
        /// </summary>
        public static void ConnectToAccessDB()
        {
            string strConnectionString = String.Format(strConnectionTemplate, strDBPath);
            conn = new OleDbConnection();
            conn.ConnectionString = strConnectionString;

            try
            {
                conn.Open();
            }
            catch (System.Exception oError)
            {
                throw oError;
            }
        }

        /// <summary>
        /// The checks run in a fixed order: the file must exist, must not be read-only, must open
        /// under Jet, and must then pass each table's schema check. Each failure returns false with
        /// strLastError set.
        /// </summary>
        public static bool CheckDB(string DBPath)
        {
            if (System.IO.File.Exists(DBPath) == false)
            {
                strLastError = Utils.GetFormResource("ERR_BRAK_PLIKU_BAZY");
                return false;
            }

            // Tests only the ReadOnly bit, so Archive|ReadOnly (0x21) masked with 0x01 gives 0x01
            // and fails, while Archive alone (0x20) passes.
            int Attributes = (int)System.IO.File.GetAttributes(DBPath);
            if ((Attributes & (int)System.IO.FileAttributes.ReadOnly) == (int)System.IO.FileAttributes.ReadOnly)
            {
                strLastError = Utils.GetFormResource("ERR_PLIK_BAZY_READONLY");
                return false;
            }

            string strConnectionString = String.Format(strConnectionTemplate, DBPath);
            OleDbConnection LocalConn = new OleDbConnection();
            LocalConn.ConnectionString = strConnectionString;
            try
            {
                // The check uses its own LocalConn, so the shared connection and strDBPath stay as
                // they were; SetActualDB switches to the file only after success.
                LocalConn.Open();
            }
            catch (System.Exception)
            {
                strLastError = Utils.GetFormResource("ERR_OTWARCIE_BAZY");
                return false;
            }
            bool bTest;
            // CParametr's check runs first and also loads the precision and net settings into this
            // class, even if a later table check fails.
            bTest = CParametr.CheckDBSchema(LocalConn);
            if (bTest == false)
            {
                strLastError = Utils.GetFormResource("ERR_BAZA_ZLY_SCHEMAT");
                LocalConn.Close();
                return false;
            }
            bTest = CFakturaNag.CheckDBSchema(LocalConn);
            if (bTest == false)
            {
                strLastError = Utils.GetFormResource("ERR_BAZA_ZLY_SCHEMAT");
                LocalConn.Close();
                return false;
            }
            // When FMain.TestujRejestracje returns false, the record count check of the class just
            // checked runs next; the same pattern follows CInwestycja and CNakladWyn below.
            if (!FMain.TestujRejestracje() && !CFakturaNag.CheckFakturyCount(LocalConn))
            {
                strLastError = Utils.GetFormResource("SHAREWARE_BAZA_LIMIT");
                LocalConn.Close();
                return false;
            }
            bTest = CFakturaPoz.CheckDBSchema(LocalConn);
            if (bTest == false)
            {
                strLastError = Utils.GetFormResource("ERR_BAZA_ZLY_SCHEMAT");
                LocalConn.Close();
                return false;
            }
            bTest = CFakturaPozInne.CheckDBSchema(LocalConn);
            if (bTest == false)
            {
                strLastError = Utils.GetFormResource("ERR_BAZA_ZLY_SCHEMAT");
                LocalConn.Close();
                return false;
            }
            bTest = CInwestycja.CheckDBSchema(LocalConn);
            if (bTest == false)
            {
                strLastError = Utils.GetFormResource("ERR_BAZA_ZLY_SCHEMAT");
                LocalConn.Close();
                return false;
            }
            if (!FMain.TestujRejestracje() && !CInwestycja.CheckInwestCount(LocalConn))
            {
                strLastError = Utils.GetFormResource("SHAREWARE_BAZA_LIMIT");
                LocalConn.Close();
                return false;
            }
            bTest = CKosztorys.CheckDBSchema(LocalConn);
            if (bTest == false)
            {
                strLastError = Utils.GetFormResource("ERR_BAZA_ZLY_SCHEMAT");
                LocalConn.Close();
                return false;
            }
            bTest = CNaklad.CheckDBSchema(LocalConn);
            if (bTest == false)
            {
                strLastError = Utils.GetFormResource("ERR_BAZA_ZLY_SCHEMAT");
                LocalConn.Close();
                return false;
            }
            bTest = CNakladWyn.CheckDBSchema(LocalConn);
            if (bTest == false)
            {
                strLastError = Utils.GetFormResource("ERR_BAZA_ZLY_SCHEMAT");
                LocalConn.Close();
                return false;
            }
            if (!FMain.TestujRejestracje() && !CNakladWyn.CheckNakladyCount(LocalConn))
            {
                strLastError = Utils.GetFormResource("SHAREWARE_BAZA_LIMIT");
                LocalConn.Close();
                return false;
            }

            // Reached only when every check has passed; the local connection is closed and the
            // shared one is left unchanged.
            LocalConn.Close();
            return true;
        }

        public static bool IsDBExists(string DBPath)
        {
            if (System.IO.File.Exists(DBPath))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Runs on the shared connection, so SetActualDB must already point at the new, empty file.
        /// The arguments only go into the Parametry rows and do not change the static properties.
        /// </summary>
        public static void CreateTableSchema(int PrecyzjaIlosc, int PrecyzjaWartosc, bool bNetto)
        {
            string strSQL = "";
            strSQL = "CREATE TABLE Parametry (ID INT IDENTITY(1,1) PRIMARY KEY CLUSTERED,Wartosc INT,Netto BIT)";
            ExecuteNonQuery(strSQL);
            // Explicit IDs are written into the identity column so the rows carry the IDs
            // CParametr compares against; with PrecyzjaIlosc 4 this runs INSERT INTO
            // Parametry(ID,Wartosc) VALUES(1,4).
            strSQL = String.Format("INSERT INTO Parametry(ID,Wartosc) VALUES({0},{1})", CParametr.IloscID, PrecyzjaIlosc);
            ExecuteNonQuery(strSQL);
            strSQL = String.Format("INSERT INTO Parametry(ID,Wartosc) VALUES({0},{1})", CParametr.WartoscID, PrecyzjaWartosc);
            ExecuteNonQuery(strSQL);
            // The Netto row stores 0 in Wartosc and the flag as 1 or 0, while rows 1 and 2 leave
            // Netto NULL.
            strSQL = String.Format("INSERT INTO Parametry(ID,Wartosc,Netto) VALUES({0},{1},{2})", CParametr.NettoID, 0, (bNetto == true) ? 1 : 0);
            ExecuteNonQuery(strSQL);

            strSQL = "CREATE TABLE Inwestycje (ID INT IDENTITY(1,1) PRIMARY KEY CLUSTERED,Nazwa VARCHAR (50),Opis VARCHAR (255),DataRoz DATETIME,DataZak DATETIME,Stan INT NOT NULL)";
            ExecuteNonQuery(strSQL);

            strSQL = "CREATE TABLE Kosztorysy (ID INT IDENTITY(1,1) PRIMARY KEY CLUSTERED,IDInw INT NOT NULL,Nazwa VARCHAR (100) NOT NULL,Program VARCHAR (100),Data DATETIME,Wartosc FLOAT)";
            ExecuteNonQuery(strSQL);

            strSQL = "CREATE TABLE Naklady (ID INT IDENTITY(1,1) PRIMARY KEY CLUSTERED,IDInw INT NOT NULL,IDKoszt INT NOT NULL,Typ VARCHAR (1) NOT NULL,Nazwa VARCHAR (255) NOT NULL,Indeks VARCHAR (30),IndeksTyp INT,Jm VARCHAR (30),JmKod VARCHAR (10),Ilosc FLOAT,Cena FLOAT,Wartosc FLOAT)";
            ExecuteNonQuery(strSQL);

            strSQL = "CREATE TABLE NakladyWyn (ID INT IDENTITY(1,1) PRIMARY KEY CLUSTERED,IDInw INT NOT NULL,Typ VARCHAR (1) NOT NULL,Nazwa VARCHAR (255) NOT NULL,Indeks VARCHAR (30),IndeksTyp INT,Jm VARCHAR (30),JmKod VARCHAR (10),Ilosc FLOAT,Cena FLOAT,Wartosc FLOAT,OK BIT)";
            ExecuteNonQuery(strSQL);

            // Created without a key, which is why CPowiazanie finds rows by the pair alone.
            strSQL = "CREATE TABLE Powiazania (IDNak INT NOT NULL,IDNakWyn INT NOT NULL)";
            ExecuteNonQuery(strSQL);

            strSQL = "CREATE TABLE FakturyNag (ID INT IDENTITY(1,1) PRIMARY KEY CLUSTERED,Data DATETIME NOT NULL,Numer VARCHAR (30))";
            ExecuteNonQuery(strSQL);

            strSQL = "CREATE TABLE FakturyPoz (ID INT IDENTITY(1,1) PRIMARY KEY CLUSTERED,IDFaktury INT NOT NULL,Lp VARCHAR (5),IDNakWyn INT NOT NULL,Ilosc FLOAT,Cena FLOAT,Wartosc FLOAT)";
            ExecuteNonQuery(strSQL);

            strSQL = "CREATE TABLE FakturyPozInne (ID INT IDENTITY(1,1) PRIMARY KEY CLUSTERED,IDFaktury INT NOT NULL,IDInw INT NOT NULL,Typ VARCHAR (1) NOT NULL,Wartosc FLOAT)";
            ExecuteNonQuery(strSQL);
        }

        /// <summary>
        /// The shared connection is closed before the check. If the check then fails, strDBPath
        /// still holds the previous path, so the next query reopens that file.
        /// </summary>
        public static bool SetActualDB(string DBPath, bool bTestSchema)
        {
            CloseConnection();

            if (bTestSchema == true)
            {
                if (!CheckDB(DBPath))
                {
                    return false;
                }
            }

            strDBPath = DBPath;

            return true;
        }

        public static string GetActualDB()
        {
            return strDBPath;
        }

        public static bool CreateAccessDB(string DBPath)
        {
            string strConnectionString = String.Format(strConnectionTemplate, DBPath);

            // Catalog.Create writes the empty file and returns an open ADO connection object,
            // which is closed below through a late-bound Close call.
            Catalog oCatalog = new Catalog();
            object oResult = null;

            try
            {
                oResult = oCatalog.Create(strConnectionString);
            }
            catch (System.Exception)
            {
                return false;
            }

            if (oResult == null)
            {
                return false;
            }

            oResult.GetType().InvokeMember("Close", System.Reflection.BindingFlags.InvokeMethod, null, oResult, null);
            oCatalog = null;
            oResult = null;

            return true;
        }

        public static bool CompactAccessDB(string DBPath, string tmpDBPath)
        {
            // Closes the shared connection first, so this process holds no connection to the file
            // while it is compacted.
            CloseConnection();

            string strConnectionString = String.Format(strConnectionTemplate, DBPath);
            string strTmpConnectionString = String.Format(strConnectionTemplate, tmpDBPath);

            object[] oParams;
            object oCompactDatabaseResult;
            try
            {
                oCompactDatabaseResult = Activator.CreateInstance(Type.GetTypeFromProgID("JRO.JetEngine"));
                oParams = new object[] { strConnectionString, strTmpConnectionString };
                // JetEngine.CompactDatabase writes a compacted copy to tmpDBPath; the original
                // file is then deleted and the copy moved under its name. Both connection strings
                // come from the same template, so the copy also uses Engine Type 5.
                oCompactDatabaseResult.GetType().InvokeMember("CompactDatabase", System.Reflection.BindingFlags.InvokeMethod, null, oCompactDatabaseResult, oParams);
                System.IO.File.Delete(DBPath);
                System.IO.File.Move(tmpDBPath, DBPath);

                System.Runtime.InteropServices.Marshal.ReleaseComObject(oCompactDatabaseResult);
                oCompactDatabaseResult = null;
            }
            catch (System.Exception ex)
            {
                // Any failure, including one in Delete or Move, returns false with the exception
                // message. The COM object is released only on the success path.
                strLastError = ex.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Calls RepairDatabase late-bound on a JRO JetEngine object. Unlike CompactAccessDB, it
        /// neither closes the shared connection nor sets strLastError; any exception simply returns
        /// false.
        /// </summary>
        public static bool RepairAccessDB(string DBPath)
        {
            string strConnectionString = String.Format(strConnectionTemplate, DBPath);

            object[] oParams;
            object oRepairDatabaseResult;
            try
            {
                oRepairDatabaseResult = Activator.CreateInstance(Type.GetTypeFromProgID("JRO.JetEngine"));
                oParams = new object[] { strConnectionString };
                oRepairDatabaseResult.GetType().InvokeMember("RepairDatabase", System.Reflection.BindingFlags.InvokeMethod, null, oRepairDatabaseResult, oParams);

                System.Runtime.InteropServices.Marshal.ReleaseComObject(oRepairDatabaseResult);
                oRepairDatabaseResult = null;
            }
            catch (System.Exception)
            {
                return false;
            }

            return true;
        }

        #endregion   
    }
}
