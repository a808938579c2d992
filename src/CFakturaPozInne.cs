/*
 * Maps one row of FakturyPozInne: an entry tied to an invoice through IDFaktury and to an IDInw
 * value, carrying a one-character Typ and a value. It offers create, insert, update, delete,
 * reload and schema-check operations. It also has UpdateWartosc, which changes only the value, and
 * DeleteByIDInw, which removes the entries of one IDInw and invoice having a given Typ. Every
 * command goes through DataBase, with parameters added in the order of their placeholders.
 */
using System;

namespace Wykonawca
{
    public class CFakturaPozInne
    {
        /// <summary>
        /// 0 marks an unsaved entry. Update, UpdateWartosc and Delete throw on it, and
        /// DeleteByIDInw does not use it.
        /// </summary>
        public int ID;
        public int IDFaktury;
        public int IDInw;
        /// <summary>
        /// Written as a VarChar parameter of length 1. DeleteByIDInw matches the literals 'M' and
        /// 'S'.
        /// </summary>
        public string Typ;
        public double Wartosc;
        public CFakturaPozInne()
        {
            this.ID = 0;
            this.IDFaktury = 0;
            this.IDInw = 0;
            this.Typ = string.Empty;
            this.Wartosc = 0;
        }
        public CFakturaPozInne(int iNewID,
                       int iNewIDFaktury,
                       int iNewIDInw,
                       string strNewTyp,
                       double dNewWartosc)
        {
            this.ID = iNewID;
            this.IDFaktury = iNewIDFaktury;
            this.IDInw = iNewIDInw;
            this.Typ = strNewTyp;
            this.Wartosc = dNewWartosc;
        }
        /// <summary>
        /// Inserts an entry and returns it with the key from DataBase.GetInsertedID, read right
        /// after the insert. The arguments go into the object unchanged.
        /// </summary>
        public static CFakturaPozInne CreateFakturaPozInne(int iNewIDFaktury,
                                            int iNewIDInw,
                                            string strNewTyp,
                                            double dNewWartosc)
        {
            System.Data.OleDb.OleDbCommand cmdCreateFakturaPozInne = new System.Data.OleDb.OleDbCommand();
            cmdCreateFakturaPozInne.CommandText = "INSERT INTO FakturyPozInne (IDFaktury,IDInw, Typ, Wartosc) VALUES(@IDFaktury, @IDInw, @Typ, @Wartosc)";
            cmdCreateFakturaPozInne.Parameters.Add(new System.Data.OleDb.OleDbParameter("@IDFaktury", System.Data.OleDb.OleDbType.Integer)).Value = iNewIDFaktury;
            cmdCreateFakturaPozInne.Parameters.Add(new System.Data.OleDb.OleDbParameter("@IDInw", System.Data.OleDb.OleDbType.Integer)).Value = iNewIDInw;
            // Typ is declared with length 1, so the parameter is sized for a one-character code.
            cmdCreateFakturaPozInne.Parameters.Add(new System.Data.OleDb.OleDbParameter("@Typ", System.Data.OleDb.OleDbType.VarChar, 1)).Value = strNewTyp;
            cmdCreateFakturaPozInne.Parameters.Add(new System.Data.OleDb.OleDbParameter("@Wartosc", System.Data.OleDb.OleDbType.Double)).Value = dNewWartosc;
            DataBase.ExecuteNonQuery(cmdCreateFakturaPozInne);
            int iNewID = DataBase.GetInsertedID();

            CFakturaPozInne NewFakturaPozInne = new CFakturaPozInne(iNewID,
                                                                    iNewIDFaktury,
                                                                    iNewIDInw,
                                                                    strNewTyp,
                                                                    dNewWartosc);
            return NewFakturaPozInne;
        }
        /// <summary>
        /// Same insert for this instance, storing the new key in ID afterwards.
        /// </summary>
        public void Insert()
        {
            System.Data.OleDb.OleDbCommand cmdInsert = new System.Data.OleDb.OleDbCommand();
            cmdInsert.CommandText = "INSERT INTO FakturyPozInne (IDFaktury,IDInw, Typ, Wartosc) VALUES(@IDFaktury, @IDInw, @Typ, @Wartosc)";
            cmdInsert.Parameters.Add(new System.Data.OleDb.OleDbParameter("@IDFaktury", System.Data.OleDb.OleDbType.Integer)).Value = this.IDFaktury;
            cmdInsert.Parameters.Add(new System.Data.OleDb.OleDbParameter("@IDInw", System.Data.OleDb.OleDbType.Integer)).Value = this.IDInw;
            cmdInsert.Parameters.Add(new System.Data.OleDb.OleDbParameter("@Typ", System.Data.OleDb.OleDbType.VarChar, 1)).Value = this.Typ;
            cmdInsert.Parameters.Add(new System.Data.OleDb.OleDbParameter("@Wartosc", System.Data.OleDb.OleDbType.Double)).Value = this.Wartosc;
            DataBase.ExecuteNonQuery(cmdInsert);

            this.ID = DataBase.GetInsertedID();
        }
        /// <summary>
        /// Rewrites all four data columns of the row with this ID. Throws on ID 0 before any SQL is
        /// sent.
        /// </summary>
        public void Update()
        {
           if (this.ID == 0)
           {
              throw new System.Exception("Nie określono ID");
           }
            System.Data.OleDb.OleDbCommand cmdUpdate = new System.Data.OleDb.OleDbCommand();
            cmdUpdate.CommandText = "UPDATE FakturyPozInne SET IDFaktury=@IDFaktury,IDInw=@IDInw, Typ=@Typ, Wartosc=@Wartosc WHERE ID=@ID";
            cmdUpdate.Parameters.Add(new System.Data.OleDb.OleDbParameter("@IDFaktury", System.Data.OleDb.OleDbType.Integer)).Value = this.IDFaktury;
            cmdUpdate.Parameters.Add(new System.Data.OleDb.OleDbParameter("@IDInw", System.Data.OleDb.OleDbType.Integer)).Value = this.IDInw;
            cmdUpdate.Parameters.Add(new System.Data.OleDb.OleDbParameter("@Typ", System.Data.OleDb.OleDbType.VarChar, 1)).Value = this.Typ;
            cmdUpdate.Parameters.Add(new System.Data.OleDb.OleDbParameter("@Wartosc", System.Data.OleDb.OleDbType.Double)).Value = this.Wartosc;
            // Added after the SET values because OleDb binds parameters by position and @ID is the
            // last placeholder.
            cmdUpdate.Parameters.Add(new System.Data.OleDb.OleDbParameter("@ID", System.Data.OleDb.OleDbType.Integer)).Value = this.ID;
            DataBase.ExecuteNonQuery(cmdUpdate);
        }
        /// <summary>
        /// Changes only Wartosc of the row with the given key, for callers that hold just the ID
        /// and value. Other columns stay as stored. Throws on ID 0.
        /// </summary>
        public static void UpdateWartosc(int ID, double Wartosc)
        {
            if (ID == 0)
            {
                throw new System.Exception("Nie określono ID");
            }
            System.Data.OleDb.OleDbCommand cmdUpdate = new System.Data.OleDb.OleDbCommand();
            cmdUpdate.CommandText = "UPDATE FakturyPozInne SET Wartosc=@Wartosc WHERE ID=@ID";
            // @Wartosc precedes @ID both in the SQL and in the collection, as positional binding
            // requires.
            cmdUpdate.Parameters.Add(new System.Data.OleDb.OleDbParameter("@Wartosc", System.Data.OleDb.OleDbType.Double)).Value = Wartosc;
            cmdUpdate.Parameters.Add(new System.Data.OleDb.OleDbParameter("@ID", System.Data.OleDb.OleDbType.Integer)).Value = ID;
            DataBase.ExecuteNonQuery(cmdUpdate);
        }
        public void Delete()
        {
            if (this.ID == 0)
            {
                throw new System.Exception("Nie określono ID");
            }
            System.Data.OleDb.OleDbCommand cmdDelete = new System.Data.OleDb.OleDbCommand();
            cmdDelete.CommandText = "DELETE FROM FakturyPozInne WHERE ID=@ID";
            cmdDelete.Parameters.Add(new System.Data.OleDb.OleDbParameter("@ID", System.Data.OleDb.OleDbType.Integer)).Value = this.ID;
            DataBase.ExecuteNonQuery(cmdDelete);
        }
        /// <summary>
        /// Deletes every entry for the given IDInw and invoice whose Typ is 'M' when bMateraly is
        /// true, or 'S' when false. No zero check is made. Several matching rows are all removed,
        /// and no match is not an error. Example: (7, 3, true) deletes rows with IDInw 7, IDFaktury
        /// 3 and Typ 'M'.
        /// </summary>
        public static void DeleteByIDInw(int IDInw, int IDFaktury, bool bMateraly)
        {
            System.Data.OleDb.OleDbCommand cmdDelete = new System.Data.OleDb.OleDbCommand();
            if (bMateraly)
            {
                // The type code is a literal in the SQL, so only the two IDs are parameters, added
                // below in the same order as their placeholders.
                cmdDelete.CommandText = "DELETE FROM FakturyPozInne WHERE IDInw=@IDInw AND IDFaktury=@IDFaktury AND Typ='M'";
            }
            else
            {
                cmdDelete.CommandText = "DELETE FROM FakturyPozInne WHERE IDInw=@IDInw AND IDFaktury=@IDFaktury AND Typ='S'";
            }
            cmdDelete.Parameters.Add(new System.Data.OleDb.OleDbParameter("@IDInw", System.Data.OleDb.OleDbType.Integer)).Value = IDInw;
            cmdDelete.Parameters.Add(new System.Data.OleDb.OleDbParameter("@IDFaktury", System.Data.OleDb.OleDbType.Integer)).Value = IDFaktury;
            DataBase.ExecuteNonQuery(cmdDelete);
        }

