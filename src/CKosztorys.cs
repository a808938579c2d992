/*
 * Holds one Kosztorysy row together with its list of CNaklad items. WczytajKosztorys reads an
 * estimate file in three passes. The first finds the program name. The second turns each "[RMS
 * ZEST n]" section into an item, merging items with the same type, name and unit and recording the
 * section numbers. The third adds the value of each other "[RMS n]" section to the item that
 * recorded n. SaveToDb then totals the values, inserts this row and inserts every item with the
 * new key. Deletion removes Powiazania rows, then Naklady rows, then the estimate row.
 */
using System;
using System.IO;
using System.Data;
using System.Collections;
using System.Data.OleDb;
using System.Text;
using System.Windows.Forms;

namespace Wykonawca
{
	public class CKosztorys
	{

		public	int ID;
		public	int IDInw;
		public	string Nazwa;
		public	string Program;
		public 	string Data;
		public	double Wartosc;
		/// <summary>
		/// Items built by DodajNaklad during parsing; SaveToDb sums and stores them.
		/// </summary>
		public	System.Collections.ArrayList m_Naklady = new ArrayList();

		public CKosztorys()
		{
			ID = 0;
			IDInw = 0;
		 	Nazwa = string.Empty;
			Program = string.Empty;
			Data = string.Empty;
			Wartosc = 0;
		}

