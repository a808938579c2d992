/*
 * Maps one row of the FakturyNag table to an object holding an ID, a date kept as text and a
 * number string, and gives that row create, insert, update, delete and reload operations through
 * DataBase. Each write builds an OleDbCommand and turns the Data text into a DateTime, or into
 * DBNull when it does not parse. Deleting a header also deletes the FakturyPoz and FakturyPozInne
 * rows whose IDFaktury matches. Two static checks confirm the table's leading columns and that no
 * grouped position count exceeds the limit from FMain.
 */
using System;

namespace Wykonawca
{
    public class CFakturaNag
    {
        /// <summary>
        /// Zero means the object has no database row yet. Update, Delete and DeleteBy reject it,
        /// and Insert or CreateFakturaNag replace it with the generated key.
        /// </summary>
        public int ID;
        /// <summary>
        /// Held as text. Writes parse it with DateTime.Parse, and Select fills it with the short
        /// date form of the stored value.
        /// </summary>
        public string Data;
        public string Numer;
        

        public CFakturaNag()
        {
            this.ID = 0;
            this.Data = String.Empty;
            this.Numer = String.Empty;
        }
        public CFakturaNag(int iNewID, string strNewData, string strNewNumer)
        {
            this.ID = iNewID;
            this.Data = strNewData;
            this.Numer = strNewNumer;
        }