        /// <summary>
        /// Reloads the fields for the current ID and leaves them unchanged when no row matches.
        /// Each cast expects a non-null value of the exact type.
        /// </summary>
        public void Select()
        {
            System.Data.OleDb.OleDbCommand cmdSelect = new System.Data.OleDb.OleDbCommand();
            cmdSelect.CommandText = "SELECT * FROM FakturyPozInne WHERE ID=" + this.ID.ToString();
            cmdSelect.CommandType = System.Data.CommandType.Text;

            System.Data.DataSet ds = DataBase.FillsDataSet(new System.Data.DataSet(), cmdSelect);
            System.Data.DataView dv = ds.Tables[0].DefaultView;

            if (dv.Count > 0)
            {
                System.Data.DataRowView drv = dv[0];

                this.IDFaktury = (int)drv.Row["IDFaktury"];
                this.IDInw = (int)drv.Row["IDInw"];
                this.Typ = (string)drv.Row["Typ"];
                this.Wartosc = (double)drv.Row["Wartosc"];
            }
        }

        /// <summary>
        /// Reads the columns of an empty result and requires at least five: ID, IDFaktury and IDInw
        /// as Int32, then Typ as String and Wartosc as Double, in that order.
        /// </summary>
        public static bool CheckDBSchema(System.Data.OleDb.OleDbConnection Conn)
        {
            System.Data.OleDb.OleDbCommand cmdCheck = new System.Data.OleDb.OleDbCommand();
            cmdCheck.CommandText = "SELECT * FROM FakturyPozInne WHERE 1=0";
            cmdCheck.CommandType = System.Data.CommandType.Text;
            System.Data.DataSet ds = DataBase.FillsDataSet(new System.Data.DataSet(),
                                                         cmdCheck, Conn);
            // With fewer than five columns bRes is false here and each following &&
            // short-circuits, so the index lookups past the end are never made.
            bool bRes = ds.Tables[0].Columns.Count >= 5;
            // Each line parses as (bRes && condition) ? true : false, because && binds tighter
            // than ?:, so it equals bRes && condition.
            bRes = bRes && (ds.Tables[0].Columns[0].ColumnName == "ID") ? true : false;
            bRes = bRes && (ds.Tables[0].Columns[0].DataType == System.Type.GetType("System.Int32")) ? true : false;
            bRes = bRes && (ds.Tables[0].Columns[1].ColumnName == "IDFaktury") ? true : false;
            bRes = bRes && (ds.Tables[0].Columns[1].DataType == System.Type.GetType("System.Int32")) ? true : false;
            bRes = bRes && (ds.Tables[0].Columns[2].ColumnName == "IDInw") ? true : false;
            bRes = bRes && (ds.Tables[0].Columns[2].DataType == System.Type.GetType("System.Int32")) ? true : false;
            bRes = bRes && (ds.Tables[0].Columns[3].ColumnName == "Typ") ? true : false;
            bRes = bRes && (ds.Tables[0].Columns[3].DataType == System.Type.GetType("System.String")) ? true : false;
            bRes = bRes && (ds.Tables[0].Columns[4].ColumnName == "Wartosc") ? true : false;
            bRes = bRes && (ds.Tables[0].Columns[4].DataType == System.Type.GetType("System.Double")) ? true : false;

            return bRes;
        }
    }
}