		/// <summary>
		/// The value arrives as an int and is widened to double.
		/// </summary>
		public CKosztorys(int iNewID, int iNewIDInw, string strNewNazwa, string strNewProgram,  string strNewData, int iNewWartosc)
		{
			ID = iNewID;
			IDInw = iNewIDInw;
		 	Nazwa = strNewNazwa;
			Program = strNewProgram;
			Data = strNewData;
			Wartosc = iNewWartosc;
		}
		//************************************************************************
		//
		//************************************************************************
		public static CKosztorys CreateKosztorys(int iNewIDInw, string strNewNazwa, string strNewProgram,  string strNewData, int dNewWartosc)
		{
			// The date stays DBNull when parsing fails, because the empty catch leaves the initial
			// value in place.
			object objDate = System.DBNull.Value;
			try
			{
				objDate = System.DateTime.Parse(strNewData);
			}
			catch
			{
			}

			OleDbCommand dbCommand = new OleDbCommand();
			dbCommand.CommandText = "INSERT INTO Kosztorysy (IDInw, Nazwa,Program,Data,Wartosc) VALUES(@IDInw,@Nazwa,@Program,@Data,@Wartosc)";
			// clear all previus parameters
			dbCommand.Parameters.Clear();
			
			dbCommand.Parameters.Add(new OleDbParameter("@IDInw", OleDbType.Integer)).Value = iNewIDInw;
			dbCommand.Parameters.Add(new OleDbParameter("@Nazwa", OleDbType.VarWChar, CInwestycja.NazwaSize)).Value = strNewNazwa;
			dbCommand.Parameters.Add(new OleDbParameter("@Program", OleDbType.VarWChar, CInwestycja.OpisSize)).Value = strNewProgram;
            dbCommand.Parameters.Add(new OleDbParameter("@Data", OleDbType.Date)).Value = objDate;
			dbCommand.Parameters.Add(new OleDbParameter("@Wartosc", OleDbType.Double)).Value = dNewWartosc;


			DataBase.ExecuteNonQuery(dbCommand);
			int iNewID = DataBase.GetInsertedID();
			CKosztorys objKosztorys = new CKosztorys(iNewID, iNewIDInw, strNewNazwa, strNewProgram, strNewData, dNewWartosc);

			return objKosztorys;
		}
		//***********************************************************************************
		//dodaje nowy obiekt koszt do listy nakladow
		//***********************************************************************************
		public CNaklad DodajNaklad(int iNewIDInw, int iNewIDKoszt, string strNewTyp, string strNewNazwa,  string strNewJm, double dNewIlosc, double dNewWartosc )
		{
			// The item starts with ID 0 and exists only in m_Naklady until SaveToDb inserts it.
			CNaklad naklad = new CNaklad(0,iNewIDInw, iNewIDKoszt, strNewTyp, strNewNazwa, strNewJm, dNewIlosc, dNewWartosc);
			m_Naklady.Add(naklad);
			return naklad;
		}
		//***********************************************************************************
		//wczytuje plik z kosztorysem do bazy danych
		//***********************************************************************************
		public void WczytajKosztorys(string strFile)
		{
			// The name is the file name without its directory, and the date is today's long date
			// string, which Insert later parses.
			Nazwa = Path.GetFileName(strFile);
            Data = System.DateTime.Now.ToLongDateString();
			// The file is read as Windows code page 1250 text in all three passes.
			Encoding defencoding= Encoding.GetEncoding(1250);
			StreamReader myFile = new StreamReader(strFile,defencoding);
			string sLine = string.Empty;
			bool bIsProgFound = false;
			// First pass. After the header line, lines are read until one starts with "pr=". Its
			// text after the key, with tabs turned into spaces, becomes Program, and sLine is set
			// to null so that both loops end. For example, "pr=Name\t2" gives "Name 2". A new "["
			// section before that line throws. End of file ends the loops, and the check below
			// then throws if no program was found.
			do
			{
				sLine = myFile.ReadLine();
				if(sLine=="[KOSZTORYS ATHENASOFT]")
				{
					do
					{
						sLine = myFile.ReadLine();
						if(sLine == null) break;
 						if(sLine.IndexOf("pr=")==0)
 						{
 							sLine = sLine.Substring(3);
 							sLine=sLine.Replace("\t"," ");
 							Program = sLine;
							bIsProgFound = true;
							sLine = null;
 						}
						else if(sLine.IndexOf("[")==0)
						{
							myFile.Close();
							throw new Exception("Błąd! Nie znaleziono nazwy i wersji programu");
						}
					}while (sLine != null);
				}
			}while (sLine != null);
			myFile.Close();

			if(!bIsProgFound) throw new Exception("Błąd! Nie znaleziono nazwy i wersji programu");

			// przetwarzanie sekcji RMS ZEST
			//***********************************************************************************
			myFile = new StreamReader(strFile,defencoding);
			sLine = string.Empty;
			bool bisEnd		= false;
			bool bIsTyp		= false;
			bool bIsNazwa	= false;
			bool bIsJm		= false;
			bool bIsIlosc	= false;
			string strTyp	= string.Empty;
			string strNazwa	= string.Empty;
			string strJm	= string.Empty;
			double dIlosc	= 0;
			int iIdRMS = 0;
			// Second pass. The flags are reset for each outer line, so the four keys must all
			// appear inside one section.
			do
			{
				bisEnd		= false;
				bIsTyp		= false;
				bIsNazwa	= false;
				bIsJm		= false;
				bIsIlosc	= false;

				sLine = myFile.ReadLine();
				if(sLine == null) break;
				if(sLine.IndexOf("[RMS ZEST ")==0)
				{
					//wczytaj id RMS
					int i = sLine.IndexOf("]");
					// "[RMS ZEST " is 10 characters long, so the text from index 9 up to "]" is
					// the number with a leading space. For "[RMS ZEST 12]", i is 12 and
					// Substring(9,3) is " 12", and Convert.ToInt32 returns 12.
					sLine = sLine.Substring(9,i-9);
					iIdRMS = System.Convert.ToInt32(sLine);

					do
					{
						sLine = myFile.ReadLine();
						if(sLine == null) break;
						if(sLine.IndexOf("ty=")==0)
						{
							// Only the first character after "ty=" is kept. A type other than M or
							// S sets bisEnd, but bisEnd is tested only in the loop condition after
							// the add step below. It therefore drops the section only when fewer
							// than four keys have been seen by that point.
							strTyp = sLine.Substring(3,1);
							if((strTyp!="M") && (strTyp!="S")) bisEnd = true;
							bIsTyp = true;
						}
						if(sLine.IndexOf("na=")==0)
						{
							strNazwa = sLine.Substring(3);
							bIsNazwa = true;
						}
						if(sLine.IndexOf("jm=")==0)
						{
							strJm = sLine.Substring(3);
							// The unit is cut at the first tab, if there is one.
							int iTab = strJm.IndexOf("\t");
							if(iTab!=-1)
								strJm = strJm.Substring(0,iTab);
							bIsJm = true;
						}
						if(sLine.IndexOf("il=")==0)
						{
							// Dots are turned into commas before the text is parsed with
							// DataBase.nfiIlosc. The value is then rounded to that format's
							// NumberDecimalDigits, so with 2 digits 3.14159 becomes 3.14.
							sLine=sLine.Replace(".",",");
							dIlosc = System.Convert.ToDouble(sLine.Substring(3),DataBase.nfiIlosc);
							dIlosc = System.Math.Round(dIlosc,DataBase.nfiIlosc.NumberDecimalDigits);
							bIsIlosc = true;
						}
						// A new section header before all four keys have been read means the
						// section is incomplete, and the import fails.
						if(sLine.IndexOf("[")==0)
						{
							myFile.Close();
							throw new Exception("Błąd! Nieporawny format sekcji [RMS ZEST ]");
						}
						// When all four keys are known, the quantity is added to an item with the
						// same type, name and unit, or a new item with value 0 is created. Either
						// way the section number is recorded, and the break skips the rest of the
						// section.
						if(bIsTyp && bIsNazwa && bIsJm && bIsIlosc)
						{
							//sprawdź czy istnieje naklad o takim typie nazwie i jednostce miary jeśli tak to go powieksz o ilość
							//jeśli nie za to dodaj model
							CNaklad naklad;
							naklad = GetMatchinGroup(strTyp, strNazwa, strJm);
							if(naklad!=null)
							{
								naklad.DodajIlosc(dIlosc);
								naklad.DodajIdRMS(iIdRMS);
								break;
							}
							else
							{
								naklad = DodajNaklad(0, IDInw, strTyp, strNazwa, strJm, dIlosc, 0);
								naklad.DodajIdRMS(iIdRMS);
								break;
							}
						}
					}while((bIsTyp==false || bIsNazwa==false || bIsJm==false || bIsIlosc==false) && bisEnd==false);
				}
			}while (sLine!= null);
			myFile.Close();
			// przetwarzanie sekcji RMS ZEST
			//***********************************************************************************

			// przetwarzanie sekcji RMS 000 <. bo sa czesc prepawdo indywidualnych rms
			//***********************************************************************************
			myFile = new StreamReader(strFile,defencoding);
			sLine = string.Empty;
			double dWartosc = 0;
			bIsProgFound = false;
			do
			{
				sLine = myFile.ReadLine();
				if(sLine == null)
				{
					myFile.Close();
					return;
				}
				// ZEST headers are excluded. For "[RMS 7]", i is 6 and Substring(4,2) is " 7",
				// which converts to 7.
				if(sLine.IndexOf("[RMS ")==0 && sLine.IndexOf("[RMS ZEST")!=0)
				{
					//wczytaj id RMS
					int i = sLine.IndexOf("]");
					sLine = sLine.Substring(4,i-4);
					iIdRMS = System.Convert.ToInt32(sLine);

					do
					{
						sLine = myFile.ReadLine();
						if(sLine == null) break;
						string strCtrl = "wb=";
						// The key is "wb=", or "wa=" when DataBase.bNetto is set. The value is
						// parsed and rounded with DataBase.nfiWartosc the same way as quantities
						// are.
						if(DataBase.bNetto) strCtrl = "wa=";
						if(sLine.IndexOf(strCtrl)==0)
						{
							sLine=sLine.Replace(".",",");
							dWartosc = double.Parse(sLine.Substring(3),DataBase.nfiWartosc);
							dWartosc = System.Math.Round(dWartosc,DataBase.nfiWartosc.NumberDecimalDigits);
							CNaklad naklad = GetMatchinIdRMS(iIdRMS);
							// A section number that no item recorded in the second pass is
							// skipped, and its value is dropped.
							if(naklad == null) break;
							naklad.DodajWartosc(dWartosc);
							break;
						}
						// Reaching another section header before the value key fails the import.
						if(sLine.IndexOf("[")==0)
						{
							myFile.Close();
							throw new Exception("Błąd! Błędna sekcja RMS");
						}
					}while(sLine != null);
				}
			}while (sLine!= null);

		}
		//***********************************************************************************
		//przelicza wartość kosztorysu na podstawie wartości odpowiednich materiałów
		//***********************************************************************************
		public void PrzeliczWartosc()
		{
			// The sum of the item values; with an empty list the total is 0.
			Wartosc = 0;
			foreach(CNaklad naklad in m_Naklady)
			{
				Wartosc +=naklad.Wartosc;
			}
		}
		//***********************************************************************************
		//zapisz kosztorys do bazy danych;
		//***********************************************************************************
		public void SaveToDb()
		{
			// The total is computed before Insert so the stored row carries it. Insert must run
			// before the loop because only then is ID known for the items.
			PrzeliczWartosc();
			Insert();
			foreach(CNaklad naklad in m_Naklady)
			{
				// Both keys are set on every item just before its Insert, overwriting whatever
				// values were given while parsing.
				naklad.IDKoszt = ID;
				naklad.IDInw = IDInw;
				naklad.Insert();
			}
		}

