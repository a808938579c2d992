/*
 * Plain data holder for one record with an integer ID and three strings. The default constructor
 * gives ID 0 and empty strings.
 */
using System.Data.OleDb;
using System.Windows.Forms;

namespace Wykonawca
{
	public class CBaza
	{

		public  int ID;
		public	string Nazwa;
		public	string Adres;
		public	string Plik;

		public CBaza()
		{
			ID = 0;
		 	Nazwa = string.Empty;
			Adres = string.Empty;
			Plik  = string.Empty;
		}

		public CBaza(int iNewID, string strNewNazwa, string strNewAdres, string strNewPlik)
		{
			ID = iNewID;
		 	Nazwa = strNewNazwa;
			Adres = strNewAdres;
			Plik = strNewPlik;
		}
	}
}
