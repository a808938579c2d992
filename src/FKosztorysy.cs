/*
 * An MDI child form with two lists: the left list shows the Kosztorysy rows for
 * FMain.IDAktywnaInwestycja, and the right list shows the Naklady rows of the selected one. The
 * right list is filtered to Typ 'M' or 'S' by the tbbMat/tbbSprz toggle pair. Selecting a row
 * stores its ID in FMain.IDAktywnyKosztorys and reloads the right list, and every reload reads
 * that shared static. The toolbar imports an .ath file through CKosztorys or deletes the selected
 * row, then refreshes this form and sibling forms reached through fForm. Closing only hides the
 * form unless FMain.bCloseFlag is set, and window geometry is kept in the "FKosztorysy" table of a
 * settings DataSet via GetTableAndRow.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using OleDb = System.Data.OleDb;
using System.Data;
using System.Resources;
using System.Reflection;
using System.Globalization;

namespace Wykonawca
{
	/// <summary>
	/// Summary description for FKosztorysy.
	/// </summary>
	public class FKosztorysy : System.Windows.Forms.Form
	{
		/// <summary>
		/// Written to FMain.iLastClosedForm on every Closing, so that SaveSettings can tell this
		/// form was the one last closed and record it as visible.
		/// </summary>
		public const int iFormNumber = 1;

		/// <summary>
		/// Owning MDI parent, set in the constructor; used to sync menu items and to refresh
		/// sibling forms after an import or delete.
		/// </summary>
		public FMain fForm;
		private ToolBar toolbarKoszt;
		private Panel panel1;
		private OpenFileDialog openFileDialog1;
		private ToolBarButton toolBarButton1;
		private ColumnHeader chKosztWart;
		private ColumnHeader chKosztNazwa;
		private ColumnHeader chKosztProgram;
		private ColumnHeader chKosztData;
		private Panel panel3;
		private ListView lvKosztorysy;
		private Panel panel4;
		private Panel panel6;
		private Panel panel7;
		private ToolBarButton tbbWczyt;
		private ToolBarButton tbbUsun;
		private ToolBarButton toolBarButton2;
		public ToolBarButton tbbMat;
		public ToolBarButton tbbSprz;
		/// <summary>
		/// The four sort arrays for each list are indexed by column and stay null until
		/// FKosztorysy_Load fills them, so sorting must not run before Load.
		/// </summary>
		private bool[] NumericColumnsKoszt = null;
		private string[] ColumnNamesKoszt = null;
		/// <summary>
		/// Passed by ref to ListViewItemComparer.Sortuj on every header click, which may flip it
		/// between calls.
		/// </summary>
		private bool bSortDirectionKoszt = true;
		private NumberFormatInfo[] nfiColumnsKoszt = null;
		private Splitter splitter1;
		private Panel panel2;
		private Panel panel5;
		private ListView lvNaklady;
		private ColumnHeader chNaklNazwa;
		private ColumnHeader chNaklIlosc;
		private ColumnHeader chNaklJm;
		private ColumnHeader chNaklWart;
		private Label labListaNakl;
		private bool[] NumericColumnsNak = null;
		private string[] ColumnNamesNak = null;
		private bool bSortDirectionNak = true;
		private NumberFormatInfo[] nfiColumnsNak = null;
		private Label labWartoscVal;
		private Label labListaKoszt;
		private Label labWartosc;
		/// <summary>
		/// Created lazily on the first GetFormResource call and then reused.
		/// </summary>
		private ResourceManager resMenager = null;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// List row that keeps the database values next to the displayed text, so handlers read ID
		/// directly. Subitems are added in column order: Nazwa, Program, Data, Wartosc.
		/// </summary>
		public class LVIKosztorysy : ListViewItem
		{
			public int ID = 0;
			public string Nazwa = string.Empty;
			public string Program = string.Empty;
			public DateTime Data;
			public double Wartosc = 0;

			public override string ToString()
			{
				return Nazwa;
			}

			public LVIKosztorysy(int ID, string Nazwa, string Program,
				DateTime Data, double Wartosc)
			{
				this.ID = ID;
				this.Nazwa = Nazwa;
				this.Program = Program;
				this.Data = Data;
				this.Wartosc = Wartosc;

				Text = Nazwa;
				SubItems.Add(Program);
				SubItems.Add(Data.ToShortDateString());
				// Formatted with DataBase.nfiWartosc, the same NumberFormatInfo given to the
				// sorter for column 3, so numeric sorting can read the text back.
				SubItems.Add(Wartosc.ToString("N", DataBase.nfiWartosc));
			}
		}

		/// <summary>
		/// Its display order differs from its field order: Ilosc is column 1 and Jm is column 2,
		/// matching NumericColumnsNak {false, true, false, true}.
		/// </summary>
		public class LVINaklady : ListViewItem
		{
			public int ID = 0;
			public string Nazwa = string.Empty;
			public string Jm = string.Empty;
			public double Ilosc = 0;
			public double Wartosc = 0;

			public override string ToString()
			{
				return Nazwa;
			}

			public LVINaklady(int ID, string Nazwa, string Jm, double Ilosc,
				double Wartosc)
			{
				this.ID = ID;
				this.Nazwa = Nazwa;
				this.Jm = Jm;
				this.Ilosc = Ilosc;
				this.Wartosc = Wartosc;

				Text = Nazwa;
				// Uses DataBase.nfiIlosc, paired with column 1 in nfiColumnsNak.
				SubItems.Add(Ilosc.ToString("N", DataBase.nfiIlosc));
				SubItems.Add(Jm);
				SubItems.Add(Wartosc.ToString("N", DataBase.nfiWartosc));
			}
		}

		/// <summary>
		/// The parent must be an FMain, because handlers call its members through fForm.
		/// </summary>
		public FKosztorysy(FMain fNewForm)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			fForm = fNewForm;
			// Makes the form an MDI child, so Activated and Deactivate are reported to FMain.
			MdiParent = fNewForm;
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FKosztorysy));
			this.toolbarKoszt = new System.Windows.Forms.ToolBar();
			this.tbbWczyt = new System.Windows.Forms.ToolBarButton();
			this.tbbUsun = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton2 = new System.Windows.Forms.ToolBarButton();
			this.tbbMat = new System.Windows.Forms.ToolBarButton();
			this.tbbSprz = new System.Windows.Forms.ToolBarButton();
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.lvNaklady = new System.Windows.Forms.ListView();
			this.chNaklNazwa = new System.Windows.Forms.ColumnHeader();
			this.chNaklIlosc = new System.Windows.Forms.ColumnHeader();
			this.chNaklJm = new System.Windows.Forms.ColumnHeader();
			this.chNaklWart = new System.Windows.Forms.ColumnHeader();
			this.panel5 = new System.Windows.Forms.Panel();
			this.labListaNakl = new System.Windows.Forms.Label();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.panel3 = new System.Windows.Forms.Panel();
			this.lvKosztorysy = new System.Windows.Forms.ListView();
			this.chKosztNazwa = new System.Windows.Forms.ColumnHeader();
			this.chKosztProgram = new System.Windows.Forms.ColumnHeader();
			this.chKosztData = new System.Windows.Forms.ColumnHeader();
			this.chKosztWart = new System.Windows.Forms.ColumnHeader();
			this.panel4 = new System.Windows.Forms.Panel();
			this.panel6 = new System.Windows.Forms.Panel();
			this.labWartoscVal = new System.Windows.Forms.Label();
			this.labWartosc = new System.Windows.Forms.Label();
			this.panel7 = new System.Windows.Forms.Panel();
			this.labListaKoszt = new System.Windows.Forms.Label();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panel5.SuspendLayout();
			this.panel3.SuspendLayout();
			this.panel4.SuspendLayout();
			this.panel6.SuspendLayout();
			this.panel7.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolbarKoszt
			// 
			this.toolbarKoszt.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.toolbarKoszt.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																							this.tbbWczyt,
																							this.tbbUsun,
																							this.toolBarButton2,
																							this.tbbMat,
																							this.tbbSprz});
			this.toolbarKoszt.ButtonSize = new System.Drawing.Size(26, 25);
			this.toolbarKoszt.DropDownArrows = true;
			this.toolbarKoszt.Location = new System.Drawing.Point(0, 0);
			this.toolbarKoszt.Name = "toolbarKoszt";
			this.toolbarKoszt.ShowToolTips = true;
			this.toolbarKoszt.Size = new System.Drawing.Size(720, 28);
			this.toolbarKoszt.TabIndex = 0;
			this.toolbarKoszt.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBarKoszt_ButtonClick);
			// 
			// tbbWczyt
			// 
			this.tbbWczyt.ToolTipText = "Wczytaj kosztorys";
			// 
			// tbbUsun
			// 
			this.tbbUsun.ToolTipText = "Usuń kosztorys";
			// 
			// toolBarButton2
			// 
			this.toolBarButton2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// tbbMat
			// 
			this.tbbMat.Pushed = true;
			this.tbbMat.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbbMat.ToolTipText = "Materiały";
			// 
			// tbbSprz
			// 
			this.tbbSprz.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbbSprz.ToolTipText = "Sprzęt";
			// 
			// panel1
			// 
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel1.Controls.Add(this.panel2);
			this.panel1.Controls.Add(this.splitter1);
			this.panel1.Controls.Add(this.panel3);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 28);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(720, 465);
			this.panel1.TabIndex = 1;
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.lvNaklady);
			this.panel2.Controls.Add(this.panel5);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.Location = new System.Drawing.Point(267, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(449, 461);
			this.panel2.TabIndex = 10;
			// 
			// lvNaklady
			// 
			this.lvNaklady.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						this.chNaklNazwa,
																						this.chNaklIlosc,
																						this.chNaklJm,
																						this.chNaklWart});
			this.lvNaklady.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lvNaklady.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.lvNaklady.FullRowSelect = true;
			this.lvNaklady.HideSelection = false;
			this.lvNaklady.Location = new System.Drawing.Point(0, 24);
			this.lvNaklady.MultiSelect = false;
			this.lvNaklady.Name = "lvNaklady";
			this.lvNaklady.Size = new System.Drawing.Size(449, 437);
			this.lvNaklady.TabIndex = 0;
			this.lvNaklady.View = System.Windows.Forms.View.Details;
			this.lvNaklady.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvNaklady_ColumnClick);
			// 
			// chNaklNazwa
			// 
			this.chNaklNazwa.Text = "Nazwa";
			this.chNaklNazwa.Width = 222;
			// 
			// chNaklIlosc
			// 
			this.chNaklIlosc.Text = "Ilość";
			this.chNaklIlosc.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.chNaklIlosc.Width = 90;
			// 
			// chNaklJm
			// 
			this.chNaklJm.Text = "Jm.";
			this.chNaklJm.Width = 44;
			// 
			// chNaklWart
			// 
			this.chNaklWart.Text = "Wartość";
			this.chNaklWart.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.chNaklWart.Width = 81;
			// 
			// panel5
			// 
			this.panel5.Controls.Add(this.labListaNakl);
			this.panel5.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel5.Location = new System.Drawing.Point(0, 0);
			this.panel5.Name = "panel5";
			this.panel5.Size = new System.Drawing.Size(449, 24);
			this.panel5.TabIndex = 2;
			// 
			// labListaNakl
			// 
			this.labListaNakl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.labListaNakl.Location = new System.Drawing.Point(4, 4);
			this.labListaNakl.Name = "labListaNakl";
			this.labListaNakl.Size = new System.Drawing.Size(100, 20);
			this.labListaNakl.TabIndex = 1;
			this.labListaNakl.Text = "Lista nakładów";
			this.labListaNakl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// splitter1
			// 
			this.splitter1.Location = new System.Drawing.Point(264, 0);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(3, 461);
			this.splitter1.TabIndex = 9;
			this.splitter1.TabStop = false;
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.lvKosztorysy);
			this.panel3.Controls.Add(this.panel4);
			this.panel3.Controls.Add(this.panel7);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel3.Location = new System.Drawing.Point(0, 0);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(264, 461);
			this.panel3.TabIndex = 6;
			// 
			// lvKosztorysy
			// 
			this.lvKosztorysy.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						   this.chKosztNazwa,
																						   this.chKosztProgram,
																						   this.chKosztData,
																						   this.chKosztWart});
			this.lvKosztorysy.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lvKosztorysy.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.lvKosztorysy.FullRowSelect = true;
			this.lvKosztorysy.HideSelection = false;
			this.lvKosztorysy.Location = new System.Drawing.Point(0, 24);
			this.lvKosztorysy.MultiSelect = false;
			this.lvKosztorysy.Name = "lvKosztorysy";
			this.lvKosztorysy.Size = new System.Drawing.Size(264, 413);
			this.lvKosztorysy.TabIndex = 0;
			this.lvKosztorysy.View = System.Windows.Forms.View.Details;
			this.lvKosztorysy.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvKosztorysy_ColumnClick);
			this.lvKosztorysy.SelectedIndexChanged += new System.EventHandler(this.lvKosztorysy_SelectedIndexChanged);
			// 
			// chKosztNazwa
			// 
			this.chKosztNazwa.Text = "Nazwa";
			// 
			// chKosztProgram
			// 
			this.chKosztProgram.Text = "Program";
			this.chKosztProgram.Width = 67;
			// 
			// chKosztData
			// 
			this.chKosztData.Text = "Data";
			this.chKosztData.Width = 68;
			// 
			// chKosztWart
			// 
			this.chKosztWart.Text = "Wartość";
			this.chKosztWart.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.chKosztWart.Width = 63;
			// 
			// panel4
			// 
			this.panel4.Controls.Add(this.panel6);
			this.panel4.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel4.Location = new System.Drawing.Point(0, 437);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(264, 24);
			this.panel4.TabIndex = 1;
			// 
			// panel6
			// 
			this.panel6.Controls.Add(this.labWartoscVal);
			this.panel6.Controls.Add(this.labWartosc);
			this.panel6.Dock = System.Windows.Forms.DockStyle.Right;
			this.panel6.Location = new System.Drawing.Point(8, 0);
			this.panel6.Name = "panel6";
			this.panel6.Size = new System.Drawing.Size(256, 24);
			this.panel6.TabIndex = 0;
			// 
			// labWartoscVal
			// 
			this.labWartoscVal.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.labWartoscVal.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.labWartoscVal.Location = new System.Drawing.Point(160, 2);
			this.labWartoscVal.Name = "labWartoscVal";
			this.labWartoscVal.Size = new System.Drawing.Size(94, 20);
			this.labWartoscVal.TabIndex = 2;
			this.labWartoscVal.Text = "12000000,00";
			this.labWartoscVal.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labWartosc
			// 
			this.labWartosc.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.labWartosc.Location = new System.Drawing.Point(112, 2);
			this.labWartosc.Name = "labWartosc";
			this.labWartosc.Size = new System.Drawing.Size(50, 20);
			this.labWartosc.TabIndex = 1;
			this.labWartosc.Text = "RAZEM:";
			this.labWartosc.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// panel7
			// 
			this.panel7.Controls.Add(this.labListaKoszt);
			this.panel7.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel7.Location = new System.Drawing.Point(0, 0);
			this.panel7.Name = "panel7";
			this.panel7.Size = new System.Drawing.Size(264, 24);
			this.panel7.TabIndex = 0;
			// 
			// labListaKoszt
			// 
			this.labListaKoszt.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.labListaKoszt.Location = new System.Drawing.Point(4, 4);
			this.labListaKoszt.Name = "labListaKoszt";
			this.labListaKoszt.Size = new System.Drawing.Size(116, 20);
			this.labListaKoszt.TabIndex = 0;
			this.labListaKoszt.Text = "Lista kosztorysów";
			this.labListaKoszt.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// toolBarButton1
			// 
			this.toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// FKosztorysy
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(720, 493);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.toolbarKoszt);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "FKosztorysy";
			this.Text = "Lista nakładów";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FKosztorysy_Closing);
			this.Load += new System.EventHandler(this.FKosztorysy_Load);
			this.Activated += new System.EventHandler(this.FKosztorysy_Activated);
			this.Deactivate += new System.EventHandler(this.FKosztorysy_Deactivate);
			this.panel1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panel5.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.panel4.ResumeLayout(false);
			this.panel6.ResumeLayout(false);
			this.panel7.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Reads localized strings from the "Wykonawca.FKosztorysyRes" resources in the executing
		/// assembly; an unknown key gives whatever ResourceManager.GetString returns for it.
		/// </summary>
		public string GetFormResource(string resName)
		{
			if (resMenager == null)
				resMenager = new ResourceManager("Wykonawca.FKosztorysyRes", Assembly.GetExecutingAssembly());
			return resMenager.GetString(resName);
		}

		/// <summary>
		/// Replaces designer texts with resource strings, builds the sort metadata, assigns toolbar
		/// images, and applies an initial sort on column 0 of both lists.
		/// </summary>
		private void FKosztorysy_Load(object sender, System.EventArgs e)
		{
			//----- Wczytanie odpowiednio preformatowanego tekstu -----
			Text = GetFormResource("FORM_TYTUL");

			//------- Ladowanie opisu kolumn do tablicy ---------------
			ColumnNamesKoszt = new string[lvKosztorysy.Columns.Count];
			// Chained assignment: the header text and the name kept for the sorter come from one
			// resource string, so the two stay identical.
			ColumnNamesKoszt[0] = chKosztNazwa.Text = GetFormResource("FORM_KOSZ_COL_NAZWA");
			ColumnNamesKoszt[1] = chKosztProgram.Text = GetFormResource("FORM_KOSZ_COL_PROGRAM");
			ColumnNamesKoszt[2] = chKosztData.Text = GetFormResource("FORM_KOSZ_COL_DATA");
			ColumnNamesKoszt[3] = chKosztWart.Text = GetFormResource("FORM_KOSZ_COL_WARTOSC");
						
			// Only the Wartosc column of the left list is numeric; the others are compared as
			// text.
			NumericColumnsKoszt = new bool[4]{false, false, false, true};
			nfiColumnsKoszt = new NumberFormatInfo[4]{null, null, null, DataBase.nfiWartosc};

			ColumnNamesNak = new string[lvNaklady.Columns.Count];
			ColumnNamesNak[0] = chNaklNazwa.Text = GetFormResource("FORM_NAK_COL_NAZWA");
			ColumnNamesNak[1] = chNaklIlosc.Text = GetFormResource("FORM_NAK_COL_ILOSC");
			ColumnNamesNak[2] = chNaklJm.Text = GetFormResource("FORM_NAK_COL_JM");
			ColumnNamesNak[3] = chNaklWart.Text = GetFormResource("FORM_NAK_COL_WARTOSC");
						
			NumericColumnsNak = new bool[4]{false, true, false, true};
			nfiColumnsNak = new NumberFormatInfo[4]{null, DataBase.nfiIlosc, null, DataBase.nfiWartosc};

			tbbWczyt.ToolTipText = GetFormResource("FORM_TOOLBAR_WCZYTAJ");
			tbbUsun.ToolTipText = GetFormResource("FORM_TOOLBAR_USUN");
			tbbMat.ToolTipText = GetFormResource("FORM_TOOLBAR_MATERIALY");
			tbbSprz.ToolTipText = GetFormResource("FORM_TOOLBAR_SPRZET");

			labListaKoszt.Text = GetFormResource("FORM_LAB_LISTAKOSZT");
			labListaNakl.Text = GetFormResource("FORM_LAB_LISTANAKL");
			labWartosc.Text = GetFormResource("FORM_LAB_WARTOSC");
			//--------------------------------------------------------

			//-------- Ustawienie listy image dla toolbara -----------
			toolbarKoszt.ImageList = FMain.imageList;
			// Indexes into the shared FMain.imageList; they depend on that list's image order.
			tbbWczyt.ImageIndex = 11;
			tbbUsun.ImageIndex = 12;
			tbbMat.ImageIndex = 13;
			tbbSprz.ImageIndex = 14;
			Icon = FMain.imageListIcons[2];
			//--------------------------------------------------------

			ListViewItemComparer.Sortuj(0, ref bSortDirectionKoszt, lvKosztorysy, ColumnNamesKoszt,
				NumericColumnsKoszt, nfiColumnsKoszt);

			// Initial sort of the outlay list; it runs while the list may still be empty.
			ListViewItemComparer.Sortuj(0, ref bSortDirectionNak, lvNaklady, ColumnNamesNak,
				NumericColumnsNak, nfiColumnsNak);
		}

		/// <summary>
		/// tbbMat and tbbSprz act as an exclusive pair. Both Pushed flags are set explicitly
		/// because a toggle-style click could otherwise leave both unpushed. FMain is then told to
		/// sync its menu, and the outlay list is reloaded with the new filter.
		/// </summary>
		private void toolBarKoszt_ButtonClick(object sender,
			System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			if (e.Button == tbbWczyt)
				WczytajKosztorys();
			if (e.Button == tbbUsun)
				UsunKosztorys();
			if (e.Button == tbbMat)
			{
				tbbMat.Pushed = true;
				tbbSprz.Pushed = false;

				fForm.SetKosztorysyMatSprzBtn();
				RefreshNakladyList();
			}
			if (e.Button == tbbSprz)
			{
				tbbMat.Pushed = false;
				tbbSprz.Pushed = true;

				fForm.SetKosztorysyMatSprzBtn();
				RefreshNakladyList();
			}
		}

		private void FKosztorysy_Activated(object sender, System.EventArgs e)
		{
			// Lets FMain adapt its menus and toolbars while this child is active.
			fForm.OnKosztorysyActivate();
		}

		private void FKosztorysy_Deactivate(object sender, System.EventArgs e)
		{
			fForm.OnKosztorysyDeactivate();
		}

		/// <summary>
		/// While FMain.bCloseFlag is false, the close is cancelled and the form is hidden instead.
		/// The active child number is recorded before hiding.
		/// </summary>
		private void FKosztorysy_Closing(object sender,
			System.ComponentModel.CancelEventArgs e)
		{
			if (!FMain.bCloseFlag)
			{
				FMain.iActiveMDI = fForm.GetActiveMDIChildernNumber();
				e.Cancel = true;
				HideForm();
			}
			// Runs whether the close is cancelled or not.
			FMain.iLastClosedForm = iFormNumber;
		}

		/// <summary>
		/// Reverse direction of the toggle sync: the buttons take their state from the FMain menu
		/// items, then the outlays are reloaded.
		/// </summary>
		public void SetFilterButtons()
		{
			tbbMat.Pushed = fForm.miKosztMater.Checked;
			tbbSprz.Pushed = fForm.miKosztSprz.Checked;
			RefreshNakladyList();
		}

		/// <summary>
		/// Reloads the left list and makes its first row active, or sets ID 0 when the list is
		/// empty. Setting Selected raises SelectedIndexChanged, which also stores the ID and
		/// reloads outlays. The final reload covers the empty case, where a query for IDKoszt=0 is
		/// made.
		/// </summary>
		public void RefreshKosztorysyForm()
		{
			RefreshKosztorysyLst();

			//------ Ustawienie nowo wybranego kosztorysu --------
			if (lvKosztorysy.Items.Count > 0)
			{
				LVIKosztorysy item = (LVIKosztorysy) lvKosztorysy.Items[0];
				FMain.IDAktywnyKosztorys = item.ID;
				item.Selected = true;
			}
			else
			{
				FMain.IDAktywnyKosztorys = 0;
			}
			//----------------------------------------------------

			//------- Wypelnienie listy nakladow ------------------
			RefreshNakladyList();
		}

		/// <summary>
		/// Copies bounds, state, the eight column widths, and the splitter position into the single
		/// settings row, creating the table on first use.
		/// </summary>
		public void SaveSettings(DataSet dsSettings)
		{
			//---------- Zapis ustawien formatki do tablicy ---------
			DataRow	drSettings = null;
			DataTable dtSettings = null;

			GetTableAndRow(dsSettings, out drSettings, out dtSettings);

			drSettings["Left"] = Left;
			drSettings["Top"] = Top;
			drSettings["Width"] = Width;
			drSettings["Height"] = Height;
			drSettings["WindowSate"] = (int) WindowState;
			// A form that was closed last (hidden, not disposed) is stored as visible, so it can
			// be shown again next time.
			if (FMain.iLastClosedForm == iFormNumber)
				drSettings["Visible"] = true;
			else
				drSettings["Visible"] = Visible;
			drSettings["List1Column1Width"] = lvKosztorysy.Columns[0].Width;
			drSettings["List1Column2Width"] = lvKosztorysy.Columns[1].Width;
			drSettings["List1Column3Width"] = lvKosztorysy.Columns[2].Width;
			drSettings["List1Column4Width"] = lvKosztorysy.Columns[3].Width;
			drSettings["List2Column1Width"] = lvNaklady.Columns[0].Width;
			drSettings["List2Column2Width"] = lvNaklady.Columns[1].Width;
			drSettings["List2Column3Width"] = lvNaklady.Columns[2].Width;
			drSettings["List2Column4Width"] = lvNaklady.Columns[3].Width;
			// The splitter position is saved as the width of the left-docked panel3.
			drSettings["Splitter"] = panel3.Width;
			//-------------------------------------------------------
		}

		/// <summary>
		/// On first use this adds the "FKosztorysy" table with 15 typed columns and one empty row,
		/// whose fields stay DBNull until written. Later calls return that table and its row 0, so
		/// there is only ever one row.
		/// </summary>
		public void GetTableAndRow(DataSet dsSettings, out DataRow dr, out DataTable dt)
		{
			//---------- Dodanie tabeli i ustawienie wartosci --------
			if (dsSettings.Tables["FKosztorysy"] == null)
			{
				dt = dsSettings.Tables.Add("FKosztorysy");

				dt.Columns.Add(new DataColumn("Left",
					System.Type.GetType("System.Int32")));
				dt.Columns.Add(new DataColumn("Top",
					System.Type.GetType("System.Int32")));
				dt.Columns.Add(new DataColumn("Width",
					System.Type.GetType("System.Int32")));
				dt.Columns.Add(new DataColumn("Height",
					System.Type.GetType("System.Int32")));
				dt.Columns.Add(new DataColumn("WindowSate",
					System.Type.GetType("System.Int32")));
				dt.Columns.Add(new DataColumn("Visible",
					System.Type.GetType("System.Boolean")));				
				dt.Columns.Add(new DataColumn("List1Column1Width",
					System.Type.GetType("System.Int32")));
				dt.Columns.Add(new DataColumn("List1Column2Width",
					System.Type.GetType("System.Int32")));
				dt.Columns.Add(new DataColumn("List1Column3Width",
					System.Type.GetType("System.Int32")));
				dt.Columns.Add(new DataColumn("List1Column4Width",
					System.Type.GetType("System.Int32")));
				dt.Columns.Add(new DataColumn("List2Column1Width",
					System.Type.GetType("System.Int32")));
				dt.Columns.Add(new DataColumn("List2Column2Width",
					System.Type.GetType("System.Int32")));
				dt.Columns.Add(new DataColumn("List2Column3Width",
					System.Type.GetType("System.Int32")));
				dt.Columns.Add(new DataColumn("List2Column4Width",
					System.Type.GetType("System.Int32")));
				dt.Columns.Add(new DataColumn("Splitter",
					System.Type.GetType("System.Int32")));
				

				dr = dt.NewRow();

				dt.Rows.Add(dr);
			}
			else
			{
				dt = dsSettings.Tables["FKosztorysy"];	
				dr = dt.Rows[0];
			}
		}

		/// <summary>
		/// Expects the table and row 0 to already exist. Maximizing and hiding first means the
		/// stored bounds are applied to the restore rectangle of a hidden window.
		/// </summary>
		public void RestoreSettings(DataSet dsSettings)
		{
			//------ Ustawienie na podstawie zapisanych ustawien -----
			DataTable dtSettings = dsSettings.Tables["FKosztorysy"];
			DataRow drSettings = dtSettings.Rows[0];

			WindowState = FormWindowState.Maximized;
			Visible = false;
			Left = Convert.ToInt32(drSettings["Left"]);
			Top = Convert.ToInt32(drSettings["Top"]);
			Width = Convert.ToInt32(drSettings["Width"]);
			Height = Convert.ToInt32(drSettings["Height"]);
			chKosztNazwa.Width = Convert.ToInt32(drSettings["List1Column1Width"]);
			chKosztProgram.Width = Convert.ToInt32(drSettings["List1Column2Width"]);
			chKosztData.Width = Convert.ToInt32(drSettings["List1Column3Width"]);
			chKosztWart.Width = Convert.ToInt32(drSettings["List1Column4Width"]);
			chNaklNazwa.Width = Convert.ToInt32(drSettings["List2Column1Width"]);
			chNaklIlosc.Width = Convert.ToInt32(drSettings["List2Column2Width"]);
			chNaklJm.Width = Convert.ToInt32(drSettings["List2Column3Width"]);
			chNaklWart.Width = Convert.ToInt32(drSettings["List2Column4Width"]);
			// Restoring panel3's width moves splitter1 with it, since the splitter is docked
			// against that panel.
			panel3.Width = Convert.ToInt32(drSettings["Splitter"]);
			//-------------------------------------------------------
		}

		/// <summary>
		/// Shows the form only if Utils.CheckActiveDB returns true, then applies the stored bounds
		/// and state. If a value fails to convert, for example a DBNull in a freshly created row,
		/// the catch ends the remaining assignments silently.
		/// </summary>
		public void ShowForm()
		{
			//--------- Wyszukanie tabeli z ustawieniami forma -------
			DataRow drSettings = null;
			DataTable dtSettings = null;

			GetTableAndRow(FMain.dsSettings, out drSettings, out dtSettings);
			//-------------------------------------------------------

			try
			{
				Visible = Utils.CheckActiveDB();
				Left = Convert.ToInt32(drSettings["Left"]);
				Top = Convert.ToInt32(drSettings["Top"]);
				Width = Convert.ToInt32(drSettings["Width"]);
				Height = Convert.ToInt32(drSettings["Height"]);
				WindowState = (FormWindowState) Convert.ToInt32(drSettings["WindowSate"]);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Writes the current geometry to the settings row before hiding, so a later ShowForm
		/// restores the same place. Visible is stored as false.
		/// </summary>
		public void HideForm()
		{
			//--------- Wyszukanie tabeli z ustawieniami forma -------
			DataRow		drSettings = null;
			DataTable	dtSettings = null;

			GetTableAndRow(FMain.dsSettings, out drSettings, out dtSettings);

			drSettings["Left"] = Left;
			drSettings["Top"] = Top;
			drSettings["Width"] = Width;
			drSettings["Height"] = Height;
			drSettings["WindowSate"] = (int) WindowState;
			drSettings["Visible"] = false;
			//------------------------------------------------------

			Visible = false;
		}

		public void RefreshKosztorysyLst()
		{			
			// BeginUpdate/EndUpdate stop the list from redrawing for each added row.
			lvKosztorysy.BeginUpdate();

			lvKosztorysy.Items.Clear();

			OleDb.OleDbCommand cmd = new OleDb.OleDbCommand();
			// Loads every Kosztorysy row of the active investment. The direct casts below expect
			// non-null ID, Nazwa, Program, Data and Wartosc values of exactly those types.
			string sqlQS = string.Format("SELECT * FROM Kosztorysy WHERE IDInw={0}", FMain.IDAktywnaInwestycja);
			cmd.CommandText = sqlQS;
			cmd.CommandType = CommandType.Text;
			DataSet ds = DataBase.FillsDataSet(new DataSet(), cmd);

			double dWartosc = 0;

			DataView TabView = ds.Tables[0].DefaultView;
			foreach(DataRowView item in TabView)
			{
				// Running total for the summary label: rows worth 100.5 and 200 give 300.5, shown
				// through "N" with nfiWartosc.
				dWartosc += (double) item.Row["Wartosc"];

				lvKosztorysy.Items.Add(new LVIKosztorysy(
					(int) item.Row["ID"],
					(string) item.Row["Nazwa"],
					(string) item.Row["Program"],
					(DateTime) item.Row["Data"],
					(double) item.Row["Wartosc"]));
			}

			lvKosztorysy.EndUpdate();
			labWartoscVal.Text = dWartosc.ToString("N", DataBase.nfiWartosc);
		}

		/// <summary>
		/// Despite its name it selects nothing; it only reloads outlays for the current
		/// FMain.IDAktywnyKosztorys.
		/// </summary>
		public void ZaznaczPierwszyKosztorys()
		{
			RefreshNakladyList();
		}
		//-------------------------------------------------------------
		public void WczytajKosztorys()
		{
			// An import requires an active investment (ID not 0) that is not in Stan 2; otherwise
			// a warning is shown and nothing happens.
			if (FMain.IDAktywnaInwestycja == 0)
			{
				Utils.ShowWarning(Utils.GetFormResource("WARNING_BRAK_AKTYWNEJ_INWESTYCJI"));
				return;
			}

			if (FMain.inwestycjaAktywna.Stan == 2)
			{
				Utils.ShowWarning(Utils.GetFormResource("WARNING_INWESTYCJA_ZAKONCZONA"));
				return;
			}

			openFileDialog1.Filter = "pliki ath (*.ath)|*.ath";

			if (openFileDialog1.ShowDialog() == DialogResult.OK)
			{
				// The new object is tied to the active investment before the file is parsed, so
				// SaveToDb stores it under that IDInw.
				CKosztorys kosztorys = new CKosztorys();
				kosztorys.IDInw = FMain.IDAktywnaInwestycja;
				try
				{
					kosztorys.WczytajKosztorys(openFileDialog1.FileName);
				}
				catch(Exception)
				{
					// A parse failure stops here, before anything is saved.
					Utils.ShowError(Utils.GetFormResource("ERR_KOSZTORYS_WCZYTYWANIE"));
					return;
				}

				// A save failure shows an error but still falls through to the refresh below, so
				// the lists show whatever reached the database.
				try
				{
					kosztorys.SaveToDb();
				}
				catch(Exception)
				{
					Utils.ShowError(Utils.GetFormResource("ERR_KOSZTORYS_ZAPIS"));
				}

			RefreshKosztorysyForm();
			// The results form is refreshed as well, since its data depends on the stored outlays.
			fForm.fNakladyWyn.RefreshNakladyForm();
			}
		}
		//-------------------------------------------------------------
		public void UsunKosztorys()
		{
			// Deletion is refused for an investment in Stan 2, the same state that blocks imports.
			if (FMain.inwestycjaAktywna.Stan == 2)
			{
				Utils.ShowWarning(Utils.GetFormResource("WARNING_INWESTYCJA_ZAKONCZONA"));
				return;
			}

			if (lvKosztorysy.SelectedIndices.Count == 0)
			{
				Utils.ShowWarning(GetFormResource("FORM_WARNING_USUN"));
				return;
			}

			// MultiSelect is false, so index 0 is the only selected row.
			LVIKosztorysy item = (LVIKosztorysy) lvKosztorysy.Items[lvKosztorysy.SelectedIndices[0]];

			// Only Cancel aborts; any other answer goes on to delete.
			if (Utils.ShowQuestion(GetFormResource("QUESTION_DELETE_KOSZTORS")) == DialogResult.Cancel)
				return;

			// After deletion, RefreshKosztorysyForm selects the new first row, and the results and
			// invoice forms are refreshed too.
			CKosztorys.Delete(item.ID);
			
			RefreshKosztorysyForm();
			fForm.fNakladyWyn.RefreshNakladyForm();
			fForm.fFaktury.RefreshFakturyForm();
		}
		//-------------------------------------------------------------
		private void lvKosztorysy_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// This event also fires when a row is deselected, leaving no selection; the active ID
			// is then left unchanged.
			if (lvKosztorysy.SelectedIndices.Count == 0)
				return;

			LVIKosztorysy item = (LVIKosztorysy) lvKosztorysy.Items[lvKosztorysy.SelectedIndices[0]];
			FMain.IDAktywnyKosztorys = item.ID;

			RefreshNakladyList();
		}
		//-------------------------------------------------------------
		private void lvKosztorysy_ColumnClick(object sender,
			System.Windows.Forms.ColumnClickEventArgs e)
		{
			// Sorts the left list by the clicked column, using the text or numeric rule set up in
			// Load.
			ListViewItemComparer.Sortuj(e.Column, ref bSortDirectionKoszt, lvKosztorysy,
				ColumnNamesKoszt, NumericColumnsKoszt, nfiColumnsKoszt);
		}

		/// <summary>
		/// Reloads outlays of FMain.IDAktywnyKosztorys for one type only. tbbMat pushed gives " AND
		/// Typ='M'", and any other state gives Typ='S', so an ID of 12 with tbbMat up queries
		/// "IDKoszt=12 AND Typ='S'".
		/// </summary>
		public void RefreshNakladyList()
		{
			//-------------- Filtr nakladow: materialy albo sprzet ----------------
			string sqlFFilter = string.Empty;
			if (tbbMat.Pushed)
				sqlFFilter = " AND Typ='M'";
			else
				sqlFFilter = " AND Typ='S'";
			//---------------------------------------------------------------------

			//------------------- Wypelniam ListView naklady ----------------------
			lvNaklady.BeginUpdate();
			lvNaklady.Items.Clear();

			OleDb.OleDbCommand cmd = new OleDb.OleDbCommand();
			string sqlQS = string.Format("SELECT * FROM Naklady WHERE IDKoszt={0}{1}",
				FMain.IDAktywnyKosztorys, sqlFFilter);
			cmd.CommandText = sqlQS;
			cmd.CommandType = CommandType.Text;
			DataSet ds = DataBase.FillsDataSet(new DataSet(), cmd);

			DataView TabView = ds.Tables[0].DefaultView;
			foreach(DataRowView item in TabView)
			{
				// The direct casts expect non-null Nazwa, Jm, Ilosc and Wartosc values of these
				// exact types.
				lvNaklady.Items.Add(new LVINaklady(
					(int) item.Row["ID"],
					(string) item.Row["Nazwa"],
					(string) item.Row["Jm"],
					(double) item.Row["Ilosc"],
					(double) item.Row["Wartosc"]));
			}
			lvNaklady.EndUpdate();
			//---------------------------------------------------------------------
		}

		private void lvNaklady_ColumnClick(object sender,
			System.Windows.Forms.ColumnClickEventArgs e)
		{
			// Sorts the outlay list, treating Ilosc and Wartosc as numbers parsed with their own
			// formats.
			ListViewItemComparer.Sortuj(e.Column, ref bSortDirectionNak,
				lvNaklady, ColumnNamesNak, NumericColumnsNak, nfiColumnsNak);
		}
	}
}