		//***********************************************************************************
		public CNaklad GetMatchinGroup(string sTyp, string sNazwa, string sJm)
		{
			// Linear scan that returns the first item matching type, name and unit, or null.
			foreach(CNaklad naklad in m_Naklady)
			{
				if(naklad.IsMatch(sTyp,sNazwa, sJm)) return naklad;
			}
			return null;
		}
		//***********************************************************************************
		public CNaklad GetMatchinIdRMS(int iIdRMS)
		{
			// Returns the first item that recorded this section number, or null.
			foreach(CNaklad naklad in m_Naklady)
			{
				if(naklad.IsContainIdRMS(iIdRMS)) return naklad;
			}
			return null;
		}
		//***********************************************************************************
		//dodaje rekord odpowiadający temu objektowi
		//***********************************************************************************
        public void Insert()
			{
					// A date that does not parse is stored as NULL; ID receives the generated key.
					object objDate = System.DBNull.Value;
					try
					{
						objDate = System.DateTime.Parse(Data);
					}
					catch
					{
					}

					OleDbCommand dbCommand = new OleDbCommand();
					dbCommand.CommandText = "INSERT INTO Kosztorysy (IDInw,Nazwa,Program,Data,Wartosc) VALUES(@IDInw,@Nazwa,@Program,@Data,@Wartosc)";
					// clear all previus parameters
					dbCommand.Parameters.Clear();
					
					dbCommand.Parameters.Add(new OleDbParameter("@IDInw", OleDbType.Integer)).Value = IDInw;
					dbCommand.Parameters.Add(new OleDbParameter("@Nazwa", OleDbType.VarWChar, CInwestycja.NazwaSize)).Value = Nazwa;
					dbCommand.Parameters.Add(new OleDbParameter("@Program", OleDbType.VarWChar, CInwestycja.OpisSize)).Value = Program;
					dbCommand.Parameters.Add(new OleDbParameter("@Data", OleDbType.Date)).Value = objDate;
					dbCommand.Parameters.Add(new OleDbParameter("@Wartosc", OleDbType.Double)).Value = Wartosc;


					DataBase.ExecuteNonQuery(dbCommand);
					ID = DataBase.GetInsertedID();
			}

