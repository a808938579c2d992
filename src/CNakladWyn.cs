/*
 * Holds one row of the NakladyWyn table in memory and reads, writes and deletes it through
 * DataBase. Besides the Naklad-like fields it carries an OK flag, which the static UpdateOK can
 * also set on its own. Inserts and updates use positional OleDb parameters whose text sizes come
 * from the shared NazwaSize and JmSize fields. ID comes from DataBase.GetInsertedID after an
 * insert and must be nonzero for Update, UpdateOK and Delete. Both forms of Delete first remove
 * rows in Powiazania and FakturyPoz whose IDNakWyn equals the ID, then the NakladyWyn row. Two
 * static checks run over a given connection: one verifies the column layout, the other compares
 * per-IDInw row counts against FMain.GetNakladyLimit.
 */
using System;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Data;


namespace Wykonawca
{
	/// <summary>
	/// Summary description for CNakladWyn.
	/// </summary>
	public class CNakladWyn
	{
		//zmienne publiczne
		public int		ID;
		public int		IDInw;
		public string	Typ;		//rodzaj nakladu R/M/S/K
		public string	Nazwa;
		public string	Jm;
		public double	Ilosc;
		public double	Wartosc;	//wartosc w PLN
		/// <summary>
		/// Set by the constructor or Select, or written to the database on its own through UpdateOK
		/// without touching the other columns.
		/// </summary>
		public bool		OK;			//czy identyfikacja nakładu zakończona
//zmienne publiczne

		static public int NazwaSize = 255;
		static public int JmSize = 30;


		/// <summary>
		/// Starts an unsaved row with ID 0, empty strings, zero amounts and OK false.
		/// </summary>
		public CNakladWyn()
		{
			//inicjalizacja zmiennych publicznych
			ID				= 0;
			IDInw			= 0;
			Typ			= string.Empty;
			Nazwa			= string.Empty;
			Jm				= string.Empty;
			Ilosc			= 0;
			Wartosc		= 0;
			OK				= false;
		}


		/// <summary>
		/// Copies every argument unchecked; CreateNakladWyn uses it to return the row it just
		/// inserted.
		/// </summary>
		public CNakladWyn(int iNewID, int iNewIDInw, string strNewTyp, string strNewNazwa,
				string strNewJm, double dNewIlosc, double dNewWartosc, bool bNewOK)
		{
			ID				= iNewID;
			IDInw			= iNewIDInw;
			Typ			= strNewTyp;
			Nazwa			= strNewNazwa;
			Jm				= strNewJm;
			Ilosc			= dNewIlosc;
			Wartosc		= dNewWartosc;
			OK				= bNewOK;
		}


		/// <summary>
		/// Inserts first, then builds the object with the ID that DataBase.GetInsertedID reports
		/// right after the insert.
		/// </summary>
		static public CNakladWyn CreateNakladWyn(int	iNewIDInw,	string strNewTyp,	string strNewNazwa,
				string strNewJm, double dNewIlosc, double dNewWartosc, bool bNewOK
				)
		{
			OleDbCommand	cmd;
			cmd = new OleDbCommand();

			//tworzenie nowego zapytania
			cmd.CommandText	= "INSERT INTO NakladyWyn "+
												"(IDInw, Typ, Nazwa, Jm, Ilosc, Wartosc, OK) " +
												"VALUES" +
												"(@IDInw, @Typ, @Nazwa, @Jm, @Ilosc, @Wartosc, @OK)";

			//przypisanie wartosci parametrom
			cmd.Parameters.Add	( new OleDbParameter("@IDInw", OleDbType.Integer )).Value	= iNewIDInw;
			// Binding is by position, so the order of these Add calls must match the VALUES list:
			// IDInw, Typ, Nazwa, Jm, Ilosc, Wartosc, OK.
			cmd.Parameters.Add	( new OleDbParameter("@Typ", OleDbType.VarChar, 1 )).Value = strNewTyp;
			cmd.Parameters.Add	( new OleDbParameter("@Nazwa", OleDbType.VarChar, CNakladWyn.NazwaSize )).Value = strNewNazwa;
			cmd.Parameters.Add	( new OleDbParameter("@Jm", OleDbType.VarChar, CNakladWyn.JmSize )).Value = strNewJm;
			cmd.Parameters.Add	( new OleDbParameter("@Ilosc", OleDbType.Double )).Value = dNewIlosc;
			cmd.Parameters.Add	( new OleDbParameter("@Wartosc", OleDbType.Double )).Value = dNewWartosc;
			// OK is sent as a Boolean parameter, the same type CheckDBSchema requires for the OK
			// column.
			cmd.Parameters.Add	( new OleDbParameter("@OK", OleDbType.Boolean )).Value = bNewOK;

			//wykonanie zapytania
			DataBase.ExecuteNonQuery(cmd);

			//nalezy zwrócic wskaźnik (utworzony obiekt)
			int iNewID = DataBase.GetInsertedID();
			CNakladWyn pNew = new CNakladWyn(iNewID, iNewIDInw, strNewTyp, strNewNazwa, strNewJm, dNewIlosc, dNewWartosc, bNewOK);
			return pNew;
		}


