/*
 * Maps one row of the Inwestycje table to an object. Dates are kept as strings: on writing they
 * are parsed with DateTime.Parse, and any parse failure is stored as NULL. On reading, NULL
 * becomes an empty string and other dates become ToShortDateString text. Insert and
 * CreateInwestycja fill ID through DataBase.GetInsertedID. Update and Delete need that ID, and
 * Delete removes rows in several dependent tables. Static helpers check the table layout and the
 * row count on a given connection or on the default one.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;

namespace Wykonawca
{
	public class CInwestycja
	{

		/// <summary>
		/// Column lengths given to the VarWChar parameters; CKosztorys also uses them for its Nazwa
		/// and Program columns.
		/// </summary>
		public static int	NazwaSize = 50;
		public static int	OpisSize  = 255;

		/// <summary>
		/// Zero means no stored row is known; Update and Delete throw when ID is still 0.
		/// </summary>
		public  int ID;
		public	string Nazwa;
		public	string Opis;
		/// <summary>
		/// Parsed with the current culture on every write, so text that does not parse, such as an
		/// empty or malformed value, reaches the database as NULL.
		/// </summary>
		public	string DataRoz;
		public	string DataZak;
		public	int		Stan;

		public CInwestycja()
		{
			ID = 0;
		 	Nazwa = string.Empty;
			Opis = string.Empty;
			DataRoz = string.Empty;
			DataZak = string.Empty;
			Stan = 0;
		}

		public CInwestycja(int iNewID, string strNewNazwa, string strNewOpis, string strNewDataRoz, string strNewDataZak, int iNewStan)
		{
			ID = iNewID;
		 	Nazwa = strNewNazwa;
			Opis = strNewOpis;
			DataRoz = strNewDataRoz;
			DataZak = strNewDataZak;
			Stan = iNewStan;
		}
		//************************************************************************
		//
		//************************************************************************
		public static CInwestycja CreateInwestycja(string strNewNazwa, string strNewOpis, string strNewDataRoz, string strNewDataZak, int iNewStan)
		{
			// Each date starts as DBNull and is replaced only when DateTime.Parse succeeds. A null
			// string or unparseable text throws inside the try, and the catch keeps DBNull.
			object objDate1 = System.DBNull.Value;
			object objDate2 = System.DBNull.Value;
			try
			{
                objDate1 = System.DateTime.Parse(strNewDataRoz);
			}
			catch
			{
                objDate1 = System.DBNull.Value;
			}
			try
			{
                objDate2 = System.DateTime.Parse(strNewDataZak);
			}
			catch
			{
                objDate2 = System.DBNull.Value;
			}

			OleDbCommand dbCommand = new OleDbCommand();
			// OleDb binds parameters by position rather than by name, so the Add calls below must
			// follow the order of the placeholders in this text.
			dbCommand.CommandText = "INSERT INTO Inwestycje (Nazwa,Opis,DataRoz,DataZak,Stan) VALUES(@Nazwa,@Opis,@DataRoz,@DataZak,@Stan)";
			// clear all previus parameters
			dbCommand.Parameters.Clear();

			dbCommand.Parameters.Add(new OleDbParameter("@Nazwa", OleDbType.VarWChar, NazwaSize)).Value = strNewNazwa;
			dbCommand.Parameters.Add(new OleDbParameter("@Opis", OleDbType.VarWChar, OpisSize)).Value = strNewOpis;
			dbCommand.Parameters.Add(new OleDbParameter("@DataRoz", OleDbType.Date)).Value = objDate1;
			dbCommand.Parameters.Add(new OleDbParameter("@DataZak", OleDbType.Date)).Value = objDate2;
			dbCommand.Parameters.Add(new OleDbParameter("@Stan", OleDbType.Integer)).Value = iNewStan;

			// The new ID is read right after the insert. The returned object keeps the caller's
			// original date strings even where NULL was stored.
			DataBase.ExecuteNonQuery(dbCommand);
			int iNewID = DataBase.GetInsertedID();
			CInwestycja objInwestycja = new CInwestycja(iNewID, strNewNazwa, strNewOpis, strNewDataRoz, strNewDataZak, iNewStan);

			return objInwestycja;
		}
		//***********************************************************************************
		//dodaje rekord odpowiadający temu objektowi
		//***********************************************************************************
		public void Insert()
		{
			// Same steps as CreateInwestycja, but the values come from this object's fields and
			// the generated key is written back into ID.
			object objDate1 = System.DBNull.Value;
			object objDate2 = System.DBNull.Value;
			try
			{
				objDate1 = System.DateTime.Parse(DataRoz);
			}
			catch
			{
				objDate1 = System.DBNull.Value;
			}
			try
			{
				objDate2 = System.DateTime.Parse(DataZak);
			}
			catch
			{
				objDate2 = System.DBNull.Value;
			}

			OleDbCommand dbCommand = new OleDbCommand();
			dbCommand.CommandText = "INSERT INTO Inwestycje (Nazwa,Opis,DataRoz,DataZak,Stan) VALUES(@Nazwa,@Opis,@DataRoz,@DataZak,@Stan)";
			// clear all previus parameters
			dbCommand.Parameters.Clear();

			dbCommand.Parameters.Add(new OleDbParameter("@Nazwa", OleDbType.VarWChar, NazwaSize)).Value = Nazwa;
			dbCommand.Parameters.Add(new OleDbParameter("@Opis", OleDbType.VarWChar, OpisSize)).Value = Opis;
			dbCommand.Parameters.Add(new OleDbParameter("@DataRoz", OleDbType.Date)).Value = objDate1;
			dbCommand.Parameters.Add(new OleDbParameter("@DataZak", OleDbType.Date)).Value = objDate2;
			dbCommand.Parameters.Add(new OleDbParameter("@Stan", OleDbType.Integer)).Value = Stan;

			DataBase.ExecuteNonQuery(dbCommand);
			ID = DataBase.GetInsertedID();
		}

		//***********************************************************************************
		//****************************************************************************/
		public void Update()
		{
			// The @ID parameter is added last because it comes last in the statement, after the
			// SET list, and OleDb matches parameters by position.
			if(ID==0) throw new Exception("Nie określono ID inwestycji");
			object objDate1 = System.DBNull.Value;
			object objDate2 = System.DBNull.Value;
			try
			{
				objDate1 = System.DateTime.Parse(DataRoz);
			}
			catch
			{
				objDate1 = System.DBNull.Value;
			}
			try
			{
				objDate2 = System.DateTime.Parse(DataZak);
			}
			catch
			{
				objDate2 = System.DBNull.Value;
			}

			OleDbCommand dbCommand = new OleDbCommand();
			dbCommand.CommandText = "UPDATE Inwestycje SET Nazwa=@Nazwa,Opis=@Opis,DataRoz=@DataRoz,DataZak=@DataZak,Stan=@Stan WHERE ID=@ID";
			dbCommand.Parameters.Add(new OleDbParameter("@Nazwa", OleDbType.VarWChar, NazwaSize)).Value = Nazwa;
			dbCommand.Parameters.Add(new OleDbParameter("@Opis", OleDbType.VarWChar, OpisSize)).Value = Opis;
			dbCommand.Parameters.Add(new OleDbParameter("@DataRoz", OleDbType.Date)).Value = objDate1;
			dbCommand.Parameters.Add(new OleDbParameter("@DataZak", OleDbType.Date)).Value = objDate2;
			dbCommand.Parameters.Add(new OleDbParameter("@Stan", OleDbType.Integer)).Value = Stan;
			dbCommand.Parameters.Add(new OleDbParameter("@ID", OleDbType.Integer)).Value = ID;

			DataBase.ExecuteNonQuery(dbCommand);
		}

		//***********************************************************************************
		public void Delete()
		{
			// Removes the investment and everything tied to it: first its Inwestycje row, then its
			// Naklady rows, then the FakturyPoz and Powiazania rows of each of its NakladyWyn
			// rows, then its FakturyPozInne rows, and last the NakladyWyn rows themselves. The one
			// command object is reused each time with new text.
			if(ID==0) throw new Exception("Nie określono ID inwestycji");

			OleDbCommand dbCommand1 = new OleDbCommand();
			dbCommand1.CommandText = "DELETE FROM Inwestycje WHERE ID=@ID";
			dbCommand1.Parameters.Add(new OleDbParameter("@ID", OleDbType.Integer)).Value = ID;

			DataBase.ExecuteNonQuery(dbCommand1);

			dbCommand1.CommandText = "DELETE FROM Naklady WHERE IDInw=@ID";
			DataBase.ExecuteNonQuery(dbCommand1);

			// The NakladyWyn IDs are read before those rows are deleted, because the loop below
			// needs them to find the dependent invoice-line and link rows.
			dbCommand1.CommandText = "SELECT ID FROM NakladyWyn WHERE NakladyWyn.IDInw=@ID";
			DataSet dataSet = DataBase.FillsDataSet(new DataSet(), dbCommand1);
			DataView dataView = dataSet.Tables[0].DefaultView;

			foreach(DataRowView dr in dataView)
			{
				// The row ID is cast to int and put straight into the SQL text instead of using a
				// parameter.
				dbCommand1.CommandText = "DELETE FROM FakturyPoz WHERE FakturyPoz.IDNakWyn=" + ((int)dr.Row["ID"]).ToString();
				DataBase.ExecuteNonQuery(dbCommand1);

				dbCommand1.CommandText = "DELETE FROM Powiazania WHERE Powiazania.IDNakWyn=" + ((int)dr.Row["ID"]).ToString();
				DataBase.ExecuteNonQuery(dbCommand1);
			}

			dbCommand1.CommandText = "DELETE FROM FakturyPozInne WHERE IDInw=@ID";
			DataBase.ExecuteNonQuery(dbCommand1);

			dbCommand1.CommandText = "DELETE FROM NakladyWyn WHERE IDInw=@ID";
			DataBase.ExecuteNonQuery(dbCommand1);

		}

		//***********************************************************************************
		public void Select()
		{
			OleDbCommand dbCommand = new OleDbCommand();
			// The ID is put into the SQL text. If no row matches, every field except ID keeps its
			// current value.
			dbCommand.CommandText = "SELECT ID, Nazwa, Opis, DataRoz, DataZak, Stan FROM Inwestycje WHERE ID="+ID.ToString();
			dbCommand.CommandType = CommandType.Text;
			DataSet dataSet = DataBase.FillsDataSet(new DataSet(), dbCommand);
			DataView dataView = dataSet.Tables[0].DefaultView;
			if (dataView.Count>0) 
			{
				DataRowView dr = dataView[0];
				Nazwa = (string)dr.Row["Nazwa"];
				Opis = (string)dr.Row["Opis"];
				// NULL dates become empty strings; other dates use the short date format, which is
				// the form DateTime.Parse reads back on the next write.
				DataRoz = dr.Row["DataRoz"] == System.DBNull.Value ? string.Empty : ((DateTime)dr.Row["DataRoz"]).ToShortDateString();
				DataZak = dr.Row["DataZak"] == System.DBNull.Value ? string.Empty : ((DateTime)dr.Row["DataZak"]).ToShortDateString();
				Stan = (int)dr.Row["Stan"];
			}
		}

		//***********************************************************************************
		// Static methods
		//***********************************************************************************
		public static bool CheckDBSchema(OleDbConnection Conn)
		{
			OleDbCommand dbCommand = new OleDbCommand();
			// WHERE 1=0 returns no rows, but the filled table still carries the column names and
			// .NET types.
			dbCommand.CommandText = "SELECT * FROM Inwestycje WHERE 1=0";
			dbCommand.CommandType = CommandType.Text;
			DataSet dataSet = DataBase.FillsDataSet(new DataSet(), dbCommand, Conn);

			#region sprawdzenie typów pol
			// The table needs at least six columns, and the first six must match name and type in
			// this order; extra columns after them are allowed. Because each step uses &&, the
			// column indexing below only runs when the count check passes.
			bool	b = dataSet.Tables[0].Columns.Count >= 6;
			b = b && dataSet.Tables[0].Columns[0].ColumnName == "ID";
			b = b && dataSet.Tables[0].Columns[0].DataType == System.Type.GetType("System.Int32");
			b = b && dataSet.Tables[0].Columns[1].ColumnName == "Nazwa";
			b = b && dataSet.Tables[0].Columns[1].DataType == System.Type.GetType("System.String");
			b = b && dataSet.Tables[0].Columns[2].ColumnName == "Opis";
			b = b && dataSet.Tables[0].Columns[2].DataType == System.Type.GetType("System.String");
			b = b && dataSet.Tables[0].Columns[3].ColumnName == "DataRoz";
			b = b && dataSet.Tables[0].Columns[3].DataType == System.Type.GetType("System.DateTime");
			b = b && dataSet.Tables[0].Columns[4].ColumnName == "DataZak";
			b = b && dataSet.Tables[0].Columns[4].DataType == System.Type.GetType("System.DateTime");
			b = b && dataSet.Tables[0].Columns[5].ColumnName == "Stan";
			b = b && dataSet.Tables[0].Columns[5].DataType == System.Type.GetType("System.Int32");

			if(!b) return false;
			#endregion

            return true;
		}
		//***********************************************************************************
		public static bool CheckInwestCount(OleDbConnection Conn)
		{
			OleDbCommand dbCommand = new OleDbCommand();
            dbCommand.CommandText = "SELECT COUNT(*) FROM Inwestycje";

			dbCommand.CommandType = CommandType.Text;
			// The count is read on the given connection. It fails only when it is greater than
			// FMain.GetInwestLimit(): with a limit of 10, 10 rows pass and 11 fail.
			int iCount = (int)DataBase.ExecuteScalar(dbCommand, Conn);
			if(iCount > FMain.GetInwestLimit()) return false;
			return true;
		}
		//***********************************************************************************
		public static bool IsDBContainInwestycje()
		{
			OleDbCommand dbCommand = new OleDbCommand();
			dbCommand.CommandText = "SELECT Count(*) FROM Inwestycje";
			dbCommand.CommandType = CommandType.Text;
			// A null or DBNull result counts as no investments, and any positive count as some.
			object o = DataBase.ExecuteScalar(dbCommand);
			if(o == null) return false;
			if(o == System.DBNull.Value) return false;
			if((int)o > 0) return true;

			return false;
		}
	}
}
