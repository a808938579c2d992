/*
 * Maps one row of FakturyPoz: a position linked to an invoice through IDFaktury and to a
 * NakladyWyn row through IDNakWyn, with quantity, price and value. Instances are written with
 * Insert and Update, removed with Delete or DeleteBy, and reloaded by ID with Select, all through
 * DataBase with parameters added in placeholder order. CreateFakturaPoz is a static shortcut that
 * inserts without Cena. CheckDBSchema verifies the names and types of the table's first seven
 * columns.
 */
using System;

namespace Wykonawca
{
    public class CFakturaPoz
    {
        /// <summary>
        /// Stays 0 until Insert or CreateFakturaPoz stores the generated key. Update, Delete and
        /// DeleteBy reject 0.
        /// </summary>
        public int ID;
        public int IDFaktury;
        /// <summary>
        /// Written with the declared parameter length LpSize.
        /// </summary>
        public string Lp;
        public int IDNakWyn;
        public double Ilosc;
        /// <summary>
        /// Neither constructor sets it, so it keeps the field default of 0 unless it is assigned or
        /// loaded by Select.
        /// </summary>
        public double Cena;
        public double Wartosc;
        
        public CFakturaPoz()
        {
            this.ID = 0;
            this.IDFaktury = 0;
            this.Lp = String.Empty;
            this.IDNakWyn = 0;
            this.Ilosc = 0;
            this.Wartosc = 0;
        }
        public CFakturaPoz(int iNewID, int iNewIDFaktury, string strNewLp, int iNewIDNakWyn, double dNewIlosc, double dNewWartosc)
        {
            this.ID = iNewID;
            this.IDFaktury = iNewIDFaktury;
            this.Lp = strNewLp;
            this.IDNakWyn = iNewIDNakWyn;
            this.Ilosc = dNewIlosc;
            this.Wartosc = dNewWartosc;
        }

