/*
 * Stores links between two IDs in the Powiazania table, where a row has no key of its own and is
 * identified only by its (IDNak, IDNakWyn) pair. Every write builds a parameterized command and
 * runs it on the shared connection of DataBase. CheckDBSchema instead reads the column layout
 * through a connection passed in by the caller. The object keeps no database state beyond the two
 * IDs, so Update and Delete locate the row by the values currently held in the fields.
 */
using System;
using System.Data.OleDb;
using System.Data;

namespace Wykonawca
{
public class CPowiazanie
    {
        /// <summary>
        /// Together with IDNakWyn this pair is the only way to find the row, since
        /// DataBase.CreateTableSchema creates the table without a primary key.
        /// </summary>
        public int IDNak;
        public int IDNakWyn;

        #region Constructors

        /// <summary>
        /// Konstruktor.
        /// </summary>
        public CPowiazanie()
        {
            IDNak = 0;
            IDNakWyn = 0;
        }

        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="iNewIDNak">Identyfikator.</param>
        /// <param name="iNewIDNakWyn">Identyfikator.</param>
        public CPowiazanie(int iNewIDNak, int iNewIDNakWyn)
        {
            IDNak = iNewIDNak;
            IDNakWyn = iNewIDNakWyn;
        }

        #endregion

        #region Public actions

        /// <summary>
        /// Tworzy obiekt na podstawie identyfikatora.
        /// </summary>
        /// <param name="iNewIDNak">Identyfikator.</param>
        /// <param name="iNewIDNakWyn">Identyfikator.</param>
        /// <returns></returns>
        public static CPowiazanie CreatePowiazanie(int iNewIDNak, int iNewIDNakWyn)
        {
            // Nothing is read back after the insert because the table has no identity column; the
            // returned object simply carries the two input IDs. No check for an existing identical
            // pair is made, so calling this twice with the same IDs stores two equal rows.
            OleDbCommand dbCommand = new OleDbCommand();
            dbCommand.CommandText = "INSERT INTO Powiazania (IDNak,IDNakWyn) VALUES(@IDNak,@IDNakWyn)";
            dbCommand.Parameters.Add(new OleDbParameter("@IDNak", OleDbType.Integer)).Value = iNewIDNak;
            dbCommand.Parameters.Add(new OleDbParameter("@IDNakWyn", OleDbType.Integer)).Value = iNewIDNakWyn;

            DataBase.ExecuteNonQuery(dbCommand);

            CPowiazanie newPowiazanie = new CPowiazanie(iNewIDNak, iNewIDNakWyn);

            return newPowiazanie;
        }


        /// <summary>
        /// Dodaje powiązanie.
        /// </summary>
        public void Insert()
        {
            OleDbCommand dbCommand = new OleDbCommand();
            // Same statement as CreatePowiazanie, using the pair already held in the fields.
            dbCommand.CommandText = "INSERT INTO Powiazania (IDNak,IDNakWyn) VALUES(@IDNak,@IDNakWyn)";
            dbCommand.Parameters.Add(new OleDbParameter("@IDNak", OleDbType.Integer)).Value = IDNak;
            dbCommand.Parameters.Add(new OleDbParameter("@IDNakWyn", OleDbType.Integer)).Value = IDNakWyn;

            DataBase.ExecuteNonQuery(dbCommand);
        }