        /// <summary>
        /// Inserts a new header and returns an object carrying the generated key. If strNewData
        /// does not parse as a date, the exception is swallowed and the column is written as
        /// DBNull, while the returned object still holds the unparsed text.
        /// </summary>
        public static CFakturaNag CreateFakturaNag(string strNewData, string strNewNumer)
        {
            // Stays DBNull unless the parse below succeeds, so an empty or malformed date string
            // gives a null column instead of an error.
            object objData = System.DBNull.Value;
            try
            {
                DateTime DT = DateTime.Parse(strNewData);
                objData = DT;
            }
            catch
            {
            }
            System.Data.OleDb.OleDbCommand cmdCreateFakturaNag = new System.Data.OleDb.OleDbCommand();
            cmdCreateFakturaNag.CommandText = "INSERT INTO FakturyNag (Data,Numer) VALUES(@Data,@Numer)";
            // OleDb binds text-command parameters by position, not by name, so the Add order must
            // follow the placeholders in the SQL.
            cmdCreateFakturaNag.Parameters.Add(new System.Data.OleDb.OleDbParameter("@Data", System.Data.OleDb.OleDbType.Date)).Value = objData;
            cmdCreateFakturaNag.Parameters.Add(new System.Data.OleDb.OleDbParameter("@Numer", System.Data.OleDb.OleDbType.VarChar, NumerSize)).Value = strNewNumer;
            DataBase.ExecuteNonQuery(cmdCreateFakturaNag);
            // Read straight after the insert, before any other command runs, to get the key of the
            // row just written.
            int iNewID = DataBase.GetInsertedID();

            CFakturaNag NewFakturaNag = new CFakturaNag(iNewID, strNewData, strNewNumer);
            return NewFakturaNag;
        }
        /// <summary>
        /// Same steps as CreateFakturaNag, but on this instance. ID receives the new key, and Data
        /// keeps its text even when it was written as DBNull.
        /// </summary>
        public void Insert()
        {
            object objData = System.DBNull.Value;
            try
            {
                DateTime DT = DateTime.Parse(this.Data);
                objData = DT;
            }
            catch
            {
            }
            System.Data.OleDb.OleDbCommand cmdInsert = new System.Data.OleDb.OleDbCommand();
            cmdInsert.CommandText = "INSERT INTO FakturyNag (Data,Numer) VALUES(@Data,@Numer)";
            cmdInsert.Parameters.Add(new System.Data.OleDb.OleDbParameter("@Data", System.Data.OleDb.OleDbType.Date)).Value = objData;
            cmdInsert.Parameters.Add(new System.Data.OleDb.OleDbParameter("@Numer", System.Data.OleDb.OleDbType.VarChar, NumerSize)).Value = this.Numer;
            DataBase.ExecuteNonQuery(cmdInsert);

            this.ID = DataBase.GetInsertedID();
        }
        /// <summary>
        /// Writes Data and Numer back to the row with this ID. An ID of 0 throws before any SQL is
        /// sent.
        /// </summary>
        public void Update()
        {
            if (this.ID == 0)
            {
                throw new System.Exception("Nie określono ID FakturaNagu");
            }
            object objData = System.DBNull.Value;
            try
            {
                DateTime DT = DateTime.Parse(this.Data);
                objData = DT;
            }
            catch
            {
            }

            System.Data.OleDb.OleDbCommand cmdUpdate = new System.Data.OleDb.OleDbCommand();
            cmdUpdate.CommandText = "UPDATE FakturyNag SET Data=@Data,Numer=@Numer WHERE ID=@ID";
            cmdUpdate.Parameters.Add(new System.Data.OleDb.OleDbParameter("@Data", System.Data.OleDb.OleDbType.Date)).Value = objData;
            cmdUpdate.Parameters.Add(new System.Data.OleDb.OleDbParameter("@Numer", System.Data.OleDb.OleDbType.VarChar, NumerSize)).Value = this.Numer;
            // Added last because positional binding must match the WHERE placeholder that follows
            // the SET list.
            cmdUpdate.Parameters.Add(new System.Data.OleDb.OleDbParameter("@ID", System.Data.OleDb.OleDbType.Integer)).Value = this.ID;
            DataBase.ExecuteNonQuery(cmdUpdate);
        }
        /// <summary>
        /// Deletes the header first, then its FakturyPoz and FakturyPozInne rows. If one
        /// ExecuteNonQuery throws, the statements after it are not run.
        /// </summary>
        public void Delete()
        {
            if (this.ID == 0)
            {
                throw new System.Exception("Nie określono ID FakturaNagu");
            }
            System.Data.OleDb.OleDbCommand cmdDelete = new System.Data.OleDb.OleDbCommand();
            cmdDelete.CommandText = "DELETE FROM FakturyNag WHERE ID=@ID";
            cmdDelete.Parameters.Add(new System.Data.OleDb.OleDbParameter("@ID", System.Data.OleDb.OleDbType.Integer)).Value = this.ID;
            DataBase.ExecuteNonQuery(cmdDelete);

            // The same command and its single @ID parameter are reused with only the text changed,
            // so child rows are matched on IDFaktury using the header's ID.
            cmdDelete.CommandText = "DELETE FROM FakturyPoz WHERE IDFaktury=@ID";
            DataBase.ExecuteNonQuery(cmdDelete);

            cmdDelete.CommandText = "DELETE FROM FakturyPozInne WHERE IDFaktury=@ID";
            DataBase.ExecuteNonQuery(cmdDelete);
        }
        /// <summary>
        /// Static form of Delete for callers that hold only the key, with the same zero check and
        /// the same three-step order.
        /// </summary>
        public static void DeleteBy(int ID)
        {
            if (ID == 0)
            {
                throw new System.Exception("Nie określono ID FakturaNagu");
            }
            System.Data.OleDb.OleDbCommand cmdDelete = new System.Data.OleDb.OleDbCommand();
            cmdDelete.CommandText = "DELETE FROM FakturyNag WHERE ID=@ID";
            cmdDelete.Parameters.Add(new System.Data.OleDb.OleDbParameter("@ID", System.Data.OleDb.OleDbType.Integer)).Value = ID;
            DataBase.ExecuteNonQuery(cmdDelete);

            cmdDelete.CommandText = "DELETE FROM FakturyPoz WHERE IDFaktury=@ID";
            DataBase.ExecuteNonQuery(cmdDelete);

            cmdDelete.CommandText = "DELETE FROM FakturyPozInne WHERE IDFaktury=@ID";
            DataBase.ExecuteNonQuery(cmdDelete);

        }
        /// <summary>
        /// Reloads Numer and Data for the current ID. When no row matches, the fields keep their
        /// values. The integer ID is concatenated into the SQL text.
        /// </summary>
        public void Select()
        {
            System.Data.OleDb.OleDbCommand cmdSelect = new System.Data.OleDb.OleDbCommand();
            cmdSelect.CommandText = "SELECT * FROM FakturyNag WHERE ID=" + this.ID.ToString();
            cmdSelect.CommandType = System.Data.CommandType.Text;

            System.Data.DataSet ds = DataBase.FillsDataSet(new System.Data.DataSet(), cmdSelect);
            System.Data.DataView dv = ds.Tables[0].DefaultView;

            if (dv.Count > 0)
            {
                System.Data.DataRowView drv = dv[0];

                this.Numer = (string)drv.Row["Numer"];
                // ToShortDateString follows the current culture, and a later DateTime.Parse reads
                // this text back. A DBNull in Numer or Data makes these casts throw.
                this.Data = ((DateTime)drv.Row["Data"]).ToShortDateString();

            }
        }
        