        /// <summary>
        /// Inserts a position with five columns, leaving Cena out of the INSERT, and returns an
        /// object holding the new key and the given values. Its Cena is 0 from the field default.
        /// Wartosc is stored as passed and is not computed from Ilosc.
        /// </summary>
        public static CFakturaPoz CreateFakturaPoz(int iNewIDFaktury, string strNewLp, int iNewIDNakWyn, double dNewIlosc, double dNewWartosc)
        {
            System.Data.OleDb.OleDbCommand cmdCreateFakturaPoz = new System.Data.OleDb.OleDbCommand();
            cmdCreateFakturaPoz.CommandText = "INSERT INTO FakturyPoz (IDFaktury, Lp, IDNakWyn, Ilosc, Wartosc) VALUES(@IDFaktury, @Lp, @IDNakWyn, @Ilosc, @Wartosc)";
            cmdCreateFakturaPoz.Parameters.Add(new System.Data.OleDb.OleDbParameter("@IDFaktury", System.Data.OleDb.OleDbType.Integer)).Value = iNewIDFaktury;
            // OleDb binds these by position, so each Add must follow the order of the column
            // placeholders.
            cmdCreateFakturaPoz.Parameters.Add(new System.Data.OleDb.OleDbParameter("@Lp", System.Data.OleDb.OleDbType.VarChar, LpSize)).Value = strNewLp;
            cmdCreateFakturaPoz.Parameters.Add(new System.Data.OleDb.OleDbParameter("@IDNakWyn", System.Data.OleDb.OleDbType.Integer)).Value = iNewIDNakWyn;
            cmdCreateFakturaPoz.Parameters.Add(new System.Data.OleDb.OleDbParameter("@Ilosc", System.Data.OleDb.OleDbType.Double)).Value = dNewIlosc;
            cmdCreateFakturaPoz.Parameters.Add(new System.Data.OleDb.OleDbParameter("@Wartosc", System.Data.OleDb.OleDbType.Double)).Value = dNewWartosc;
            DataBase.ExecuteNonQuery(cmdCreateFakturaPoz);
            // Taken right after the insert, so it is the key of this new position.
            int iNewID = DataBase.GetInsertedID();

            CFakturaPoz NewFakturaPoz = new CFakturaPoz(iNewID, iNewIDFaktury, strNewLp, iNewIDNakWyn, dNewIlosc, dNewWartosc);

            return NewFakturaPoz;
        }
        /// <summary>
        /// Unlike CreateFakturaPoz, this also writes Cena, then stores the new key in ID. Values
        /// are sent as held, and Wartosc is not derived here from Ilosc and Cena.
        /// </summary>
        public void Insert()
        {
            System.Data.OleDb.OleDbCommand cmdInsert = new System.Data.OleDb.OleDbCommand();
            cmdInsert.CommandText = "INSERT INTO FakturyPoz (IDFaktury, Lp, IDNakWyn, Ilosc, Cena, Wartosc) VALUES(@IDFaktury, @Lp, @IDNakWyn, @Ilosc, @Cena, @Wartosc)";
            cmdInsert.Parameters.Add(new System.Data.OleDb.OleDbParameter("@IDFaktury", System.Data.OleDb.OleDbType.Integer)).Value = this.IDFaktury;
            cmdInsert.Parameters.Add(new System.Data.OleDb.OleDbParameter("@Lp", System.Data.OleDb.OleDbType.VarChar, LpSize)).Value = this.Lp;
            cmdInsert.Parameters.Add(new System.Data.OleDb.OleDbParameter("@IDNakWyn", System.Data.OleDb.OleDbType.Integer)).Value = this.IDNakWyn;
            cmdInsert.Parameters.Add(new System.Data.OleDb.OleDbParameter("@Ilosc", System.Data.OleDb.OleDbType.Double)).Value = this.Ilosc;
            cmdInsert.Parameters.Add(new System.Data.OleDb.OleDbParameter("@Cena", System.Data.OleDb.OleDbType.Double)).Value = this.Cena;
            cmdInsert.Parameters.Add(new System.Data.OleDb.OleDbParameter("@Wartosc", System.Data.OleDb.OleDbType.Double)).Value = this.Wartosc;
            DataBase.ExecuteNonQuery(cmdInsert);

            this.ID = DataBase.GetInsertedID();
        }
        /// <summary>
        /// Overwrites every column of the row with this ID, including IDFaktury, so it can also
        /// move a position to another invoice.
        /// </summary>
        public void Update()
        {
           if (this.ID == 0)
           {
              throw new System.Exception("Nie określono ID");
           }
            System.Data.OleDb.OleDbCommand cmdUpdate = new System.Data.OleDb.OleDbCommand();
            cmdUpdate.CommandText = "UPDATE FakturyPoz SET IDFaktury=@IDFaktury, Lp=@Lp, IDNakWyn=@IDNakWyn, Ilosc=@Ilosc, Cena=@Cena, Wartosc=@Wartosc WHERE ID=@ID";
            cmdUpdate.Parameters.Add(new System.Data.OleDb.OleDbParameter("@IDFaktury", System.Data.OleDb.OleDbType.Integer)).Value = this.IDFaktury;
            cmdUpdate.Parameters.Add(new System.Data.OleDb.OleDbParameter("@Lp", System.Data.OleDb.OleDbType.VarChar, LpSize)).Value = this.Lp;
            cmdUpdate.Parameters.Add(new System.Data.OleDb.OleDbParameter("@IDNakWyn", System.Data.OleDb.OleDbType.Integer)).Value = this.IDNakWyn;
            cmdUpdate.Parameters.Add(new System.Data.OleDb.OleDbParameter("@Ilosc", System.Data.OleDb.OleDbType.Double)).Value = this.Ilosc;
            cmdUpdate.Parameters.Add(new System.Data.OleDb.OleDbParameter("@Cena", System.Data.OleDb.OleDbType.Double)).Value = this.Cena;
            cmdUpdate.Parameters.Add(new System.Data.OleDb.OleDbParameter("@Wartosc", System.Data.OleDb.OleDbType.Double)).Value = this.Wartosc;
            // @ID comes last to match the WHERE placeholder after the SET list.
            cmdUpdate.Parameters.Add(new System.Data.OleDb.OleDbParameter("@ID", System.Data.OleDb.OleDbType.Integer)).Value = this.ID;
            DataBase.ExecuteNonQuery(cmdUpdate);
        }
        /// <summary>
        /// Deletes only this position. The invoice header and the other positions are untouched.
        /// </summary>
        public void Delete()
        {
            if (this.ID == 0)
            {
                throw new System.Exception("Nie określono ID");
            }
            System.Data.OleDb.OleDbCommand cmdDelete = new System.Data.OleDb.OleDbCommand();
            cmdDelete.CommandText = "DELETE FROM FakturyPoz WHERE ID=@ID";
            cmdDelete.Parameters.Add(new System.Data.OleDb.OleDbParameter("@ID", System.Data.OleDb.OleDbType.Integer)).Value = this.ID;
            DataBase.ExecuteNonQuery(cmdDelete);
        }
        /// <summary>
        /// Same delete by key for callers without an instance. Throws on 0.
        /// </summary>
        public static void DeleteBy(int ID)
        {
            if (ID == 0)
            {
                throw new System.Exception("Nie określono ID");
            }
            System.Data.OleDb.OleDbCommand cmdDelete = new System.Data.OleDb.OleDbCommand();
            cmdDelete.CommandText = "DELETE FROM FakturyPoz WHERE ID=@ID";
            cmdDelete.Parameters.Add(new System.Data.OleDb.OleDbParameter("@ID", System.Data.OleDb.OleDbType.Integer)).Value = ID;
            DataBase.ExecuteNonQuery(cmdDelete);
        }