		//***********************************************************************************
		//****************************************************************************/
		public void Update()
		{
			// Parameters follow the placeholder order, with @ID last for the WHERE clause.
			if(ID==0) throw new Exception("Nie określono ID kosztorysu");

					object objDate = System.DBNull.Value;
					try
					{
						objDate = System.DateTime.Parse(Data);
					}
					catch
					{
					}

					OleDbCommand dbCommand = new OleDbCommand();
					dbCommand.CommandText = "UPDATE Kosztorysy SET IDInw=@IDInw, Nazwa=@Nazwa,Program=@Program,Data=@Data,Wartosc=@Wartosc WHERE ID=@ID";
		
					dbCommand.Parameters.Add(new OleDbParameter("@IDInw", OleDbType.Integer)).Value = IDInw;
					dbCommand.Parameters.Add(new OleDbParameter("@Nazwa", OleDbType.VarWChar, CInwestycja.NazwaSize)).Value = Nazwa;
					dbCommand.Parameters.Add(new OleDbParameter("@Program", OleDbType.VarWChar, CInwestycja.OpisSize)).Value = Program;
					dbCommand.Parameters.Add(new OleDbParameter("@Data", OleDbType.Date)).Value = objDate;
					dbCommand.Parameters.Add(new OleDbParameter("@Wartosc", OleDbType.Double)).Value = Wartosc;
					dbCommand.Parameters.Add(new OleDbParameter("@ID", OleDbType.Integer)).Value = ID;


					DataBase.ExecuteNonQuery(dbCommand);
		}

