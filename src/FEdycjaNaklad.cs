/*
 * Lets the user edit one output cost record held in nw, identified by the ID passed to the
 * constructor, and shows the source costs linked to it. The constructor sets nw.ID and calls
 * nw.Select. Load then puts localized resource texts on the controls and copies nw's fields into
 * them. RefreshNakladyList fills the list and builds running totals of quantity and value, which
 * the two "<" buttons copy into the fields. OK checks the name and unit, normalizes both numeric
 * texts, writes the fields back to nw, calls nw.Update and closes with DialogResult.OK. Escape or
 * Cancel closes without writing anything back.
 */
namespace Wykonawca
{
	using System;
	using System.Drawing;
	using System.Globalization;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Data;
	using System.Data.OleDb;
	using System.Resources;

	/// <summary>
	/// Summary description for FEdycjaNaklad.

	/// </summary>
	public class FEdycjaNaklad : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labNazwa;
		private System.Windows.Forms.Label labJm;
		private System.Windows.Forms.Label labIlosc;
		private System.Windows.Forms.Label labWartosc;
		private System.Windows.Forms.Button btnDodaj;
		private System.Windows.Forms.Button btnAnuluj;
		private System.Windows.Forms.Label labTyp;
		private System.Windows.Forms.Label labListaNakl;
		private System.Windows.Forms.RadioButton rbMat;
		private System.Windows.Forms.RadioButton rbSprz;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.ColumnHeader columnHeader4;
		private System.Windows.Forms.ColumnHeader columnHeader5;
		private System.Windows.Forms.Button btnKopIlosc;
		private System.Windows.Forms.Button btnKopWart;
		private System.Windows.Forms.TextBox tbNazwa;

		private System.Windows.Forms.TextBox tbJm;
		private System.Windows.Forms.ListView lvNaklady;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.TextBox tbIlosc;
		private System.Windows.Forms.TextBox tbWartosc;

		/// <summary>
		/// These three arrays run in parallel, indexed by list column. They are built in Load and
		/// passed to ListViewItemComparer.Sortuj. A null entry in nfiColumns belongs to a text
		/// column.
		/// </summary>
		private bool [] NumericColumns;						// Wskazuje na kolumny, ktore nalezy sortowac numerycznie
		private string [] ColumnNames;						// Wskazuje na nazwy kolumn
		private NumberFormatInfo [] nfiColumns;				// NumberFormatInfo dla kolumn

		private ResourceManager resMenager = null;

		/// <summary>
		/// Used both as nw.ID and as the IDNakWyn filter in the query for linked source costs.
		/// </summary>
		private int IDNakladu = 0;

		public CNakladWyn nw = new CNakladWyn();			// Edytowany naklad

		/// <summary>
		/// RefreshNakladyList adds each linked row's value and quantity to these totals. The two
		/// copy buttons read them.
		/// </summary>
		private double dWartoscSuma = 0;					// Suma wosci wszytkich nakladow zrodlowych
		private double dIloscSuma = 0;						// Suma ilosci wszytkich nakladow zrodlowych

		/// <summary>
		/// Passed by ref to every Sortuj call, so one direction flag is shared by all column
		/// clicks.
		/// </summary>
		private bool bSortDirection = true;					// Dla sortowania listy nakladow zrodlowych


	