		/// <summary>
		/// Runs the same insert as CreateNakladWyn but takes the values from this object's fields;
		/// afterwards only ID changes on the object.
		/// </summary>
		public void Insert()
		{
			OleDbCommand	cmd;
			cmd = new OleDbCommand();

			//tworzenie nowego zapytania
			cmd.CommandText	= "INSERT INTO NakladyWyn "+
												"(IDInw, Typ, Nazwa, Jm, Ilosc, Wartosc, OK) " +
												"VALUES" +
												"(@IDInw, @Typ, @Nazwa, @Jm, @Ilosc, @Wartosc, @OK)";

			//przypisanie wartosci parametrom
			cmd.Parameters.Add	( new OleDbParameter("@IDInw", OleDbType.Integer	)	).Value	= IDInw;
			cmd.Parameters.Add	( new OleDbParameter("@Typ", OleDbType.VarChar, 1 )		).Value	= Typ;
			cmd.Parameters.Add	( new OleDbParameter("@Nazwa", OleDbType.VarChar, CNakladWyn.NazwaSize )	).Value	= Nazwa;
			cmd.Parameters.Add	( new OleDbParameter("@Jm", OleDbType.VarChar, CNakladWyn.JmSize	)	).Value	= Jm;
			cmd.Parameters.Add	( new OleDbParameter("@Ilosc", OleDbType.Double	)	).Value	= Ilosc;
			cmd.Parameters.Add	( new OleDbParameter("@Wartosc", OleDbType.Double	)	).Value	= Wartosc;
			cmd.Parameters.Add	( new OleDbParameter("@OK", OleDbType.Boolean	)	).Value	= OK;
			
			//wykonanie zapytania
			DataBase.ExecuteNonQuery(cmd);
			ID = DataBase.GetInsertedID();
		}


		public void Update()
		{
			// An ID of 0 means the row was never stored; the exception is thrown before any SQL is
			// built.
			if(ID == 0)
			{	throw new Exception("Nie określono ID nakładu") ;	}

			OleDbCommand	cmd;
			cmd = new OleDbCommand();

			//tworzenie nowego zapytania
			cmd.CommandText = "UPDATE NakladyWyn SET " +
												"IDInw=@IDInw, "	+
												"Typ=@Typ, "	+
												"Nazwa=@Nazwa, "	+
												"Jm=@Jm, "	+
												"Ilosc=@Ilosc, " +
												"Wartosc=@Wartosc, " +
												"OK=@OK " +
											"WHERE ID=@ID";

			//przypisanie wartosci parametrom
			cmd.Parameters.Add	( new OleDbParameter("@IDInw", OleDbType.Integer)	).Value = IDInw;
			cmd.Parameters.Add	( new OleDbParameter("@Typ", OleDbType.VarChar, 1)		).Value = Typ;
			cmd.Parameters.Add	( new OleDbParameter("@Nazwa", OleDbType.VarChar, CNakladWyn.NazwaSize)	).Value = Nazwa;
			cmd.Parameters.Add	( new OleDbParameter("@Jm", OleDbType.VarChar, CNakladWyn.JmSize)	).Value = Jm;
			cmd.Parameters.Add	( new OleDbParameter("@Ilosc", OleDbType.Double)	).Value = Ilosc;
			cmd.Parameters.Add	( new OleDbParameter("@Wartosc", OleDbType.Double)	).Value = Wartosc;
			cmd.Parameters.Add	( new OleDbParameter("@OK", OleDbType.Boolean)	).Value = OK;
			// @ID comes last because WHERE is the last placeholder. Moving it earlier would shift
			// every positional value into the wrong column.
			cmd.Parameters.Add	( new OleDbParameter("@ID", OleDbType.Integer)		).Value	= ID;
			
			//wykonanie zapytania
			DataBase.ExecuteNonQuery(cmd);

		}

