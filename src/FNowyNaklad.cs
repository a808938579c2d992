/*
 * Modal dialog that collects the name, unit, material or equipment type, quantity and value of a
 * new cost item for the active investment. On Load it localizes the labels and shows both number
 * boxes as zero in the DataBase number formats. While typing, KeyPress restricts the number boxes
 * and caps the length of the name and unit; when focus leaves a number box, its text is
 * reformatted. On OK the fields are checked, both numbers are normalized, and
 * CNakladWyn.CreateNakladWyn is called with FMain.IDAktywnaInwestycja. The result is left in
 * nakladWyn for the caller, with DialogResult set to OK.
 */
namespace Wykonawca
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Resources;

	/// <summary>
	/// Nowy nakład wynikowy aktywnej inwestycji.
	/// </summary>
	public class FNowyNaklad : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labNazwa;
		private System.Windows.Forms.Label labJm;
		private System.Windows.Forms.Label labIlosc;
		private System.Windows.Forms.Label labWartosc;
		private System.Windows.Forms.Label labTyp;
		private System.Windows.Forms.Button btnDodaj;
		private System.Windows.Forms.Button btnAnuluj;
		private System.Windows.Forms.RadioButton rbMat;
		private System.Windows.Forms.RadioButton rbSprz;
		private System.Windows.Forms.TextBox tbNazwa;
		private System.Windows.Forms.TextBox tbJm;
		private System.Windows.Forms.TextBox tbIlosc;
		private System.Windows.Forms.TextBox tbWartosc;

		private ResourceManager resMenager = null;

		/// <summary>
		/// btnDodaj_Click assigns this just before setting DialogResult to OK. After a cancel it
		/// stays null.
		/// </summary>
		public CNakladWyn nakladWyn = null;			// Utworzony naklad

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public FNowyNaklad()
		{
			// Required for Windows Form Designer support
			InitializeComponent();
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
			// tbNazwa
			// 
			this.tbNazwa.Location = new System.Drawing.Point(50, 4);
			this.tbNazwa.Name = "tbNazwa";
			this.tbNazwa.Size = new System.Drawing.Size(460, 20);
			this.tbNazwa.TabIndex = 1;
			this.tbNazwa.Text = "";
			this.tbNazwa.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.form_KeyPress);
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
			// rbMat
			// 
			this.rbMat.Checked = true;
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
			this.rbSprz.Location = new System.Drawing.Point(154, 30);
			this.rbSprz.Name = "rbSprz";
			this.rbSprz.Size = new System.Drawing.Size(60, 20);
			this.rbSprz.TabIndex = 4;
			this.rbSprz.Text = "Sprzęt";
			this.rbSprz.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.form_KeyPress);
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
			// tbJm
			// 
			this.tbJm.Location = new System.Drawing.Point(236, 30);
			this.tbJm.Name = "tbJm";
			this.tbJm.Size = new System.Drawing.Size(274, 20);
			this.tbJm.TabIndex = 6;
			this.tbJm.Text = "";
			this.tbJm.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.form_KeyPress);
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
			// labWartosc
			// 
			this.labWartosc.Location = new System.Drawing.Point(278, 56);
			this.labWartosc.Name = "labWartosc";
			this.labWartosc.Size = new System.Drawing.Size(50, 20);
			this.labWartosc.TabIndex = 9;
			this.labWartosc.Text = "Wartość:";
			this.labWartosc.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbWartosc
			// 
			this.tbWartosc.Location = new System.Drawing.Point(328, 56);
			this.tbWartosc.Name = "tbWartosc";
			this.tbWartosc.Size = new System.Drawing.Size(182, 20);
			this.tbWartosc.TabIndex = 10;
			this.tbWartosc.Text = "0";
			this.tbWartosc.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.form_KeyPress);
			this.tbWartosc.Leave += new System.EventHandler(this.tbWartosc_Leave);
			// 
			// btnDodaj
			// 
			this.btnDodaj.Location = new System.Drawing.Point(354, 86);
			this.btnDodaj.Name = "btnDodaj";
			this.btnDodaj.TabIndex = 11;
			this.btnDodaj.Text = "OK";
			this.btnDodaj.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.form_KeyPress);
			this.btnDodaj.Click += new System.EventHandler(this.btnDodaj_Click);
			// 
			// btnAnuluj
			// 
			this.btnAnuluj.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnAnuluj.Location = new System.Drawing.Point(434, 86);
			this.btnAnuluj.Name = "btnAnuluj";
			this.btnAnuluj.TabIndex = 12;
			this.btnAnuluj.Text = "Anuluj";
			this.btnAnuluj.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.form_KeyPress);
			this.btnAnuluj.Click += new System.EventHandler(this.btnAnuluj_Click);
			// 
			// FNowyNaklad
			// 
			this.AcceptButton = this.btnDodaj;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnAnuluj;
			this.ClientSize = new System.Drawing.Size(516, 115);
			this.ControlBox = false;
			this.Controls.Add(this.tbWartosc);
			this.Controls.Add(this.tbIlosc);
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
			this.Name = "FNowyNaklad";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Nowy nakład";
			this.Load += new System.EventHandler(this.FNowyNaklad_Load);
			this.ResumeLayout(false);

		}
		#endregion

		public string GetFormResource(string resName)
		{
			if (resMenager == null)
				resMenager = new ResourceManager("Wykonawca.FNowyNakladRes", this.GetType().Assembly);
			return resMenager.GetString(resName); 
		}

		private void FNowyNaklad_Load(object sender, System.EventArgs e)
		{
			this.Text = GetFormResource("FORM_TYTUL");
			this.btnDodaj.Text = GetFormResource("FORM_BTN_DODAJ");
			this.btnAnuluj.Text = GetFormResource("FORM_BTN_ANULUJ");
			this.labNazwa.Text = GetFormResource("FORM_LAB_NAZWA");
			this.labJm.Text = GetFormResource("FORM_LAB_JM");
			this.labTyp.Text = GetFormResource("FORM_LAB_TYP");
			this.labIlosc.Text = GetFormResource("FORM_LAB_ILOSC");
			this.labWartosc.Text = GetFormResource("FORM_LAB_WARTOSC");
			this.rbMat.Text = GetFormResource("FORM_RB_MATERIALY");
			this.rbSprz.Text = GetFormResource("FORM_RB_SPRZET");
			// Both boxes start at zero in the "N" format, with the decimals and separators of
			// their own number format.
			this.tbIlosc.Text = 0.0.ToString("N", DataBase.nfiIlosc);
			this.tbWartosc.Text = 0.0.ToString("N", DataBase.nfiWartosc);
			this.tbNazwa.Focus();
		}

		/// <summary>
		/// Only the name and the unit are required, and only against the empty string. Text made
		/// only of spaces passes. The numbers are not checked here because the Leave handlers turn
		/// bad input into 0.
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

			// A checked material button sends "M", and anything else sends "S".
			nakladWyn = CNakladWyn.CreateNakladWyn(FMain.IDAktywnaInwestycja,
				this.rbMat.Checked ? "M" : "S",
				this.tbNazwa.Text,
				this.tbJm.Text,
				System.Convert.ToDouble(this.tbIlosc.Text, DataBase.nfiIlosc),
				System.Convert.ToDouble(this.tbWartosc.Text, DataBase.nfiWartosc),
				false);
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void btnAnuluj_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		private void form_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// pola ilosci i wartosci
			if (sender == this.tbIlosc || sender == this.tbWartosc)
			{
				// Both number boxes accept only digits, control keys and the decimal separator of
				// nfiWartosc, including tbIlosc. A minus sign is therefore blocked.
				bool b = false;
				b = b || char.IsDigit(e.KeyChar);			// Tylko cyfry
				b = b || char.IsControl(e.KeyChar);			// Klawisze kontrolne, TAB, ESC itd.
				b = b || (e.KeyChar.ToString() == DataBase.nfiWartosc.NumberDecimalSeparator); // separator dziesietny
				e.Handled = !b;
			}

			// Nazwa i Jm - ograniczenie rozmiaru
			if (sender == this.tbNazwa && this.tbNazwa.Text.Length - this.tbNazwa.SelectionLength >= CNakladWyn.NazwaSize && !char.IsControl(e.KeyChar))
				e.Handled = true;
			// Text length minus the selected length is what remains after a keystroke replaces the
			// selection. For example, with 10 characters and 3 selected, 7 is compared with the
			// cap, and a printable key is blocked once that count reaches it.
			if (sender == this.tbJm && this.tbJm.Text.Length - this.tbJm.SelectionLength >= CNakladWyn.JmSize && !char.IsControl(e.KeyChar))
				e.Handled = true;

			// ESC = zamkniecie dialogu bez zapisu
			if (e.KeyChar == 27)
			{
				// Character 27 is Escape. It closes the dialog as a cancel from any field.
				e.Handled = true;
				this.DialogResult = DialogResult.Cancel;
				this.Close();
			}
		}

		/// <summary>
		/// Any text that fails to parse, including an empty box, becomes 0. Valid text is rewritten
		/// in the "N" format using the decimals of nfiIlosc.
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
		/// This works like tbIlosc_Leave but uses nfiWartosc, so an invalid value becomes 0 in that
		/// format.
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
	}
}
