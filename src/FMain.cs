/*
 * Runs the program's MDI main window and keeps, as statics, the state that the child windows and
 * helpers share: the active selections, the loaded-database flag and the settings DataSet. The
 * constructor builds the four child forms once. On Load the menus get localized text, window
 * settings are read from XML and passed to the children, and the filter menus are synced to the
 * children's toolbars. Opening a database goes through OtworzBaze and then BazaOtwarta, which
 * resets the selections and shows and refreshes every child. Closing collects each child's
 * settings into the same DataSet and writes it back to the file.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.IO;

namespace Wykonawca
{
	/// <summary>
	/// Okno główne programu (MDI).
	/// </summary>
	public class FMain : System.Windows.Forms.Form
	{
		// ---------------- stan programu ----------------
		public static int IDAktywnaInwestycja = 0;
		/// <summary>
		/// These active selections are shared with the child forms. ResetAktywneSet sets all three
		/// IDs back to 0 and replaces inwestycjaAktywna each time a database is opened.
		/// </summary>
		public static int IDAktywnyKosztorys = 0;
		public static int IDAktywnaFaktura = 0;
		public static CInwestycja inwestycjaAktywna = new CInwestycja();
		public static ImageList imageList = null;
		public static Icon[] imageListIcons = null;
		/// <summary>
		/// WndProc sets this when a WM_CLOSE message reaches the main window, and this class never
		/// clears it.
		/// </summary>
		public static bool bCloseFlag = false;
		/// <summary>
		/// OtworzBaze sets this only after SetActualDB succeeds. Utils.CheckActiveDB returns it,
		/// and miBazaNowa_Click tests it after the new-database dialog closes.
		/// </summary>
		public static bool bDbLoaded = false;
		public static int iActiveMDI = -1;
		public static int iLastClosedForm = -1;
		/// <summary>
		/// This one DataSet is replaced on Load when the file exists, filled by every child in
		/// FMain_Closing and then written out with its schema.
		/// </summary>
		public static DataSet dsSettings = new DataSet("Ustawienia");
		/// <summary>
		/// The settings file sits in the application's base directory, next to the executable.
		/// </summary>
		public static string strSettingsFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Wykonawca.xml");

		// ---------------- okna potomne ----------------
		public FInwestycje fInwestycje;
		public FKosztorysy fKosztorysy;
		public FNakladyWyn fNakladyWyn;
		public FFaktury fFaktury;

		/// <summary>
		/// This is the Win32 message number for a window close request.
		/// </summary>
		private const int WM_CLOSE = 0x0010;

		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem miBaza;
		private System.Windows.Forms.MenuItem miBazaNowa;
		private System.Windows.Forms.MenuItem miBazaOtworz;
		private System.Windows.Forms.MenuItem miBazaSep;
		private System.Windows.Forms.MenuItem miZakoncz;
		private System.Windows.Forms.MenuItem miInwestycje;
		public System.Windows.Forms.MenuItem miInwestPrzygo;
		public System.Windows.Forms.MenuItem miInwestReal;
		public System.Windows.Forms.MenuItem miInwestZakon;
		private System.Windows.Forms.MenuItem miKosztorysy;
		public System.Windows.Forms.MenuItem miKosztMater;
		public System.Windows.Forms.MenuItem miKosztSprz;
		private System.Windows.Forms.MenuItem miNaklady;
		public System.Windows.Forms.MenuItem miNakladMater;
		public System.Windows.Forms.MenuItem miNakladSprzet;
		private System.Windows.Forms.MenuItem miOkno;
		private System.Windows.Forms.MenuItem miOknoInwestycje;
		private System.Windows.Forms.MenuItem miOknoKosztorysy;
		private System.Windows.Forms.MenuItem miOknoNaklady;
		private System.Windows.Forms.MenuItem miOknoFaktury;
		private System.Windows.Forms.StatusBar statusBar;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.Resources.ResourceManager resMenager;

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// imageList and imageListIcons are filled with blank 16x16 images before any child form is
		/// constructed, so both statics are already set when each child constructor runs.
		/// </summary>
		public FMain()
		{
			InitializeComponent();

			// obrazki pasków narzędzi i ikony okien (puste)
			imageList = new ImageList();
			imageList.ImageSize = new Size(16, 16);
			for (int i = 0; i < 23; i++)
				imageList.Images.Add(new Bitmap(16, 16));
			imageListIcons = new Icon[5];
			for (int i = 0; i < imageListIcons.Length; i++)
				imageListIcons[i] = Icon.FromHandle(new Bitmap(16, 16).GetHicon());

			// Each child gets this window as a reference and is created once, for the whole life
			// of the main window.
			fInwestycje = new FInwestycje(this);
			fKosztorysy = new FKosztorysy(this);
			fNakladyWyn = new FNakladyWyn(this);
			fFaktury = new FFaktury(this);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.miBaza = new System.Windows.Forms.MenuItem();
			this.miBazaNowa = new System.Windows.Forms.MenuItem();
			this.miBazaOtworz = new System.Windows.Forms.MenuItem();
			this.miBazaSep = new System.Windows.Forms.MenuItem();
			this.miZakoncz = new System.Windows.Forms.MenuItem();
			this.miInwestycje = new System.Windows.Forms.MenuItem();
			this.miInwestPrzygo = new System.Windows.Forms.MenuItem();
			this.miInwestReal = new System.Windows.Forms.MenuItem();
			this.miInwestZakon = new System.Windows.Forms.MenuItem();
			this.miKosztorysy = new System.Windows.Forms.MenuItem();
			this.miKosztMater = new System.Windows.Forms.MenuItem();
			this.miKosztSprz = new System.Windows.Forms.MenuItem();
			this.miNaklady = new System.Windows.Forms.MenuItem();
			this.miNakladMater = new System.Windows.Forms.MenuItem();
			this.miNakladSprzet = new System.Windows.Forms.MenuItem();
			this.miOkno = new System.Windows.Forms.MenuItem();
			this.miOknoInwestycje = new System.Windows.Forms.MenuItem();
			this.miOknoKosztorysy = new System.Windows.Forms.MenuItem();
			this.miOknoNaklady = new System.Windows.Forms.MenuItem();
			this.miOknoFaktury = new System.Windows.Forms.MenuItem();
			this.statusBar = new System.Windows.Forms.StatusBar();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.SuspendLayout();
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.miBaza,
																					 this.miInwestycje,
																					 this.miKosztorysy,
																					 this.miNaklady,
																					 this.miOkno});
			// 
			// miBaza
			// 
			this.miBaza.Index = 0;
			this.miBaza.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																				   this.miBazaNowa,
																				   this.miBazaOtworz,
																				   this.miBazaSep,
																				   this.miZakoncz});
			this.miBaza.Text = "&Baza danych";
			// 
			// miBazaNowa
			// 
			this.miBazaNowa.Index = 0;
			this.miBazaNowa.Text = "&Nowa...";
			this.miBazaNowa.Click += new System.EventHandler(this.miBazaNowa_Click);
			// 
			// miBazaOtworz
			// 
			this.miBazaOtworz.Index = 1;
			this.miBazaOtworz.Text = "&Otwórz...";
			this.miBazaOtworz.Click += new System.EventHandler(this.miBazaOtworz_Click);
			// 
			// miBazaSep
			// 
			this.miBazaSep.Index = 2;
			this.miBazaSep.Text = "-";
			// 
			// miZakoncz
			// 
			this.miZakoncz.Index = 3;
			this.miZakoncz.Text = "&Zakończ";
			this.miZakoncz.Click += new System.EventHandler(this.miZakoncz_Click);
			// 
			// miInwestycje
			// 
			this.miInwestycje.Enabled = false;
			this.miInwestycje.Index = 1;
			this.miInwestycje.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.miInwestPrzygo,
																						 this.miInwestReal,
																						 this.miInwestZakon});
			this.miInwestycje.Text = "&Inwestycje";
			// 
			// miInwestPrzygo
			// 
			this.miInwestPrzygo.Checked = true;
			this.miInwestPrzygo.Index = 0;
			this.miInwestPrzygo.Text = "&Przygotowywane";
			this.miInwestPrzygo.Click += new System.EventHandler(this.miInwestFiltr_Click);
			// 
			// miInwestReal
			// 
			this.miInwestReal.Checked = true;
			this.miInwestReal.Index = 1;
			this.miInwestReal.Text = "&Realizowane";
			this.miInwestReal.Click += new System.EventHandler(this.miInwestFiltr_Click);
			// 
			// miInwestZakon
			// 
			this.miInwestZakon.Checked = true;
			this.miInwestZakon.Index = 2;
			this.miInwestZakon.Text = "&Zakończone";
			this.miInwestZakon.Click += new System.EventHandler(this.miInwestFiltr_Click);
			// 
			// miKosztorysy
			// 
			this.miKosztorysy.Enabled = false;
			this.miKosztorysy.Index = 2;
			this.miKosztorysy.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.miKosztMater,
																						 this.miKosztSprz});
			this.miKosztorysy.Text = "&Kosztorysy";
			// 
			// miKosztMater
			// 
			this.miKosztMater.Checked = true;
			this.miKosztMater.Index = 0;
			this.miKosztMater.RadioCheck = true;
			this.miKosztMater.Text = "&Materiały";
			this.miKosztMater.Click += new System.EventHandler(this.miKosztFiltr_Click);
			// 
			// miKosztSprz
			// 
			this.miKosztSprz.Index = 1;
			this.miKosztSprz.RadioCheck = true;
			this.miKosztSprz.Text = "&Sprzęt";
			this.miKosztSprz.Click += new System.EventHandler(this.miKosztFiltr_Click);
			// 
			// miNaklady
			// 
			this.miNaklady.Enabled = false;
			this.miNaklady.Index = 3;
			this.miNaklady.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.miNakladMater,
																					  this.miNakladSprzet});
			this.miNaklady.Text = "&Nakłady";
			// 
			// miNakladMater
			// 
			this.miNakladMater.Checked = true;
			this.miNakladMater.Index = 0;
			this.miNakladMater.RadioCheck = true;
			this.miNakladMater.Text = "&Materiały";
			this.miNakladMater.Click += new System.EventHandler(this.miNakladFiltr_Click);
			// 
			// miNakladSprzet
			// 
			this.miNakladSprzet.Index = 1;
			this.miNakladSprzet.RadioCheck = true;
			this.miNakladSprzet.Text = "&Sprzęt";
			this.miNakladSprzet.Click += new System.EventHandler(this.miNakladFiltr_Click);
			// 
			// miOkno
			// 
			this.miOkno.Index = 4;
			this.miOkno.MdiList = true;
			this.miOkno.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																				   this.miOknoInwestycje,
																				   this.miOknoKosztorysy,
																				   this.miOknoNaklady,
																				   this.miOknoFaktury});
			this.miOkno.Text = "&Okno";
			// 
			// miOknoInwestycje
			// 
			this.miOknoInwestycje.Index = 0;
			this.miOknoInwestycje.Text = "&Inwestycje";
			this.miOknoInwestycje.Click += new System.EventHandler(this.miOkno_Click);
			// 
			// miOknoKosztorysy
			// 
			this.miOknoKosztorysy.Index = 1;
			this.miOknoKosztorysy.Text = "&Kosztorysy";
			this.miOknoKosztorysy.Click += new System.EventHandler(this.miOkno_Click);
			// 
			// miOknoNaklady
			// 
			this.miOknoNaklady.Index = 2;
			this.miOknoNaklady.Text = "&Nakłady wynikowe";
			this.miOknoNaklady.Click += new System.EventHandler(this.miOkno_Click);
			// 
			// miOknoFaktury
			// 
			this.miOknoFaktury.Index = 3;
			this.miOknoFaktury.Text = "&Faktury";
			this.miOknoFaktury.Click += new System.EventHandler(this.miOkno_Click);
			// 
			// statusBar
			// 
			this.statusBar.Location = new System.Drawing.Point(0, 551);
			this.statusBar.Name = "statusBar";
			this.statusBar.Size = new System.Drawing.Size(792, 22);
			this.statusBar.TabIndex = 1;
			// 
			// openFileDialog
			// 
			this.openFileDialog.Filter = "Bazy danych (*.mdb)|*.mdb";
			// 
			// FMain
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(792, 573);
			this.Controls.Add(this.statusBar);
			this.IsMdiContainer = true;
			this.Menu = this.mainMenu;
			this.Name = "FMain";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Wykonawca";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FMain_Closing);
			this.Load += new System.EventHandler(this.FMain_Load);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Windows Forms needs a single-threaded apartment for its dialogs and clipboard.
		/// </summary>
		[STAThread]
		static void Main()
		{
			// This runs before FMain is built, so it comes before any form's use of DataBase.
			DataBase.InitPrecyzja();
			Application.Run(new FMain());
		}

		/// <summary>
		/// The ResourceManager is created lazily on the first lookup and then reused. GetString
		/// returns null for a missing name.
		/// </summary>
		public string GetFormResource(string resName)
		{
			if (resMenager == null)
				resMenager = new ResourceManager("Wykonawca.FMainRes", Assembly.GetExecutingAssembly());
			return resMenager.GetString(resName);
		}

		// ************************ wersja niezarejestrowana ************************
		/// <summary>
		/// Czy kopia programu jest zarejestrowana. Program nie ma danych rejestracji.
		/// </summary>
		public static bool TestujRejestracje()
		{
			return false;
		}

		public static int GetInwestLimit()
		{
			return 3;
		}

		public static int GetNakladyLimit()
		{
			return 10;
		}

		public static int GetFakturyLimit()
		{
			return 10;
		}

		// ************************ otwarcie i zamknięcie okna ************************
		private void FMain_Load(object sender, System.EventArgs e)
		{
			// The designer texts are overwritten with localized strings. The Materials and
			// Equipment items of the estimate and cost menus share one resource each.
			this.Text = GetFormResource("FORM_TYTUL");
			miBaza.Text = GetFormResource("MENU_BAZA");
			miBazaNowa.Text = GetFormResource("MENU_BAZA_NOWA");
			miBazaOtworz.Text = GetFormResource("MENU_BAZA_OTWORZ");
			miZakoncz.Text = GetFormResource("MENU_ZAKONCZ");
			miInwestycje.Text = GetFormResource("MENU_INWESTYCJE");
			miInwestPrzygo.Text = GetFormResource("MENU_INWEST_PRZYGO");
			miInwestReal.Text = GetFormResource("MENU_INWEST_REAL");
			miInwestZakon.Text = GetFormResource("MENU_INWEST_ZAKON");
			miKosztorysy.Text = GetFormResource("MENU_KOSZTORYSY");
			miKosztMater.Text = miNakladMater.Text = GetFormResource("MENU_MATERIALY");
			miKosztSprz.Text = miNakladSprzet.Text = GetFormResource("MENU_SPRZET");
			miNaklady.Text = GetFormResource("MENU_NAKLADY");
			miOkno.Text = GetFormResource("MENU_OKNO");
			miOknoInwestycje.Text = GetFormResource("MENU_OKNO_INWESTYCJE");
			miOknoKosztorysy.Text = GetFormResource("MENU_OKNO_KOSZTORYSY");
			miOknoNaklady.Text = GetFormResource("MENU_OKNO_NAKLADY");
			miOknoFaktury.Text = GetFormResource("MENU_OKNO_FAKTURY");
			// At start-up no investment is active, so the status bar shows only the label followed
			// by a space.
			UstawAktywnaInwestycje(string.Empty);

			// odczyt ustawień okien
			if (File.Exists(strSettingsFile))
			{
				// A settings file that cannot be read does not stop start-up. Loading falls back
				// to an empty DataSet instead.
				try
				{
					dsSettings = new DataSet("Ustawienia");
					dsSettings.ReadXml(strSettingsFile, XmlReadMode.ReadSchema);
				}
				catch (Exception)
				{
					// This replaces whatever ReadXml loaded before it failed, so no partial tables
					// reach the children.
					dsSettings = new DataSet("Ustawienia");
				}
			}
			// Each child restores settings only when its own table exists. A first run, or a file
			// without that table, leaves the child's defaults in place.
			if (dsSettings.Tables["FInwestycje"] != null) fInwestycje.RestoreSettings(dsSettings);
			if (dsSettings.Tables["FKosztorysy"] != null) fKosztorysy.RestoreSettings(dsSettings);
			if (dsSettings.Tables["FNakladyWyn"] != null) fNakladyWyn.RestoreSettings(dsSettings);
			if (dsSettings.Tables["FFaktury"] != null) fFaktury.RestoreSettings(dsSettings);

			// These run after RestoreSettings so that the menu checks mirror the restored toolbar
			// buttons.
			SetInwestycjeFilterBtn();
			SetKosztorysyMatSprzBtn();
			SetNakladyFilterBtn();
		}

		// zamknięcie okna głównego zamyka okna potomne (a nie tylko je chowa)
		protected override void WndProc(ref Message m)
		{
			// The flag is set before base.WndProc, so it is already true when the Closing events
			// raised while handling this message run.
			if (m.Msg == WM_CLOSE)
				bCloseFlag = true;
			base.WndProc(ref m);
		}

		private void FMain_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			fInwestycje.SaveSettings(dsSettings);
			fKosztorysy.SaveSettings(dsSettings);
			fNakladyWyn.SaveSettings(dsSettings);
			fFaktury.SaveSettings(dsSettings);
			// Every child has written into dsSettings before it is serialized. A write error is
			// shown, but closing is not cancelled.
			try
			{
				dsSettings.WriteXml(strSettingsFile, XmlWriteMode.WriteSchema);
			}
			catch (Exception ex)
			{
				Utils.ShowError(ex.Message);
			}
		}

		// ************************ baza danych ************************
		private void miBazaNowa_Click(object sender, System.EventArgs e)
		{
			// BazaOtwarta runs only when the dialog returns OK and a database is marked as loaded.
			// The dialog is disposed explicitly because ShowDialog does not dispose a modal form.
			FNowaBaza fNowaBaza = new FNowaBaza();
			if (fNowaBaza.ShowDialog(this) == DialogResult.OK && bDbLoaded)
			{
				BazaOtwarta();
			}
			fNowaBaza.Dispose();
		}

		private void miBazaOtworz_Click(object sender, System.EventArgs e)
		{
			// GetDBDir returns the "Bazy" folder beside the executable and creates it if it is
			// missing.
			openFileDialog.InitialDirectory = Utils.GetDBDir();
			if (openFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				OtworzBaze(openFileDialog.FileName);
			}
		}

		/// <summary>
		/// Otwiera bazę danych; przy błędzie pokazuje komunikat.
		/// </summary>
		public bool OtworzBaze(string strPlik)
		{
			bool bOK;
			try
			{
				bOK = DataBase.SetActualDB(strPlik, true);
			}
			catch (Exception ex)
			{
				// An exception is folded into the same path as a false return by copying its
				// message into strLastError, so one error box reports both cases.
				DataBase.strLastError = ex.Message;
				bOK = false;
			}
			if (!bOK)
			{
				Utils.ShowError(DataBase.strLastError);
				return false;
			}
			// The flag is set before BazaOtwarta, so it is already true during the refreshes that
			// method triggers.
			bDbLoaded = true;
			BazaOtwarta();
			return true;
		}

		// pokazanie i odświeżenie okien po otwarciu bazy
		private void BazaOtwarta()
		{
			// Selections from the previous database are cleared before anything refreshes. For a
			// file C:\Bazy\a.mdb the title becomes the localized title followed by " - a.mdb".
			ResetAktywneSet();
			this.Text = GetFormResource("FORM_TYTUL") + " - " + Path.GetFileName(DataBase.GetActualDB());
			fInwestycje.ShowForm();
			fKosztorysy.ShowForm();
			fNakladyWyn.ShowForm();
			fFaktury.ShowForm();
			// All four children are shown first. The investment list is refreshed and its first
			// entry selected before estimates, costs and invoices are refreshed.
			fInwestycje.RefreshInwestycjeLst();
			fInwestycje.ZaznaczPierwszaInwestycje();
			fKosztorysy.RefreshKosztorysyForm();
			fNakladyWyn.RefreshNakladyForm();
			fFaktury.RefreshFakturyForm();
		}

		private void miZakoncz_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		// ************************ okna potomne ************************
		private void miOkno_Click(object sender, System.EventArgs e)
		{
			// This does nothing until a database is open. The matching branch both shows and
			// activates its child.
			if (!Utils.CheckActiveDB()) return;
			if (sender == miOknoInwestycje) { fInwestycje.ShowForm(); fInwestycje.Activate(); }
			if (sender == miOknoKosztorysy) { fKosztorysy.ShowForm(); fKosztorysy.Activate(); }
			if (sender == miOknoNaklady) { fNakladyWyn.ShowForm(); fNakladyWyn.Activate(); }
			if (sender == miOknoFaktury) { fFaktury.ShowForm(); fFaktury.Activate(); }
		}

		/// <summary>
		/// The active child is mapped to that class's static iFormNumber. The result is -1 when no
		/// child is active or the active form is none of the four.
		/// </summary>
		public int GetActiveMDIChildernNumber()
		{
			Form f = this.ActiveMdiChild;
			if (f == fInwestycje) return FInwestycje.iFormNumber;
			if (f == fKosztorysy) return FKosztorysy.iFormNumber;
			if (f == fNakladyWyn) return FNakladyWyn.iFormNumber;
			if (f == fFaktury) return FFaktury.iFormNumber;
			return -1;
		}

		/// <summary>
		/// These enable or disable the top menu that belongs to each child. The invoices window has
		/// no menu, so its pair is empty.
		/// </summary>
		public void OnInwestycjeActivate() { miInwestycje.Enabled = true; }
		public void OnInwestycjeDeactivate() { miInwestycje.Enabled = false; }
		public void OnKosztorysyActivate() { miKosztorysy.Enabled = true; }
		public void OnKosztorysyDeactivate() { miKosztorysy.Enabled = false; }
		public void OnNakladyActivate() { miNaklady.Enabled = true; }
		public void OnNakladyDeactivate() { miNaklady.Enabled = false; }
		// okno faktur nie ma własnego menu
		public void OnFakturyActivate() { }
		public void OnFakturyDeactivate() { }

		// ************************ filtry: menu <-> paski narzędzi ************************
		private void miInwestFiltr_Click(object sender, System.EventArgs e)
		{
			// The three investment-status items toggle independently, so any combination can be
			// checked. After the toggle, the child updates its toolbar from the menu.
			MenuItem mi = (MenuItem)sender;
			mi.Checked = !mi.Checked;
			fInwestycje.SetFilterButtons();
		}

		private void miKosztFiltr_Click(object sender, System.EventArgs e)
		{
			// These items behave as radio items: the clicked one becomes checked and the other is
			// cleared. Clicking the item that is already checked leaves it checked.
			miKosztMater.Checked = (sender == miKosztMater);
			miKosztSprz.Checked = (sender == miKosztSprz);
			fKosztorysy.SetFilterButtons();
		}

		private void miNakladFiltr_Click(object sender, System.EventArgs e)
		{
			miNakladMater.Checked = (sender == miNakladMater);
			miNakladSprzet.Checked = (sender == miNakladSprzet);
			fNakladyWyn.SetFilterButtons();
		}

		public void SetInwestycjeFilterBtn()
		{
			// This copies in the opposite direction from miInwestFiltr_Click: the toolbar's Pushed
			// states become the menu checks.
			miInwestPrzygo.Checked = fInwestycje.tbbtnPrzyg.Pushed;
			miInwestReal.Checked = fInwestycje.tbbtnReal.Pushed;
			miInwestZakon.Checked = fInwestycje.tbbtnZak.Pushed;
		}

		public void SetKosztorysyMatSprzBtn()
		{
			miKosztMater.Checked = fKosztorysy.tbbMat.Pushed;
			miKosztSprz.Checked = fKosztorysy.tbbSprz.Pushed;
		}

		public void SetNakladyFilterBtn()
		{
			miNakladMater.Checked = fNakladyWyn.tbbMat.Pushed;
			miNakladSprzet.Checked = fNakladyWyn.tbbSprz.Pushed;
		}

		// ************************ aktywna inwestycja ************************
		public void UstawAktywnaInwestycje(string nazwa)
		{
			// The label and the name are joined with one space, so an empty name leaves a trailing
			// space.
			statusBar.Text = GetFormResource("STATUS_AKTYWNA") + " " + nazwa;
		}

		public void ResetAktywneSet()
		{
			IDAktywnaInwestycja = 0;
			IDAktywnyKosztorys = 0;
			IDAktywnaFaktura = 0;
			// The active investment is replaced with a new empty CInwestycja rather than set to
			// null.
			inwestycjaAktywna = new CInwestycja();
		}
	}
}