        /// <summary>
        /// Reloads all fields for the current ID and changes nothing if no row exists. Cena is the
        /// one column not written by CreateFakturaPoz, and only it is checked for DBNull. The other
        /// casts expect non-null values of the exact types.
        /// </summary>
        public void Select()
        {
            System.Data.OleDb.OleDbCommand cmdSelect = new System.Data.OleDb.OleDbCommand();
            cmdSelect.CommandText = "SELECT * FROM FakturyPoz WHERE ID=" + this.ID.ToString();
            cmdSelect.CommandType = System.Data.CommandType.Text;

            System.Data.DataSet FKNas = DataBase.FillsDataSet(new System.Data.DataSet(), cmdSelect);
            System.Data.DataView dv = FKNas.Tables[0].DefaultView;

            if (dv.Count > 0)
            {
                System.Data.DataRowView drv = dv[0];

                this.IDFaktury = (int)drv.Row["IDFaktury"];
                this.Lp = (string)drv.Row["Lp"];
                this.IDNakWyn = (int)drv.Row["IDNakWyn"];
                this.Ilosc = (double)drv.Row["Ilosc"];
                this.Wartosc = (double)drv.Row["Wartosc"];
                // For example, a row with no Cena value loads with Cena 0, while Ilosc and Wartosc
                // keep their stored numbers.
                this.Cena = drv.Row["Cena"] == System.DBNull.Value ? 0 : (double)drv.Row["Cena"];
            }
        }

        /// <summary>
        /// Checks the columns of an empty result. It requires at least seven, in the order ID
        /// Int32, IDFaktury Int32, Lp String, IDNakWyn Int32, Ilosc Double, Cena Double, Wartosc
        /// Double. Each line reduces to bRes &amp;&amp; condition, so one failed check keeps the
        /// result false.
        /// </summary>
        public static bool CheckDBSchema(System.Data.OleDb.OleDbConnection Conn)
        {
            System.Data.OleDb.OleDbCommand cmdCheck = new System.Data.OleDb.OleDbCommand();
            cmdCheck.CommandText = "SELECT * FROM FakturyPoz WHERE 1=0";
            cmdCheck.CommandType = System.Data.CommandType.Text;
            System.Data.DataSet ds = DataBase.FillsDataSet(new System.Data.DataSet(),
                                                         cmdCheck, Conn);
            // With fewer than seven columns bRes is false here and the following &&
            // short-circuits, so the index lookups past the end are never evaluated.
            bool bRes = ds.Tables[0].Columns.Count >= 7;
            bRes = bRes && (ds.Tables[0].Columns[0].ColumnName == "ID") ? true : false;
            bRes = bRes && (ds.Tables[0].Columns[0].DataType == System.Type.GetType("System.Int32")) ? true : false;
            bRes = bRes && (ds.Tables[0].Columns[1].ColumnName == "IDFaktury") ? true : false;
            bRes = bRes && (ds.Tables[0].Columns[1].DataType == System.Type.GetType("System.Int32")) ? true : false;
            bRes = bRes && (ds.Tables[0].Columns[2].ColumnName == "Lp") ? true : false;
            bRes = bRes && (ds.Tables[0].Columns[2].DataType == System.Type.GetType("System.String")) ? true : false;
            bRes = bRes && (ds.Tables[0].Columns[3].ColumnName == "IDNakWyn") ? true : false;
            bRes = bRes && (ds.Tables[0].Columns[3].DataType == System.Type.GetType("System.Int32")) ? true : false;
            bRes = bRes && (ds.Tables[0].Columns[4].ColumnName == "Ilosc") ? true : false;
            bRes = bRes && (ds.Tables[0].Columns[4].DataType == System.Type.GetType("System.Double")) ? true : false;
            bRes = bRes && (ds.Tables[0].Columns[5].ColumnName == "Cena") ? true : false;
            bRes = bRes && (ds.Tables[0].Columns[5].DataType == System.Type.GetType("System.Double")) ? true : false;
            bRes = bRes && (ds.Tables[0].Columns[6].ColumnName == "Wartosc") ? true : false;
            bRes = bRes && (ds.Tables[0].Columns[6].DataType == System.Type.GetType("System.Double")) ? true : false;

            return bRes;
        }

        /// <summary>
        /// Declared length of the Lp parameter. As a public static field, changing it affects every
        /// later write.
        /// </summary>
        public static int LpSize = 5;
    }
}
