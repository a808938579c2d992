/*
 * Shows investments from the database as an MDI child list, where each row is one investment
 * coloured by its state and the active investment is highlighted. Three toggle buttons build the
 * state filter for the query, and their state is mirrored to menu items on the main form. The
 * toolbar and double click start the create, edit, delete, activate and report actions, and each
 * action updates the shared active investment held statically on FMain. Window bounds and column
 * widths are stored in a "FInwestycje" table of a settings DataSet. Sorting is done by
 * ListViewItemComparer, which tries dates before plain text.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Resources;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Data;
using System.Data.OleDb;
using System.Globalization;

namespace Wykonawca
{
	
	// ########################## FInwestycje ##########################

	public class FInwestycje : System.Windows.Forms.Form
	{

	    // --------------- definicje stałych ---------------
	    public const int iFormNumber = 0;

	    // ---------------- wskaźnik na okno główne --------
	    public FMain fMainForm = null;

	    // ------------------ lista inwestycji ------------------
	    private bool[] NumericColumns;
	    /// <summary>
	    /// Unadorned header texts from resources; Sortuj restores headers from these before
	    /// appending a sort arrow, so they must be filled before the first sort.
	    /// </summary>
	    private string[] ColumnNames;
	    /// <summary>
	    /// Per-column number formats passed to the comparer; Load leaves every entry null.
	    /// </summary>
	    private NumberFormatInfo[] nfiColumns;
	    /// <summary>
	    /// Sortuj flips this before every sort, whichever column is clicked, so starting at true
	    /// makes the first sort run with false (reversed order, marked " ▲").
	    /// </summary>
	    private bool bSortDirection = true; // kierunek sortowania
	    /// <summary>
	    /// Last row the user selected, kept so a click on empty space can re-select it; -1 means
	    /// none yet.
	    /// </summary>
	    private int iSelectedIndex = -1;

	    /// <summary>
	    /// Total number of investments in the table regardless of the state filter, refreshed by
	    /// RefreshInwestycjeLst and checked by NowaInwestycja.
	    /// </summary>
	    public int iInwestCount = 0;

	    // ---------------- Zmienne i metody ogólne ----------
	    private System.Windows.Forms.ImageList imageList;
	    private System.Windows.Forms.ToolBarButton toolBarButton6;
	    private System.Windows.Forms.ToolBarButton toolBarButton8;
	    private System.Windows.Forms.ListView lvInwestycje;
	    private System.Windows.Forms.ColumnHeader chInwNazwa;
	    private System.Windows.Forms.ColumnHeader chInwOpis;
	    private System.Windows.Forms.ColumnHeader chInwDataRoz;
	    private System.Windows.Forms.ColumnHeader chInwDataZak;
	    private System.Windows.Forms.ColumnHeader chInwStan;
	    private System.Windows.Forms.ToolBarButton tbbtnNowa;
	    private System.Windows.Forms.ToolBarButton tbbtnEdycja;
	    private System.Windows.Forms.ToolBarButton tbbtnUsun;
	    private System.Windows.Forms.ToolBarButton toolBarButton4;
	    private System.Windows.Forms.ToolBarButton tbbtnZaznacz;
	    private System.Windows.Forms.ToolBarButton tbbtnDrukuj;
	    public System.Windows.Forms.ToolBarButton tbbtnPrzyg;
	    public System.Windows.Forms.ToolBarButton tbbtnReal;
	    public System.Windows.Forms.ToolBarButton tbbtnZak;
	    private System.Windows.Forms.ToolBar toolBar;
	    private System.ComponentModel.IContainer components;

	    /// <summary>
	    /// Created lazily by GetFormResource on first use.
	    /// </summary>
	    private System.Resources.ResourceManager resMenager;	

	    /// <summary>
	    /// List row that keeps the database ID and raw field values next to the displayed subitems,
	    /// so actions can read the selected investment without a query.
	    /// </summary>
	    public class LVIInwestycje : ListViewItem
	    {
		public int ID = 0;
		public string Nazwa = string.Empty;
		public string Opis = string.Empty;
		public string DataRozp = string.Empty;
		public string DataZak = string.Empty;
		public int Stan = 0;

		public LVIInwestycje (int ID, string Nazwa, string Opis, string DataRozp, string DataZak, int Stan)
		{
		    this.ID = ID;
		    this.Nazwa = Nazwa;
		    this.Opis = Opis;
		    this.DataRozp = DataRozp;
		    this.DataZak = DataZak;
		    this.Stan = Stan;

			// State 0, 1 and 2 map to gray, green and black; any other value keeps the default
			// colour.
			switch (Stan)
		    {
			case 0:
					ForeColor = Color.Gray;
					break;
			case 1:
					ForeColor = Color.Green;
					break;
			case 2:
					ForeColor = Color.Black;
					break;
		    }

			// The active investment overrides the state colour with red, so
			// FMain.IDAktywnaInwestycja must be set before rows are built for the highlight to
			// follow it.
			if (ID == FMain.IDAktywnaInwestycja)
		    {
				ForeColor = Color.Red;
		    }
			
			this.Text = Nazwa;
		    this.SubItems.Add(Opis);
		    this.SubItems.Add(DataRozp);
		    this.SubItems.Add(DataZak);
		    // Subitem order matches the five columns; a state outside 0..2 adds no fifth subitem.
		    switch (Stan)
		    {
			case 0:
			    this.SubItems.Add("Przygotowywana");
			    break;
			case 1:
			    this.SubItems.Add("Realizowana");
			    break;
			case 2:
			    this.SubItems.Add("Zakończona");
			    break;
		    }
		}

		/// <summary>
		/// Updates the row in place after an edit and recomputes its text and colour by the same
		/// rules as the constructor, including the red override for the active ID.
		/// </summary>
		public void ChangeData (string Nazwa, string Opis, string DataRozp, string DataZak, int Stan)
		{
		    this.Nazwa = Nazwa;
		    this.Opis = Opis;
		    this.DataRozp = DataRozp;
		    this.DataZak = DataZak;
		    this.Stan = Stan;

		    this.Text = Nazwa;
		    this.SubItems[1].Text = Opis;
		    this.SubItems[2].Text = DataRozp;
		    this.SubItems[3].Text = DataZak;
		    switch (Stan)
		    {
			case 0:
			    this.SubItems[4].Text = "Przygotowywana";
			    ForeColor = Color.Gray;
			    break;
			case 1:
			    this.SubItems[4].Text = "Realizowana";
			    ForeColor = Color.Green;
			    break;
			case 2:
			    this.SubItems[4].Text = "Zakończona";
			    ForeColor = Color.Black;
			    break;
		    }
		    if (ID == FMain.IDAktywnaInwestycja)
		    {
			ForeColor = Color.Red;
		    }
		}
		/// <summary>
		/// Returns the name so the row shows as its name wherever it is converted to text.
		/// </summary>
		public override string ToString()
		{
		    return Nazwa;
		}
	    }

	    // ---------------- konstruktor i destruktor --------
	    public FInwestycje(FMain mainForm)
	    {
		this.InitializeComponent();

		fMainForm = mainForm;
		// Making the main form the MDI parent ties this window's lifetime and activation events to
		// it.
		MdiParent = mainForm;
	    }

	    /// <summary>
	    /// Clean up any resources being used.
	    /// </summary>
	    protected override void Dispose( bool disposing )
	    {
		if (disposing)
		{
		    if (components != null) 
		    {
			components.Dispose();
		    }
		}
		base.Dispose( disposing );
	    }

	    /// <summary>
	    /// Designer setup; Load later replaces the tooltips and image indices set here. The three
	    /// filter buttons start pushed, so every state is shown until the user changes them.
	    /// </summary>
	    private void InitializeComponent()
	    {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FInwestycje));
            this.toolBar = new System.Windows.Forms.ToolBar();
            this.tbbtnNowa = new System.Windows.Forms.ToolBarButton();
            this.tbbtnEdycja = new System.Windows.Forms.ToolBarButton();
            this.tbbtnUsun = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton4 = new System.Windows.Forms.ToolBarButton();
            this.tbbtnZaznacz = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton6 = new System.Windows.Forms.ToolBarButton();
            this.tbbtnDrukuj = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton8 = new System.Windows.Forms.ToolBarButton();
            this.tbbtnPrzyg = new System.Windows.Forms.ToolBarButton();
            this.tbbtnReal = new System.Windows.Forms.ToolBarButton();
            this.tbbtnZak = new System.Windows.Forms.ToolBarButton();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.lvInwestycje = new System.Windows.Forms.ListView();
            this.chInwNazwa = new System.Windows.Forms.ColumnHeader();
            this.chInwOpis = new System.Windows.Forms.ColumnHeader();
            this.chInwDataRoz = new System.Windows.Forms.ColumnHeader();
            this.chInwDataZak = new System.Windows.Forms.ColumnHeader();
            this.chInwStan = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // toolBar
            // 
            this.toolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            this.toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.tbbtnNowa,
            this.tbbtnEdycja,
            this.tbbtnUsun,
            this.toolBarButton4,
            this.tbbtnZaznacz,
            this.toolBarButton6,
            this.tbbtnDrukuj,
            this.toolBarButton8,
            this.tbbtnPrzyg,
            this.tbbtnReal,
            this.tbbtnZak});
            this.toolBar.DropDownArrows = true;
            this.toolBar.ImageList = this.imageList;
            this.toolBar.Location = new System.Drawing.Point(0, 0);
            this.toolBar.Name = "toolBar";
            this.toolBar.ShowToolTips = true;
            this.toolBar.Size = new System.Drawing.Size(712, 31);
            this.toolBar.TabIndex = 0;
            this.toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar_ButtonClick);
            // 
            // tbbtnNowa
            // 
            this.tbbtnNowa.ImageIndex = 0;
            this.tbbtnNowa.ToolTipText = "Nowa inwestycja";
            // 
            // tbbtnEdycja
            // 
            this.tbbtnEdycja.ImageIndex = 1;
            this.tbbtnEdycja.ToolTipText = "Modyfikuj inwestycję";
            // 
            // tbbtnUsun
            // 
            this.tbbtnUsun.ImageIndex = 2;
            this.tbbtnUsun.ToolTipText = "Usuń inwestycję";
            // 
            // toolBarButton4
            // 
            this.toolBarButton4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // tbbtnZaznacz
            // 
            this.tbbtnZaznacz.ImageIndex = 3;
            this.tbbtnZaznacz.ToolTipText = "Ustaw aktywną";
            // 
            // toolBarButton6
            // 
            this.toolBarButton6.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // tbbtnDrukuj
            // 
            this.tbbtnDrukuj.ImageIndex = 4;
            this.tbbtnDrukuj.ToolTipText = "Drukuj raport";
            // 
            // toolBarButton8
            // 
            this.toolBarButton8.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // tbbtnPrzyg
            // 
            this.tbbtnPrzyg.ImageIndex = 5;
            this.tbbtnPrzyg.Pushed = true;
            this.tbbtnPrzyg.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            this.tbbtnPrzyg.ToolTipText = "Przygotowywane";
            // 
            // tbbtnReal
            // 
            this.tbbtnReal.ImageIndex = 6;
            this.tbbtnReal.Pushed = true;
            this.tbbtnReal.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            this.tbbtnReal.ToolTipText = "Realizowane";
            // 
            // tbbtnZak
            // 
            this.tbbtnZak.ImageIndex = 7;
            this.tbbtnZak.Pushed = true;
            this.tbbtnZak.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            this.tbbtnZak.ToolTipText = "Zakończone";
            // 
            // imageList
            // 
            this.imageList.ImageSize = new System.Drawing.Size(19, 19);
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // lvInwestycje
            // 
            this.lvInwestycje.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chInwNazwa,
            this.chInwOpis,
            this.chInwDataRoz,
            this.chInwDataZak,
            this.chInwStan});
            this.lvInwestycje.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvInwestycje.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
            this.lvInwestycje.ForeColor = System.Drawing.Color.Black;
            this.lvInwestycje.FullRowSelect = true;
            this.lvInwestycje.Location = new System.Drawing.Point(0, 31);
            this.lvInwestycje.MultiSelect = false;
            this.lvInwestycje.Name = "lvInwestycje";
            this.lvInwestycje.Size = new System.Drawing.Size(712, 366);
            this.lvInwestycje.TabIndex = 0;
            this.lvInwestycje.View = System.Windows.Forms.View.Details;
            this.lvInwestycje.Click += new System.EventHandler(this.lvInwestycje_Click);
            this.lvInwestycje.DoubleClick += new System.EventHandler(this.lvInwestycje_DoubleClick);
            this.lvInwestycje.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvInwestycje_ColumnClick);
            // 
            // chInwNazwa
            // 
            this.chInwNazwa.Text = "Nazwa";
            this.chInwNazwa.Width = 100;
            // 
            // chInwOpis
            // 
            this.chInwOpis.Text = "Opis";
            this.chInwOpis.Width = 160;
            // 
            // chInwDataRoz
            // 
            this.chInwDataRoz.Text = "Data rozpoczęcia";
            this.chInwDataRoz.Width = 160;
            // 
            // chInwDataZak
            // 
            this.chInwDataZak.Text = "Data zakończenia";
            this.chInwDataZak.Width = 160;
            // 
            // chInwStan
            // 
            this.chInwStan.Text = "Stan";
            this.chInwStan.Width = 120;
            // 
            // FInwestycje
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(712, 397);
            this.Controls.Add(this.lvInwestycje);
            this.Controls.Add(this.toolBar);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FInwestycje";
            this.Text = "Lista inwestycji";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FInwestycje_Closing);
            this.Load += new System.EventHandler(this.FInwestycje_Load);
            this.Activated += new System.EventHandler(this.FInwestycje_Activated);
            this.Deactivate += new System.EventHandler(this.FInwestycje_Deactivate);
            this.ResumeLayout(false);

	    }
	    /// <summary>
	    /// Reads a localized string from the "Wykonawca.FInwestycjeRes" resources;
	    /// ResourceManager.GetString returns null for a missing key.
	    /// </summary>
	    public String GetFormResource (String resName)
	    {
		if (resMenager == null)
		{
		    resMenager = new System.Resources.ResourceManager("Wykonawca.FInwestycjeRes",
			System.Reflection.Assembly.GetExecutingAssembly());
		}

		return (resMenager.GetString(resName));

	    }
	    // ************************ obsługa zdarzeń akcji okna *******************
	    // ------------------- otwarcie okna --------------------
	    private void FInwestycje_Load(object sender, System.EventArgs e)
	    {
		this.Text = GetFormResource("FORM_TYTUL");
		// Captions go into ColumnNames as well as the headers, because Sortuj rebuilds header text
		// from this array.
		ColumnNames = new string[lvInwestycje.Columns.Count];
		ColumnNames[0] = this.chInwNazwa.Text = GetFormResource("FORM_INW_COL_NAZWA");
		ColumnNames[1] = this.chInwOpis.Text = GetFormResource("FORM_INW_COL_OPIS");
		ColumnNames[2] = this.chInwDataRoz.Text = GetFormResource("FORM_INW_COL_DATAROZ");
		ColumnNames[3] = this.chInwDataZak.Text = GetFormResource("FORM_INW_COL_DATAZAK");
		ColumnNames[4] = this.chInwStan.Text = GetFormResource("FORM_INW_COL_STAN");
		this.NumericColumns = new bool[5];
		this.nfiColumns = new NumberFormatInfo[5];
		
		this.tbbtnNowa.ToolTipText = GetFormResource("FORM_TOOLBAR_NOWA");
		this.tbbtnEdycja.ToolTipText = GetFormResource("FORM_TOOLBAR_EDYTUJ");
		this.tbbtnUsun.ToolTipText = GetFormResource("FORM_TOOLBAR_USUN");
		this.tbbtnZaznacz.ToolTipText = GetFormResource("FORM_TOOLBAR_ZAZNACZ");
		this.tbbtnDrukuj.ToolTipText = GetFormResource("FORM_TOOLBAR_DRUKUJ");
		this.tbbtnPrzyg.ToolTipText = GetFormResource("FORM_TOOLBAR_PYGOTOWYWANE");
		this.tbbtnReal.ToolTipText = GetFormResource("FORM_TOOLBAR_REALIZOWANE");
		this.tbbtnZak.ToolTipText = GetFormResource("FORM_TOOLBAR_ZAKONCZONE");
		// Switches to the main form's shared image list, so the indices below point into that list
		// and not into this form's own image list.
		this.toolBar.ImageList = FMain.imageList;
		this.tbbtnNowa.ImageIndex = 3;
		this.tbbtnEdycja.ImageIndex = 4;
		this.tbbtnUsun.ImageIndex = 5;
		this.tbbtnZaznacz.ImageIndex = 6;
		this.tbbtnDrukuj.ImageIndex = 7;
		this.tbbtnPrzyg.ImageIndex = 8;
		this.tbbtnReal.ImageIndex = 9;
		this.tbbtnZak.ImageIndex = 10;

		this.Icon = FMain.imageListIcons[1];

		// First sort on the name column; because Sortuj toggles the direction, this leaves
		// bSortDirection false.
		ListViewItemComparer.Sortuj(0, ref bSortDirection, this.lvInwestycje, 
		    this.ColumnNames, this.NumericColumns, this.nfiColumns);

		// Rows are loaded only when a database is active, since RefreshInwestycjeLst queries it
		// directly.
		if (Utils.CheckActiveDB() == true)
		{
		    RefreshInwestycjeLst();
		}
	    }

	    // ---------------- uaktywnienie okna -------------------------
	    private void FInwestycje_Activated(object sender, System.EventArgs e)
	    {
		fMainForm.OnInwestycjeActivate();
	    }
	    // ------------ utracenie aktywności okna --------------
	    private void FInwestycje_Deactivate(object sender, System.EventArgs e)
	    {
		fMainForm.OnInwestycjeDeactivate();
	    }
	    // --------------- zamykanie okna ---------------------
	    private void FInwestycje_Closing(object sender, System.ComponentModel.CancelEventArgs e)
	    {
		// Unless the main form is shutting down, closing is cancelled and the window is only
		// hidden, so the instance and its list survive for the next ShowForm.
		if (FMain.bCloseFlag == false)
		{
		    FMain.iActiveMDI = fMainForm.GetActiveMDIChildernNumber();
		    e.Cancel = true;
		    HideForm();
		}
		// Runs in both branches, so SaveSettings can store this window as visible even after the
		// user has closed it.
		FMain.iLastClosedForm = iFormNumber;
	    }

	    // ---------------------- obsługa kolumn listy inwestycji ------------------
	    private void lvInwestycje_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
	    {
		// Clicking any header toggles the direction, so moving to another column also reverses the
		// order.
		ListViewItemComparer.Sortuj(e.Column, ref bSortDirection, this.lvInwestycje, 
		    this.ColumnNames, this.NumericColumns, this.nfiColumns);
	    }
	    // --------------- kliknięcie myszką na pozccji Inwestycje -----------
	    private void lvInwestycje_DoubleClick(object sender, System.EventArgs e)
	    {
		ModyfikujInwestycje();
	    }
	    private void lvInwestycje_Click(object sender, System.EventArgs e)
	    {
		// A click on empty space clears the selection; the last remembered row is selected again
		// if it still exists, so toolbar actions keep a target.
		if (lvInwestycje.SelectedIndices.Count == 0)
		{
		    if (iSelectedIndex != -1 && iSelectedIndex < lvInwestycje.Items.Count)
		    {
			lvInwestycje.Items[iSelectedIndex].Selected = true;
			return;
		    }
		}
		else
		{
		    iSelectedIndex = lvInwestycje.SelectedIndices[0];
		}
	    }

	    // ************************* obsługa toolbar *******************************
	    // -----------dsbługa przycisk w toolbar ----------
	    private void toolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
	    {
		if (e.Button == this.tbbtnNowa)
		{
		    NowaInwestycja();
		}
		if (e.Button == this.tbbtnEdycja)
		{
		    ModyfikujInwestycje();
		}
		if (e.Button == this.tbbtnUsun)
		{
		    UsunInwestycje();
		}
		if (e.Button == this.tbbtnZaznacz)
		{
		    UstawAktywna();
		}
		if (e.Button == this.tbbtnDrukuj)
		{
		    DrukujRaport();
		}
		// By the time ButtonClick fires the toggle has changed its Pushed state, so the menu
		// checks copy the new filter before the list is reloaded.
		if (e.Button == this.tbbtnPrzyg || e.Button == this.tbbtnReal || e.Button == this.tbbtnZak)
		{
		    fMainForm.miInwestPrzygo.Checked = tbbtnPrzyg.Pushed;
		    fMainForm.miInwestReal.Checked = tbbtnReal.Pushed;
		    fMainForm.miInwestZakon.Checked = tbbtnZak.Pushed;
		    fMainForm.SetInwestycjeFilterBtn();
		    RefreshInwestycjeLst();
		}
	    }	
	    /// <summary>
	    /// Reverse of the toolbar sync: applies the main form's menu checks to the toggle buttons
	    /// and reloads the list.
	    /// </summary>
	    public void SetFilterButtons()
	    {
		tbbtnPrzyg.Pushed = fMainForm.miInwestPrzygo.Checked;
		tbbtnReal.Pushed = fMainForm.miInwestReal.Checked;
		tbbtnZak.Pushed = fMainForm.miInwestZakon.Checked;
		RefreshInwestycjeLst();		
	    }
	    
	    // ************************ obsługa plików ustawień ********************************
	    // ------------ zapis pozycji okien - ustawień --------------

	    public void SaveSettings (DataSet dsSettings)
	    {
		DataRow drSettings;
		DataTable dtSettings;
		GetTableAndRow(dsSettings, out drSettings, out dtSettings);
		drSettings["Left"] = this.Left;
		drSettings["Top"] = this.Top;
		drSettings["Width"] = this.Width;
		drSettings["Height"] = this.Height;
		drSettings["WindowSate"] = (int) this.WindowState;
		// If this form was the last one closed it is saved as visible, so it reopens on the next
		// start.
		if (FMain.iLastClosedForm == iFormNumber)
		{
		    drSettings["Visible"] = true;
		}
		else
		{
		    drSettings["Visible"] = this.Visible;
		}
		drSettings["Column1Width"] = this.lvInwestycje.Columns[0].Width;
		drSettings["Column2Width"] = this.lvInwestycje.Columns[1].Width;
		drSettings["Column3Width"] = this.lvInwestycje.Columns[2].Width;
		drSettings["Column4Width"] = this.lvInwestycje.Columns[3].Width;
		drSettings["Column5Width"] = this.lvInwestycje.Columns[4].Width;
	    }
	    // ----------- pobiera lub tworzy DataTable i DataRow .............
	    public void GetTableAndRow (DataSet dsSettings, out DataRow dr, out DataTable dt)
	    {
		if(dsSettings.Tables["FInwestycje"] == null)
		{
		    dt = dsSettings.Tables.Add("FInwestycje");
		    dt.Columns.Add( new DataColumn( "Left", Type.GetType("System.Int32")));
		    dt.Columns.Add( new DataColumn( "Top", Type.GetType("System.Int32")));
		    dt.Columns.Add( new DataColumn( "Width", Type.GetType("System.Int32")));
		    dt.Columns.Add( new DataColumn( "Height", Type.GetType("System.Int32")));
		    dt.Columns.Add( new DataColumn( "WindowSate", Type.GetType("System.Int32")));
		    dt.Columns.Add( new DataColumn( "Visible", Type.GetType("System.Boolean")));
		    dt.Columns.Add( new DataColumn( "Column1Width", Type.GetType("System.Int32")));
		    dt.Columns.Add( new DataColumn( "Column2Width", Type.GetType("System.Int32")));
		    dt.Columns.Add( new DataColumn( "Column3Width", Type.GetType("System.Int32")));
		    dt.Columns.Add( new DataColumn( "Column4Width", Type.GetType("System.Int32")));
		    dt.Columns.Add( new DataColumn( "Column5Width", Type.GetType("System.Int32")));
		
		    // The new row's fields hold DBNull until SaveSettings or HideForm writes them.
		    dr = dt.NewRow();
		
		    dt.Rows.Add(dr);
		}
		else
		{
		    dt = dsSettings.Tables["FInwestycje"];
		    dr = dt.Rows[0];
		}
	    }
	    // ----- przywrócenie ustawień ---------------
	    public void RestoreSettings (DataSet dsSettings)
	    {
		// Assumes the "FInwestycje" table already exists with at least one row, otherwise indexing
		// it throws.
		DataTable dtSettings = dsSettings.Tables["FInwestycje"];
		DataRow drSettings = dtSettings.Rows[0];
		// The form is maximized and hidden first, then the saved normal bounds are applied; the
		// saved WindowSate value is not read here.
		this.WindowState = FormWindowState.Maximized;
		this.Visible = false;
		this.Left = Convert.ToInt32(drSettings["Left"]);
		this.Top = Convert.ToInt32(drSettings["Top"]);
		this.Width = Convert.ToInt32(drSettings["Width"]);
		this.Height = Convert.ToInt32(drSettings["Height"]);	

		this.chInwNazwa.Width = Convert.ToInt32(drSettings["Column1Width"]);
		this.chInwOpis.Width = Convert.ToInt32(drSettings["Column2Width"]);
		this.chInwDataRoz.Width = Convert.ToInt32(drSettings["Column3Width"]);
		this.chInwDataZak.Width = Convert.ToInt32(drSettings["Column4Width"]);
		this.chInwStan.Width = Convert.ToInt32(drSettings["Column5Width"]);
	    }
	    // **************** wyświetlanie okna ******************
	    public void ShowForm()
	    {
		DataRow drSettings;
		DataTable dtSettings;
		GetTableAndRow(FMain.dsSettings, out drSettings, out dtSettings);
		
		// On a freshly created row the fields are DBNull and Convert.ToInt32 throws; the empty
		// catch then keeps the current bounds and the visibility already set.
		try
		{
		    // The window becomes visible only while a database is active.
		    this.Visible = Utils.CheckActiveDB();
		    this.Left = Convert.ToInt32(drSettings["Left"]);
		    this.Top = Convert.ToInt32(drSettings["Top"]);
		    this.Width = Convert.ToInt32(drSettings["Width"]);
		    this.Height = Convert.ToInt32(drSettings["Height"]);
		    this.WindowState = (FormWindowState) Convert.ToInt32(drSettings["WindowSate"]);
		}
		catch{;}
	    }
	    // ************** ukrywanie okna ***********************
	    public void HideForm()
	    {
		DataRow drSettings;
		DataTable dtSettings;
		// Bounds are stored before hiding so the next ShowForm restores the same position and
		// size.
		GetTableAndRow(FMain.dsSettings, out drSettings, out dtSettings);

		drSettings["Left"] = this.Left;
		drSettings["Top"] = this.Top;
		drSettings["Width"] = this.Width;
		drSettings["Height"] = this.Height;
		drSettings["WindowSate"] = (int) this.WindowState;
		drSettings["Visible"] = false;
		this.Visible = false;
	    }
	    // -------- odświeża listę z bazy danych ---------------
	    public void RefreshInwestycjeLst()
	    {
			// sprawdź ilosci inwestycji
		    OleDbCommand dkom = new OleDbCommand();
		    dkom.CommandText = "SELECT COUNT(*) FROM Inwestycje";
		    dkom.CommandType = CommandType.Text;
		    // Counts every investment, not only the filtered ones, because the limit in
		    // NowaInwestycja applies to the whole table.
		    this.iInwestCount = (int) DataBase.ExecuteScalar(dkom);

			// filtruj wg ustawionych ikon
		    String SQlWhere = string.Empty;
		    // Builds an OR list of the pushed states, for example Przyg and Zak pushed give
		    // "Stan=0 OR Stan=2".
		    if (tbbtnPrzyg.Pushed) SQlWhere += "Stan=0";
		    if (tbbtnReal.Pushed)
		    {
				if (SQlWhere.Length > 0) SQlWhere += " OR Stan=1";
				else SQlWhere += "Stan=1";
		    }
		    if (tbbtnZak.Pushed)
		    {
				if (SQlWhere.Length > 0) SQlWhere += " OR Stan=2";
				else SQlWhere += "Stan=2";
		    }
		    // BeginUpdate and EndUpdate wrap the reload so the control redraws once instead of
		    // once per added row.
		    this.lvInwestycje.BeginUpdate();
		    this.lvInwestycje.Items.Clear();
		    // With no filter button pushed the list is left empty and no row query runs.
		    if (SQlWhere != String.Empty)
		    {
				dkom = new OleDbCommand();
				dkom.CommandText = "SELECT ID, Nazwa, Opis, DataRoz, DataZak, Stan FROM Inwestycje WHERE " + SQlWhere;
				dkom.CommandType = CommandType.Text;
				DataSet dsInwestycje = DataBase.FillsDataSet(new DataSet(), dkom);
				DataView dvInwestycje = dsInwestycje.Tables[0].DefaultView;

				foreach (DataRowView row in dvInwestycje)
				{
				    // Dates are shown as short date strings in the current culture; the comparer
				    // parses them back when sorting.
				    this.lvInwestycje.Items.Add(new LVIInwestycje (
					(int) row.Row["ID"], (string) row.Row["Nazwa"],
					(string) row.Row["Opis"], ((DateTime) row.Row["DataRoz"]).ToShortDateString(),
					((DateTime) row.Row["DataZak"]).ToShortDateString(), (int) row.Row["Stan"]));
				}
		    }
		    this.lvInwestycje.EndUpdate();
	    }
	    // ************************* obsługa inwestycji ********************
	    // -------------- ustaw inwestycję aktywną -------------
	    public void UstawAktywna()
	    {
		if (lvInwestycje.SelectedIndices.Count == 0)
		{
		    Utils.ShowWarning(GetFormResource("FORM_WARNING_AKTYWUJ"));
		    return;
		}
		// Only the first selected index is used; the list allows a single selection.
		LVIInwestycje SelItem = (LVIInwestycje) lvInwestycje.Items[lvInwestycje.SelectedIndices[0]];
		UstawAktywnaInwestycje (SelItem.ID);
	    }
	    // ---------------- nowa inwestycja -------------------
	    public void NowaInwestycja()
	    {
		// Without registration, creating a new investment is refused once the table already holds
		// 3 or more investments.
		if (FMain.TestujRejestracje() == false && this.iInwestCount >= 3)
		{
		    Utils.ShowWarning(Utils.GetFormResource("SHAREWARE_INWEST_LIMIT"));
		    return;
		}
		    
		FNowaInwestyja fNowaInwestyja = new FNowaInwestyja();
		fNowaInwestyja.bEdycja = false;
		if (fNowaInwestyja.ShowDialog () == DialogResult.OK)
		{
		    // A new investment always starts in state 0 and becomes the active one right away.
		    CInwestycja ci = CInwestycja.CreateInwestycja(
			fNowaInwestyja.Nazwa, fNowaInwestyja.Opis, fNowaInwestyja.DataRozp,
			fNowaInwestyja.DataZak, 0);

		    UstawAktywnaInwestycje(ci.ID);
		}
		fNowaInwestyja.Dispose();
	    }
	    /// <summary>
	    /// Makes the given ID the application-wide active investment and refreshes the dependent
	    /// windows.
	    /// </summary>
	    public void UstawAktywnaInwestycje (int ID)
	    {
		FMain.inwestycjaAktywna.ID = ID;
		FMain.inwestycjaAktywna.Select();
		// The static ID is set before the list reload so that the new rows are built with the red
		// highlight on this ID.
		FMain.IDAktywnaInwestycja = ID;
		fMainForm.UstawAktywnaInwestycje(FMain.inwestycjaAktywna.Nazwa);

		RefreshInwestycjeLst();

		// Costing and expenditure windows depend on the active investment, so their lists and
		// selections are reset after the change.
		fMainForm.fKosztorysy.RefreshKosztorysyLst();
		fMainForm.fKosztorysy.ZaznaczPierwszyKosztorys();
		fMainForm.fNakladyWyn.ZaznaczPierwszyNakladWyn();
	    }
	    // ------------------ modyfikuj inwestycję -------------
	    public void ModyfikujInwestycje()
	    {
		FNowaInwestyja fNowaInwestyja = new FNowaInwestyja();

		if (lvInwestycje.SelectedIndices.Count == 0)
		{
		    Utils.ShowWarning(GetFormResource("FORM_WARNING_EDYTUJ"));
		    return;
		}
		LVIInwestycje SelItem = (LVIInwestycje) lvInwestycje.Items[lvInwestycje.SelectedIndices[0]];
		fNowaInwestyja.Nazwa = SelItem.Nazwa;
		fNowaInwestyja.Opis = SelItem.Opis;
		fNowaInwestyja.DataRozp = SelItem.DataRozp;
		fNowaInwestyja.DataZak = SelItem.DataZak;
		fNowaInwestyja.Stan = SelItem.Stan;
		fNowaInwestyja.bEdycja = true;
		if (fNowaInwestyja.ShowDialog () == DialogResult.OK)
		{
		    // The edited values are written to the database first, then the existing row is
		    // updated in place without reloading.
		    CInwestycja ZmienionaInwestycja = new CInwestycja(SelItem.ID,
			fNowaInwestyja.Nazwa, fNowaInwestyja.Opis, fNowaInwestyja.DataRozp,
			fNowaInwestyja.DataZak, fNowaInwestyja.Stan);
		    ZmienionaInwestycja.Update();
		    SelItem.ChangeData (fNowaInwestyja.Nazwa, fNowaInwestyja.Opis, 
			fNowaInwestyja.DataRozp, fNowaInwestyja.DataZak, fNowaInwestyja.Stan);
		    // If the edited investment is the active one, the shared active object is replaced so
		    // the main form sees the new values.
		    if (ZmienionaInwestycja.ID == FMain.IDAktywnaInwestycja)
		    {
				FMain.inwestycjaAktywna = ZmienionaInwestycja;
		    }
		    // The list is not filtered again here; a row whose state moved to a hidden filter
		    // stays visible until the next reload.
		    lvInwestycje.Refresh();
		    fMainForm.fFaktury.RefreshFakturyPozList();
		}
		fNowaInwestyja.Dispose();
	    }
	    // ---------------- usuwa inwestycje -------------------
	    public void UsunInwestycje()
	    {
		if (lvInwestycje.SelectedIndices.Count == 0)
		{
		    Utils.ShowWarning(GetFormResource("FORM_WARNING_USUN"));
		    return;
		}
		LVIInwestycje SelItem = (LVIInwestycje) lvInwestycje.Items[lvInwestycje.SelectedIndices[0]];
		if (MessageBox.Show ("Usunać inwestycję? : " + SelItem.Nazwa, "Wykonawca",
		    MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel)
		{
		    return;
		}
		
		// Deletion only needs the ID, so the rest of the object is left at its defaults.
		CInwestycja inwestycja = new CInwestycja ();
		inwestycja.ID = SelItem.ID;
		inwestycja.Delete();
		RefreshInwestycjeLst();

		// After any deletion the first remaining row becomes the active investment, even if the
		// deleted row was not the active one.
		ZaznaczPierwszaInwestycje();
	    }
	    // ------------------- drukuj raport --------------
	    public void DrukujRaport()
	    {
			// With nothing selected the report dialog gets ID 0 and an empty name.
			int IDInwestycja = 0;
			string NazwaInwestycja = "";
			if (lvInwestycje.SelectedIndices.Count != 0)
			{
				IDInwestycja = ((LVIInwestycje) lvInwestycje.Items[lvInwestycje.SelectedIndices[0]]).ID;
				NazwaInwestycja = ((LVIInwestycje) lvInwestycje.Items[lvInwestycje.SelectedIndices[0]]).Nazwa;
			}
			FRaporty f = new FRaporty(IDInwestycja, NazwaInwestycja);
			f.ShowDialog();
			f.Dispose();
	    }

	    public void ZaznaczPierwszaInwestycje()
	    {
		// An empty list clears the main form's active set and its investment caption.
		if (lvInwestycje.Items.Count == 0)
		{
		    fMainForm.ResetAktywneSet();
		    fMainForm.UstawAktywnaInwestycje(string.Empty);
		}
		else
		{
		    LVIInwestycje SelItem = (LVIInwestycje) lvInwestycje.Items[0];
		    // Otherwise the first row in the current sort order is selected and made active.
		    FMain.IDAktywnaInwestycja = SelItem.ID;
		    SelItem.Selected = true;
		    this.UstawAktywnaInwestycje(FMain.IDAktywnaInwestycja);
		}
		// Runs in both branches so the invoice list follows the new active investment.
		fMainForm.fFaktury.RefreshFakturyPozList();
	    }
	}
	// ********** porównywarka listy do sortowania ************************8
	internal class ListViewItemComparer : System.Collections.IComparer
	{
	    /// <summary>
	    /// Index of the subitem to compare.
	    /// </summary>
	    private int col;
	    /// <summary>
	    /// True gives ascending order; false swaps the operands.
	    /// </summary>
	    private bool bDirection;
	    /// <summary>
	    /// When true, values are parsed as doubles with nfi; otherwise dates and then text are
	    /// tried.
	    /// </summary>
	    private bool bNumber;
	    NumberFormatInfo nfi = new NumberFormatInfo();

	    public ListViewItemComparer()
	    {
		col = 0;
		bDirection = true;
		bNumber = false;
		// Default format uses "." as the decimal separator and no group separator.
		nfi.NumberDecimalSeparator = ".";
		nfi.NumberGroupSeparator = string.Empty;
	    }
	    public ListViewItemComparer(int column, bool bDirection, bool bNumber, NumberFormatInfo nfi)
	    {
		col = column;
		this.bDirection = bDirection;
		this.bNumber = bNumber;
		this.nfi = nfi;
	    }
	    public ListViewItemComparer(int column, bool bDirection)
	    {
		col = column;
		this.bDirection = bDirection;
		this.bNumber = false;
		nfi.NumberDecimalSeparator = ".";
		nfi.NumberGroupSeparator = string.Empty;
	    }
	    /// <summary>
	    /// Numeric mode parses both cells and throws on text that is not a number. Otherwise both
	    /// cells are tried as dates in the current culture, for example two short date strings
	    /// compare by date and not by characters. If either cell fails to parse, both fall back to
	    /// String.Compare.
	    /// </summary>
	    public int Compare(object x, object y)
	    {
		if (bNumber == true)
		{
		    double field1 = Convert.ToDouble(((System.Windows.Forms.ListViewItem)x).SubItems[col].Text, nfi);
		    double field2 = Convert.ToDouble(((System.Windows.Forms.ListViewItem)y).SubItems[col].Text, nfi);
		    if (bDirection == true)
			return (field1.CompareTo(field2));
		    else
			return (field2.CompareTo(field1));
		}
		DateTime date1, date2;
		if (DateTime.TryParse(((System.Windows.Forms.ListViewItem)x).SubItems[col].Text, out date1) &&
		    DateTime.TryParse(((System.Windows.Forms.ListViewItem)y).SubItems[col].Text, out date2))
		    return bDirection ? date1.CompareTo(date2) : date2.CompareTo(date1);
		if (bDirection == true)
		    return String.Compare(((System.Windows.Forms.ListViewItem)x).SubItems[col].Text,
			((System.Windows.Forms.ListViewItem)y).SubItems[col].Text);
		else
		    return String.Compare(((System.Windows.Forms.ListViewItem)y).SubItems[col].Text,
			((System.Windows.Forms.ListViewItem)x).SubItems[col].Text);
	    }

	    // --------------- sortowanie wg kolumny -------------------
	    public static void Sortuj (int iColumnToSort, ref bool bSortDirection, ListView lv,
		string[] ColumnNames, bool[] NumericColumns, NumberFormatInfo[] NFIColumns)
	    {
		// usuń oznaczenia na wszystkich kolumnach
		foreach (ColumnHeader ch in lv.Columns)
		{
		    // Removes any earlier arrow by restoring every header from ColumnNames by index.
		    ch.Text = ColumnNames[ch.Index];
		}
		// The direction is flipped before use, so the caller's flag always holds the direction of
		// the sort just applied.
		bSortDirection = !bSortDirection;
		if (bSortDirection == true)
		    (lv.Columns[iColumnToSort]).Text += " ▼";
		else
		    (lv.Columns[iColumnToSort]).Text += " ▲";
		// A new comparer is built each time with the column's numeric flag and format, then the
		// list is sorted with it.
		lv.ListViewItemSorter = new ListViewItemComparer (iColumnToSort, bSortDirection,
			NumericColumns[iColumnToSort], NFIColumns[iColumnToSort]);
		lv.Sort();
	    }
	}
}