		/// <summary>
		/// Takes the row ID directly, so callers can change the flag without building or loading an
		/// object; only the OK column changes. For example, UpdateOK(7, true) updates only the row
		/// with ID 7. It follows the same nonzero-ID rule as Update.
		/// </summary>
		static public void UpdateOK(int ID, bool bOK)
		{
			if(ID == 0)
			{	throw new Exception("Nie określono ID nakładu") ;	}

			OleDbCommand	cmd;
			cmd = new OleDbCommand();

			//tworzenie nowego zapytania
			cmd.CommandText = "UPDATE NakladyWyn SET OK=@OK "+	"WHERE ID=@ID";

			//przypisanie wartosci parametrom
			cmd.Parameters.Add	( new OleDbParameter("@OK", OleDbType.Boolean)	).Value = bOK;
			// The order, OK first and then ID, matches SET first and then WHERE in the SQL.
			cmd.Parameters.Add	( new OleDbParameter("@ID", OleDbType.Integer)		).Value	= ID;
			
			//wykonanie zapytania
			DataBase.ExecuteNonQuery(cmd);
		}


		/// <summary>
		/// Deletes the rows in Powiazania and FakturyPoz that point at this ID through IDNakWyn
		/// before the NakladyWyn row itself, so no rows are left pointing at a removed row. The
		/// object keeps its ID and fields afterwards.
		/// </summary>
		public void Delete()
		{
			if(ID == 0)
			{	throw new Exception("Nie określono ID NakladWynu do usunięcia") ;	}

			string strSQL;

			// usunieca powiazan
			strSQL = string.Format("DELETE FROM Powiazania WHERE Powiazania.IDNakWyn={0}", ID);
			DataBase.ExecuteNonQuery(strSQL);

			// usuniecie faktur_pozycji which reference us
			strSQL = string.Format("DELETE FROM FakturyPoz WHERE FakturyPoz.IDNakWyn={0}", ID);
			DataBase.ExecuteNonQuery(strSQL);

			// usuniecie NakladWyn
			strSQL = string.Format("DELETE FROM NakladyWyn WHERE ID={0}", ID);
			DataBase.ExecuteNonQuery(strSQL);
		}


		/// <summary>
		/// Static form for callers that hold only an ID. It runs the same three deletes in the same
		/// order, but the zero-ID error text comes from Utils.GetFormResource rather than a
		/// literal.
		/// </summary>
		static public void Delete(int ID)
		{
			if(ID == 0)
			{	throw new Exception(Utils.GetFormResource("ERR_NAKLADWYN_USUN").ToString()) ;	}

			string strSQL;

			// usunieca powiazan
			strSQL = string.Format("DELETE FROM Powiazania WHERE Powiazania.IDNakWyn={0}", ID);
			DataBase.ExecuteNonQuery(strSQL);

			// usuniecie faktur_pozycji which reference us
			strSQL = string.Format("DELETE FROM FakturyPoz WHERE FakturyPoz.IDNakWyn={0}", ID);
			DataBase.ExecuteNonQuery(strSQL);

			// usuniecie NakladWyn
			strSQL = string.Format("DELETE FROM NakladyWyn WHERE ID={0}", ID);
			DataBase.ExecuteNonQuery(strSQL);
		}


		/// <summary>
		/// Loads the row with the current ID into the fields, but never re-reads ID itself. If no
		/// row matches, every field keeps its previous value. The direct casts need non-null data:
		/// a DBNull in any column read below makes that cast throw InvalidCastException.
		/// </summary>
		public void Select()
		{
			OleDbCommand cmd = new OleDbCommand();
			cmd.CommandText	= "SELECT * FROM NakladyWyn WHERE ID=" + ID.ToString();
			cmd.CommandType	= CommandType.Text;

			DataSet		ds		= DataBase.FillsDataSet(new DataSet(), cmd);
			DataView	dw	= ds.Tables[0].DefaultView;

			if( dw.Count > 0 ){
				// Only the first row of the view is read.
				DataRowView odw	= dw[0];
				IDInw			= (int)			odw.Row["IDInw"];
				Typ				= (string)		odw.Row["Typ"];
				Nazwa			= (string)		odw.Row["Nazwa"];
				Jm				= (string)		odw.Row["Jm"];
				Ilosc			= (double)		odw.Row["Ilosc"];
				Wartosc		= (double)		odw.Row["Wartosc"];
				OK				= (bool)			odw.Row["OK"];
			}
		}