        /// <summary>
        /// Modyfikuje powiązanie.
        /// </summary>
        /// <param name="iNewIDNak">Nowy identyfikator</param>
        /// <param name="iNewIDNakWyn">Nowy identyfikator</param>
        public void Update(int iNewIDNak, int iNewIDNakWyn)
        {
            OleDbCommand dbCommand = new OleDbCommand();
            // Parameters are bound by position in OLE DB, so the four Add calls must follow the
            // placeholder order in the SQL: first the new values from the SET clause, then the
            // current pair from the WHERE clause. If several rows hold the same pair, all of them
            // are changed.
            dbCommand.CommandText = "UPDATE Powiazania SET IDNak=@NewIDNak,IDNakWyn=@NewIDNakWyn WHERE IDNak=@IDNak AND IDNakWyn=@IDNakWyn";
            dbCommand.Parameters.Add(new OleDbParameter("@NewIDNak", OleDbType.Integer)).Value = iNewIDNak;
            dbCommand.Parameters.Add(new OleDbParameter("@NewIDNakWyn", OleDbType.Integer)).Value = iNewIDNakWyn;
            dbCommand.Parameters.Add(new OleDbParameter("@IDNak", OleDbType.Integer)).Value = IDNak;
            dbCommand.Parameters.Add(new OleDbParameter("@IDNakWyn", OleDbType.Integer)).Value = IDNakWyn;

            DataBase.ExecuteNonQuery(dbCommand);
            // The fields are updated only after ExecuteNonQuery returns, so if the command throws,
            // the object still holds the old pair that matches the stored row.
            IDNak = iNewIDNak;
            IDNakWyn = iNewIDNakWyn;
        }

        /// <summary>
        /// Usuwa napowiązanie z bazy danych.
        /// </summary>
        public void Delete()
        {
            OleDbCommand dbCommand = new OleDbCommand();
            // Deletes every row with this pair, duplicates included, and raises nothing when no
            // row matches.
            dbCommand.CommandText = "DELETE FROM Powiazania WHERE IDNak=@IDNak AND IDNakWyn=@IDNakWyn";
            dbCommand.Parameters.Add(new OleDbParameter("@IDNak", OleDbType.Integer)).Value = IDNak;
            dbCommand.Parameters.Add(new OleDbParameter("@IDNakWyn", OleDbType.Integer)).Value = IDNakWyn;

            DataBase.ExecuteNonQuery(dbCommand);
        }


        /// <summary>
        /// Statyczna metoda usuwajaca powiazanie z bazy wykorzystywana przy usuwaniu obliektu kosztorysowego z ktorym powiazany jest nakład
        /// </summary>
        public static void Delete(int IDNak, int IDNakWyn)
        {
            // Same statement as the instance Delete, but it takes the pair as arguments so a
            // caller can remove a link without building an object.
            OleDbCommand dbCommand = new OleDbCommand();
            dbCommand.CommandText = "DELETE FROM Powiazania WHERE IDNak=@IDNak AND IDNakWyn=@IDNakWyn";
            dbCommand.Parameters.Add(new OleDbParameter("@IDNak", OleDbType.Integer)).Value = IDNak;
            dbCommand.Parameters.Add(new OleDbParameter("@IDNakWyn", OleDbType.Integer)).Value = IDNakWyn;

            DataBase.ExecuteNonQuery(dbCommand);
        }

        #endregion

        public static bool CheckDBSchema(OleDbConnection Conn)
        {
            OleDbCommand dbCommand = new OleDbCommand();
            // WHERE 1=0 returns no rows, so Fill builds only the column layout of the table.
            dbCommand.CommandText = "SELECT * FROM Powiazania WHERE 1=0";
            dbCommand.CommandType = CommandType.Text;

            DataSet dsSchema = DataBase.FillsDataSet(new DataSet(), dbCommand, Conn);
            // Checking the column count first lets the && chain stop before Columns[1] is read. A
            // one-column table therefore gives false instead of an exception.
            bool bOK = dsSchema.Tables[0].Columns.Count >= 2;

            //warunki
            bOK = bOK && dsSchema.Tables[0].Columns[0].ColumnName == "IDNak";
            bOK = bOK && dsSchema.Tables[0].Columns[0].DataType == System.Type.GetType("System.Int32");
            bOK = bOK && dsSchema.Tables[0].Columns[1].ColumnName == "IDNakWyn";
            bOK = bOK && dsSchema.Tables[0].Columns[1].DataType == System.Type.GetType("System.Int32");

            return bOK;
        }
    }
}