		//***********************************************************************************
		public void Delete()
		{
			// Rows are deleted from the child tables first. The Powiazania subquery needs this
			// estimate's Naklady rows to still exist, so they are deleted after it, and the
			// estimate row, whose command is built first, is deleted last.
			if(ID==0) throw new Exception("Nie określono ID kosztorysu");

			OleDbCommand dbCommand1 = new OleDbCommand();
			dbCommand1.CommandText = "DELETE FROM Kosztorysy WHERE ID=@ID";
			dbCommand1.Parameters.Add(new OleDbParameter("@ID", OleDbType.Integer)).Value = ID;

			DataBase.ExecuteNonQuery(string.Format("DELETE FROM Powiazania WHERE IDNak IN (SELECT ID FROM Naklady WHERE IDKoszt={0})",ID));
			DataBase.ExecuteNonQuery(string.Format("DELETE FROM Naklady WHERE IDKoszt={0}",ID));
			DataBase.ExecuteNonQuery(dbCommand1);
		}

		//***********************************************************************************
		//Static publics
		//***********************************************************************************
		public static void Delete(int ID)
		{
			// Same order as the instance Delete, but every statement puts the ID into the SQL text
			// and the first one finds the links through a join. The tabs inside the query are only
			// whitespace.
			if(ID==0) throw new Exception("Nie określono ID kosztorysu");

			// delete all powiazania
			string query = string.Format("DELETE FROM Powiazania WHERE IDNak IN ( SELECT IDNak FROM Powiazania\t\tINNER JOIN Naklady ON Powiazania.IDNak=Naklady.ID\t\tWHERE Naklady.IDKoszt={0})",ID);

			DataBase.ExecuteNonQuery(query);

			//delete all koszty (material nakłady)
			query = string.Format("DELETE FROM Naklady WHERE IDKoszt={0}",ID);

			DataBase.ExecuteNonQuery(query);

			query = string.Format("DELETE FROM Kosztorysy WHERE ID={0}",ID);

			DataBase.ExecuteNonQuery(query);
		}
		public static bool CheckDBSchema(OleDbConnection Conn)
		{
			OleDbCommand dbCommand = new OleDbCommand();
			// WHERE 1=0 returns no rows but still yields column names and types.
			dbCommand.CommandText = "SELECT * FROM Kosztorysy WHERE 1=0";
			dbCommand.CommandType = CommandType.Text;
			DataSet dataSet = DataBase.FillsDataSet(new DataSet(), dbCommand, Conn);


			#region sprawdzenie typów pol
			// At least six columns are required, and the first six must match name and type in
			// order. The && chain skips the indexing once a check fails.
			bool	b = dataSet.Tables[0].Columns.Count >= 6;
			b = b && dataSet.Tables[0].Columns[0].ColumnName == "ID";
			b = b && dataSet.Tables[0].Columns[0].DataType == System.Type.GetType("System.Int32");
			b = b && dataSet.Tables[0].Columns[1].ColumnName == "IDInw";
			b = b && dataSet.Tables[0].Columns[1].DataType == System.Type.GetType("System.Int32");
			b = b && dataSet.Tables[0].Columns[2].ColumnName == "Nazwa";
			b = b && dataSet.Tables[0].Columns[2].DataType == System.Type.GetType("System.String");
			b = b && dataSet.Tables[0].Columns[3].ColumnName == "Program";
			b = b && dataSet.Tables[0].Columns[3].DataType == System.Type.GetType("System.String");
			b = b && dataSet.Tables[0].Columns[4].ColumnName == "Data";
			b = b && dataSet.Tables[0].Columns[4].DataType == System.Type.GetType("System.DateTime");
			b = b && dataSet.Tables[0].Columns[5].ColumnName == "Wartosc";
			b = b && dataSet.Tables[0].Columns[5].DataType == System.Type.GetType("System.Double");

			if(!b) return false;
			#endregion

            return true;
		}
	}
}
