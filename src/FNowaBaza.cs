/*
 * Shows a fixed modal dialog that creates a new Access database file and makes it the current one.
 * On load, the captions are replaced with strings from the form's resources. OK builds the .mdb
 * path, creates the file, opens it, writes the table schema and opens it again, with the outcome
 * kept in FMain.bDbLoaded. Escape, Cancel and the form's CancelButton all close it with
 * DialogResult.Cancel.
 */
using System;
using System.Resources;
using System.Reflection;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.OleDb;

namespace Wykonawca {
	public class FNowaBaza : System.Windows.Forms.Form {
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox tbNazwa;
		private System.Windows.Forms.Button btnDodaj;
		private System.Windows.Forms.Button btnAnuluj;
		private System.Windows.Forms.Label labIlosc;
		private System.Windows.Forms.NumericUpDown nudIlosc;
		private System.Windows.Forms.NumericUpDown nudWartosc;
		private System.Windows.Forms.Label labWartosc;
		private System.Windows.Forms.CheckBox cbNetto;
        /// <summary>
        /// Created by the first GetFormResource call and reused after that, so the resource set is
        /// looked up only once per form.
        /// </summary>
        private System.Resources.ResourceManager resMenager;

		/// <summary>
		/// Wymagana zmienna projektanta.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public FNowaBaza() {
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
			this.label1 = new System.Windows.Forms.Label();
			this.tbNazwa = new System.Windows.Forms.TextBox();
			this.btnDodaj = new System.Windows.Forms.Button();
			this.btnAnuluj = new System.Windows.Forms.Button();
			this.labIlosc = new System.Windows.Forms.Label();
			this.nudIlosc = new System.Windows.Forms.NumericUpDown();
			this.nudWartosc = new System.Windows.Forms.NumericUpDown();
			this.labWartosc = new System.Windows.Forms.Label();
			this.cbNetto = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.nudIlosc)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudWartosc)).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 6);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(42, 20);
			this.label1.TabIndex = 0;
			this.label1.Text = "&Nazwa:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbNazwa
			// 
			this.tbNazwa.Location = new System.Drawing.Point(50, 6);
			this.tbNazwa.Name = "tbNazwa";
			this.tbNazwa.Size = new System.Drawing.Size(250, 20);
			this.tbNazwa.TabIndex = 1;
			this.tbNazwa.Text = "";
			this.tbNazwa.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.form_KeyPress);
			// 
			// btnDodaj
			// 
			this.btnDodaj.Location = new System.Drawing.Point(8, 80);
			this.btnDodaj.Name = "btnDodaj";
			this.btnDodaj.Size = new System.Drawing.Size(142, 24);
			this.btnDodaj.TabIndex = 7;
			this.btnDodaj.Text = "OK";
			this.btnDodaj.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.form_KeyPress);
			this.btnDodaj.Click += new System.EventHandler(this.btnDodaj_Click);
			// 
			// btnAnuluj
			// 
			this.btnAnuluj.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnAnuluj.Location = new System.Drawing.Point(158, 80);
			this.btnAnuluj.Name = "btnAnuluj";
			this.btnAnuluj.Size = new System.Drawing.Size(142, 24);
			this.btnAnuluj.TabIndex = 8;
			this.btnAnuluj.Text = "Anuluj";
			this.btnAnuluj.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.form_KeyPress);
			this.btnAnuluj.Click += new System.EventHandler(this.btnAnuluj_Click);
			// 
			// labIlosc
			// 
			this.labIlosc.Location = new System.Drawing.Point(8, 54);
			this.labIlosc.Name = "labIlosc";
			this.labIlosc.Size = new System.Drawing.Size(80, 20);
			this.labIlosc.TabIndex = 3;
			this.labIlosc.Text = "&Precyzja ilości:";
			this.labIlosc.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.labIlosc.Click += new System.EventHandler(this.labIlosc_Click);
			// 
			// nudIlosc
			// 
			this.nudIlosc.Location = new System.Drawing.Point(92, 54);
			this.nudIlosc.Maximum = new System.Decimal(new int[] {
																	 10,
																	 0,
																	 0,
																	 0});
			this.nudIlosc.Name = "nudIlosc";
			this.nudIlosc.Size = new System.Drawing.Size(52, 20);
			this.nudIlosc.TabIndex = 4;
			this.nudIlosc.Value = new System.Decimal(new int[] {
																   4,
																   0,
																   0,
																   0});
			this.nudIlosc.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.form_KeyPress);
			// 
			// nudWartosc
			// 
			this.nudWartosc.Location = new System.Drawing.Point(248, 54);
			this.nudWartosc.Maximum = new System.Decimal(new int[] {
																	   10,
																	   0,
																	   0,
																	   0});
			this.nudWartosc.Name = "nudWartosc";
			this.nudWartosc.Size = new System.Drawing.Size(52, 20);
			this.nudWartosc.TabIndex = 6;
			this.nudWartosc.Value = new System.Decimal(new int[] {
																	 2,
																	 0,
																	 0,
																	 0});
			this.nudWartosc.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.form_KeyPress);
			// 
			// labWartosc
			// 
			this.labWartosc.Location = new System.Drawing.Point(150, 54);
			this.labWartosc.Name = "labWartosc";
			this.labWartosc.Size = new System.Drawing.Size(96, 20);
			this.labWartosc.TabIndex = 5;
			this.labWartosc.Text = "Precyzja &wartości:";
			this.labWartosc.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cbNetto
			// 
			this.cbNetto.Checked = true;
			this.cbNetto.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbNetto.Location = new System.Drawing.Point(50, 30);
			this.cbNetto.Name = "cbNetto";
			this.cbNetto.Size = new System.Drawing.Size(250, 20);
			this.cbNetto.TabIndex = 2;
			this.cbNetto.Text = "&Rozliczaj wartości bez narzutów (netto)";
			// 
			// FNowaBaza
			// 
			this.AcceptButton = this.btnDodaj;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnAnuluj;
			this.ClientSize = new System.Drawing.Size(308, 111);
			this.ControlBox = false;
			this.Controls.Add(this.cbNetto);
			this.Controls.Add(this.tbNazwa);
			this.Controls.Add(this.nudWartosc);
			this.Controls.Add(this.labWartosc);
			this.Controls.Add(this.nudIlosc);
			this.Controls.Add(this.labIlosc);
			this.Controls.Add(this.btnDodaj);
			this.Controls.Add(this.btnAnuluj);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FNowaBaza";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Nowa baza danych";
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.form_KeyPress);
			this.Load += new System.EventHandler(this.FNowaBaza_Load);
			((System.ComponentModel.ISupportInitialize)(this.nudIlosc)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudWartosc)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

        /// <summary>
        /// Returns the string for resName from the FNowaBazaRes resources for the current UI
        /// culture. ResourceManager.GetString gives null for an unknown key.
        /// </summary>
        public string GetFormResource(string resName) {
            // ResourceManager to pobranie polskiego, domyslnego stringa
            if(resMenager == null) {
                resMenager = new ResourceManager(
                    "Wykonawca.FNowaBazaRes", Assembly.GetExecutingAssembly()
                    );
            }
            // zwraca stringa z aktualnego pliku zasobow anglojezycznego lub polskiego
            return resMenager.GetString(resName);
        }

        /// <summary>
        /// Replaces the designer captions before the form is first shown. The Netto checkbox keeps
        /// its designer text. Focus goes to the name box so typing can start at once.
        /// </summary>
        private void FNowaBaza_Load(object sender, System.EventArgs e) {
            // TITLE: Nowa baza danych
            this.Text = GetFormResource("FORM_TYTUL");
            label1.Text = GetFormResource("FORM_LAB_NAZWA");
            btnDodaj.Text = GetFormResource("FORM_BTN_DODAJ");
            btnAnuluj.Text = GetFormResource("FORM_BTN_ANULUJ");
            labIlosc.Text = GetFormResource("FORM_LAB_ILOSC");
            labWartosc.Text = GetFormResource("FORM_LAB_WARTOSC");
            // ustawienie focusu na tbNazwa
            tbNazwa.Focus();
        }

        /// <summary>
        /// All three calls use the same path, the database folder plus the typed name plus ".mdb",
        /// so a name of Budowa gives Budowa.mdb. CreateTableSchema takes no path, so it runs only
        /// after the first SetActualDB has made the new file current. The spinners have no decimal
        /// places and range from 0 to 10, so Convert.ToInt32 turns the default 4 into 4.
        /// </summary>
        private void btnDodaj_Click(object sender, System.EventArgs e) {
            // utworzenie nowej bazy danych
            try {
                // tworzenie bazy danych
                DataBase.CreateAccessDB(System.IO.Path.Combine(Utils.GetDBDir(), tbNazwa.Text + ".mdb"));
                // ustawienie nowej bazy jako aktualnej
                FMain.bDbLoaded = DataBase.SetActualDB(System.IO.Path.Combine(Utils.GetDBDir(), tbNazwa.Text + ".mdb"), false);
                // utworzenie nowej struktury bazy danych
                DataBase.CreateTableSchema(
                    Convert.ToInt32(nudIlosc.Value),
                    Convert.ToInt32(nudWartosc.Value),
                    cbNetto.Checked
                ); 
                // ustawienie nowej bazy jako aktualnej
                FMain.bDbLoaded = DataBase.SetActualDB(System.IO.Path.Combine(Utils.GetDBDir(), tbNazwa.Text + ".mdb"), true);

            } catch(Exception ex) {
                // An exception at any step leaves the dialog open without a result, so the user
                // can change the name and press OK again.
                Utils.ShowError(Utils.GetFormResource("ERR_DB_CREATE") + "\n" + ex.Message);
                return;
            }

            // zapamietanie wynikow okienka i zniszczenie okienka
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btnAnuluj_Click(object sender, System.EventArgs e) {
            // zniszczenie okienka anulujac zmiany
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

		/// <summary>
		/// Bound to the form and to every input and button, so Escape (character 27) cancels
		/// wherever focus is. Setting Handled keeps the control from also processing the key.
		/// </summary>
		private void form_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e) {
			// Sprawdza czy jest nacisniety "Esc" i anuluje okienko
			if (e.KeyChar == 27) {
				e.Handled = true;
				this.DialogResult = DialogResult.Cancel;
				this.Close();
			}
		}	

        private void labIlosc_Click(object sender, System.EventArgs e) {
        }

    }
}
