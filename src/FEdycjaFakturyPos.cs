/*
 * A modal dialog for adding or editing one invoice line. On load it fills cbNaklad with NakladyWyn
 * rows for IDInw and Typ, then, when editing, reads the CFakturaPoz with ID and shows its values.
 * RefreshNakladyList has to run before SelectedValue is set, so that there is a list to match
 * against. Key filtering and the leave handlers keep the quantity and value texts in the DataBase
 * number formats. OK re-runs those handlers, then creates a row under IDFaktury or updates the
 * existing one, while Escape or Anuluj closes with Cancel.
 */
namespace Wykonawca {
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Data;
	using System.Data.OleDb;
	using System.Resources;
	using System.Reflection;
	/// <summary>
	/// Summary description for FEdycjaFakturyPos.
	/// </summary>
	public class FEdycjaFakturyPos : System.Windows.Forms.Form {
		/// <summary>
		/// True means OK creates a new line; false means the load handler reads, and OK updates,
		/// the row identified by ID.
		/// </summary>
		private bool bNowy;
		/// <summary>
		/// Together with Typ, filters which NakladyWyn rows the drop-down offers.
		/// </summary>
		private int IDInw;
		private int IDFaktury;
		private int ID;
		private string Typ;
		private System.Windows.Forms.Label labLp;
		private System.Windows.Forms.TextBox tbLp;
		private System.Windows.Forms.Label labNaklad;
		private System.Windows.Forms.ComboBox cbNaklad;
		private System.Windows.Forms.Label labIlosc;
		private System.Windows.Forms.Label labWartosc;
		private System.Windows.Forms.Button btnZapisz;
		private System.Windows.Forms.Button btnAnuluj;
		private System.Windows.Forms.TextBox tbIlosc;
		private System.Windows.Forms.TextBox tbWartosc;
		private System.Windows.Forms.Label labJm;
		private ResourceManager resMenager;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public FEdycjaFakturyPos(bool bNowy, int ID, int IDInw, int IDFaktury, string Typ)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			
			//State variables
			this.bNowy = bNowy;
			this.ID = ID;
			this.IDInw = IDInw;
			this.IDFaktury = IDFaktury;
			this.Typ = Typ;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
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
			this.labLp = new System.Windows.Forms.Label();
			this.tbLp = new System.Windows.Forms.TextBox();
			this.labNaklad = new System.Windows.Forms.Label();
			this.cbNaklad = new System.Windows.Forms.ComboBox();
			this.labIlosc = new System.Windows.Forms.Label();
			this.labWartosc = new System.Windows.Forms.Label();
			this.btnZapisz = new System.Windows.Forms.Button();
			this.btnAnuluj = new System.Windows.Forms.Button();
			this.tbIlosc = new System.Windows.Forms.TextBox();
			this.tbWartosc = new System.Windows.Forms.TextBox();
			this.labJm = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// labLp
			// 
			this.labLp.Location = new System.Drawing.Point(4, 6);
			this.labLp.Name = "labLp";
			this.labLp.Size = new System.Drawing.Size(24, 20);
			this.labLp.TabIndex = 0;
			this.labLp.Text = "Lp:";
			this.labLp.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// tbLp
			// 
			this.tbLp.Location = new System.Drawing.Point(26, 6);
			this.tbLp.Name = "tbLp";
			this.tbLp.Size = new System.Drawing.Size(48, 20);
			this.tbLp.TabIndex = 1;
			this.tbLp.Text = "";
			this.tbLp.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.form_KeyPress);
			// 
			// labNaklad
			// 
			this.labNaklad.Location = new System.Drawing.Point(80, 6);
			this.labNaklad.Name = "labNaklad";
			this.labNaklad.Size = new System.Drawing.Size(94, 20);
			this.labNaklad.TabIndex = 2;
			this.labNaklad.Text = "Nakład wynikowy:";
			this.labNaklad.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// cbNaklad
			// 
			this.cbNaklad.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbNaklad.Location = new System.Drawing.Point(174, 6);
			this.cbNaklad.Name = "cbNaklad";
			this.cbNaklad.Size = new System.Drawing.Size(282, 21);
			this.cbNaklad.TabIndex = 3;
			this.cbNaklad.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.form_KeyPress);
			this.cbNaklad.SelectedIndexChanged += new System.EventHandler(this.cbNaklad_SelectedIndexChanged);
			// 
			// labIlosc
			// 
			this.labIlosc.Location = new System.Drawing.Point(136, 34);
			this.labIlosc.Name = "labIlosc";
			this.labIlosc.Size = new System.Drawing.Size(34, 20);
			this.labIlosc.TabIndex = 4;
			this.labIlosc.Text = "Ilość:";
			this.labIlosc.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labWartosc
			// 
			this.labWartosc.Location = new System.Drawing.Point(326, 34);
			this.labWartosc.Name = "labWartosc";
			this.labWartosc.Size = new System.Drawing.Size(50, 20);
			this.labWartosc.TabIndex = 7;
			this.labWartosc.Text = "Wartość:";
			this.labWartosc.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// btnZapisz
			// 
			this.btnZapisz.Location = new System.Drawing.Point(304, 62);
			this.btnZapisz.Name = "btnZapisz";
			this.btnZapisz.Size = new System.Drawing.Size(72, 22);
			this.btnZapisz.TabIndex = 9;
			this.btnZapisz.Text = "OK";
			this.btnZapisz.Click += new System.EventHandler(this.btnZapisz_Click);
			// 
			// btnAnuluj
			// 
			this.btnAnuluj.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnAnuluj.Location = new System.Drawing.Point(384, 62);
			this.btnAnuluj.Name = "btnAnuluj";
			this.btnAnuluj.Size = new System.Drawing.Size(72, 23);
			this.btnAnuluj.TabIndex = 10;
			this.btnAnuluj.Text = "Anuluj";
			this.btnAnuluj.Click += new System.EventHandler(this.btnAnuluj_Click);
			// 
			// tbIlosc
			// 
			this.tbIlosc.Location = new System.Drawing.Point(170, 34);
			this.tbIlosc.Name = "tbIlosc";
			this.tbIlosc.Size = new System.Drawing.Size(74, 20);
			this.tbIlosc.TabIndex = 5;
			this.tbIlosc.Text = "0";
			this.tbIlosc.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.form_KeyPress);
			this.tbIlosc.Leave += new System.EventHandler(this.tbIlosc_Leave);
			// 
			// tbWartosc
			// 
			this.tbWartosc.Location = new System.Drawing.Point(376, 34);
			this.tbWartosc.Name = "tbWartosc";
			this.tbWartosc.Size = new System.Drawing.Size(80, 20);
			this.tbWartosc.TabIndex = 8;
			this.tbWartosc.Text = "0";
			this.tbWartosc.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.form_KeyPress);
			this.tbWartosc.Leave += new System.EventHandler(this.tbWartosc_Leave);
			// 
			// labJm
			// 
			this.labJm.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.labJm.Location = new System.Drawing.Point(248, 34);
			this.labJm.Name = "labJm";
			this.labJm.Size = new System.Drawing.Size(74, 20);
			this.labJm.TabIndex = 6;
			this.labJm.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// FEdycjaFakturyPos
			// 
			this.AcceptButton = this.btnZapisz;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnAnuluj;
			this.ClientSize = new System.Drawing.Size(464, 91);
			this.ControlBox = false;
			this.Controls.Add(this.labJm);
			this.Controls.Add(this.tbWartosc);
			this.Controls.Add(this.tbIlosc);
			this.Controls.Add(this.tbLp);
			this.Controls.Add(this.btnAnuluj);
			this.Controls.Add(this.btnZapisz);
			this.Controls.Add(this.labWartosc);
			this.Controls.Add(this.labIlosc);
			this.Controls.Add(this.cbNaklad);
			this.Controls.Add(this.labNaklad);
			this.Controls.Add(this.labLp);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FEdycjaFakturyPos";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Dane pozycji faktury";
			this.Load += new System.EventHandler(this.FEdycjaFakturyPos_Load);
			this.ResumeLayout(false);

		}
		#endregion

		#region Common functions
		/// <summary>
		/// An item stored in cbNaklad; ToString gives Nazwa for display, and Jm is shown in labJm
		/// when the selection changes.
		/// </summary>
		public class CBNakladyItem
		{
			private int IDVal;
			private string NazwaVal;
			private string JmVal;

			public CBNakladyItem(int ID, string Nazwa, string Jm)
			{
				IDVal = ID;
				NazwaVal = Nazwa;
				JmVal = Jm;
			}

			public int ID
			{
				get
				{
					return IDVal;
				}
			}

			public string Nazwa
			{
				get
				{
					return NazwaVal;
				}
			}

			public string Jm
			{
				get
				{
					return JmVal;
				}
			}

			public override string ToString()
			{
				return Nazwa;
			}
		}

		/// <summary>
		/// The ResourceManager is created on the first call and reused afterwards.
		/// </summary>
		public string GetFormResource(string resName)
		{
			if(resMenager == null)
				resMenager = new ResourceManager("Wykonawca.FEdycjaFakturyPosRes", Assembly.GetExecutingAssembly());
			return(resMenager.GetString(resName));
		}

		public void RefreshNakladyList()
		{
			cbNaklad.BeginUpdate();
			cbNaklad.Items.Clear();
			OleDbCommand myOleDbCommand = new OleDbCommand();
			// IDInw is an int and is formatted straight into the SQL text, while Typ is passed as
			// a positional OleDb parameter, with null sent as an empty string.
			myOleDbCommand.CommandText = String.Format("SELECT ID, Nazwa, Jm FROM NakladyWyn WHERE IDInw={0} AND Typ=? ORDER BY Nazwa", IDInw);
			myOleDbCommand.Parameters.AddWithValue("?", Typ == null ? String.Empty : Typ);
			myOleDbCommand.CommandType = CommandType.Text;
			DataSet ds = DataBase.FillsDataSet(new DataSet(), myOleDbCommand);
			DataView dv = ds.Tables[0].DefaultView;

			ArrayList al = new ArrayList();
			foreach(DataRowView drv in dv)
			{
				// The casts expect ID to be an int and Nazwa and Jm to be non-null strings; a
				// DBNull value would throw here.
				al.Add(new CBNakladyItem((int)drv.Row["ID"], (string)drv.Row["Nazwa"], (string)drv.Row["Jm"]));
			}

			// When the query returns no rows, DataSource is left unset, so the combo stays empty
			// and the load handler disables OK.
			if(al.Count > 0)
			{
				cbNaklad.DataSource = al;
				cbNaklad.DisplayMember = "Nazwa";
				cbNaklad.ValueMember = "ID";
			}
			cbNaklad.EndUpdate();
		}
		#endregion

		#region Form controls handlers
		private void FEdycjaFakturyPos_Load(object sender, System.EventArgs e)
		{
			//Form resources
			this.Text = GetFormResource("FORM_TYTUL");
			labNaklad.Text = GetFormResource("FORM_LAB_NAKLAD");
			labLp.Text = GetFormResource("FORM_LAB_LP");
			labIlosc.Text = GetFormResource("FORM_LAB_ILOSC");
			labWartosc.Text = GetFormResource("FORM_LAB_WARTOSC"); 
			btnZapisz.Text = GetFormResource("FORM_BTN_ZAPISZ");
			btnAnuluj.Text = GetFormResource("FORM_BTN_ANULUJ");
			// ---
			RefreshNakladyList();
			if(!bNowy)
			{
				CFakturaPoz fak = new CFakturaPoz();
				fak.ID = ID;
				fak.Select();
				tbLp.Text = fak.Lp;
				// SelectedValue matches against ValueMember "ID", so this selects the item whose
				// ID equals the stored IDNakWyn.
				cbNaklad.SelectedValue = fak.IDNakWyn;
				tbIlosc.Text = fak.Ilosc.ToString("N", DataBase.nfiIlosc);
				tbWartosc.Text = fak.Wartosc.ToString("N", DataBase.nfiWartosc);
			}
			// With no items, SelectedValue has nothing to cast in the OK handler, so saving is
			// blocked.
			if(cbNaklad.Items.Count == 0)
			{
				btnZapisz.Enabled = false;
			}
			tbLp.Focus();
		}

		private void btnAnuluj_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void btnZapisz_Click(object sender, System.EventArgs e)
		{
			tbIlosc_Leave(tbIlosc, e);
			tbWartosc_Leave(tbWartosc, e);
			if(bNowy)
			{
				CFakturaPoz.CreateFakturaPoz(IDFaktury, tbLp.Text, (int)cbNaklad.SelectedValue, Convert.ToDouble(tbIlosc.Text, DataBase.nfiIlosc), Convert.ToDouble(tbWartosc.Text, DataBase.nfiWartosc));
			}
			else
			{
				CFakturaPoz fak = new CFakturaPoz();
				fak.ID = ID;
				fak.IDFaktury = IDFaktury;
				fak.IDNakWyn = (int)cbNaklad.SelectedValue;
				fak.Lp = tbLp.Text;			
				fak.Ilosc = Convert.ToDouble(tbIlosc.Text, DataBase.nfiIlosc);
				fak.Wartosc = Convert.ToDouble(tbWartosc.Text, DataBase.nfiWartosc);
				fak.Update();
			}
			DialogResult = DialogResult.OK;
			Close();
		}

		private void form_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Both numeric boxes accept only digits, control keys and the decimal separator taken
			// from nfiWartosc; any other key is swallowed.
			if(sender == tbIlosc || sender == tbWartosc)
			{
				bool ok=false;
				ok |= Char.IsDigit(e.KeyChar);
				ok |= Char.IsControl(e.KeyChar);
				ok |= e.KeyChar.ToString() == DataBase.nfiWartosc.NumberDecimalSeparator;
				if(ok)
				{
					e.Handled = false;
				}
				else
				{
					e.Handled = true;
				}
			}
			if(sender == tbLp)
			{
				// Once tbLp holds LpSize characters, further printable keys are dropped, but
				// control keys such as Backspace still pass.
				if(tbLp.Text.Length >= CFakturaPoz.LpSize && !Char.IsControl(e.KeyChar))
				{
					e.Handled = true;
				}
			}
			// KeyChar 27 is Escape; it closes with Cancel from any control wired to this handler.
			if(e.KeyChar == 27)
			{
				e.Handled = true;
				DialogResult = DialogResult.Cancel;
				Close();
			}
		}

		private void tbIlosc_Leave(object sender, System.EventArgs e)
		{
			try
			{
				// The text is parsed with nfiIlosc and re-rendered in "N" format, so it gains that
				// format's group separators and fixed decimal digits; on any parse error it falls
				// back to zero in the same format.
				double ilosc = double.Parse(((TextBox)sender).Text, DataBase.nfiIlosc);
				((TextBox)sender).Text = ilosc.ToString("N", DataBase.nfiIlosc);
			}
			catch
			{
				((TextBox)sender).Text = Convert.ToDouble(0.0).ToString("N", DataBase.nfiIlosc);
			}
		}

		private void tbWartosc_Leave(object sender, System.EventArgs e)
		{
			try
			{
				// Works like the quantity handler but uses nfiWartosc for both parsing and
				// formatting.
				double wartosc = double.Parse(((TextBox)sender).Text, DataBase.nfiWartosc);
				((TextBox)sender).Text = wartosc.ToString("N", DataBase.nfiWartosc);
			}
			catch
			{
				((TextBox)sender).Text = Convert.ToDouble(0.0).ToString("N", DataBase.nfiWartosc);
			}
		}

		private void cbNaklad_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Shows the unit (Jm) of the selected CBNakladyItem next to the quantity.
			labJm.Text = ((CBNakladyItem)cbNaklad.SelectedItem).Jm;
		}		
		#endregion
	}
}
