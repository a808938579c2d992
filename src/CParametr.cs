/*
 * Keeps one-integer settings in the Parametry table. Its instance methods insert, update and
 * delete one row by ID through the shared connection of DataBase. CheckDBSchema reads through a
 * connection the caller passes in, and it also loads the stored precisions and net flag into the
 * static settings of DataBase.
 */
using System;
using System.Data.OleDb;
using System.Data;

namespace Wykonawca
{
public class CParametr
    {
        /// <summary>
        /// Fixed row IDs in Parametry. CreateTableSchema inserts rows 1, 2 and 3 with these
        /// explicit IDs, and CheckDBSchema matches each row against them.
        /// </summary>
        public const int IloscID = 1;
        public const int WartoscID = 2;
        public const int NettoID = 3;

        public int ID;
        public int Wartosc;

        /// <summary>
        /// Konstruktor.
        /// </summary>
        public CParametr()
        {
            ID = 0;
            Wartosc = 0;
        }

        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="iNewID">Identyfikator.</param>
        /// <param name="iNewWartosc">Wartość.</param>
        public CParametr(int iNewID, int iNewWartosc)
        {
            ID = iNewID;
            Wartosc = iNewWartosc;
        }

        /// <summary>
        /// Tworzy obiekt na podstawie identyfikatora.
        /// </summary>
        /// <param name="iNewWartosc">Wartosc.</param>
        /// <returns></returns>
        public static CParametr CreateParametr(int iNewWartosc)
        {
            // The INSERT leaves ID to the identity column, so the key is read back afterwards with
            // GetInsertedID. That call queries @@IDENTITY on the same shared connection
            // ExecuteNonQuery has just used, so another insert on that connection between the two
            // calls would change the returned value.
            OleDbCommand dbCommand = new OleDbCommand();
            dbCommand.CommandText = "INSERT INTO Parametry (Wartosc) VALUES(@Wartosc)";
            dbCommand.Parameters.Add(new OleDbParameter("@Wartosc", OleDbType.Integer)).Value = iNewWartosc;

            DataBase.ExecuteNonQuery(dbCommand);
            int Id = DataBase.GetInsertedID();

            CParametr parametr = new CParametr(Id, iNewWartosc);
            return parametr;
        }

        /// <summary>
        /// Dodaje parametr do bazy danych.
        /// </summary>
        public void Insert()
        {
            OleDbCommand dbCommand = new OleDbCommand();
            dbCommand.CommandText = "INSERT INTO Parametry (Wartosc) VALUES(@Wartosc)";
            dbCommand.Parameters.Add(new OleDbParameter("@Wartosc", OleDbType.Integer)).Value = Wartosc;

            DataBase.ExecuteNonQuery(dbCommand);
            // Overwrites ID with the new identity, so calling Insert twice on one object leaves it
            // pointing at the second row.
            ID = DataBase.GetInsertedID();
        }

        /// <summary>
        /// Modyfikuje parametr.
        /// </summary>
        public void Update()
        {
            OleDbCommand dbCommand = new OleDbCommand();
            // OLE DB binds parameters by position, so the Add calls must follow the placeholder
            // order in the SQL: Wartosc first, then ID.
            dbCommand.CommandText = "UPDATE Parametry SET Wartosc=@Wartosc WHERE ID=@ID";
            dbCommand.Parameters.Add(new OleDbParameter("@Wartosc", OleDbType.Integer)).Value = Wartosc;
            dbCommand.Parameters.Add(new OleDbParameter("@ID", OleDbType.Integer)).Value = ID;

            DataBase.ExecuteNonQuery(dbCommand);
        }


        /// <summary>
        /// Usuwa parametr z bazy danych.
        /// </summary>
        public void Delete()
        {
            OleDbCommand dbCommand = new OleDbCommand();
            dbCommand.CommandText = "DELETE FROM Parametry WHERE ID=@ID";
            dbCommand.Parameters.Add(new OleDbParameter("@ID", OleDbType.Integer)).Value = ID;

            DataBase.ExecuteNonQuery(dbCommand);
        }

        /// <summary>
        /// Checks that column 0 is an Int32 named ID and column 1 an Int32 named Wartosc. The loop
        /// then sets DataBase.PrecyzjaIlosc, PrecyzjaWartosc and bNetto from the rows with the
        /// matching IDs, so these settings change even when a later check in DataBase.CheckDB
        /// rejects the file.
        /// </summary>
        public static bool CheckDBSchema(OleDbConnection Conn)
        {
            OleDbCommand dbCommand = new OleDbCommand();
            dbCommand.CommandText = "SELECT * FROM Parametry";
            dbCommand.CommandType = CommandType.Text;

            DataSet dsSchema = DataBase.FillsDataSet(new DataSet(), dbCommand, Conn);
            bool bOK = true;

            //warunki
            bOK = bOK && dsSchema.Tables[0].Columns[0].ColumnName == "ID";
            bOK = bOK && dsSchema.Tables[0].Columns[0].DataType == System.Type.GetType("System.Int32");
            bOK = bOK && dsSchema.Tables[0].Columns[1].ColumnName == "Wartosc";
            bOK = bOK && dsSchema.Tables[0].Columns[1].DataType == System.Type.GetType("System.Int32");

            //sprawdzanie ilosci rekordow
            if (dsSchema.Tables[0].Rows.Count != 2)
                bOK = true;

            foreach (DataRow row in dsSchema.Tables[0].Rows)
            {
                if ((int)row[0] == CParametr.IloscID)
                {
                    DataBase.PrecyzjaIlosc = (int)row[1];
                }
                if ((int)row[0] == CParametr.WartoscID)
                {
                    DataBase.PrecyzjaWartosc = (int)row[1];
                }
                if ((int)row[0] == CParametr.NettoID)
                {
                    // Column 2 is the Netto BIT column, which OLE DB returns as bool. Only the
                    // NettoID row is read for it, because CreateTableSchema writes rows 1 and 2
                    // without a Netto value.
                    DataBase.bNetto = (bool)row[2];
                }
            }
            
            return bOK;
        }
    }
}