		/// <summary>
		/// Required designer variable.

		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// nw must have its ID and Select done here, because Load reads nw's Nazwa, Jm, Ilosc,
		/// Wartosc and Typ.
		/// </summary>
		public FEdycjaNaklad(int ID)
		{
			// Required for Windows Form Designer support
			InitializeComponent();
			IDNakladu = ID;
			nw.ID = IDNakladu;
			nw.Select();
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
			this.labNazwa = new System.Windows.Forms.Label();
			this.rbMat = new System.Windows.Forms.RadioButton();
			this.rbSprz = new System.Windows.Forms.RadioButton();
			this.tbNazwa = new System.Windows.Forms.TextBox();
			this.tbJm = new System.Windows.Forms.TextBox();
			this.labJm = new System.Windows.Forms.Label();
			this.labIlosc = new System.Windows.Forms.Label();
			this.labWartosc = new System.Windows.Forms.Label();
			this.btnDodaj = new System.Windows.Forms.Button();
			this.btnAnuluj = new System.Windows.Forms.Button();
			this.labTyp = new System.Windows.Forms.Label();
			this.labListaNakl = new System.Windows.Forms.Label();
			this.lvNaklady = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
			this.btnKopIlosc = new System.Windows.Forms.Button();
			this.btnKopWart = new System.Windows.Forms.Button();
			this.tbIlosc = new System.Windows.Forms.TextBox();
			this.tbWartosc = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// labNazwa
			// 
			this.labNazwa.Location = new System.Drawing.Point(8, 4);
			this.labNazwa.Name = "labNazwa";
			this.labNazwa.Size = new System.Drawing.Size(42, 20);
			this.labNazwa.TabIndex = 0;
			this.labNazwa.Text = "Nazwa:";
			this.labNazwa.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// rbMat
			// 
			this.rbMat.Checked = true;
			this.rbMat.Enabled = false;
			this.rbMat.Location = new System.Drawing.Point(84, 30);
			this.rbMat.Name = "rbMat";
			this.rbMat.Size = new System.Drawing.Size(68, 20);
			this.rbMat.TabIndex = 3;
			this.rbMat.TabStop = true;
			this.rbMat.Text = "Materiał";
			this.rbMat.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.form_KeyPress);
			// 
			// rbSprz
			// 
			this.rbSprz.Enabled = false;
			this.rbSprz.Location = new System.Drawing.Point(154, 30);
			this.rbSprz.Name = "rbSprz";
			this.rbSprz.Size = new System.Drawing.Size(60, 20);
			this.rbSprz.TabIndex = 4;
			this.rbSprz.Text = "Sprzęt";
			this.rbSprz.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.form_KeyPress);
			// 
			// tbNazwa
			// 
			this.tbNazwa.Location = new System.Drawing.Point(50, 4);
			this.tbNazwa.Name = "tbNazwa";
			this.tbNazwa.Size = new System.Drawing.Size(460, 20);
			this.tbNazwa.TabIndex = 1;
			this.tbNazwa.Text = "";
			this.tbNazwa.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.form_KeyPress);
			// 
			// tbJm
			// 
			this.tbJm.Location = new System.Drawing.Point(236, 30);
			this.tbJm.Name = "tbJm";
			this.tbJm.Size = new System.Drawing.Size(274, 20);
			this.tbJm.TabIndex = 6;
			this.tbJm.Text = "";
			this.tbJm.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.form_KeyPress);
			// 
			// labJm
			// 
			this.labJm.Location = new System.Drawing.Point(212, 30);
			this.labJm.Name = "labJm";
			this.labJm.Size = new System.Drawing.Size(24, 20);
			this.labJm.TabIndex = 5;
			this.labJm.Text = "Jm:";
			this.labJm.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labIlosc
			// 
			this.labIlosc.Location = new System.Drawing.Point(52, 56);
			this.labIlosc.Name = "labIlosc";
			this.labIlosc.Size = new System.Drawing.Size(34, 20);
			this.labIlosc.TabIndex = 7;
			this.labIlosc.Text = "Ilość:";
			this.labIlosc.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labWartosc
			// 
			this.labWartosc.Location = new System.Drawing.Point(278, 56);
			this.labWartosc.Name = "labWartosc";
			this.labWartosc.Size = new System.Drawing.Size(50, 20);
			this.labWartosc.TabIndex = 10;
			this.labWartosc.Text = "Wartość:";
			this.labWartosc.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// btnDodaj
			// 
			this.btnDodaj.Location = new System.Drawing.Point(354, 310);
			this.btnDodaj.Name = "btnDodaj";
			this.btnDodaj.TabIndex = 15;
			this.btnDodaj.Text = "OK";
			this.btnDodaj.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.form_KeyPress);
			this.btnDodaj.Click += new System.EventHandler(this.btnDodaj_Click);
			// 
			// btnAnuluj
			// 
			this.btnAnuluj.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnAnuluj.Location = new System.Drawing.Point(434, 310);
			this.btnAnuluj.Name = "btnAnuluj";
			this.btnAnuluj.TabIndex = 16;
			this.btnAnuluj.Text = "Anuluj";
			this.btnAnuluj.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.form_KeyPress);
			this.btnAnuluj.Click += new System.EventHandler(this.btnAnuluj_Click);
			// 
			// labTyp
			// 
			this.labTyp.Location = new System.Drawing.Point(52, 30);
			this.labTyp.Name = "labTyp";
			this.labTyp.Size = new System.Drawing.Size(28, 20);
			this.labTyp.TabIndex = 2;
			this.labTyp.Text = "Typ:";
			this.labTyp.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labListaNakl
			// 
			this.labListaNakl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.labListaNakl.Location = new System.Drawing.Point(8, 82);
			this.labListaNakl.Name = "labListaNakl";
			this.labListaNakl.Size = new System.Drawing.Size(278, 20);
			this.labListaNakl.TabIndex = 13;
			this.labListaNakl.Text = "Lista nakładów źródłoych:";
			this.labListaNakl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lvNaklady
			// 
			this.lvNaklady.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						this.columnHeader1,
																						this.columnHeader2,
																						this.columnHeader3,
																						this.columnHeader4,
																						this.columnHeader5});
			this.lvNaklady.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.lvNaklady.FullRowSelect = true;
			this.lvNaklady.HideSelection = false;
			this.lvNaklady.Location = new System.Drawing.Point(8, 102);
			this.lvNaklady.MultiSelect = false;
			this.lvNaklady.Name = "lvNaklady";
			this.lvNaklady.Size = new System.Drawing.Size(500, 200);
			this.lvNaklady.TabIndex = 14;
			this.lvNaklady.View = System.Windows.Forms.View.Details;
			this.lvNaklady.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.form_KeyPress);
			this.lvNaklady.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvNaklady_ColumnClick);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "!";
			this.columnHeader1.Width = 20;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Nazwa";
			this.columnHeader2.Width = 263;
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "Ilość";
			this.columnHeader3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.columnHeader3.Width = 72;
			// 
			// columnHeader4
			// 
			this.columnHeader4.Text = "Jm";
			this.columnHeader4.Width = 50;
			// 
			// columnHeader5
			// 
			this.columnHeader5.Text = "Wartość";
			this.columnHeader5.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.columnHeader5.Width = 76;
			// 
			// btnKopIlosc
			// 
			this.btnKopIlosc.Location = new System.Drawing.Point(254, 56);
			this.btnKopIlosc.Name = "btnKopIlosc";
			this.btnKopIlosc.Size = new System.Drawing.Size(16, 20);
			this.btnKopIlosc.TabIndex = 9;
			this.btnKopIlosc.Text = "<";
			this.btnKopIlosc.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnKopIlosc.Click += new System.EventHandler(this.btnKopIlosc_Click);
			// 
			// btnKopWart
			// 
			this.btnKopWart.Location = new System.Drawing.Point(494, 56);
			this.btnKopWart.Name = "btnKopWart";
			this.btnKopWart.Size = new System.Drawing.Size(16, 20);
			this.btnKopWart.TabIndex = 12;
			this.btnKopWart.Text = "<";
			this.btnKopWart.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnKopWart.Click += new System.EventHandler(this.btnKopWart_Click);
			// 
			// tbIlosc
			// 
			this.tbIlosc.Location = new System.Drawing.Point(84, 56);
			this.tbIlosc.Name = "tbIlosc";
			this.tbIlosc.Size = new System.Drawing.Size(168, 20);
			this.tbIlosc.TabIndex = 8;
			this.tbIlosc.Text = "0";
			this.tbIlosc.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.form_KeyPress);
			this.tbIlosc.Leave += new System.EventHandler(this.tbIlosc_Leave);
			// 
			// tbWartosc
			// 
			this.tbWartosc.Location = new System.Drawing.Point(328, 56);
			this.tbWartosc.Name = "tbWartosc";
			this.tbWartosc.Size = new System.Drawing.Size(164, 20);
			this.tbWartosc.TabIndex = 11;
			this.tbWartosc.Text = "0";
			this.tbWartosc.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.form_KeyPress);
			this.tbWartosc.Leave += new System.EventHandler(this.tbWartosc_Leave);
			// 
			// FEdycjaNaklad
			// 
			this.AcceptButton = this.btnDodaj;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnAnuluj;
			this.ClientSize = new System.Drawing.Size(516, 339);
			this.ControlBox = false;
			this.Controls.Add(this.tbWartosc);
			this.Controls.Add(this.tbIlosc);
			this.Controls.Add(this.btnKopWart);
			this.Controls.Add(this.btnKopIlosc);
			this.Controls.Add(this.lvNaklady);
			this.Controls.Add(this.labListaNakl);
			this.Controls.Add(this.labTyp);
			this.Controls.Add(this.btnDodaj);
			this.Controls.Add(this.btnAnuluj);
			this.Controls.Add(this.tbJm);
			this.Controls.Add(this.tbNazwa);
			this.Controls.Add(this.rbMat);
			this.Controls.Add(this.labWartosc);
			this.Controls.Add(this.labIlosc);
			this.Controls.Add(this.labJm);
			this.Controls.Add(this.rbSprz);
			this.Controls.Add(this.labNazwa);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MinimizeBox = false;
			this.Name = "FEdycjaNaklad";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Edycja nakładu";
			this.Load += new System.EventHandler(this.FEdycjaNaklad_Load);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The ResourceManager is created on the first call, from the form's own assembly, and
		/// reused after that. ResourceManager.GetString returns null for an unknown key.
		/// </summary>
		public string GetFormResource(string resName)
		{
			if (resMenager == null)
				resMenager = new ResourceManager("Wykonawca.FEdycjaNakladRes", this.GetType().Assembly);
			return resMenager.GetString(resName); 
		}

		private void FEdycjaNaklad_Load(object sender, System.EventArgs e)
		{
			this.Text = GetFormResource("FORM_TYTUL");

			// Przyciski
			this.btnDodaj.Text = GetFormResource("FORM_BTN_DODAJ");
			this.btnAnuluj.Text = GetFormResource("FORM_BTN_ANULUJ");

			// Naglowek
			ColumnNames = new string[lvNaklady.Columns.Count];
			// ColumnNames keeps the same localized texts as the headers, so Sortuj gets the names
			// as shown.
			ColumnNames[0] = columnHeader1.Text = GetFormResource("FORM_POS_COL_UWAGA");
			ColumnNames[1] = columnHeader2.Text = GetFormResource("FORM_POS_COL_NAZWA");
			ColumnNames[2] = columnHeader3.Text = GetFormResource("FORM_POS_COL_ILOSC");
			ColumnNames[3] = columnHeader4.Text = GetFormResource("FORM_POS_COL_JM");
			ColumnNames[4] = columnHeader5.Text = GetFormResource("FORM_POS_COL_WARTOSC");

			// Kolumny do sortowania
			NumericColumns = new bool[5] {false, false, true, false, true};
			// Columns 2 (quantity) and 4 (value) sort numerically. They are parsed with the same
			// formats used to display them in LVINaklady.
			nfiColumns = new NumberFormatInfo[5] {null, null, DataBase.nfiIlosc, null, DataBase.nfiWartosc };

			// Etykiety
			this.labNazwa.Text = GetFormResource("FORM_LAB_NAZWA");
			this.labJm.Text = GetFormResource("FORM_LAB_JM");
			this.labTyp.Text = GetFormResource("FORM_LAB_TYP");
			this.labIlosc.Text = GetFormResource("FORM_LAB_ILOSC");
			this.labWartosc.Text = GetFormResource("FORM_LAB_WARTOSC");
			this.labListaNakl.Text = GetFormResource("FORM_LAB_LISTANAKL");

			// Typ
			this.rbMat.Text = GetFormResource("FORM_RB_MATERIALY");
			this.rbSprz.Text = GetFormResource("FORM_RB_SPRZET");

			// Pola
			this.tbNazwa.Text = nw.Nazwa;
			this.tbJm.Text = nw.Jm;
			// The "N" text written here is parsed back with the same format objects in
			// btnDodaj_Click.
			this.tbIlosc.Text = nw.Ilosc.ToString("N", DataBase.nfiIlosc);
			this.tbWartosc.Text = nw.Wartosc.ToString("N", DataBase.nfiWartosc);
			// Any Typ other than "M" selects rbSprz. Both radio buttons are disabled, so the type
			// saved in btnDodaj_Click stays as loaded, written as "M" or "S".
			if (nw.Typ == "M")
			{
				this.rbMat.Checked = true;
				this.rbSprz.Checked = false;
			}
			else
			{
				this.rbMat.Checked = false;
				this.rbSprz.Checked = true;
			}

			// Wypelnia liste powiazan
			RefreshNakladyList();
			
			// Nazwa dostaje focus
			this.tbNazwa.Focus();

			// Predefiniowane sortowanie
			ListViewItemComparer.Sortuj(1, ref bSortDirection, lvNaklady, ColumnNames, NumericColumns, nfiColumns);
		}

		/// <summary>
		/// Reads every Naklady row joined through Powiazania to this record. Each row becomes an
		/// LVINaklady item and is added to the running totals.
		/// </summary>
		public void RefreshNakladyList()
		{
			// BeginUpdate and EndUpdate suspend redrawing while the list is cleared and refilled.
			lvNaklady.BeginUpdate();
			lvNaklady.Items.Clear();	// Czyci liste

			// Powiazania

			OleDbCommand Cm = new OleDbCommand();
			string SQLCm = String.Format("SELECT * FROM Naklady INNER JOIN Powiazania ON "+
				" Powiazania.IDNak = Naklady.ID "+
				"WHERE Powiazania.IDNakWyn={0}",
				IDNakladu);
			Cm.CommandText = SQLCm;
			Cm.CommandType = CommandType.Text;

			DataSet ds = DataBase.FillsDataSet(new DataSet(), Cm);

			DataView dv = ds.Tables[0].DefaultView;

			// Wyliczy wartosc powiazanych nakladow
			foreach(DataRowView drv in dv)
			{
				// The direct casts require non-null double columns. A DBNull value would throw
				// InvalidCastException.
				dWartoscSuma += (double)drv.Row["Wartosc"];
				dIloscSuma += (double)drv.Row["Ilosc"];

				// The last argument flags rows whose unit differs from nw.Jm as loaded, not from
				// the text in tbJm. For example, a "t" row under a "kg" record gets "!".
				lvNaklady.Items.Add(
					new LVINaklady(
					(int)drv.Row["ID"],
					(string)drv.Row["Typ"],
					(string)drv.Row["Nazwa"],
					(string)drv.Row["Jm"],
					(double)drv.Row["Ilosc"],
					(double)drv.Row["Wartosc"],
					((string)drv.Row["Jm"] != nw.Jm)));
			}

			lvNaklady.EndUpdate();
		}

		private void btnKopIlosc_Click(object sender, System.EventArgs e)
		{
			// If the linked quantities are 2 and 3.5, this puts 5.5 formatted with nfiIlosc into
			// the field.
			this.tbIlosc.Text = dIloscSuma.ToString("N", DataBase.nfiIlosc);
		}

		private void btnKopWart_Click(object sender, System.EventArgs e)
		{
			this.tbWartosc.Text = dWartoscSuma.ToString("N", DataBase.nfiWartosc);
		}

		/// <summary>
		/// Only emptiness is checked, the name first and then the unit. A warning is shown for the
		/// first empty field found.
		/// </summary>
		private bool TestujPola()
		{
			if (this.tbNazwa.Text == string.Empty)
			{
				Utils.ShowWarning(GetFormResource("FORM_WARNING_BRAK_NAZWY"));
				return false;
			}

			if (this.tbJm.Text == "")
			{
				Utils.ShowWarning(GetFormResource("FORM_WARNINIG_MISSED_JM"));
				return false;
			}

			return true;
		}

		private void btnDodaj_Click(object sender, System.EventArgs e)
		{
			if (!TestujPola())
				return;
			tbIlosc_Leave(this.tbIlosc, e);
			tbWartosc_Leave(this.tbWartosc, e);

			nw.Nazwa				= this.tbNazwa.Text;
			nw.Jm					= this.tbJm.Text;
			nw.Ilosc				= System.Convert.ToDouble(this.tbIlosc.Text, DataBase.nfiIlosc);
			nw.Wartosc				= System.Convert.ToDouble(this.tbWartosc.Text, DataBase.nfiWartosc);
			nw.Typ					= this.rbMat.Checked ? "M":"S";
			// DialogResult.OK is set only after nw.Update returns. An exception from Update leaves
			// the form open.
			nw.Update();
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void btnAnuluj_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		private void lvNaklady_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			// Sorts by the clicked column index, using the shared direction flag.
			ListViewItemComparer.Sortuj(e.Column, ref bSortDirection, lvNaklady, ColumnNames, NumericColumns, nfiColumns);
		}

		/// <summary>
		/// One handler serves most controls. The numeric fields accept digits, control keys and the
		/// decimal separator of nfiWartosc, for both fields. The name and unit fields reject
		/// printable keys once their length reaches the CNakladWyn limit, while Backspace still
		/// works.
		/// </summary>
		private void form_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// pola ilosci i wartosci
			if (sender == this.tbIlosc || sender == this.tbWartosc)
			{
				bool b = false;
				b = b || char.IsDigit(e.KeyChar);			// Tylko cyfry
				b = b || char.IsControl(e.KeyChar);			// Klawisze kontrolne, TAB, ESC itd.
				b = b || (e.KeyChar.ToString() == DataBase.nfiWartosc.NumberDecimalSeparator); // separator dziesietny

				if (b)
					e.Handled = false;
				else
					e.Handled = true;
			}

			// Nazwa - ograniczenie rozmiaru
			if (sender == this.tbNazwa)
				if (this.tbNazwa.Text.Length >= CNakladWyn.NazwaSize && !char.IsControl(e.KeyChar))
					e.Handled = true;
				
			// Jm - ograniczenie rozmiaru
			if (sender == this.tbJm)
				if (this.tbJm.Text.Length >= CNakladWyn.JmSize && !char.IsControl(e.KeyChar))
					e.Handled = true;

			// ESC = zamkniecie dialogu bez zapisu
			if (e.KeyChar == 27)
			{
				// Character 27 is Escape. It cancels from any control wired to this handler.
				e.Handled = true;
				this.DialogResult = DialogResult.Cancel;
				this.Close();
			}
		}

		/// <summary>
		/// Reformats the quantity with nfiIlosc. Text that fails to parse, such as an empty field
		/// or a lone separator, becomes zero.
		/// </summary>
		private void tbIlosc_Leave(object sender, System.EventArgs e)
		{
			try 
			{
				double d = double.Parse(((TextBox)sender).Text, DataBase.nfiIlosc);
				((TextBox)sender).Text = d.ToString("N", DataBase.nfiIlosc);
			}
			catch
			{
				((TextBox)sender).Text = 0.0.ToString("N", DataBase.nfiIlosc);
			}
		}

		/// <summary>
		/// Works the same as tbIlosc_Leave, but uses the value format nfiWartosc.
		/// </summary>
		private void tbWartosc_Leave(object sender, System.EventArgs e)
		{
			try 
			{
				 double d = double.Parse(((TextBox)sender).Text, DataBase.nfiWartosc);
				 ((TextBox)sender).Text = d.ToString("N", DataBase.nfiWartosc);
			}
			catch
			{
				((TextBox)sender).Text = 0.0.ToString("N", DataBase.nfiWartosc);
			}
		}


		#region Klasa LVINaklady
		/// <summary>
		/// Klasa ListViewItem, uzywana do wyswietlania nakladow w pozycji
		/// </summary>
		public class LVINaklady : ListViewItem
		{
			/// <summary>
			/// These fields keep the raw values next to the formatted subitems, so code can read
			/// the numbers without parsing display text.
			/// </summary>
			public int ID=0;
			public bool Roznica = false;
			public string Typ=string.Empty;
			public string Nazwa = string.Empty;
			public string Jm = string.Empty;
			public Double Ilosc = 0;
			public Double Wartosc = 0.0;

			public LVINaklady(int ID, string Typ, string Nazwa, string Jm, double Ilosc, double Wartosc, bool Roznica)
			{
				this.ID = ID;
				this.Typ = Typ;
				this.Nazwa = Nazwa;
				this.Jm = Jm;
				this.Ilosc = Ilosc;
				this.Wartosc = Wartosc;
				this.Roznica = Roznica;

				// The first column shows "!" only for a unit mismatch and is otherwise empty. The
				// subitems follow in header order: name, quantity, unit, value.
				if (Roznica)
					this.Text = "!";

				this.SubItems.Add(Nazwa);
				this.SubItems.Add(Ilosc.ToString("N", DataBase.nfiIlosc));
				this.SubItems.Add(Jm);
				this.SubItems.Add(Wartosc.ToString("N", DataBase.nfiWartosc));
			}


			/// <summary>
			/// Returns just the name, not the default ListViewItem description.
			/// </summary>
			public override string ToString()
			{
				return Nazwa;
			}
		}
		#endregion
	}
}
