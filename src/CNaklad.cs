/*
 * Holds one row of the Naklady table in memory and writes it to the database through parameterized
 * OleDb commands run by DataBase.ExecuteNonQuery. A row is stored either by the static
 * CreateNaklad, which inserts and returns a new object carrying the new ID, or by Insert on an
 * existing object, which puts that ID into its own ID field. Update and Delete then need that
 * nonzero ID. IsMatch, the two Dodaj adders and the m_alIdRMS list work only in memory: they
 * compare a row by type, name and unit, add quantity and value to it, and keep a list of integer
 * RMS IDs. CheckDBSchema separately verifies the table's column layout over a given connection.
 */
using System;
using System.Collections;
using System.Data.OleDb;
using System.Data;
using System.Windows.Forms;


namespace Wykonawca
{
	/// <summary>
	/// Summary description for CNaklad.
	/// </summary>
	public class CNaklad
	{
		/// <summary>
		/// Stays 0 until the row is stored; Insert and CreateNaklad take it from
		/// DataBase.GetInsertedID, and Update and Delete throw while it is still 0.
		/// </summary>
		public int		ID;
		public int		IDInw;
		public int		IDKoszt;
		public string	Typ;		//rodzaj nakladu R/M/S/K
		public string	Nazwa;
		public string	Jm;
		public double	Ilosc;
		public double	Wartosc;		//wartosc w PLN

		/// <summary>
		/// Holds boxed int values added by DodajIdRMS; duplicates are kept, and no method in this
		/// class writes the list to the database.
		/// </summary>
		public ArrayList m_alIdRMS;	//powiazane ID RMS


		/// <summary>
		/// Starts an unsaved, empty row: ID 0 and empty strings rather than null, so IsMatch and
		/// the string parameters never get null from this constructor.
		/// </summary>
		public CNaklad()
		{
			m_alIdRMS		=	new ArrayList();

			ID				= 0;
			IDInw			= 0;
			IDKoszt			= 0;
			Typ				= string.Empty;
			Nazwa			= string.Empty;
			Jm				= string.Empty;
			Ilosc			= 0;
			Wartosc			= 0;
		}


		/// <summary>
		/// Copies every argument as given, with no checks; CreateNaklad uses it to build the
		/// returned object after the insert. The RMS ID list always starts empty here.
		/// </summary>
		public CNaklad(int iNewID, int iNewIDInw, int iNewIDKoszt, string strNewTyp, string strNewNazwa,
				string strNewJm, double dNewIlosc, double dNewWartosc)
		{
			ID				= iNewID;
			IDInw			= iNewIDInw;
			IDKoszt			= iNewIDKoszt;
			Typ				= strNewTyp;
			Nazwa			= strNewNazwa;
			Jm				= strNewJm;
			Ilosc			= dNewIlosc;
			Wartosc			= dNewWartosc;

			m_alIdRMS		=	new ArrayList();
		}


		/// <summary>
		/// Compares only type, name and unit with exact, case-sensitive string equality; the IDs,
		/// quantity and value are ignored. For example, a row with Typ "M", Nazwa "Cement", Jm "kg"
		/// matches ("M", "Cement", "kg") but not ("M", "cement", "kg").
		/// </summary>
		public bool IsMatch(string sTyp, string sNazwa, string sJm)
		{
			if(	sTyp == Typ && sNazwa == Nazwa && sJm == Jm )
			{
				return true;
			}

			return	false;
		}


		public void DodajIdRMS(int iIdRMS)
		{
			m_alIdRMS.Add(iIdRMS);
		}


		/// <summary>
		/// Scans the list in order and unboxes each element as int, so the list must only ever hold
		/// ints; an empty list returns false.
		/// </summary>
		public bool IsContainIdRMS(int iIdRMS)
		{
			foreach(int id in m_alIdRMS)
			{
				if(id == iIdRMS)
					return true;
			}

			return false;
		}


		/// <summary>
		/// Adds in memory only, and the database keeps the old quantity until Update runs. For
		/// example, Ilosc 2.5 plus 1.5 gives 4.0.
		/// </summary>
		public void DodajIlosc(double dIlosc)
		{
			Ilosc = Ilosc + dIlosc;
		}

		public void DodajWartosc(double dWartosc)
		{
			Wartosc = Wartosc + dWartosc;
		}