        /// <summary>
        /// Reads the columns of an empty result (WHERE 1=0 returns no rows). It requires at least
        /// three columns, with the first three being ID Int32, Data DateTime and Numer String, in
        /// that order. Extra columns after them are accepted.
        /// </summary>
        public static bool CheckDBSchema(System.Data.OleDb.OleDbConnection Conn)
        {
            System.Data.OleDb.OleDbCommand cmdCheck = new System.Data.OleDb.OleDbCommand();
            cmdCheck.CommandText = "SELECT * FROM FakturyNag WHERE 1=0";
            cmdCheck.CommandType = System.Data.CommandType.Text;
            System.Data.DataSet ds = DataBase.FillsDataSet(new System.Data.DataSet(),
                                                         cmdCheck, Conn);
            // With fewer than three columns bRes is false here and every later && short-circuits,
            // so the index lookups past the end are never evaluated.
            bool bRes = ds.Tables[0].Columns.Count >= 3;
            // && binds tighter than ?:, so each line reduces to bRes && condition, and bRes stays
            // false once one check fails.
            bRes = bRes && (ds.Tables[0].Columns[0].ColumnName == "ID") ? true : false;
            bRes = bRes && (ds.Tables[0].Columns[0].DataType == System.Type.GetType("System.Int32")) ? true : false;
            bRes = bRes && (ds.Tables[0].Columns[1].ColumnName == "Data") ? true : false;
            bRes = bRes && (ds.Tables[0].Columns[1].DataType == System.Type.GetType("System.DateTime")) ? true : false;
            bRes = bRes && (ds.Tables[0].Columns[2].ColumnName == "Numer") ? true : false;
            bRes = bRes && (ds.Tables[0].Columns[2].DataType == System.Type.GetType("System.String")) ? true : false;

            return bRes;
        }

        /// <summary>
        /// Counts the FakturyPoz rows joined to NakladyWyn for each pair of invoice and IDInw.
        /// Returns false as soon as any group exceeds FMain.GetFakturyLimit(). With a limit of 10,
        /// a group of 11 rows gives false and groups of 10 pass. An empty result gives true.
        /// </summary>
        public static bool CheckFakturyCount(System.Data.OleDb.OleDbConnection Conn)
        {
            System.Data.OleDb.OleDbCommand cmdFakturaPozInne = new System.Data.OleDb.OleDbCommand();
            string strCommandText = string.Format("SELECT COUNT(*) FROM FakturyPoz INNER JOIN NakladyWyn ON FakturyPoz.IDNakWyn=NakladyWyn.ID GROUP BY FakturyPoz.IDFaktury, NakladyWyn.IDInw");
            cmdFakturaPozInne.CommandText = strCommandText;
            cmdFakturaPozInne.CommandType = System.Data.CommandType.Text;
            int iLimit = FMain.GetFakturyLimit();

            System.Data.DataSet ds = DataBase.FillsDataSet(new System.Data.DataSet(),
                                                         cmdFakturaPozInne, Conn);
            foreach (System.Data.DataRowView drv in ds.Tables[0].DefaultView)
            {
                if (((int)drv[0]) > iLimit)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Declared length of the Numer parameter in every write. Since it is a public static
        /// field, changing it affects all later commands.
        /// </summary>
        public static int NumerSize = 30;
    }
}
