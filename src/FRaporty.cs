/*
 * Builds and opens cost-versus-invoice reports for construction investments from a small modal
 * dialog. The constructor stores the investment ID and name, and Load replaces the designer texts
 * with localized resources and fills the report list. The OK handler runs one of two generators,
 * chosen by the selected list index. Both generators read the database through the DataBase
 * helper, compute planned costs, invoiced values and their differences and percentages, write an
 * XML file that references an XSL stylesheet into the reports directory, and open it with
 * Utils.OtworzPlik. The detailed report also calls GetKosztyPozostałe once for materials and once
 * for equipment.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Resources;
using System.Reflection;
using System.Data.OleDb;
using System.IO;

namespace Wykonawca
{
	/// <summary>
	/// Summary description for FRaporty.
	/// </summary>
	public class FRaporty : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button btnAnuluj;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		/// <summary>
		/// Item order matters: btnWybierz_Click treats index 0 as the summary report and any other
		/// index as the detailed report.
		/// </summary>
		private System.Windows.Forms.ListView lvRaporty;
		private System.Windows.Forms.Button btnWybierz;
		private System.Windows.Forms.PrintDialog printDialog1;
		private System.Windows.Forms.Label labNazwa;
		private System.Windows.Forms.Label labInwest;

		/// <summary>
		/// Created on the first call to GetFormResource and reused by every later lookup.
		/// </summary>
		private System.Resources.ResourceManager		resMenager	= null;			// menager zasobów
		// ---- prywatne pola formy
		private int IDInw = 0;			// ID inwestycji
		/// <summary>
		/// Shown in labInwest only when IDInw is non-zero, and escaped into the name attribute of
		/// the detailed report header.
		/// </summary>
		private string Nazwa = "";		// Nazwa inwestycji

		private System.ComponentModel.Container components = null;

		// konstruktor
		public FRaporty(int IDInw, string Nazwa)
		{
			// Sets the designer texts first; FRaporty_Load overwrites most of them with resource
			// strings once the form is shown.
			InitializeComponent();
			
			// pole inicjalne
			this.IDInw = IDInw;
			this.Nazwa = Nazwa;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnWybierz = new System.Windows.Forms.Button();
			this.btnAnuluj = new System.Windows.Forms.Button();
			this.lvRaporty = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.printDialog1 = new System.Windows.Forms.PrintDialog();
			this.labNazwa = new System.Windows.Forms.Label();
			this.labInwest = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// btnWybierz
			// 
			this.btnWybierz.Location = new System.Drawing.Point(220, 166);
			this.btnWybierz.Name = "btnWybierz";
			this.btnWybierz.TabIndex = 1;
			this.btnWybierz.Text = "OK";
			this.btnWybierz.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.form_KeyPress);
			this.btnWybierz.Click += new System.EventHandler(this.btnWybierz_Click);
			// 
			// btnAnuluj
			// 
			this.btnAnuluj.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnAnuluj.Location = new System.Drawing.Point(300, 166);
			this.btnAnuluj.Name = "btnAnuluj";
			this.btnAnuluj.TabIndex = 2;
			this.btnAnuluj.Text = "Anuluj";
			this.btnAnuluj.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.form_KeyPress);
			this.btnAnuluj.Click += new System.EventHandler(this.btnAnuluj_Click);
			// 
			// lvRaporty
			// 
			this.lvRaporty.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						this.columnHeader1});
			this.lvRaporty.FullRowSelect = true;
			this.lvRaporty.HideSelection = false;
			this.lvRaporty.Location = new System.Drawing.Point(8, 30);
			this.lvRaporty.MultiSelect = false;
			this.lvRaporty.Name = "lvRaporty";
			this.lvRaporty.Size = new System.Drawing.Size(366, 128);
			this.lvRaporty.TabIndex = 0;
			this.lvRaporty.View = System.Windows.Forms.View.Details;
			this.lvRaporty.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.form_KeyPress);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Nazwa raportu";
			this.columnHeader1.Width = 342;
			// 
			// labNazwa
			// 
			this.labNazwa.Location = new System.Drawing.Point(10, 4);
			this.labNazwa.Name = "labNazwa";
			this.labNazwa.Size = new System.Drawing.Size(164, 23);
			this.labNazwa.TabIndex = 3;
			this.labNazwa.Text = "Inwestycja wybrana do raportu:";
			this.labNazwa.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labInwest
			// 
			this.labInwest.Location = new System.Drawing.Point(176, 4);
			this.labInwest.Name = "labInwest";
			this.labInwest.Size = new System.Drawing.Size(198, 23);
			this.labInwest.TabIndex = 4;
			this.labInwest.Text = "<brak>";
			this.labInwest.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// FRaporty
			// 
			this.AcceptButton = this.btnWybierz;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnAnuluj;
			this.ClientSize = new System.Drawing.Size(382, 195);
			this.ControlBox = false;
			this.Controls.Add(this.labInwest);
			this.Controls.Add(this.labNazwa);
			this.Controls.Add(this.lvRaporty);
			this.Controls.Add(this.btnWybierz);
			this.Controls.Add(this.btnAnuluj);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FRaporty";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Raporty";
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.form_KeyPress);
			this.Load += new System.EventHandler(this.FRaporty_Load);
			this.ResumeLayout(false);
		}
		#endregion

		// ---------------------------------------------------------
		// Pobranie zasobu tekstowego na podstawie jego nazwy
		// w ramach bieżącej klasy
		public string GetFormResource(string resName)
		{
			// Lazy creation, so the resource set "Wykonawca.FRaportyRes" is only resolved when the
			// first string is requested; GetString returns null for a key that the resources lack.
			if(resMenager == null)
				resMenager = new ResourceManager("Wykonawca.FRaportyRes", Assembly.GetExecutingAssembly());

			return resMenager.GetString(resName);
		}

		// --------------------------------
		// Obsługa zdarzenia naciśnięcia Anuluj
		private void btnAnuluj_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		// --------------------------------
		// Wypełnienie listy rodzajów raportów
		public void FillDbList()
		{
			// BeginUpdate and EndUpdate stop the list repainting while its items are rebuilt.
			this.lvRaporty.BeginUpdate();

			// Clearing first lets the method be called again without duplicating items.
			this.lvRaporty.Items.Clear();

			this.lvRaporty.Items.Add("Podsumowanie wyników inwestycji");
			// The detailed report needs a concrete investment, so with IDInw 0 the list holds only
			// the summary item and the detailed generator cannot be reached from it.
			if(this.IDInw != 0)
				this.lvRaporty.Items.Add("Raport szczegółowy dla inwestycji");

			// Index 0 always exists after the add above, so OK works at once without a manual
			// selection.
			this.lvRaporty.Items[0].Selected = true;

			this.lvRaporty.EndUpdate();
		}

		/// <summary>
		/// The order matters here: texts are localized, the list is filled and focused, and the
		/// investment label is set last. This replaces the placeholder assigned a few lines
		/// earlier.
		/// </summary>
		private void FRaporty_Load(object sender, System.EventArgs e)
		{
			// reinicjalizacja zasobów
			this.Text = GetFormResource("FORM_TYTUL");
			this.columnHeader1.Text = GetFormResource("FORM_COL_NAZWA");
			this.btnWybierz.Text = GetFormResource("FORM_BTN_WYBIERZ");
			this.btnAnuluj.Text = GetFormResource("FORM_BTN_ANULUJ");
			this.labNazwa.Text = GetFormResource("FORM_LAB_NAZWA");
			this.labInwest.Text = GetFormResource("FORM_MSG_BRAK");

			// wypełnienie listy raportów
			this.FillDbList();

			// postawienie focusa
			this.lvRaporty.Focus();

			// ustawienia inwestycji
			if(this.IDInw != 0) 
			{
				// A non-zero ID means a specific investment was passed in, so its name replaces
				// the "none" text.
				this.labInwest.Text = this.Nazwa;
			} 
			else 
			{
				this.labInwest.Text = GetFormResource("FORM_MSG_BRAK");
			}
		}
		

		/// <summary>
		/// Returns without doing anything when nothing is selected. The dialog stays open after a
		/// report is produced, so several reports can be generated in one session.
		/// </summary>
		private void btnWybierz_Click(object sender, System.EventArgs e)
		{
			// czy są jakieś elementy
			if(this.lvRaporty.SelectedIndices.Count == 0)
				return;

			// obsługa raportu
			if(this.lvRaporty.SelectedIndices[0] == 0)	// podsumowanie
			{
				PreparePodsumowanieReport();
			}
			else	// szczegółowy
			{
				PrepareSzczegolowyReport();
			}
		}


	
		// Raport PODSUMOWANIE
		private void PreparePodsumowanieReport()
		{
			// PRZYGOTOWANIE ZAPYTAŃ
			string strPodst = "SELECT SUM(Wartosc) FROM NakladyWyn WHERE IDInw={0}";
			// Invoice positions have no investment filter of their own here; they are tied to the
			// investment through their linked NakladyWyn row.
			string strFakt = "SELECT SUM(FakturyPoz.Wartosc) FROM FakturyPoz INNER JOIN NakladyWyn ON FakturyPoz.IDNakWyn=NakladyWyn.ID WHERE NakladyWyn.IDInw={0}";
			// Other invoice values are filtered by IDInw directly and are later added to the
			// invoiced total.
			string strInne = "SELECT SUM(Wartosc) FROM FakturyPozInne WHERE IDInw={0}";

			// One command object is reused: first to load every investment ordered by name, then
			// for the scalar queries inside the loop.
			OleDbCommand cmd = new OleDbCommand();
			cmd.CommandText = "SELECT ID, Nazwa FROM Inwestycje ORDER BY Nazwa";
			cmd.CommandType = CommandType.Text;
			DataSet ds = DataBase.FillsDataSet(new DataSet(), cmd);

			// These columns are added without a type, so they hold the already formatted strings
			// rather than numbers.
			ds.Tables[0].Columns.Add("WartKoszt");
			ds.Tables[0].Columns.Add("WartFakt");
			ds.Tables[0].Columns.Add("WartWyko");
			ds.Tables[0].Columns.Add("WartProcWyko");

			// liczniki
			double _pod = 0, _fakt = 0;
			double _sumPod = 0, _sumFakt = 0;

			// GENEROWANIE WIERSZY I OBLICZANIE SUM
			DataView dv = ds.Tables[0].DefaultView;
			// Runs three scalar queries per investment: planned value, linked invoice positions
			// and other invoices.
			foreach(DataRowView drv in dv)
			{
				// pobranie wartości podstawowa i faktur dla inwestycji
				cmd.CommandText = string.Format(strPodst, (int)drv["ID"]);
				_pod = DataBase.ExecuteScalarDouble(cmd.CommandText);

				cmd.CommandText = string.Format(strFakt, (int)drv["ID"]);
				_fakt = DataBase.ExecuteScalarDouble(cmd.CommandText);

				// modyfikacja on-line "Inne" wartosci faktur
				cmd.CommandText = string.Format(strInne, (int)drv["ID"]);
				// The invoiced total combines linked invoice positions with other invoices before
				// the totals are added up.
				_fakt += DataBase.ExecuteScalarDouble(cmd.CommandText);

				// dodanie do sum
				_sumPod += _pod;
				_sumFakt += _fakt;

				// modyfikacja rekordu
				drv.Row["WartKoszt"] = _pod.ToString("N", DataBase.nfiWartosc);
				drv.Row["WartFakt"] = _fakt.ToString("N", DataBase.nfiWartosc);
				// The difference and percentage compare invoiced with planned values; for example,
				// planned 1000 and invoiced 1200 give 200 and 120.00.
				drv.Row["WartWyko"] = (_fakt - _pod).ToString("N", DataBase.nfiWartosc);
				// A zero planned value would divide by zero, so the percentage is written as 0
				// instead.
				if(_pod != 0)
					drv.Row["WartProcWyko"] = (_fakt / _pod * 100).ToString("N");
				else
					drv.Row["WartProcWyko"] = (0).ToString("N");
			} //foreach(DataRowView drv in dv)

			// PRZYGOTOWANIE NAGŁÓWKA RAPORTU
			string strToXml = "<?xml version=\"1.0\"?>\n\r" +
				"<?xml-stylesheet type=\"text/xsl\" href=\"podsumowanie.xsl\"?>\n\r" + 
				"\t<Podsumowania>\n\r" + 
				"\t\t<Podsumowanie data=\"" + System.DateTime.Now.ToString() + "\" nettobrutto=\"" + (DataBase.bNetto? "netto" : "brutto") + "\">\n\r" + 
				"\t\t\t<Inwestycje>\n\r";

			// PRZEBIEG PO WIERSZACH I GENEROWANIE XML-A
			foreach(DataRowView drv in ds.Tables[0].DefaultView)
			{
				strToXml += "\t\t\t\t<Inwestycja>\n\r";
				// The name goes inside CDATA so that characters such as & or < in it stay literal
				// in the XML.
				strToXml += "\t\t\t\t\t<Nazwa><![CDATA[" + drv["Nazwa"] + "]]></Nazwa>\n\r";
				strToXml += "\t\t\t\t\t<WartoscKoszt>" + drv["WartKoszt"] + "</WartoscKoszt>\n\r";
				strToXml += "\t\t\t\t\t<WartoscFakt>" + drv["WartFakt"] + "</WartoscFakt>\n\r";
				// The formatted strings are parsed back to pick the colour flag: kolor 0 when the
				// difference is zero or positive, 1 when it is negative. For the percentage, kolor
				// 0 means above 100, otherwise 1.
				strToXml += "\t\t\t\t\t<Wykonanie kolor=\"" + ((double.Parse(drv["WartWyko"].ToString()) >= 0)? "0": "1") + "\">" + drv["WartWyko"] + "</Wykonanie>\n\r";
				strToXml += "\t\t\t\t\t<WykonanieProc kolor=\"" + ((double.Parse(drv["WartProcWyko"].ToString()) > 100)? "0": "1") + "\">" + drv["WartProcWyko"] + "</WykonanieProc>\n\r";
				strToXml += "\t\t\t\t</Inwestycja>\n\r";
			} //foreach(DataRowView drv in ds.Tables[0].DefaultView)
 
			// PRZYGOTOWANIE SUM I STOPKI
			string strSum = _sumPod.ToString("N", DataBase.nfiWartosc);
			// The grand totals are taken from the accumulators filled in the first loop, not from
			// the formatted columns.
			string strSumFakt = _sumFakt.ToString("N", DataBase.nfiWartosc);
			string strSumWyko = (_sumFakt - _sumPod).ToString("N", DataBase.nfiWartosc);
			string strSumProcWyko;
			// The same zero guard as for each row; with no planned value at all, the total
			// percentage is 0.
			if(_sumPod != 0)
				strSumProcWyko = (_sumFakt / _sumPod * 100).ToString("N");
			else
				strSumProcWyko = (0).ToString("N");

			strToXml += "\t\t\t</Inwestycje>\n\r";
			strToXml += "\t\t<SumaWartoscKoszt>" + strSum + "</SumaWartoscKoszt>\n\r";
			strToXml += "\t\t<SumaWartoscFakt>" + strSumFakt + "</SumaWartoscFakt>\n\r";
			strToXml += "\t\t<SumaWykonanie kolor=\"" + ((double.Parse(strSumWyko) >= 0)? "0": "1") + "\">" + strSumWyko + "</SumaWykonanie>\n\r";
			strToXml += "\t\t<SumaWykonanieProc kolor=\"" + ((double.Parse(strSumProcWyko) > 100)? "0": "1") + "\">" + strSumProcWyko + "</SumaWykonanieProc>\n\r";
			strToXml += "\t</Podsumowanie>\n\r";
			strToXml += "\t</Podsumowania>";

			// GENEROWANIE PLIKU
			string path = Path.Combine(Utils.GetRaportyDir(), "Podsumowanie " + System.DateTime.Now.ToString("yyyy-MM-dd HH.mm.ss") + ".xml");

			// The file name contains the time to the second, and File.CreateText overwrites a file
			// that already has that name.
			StreamWriter sw = File.CreateText(path);
			sw.Write(strToXml);
			sw.Close();

			// URUCHOMIENIE DOMYŚLNEJ PRZEGLADARKI Z PLIKIEM RAPORTU
			Utils.OtworzPlik(path); 

		} //private void PreparePodsumowanieReport()

		// Raport SZCZEGÓŁOWY
		private void PrepareSzczegolowyReport()
		{
			// CZĘŚĆ 1 W materiały
			string strKosztyM = "SELECT * FROM NakladyWyn WHERE IDInw={0} AND Typ='M' ORDER BY Nazwa";
			// Equipment rows, Typ 'S', are processed exactly like the material rows, Typ 'M',
			// above.
			string strKosztyS = "SELECT * FROM NakladyWyn WHERE IDInw={0} AND Typ='S' ORDER BY Nazwa";
			// This query returns every invoice position of the investment, both material and
			// equipment. Each pass keeps only the positions whose IDNakWyn is found in its own
			// hashtable.
			string strFakturyM = "SELECT FakturyPoz.ID, FakturyPoz.IDNakWyn, FakturyPoz.Ilosc, FakturyPoz.Wartosc " +
				" FROM FakturyPoz INNER JOIN NakladyWyn ON FakturyPoz.IDNakWyn=NakladyWyn.ID" +
				" WHERE NakladyWyn.IDInw={0}";
			// These sums become _wrFM and _wrFS, the invoiced part of the remaining costs.
			string strInneM = "SELECT SUM(Wartosc) FROM FakturyPozInne WHERE IDInw={0} AND Typ='M'";
			string strInneS = "SELECT SUM(Wartosc) FROM FakturyPozInne WHERE IDInw={0} AND Typ='S'";
			
			// PRZYGOTOWANIE RAPORTU: POZYCJE PODSTAWOWE MATERIAŁÓW / CZĘŚĆ DANYCH
			OleDbCommand cmd = new OleDbCommand();
			cmd.CommandText = string.Format(strKosztyM, this.IDInw);
			cmd.CommandType = CommandType.Text;

			// LICZNIKI (podstawowe i pozostałe: koszty, faktury)
			double _wpCM = 0, _wpFM = 0;
			double _wrCM = 0, _wrFM = 0;
			double _wpCS = 0, _wpFS = 0;
			double _wrCS = 0, _wrFS = 0;

			// The Wartosc and Ilosc columns must come back as double, because every later read
			// unboxes them with a (double) cast.
			DataSet ds = DataBase.FillsDataSet(new DataSet(), cmd);	// wypełnianie DataSet-u

			// MODYFIKACJA TABELI PRZEZ DODANIE DANYCH POCHODNYCH
			ds.Tables[0].Columns.Add("FakturyWartosc", typeof(double));
			ds.Tables[0].Columns.Add("FakturyIlosc", typeof(double));
			ds.Tables[0].Columns.Add("WykonanieWartosc", typeof(double));
			ds.Tables[0].Columns.Add("WykonanieWartoscProc", typeof(double));
			ds.Tables[0].Columns.Add("WykonanieIlosc", typeof(double));
			ds.Tables[0].Columns.Add("WykonanieIloscProc", typeof(double));

			// PUNKTY DOSTĘPU
			System.Collections.Hashtable htM, htS;

			// WYPEŁNIENIE NOWYCH KOLUMN (ZERAMI) I TWORZENIE HashTable
			DataView dv = ds.Tables[0].DefaultView;
			// Maps each item's ID value to its row view, so invoice positions can be attached
			// without searching. The lookup uses object Equals, so it only matches when IDNakWyn
			// and ID have the same column type.
			htM = new Hashtable(dv.Count);
			foreach(DataRowView drv in dv)
			{
				// wypełnienie kolumn
				drv.Row["FakturyWartosc"] = 0;
				drv.Row["FakturyIlosc"] = 0;
				drv.Row["WykonanieWartosc"] = 0;
				drv.Row["WykonanieWartoscProc"] = 0;
				drv.Row["WykonanieIlosc"] = 0;
				drv.Row["WykonanieIloscProc"] = 0;

				// dodanie do wartości podstawowej
				_wpCM += (double)drv.Row["Wartosc"];

				// wstawienie do htM
				htM[drv.Row["ID"]] = drv;
			}

			// POBRANIE POZYCJI FAKTUR - MATERIAŁY
			cmd.CommandText = string.Format(strFakturyM, this.IDInw);
			// Loaded once and scanned twice: here for materials and again after the equipment rows
			// are loaded.
			DataSet dsF = DataBase.FillsDataSet(new DataSet(), cmd);

			// PRZEGLĄD POZYCJI FAKTUR I WPISYWANIE DO TABELI GŁÓWNEJ (DataSet)
			foreach(DataRowView drv in dsF.Tables[0].DefaultView)
			{
				// pobranie rekordu do aktualizacji
				DataRowView drvParent = (DataRowView)htM[drv.Row["IDNakWyn"]];

				// Null means the position belongs to an equipment item, or to no loaded item, so
				// it is skipped in this pass.
				if(drvParent != null)
				{
					// aktualizacja rekordu
					drvParent.Row["FakturyWartosc"] = (double)drvParent.Row["FakturyWartosc"] + (double)drv.Row["Wartosc"];
					drvParent.Row["FakturyIlosc"] = (double)drvParent.Row["FakturyIlosc"] + (double)drv.Row["Ilosc"];

					// dodanie do wartości z faktur
					_wpFM += (double)drv.Row["Wartosc"];
				} //if(drvParent != null)
			}//foreach(DataRowView drv in dsF.Tables[0].DefaultView)

			// POBRANIE WARTOŚCI INNE - MATERIAŁY
			cmd.CommandText = string.Format(strInneM, this.IDInw);
			// FakturyPozInne values for materials go into the remaining invoiced counter, not into
			// any item row.
			_wrFM = DataBase.ExecuteScalarDouble(cmd.CommandText);

			// CZĘŚĆ 2 W sprzęty
			// PRZYGOTOWANIE RAPORTU: POZYCJE PODSTAWOWE SPRZĘTU / CZĘŚĆ DANYCH
			cmd.CommandText = string.Format(strKosztyS, this.IDInw);

			// The same command object now loads the equipment items.
			DataSet dsS = DataBase.FillsDataSet(new DataSet(), cmd);	// wypełnianie DataSet-u

			// MODYFIKACJA TABELI PRZEZ DODANIE DANYCH POCHODNYCH
			dsS.Tables[0].Columns.Add("FakturyWartosc", typeof(double));
			dsS.Tables[0].Columns.Add("FakturyIlosc", typeof(double));
			dsS.Tables[0].Columns.Add("WykonanieWartosc", typeof(double));
			dsS.Tables[0].Columns.Add("WykonanieWartoscProc", typeof(double));
			dsS.Tables[0].Columns.Add("WykonanieIlosc", typeof(double));
			dsS.Tables[0].Columns.Add("WykonanieIloscProc", typeof(double));

			// WYPEŁNIENIE NOWYCH KOLUMN (ZERAMI) I TWORZENIE HashTable
			dv = dsS.Tables[0].DefaultView;
			// A separate map for equipment, so a position matches at most one of htM and htS as
			// long as IDs are unique across NakladyWyn.
			htS = new Hashtable(dv.Count);
			foreach(DataRowView drv in dv)
			{
				// wypełnienie kolumn
				drv.Row["FakturyWartosc"] = 0;
				drv.Row["FakturyIlosc"] = 0;
				drv.Row["WykonanieWartosc"] = 0;
				drv.Row["WykonanieWartoscProc"] = 0;
				drv.Row["WykonanieIlosc"] = 0;
				drv.Row["WykonanieIloscProc"] = 0;

				// dodanie do wartości podstawowej
				_wpCS += (double)drv.Row["Wartosc"];

				// wstawienie do htS
				htS[drv.Row["ID"]] = drv;
			}

			// PRZEGLĄD POZYCJI FAKTUR I WPISYWANIE DO TABELI GŁÓWNEJ (DataSet)
			foreach(DataRowView drv in dsF.Tables[0].DefaultView)
			{
				// pobranie rekordu do aktualizacji
				DataRowView drvParent = (DataRowView)htS[drv.Row["IDNakWyn"]];

				// Positions already counted for materials do not match here, because their
				// IDNakWyn is not a key in htS.
				if(drvParent != null)
				{
					// aktualizacja rekordu
					drvParent.Row["FakturyWartosc"] = (double)drvParent.Row["FakturyWartosc"] + (double)drv.Row["Wartosc"];
					drvParent.Row["FakturyIlosc"] = (double)drvParent.Row["FakturyIlosc"] + (double)drv.Row["Ilosc"];

					// dodanie do wartości z faktur
					_wpFS += (double)drv.Row["Wartosc"];
				} //if(drvParent != null)
			}//foreach(DataRowView drv in dsF.Tables[0].DefaultView)

			// POBRANIE WARTOŚCI INNE - SPRZĘTY
			cmd.CommandText = string.Format(strInneS, this.IDInw);
			// FakturyPozInne values for equipment go into the remaining invoiced counter for
			// equipment.
			_wrFS = DataBase.ExecuteScalarDouble(cmd.CommandText);

			// CZĘŚĆ 3 I GENEROWANIE RAPORTU
			// tworzenie początku raportu (nagłówek inwestycji)
			string strToXmlNag = "<?xml version=\"1.0\"?>" + 
				"<?xml-stylesheet type=\"text/xsl\" href=\"szczegolowy.xsl\"?>" +
				"<Raport><Szczegolowy nazwa=\"{0}\" data=\"{1}\" nettobrutto=\"" + (DataBase.bNetto? "netto" : "brutto") + "\">";
			
			// SecurityElement.Escape replaces XML special characters so the name is safe inside
			// the attribute quotes.
			strToXmlNag = string.Format(strToXmlNag, System.Security.SecurityElement.Escape(Nazwa), System.DateTime.Now.ToString());

			// ogólne wzory wierszy: pozycji Materiałów i Sprzętów
			string strPozMat = "<Material>\n\r" +
				"<Nazwa><![CDATA[{0}]]></Nazwa>\n\r" +
				"<Jm>{1}</Jm>\n\r" +
				"<IloscKoszt>{2}</IloscKoszt>\n\r" +
				"<WartoscKoszt>{3}</WartoscKoszt>\n\r" +
				"<IloscFakt>{4}</IloscFakt>\n\r" + 
				"<WartoscFakt>{5}</WartoscFakt>\n\r" + 
				"<IloscWykonanie kolor=\"{10}\">{6}</IloscWykonanie>\n\r" +
				"<IloscProcWykonanie kolor=\"{11}\">{7}</IloscProcWykonanie>\n\r" +
				"<WartoscWykonanie kolor=\"{12}\">{8}</WartoscWykonanie>\n\r" +
				"<WatoscProcWykonanie kolor=\"{13}\">{9}</WatoscProcWykonanie>\n\r" +
				"</Material>\n\r";

			// Placeholders 10 to 13 are the kolor flags for values 6 to 9, the same layout as the
			// material template.
			string strPozSpr = "<Sprzet>\n\r" +
				"<Nazwa><![CDATA[{0}]]></Nazwa>\n\r" +
				"<Jm>{1}</Jm>\n\r" +
				"<IloscKoszt>{2}</IloscKoszt>\n\r" +
				"<WartoscKoszt>{3}</WartoscKoszt>\n\r" +
				"<IloscFakt>{4}</IloscFakt>\n\r" + 
				"<WartoscFakt>{5}</WartoscFakt>\n\r" + 
				"<IloscWykonanie kolor=\"{10}\">{6}</IloscWykonanie>\n\r" +
				"<IloscProcWykonanie kolor=\"{11}\">{7}</IloscProcWykonanie>\n\r" +
				"<WartoscWykonanie kolor=\"{12}\">{8}</WartoscWykonanie>\n\r" +
				"<WatoscProcWykonanie kolor=\"{13}\">{9}</WatoscProcWykonanie>\n\r" +
				"</Sprzet>\n\r";

			// POZYCJE: MATERIAŁY
			strToXmlNag += "<Materialy>\n\r";
			// For each material item: quantity and value differences (invoiced minus planned) and
			// percentages. For example, Ilosc 10 and FakturyIlosc 12 give _fi 2 with kolor 0 and
			// _fiP 120 with kolor 0. A planned quantity of 0 leaves _fiP at 0, which gives kolor
			// 1.
			foreach(DataRowView drv in ds.Tables[0].DefaultView)
			{
				// zmienne
				double _fi = (double)drv.Row["FakturyIlosc"] - (double)drv.Row["Ilosc"];
				double _fiP = 0;
				if((double)drv.Row["Ilosc"] != 0)
				{
					_fiP = (double)drv.Row["FakturyIlosc"] / (double)drv.Row["Ilosc"] * 100;
				}

				double _fw = (double)drv.Row["FakturyWartosc"] - (double)drv.Row["Wartosc"];
				double _fwP = 0;
				if((double)drv.Row["Wartosc"] != 0)
				{
					_fwP = (double)drv.Row["FakturyWartosc"] / (double)drv.Row["Wartosc"] * 100;
				}
				// Nazwa is placed in CDATA; Jm is inserted as it is.
				strToXmlNag += string.Format(strPozMat, drv.Row["Nazwa"], drv.Row["Jm"], 
					((double)drv.Row["Ilosc"]).ToString("N", DataBase.nfiIlosc),
					((double)drv.Row["Wartosc"]).ToString("N", DataBase.nfiWartosc),
					((double)drv.Row["FakturyIlosc"]).ToString("N", DataBase.nfiIlosc),
					((double)drv.Row["FakturyWartosc"]).ToString("N", DataBase.nfiWartosc),
					_fi.ToString("N", DataBase.nfiIlosc),
					_fiP.ToString("N", DataBase.nfiWartosc),
					_fw.ToString("N"),
					_fwP.ToString("N", DataBase.nfiWartosc),
					(_fi > 0? "0" : "1"),
					(_fiP <= 100? "1" : "0"),
					(_fw > 0? "0" : "1"),
					(_fwP <= 100? "1" : "0")
					);
			}
			strToXmlNag += "</Materialy>\n\r";

			// POZYCJE: SPRZĘTY
			strToXmlNag += "<Sprzety>\n\r";
			// The same per-item calculation and flags as for materials, using the equipment rows
			// and template.
			foreach(DataRowView drv in dsS.Tables[0].DefaultView)
			{
				// zmienne
				double _fi = (double)drv.Row["FakturyIlosc"] - (double)drv.Row["Ilosc"];
				double _fiP = 0;
				if((double)drv.Row["Ilosc"] != 0)
				{
					_fiP = (double)drv.Row["FakturyIlosc"] / (double)drv.Row["Ilosc"] * 100;
				}

				double _fw = (double)drv.Row["FakturyWartosc"] - (double)drv.Row["Wartosc"];
				double _fwP = 0;
				if((double)drv.Row["Wartosc"] != 0)
				{
					_fwP = (double)drv.Row["FakturyWartosc"] / (double)drv.Row["Wartosc"] * 100;
				}
				strToXmlNag += string.Format(strPozSpr, drv.Row["Nazwa"], drv.Row["Jm"], 
					((double)drv.Row["Ilosc"]).ToString("N", DataBase.nfiIlosc),
					((double)drv.Row["Wartosc"]).ToString("N", DataBase.nfiWartosc),
					((double)drv.Row["FakturyIlosc"]).ToString("N", DataBase.nfiIlosc),
					((double)drv.Row["FakturyWartosc"]).ToString("N", DataBase.nfiWartosc),
					_fi.ToString("N", DataBase.nfiIlosc),
					_fiP.ToString("N", DataBase.nfiWartosc),
					_fw.ToString("N"),
					_fwP.ToString("N", DataBase.nfiWartosc),
					(_fi > 0? "0" : "1"),
					(_fiP <= 100? "1" : "0"),
					(_fw > 0? "0" : "1"),
					(_fwP <= 100? "1" : "0")
					);
			}
			strToXmlNag += "</Sprzety>\n\r";

			// CZĘŚĆ 4 TWORZENIE SEKCJI PODSUMOWANIA
			// wzór wartości poszczególnych sekcji Materiałów i Sprzętów
			string strGTMat = "<KosztMaterialyPodst>{0}</KosztMaterialyPodst>\n\r" +
				"<FaktMaterialyPodst>{1}</FaktMaterialyPodst>\n\r" + 
				"<WykonanieWartMaterialyPodst kolor=\"{12}\">{2}</WykonanieWartMaterialyPodst>\n\r" + 
				"<WykonanieWartProcMaterialyPodst kolor=\"{13}\">{3}</WykonanieWartProcMaterialyPodst>\n\r" +
				"<KosztMaterialyPozostale>{4}</KosztMaterialyPozostale>\n\r" +
				"<FaktMaterialyPozostale>{5}</FaktMaterialyPozostale>\n\r" + 
				"<WykonanieWartMaterialyPozostale kolor=\"{14}\">{6}</WykonanieWartMaterialyPozostale>\n\r" +
				"<WykonanieWartProcMaterialyPozostale kolor=\"{15}\">{7}</WykonanieWartProcMaterialyPozostale>\n\r" +
				"<KosztMaterialyRazem>{8}</KosztMaterialyRazem>\n\r" +
				"<FaktMaterialyRazem>{9}</FaktMaterialyRazem>\n\r" + 
				"<WykonanieWartMaterialyRazem kolor=\"{16}\">{10}</WykonanieWartMaterialyRazem>\n\r" +
				"<WykonanieWartProcMaterialyRazem kolor=\"{17}\">{11}</WykonanieWartProcMaterialyRazem>\n\r";

			string strGTSpr = "<KosztSprzetyPodst>{0}</KosztSprzetyPodst>\n\r" +
				"<FaktSprzetyPodst>{1}</FaktSprzetyPodst>\n\r" + 
				"<WykonanieWartSprzetyPodst kolor=\"{12}\">{2}</WykonanieWartSprzetyPodst>\n\r" + 
				"<WykonanieWartProcSprzetyPodst kolor=\"{13}\">{3}</WykonanieWartProcSprzetyPodst>\n\r" +
				"<KosztSprzetyPozostale>{4}</KosztSprzetyPozostale>\n\r" +
				"<FaktSprzetyPozostale>{5}</FaktSprzetyPozostale>\n\r" + 
				"<WykonanieWartSprzetyPozostale kolor=\"{14}\">{6}</WykonanieWartSprzetyPozostale>\n\r" +
				"<WykonanieWartProcSprzetyPozostale kolor=\"{15}\">{7}</WykonanieWartProcSprzetyPozostale>\n\r" +
				"<KosztSprzetyRazem>{8}</KosztSprzetyRazem>\n\r" +
				"<FaktSprzetyRazem>{9}</FaktSprzetyRazem>\n\r" + 
				"<WykonanieWartSprzetyRazem kolor=\"{16}\">{10}</WykonanieWartSprzetyRazem>\n\r" +
				"<WykonanieWartProcSprzetyRazem kolor=\"{17}\">{11}</WykonanieWartProcSprzetyRazem>\n\r";	

			// OBLICZENIA DODATKOWYCH KOSZTÓW
			_wrCM = GetKosztyPozostałe("M");
			// Remaining planned costs come from Naklady entries that are not linked to any
			// NakladyWyn item of this investment.
			_wrCS = GetKosztyPozostałe("S");

			// P O D S U M O W A N I E   : materiały
			double _wMat = _wpFM - _wpCM;
			// Each subtotal is invoiced minus planned, for the basic items and for the remaining
			// part.
			double _wPoz = _wrFM - _wrCM;

			double _wMatP = 0;
			// Each percentage falls back to 0 when its planned base is zero, so no division by
			// zero occurs.
			if(_wpCM != 0)
				_wMatP = _wpFM / _wpCM * 100;

			double _wPozP = 0;
			if(_wrCM != 0)
				_wPozP = _wrFM / _wrCM * 100;

			double _wRazP = 0;
			// The combined percentage uses combined sums, not the mean of the two percentages. For
			// example, planned 1000 + 500 against invoiced 900 + 700 gives 1600 / 1500 × 100 =
			// 106.67.
			if(_wpCM + _wrCM != 0)
				_wRazP = (_wpFM + _wrFM) / (_wpCM + _wrCM) * 100;

			// GENEROWANIE MATERIAŁÓW
			strToXmlNag += string.Format(strGTMat, _wpCM.ToString("N", DataBase.nfiWartosc), _wpFM.ToString("N", DataBase.nfiWartosc),
				_wMat.ToString("N", DataBase.nfiWartosc),
				_wMatP.ToString("N"),
				_wrCM.ToString("N", DataBase.nfiWartosc),
				_wrFM.ToString("N", DataBase.nfiWartosc),
				_wPoz.ToString("N", DataBase.nfiWartosc),
				_wPozP.ToString("N"),
				(_wpCM + _wrCM).ToString("N", DataBase.nfiWartosc),
				(_wpFM + _wrFM).ToString("N", DataBase.nfiWartosc),
				(_wpFM + _wrFM - (_wpCM + _wrCM)).ToString("N", DataBase.nfiWartosc),
				_wRazP.ToString("N"),
				(_wMat > 0? "0" : "1"),
				(_wMatP <= 100? "1" : "0"),
				(_wPoz > 0? "0" : "1"),
				(_wPozP <= 100? "1" : "0"),
				(_wMat + _wPoz > 0? "0" : "1"),
				(_wRazP <= 100? "1" : "0")
				);

			// P O D S U M O W A N I E   : sprzęty
			double _wSpr = _wpFS - _wpCS;
			// The equipment summary repeats the material calculation with the S counters.
			double _wSprPoz = _wrFS - _wrCS;

			double _wSprP = 0;
			// Same zero-base guard as for materials.
			if(_wpCS != 0)
				_wSprP = _wpFS / _wpCS * 100;

			double _wSprPozP = 0;
			if(_wrCS != 0)
				_wSprPozP = _wrFS / _wrCS * 100;

			double _wSprRazP = 0;
			if(_wpCS + _wrCS != 0)
				_wSprRazP = (_wpFS + _wrFS) / (_wpCS + _wrCS) * 100;

			// GENEROWANIE SPRZĘTÓW
			strToXmlNag += string.Format(strGTSpr, _wpCS.ToString("N", DataBase.nfiWartosc), _wpFS.ToString("N", DataBase.nfiWartosc),
				_wSpr.ToString("N", DataBase.nfiWartosc),
				_wSprP.ToString("N"),
				_wrCS.ToString("N", DataBase.nfiWartosc),
				_wrFS.ToString("N", DataBase.nfiWartosc),
				_wSprPoz.ToString("N", DataBase.nfiWartosc),
				_wSprPozP.ToString("N"),
				(_wpCS + _wrCS).ToString("N", DataBase.nfiWartosc),
				(_wpFS + _wrFS).ToString("N", DataBase.nfiWartosc),
				(_wSpr + _wSprPoz).ToString("N", DataBase.nfiWartosc),
				_wSprRazP.ToString("N"),
				(_wSpr > 0? "0" : "1"),
				(_wSprP <= 100? "1" : "0"),
				(_wSprPoz > 0? "0" : "1"),
				(_wSprPozP <= 100? "1" : "0"),
				(_wSpr + _wSprPoz > 0? "0" : "1"),
				(_wSprRazP <= 100? "1" : "0")
				);

			// P O D S U M O W A N I E   : gŁÓWNE
			string strGlownyPocz = "<KosztSuma kolor=\"{4}\">{0}</KosztSuma>\n\r" +
				"\t <FaktSuma kolor=\"{5}\">{1}</FaktSuma>\n\r\t\t" +
				"<WartSuma kolor=\"{6}\">{2}</WartSuma>\n\r\t\t" +
				"<WartProcSuma kolor=\"{7}\">{3}</WartProcSuma>\n\r" +
				"\t</Szczegolowy>\n\r</Raport>\n\r";


			// Grand totals add material and equipment, each with its basic and remaining parts,
			// for both cost and invoiced values.
			double _wM = _wpCS + _wrCS + (_wpCM + _wrCM);
			double _wF = _wpFS + _wrFS + (_wpFM + _wrFM);
			double _wMF_ = _wF - _wM;
			double _wMFP_ = 0;
			// With no planned cost at all, the overall percentage is reported as 0 and gets kolor
			// 1.
			if(_wM != 0)
				_wMFP_ = _wF / _wM * 100;

			strToXmlNag += string.Format(strGlownyPocz, _wM.ToString("N", DataBase.nfiWartosc),
				_wF.ToString("N", DataBase.nfiWartosc),
				_wMF_.ToString("N", DataBase.nfiWartosc),
				_wMFP_.ToString("N"),
				(_wM > 0? "0" : "1"),
				(_wF > 0? "0" : "1"),
				(_wMF_ > 0? "0" : "1"),
				(_wMFP_ <= 100? "1" : "0")
				);
			
			// GENEROWANIE PLIKU
			System.DateTime dt = System.DateTime.Now;
			// The timestamp is taken once and used only for the file name; the header date came
			// from a separate DateTime.Now call.
			string path = Path.Combine(Utils.GetRaportyDir(), "Szczegolowy " + dt.ToString("yyyy-MM-dd HH.mm.ss") + ".xml");

			// Writes the whole report string at once and closes the writer before the file is
			// opened for viewing.
			StreamWriter sw = File.CreateText(path);
			sw.Write(strToXmlNag);
			sw.Close();

			// URUCHOMIENIE DOMYŚLNEJ PRZEGLADARKI Z PLIKIEM RAPORTU
			Utils.OtworzPlik(path); 
		} //private void PrepareSzczegolowyReport()

		/// <summary>
		/// Handles the Escape character (27). The handler is attached to the form and to each
		/// control, so the key closes the dialog with Cancel whichever control has focus.
		/// </summary>
		private void form_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (e.KeyChar == (char)27)
			{
				e.Handled = true;
				this.DialogResult = DialogResult.Cancel;
				this.Close();
			}
		}


		// funkcja wyliczenia sumy pozostałych kosztów dla bieżącej inwestycji i danego typu
		public double GetKosztyPozostałe(string strTyp)
		{
			// pobranie kosztów pozostałych do hashtable
			OleDbCommand cmd = new OleDbCommand();
			cmd.CommandType = CommandType.Text;
			// Loads this investment's Naklady entries of the given type into a table keyed by ID;
			// strTyp is formatted into the SQL text directly.
			cmd.CommandText = string.Format("SELECT ID, Wartosc FROM Naklady WHERE IDInw={0} AND Typ='{1}'", this.IDInw, strTyp);
			DataSet ds = DataBase.FillsDataSet(new DataSet(), cmd);

			Hashtable ht = new Hashtable();

			// Hashtable.Add throws when two rows share an ID, so the IDs must be unique.
			foreach(DataRowView drv in ds.Tables[0].DefaultView)
				ht.Add((int)drv.Row["ID"], (double)drv.Row["Wartosc"]);

			// skasowanie powiązanych
			cmd.CommandText = string.Format("SELECT * FROM Powiazania INNER JOIN NakladyWyn ON " +
				"Powiazania.IDNakWyn=NakladyWyn.ID WHERE NakladyWyn.IDInw={0} AND Typ='{1}'",
				this.IDInw, strTyp
				);
			// Loads the Powiazania links from Naklady entries to this investment's NakladyWyn
			// items of the same type.
			ds = DataBase.FillsDataSet(new DataSet(), cmd);
			
			foreach(DataRowView drv in ds.Tables[0].DefaultView)
				ht.Remove((int)drv.Row["IDNak"]);

			// podliczenie pozostałych
			double dSuma = 0;
			// An investment with no unlinked entries of this type returns 0.
			foreach(double d in ht.Values)
				dSuma += d;

			return dSuma;
		} //public double GetKosztyPozostałe(string strTyp)
	}
}