		/// <summary>
		/// Inserts a new row and then builds the object using the ID that DataBase.GetInsertedID
		/// reports right after the insert, so that call must follow the insert directly.
		/// </summary>
		static public CNaklad CreateNaklad(
				int	iNewIDInw,	int iNewIDKoszt,	string strNewTyp,	string strNewNazwa,	string strNewJm,
				double dNewIlosc, double dNewWartosc
				)
		{
			OleDbCommand	cmd;
			cmd = new OleDbCommand();

			//tworzenie nowego zapytania
			cmd.CommandText	= "INSERT INTO Naklady "+
												"(IDInw, IDKoszt, Typ, Nazwa, Jm, Ilosc, Wartosc) " +
												"VALUES" +
												"(@IDInw, @IDKoszt, @Typ, @Nazwa, @Jm, @Ilosc, @Wartosc)";

			//przypisanie wartosci parametrom
			cmd.Parameters.Add	( new OleDbParameter("@IDInw", OleDbType.Integer )).Value	= iNewIDInw;
			// OleDb binds parameters by position, not by name, so these Add calls must stay in the
			// same order as the placeholders in the VALUES list.
			cmd.Parameters.Add	( new OleDbParameter("@IDKoszt", OleDbType.Integer )).Value	= iNewIDKoszt;
			// Size caps the length of text sent for each parameter: one character for Typ, 255 for
			// Nazwa and 30 for Jm.
			cmd.Parameters.Add	( new OleDbParameter("@Typ", OleDbType.VarChar, 1 )).Value = strNewTyp;
			cmd.Parameters.Add	( new OleDbParameter("@Nazwa", OleDbType.VarChar, 255 )).Value = strNewNazwa;
			cmd.Parameters.Add	( new OleDbParameter("@Jm", OleDbType.VarChar, 30 )).Value = strNewJm;
			cmd.Parameters.Add	( new OleDbParameter("@Ilosc", OleDbType.Double )).Value = dNewIlosc;
			cmd.Parameters.Add	( new OleDbParameter("@Wartosc", OleDbType.Double )).Value = dNewWartosc;

			//wykonanie zapytania
			DataBase.ExecuteNonQuery(cmd);

			//nalezy zwrócic wskaźnik (utworzony obiekt)
			int iNewID = DataBase.GetInsertedID();
			CNaklad pNew = new CNaklad(iNewID, iNewIDInw, iNewIDKoszt, strNewTyp, strNewNazwa, strNewJm, dNewIlosc, dNewWartosc);
			return pNew;
		}



		/// <summary>
		/// Runs the same insert as CreateNaklad but takes the values from this object's fields;
		/// afterwards only ID changes on the object.
		/// </summary>
		public void Insert()
		{
			OleDbCommand	cmd;
			cmd = new OleDbCommand();

			//tworzenie nowego zapytania
			cmd.CommandText	= "INSERT INTO Naklady "+
												"(IDInw, IDKoszt, Typ, Nazwa, Jm, Ilosc, Wartosc) " +
												"VALUES" +
												"(@IDInw, @IDKoszt, @Typ, @Nazwa, @Jm, @Ilosc, @Wartosc)";

			//przypisanie wartosci parametrom
			cmd.Parameters.Add	( new OleDbParameter("@IDInw", OleDbType.Integer	)	).Value	= IDInw;
			cmd.Parameters.Add	( new OleDbParameter("@IDKoszt", OleDbType.Integer	)	).Value	= IDKoszt;
			cmd.Parameters.Add	( new OleDbParameter("@Typ", OleDbType.VarChar, 1 )		).Value	= Typ;
			cmd.Parameters.Add	( new OleDbParameter("@Nazwa", OleDbType.VarChar, 255 )	).Value	= Nazwa;
			cmd.Parameters.Add	( new OleDbParameter("@Jm", OleDbType.VarChar, 30	)	).Value	= Jm;
			cmd.Parameters.Add	( new OleDbParameter("@Ilosc", OleDbType.Double	)	).Value	= Ilosc;
			cmd.Parameters.Add	( new OleDbParameter("@Wartosc", OleDbType.Double	)	).Value	= Wartosc;
			
			//wykonanie zapytania
			DataBase.ExecuteNonQuery(cmd);
			ID = DataBase.GetInsertedID();
		}


		/// <summary>
		/// An ID of 0 means the row was never stored, so there is nothing to target; the exception
		/// is thrown before any SQL runs.
		/// </summary>
		public void Update()
		{
			if(ID == 0)
			{	throw new Exception("Nie określono ID nakładu") ;	}

			OleDbCommand	cmd;
			cmd = new OleDbCommand();

			//tworzenie nowego zapytania
			cmd.CommandText = "UPDATE Naklady SET " +
												"IDInw=@IDInw, "	+
												"IDKoszt=@IDKoszt, "	+
												"Typ=@Typ, "	+
												"Nazwa=@Nazwa, "	+
												"Jm=@Jm, "	+
												"Ilosc=@Ilosc, " +
												"Wartosc=@Wartosc " +
											"WHERE ID=@ID";

			//przypisanie wartosci parametrom
			cmd.Parameters.Add	( new OleDbParameter("@IDInw", OleDbType.Integer)	).Value = IDInw;
			cmd.Parameters.Add	( new OleDbParameter("@IDKoszt", OleDbType.Integer)	).Value = IDKoszt;
			cmd.Parameters.Add	( new OleDbParameter("@Typ", OleDbType.VarChar, 1)	).Value = Typ;
			cmd.Parameters.Add	( new OleDbParameter("@Nazwa", OleDbType.VarChar, 255)	).Value = Nazwa;
			cmd.Parameters.Add	( new OleDbParameter("@Jm", OleDbType.VarChar, 30)	).Value = Jm;
			cmd.Parameters.Add	( new OleDbParameter("@Ilosc", OleDbType.Double)	).Value = Ilosc;
			cmd.Parameters.Add	( new OleDbParameter("@Wartosc", OleDbType.Double)	).Value = Wartosc;
			// @ID is added last because it is the last placeholder in the SQL, inside WHERE.
			// Because binding is by position, moving it earlier would shift every value into the
			// wrong column.
			cmd.Parameters.Add	( new OleDbParameter("@ID", OleDbType.Integer)		).Value	= ID;
			
			//wykonanie zapytania
			DataBase.ExecuteNonQuery(cmd);

		}



