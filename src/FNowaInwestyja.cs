/*
 * Shows a modal dialog for adding a new investment or editing one, with its public fields serving
 * as both input and output. The caller sets bEdycja and, for editing, the value fields before
 * showing it. Load copies those fields into the controls and shows the state list only in edit
 * mode. On accept, CheckValues must pass, and then the control values are written back into the
 * same fields with the result set to OK. Keystrokes are filtered so the name and description stay
 * within the lengths set in CInwestycja.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Resources;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.OleDb;

namespace Wykonawca {
	public class FNowaInwestyja : System.Windows.Forms.Form {
		private System.Windows.Forms.TextBox tbNazwa;
		private System.Windows.Forms.TextBox tbOpis;
		private System.Windows.Forms.DateTimePicker dtpDataRozp;
		private System.Windows.Forms.DateTimePicker dtpDataZak;
		private System.Windows.Forms.Button btnAnuluj;
		private System.Windows.Forms.Button btnDodaj;
		private System.Windows.Forms.ComboBox cbStan;
		private System.Windows.Forms.Label labNazwa;
		private System.Windows.Forms.Label labOpis;
		private System.Windows.Forms.Label labDataRozp;
		private System.Windows.Forms.Label labDataZak;
		private System.Windows.Forms.Label labStan;
        private System.Resources.ResourceManager resMenager;
	
		/// <summary>
		/// Read by Load in edit mode and overwritten by btnDodaj_Click on acceptance. On cancel
		/// they keep what the caller set.
		/// </summary>
		public string Nazwa;
		public string Opis;
		/// <summary>
		/// Both dates travel as short date strings in the current culture, and Load parses them
		/// back with Convert.ToDateTime under that same culture.
		/// </summary>
		public string DataRozp;
		public string DataZak;
		/// <summary>
		/// Index into cbStan's three entries. In new mode the list is hidden and never selected, so
		/// a new investment comes back with -1.
		/// </summary>
		public int Stan;
        /// <summary>
        /// Read only once, in Load, to choose between the edit and new layouts, so it must be set
        /// before the form is shown.
        /// </summary>
        public bool bEdycja = false;

		/// <summary>
		/// Wymagana zmienna projektanta.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public FNowaInwestyja() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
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
		private void InitializeComponent() {
            this.labNazwa = new System.Windows.Forms.Label();
            this.tbNazwa = new System.Windows.Forms.TextBox();
            this.tbOpis = new System.Windows.Forms.TextBox();
            this.labOpis = new System.Windows.Forms.Label();
            this.dtpDataRozp = new System.Windows.Forms.DateTimePicker();
            this.labDataRozp = new System.Windows.Forms.Label();
            this.labDataZak = new System.Windows.Forms.Label();
            this.dtpDataZak = new System.Windows.Forms.DateTimePicker();
            this.btnAnuluj = new System.Windows.Forms.Button();
            this.btnDodaj = new System.Windows.Forms.Button();
            this.labStan = new System.Windows.Forms.Label();
            this.cbStan = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // labNazwa
            // 
            this.labNazwa.Location = new System.Drawing.Point(8, 6);
            this.labNazwa.Name = "labNazwa";
            this.labNazwa.Size = new System.Drawing.Size(42, 20);
            this.labNazwa.TabIndex = 0;
            this.labNazwa.Text = "Nazwa:";
            this.labNazwa.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbNazwa
            // 
            this.tbNazwa.Location = new System.Drawing.Point(54, 6);
            this.tbNazwa.Name = "tbNazwa";
            this.tbNazwa.Size = new System.Drawing.Size(386, 20);
            this.tbNazwa.TabIndex = 1;
            this.tbNazwa.Text = "";
            this.tbNazwa.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.form_KeyPress);
            // 
            // tbOpis
            // 
            this.tbOpis.Location = new System.Drawing.Point(54, 30);
            this.tbOpis.Multiline = true;
            this.tbOpis.Name = "tbOpis";
            this.tbOpis.Size = new System.Drawing.Size(386, 96);
            this.tbOpis.TabIndex = 3;
            this.tbOpis.Text = "";
            this.tbOpis.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.form_KeyPress);
            // 
            // labOpis
            // 
            this.labOpis.Location = new System.Drawing.Point(16, 32);
            this.labOpis.Name = "labOpis";
            this.labOpis.Size = new System.Drawing.Size(34, 20);
            this.labOpis.TabIndex = 2;
            this.labOpis.Text = "Opis:";
            this.labOpis.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // dtpDataRozp
            // 
            this.dtpDataRozp.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpDataRozp.Location = new System.Drawing.Point(152, 132);
            this.dtpDataRozp.Name = "dtpDataRozp";
            this.dtpDataRozp.Size = new System.Drawing.Size(88, 20);
            this.dtpDataRozp.TabIndex = 5;
            this.dtpDataRozp.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.form_KeyPress);
            // 
            // labDataRozp
            // 
            this.labDataRozp.Location = new System.Drawing.Point(54, 132);
            this.labDataRozp.Name = "labDataRozp";
            this.labDataRozp.Size = new System.Drawing.Size(96, 20);
            this.labDataRozp.TabIndex = 4;
            this.labDataRozp.Text = "Data rozpoczęcia:";
            this.labDataRozp.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labDataZak
            // 
            this.labDataZak.Location = new System.Drawing.Point(248, 132);
            this.labDataZak.Name = "labDataZak";
            this.labDataZak.Size = new System.Drawing.Size(98, 20);
            this.labDataZak.TabIndex = 6;
            this.labDataZak.Text = "Data zakończenia:";
            this.labDataZak.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // dtpDataZak
            // 
            this.dtpDataZak.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpDataZak.Location = new System.Drawing.Point(352, 132);
            this.dtpDataZak.Name = "dtpDataZak";
            this.dtpDataZak.Size = new System.Drawing.Size(88, 20);
            this.dtpDataZak.TabIndex = 7;
            this.dtpDataZak.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.form_KeyPress);
            // 
            // btnAnuluj
            // 
            this.btnAnuluj.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnAnuluj.Location = new System.Drawing.Point(366, 188);
            this.btnAnuluj.Name = "btnAnuluj";
            this.btnAnuluj.TabIndex = 11;
            this.btnAnuluj.Text = "Anuluj";
            this.btnAnuluj.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.form_KeyPress);
            this.btnAnuluj.Click += new System.EventHandler(this.btnAnuluj_Click);
            // 
            // btnDodaj
            // 
            this.btnDodaj.Location = new System.Drawing.Point(286, 188);
            this.btnDodaj.Name = "btnDodaj";
            this.btnDodaj.TabIndex = 10;
            this.btnDodaj.Text = "Dodaj";
            this.btnDodaj.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.form_KeyPress);
            this.btnDodaj.Click += new System.EventHandler(this.btnDodaj_Click);
            // 
            // labStan
            // 
            this.labStan.Location = new System.Drawing.Point(54, 158);
            this.labStan.Name = "labStan";
            this.labStan.Size = new System.Drawing.Size(76, 20);
            this.labStan.TabIndex = 8;
            this.labStan.Text = "Aktualny stan:";
            this.labStan.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cbStan
            // 
            this.cbStan.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbStan.Items.AddRange(new object[] {
                                                        "Przygotowywana",
                                                        "Realizowana",
                                                        "Zakończona"});
            this.cbStan.Location = new System.Drawing.Point(132, 158);
            this.cbStan.Name = "cbStan";
            this.cbStan.Size = new System.Drawing.Size(308, 21);
            this.cbStan.TabIndex = 9;
            this.cbStan.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.form_KeyPress);
            // 
            // FNowaInwestyja
            // 
            this.AcceptButton = this.btnDodaj;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.btnAnuluj;
            this.ClientSize = new System.Drawing.Size(448, 217);
            this.ControlBox = false;
            this.Controls.Add(this.cbStan);
            this.Controls.Add(this.labStan);
            this.Controls.Add(this.btnDodaj);
            this.Controls.Add(this.btnAnuluj);
            this.Controls.Add(this.labDataZak);
            this.Controls.Add(this.dtpDataZak);
            this.Controls.Add(this.labDataRozp);
            this.Controls.Add(this.dtpDataRozp);
            this.Controls.Add(this.tbOpis);
            this.Controls.Add(this.labOpis);
            this.Controls.Add(this.tbNazwa);
            this.Controls.Add(this.labNazwa);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FNowaInwestyja";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Nowa inwestycja";
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.form_KeyPress);
            this.Load += new System.EventHandler(this.FNowaInwestyja_Load);
            this.ResumeLayout(false);

		}
		#endregion

        public string GetFormResource(string resName) {
            // ResourceManager to pobranie polskiego, domyslnego stringa
            if(resMenager == null) {
                resMenager = new ResourceManager(
                    "Wykonawca.FNowaInwestyjaRes", Assembly.GetExecutingAssembly()
                    );
            }
            // zwraca stringa z aktualnego pliku zasobow anglojezycznego lub polskiego
            return resMenager.GetString(resName);
        }

        /// <summary>
        /// Refuses to accept the form, with a warning, if the name is empty or the start is later
        /// than the end. Picker values include the time of day, so two equal dates are ordered by
        /// their time parts.
        /// </summary>
        private bool CheckValues() {
            // Sprawdzenie pola nazwa
            if(tbNazwa.Text == "") {
                Utils.ShowWarning(GetFormResource("WARNING_MISSING_NAZWA"));
                return false;
            }
            // Sprawdzenie pola dat
            if(dtpDataRozp.Value > dtpDataZak.Value) {
                Utils.ShowWarning(GetFormResource("WARNING_WRONG_DATE"));
                return false;
            }
            return true;
        }

        private void btnDodaj_Click(object sender, System.EventArgs e) {
            // sprawdza czy wartosci poprawne
            if(!CheckValues())
                return;
            // Pobranie wszystkich wartosci
            Nazwa = tbNazwa.Text;
            Opis = tbOpis.Text;
            // The time part is dropped here, so when the investment is reopened for editing each
            // picker starts at midnight of the stored day.
            DataRozp = dtpDataRozp.Value.ToShortDateString();
            DataZak = dtpDataZak.Value.ToShortDateString();
            Stan = cbStan.SelectedIndex;
            // Ustawienie flagi i wyjscie wrzucajac wszystkie wartosci
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btnAnuluj_Click(object sender, System.EventArgs e) {
            // wyjscie czysczac wszystkie wartosci
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void FNowaInwestyja_Load(object sender, System.EventArgs e) {
            labNazwa.Text = GetFormResource("FORM_LAB_NAZWA");
            labOpis.Text = GetFormResource("FORM_LAB_OPIS");
            labDataRozp.Text = GetFormResource("FORM_LAB_DATAROZ");
            labDataZak.Text = GetFormResource("FORM_LAB_DATAZAK");
            labStan.Text = GetFormResource("FORM_LAB_STAN");
            btnAnuluj.Text = GetFormResource("FORM_BTN_ANULUJ");
            // Stan must be between -1 and 2, or setting SelectedIndex throws.
            if(bEdycja) {
                this.Text = GetFormResource("FORM_TYTUL_EDIT");
                btnDodaj.Text = GetFormResource("FORM_BTN_ZMIEN");
                labStan.Visible = true;
                cbStan.Visible = true;
                // wypelnienie formatki
                tbNazwa.Text = this.Nazwa;
                tbOpis.Text = this.Opis;
                dtpDataRozp.Value = Convert.ToDateTime(this.DataRozp);
                dtpDataZak.Value = Convert.ToDateTime(this.DataZak);
                cbStan.SelectedIndex = this.Stan;
            }
            else {
                // With the state list hidden, the pickers keep their default, the time at which
                // the form was created.
                this.Text = GetFormResource("FORM_TYTUL_NEW");
                btnDodaj.Text = GetFormResource("FORM_BTN_DODAJ");
                labStan.Visible = false;
                cbStan.Visible = false;
            }
            tbNazwa.Focus();
        }

		/// <summary>
		/// Once the name or description reaches CInwestycja.NazwaSize or OpisSize characters,
		/// printable keys are swallowed while control characters such as Backspace still pass.
		/// Escape is a control character, so it still reaches the cancel check.
		/// </summary>
		private void form_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e) {
			// anulowanie wprowadzania ponad limit
            if( (sender == this.tbNazwa) &&
                (this.tbNazwa.Text.Length >= CInwestycja.NazwaSize) && !Char.IsControl(e.KeyChar) )
                    e.Handled = true;
            if( (sender == this.tbOpis) &&
                (this.tbOpis.Text.Length >= CInwestycja.OpisSize) && !Char.IsControl(e.KeyChar) )
                    e.Handled = true;
            // anulowanie okienka
			if (e.KeyChar == 27) {
				e.Handled = true;
				this.DialogResult = DialogResult.Cancel;
				this.Close();
			}
		}	
	}
}