		/// <summary>
		/// Uses the same approach as the Naklad check: it reads no rows, needs at least 12 columns,
		/// and compares names and .NET types in order. Here the twelfth column must be OK of type
		/// Boolean, and the Indeks, IndeksTyp, JmKod and Cena columns are required even though no
		/// method in this class writes them.
		/// </summary>
		static public bool CheckDBSchema (OleDbConnection Conn)
		{
			OleDbCommand cmd = new OleDbCommand();
			cmd.CommandText	= "SELECT * FROM NakladyWyn WHERE 1=0";
			cmd.CommandType	= CommandType.Text;

			DataSet ds = DataBase.FillsDataSet(new DataSet(), cmd, Conn);

			//ID																?
			bool	blnChkField = ds.Tables[0].Columns.Count >= 12;
			blnChkField = blnChkField && (ds.Tables[0].Columns[0].ColumnName == "ID"																);
			blnChkField = blnChkField && (ds.Tables[0].Columns[0].DataType == System.Type.GetType("System.Int32")	);

			//IDInw																?
			blnChkField = blnChkField && (ds.Tables[0].Columns[1].ColumnName == "IDInw"																);
			blnChkField = blnChkField && (ds.Tables[0].Columns[1].DataType == System.Type.GetType("System.Int32")	);

			//Typ																?
			blnChkField = blnChkField && (ds.Tables[0].Columns[2].ColumnName == "Typ"																);
			blnChkField = blnChkField && (ds.Tables[0].Columns[2].DataType == System.Type.GetType("System.String")	);

			//Nazwa																?
			blnChkField = blnChkField && (ds.Tables[0].Columns[3].ColumnName == "Nazwa"																);
			blnChkField = blnChkField && (ds.Tables[0].Columns[3].DataType == System.Type.GetType("System.String")	);

			//Indeks															?
			blnChkField = blnChkField && (ds.Tables[0].Columns[4].ColumnName == "Indeks"																);
			blnChkField = blnChkField && (ds.Tables[0].Columns[4].DataType == System.Type.GetType("System.String")	);

			//IndeksTyp															?
			blnChkField = blnChkField && (ds.Tables[0].Columns[5].ColumnName == "IndeksTyp"																);
			blnChkField = blnChkField && (ds.Tables[0].Columns[5].DataType == System.Type.GetType("System.Int32")	);

			//Jm																?
			blnChkField = blnChkField && (ds.Tables[0].Columns[6].ColumnName == "Jm"																);
			blnChkField = blnChkField && (ds.Tables[0].Columns[6].DataType == System.Type.GetType("System.String")	);

			//JmKod																?
			blnChkField = blnChkField && (ds.Tables[0].Columns[7].ColumnName == "JmKod"															);
			blnChkField = blnChkField && (ds.Tables[0].Columns[7].DataType == System.Type.GetType("System.String")	);

			//Ilosc																?
			blnChkField = blnChkField && (ds.Tables[0].Columns[8].ColumnName == "Ilosc"															);
			blnChkField = blnChkField && (ds.Tables[0].Columns[8].DataType == System.Type.GetType("System.Double")	);

			//Cena																?
			blnChkField = blnChkField && (ds.Tables[0].Columns[9].ColumnName == "Cena"															);
			blnChkField = blnChkField && (ds.Tables[0].Columns[9].DataType == System.Type.GetType("System.Double")	);

			//Wartosc															?
			blnChkField = blnChkField && (ds.Tables[0].Columns[10].ColumnName == "Wartosc"														);
			blnChkField = blnChkField && (ds.Tables[0].Columns[10].DataType == System.Type.GetType("System.Double")	);

			//OK																?
			blnChkField = blnChkField && (ds.Tables[0].Columns[11].ColumnName == "OK"																);
			blnChkField = blnChkField && (ds.Tables[0].Columns[11].DataType == System.Type.GetType("System.Boolean")	);

			return blnChkField;
		}




		/// <summary>
		/// GROUP BY returns one count per IDInw value. The method returns false as soon as any
		/// count exceeds the limit, and true otherwise, including when the table is empty. For
		/// example, with a limit of 20, groups of 20 and 21 rows give false because 21 &gt; 20,
		/// while a group of exactly 20 passes.
		/// </summary>
		static public bool CheckNakladyCount (OleDbConnection Conn)
		{
			OleDbCommand cmd = new OleDbCommand();
			cmd.CommandText	= "SELECT COUNT(*) FROM NakladyWyn GROUP BY IDInw";
			cmd.CommandType	= CommandType.Text;

			//pobranie ilosci dozwolonych dla Wersji DEMO
			int iNakladiLimit = FMain.GetNakladyLimit();

			DataSet ds					= DataBase.FillsDataSet(new DataSet(), cmd, Conn);
			DataView dw					= ds.Tables[0].DefaultView;
			foreach (DataRowView dwr in dw)
			{
				// The cast expects COUNT(*) to arrive as Int32. The order of the groups does not
				// matter, because any single group over the limit decides the result.
				if((int)dwr[0] > iNakladiLimit)
					return false;
			}
        
			return true;		//wszystko OK - nie przekroczono limitu
		}
	}
}