		/// <summary>
		/// Removes only the Naklady row. The object keeps its ID and fields afterwards, so a later
		/// Update would target a row that no longer exists.
		/// </summary>
		public void Delete()
		{
			if(ID == 0)
			{	throw new Exception("Nie określono ID nakladu do usunięcia") ;	}

			OleDbCommand	cmd;
			cmd = new OleDbCommand();

			//tworzenie nowego zapytania
			cmd.CommandText = "DELETE FROM Naklady WHERE ID=@ID";
			cmd.Parameters.Add	( new OleDbParameter("@ID", OleDbType.Integer)	).Value	= ID;
			
			//wykonanie zapytania
			DataBase.ExecuteNonQuery(cmd);
		}


		/// <summary>
		/// The WHERE condition is always false, so only the column layout comes back, with no rows.
		/// The method returns true only when there are at least 12 columns and the first 12 have
		/// exactly the names and .NET types checked below, in that order. Extra columns after the
		/// twelfth are allowed.
		/// </summary>
		static public bool CheckDBSchema (OleDbConnection Conn)
		{
			OleDbCommand cmd = new OleDbCommand();
			cmd.CommandText	= "SELECT * FROM Naklady WHERE 1=0";
			cmd.CommandType	= CommandType.Text;

			DataSet ds = DataBase.FillsDataSet(new DataSet(), cmd, Conn);

			//ID																?
			bool	blnChkField = ds.Tables[0].Columns.Count >= 12;
			blnChkField = blnChkField && (ds.Tables[0].Columns[0].ColumnName == "ID"																);
			blnChkField = blnChkField && (ds.Tables[0].Columns[0].DataType == System.Type.GetType("System.Int32")	);

			//IDInw																?
			blnChkField = blnChkField && (ds.Tables[0].Columns[1].ColumnName == "IDInw"																);
			blnChkField = blnChkField && (ds.Tables[0].Columns[1].DataType == System.Type.GetType("System.Int32")	);

			//IDKoszt															?
			blnChkField = blnChkField && (ds.Tables[0].Columns[2].ColumnName == "IDKoszt"																);
			blnChkField = blnChkField && (ds.Tables[0].Columns[2].DataType == System.Type.GetType("System.Int32")	);

			//Typ																?
			blnChkField = blnChkField && (ds.Tables[0].Columns[3].ColumnName == "Typ"																);
			blnChkField = blnChkField && (ds.Tables[0].Columns[3].DataType == System.Type.GetType("System.String")	);

			//Nazwa																?
			blnChkField = blnChkField && (ds.Tables[0].Columns[4].ColumnName == "Nazwa"																);
			blnChkField = blnChkField && (ds.Tables[0].Columns[4].DataType == System.Type.GetType("System.String")	);

			//Indeks															?
			blnChkField = blnChkField && (ds.Tables[0].Columns[5].ColumnName == "Indeks"																);
			blnChkField = blnChkField && (ds.Tables[0].Columns[5].DataType == System.Type.GetType("System.String")	);

			//IndeksTyp															?
			blnChkField = blnChkField && (ds.Tables[0].Columns[6].ColumnName == "IndeksTyp"																);
			blnChkField = blnChkField && (ds.Tables[0].Columns[6].DataType == System.Type.GetType("System.Int32")	);

			//Jm																?
			blnChkField = blnChkField && (ds.Tables[0].Columns[7].ColumnName == "Jm"																);
			blnChkField = blnChkField && (ds.Tables[0].Columns[7].DataType == System.Type.GetType("System.String")	);

			//JmKod																?
			blnChkField = blnChkField && (ds.Tables[0].Columns[8].ColumnName == "JmKod"																);
			blnChkField = blnChkField && (ds.Tables[0].Columns[8].DataType == System.Type.GetType("System.String")	);

			//Ilosc																?
			blnChkField = blnChkField && (ds.Tables[0].Columns[9].ColumnName == "Ilosc"																);
			blnChkField = blnChkField && (ds.Tables[0].Columns[9].DataType == System.Type.GetType("System.Double")	);

			//Cena																?
			blnChkField = blnChkField && (ds.Tables[0].Columns[10].ColumnName == "Cena"																);
			blnChkField = blnChkField && (ds.Tables[0].Columns[10].DataType == System.Type.GetType("System.Double")	);

			//Wartosc															?
			blnChkField = blnChkField && (ds.Tables[0].Columns[11].ColumnName == "Wartosc"																);
			blnChkField = blnChkField && (ds.Tables[0].Columns[11].DataType == System.Type.GetType("System.Double")	);

			return blnChkField;
		}
	}
}
