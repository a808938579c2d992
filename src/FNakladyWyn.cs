/*
 * Lists, for the active investment, the source cost items (Naklady) that are not yet linked to any
 * result item, and shows the result items (NakladyWyn) as a tree whose children are the source
 * items linked to them. The user can create, edit, link, unlink and delete items here. Both views
 * are loaded with a type filter, M or S, taken from the tbbMat/tbbSprz toggle pair. Source rows
 * with equal Typ, Nazwa and Jm are merged into one entry whose alIDs holds every merged ID, and
 * link rows are written or deleted once per ID. After each change the views are updated in place,
 * and the value sums and percentages are recomputed against the investment's total. Closing only
 * hides the form unless the main form's close flag is set, and window bounds and column widths
 * live in a single-row FNakladyWyn table of a settings DataSet.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;
using System.Data.OleDb;
using GradientWaittingBar;
using ExtendedListViews;

using System.Data;
using System.Text;
using System.Resources;
using System.Reflection;

namespace Wykonawca
{
	/// <summary>
	/// MDI child of FMain. Closing normally hides it (see FNakladyWyn_Closing), so the same
	/// instance and its loaded lists are reused across show/hide cycles.
	/// </summary>
	public class FNakladyWyn : System.Windows.Forms.Form
	{
     /// <summary>
     /// Main form, used for activation notices, the filter menu state and refreshing the invoices
     /// form after a bulk delete.
     /// </summary>
     public FMain fMainForm				     = null;

     /// <summary>
     /// Sum of Wartosc over the entries currently in lvNaklSrc, that is, the unlinked source items
     /// of the current type.
     /// </summary>
     private double WartoscNieprzyp        = 0;
     /// <summary>
     /// Sum of Wartosc over top-level result nodes only; values of their child source nodes are not
     /// added.
     /// </summary>
     private double WartoscWynik           = 0;
     /// <summary>
     /// Denominator for both percentage labels. It is assigned only in RefreshNakladyWynTrgList,
     /// from GetWartoscWszystkie.
     /// </summary>
     private double WartoscWszystkie       = 0;
     /// <summary>
     /// Passed by ref to ListViewItemComparer.Sortuj on load and on every column click, so whatever
     /// Sortuj stores in it carries over to the next click.
     /// </summary>
     private bool   bSortDirection         = true;
     private int    iIDSelNakladuWyn       = 0;
     /// <summary>
     /// 0 while tbbMat is pushed and 1 otherwise, matching the order in which the constructor loads
     /// the two tree images; every new result node takes it as its image.
     /// </summary>
     private int    iImageIndex            = 0;
     /// <summary>
     /// Number of NakladyWyn rows of the investment across both types. It is reloaded in
     /// RefreshNakladyWynTrgList and incremented when result items are created. While
     /// FMain.TestujRejestracje returns false, creating or linking stops once it reaches 10.
     /// </summary>
     private int    iNakladyWynCount       = 0;

     /// <summary>
     /// Written to FMain.iLastClosedForm on closing; SaveSettings compares it with that field.
     /// </summary>
     public const int iFormNumber          = 2;
     
     private System.Windows.Forms.ImageList imageList_NakladyWyn;

     /// <summary>
     /// NumericColumns, ColumnNames and nfiColumns are parallel arrays indexed by lvNaklSrc column,
     /// filled in FNakladyWyn_Load and handed to Sortuj.
     /// </summary>
     private bool[]   NumericColumns;
     private string[] ColumnNames;
     private NumberFormatInfo[] nfiColumns;

     /// <summary>
     /// Tree node for either a result item (top level, with an OK checkbox) or a merged group of
     /// linked source items (child). Text is Nazwa. SubItems are added in the order OK, Ilosc, Jm,
     /// Wartosc, so indices 1 and 3 are what Add and UpdateData rewrite.
     /// </summary>
     private class TVINakladyWyn : TreeListNode
     {
       public enum TypWezla    {WYNIKOWY,ZRODLOWY};

       public int    ID       = 0;
       public string Nazwa    = String.Empty;
       public string Typ      = String.Empty;
       public string Jm       = String.Empty;
       public double Ilosc    = 0;
       public double Wartosc  = 0;
       public bool   OK       = false;
       /// <summary>
       /// IDs of every Naklady row merged into this node, starting with the constructor's ID.
       /// Linking and unlinking act on each ID in turn.
       /// </summary>
       public ArrayList alIDs = new ArrayList();

       public TypWezla         typWezla = TypWezla.WYNIKOWY;
       /// <summary>
       /// Parent result node. It is set only on source nodes, and UsunNaklad reads it to know which
       /// links to delete.
       /// </summary>
       public TVINakladyWyn    Ojciec   = null;
       /// <summary>
       /// Kept so RefreshCB can wire a replacement checkbox to the same handler.
       /// </summary>
       private EventHandler    eh;

       public TVINakladyWyn(TypWezla typWezla,int ID,
                            string Typ,string Nazwa,string Jm,
                            double Ilosc,double Wartosc,bool OK,EventHandler eh)
       {
         this.ID       = ID;
         this.Typ      = Typ;
         this.Nazwa    = Nazwa;
         this.Jm       = Jm;
         this.Ilosc    = Ilosc;
         this.Wartosc  = Wartosc;
         this.typWezla = typWezla;
         this.OK       = OK;

         this.Text     = Nazwa;

         this.eh       = eh;
         // Result nodes get a checkbox whose Tag is the node itself, which is how
         // cbTree_CheckedChanged finds the node to update. Source nodes get an empty cell so the
         // later columns stay aligned.
         if(typWezla == TypWezla.WYNIKOWY)
         {
           CheckBox cb   = new CheckBox();
           cb.Checked    = OK;
           cb.Tag        = this;
           cb.CheckedChanged += eh;
           this.SubItems.Add(cb);
         }
         else
         {
           SubItems.Add("");
         }
         this.SubItems.Add(Ilosc.ToString("N",DataBase.nfiIlosc));
         this.SubItems.Add(Jm);
         this.SubItems.Add(Wartosc.ToString("N",DataBase.nfiWartosc));

         alIDs.Add(ID);
       }
       /// <summary>
       /// Merge key for grouping source rows: exact, case-sensitive equality of Typ, Nazwa and Jm
       /// together.
       /// </summary>
       public bool IsMatch(string Typ,string Nazwa,string Jm)
       {
         if(this.Typ == Typ && this.Nazwa == Nazwa && this.Jm == Jm)
         {
           return true;
         }
         return false;
       }
       /// <summary>
       /// Folds another source row into this node. Example: a node at 10 kg worth 100 with Add(9,
       /// 20, 250) becomes 30 kg worth 350, and 9 is appended to alIDs. The Jm cell needs no update
       /// because matching requires an equal Jm.
       /// </summary>
       public void Add(int ID,double Ilosc,double Wartosc)
       {
         alIDs.Add(ID);
         this.Ilosc += Ilosc;
         this.Wartosc += Wartosc;
         this.SubItems[1].Text = this.Ilosc.ToString("N",DataBase.nfiIlosc);
         this.SubItems[3].Text = this.Wartosc.ToString("N",DataBase.nfiWartosc);
       }
       /// <summary>
       /// Puts a new checkbox showing the current OK value into SubItems[0], wired to the stored
       /// handler; source nodes are left as they are. SortNakladyWynTrg calls it for each result
       /// node it re-adds to the tree.
       /// </summary>
       public void RefreshCB()
       {
         if(this.typWezla == TypWezla.WYNIKOWY)
         {
           CheckBox cb   = new CheckBox();
           cb.Checked    = OK;
           cb.Tag        = this;
           cb.CheckedChanged += eh;
           this.SubItems[0].ItemControl = cb;
         }
       }
       /// <summary>
       /// Copies edited values from the editor's record into the fields and cells; ID, Typ and OK
       /// keep their previous values.
       /// </summary>
       public void UpdateData(CNakladWyn nw)
       {
         this.Nazwa              = nw.Nazwa;
         this.Jm                 = nw.Jm;
         this.Ilosc              = nw.Ilosc;
         this.Wartosc            = nw.Wartosc;
         this.Text               = nw.Nazwa;
         this.SubItems[1].Text   = nw.Ilosc.ToString("N",DataBase.nfiIlosc);
         this.SubItems[2].Text   = nw.Jm;
         this.SubItems[3].Text   = nw.Wartosc.ToString("N",DataBase.nfiWartosc);
       }
     }

     /// <summary>
     /// Entry in the left list of unlinked source items. A ListViewItem's SubItems start with its
     /// own text, so the three Adds land at indices 1 (Ilosc), 2 (Jm) and 3 (Wartosc), the indices
     /// Add rewrites.
     /// </summary>
     public class LVINakladyWynSrc : ListViewItem
     {
       public int    ID           = 0;
       public string Typ          = String.Empty;
       public string Nazwa        = String.Empty;
       public string Jm           = String.Empty;
       public double Ilosc        = 0;
       public double Wartosc      = 0;
       public ArrayList alIDs     = new ArrayList();

       public override string ToString()
       {
         return Nazwa;
       }
       public LVINakladyWynSrc(int ID,
                               string Typ,string Nazwa,string Jm,
                               double Ilosc,double Wartosc)
       {
         this.ID       = ID;
         this.Typ      = Typ;
         this.Nazwa    = Nazwa;
         this.Jm       = Jm;
         this.Ilosc    = Ilosc;
         this.Wartosc  = Wartosc;

         this.Text     = Nazwa;

         this.SubItems.Add(Ilosc.ToString("N",DataBase.nfiIlosc));
         this.SubItems.Add(Jm);
         this.SubItems.Add(Wartosc.ToString("N",DataBase.nfiWartosc));

         // The entry's own ID is the first member of alIDs; merged rows are appended by Add.
         alIDs.Add(ID);
       }
       /// <summary>
       /// Same key as TVINakladyWyn.IsMatch, so a group moved between the list and the tree is
       /// matched by identical rules.
       /// </summary>
       public bool IsMatch(string Typ,string Nazwa,string Jm)
       {
         if(this.Typ == Typ && this.Nazwa == Nazwa && this.Jm == Jm)
         {
           return true;
         }
         return false;
       }
       /// <summary>
       /// Merges like TVINakladyWyn.Add; for example, 10 kg/100 plus (20 kg, 250) gives 30 kg/350
       /// with both IDs kept.
       /// </summary>
       public void Add(int ID,double Ilosc,double Wartosc)
       {
         alIDs.Add(ID);
         this.Ilosc += Ilosc;
         this.Wartosc += Wartosc;
         this.SubItems[1].Text = this.Ilosc.ToString("N",DataBase.nfiIlosc);
         this.SubItems[3].Text = this.Wartosc.ToString("N",DataBase.nfiWartosc);
       }
     }
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.ToolBarButton toolBarButton4;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Panel panel4;
		private System.Windows.Forms.Panel panel5;
		private System.Windows.Forms.Panel panel6;
		private System.Windows.Forms.Panel panel7;
		private System.Windows.Forms.ListView lvNaklSrc;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.Button btnPrzenies;
		private System.Windows.Forms.Button btnPrzypisz;
		private System.Windows.Forms.Button btnUsun;
     public System.Windows.Forms.ToolBarButton tbbMat;
     public System.Windows.Forms.ToolBarButton tbbSprz;
     private System.Windows.Forms.Panel panel8;
     private System.Windows.Forms.Panel panel9;
     private System.Windows.Forms.Label labNakWynProcVal;
     private System.Windows.Forms.Label labNakWynWszyVal;
     private System.Windows.Forms.Label labNakWynWartVal;
     private System.Windows.Forms.Label labListaNakWyn;
     private System.Windows.Forms.Label labNakSrtProcVal;
     private System.Windows.Forms.Label labNakSrtWszyVal;
     private System.Windows.Forms.Label labNakSrtWartVal;
     private System.Windows.Forms.Label labListaNaklZrod;
     private System.Windows.Forms.Label labNakWynProc;
     private System.Windows.Forms.Label labNakWynWszy;
     private System.Windows.Forms.Label labNakWynWart;
		private System.Windows.Forms.Label labNakSrtProc;
		private System.Windows.Forms.Label labNakSrtWszy;
		private System.Windows.Forms.Label labNakSrtWart;
     private System.Windows.Forms.ColumnHeader columnHeader2;
     private System.Windows.Forms.ColumnHeader columnHeader3;
     private System.Windows.Forms.ColumnHeader columnHeader4;
     private System.Windows.Forms.ToolBarButton tbbDodaj;
     private System.Windows.Forms.ToolBarButton tbbZmien;
     private System.Windows.Forms.ToolBarButton tbbUsun;
     private ExtendedListViews.TreeListView tlvNaklWyn;
     private System.Windows.Forms.ToolBar toolBar;
     private System.Windows.Forms.ToolBarButton tbbUsunWszy;
     /// <summary>
     /// Created on the first call to GetFormResource and reused afterwards.
     /// </summary>
     private ResourceManager resMenager;
     
     private System.ComponentModel.Container components = null;

     /// <summary>
     /// Makes the form an MDI child of the main form, then builds the tree's image list.
     /// InitializeComponent must run first because it creates tlvNaklWyn.
     /// </summary>
     public FNakladyWyn(FMain fNewMainForm)
     {
       InitializeComponent();
       fMainForm = fNewMainForm;
       MdiParent = fNewMainForm;
       this.imageList_NakladyWyn         = new System.Windows.Forms.ImageList();
       this.imageList_NakladyWyn.ImageSize = new System.Drawing.Size(16, 16);
       // The first image gets index 0 and the second index 1; iImageIndex depends on this order.
       this.imageList_NakladyWyn.Images.Add(new System.Drawing.Bitmap(this.GetType().Assembly.GetManifestResourceStream("Wykonawca.images.nakladywyn_tree_materialy.png")));
       this.imageList_NakladyWyn.Images.Add(new System.Drawing.Bitmap(this.GetType().Assembly.GetManifestResourceStream("Wykonawca.images.nakladywyn_tree_sprzet.png")));
       this.tlvNaklWyn.SmallImageList = this.imageList_NakladyWyn;
      }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Disposes the designer container only when called from Dispose(), not from a
			// finalizer.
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
			ExtendedListViews.ToggleColumnHeader toggleColumnHeader1 = new ExtendedListViews.ToggleColumnHeader();
			ExtendedListViews.ToggleColumnHeader toggleColumnHeader2 = new ExtendedListViews.ToggleColumnHeader();
			ExtendedListViews.ToggleColumnHeader toggleColumnHeader3 = new ExtendedListViews.ToggleColumnHeader();
			ExtendedListViews.ToggleColumnHeader toggleColumnHeader4 = new ExtendedListViews.ToggleColumnHeader();
			ExtendedListViews.ToggleColumnHeader toggleColumnHeader5 = new ExtendedListViews.ToggleColumnHeader();
			this.toolBar = new System.Windows.Forms.ToolBar();
			this.tbbDodaj = new System.Windows.Forms.ToolBarButton();
			this.tbbZmien = new System.Windows.Forms.ToolBarButton();
			this.tbbUsun = new System.Windows.Forms.ToolBarButton();
			this.tbbUsunWszy = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton4 = new System.Windows.Forms.ToolBarButton();
			this.tbbMat = new System.Windows.Forms.ToolBarButton();
			this.tbbSprz = new System.Windows.Forms.ToolBarButton();
			this.panel1 = new System.Windows.Forms.Panel();
			this.tlvNaklWyn = new ExtendedListViews.TreeListView();
			this.panel7 = new System.Windows.Forms.Panel();
			this.btnUsun = new System.Windows.Forms.Button();
			this.btnPrzypisz = new System.Windows.Forms.Button();
			this.btnPrzenies = new System.Windows.Forms.Button();
			this.panel6 = new System.Windows.Forms.Panel();
			this.panel8 = new System.Windows.Forms.Panel();
			this.labNakWynProcVal = new System.Windows.Forms.Label();
			this.labNakWynWszyVal = new System.Windows.Forms.Label();
			this.labNakWynWartVal = new System.Windows.Forms.Label();
			this.labNakWynProc = new System.Windows.Forms.Label();
			this.labNakWynWszy = new System.Windows.Forms.Label();
			this.labNakWynWart = new System.Windows.Forms.Label();
			this.panel3 = new System.Windows.Forms.Panel();
			this.labListaNakWyn = new System.Windows.Forms.Label();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.panel2 = new System.Windows.Forms.Panel();
			this.lvNaklSrc = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
			this.panel5 = new System.Windows.Forms.Panel();
			this.panel9 = new System.Windows.Forms.Panel();
			this.labNakSrtProcVal = new System.Windows.Forms.Label();
			this.labNakSrtWszyVal = new System.Windows.Forms.Label();
			this.labNakSrtWartVal = new System.Windows.Forms.Label();
			this.labNakSrtProc = new System.Windows.Forms.Label();
			this.labNakSrtWszy = new System.Windows.Forms.Label();
			this.labNakSrtWart = new System.Windows.Forms.Label();
			this.panel4 = new System.Windows.Forms.Panel();
			this.labListaNaklZrod = new System.Windows.Forms.Label();
			this.panel1.SuspendLayout();
			this.panel7.SuspendLayout();
			this.panel6.SuspendLayout();
			this.panel8.SuspendLayout();
			this.panel3.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panel5.SuspendLayout();
			this.panel9.SuspendLayout();
			this.panel4.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolBar
			// 
			this.toolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						this.tbbDodaj,
																						this.tbbZmien,
																						this.tbbUsun,
																						this.tbbUsunWszy,
																						this.toolBarButton4,
																						this.tbbMat,
																						this.tbbSprz});
			this.toolBar.ButtonSize = new System.Drawing.Size(26, 25);
			this.toolBar.DropDownArrows = true;
			this.toolBar.Location = new System.Drawing.Point(0, 0);
			this.toolBar.Name = "toolBar";
			this.toolBar.ShowToolTips = true;
			this.toolBar.Size = new System.Drawing.Size(720, 28);
			this.toolBar.TabIndex = 0;
			this.toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar_ButtonClick);
			// 
			// toolBarButton4
			// 
			this.toolBarButton4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// tbbMat
			// 
			this.tbbMat.Pushed = true;
			this.tbbMat.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			// 
			// tbbSprz
			// 
			this.tbbSprz.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			// 
			// panel1
			// 
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.tlvNaklWyn,
																				 this.panel7,
																				 this.panel6,
																				 this.panel3,
																				 this.splitter1,
																				 this.panel2});
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 28);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(720, 441);
			this.panel1.TabIndex = 1;
			// 
			// tlvNaklWyn
			// 
			this.tlvNaklWyn.BackColor = System.Drawing.SystemColors.Window;
			toggleColumnHeader1.Hovered = false;
			toggleColumnHeader1.Image = null;
			toggleColumnHeader1.Index = 0;
			toggleColumnHeader1.Pressed = false;
			toggleColumnHeader1.ScaleStyle = ExtendedListViews.ColumnScaleStyle.Slide;
			toggleColumnHeader1.Selected = false;
			toggleColumnHeader1.Text = "Nazwa";
			toggleColumnHeader1.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
			toggleColumnHeader1.Visible = true;
			toggleColumnHeader2.Hovered = false;
			toggleColumnHeader2.Image = null;
			toggleColumnHeader2.Index = 0;
			toggleColumnHeader2.Pressed = false;
			toggleColumnHeader2.ScaleStyle = ExtendedListViews.ColumnScaleStyle.Slide;
			toggleColumnHeader2.Selected = false;
			toggleColumnHeader2.Text = "OK";
			toggleColumnHeader2.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
			toggleColumnHeader2.Visible = true;
			toggleColumnHeader3.Hovered = false;
			toggleColumnHeader3.Image = null;
			toggleColumnHeader3.Index = 0;
			toggleColumnHeader3.Pressed = false;
			toggleColumnHeader3.ScaleStyle = ExtendedListViews.ColumnScaleStyle.Slide;
			toggleColumnHeader3.Selected = false;
			toggleColumnHeader3.Text = "Ilość";
			toggleColumnHeader3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			toggleColumnHeader3.Visible = true;
			toggleColumnHeader4.Hovered = false;
			toggleColumnHeader4.Image = null;
			toggleColumnHeader4.Index = 0;
			toggleColumnHeader4.Pressed = false;
			toggleColumnHeader4.ScaleStyle = ExtendedListViews.ColumnScaleStyle.Slide;
			toggleColumnHeader4.Selected = false;
			toggleColumnHeader4.Text = "Jm";
			toggleColumnHeader4.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
			toggleColumnHeader4.Visible = true;
			toggleColumnHeader5.Hovered = false;
			toggleColumnHeader5.Image = null;
			toggleColumnHeader5.Index = 0;
			toggleColumnHeader5.Pressed = false;
			toggleColumnHeader5.ScaleStyle = ExtendedListViews.ColumnScaleStyle.Slide;
			toggleColumnHeader5.Selected = false;
			toggleColumnHeader5.Text = "Wartość";
			toggleColumnHeader5.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			toggleColumnHeader5.Visible = true;
			this.tlvNaklWyn.Columns.AddRange(new ExtendedListViews.ToggleColumnHeader[] {
																							 toggleColumnHeader1,
																							 toggleColumnHeader2,
																							 toggleColumnHeader3,
																							 toggleColumnHeader4,
																							 toggleColumnHeader5});
			this.tlvNaklWyn.ColumnSortColor = System.Drawing.Color.Gainsboro;
			this.tlvNaklWyn.ColumnTrackColor = System.Drawing.Color.WhiteSmoke;
			this.tlvNaklWyn.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tlvNaklWyn.GridLineColor = System.Drawing.Color.WhiteSmoke;
			this.tlvNaklWyn.HeaderMenu = null;
			this.tlvNaklWyn.HideSelection = false;
			this.tlvNaklWyn.ItemHeight = 20;
			this.tlvNaklWyn.ItemMenu = null;
			this.tlvNaklWyn.LabelEdit = false;
			this.tlvNaklWyn.Location = new System.Drawing.Point(256, 24);
			this.tlvNaklWyn.MouseActivte = true;
			this.tlvNaklWyn.Name = "tlvNaklWyn";
			this.tlvNaklWyn.RowSelectColor = System.Drawing.SystemColors.Highlight;
			this.tlvNaklWyn.RowTrackColor = System.Drawing.Color.WhiteSmoke;
			this.tlvNaklWyn.ShowLines = true;
			this.tlvNaklWyn.ShowRootLines = true;
			this.tlvNaklWyn.Size = new System.Drawing.Size(460, 357);
			this.tlvNaklWyn.SmallImageList = null;
			this.tlvNaklWyn.StateImageList = null;
			this.tlvNaklWyn.TabIndex = 5;
			this.tlvNaklWyn.DoubleClick += new System.EventHandler(this.tlvNaklWyn_DoubleClick);
			this.tlvNaklWyn.SelectedItemChanged += new System.EventHandler(this.tlvNaklWyn_SelectedIndexChanged);
			// 
			// panel7
			// 
			this.panel7.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.btnUsun,
																				 this.btnPrzypisz,
																				 this.btnPrzenies});
			this.panel7.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel7.Location = new System.Drawing.Point(219, 24);
			this.panel7.Name = "panel7";
			this.panel7.Size = new System.Drawing.Size(37, 357);
			this.panel7.TabIndex = 4;
			// 
			// btnUsun
			// 
			this.btnUsun.Location = new System.Drawing.Point(4, 174);
			this.btnUsun.Name = "btnUsun";
			this.btnUsun.Size = new System.Drawing.Size(28, 92);
			this.btnUsun.TabIndex = 2;
			this.btnUsun.Text = "<";
			this.btnUsun.Click += new System.EventHandler(this.btnUsun_Click);
			// 
			// btnPrzypisz
			// 
			this.btnPrzypisz.Location = new System.Drawing.Point(4, 76);
			this.btnPrzypisz.Name = "btnPrzypisz";
			this.btnPrzypisz.Size = new System.Drawing.Size(28, 92);
			this.btnPrzypisz.TabIndex = 1;
			this.btnPrzypisz.Text = ">";
			this.btnPrzypisz.Click += new System.EventHandler(this.btnPrzypisz_Click);
			// 
			// btnPrzenies
			// 
			this.btnPrzenies.Location = new System.Drawing.Point(4, 24);
			this.btnPrzenies.Name = "btnPrzenies";
			this.btnPrzenies.Size = new System.Drawing.Size(28, 36);
			this.btnPrzenies.TabIndex = 0;
			this.btnPrzenies.Text = ">>";
			this.btnPrzenies.Click += new System.EventHandler(this.btnPrzenies_Click);
			// 
			// panel6
			// 
			this.panel6.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.panel8});
			this.panel6.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel6.Location = new System.Drawing.Point(219, 381);
			this.panel6.Name = "panel6";
			this.panel6.Size = new System.Drawing.Size(497, 56);
			this.panel6.TabIndex = 3;
			// 
			// panel8
			// 
			this.panel8.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.labNakWynProcVal,
																				 this.labNakWynWszyVal,
																				 this.labNakWynWartVal,
																				 this.labNakWynProc,
																				 this.labNakWynWszy,
																				 this.labNakWynWart});
			this.panel8.Dock = System.Windows.Forms.DockStyle.Right;
			this.panel8.Location = new System.Drawing.Point(261, 0);
			this.panel8.Name = "panel8";
			this.panel8.Size = new System.Drawing.Size(236, 56);
			this.panel8.TabIndex = 12;
			// 
			// labNakWynProcVal
			// 
			this.labNakWynProcVal.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.labNakWynProcVal.Location = new System.Drawing.Point(132, 34);
			this.labNakWynProcVal.Name = "labNakWynProcVal";
			this.labNakWynProcVal.Size = new System.Drawing.Size(100, 18);
			this.labNakWynProcVal.TabIndex = 17;
			this.labNakWynProcVal.TextAlign = System.Drawing.ContentAlignment.BottomRight;
			// 
			// labNakWynWszyVal
			// 
			this.labNakWynWszyVal.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.labNakWynWszyVal.Location = new System.Drawing.Point(132, 17);
			this.labNakWynWszyVal.Name = "labNakWynWszyVal";
			this.labNakWynWszyVal.Size = new System.Drawing.Size(100, 18);
			this.labNakWynWszyVal.TabIndex = 16;
			this.labNakWynWszyVal.TextAlign = System.Drawing.ContentAlignment.BottomRight;
			// 
			// labNakWynWartVal
			// 
			this.labNakWynWartVal.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.labNakWynWartVal.Location = new System.Drawing.Point(132, 1);
			this.labNakWynWartVal.Name = "labNakWynWartVal";
			this.labNakWynWartVal.Size = new System.Drawing.Size(100, 18);
			this.labNakWynWartVal.TabIndex = 15;
			this.labNakWynWartVal.TextAlign = System.Drawing.ContentAlignment.BottomRight;
			// 
			// labNakWynProc
			// 
			this.labNakWynProc.Location = new System.Drawing.Point(28, 34);
			this.labNakWynProc.Name = "labNakWynProc";
			this.labNakWynProc.Size = new System.Drawing.Size(100, 18);
			this.labNakWynProc.TabIndex = 14;
			this.labNakWynProc.Text = "%:";
			this.labNakWynProc.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// labNakWynWszy
			// 
			this.labNakWynWszy.Location = new System.Drawing.Point(28, 17);
			this.labNakWynWszy.Name = "labNakWynWszy";
			this.labNakWynWszy.Size = new System.Drawing.Size(100, 18);
			this.labNakWynWszy.TabIndex = 13;
			this.labNakWynWszy.Text = "Wartość wszystkie:";
			this.labNakWynWszy.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// labNakWynWart
			// 
			this.labNakWynWart.Location = new System.Drawing.Point(28, 1);
			this.labNakWynWart.Name = "labNakWynWart";
			this.labNakWynWart.Size = new System.Drawing.Size(100, 18);
			this.labNakWynWart.TabIndex = 12;
			this.labNakWynWart.Text = "Wartość:";
			this.labNakWynWart.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// panel3
			// 
			this.panel3.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.labListaNakWyn});
			this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel3.Location = new System.Drawing.Point(219, 0);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(497, 24);
			this.panel3.TabIndex = 2;
			// 
			// labListaNakWyn
			// 
			this.labListaNakWyn.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.labListaNakWyn.Location = new System.Drawing.Point(40, 4);
			this.labListaNakWyn.Name = "labListaNakWyn";
			this.labListaNakWyn.Size = new System.Drawing.Size(156, 20);
			this.labListaNakWyn.TabIndex = 1;
			this.labListaNakWyn.Text = "Nakłady wynikowe";
			this.labListaNakWyn.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// splitter1
			// 
			this.splitter1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.splitter1.Location = new System.Drawing.Point(216, 0);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(3, 437);
			this.splitter1.TabIndex = 1;
			this.splitter1.TabStop = false;
			// 
			// panel2
			// 
			this.panel2.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.lvNaklSrc,
																				 this.panel5,
																				 this.panel4});
			this.panel2.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel2.Location = new System.Drawing.Point(0, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(216, 437);
			this.panel2.TabIndex = 0;
			// 
			// lvNaklSrc
			// 
			this.lvNaklSrc.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						this.columnHeader1,
																						this.columnHeader2,
																						this.columnHeader3,
																						this.columnHeader4});
			this.lvNaklSrc.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lvNaklSrc.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.lvNaklSrc.FullRowSelect = true;
			this.lvNaklSrc.HideSelection = false;
			this.lvNaklSrc.Location = new System.Drawing.Point(0, 24);
			this.lvNaklSrc.Name = "lvNaklSrc";
			this.lvNaklSrc.Size = new System.Drawing.Size(216, 357);
			this.lvNaklSrc.TabIndex = 2;
			this.lvNaklSrc.View = System.Windows.Forms.View.Details;
			this.lvNaklSrc.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvNakladySrc_ColumnClick);
			this.lvNaklSrc.SelectedIndexChanged += new System.EventHandler(this.lvNaklSrc_SelectedIndexChanged);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Nazwa";
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Ilość";
			this.columnHeader2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.columnHeader2.Width = 55;
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "Jm";
			this.columnHeader3.Width = 33;
			// 
			// columnHeader4
			// 
			this.columnHeader4.Text = "Wartość";
			this.columnHeader4.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// panel5
			// 
			this.panel5.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.panel9});
			this.panel5.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel5.Location = new System.Drawing.Point(0, 381);
			this.panel5.Name = "panel5";
			this.panel5.Size = new System.Drawing.Size(216, 56);
			this.panel5.TabIndex = 1;
			// 
			// panel9
			// 
			this.panel9.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.labNakSrtProcVal,
																				 this.labNakSrtWszyVal,
																				 this.labNakSrtWartVal,
																				 this.labNakSrtProc,
																				 this.labNakSrtWszy,
																				 this.labNakSrtWart});
			this.panel9.Dock = System.Windows.Forms.DockStyle.Right;
			this.panel9.Location = new System.Drawing.Point(0, 0);
			this.panel9.Name = "panel9";
			this.panel9.Size = new System.Drawing.Size(216, 56);
			this.panel9.TabIndex = 6;
			// 
			// labNakSrtProcVal
			// 
			this.labNakSrtProcVal.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.labNakSrtProcVal.Location = new System.Drawing.Point(112, 34);
			this.labNakSrtProcVal.Name = "labNakSrtProcVal";
			this.labNakSrtProcVal.Size = new System.Drawing.Size(100, 18);
			this.labNakSrtProcVal.TabIndex = 11;
			this.labNakSrtProcVal.TextAlign = System.Drawing.ContentAlignment.BottomRight;
			// 
			// labNakSrtWszyVal
			// 
			this.labNakSrtWszyVal.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.labNakSrtWszyVal.Location = new System.Drawing.Point(112, 17);
			this.labNakSrtWszyVal.Name = "labNakSrtWszyVal";
			this.labNakSrtWszyVal.Size = new System.Drawing.Size(100, 18);
			this.labNakSrtWszyVal.TabIndex = 10;
			this.labNakSrtWszyVal.TextAlign = System.Drawing.ContentAlignment.BottomRight;
			// 
			// labNakSrtWartVal
			// 
			this.labNakSrtWartVal.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.labNakSrtWartVal.Location = new System.Drawing.Point(112, 1);
			this.labNakSrtWartVal.Name = "labNakSrtWartVal";
			this.labNakSrtWartVal.Size = new System.Drawing.Size(100, 18);
			this.labNakSrtWartVal.TabIndex = 9;
			this.labNakSrtWartVal.TextAlign = System.Drawing.ContentAlignment.BottomRight;
			// 
			// labNakSrtProc
			// 
			this.labNakSrtProc.Location = new System.Drawing.Point(10, 34);
			this.labNakSrtProc.Name = "labNakSrtProc";
			this.labNakSrtProc.Size = new System.Drawing.Size(100, 18);
			this.labNakSrtProc.TabIndex = 8;
			this.labNakSrtProc.Text = "%:";
			this.labNakSrtProc.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// labNakSrtWszy
			// 
			this.labNakSrtWszy.Location = new System.Drawing.Point(10, 17);
			this.labNakSrtWszy.Name = "labNakSrtWszy";
			this.labNakSrtWszy.Size = new System.Drawing.Size(100, 18);
			this.labNakSrtWszy.TabIndex = 7;
			this.labNakSrtWszy.Text = "Wartość wszystkie:";
			this.labNakSrtWszy.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// labNakSrtWart
			// 
			this.labNakSrtWart.Location = new System.Drawing.Point(10, 1);
			this.labNakSrtWart.Name = "labNakSrtWart";
			this.labNakSrtWart.Size = new System.Drawing.Size(100, 18);
			this.labNakSrtWart.TabIndex = 6;
			this.labNakSrtWart.Text = "Wartość:";
			this.labNakSrtWart.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// panel4
			// 
			this.panel4.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.labListaNaklZrod});
			this.panel4.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel4.Location = new System.Drawing.Point(0, 0);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(216, 24);
			this.panel4.TabIndex = 0;
			// 
			// labListaNaklZrod
			// 
			this.labListaNaklZrod.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.labListaNaklZrod.Location = new System.Drawing.Point(4, 4);
			this.labListaNaklZrod.Name = "labListaNaklZrod";
			this.labListaNaklZrod.Size = new System.Drawing.Size(156, 20);
			this.labListaNaklZrod.TabIndex = 0;
			this.labListaNaklZrod.Text = "Nakłady źródłowe";
			this.labListaNaklZrod.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// FNakladyWyn
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(720, 469);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.panel1,
																		  this.toolBar});
			this.Name = "FNakladyWyn";
			this.Text = "Lista nakladów";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FNakladyWyn_Closing);
			this.Load += new System.EventHandler(this.FNakladyWyn_Load);
			this.Activated += new System.EventHandler(this.FNakladyWyn_Activated);
			this.Deactivate += new System.EventHandler(this.FNakladyWyn_Deactivate);
			this.panel1.ResumeLayout(false);
			this.panel7.ResumeLayout(false);
			this.panel6.ResumeLayout(false);
			this.panel8.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panel5.ResumeLayout(false);
			this.panel9.ResumeLayout(false);
			this.panel4.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
     /// <summary>
     /// Loads localized strings from the Wykonawca.FNakladyWynRes resources of this assembly.
     /// ResourceManager.GetString returns null for a missing key, which leaves the target text
     /// empty.
     /// </summary>
     public string GetFormResource(string resName)
     {
       if(resMenager == null)
       {
         resMenager = new ResourceManager("Wykonawca.FNakladyWynRes",Assembly.GetExecutingAssembly());
       }
       return resMenager.GetString(resName);
     }
     /// <summary>
     /// Replaces designer texts with localized ones and builds the sort arrays. It then sets the
     /// button states for the empty selection and sorts the source list by its first column.
     /// </summary>
     private void FNakladyWyn_Load(object sender, System.EventArgs e)
     {
       this.Text                              = GetFormResource("FORM_TYTUL");

       // ColumnNames is sized from lvNaklSrc's column count (four designer columns), so the fixed
       // indices 0 to 3 below stay within range.
       ColumnNames                            = new String[lvNaklSrc.Columns.Count];
       ColumnNames[0]                         = columnHeader1.Text = GetFormResource("FORM_SRC_COL_NAZWA");
       ColumnNames[1]                         = columnHeader2.Text = GetFormResource("FORM_SRC_COL_ILOSC");
       ColumnNames[2]                         = columnHeader3.Text = GetFormResource("FORM_SRC_COL_JM");
       ColumnNames[3]                         = columnHeader4.Text = GetFormResource("FORM_SRC_COL_WARTOSC");

       // Only quantity (1) and value (3) are marked numeric, and only they get a NumberFormatInfo.
       // Sortuj receives null formats for the text columns.
       NumericColumns                         = new Boolean[4];
       NumericColumns[1]                      = true;
       NumericColumns[3]                      = true;

       nfiColumns                             = new NumberFormatInfo[4];
       nfiColumns[1]                          = DataBase.nfiIlosc;
       nfiColumns[3]                          = DataBase.nfiWartosc;

       tlvNaklWyn.Columns[0].Text             = GetFormResource("FORM_TRG_COL_NAZWA");
       tlvNaklWyn.Columns[1].Text             = GetFormResource("FORM_TRG_COL_OK");
       tlvNaklWyn.Columns[2].Text             = GetFormResource("FORM_TRG_COL_ILOSC");
       tlvNaklWyn.Columns[3].Text             = GetFormResource("FORM_TRG_COL_JM");
       tlvNaklWyn.Columns[4].Text             = GetFormResource("FORM_TRG_COL_WARTOSC");

       this.tbbDodaj.ToolTipText              = GetFormResource("FORM_TOOLBAR_NOWY");
       this.tbbZmien.ToolTipText              = GetFormResource("FORM_TOOLBAR_EDYTUJ");
       this.tbbUsun.ToolTipText               = GetFormResource("FORM_TOOLBAR_USUN");
       this.tbbUsunWszy.ToolTipText           = GetFormResource("FORM_TOOLBAR_USUN_ALL");
       this.tbbMat.ToolTipText                = GetFormResource("FORM_TOOLBAR_MATERIALY");
       this.tbbSprz.ToolTipText               = GetFormResource("FORM_TOOLBAR_SPRZET");

       this.labListaNaklZrod.Text             = GetFormResource("FORM_LAB_NAKLZROD");
       this.labListaNakWyn.Text               = GetFormResource("FORM_LAB_NAKLWYN");

       this.labNakSrtProc.Text                = GetFormResource("FORM_LAB_SRT_PROC");
       this.labNakSrtWart.Text                = GetFormResource("FORM_LAB_SRT_WARTOSC");
       this.labNakSrtWszy.Text                = GetFormResource("FORM_LAB_SRT_WSZYSTKIE");

       this.labNakWynProc.Text                = GetFormResource("FORM_LAB_WYN_PROC");
       this.labNakWynWart.Text                = GetFormResource("FORM_LAB_WYN_WARTOSC");
       this.labNakWynWszy.Text                = GetFormResource("FORM_LAB_WYN_WSZYSTKIE");

       // Button images are indices into the shared FMain.imageList, so they depend on that list's
       // order.
       toolBar.ImageList                      = FMain.imageList;
       tbbDodaj.ImageIndex                    = 15;
       tbbZmien.ImageIndex                    = 16;
       tbbUsun.ImageIndex                     = 17;
       tbbUsunWszy.ImageIndex                 = 22;
       tbbMat.ImageIndex                      = 18;
       tbbSprz.ImageIndex                     = 19;

       this.Icon                              = FMain.imageListIcons[3];

       // Disables the three move buttons until something is selected.
       SelectionChanged();
       ListViewItemComparer.Sortuj(0,ref bSortDirection,this.lvNaklSrc,this.ColumnNames,this.NumericColumns,this.nfiColumns);
     }

     /// <summary>
     /// Forwarded so the main form can react to this child becoming active or inactive.
     /// </summary>
     private void FNakladyWyn_Activated(object sender, System.EventArgs e)
     {
       fMainForm.OnNakladyActivate();
     }

     private void FNakladyWyn_Deactivate(object sender, System.EventArgs e)
     {
       fMainForm.OnNakladyDeactivate();
     }

     /// <summary>
     /// Unless FMain.bCloseFlag is set, the close is cancelled and the form is hidden through
     /// HideForm, after the main form's active MDI child number is recorded. iLastClosedForm is
     /// written in both cases, and SaveSettings uses it to store this form as visible.
     /// </summary>
     private void FNakladyWyn_Closing(object sender, System.ComponentModel.CancelEventArgs e)
     {
       if(!FMain.bCloseFlag)
       {
         FMain.iActiveMDI = fMainForm.GetActiveMDIChildernNumber();
         e.Cancel = true;
         HideForm();
       }
       FMain.iLastClosedForm = iFormNumber;
     }

     /// <summary>
     /// Reloads both views from the database and resets the button states. The source list is
     /// rebuilt first, so its percentage label is computed with the WartoscWszystkie left by the
     /// previous RefreshNakladyWynTrgList call.
     /// </summary>
     public void RefreshNakladyForm()
     {
       RefreshNakladyWynSrcList();
       RefreshNakladyWynTrgList();
       SelectionChanged();
     }

     /// <summary>
     /// Reloads in the opposite order to RefreshNakladyForm, so the source percentage uses the
     /// total just fetched; button states are not refreshed here.
     /// </summary>
     public void ZaznaczPierwszyNakladWyn()
     {
       RefreshNakladyWynTrgList();
       RefreshNakladyWynSrcList();
     }

     /// <summary>
     /// Mirrors the main menu's filter checks onto the two toggle buttons and reloads both views
     /// with that filter.
     /// </summary>
     public void SetFilterButtons()
     {
       tbbMat.Pushed   = fMainForm.miNakladMater.Checked;
       tbbSprz.Pushed  = fMainForm.miNakladSprzet.Checked;
       RefreshNakladyForm();
     }

     /// <summary>
     /// Each comparison is independent, but a click carries only one button, so at most one branch
     /// runs.
     /// </summary>
     private void toolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
     {
       if (e.Button == tbbDodaj)      {NowyNaklad();}
       if (e.Button == tbbZmien)      {ZmienNaklad();}
       if (e.Button == tbbUsun)       {UsunNaklad();}
       if (e.Button == tbbUsunWszy)   {UsunWszystkieNaklady();}

       // tbbMat and tbbSprz act as a radio pair: pushing one releases the other. The main form is
       // notified to sync its menu, and both views reload with the new type filter.
       if (e.Button == tbbMat)        {tbbMat.Pushed = true;tbbSprz.Pushed = false;fMainForm.SetNakladyFilterBtn();RefreshNakladyForm();}
       if (e.Button == tbbSprz)       {tbbMat.Pushed = false;tbbSprz.Pushed = true;fMainForm.SetNakladyFilterBtn();RefreshNakladyForm();}
     }

     /// <summary>
     /// Recomputes the result sum and its percentage from the top-level tree nodes as they are now,
     /// without querying the database.
     /// </summary>
     public void RecalculateNakladyWynSum()
     {
       WartoscWynik          = 0;
       foreach(TVINakladyWyn node in tlvNaklWyn.Nodes)
       {
         WartoscWynik       += node.Wartosc;
       }
       labNakWynWartVal.Text = WartoscWynik.ToString("N",DataBase.nfiWartosc);
       labNakWynProcVal.Text = Utils.Percentage(WartoscWynik,WartoscWszystkie).ToString("F");
     }

     /// <summary>
     /// Recomputes the unlinked sum and its percentage from the entries currently in lvNaklSrc,
     /// without querying the database.
     /// </summary>
     public void RecalculateNakladySrcSum()
     {
       WartoscNieprzyp       = 0;
       foreach(LVINakladyWynSrc item in lvNaklSrc.Items)
       {
         WartoscNieprzyp    += item.Wartosc;
       }
       this.labNakSrtWartVal.Text = WartoscNieprzyp.ToString("N",DataBase.nfiWartosc);
       this.labNakSrtProcVal.Text = Utils.Percentage(WartoscNieprzyp,WartoscWszystkie).ToString("F");
     }

     /// <summary>
     /// Blocked when the active investment's Stan is 2, and then when no investment is active; the
     /// Stan check runs first. While unregistered, creation stops at 10 result items.
     /// </summary>
     public void NowyNaklad()
     {
       if(FMain.inwestycjaAktywna.Stan == 2)
       {
         Utils.ShowWarning(Utils.GetFormResource("WARNING_INWESTYCJA_ZAKONCZONA"));
         return;
       }
       if (FMain.IDAktywnaInwestycja == 0)
       {
         Utils.ShowWarning(this.GetFormResource("FORM_WARNING_BRAK_AKT_INW"));
         return;
       }

       if(FMain.TestujRejestracje() == false)
       {
         if(this.iNakladyWynCount >= 10)
         {
           Utils.ShowWarning(Utils.GetFormResource("SHAREWARE_NAKLADY_LIMIT"));
           return;
         }
       }

       // A new result node is added only when the dialog returns OK, built from the record the
       // dialog exposes as nakladWyn.
       FNowyNaklad fNowyNaklad = new FNowyNaklad();

       if (fNowyNaklad.ShowDialog() == DialogResult.OK)
       {
         TVINakladyWyn newItem  = new TVINakladyWyn(TVINakladyWyn.TypWezla.WYNIKOWY,fNowyNaklad.nakladWyn.ID,
                                              fNowyNaklad.nakladWyn.Typ,fNowyNaklad.nakladWyn.Nazwa,fNowyNaklad.nakladWyn.Jm,
                                              fNowyNaklad.nakladWyn.Ilosc,fNowyNaklad.nakladWyn.Wartosc,fNowyNaklad.nakladWyn.OK,
	                                       new EventHandler(cbTree_CheckedChanged));
         // The node always takes the image of the current filter type.
         newItem.ImageIndex = this.iImageIndex;
         tlvNaklWyn.Nodes.Add(newItem);
         // Re-sorts the whole tree by name so the new node lands in its alphabetical place, then
         // updates the sum and the creation count.
         SortNakladyWynTrg();
         RecalculateNakladyWynSum();
         this.iNakladyWynCount++;
       }
     }

     /// <summary>
     /// Opens the editor only for a selected result node. For a selected source node, the node is
     /// only expanded. With nothing selected, a warning is shown.
     /// </summary>
     public void ZmienNaklad()
     {
       if(FMain.inwestycjaAktywna.Stan == 2)
       {
         Utils.ShowWarning(Utils.GetFormResource("WARNING_INWESTYCJA_ZAKONCZONA"));
         return;
       }
       if (tlvNaklWyn.SelectedNodes.Count > 0)
       {
         TVINakladyWyn nakladWyn = (TVINakladyWyn)tlvNaklWyn.SelectedNodes[0];
         // Expand runs before the type check, so it also happens for source nodes.
         nakladWyn.Expand();
         if(nakladWyn.typWezla == TVINakladyWyn.TypWezla.WYNIKOWY)
         {
           FEdycjaNaklad fEdycjaNaklad = new FEdycjaNaklad(nakladWyn.ID);
           if (fEdycjaNaklad.ShowDialog() == DialogResult.OK)
           {
             // The node is refreshed from the editor's result. The tree is not re-sorted, so a
             // renamed item keeps its position until the next sort or reload.
             nakladWyn.UpdateData(fEdycjaNaklad.nw);
             RecalculateNakladyWynSum();
           }
         }
       }
       else
       {
         Utils.ShowWarning(GetFormResource("FORM_WARNING_EDYTUJ"));
       }
     }

     /// <summary>
     /// Behaves differently by node type. A source node is unlinked and returns to the left list. A
     /// result node is deleted, and all its source groups return to the left list. Both sums are
     /// recomputed afterwards.
     /// </summary>
     public void UsunNaklad()
     {
       if(FMain.inwestycjaAktywna.Stan == 2)
       {
         Utils.ShowWarning(Utils.GetFormResource("WARNING_INWESTYCJA_ZAKONCZONA"));
         return;
       }
       if (tlvNaklWyn.SelectedNodes.Count == 0)
       {
         Utils.ShowWarning(GetFormResource("FORM_WARNING_USUN"));
         return;
       }
       TVINakladyWyn nakladWyn = (TVINakladyWyn)tlvNaklWyn.SelectedNodes[0];

       tlvNaklWyn.BeginUpdate();
       if(nakladWyn.typWezla == TVINakladyWyn.TypWezla.ZRODLOWY)
       {
         // Bieżący węzeł jest źródłowy
         TVINakladyWyn Ojciec = nakladWyn.Ojciec;
         // Deletes one link row per merged source ID between each ID and the parent result item.
         foreach(int IDNakl in nakladWyn.alIDs)
         {
           // Usuwam powiązania
           CPowiazanie.Delete(IDNakl,Ojciec.ID);
         }
         // Utwórz element w NSinv ze wszystkich powiązanych nakładów
         LVINakladyWynSrc newListViewItem = new LVINakladyWynSrc(nakladWyn.ID,nakladWyn.Typ,
                                                               nakladWyn.Nazwa,nakladWyn.Jm,
                                                               nakladWyn.Ilosc,nakladWyn.Wartosc);
         // The new list entry shares the node's alIDs list rather than copying it, so every merged
         // ID moves back with the entry. It is appended at the end of lvNaklSrc, not in sorted
         // position.
         newListViewItem.alIDs = nakladWyn.alIDs;
         // Usuń węzeł ze źródłowych
         Ojciec.Nodes.Remove(nakladWyn);
         // Utwórz element w NSinv ze wszystkich powiązanych nakładów
         lvNaklSrc.Items.Add(newListViewItem);
         // Odśwież zawartość wezłów
         Ojciec.Collapse();
         // Collapsing and expanding the parent redraws its remaining children after the removal.
         Ojciec.Expand();
       }
       else
       {
         // Bieżący węzeł jest wynikowy
         CNakladWyn.Delete(nakladWyn.ID);
         // Every child group becomes a left-list entry again with its alIDs carried over. Link
         // rows are not deleted individually here; only CNakladWyn.Delete is called for the
         // parent.
         foreach(TVINakladyWyn nw in nakladWyn.Nodes)
         {
           // Utwórz element w NSinv ze wszystkich powiązanych nakładów
           LVINakladyWynSrc newListViewItem = new LVINakladyWynSrc(nw.ID,nw.Typ,
                                                                 nw.Nazwa,nw.Jm,
                                                                 nw.Ilosc,nw.Wartosc);
           newListViewItem.alIDs = nw.alIDs;
           lvNaklSrc.Items.Add(newListViewItem);
         }
         // Odśwież zawartość wezłów
         nakladWyn.Collapse();
         // Collapsing before removal keeps the tree's expanded state consistent for the node being
         // dropped.
         tlvNaklWyn.Nodes.Remove(nakladWyn);
       }
       tlvNaklWyn.EndUpdate();
       RecalculateNakladyWynSum();
       RecalculateNakladySrcSum();
     }

     /// <summary>
     /// After a confirmation dialog, deletes every result item currently in the tree, which holds
     /// only the current type filter. Both views and the main form's invoices view are then
     /// reloaded from the database.
     /// </summary>
     public void UsunWszystkieNaklady()
     {
       if(FMain.inwestycjaAktywna.Stan == 2)
       {
         Utils.ShowWarning(Utils.GetFormResource("WARNING_INWESTYCJA_ZAKONCZONA"));
         return;
       }
       if (Utils.ShowQuestion(GetFormResource("QUESTION_USUN_ALL")) != DialogResult.OK) return;

       // Deleting only touches the database, so enumerating tlvNaklWyn.Nodes here is not
       // disturbed; the tree is rebuilt by RefreshNakladyForm.
       foreach(TVINakladyWyn nw in tlvNaklWyn.Nodes)
       {
         CNakladWyn.Delete(nw.ID);
       }
       RefreshNakladyForm();
       fMainForm.fFaktury.RefreshFakturyForm();
     }

     /// <summary>
     /// Writes the window bounds, state, visibility, column widths and splitter position into the
     /// single settings row. GetTableAndRow creates that row if the table is missing.
     /// </summary>
     public void SaveSettings(DataSet dsSettings)
     {
       DataRow 	dr = null;
       DataSet 	ds = dsSettings;
       DataTable 	dt = null;
       GetTableAndRow(ds,out dr,out dt);
       dr["Left"]                         = this.Left;
       dr["Top"]                          = this.Top;
       dr["Width"]                        = this.Width;
       dr["Height"]                       = this.Height;
       dr["WindowSate"]                   = (int)this.WindowState;
       // A form that was last hidden by the close button is still saved as visible, so it reopens
       // on restore.
       if(FMain.iLastClosedForm == iFormNumber)
         dr["Visible"]                    = true;
       else
         dr["Visible"]                    = this.Visible;
          
       // Column keys are numbered from 1 while column indices start at 0. RestoreSettings reads
       // the same keys back.
       dr["List1Column1Width"]            = lvNaklSrc.Columns[0].Width;
       dr["List1Column2Width"]            = lvNaklSrc.Columns[1].Width;
       dr["List1Column3Width"]            = lvNaklSrc.Columns[2].Width;
       dr["List1Column4Width"]            = lvNaklSrc.Columns[3].Width;
   
       dr["List2Column1Width"]            = tlvNaklWyn.Columns[0].Width;
       dr["List2Column2Width"]            = tlvNaklWyn.Columns[1].Width;
       dr["List2Column3Width"]            = tlvNaklWyn.Columns[2].Width;
       dr["List2Column4Width"]            = tlvNaklWyn.Columns[3].Width;
       dr["List2Column5Width"]            = tlvNaklWyn.Columns[4].Width;

       // The splitter position is stored as the width of the left panel it resizes.
       dr["Splitter"]                     = this.panel2.Width;
     }

     /// <summary>
     /// Returns the single settings row for this form. If the FNakladyWyn table is missing, it
     /// creates the table with all sixteen columns and one empty row. An existing table must
     /// already hold at least one row, because row 0 is returned. The column name "WindowSate" must
     /// be spelled the same way in every reader and writer.
     /// </summary>
     public void GetTableAndRow(DataSet dsSettings,out DataRow dr,out DataTable dt)
     {
       if(dsSettings.Tables["FNakladyWyn"] == null)
       {
         dt                               = dsSettings.Tables.Add("FNakladyWyn");
         dt.Columns.Add(new DataColumn("Left",                                System.Type.GetType("System.Int32")));
         dt.Columns.Add(new DataColumn("Top",                                 System.Type.GetType("System.Int32")));
         dt.Columns.Add(new DataColumn("Width",                               System.Type.GetType("System.Int32")));
         dt.Columns.Add(new DataColumn("Height",                              System.Type.GetType("System.Int32")));
         dt.Columns.Add(new DataColumn("WindowSate",                          System.Type.GetType("System.Int32")));
         dt.Columns.Add(new DataColumn("Visible",                             System.Type.GetType("System.Boolean")));
         dt.Columns.Add(new DataColumn("List1Column1Width",                   System.Type.GetType("System.Int32")));
         dt.Columns.Add(new DataColumn("List1Column2Width",                   System.Type.GetType("System.Int32")));
         dt.Columns.Add(new DataColumn("List1Column3Width",                   System.Type.GetType("System.Int32")));
         dt.Columns.Add(new DataColumn("List1Column4Width",                   System.Type.GetType("System.Int32")));
         dt.Columns.Add(new DataColumn("List2Column1Width",                   System.Type.GetType("System.Int32")));
         dt.Columns.Add(new DataColumn("List2Column2Width",                   System.Type.GetType("System.Int32")));
         dt.Columns.Add(new DataColumn("List2Column3Width",                   System.Type.GetType("System.Int32")));
         dt.Columns.Add(new DataColumn("List2Column4Width",                   System.Type.GetType("System.Int32")));
         dt.Columns.Add(new DataColumn("List2Column5Width",                   System.Type.GetType("System.Int32")));
         dt.Columns.Add(new DataColumn("Splitter",                            System.Type.GetType("System.Int32")));
         dr                               = dt.NewRow();
         dt.Rows.Add(dr);
       }
       else
       {
         dt                               = dsSettings.Tables["FNakladyWyn"];
         // Only row 0 is ever read or written; further rows are ignored.
         dr                               = dt.Rows[0];
       }
     }

     /// <summary>
     /// Requires the FNakladyWyn table to exist with a row. The form is set to Maximized and hidden
     /// before the stored bounds and widths are applied, and the stored WindowSate and Visible
     /// values are not used here.
     /// </summary>
     public void RestoreSettings(DataSet dsSettings)
     {
       DataTable 	dt                 = dsSettings.Tables["FNakladyWyn"];
       DataRow 	  dr                 = dt.Rows[0];
       this.WindowState              = FormWindowState.Maximized;
       this.Visible                  = false;

       this.Left                     = Convert.ToInt32(dr["Left"]);
       this.Top                      = Convert.ToInt32(dr["Top"]);
       this.Width                    = Convert.ToInt32(dr["Width"]);
       this.Height                   = Convert.ToInt32(dr["Height"]);

       columnHeader1.Width           = Convert.ToInt32(dr["List1Column1Width"]);
       columnHeader2.Width           = Convert.ToInt32(dr["List1Column2Width"]);
       columnHeader3.Width           = Convert.ToInt32(dr["List1Column3Width"]);
       columnHeader4.Width           = Convert.ToInt32(dr["List1Column4Width"]);
       tlvNaklWyn.Columns[0].Width   = Convert.ToInt32(dr["List2Column1Width"]);
       tlvNaklWyn.Columns[1].Width   = Convert.ToInt32(dr["List2Column2Width"]);
       tlvNaklWyn.Columns[2].Width   = Convert.ToInt32(dr["List2Column3Width"]);
       tlvNaklWyn.Columns[3].Width   = Convert.ToInt32(dr["List2Column4Width"]);
       tlvNaklWyn.Columns[4].Width   = Convert.ToInt32(dr["List2Column5Width"]);

       this.panel2.Width             = Convert.ToInt32(dr["Splitter"]);
     }

     /// <summary>
     /// Shows the form only when Utils.CheckActiveDB returns true, then applies the saved bounds
     /// and window state. If any value fails to convert, for example DBNull in a freshly created
     /// row, the empty catch skips the remaining assignments, and the form keeps whatever was set
     /// before the failure.
     /// </summary>
     public void ShowForm()
     {
       DataRow 	dr                 = null;
       DataSet 	ds                 = FMain.dsSettings;
       DataTable dt                 = null;
       GetTableAndRow(ds,out dr,out dt);
       try
       {
         this.Visible               = Utils.CheckActiveDB();
         this.Left                  = Convert.ToInt32(dr["Left"]);
         this.Top                   = Convert.ToInt32(dr["Top"]);
         this.Width                 = Convert.ToInt32(dr["Width"]);
         this.Height                = Convert.ToInt32(dr["Height"]);
         this.WindowState           = (System.Windows.Forms.FormWindowState)Convert.ToInt32(dr["WindowSate"]);
       }
       catch {}
     }

     /// <summary>
     /// Saves the current bounds and state into the settings row, marks it not visible, and hides
     /// the form. Used by FNakladyWyn_Closing in place of a real close.
     /// </summary>
     public void HideForm()
     {
       DataRow 	dr              = null;
       DataSet 	ds              = FMain.dsSettings;
       DataTable dt              = null;
       GetTableAndRow(ds,out dr,out dt);
       dr["Left"]                = this.Left;
       dr["Top"]                 = this.Top;
       dr["Width"]               = this.Width;
       dr["Height"]              = this.Height;
       dr["Visible"]             = false;
       dr["WindowSate"]          = (int)this.WindowState;
       this.Visible              = false;
     }
     /// <summary>
     /// Rebuilds the left list with the investment's source items of the current type that have no
     /// link to a result item of that type. Rows sharing Typ, Nazwa and Jm are merged, and the list
     /// is sorted by name.
     /// </summary>
     public void RefreshNakladyWynSrcList()
     {
       // zapytanie
       string filter             = String.Empty;
       // filter is for the unjoined Naklady query. filter1 qualifies Typ with NakladyWyn because
       // that query joins two tables.
       if (tbbMat.Pushed) filter = " AND Typ='M'";
       else               filter = " AND Typ='S'";

       string filter1            = String.Empty;
       if (tbbMat.Pushed) filter1= " AND NakladyWyn.Typ='M'";
       else               filter1= " AND NakladyWyn.Typ='S'";
       // odświeżanie zawartości listview dotyczącego nakładów źródłowych
       lvNaklSrc.BeginUpdate();
       // The list is cleared inside BeginUpdate, so the control repaints only once, at EndUpdate.
       lvNaklSrc.Items.Clear();

       OleDbCommand oleDbSelectCommand = new OleDbCommand();
       string SqlQuery                 = string.Format(
@"SELECT * FROM Naklady
WHERE IDInw={0}{1}",
FMain.IDAktywnaInwestycja,filter);
       oleDbSelectCommand.CommandText  = SqlQuery;
       oleDbSelectCommand.CommandType	 = CommandType.Text;
       DataSet dataSet                 = DataBase.FillsDataSet(new DataSet(), oleDbSelectCommand);
       Hashtable hash                  = new Hashtable();
       DataView dataView1              = dataSet.Tables[0].DefaultView;
       // Every source row goes into a hashtable keyed by its ID, so linked rows can be removed by
       // ID next.
       foreach(DataRowView drv in dataView1)
       {
         hash.Add((int)drv.Row["ID"],
                  new LVINakladyWynSrc((int)drv.Row["ID"],
                                       (string)drv.Row["Typ"],(string)drv.Row["Nazwa"],(string)drv.Row["Jm"],
                                       (double)drv.Row["Ilosc"],(double)drv.Row["Wartosc"]));
       }

       SqlQuery         = string.Format(
@"SELECT * FROM Powiazania INNER JOIN NakladyWyn
ON Powiazania.IDNakWyn=NakladyWyn.ID
WHERE NakladyWyn.IDInw={0}{1}",
FMain.IDAktywnaInwestycja,filter1);
       oleDbSelectCommand.CommandText  = SqlQuery;
       oleDbSelectCommand.CommandType	 = CommandType.Text;
       dataSet                         = DataBase.FillsDataSet(new DataSet(), oleDbSelectCommand);
       dataView1                     = dataSet.Tables[0].DefaultView;
       // Each link row removes its IDNak from the candidates. Hashtable.Remove ignores IDs that
       // are not present, so links to rows outside the filter do nothing.
       foreach(DataRowView drv in dataView1)
       {
         hash.Remove((int)drv.Row["IDNak"]);
       }

       ArrayList al = new ArrayList();
       bool      BreakFlag = false;
       Double    t = 0;
       // Merges candidates by IsMatch. The first candidate seen for a key becomes the group's
       // entry, and later ones are folded in with Add. Hashtable order is unspecified, so which ID
       // represents a group can vary between loads.
       foreach(LVINakladyWynSrc newItem in hash.Values)
       {
         t                     += newItem.Wartosc;
         BreakFlag              = false;
         foreach(LVINakladyWynSrc arr in al)
         {
           if(arr.IsMatch(newItem.Typ,newItem.Nazwa,newItem.Jm) == true)
           {
             arr.Add(newItem.ID,newItem.Ilosc,newItem.Wartosc);
             BreakFlag        = true;
             break;
           }
         }
         if(BreakFlag == false)
         {
           al.Add(newItem);
         }
       }

       // Sorting key is Nazwa, a space, then the representative ID padded to ten digits: ID 42
       // named "Cement" gives "Cement 0000000042". Equal names are ordered by ID, and each group
       // has a distinct ID, so keys are distinct.
       SortedList slNakladyWyn   = new SortedList(hash.Count);
       foreach(LVINakladyWynSrc item in al)
       {
         slNakladyWyn[item.Nazwa + " " + item.ID.ToString("D10")]= item;
       }
       this.WartoscNieprzyp      = 0;
       // Adds entries in key order and rebuilds WartoscNieprzyp from the merged values.
       for(int cnt = 0;cnt < slNakladyWyn.Count;cnt++)
       {
         this.WartoscNieprzyp   += ((LVINakladyWynSrc)slNakladyWyn.GetByIndex(cnt)).Wartosc;
         lvNaklSrc.Items.Add((LVINakladyWynSrc)slNakladyWyn.GetByIndex(cnt));
       }
       lvNaklSrc.EndUpdate();

       labNakSrtWartVal.Text         = this.WartoscNieprzyp.ToString("N",DataBase.nfiWartosc);
       // The total shown here is fetched fresh, but the WartoscWszystkie field used for the
       // percentage is not updated in this method.
       labNakSrtWszyVal.Text         = this.GetWartoscWszystkie().ToString("N",DataBase.nfiWartosc);
       // With a zero total the percentage label keeps its previous text instead of dividing by
       // zero.
       if(WartoscWszystkie != 0)
       {
         Double   s                  = (WartoscNieprzyp / WartoscWszystkie) * 100;
         labNakSrtProcVal.Text       = s.ToString("F");
       }
     }

     private void lvNaklSrc_SelectedIndexChanged(object sender, System.EventArgs e)
     {
       SelectionChanged();
     }
     /// <summary>
     /// Sorting reuses the arrays built in FNakladyWyn_Load, so that method must have run before
     /// any column click.
     /// </summary>
     private void lvNakladySrc_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
     {
       ListViewItemComparer.Sortuj(e.Column,ref bSortDirection,this.lvNaklSrc,this.ColumnNames,this.NumericColumns,this.nfiColumns);
     }

     /// <summary>
     /// Rebuilds the tree. It reloads the creation count, builds one top-level node per result item
     /// of the current type, and attaches that item's linked source rows as merged child nodes. It
     /// then orders the top level by name, expands everything, and refreshes the result sum, the
     /// total and the percentage.
     /// </summary>
     public void RefreshNakladyWynTrgList()
     {
       OleDbCommand oleDbSelectCommand = new OleDbCommand();
       string SqlQuery                 = String.Format(
@"SELECT COUNT(*) FROM NakladyWyn
WHERE NakladyWyn.IDInw={0}",
FMain.IDAktywnaInwestycja);
       oleDbSelectCommand.CommandText	 = SqlQuery;
       oleDbSelectCommand.CommandType	 = CommandType.Text;
       // The count has no type filter, so the limit of 10 applies to materials and equipment
       // together.
       iNakladyWynCount                = (int)DataBase.ExecuteScalar(oleDbSelectCommand);

       string filter                 = string.Empty;
       // The image index is chosen here together with the filter, so it always matches the type
       // currently shown.
       if (tbbMat.Pushed) {filter  = " AND Typ='M'";iImageIndex = 0;}
       else               {filter  = " AND Typ='S'";iImageIndex = 1;}

       tlvNaklWyn.BeginUpdate();
       tlvNaklWyn.Nodes.Clear();

       // wezly wynikowy (od niego są dalej wezly zrodlowe czyli ojciec jest null)
       oleDbSelectCommand              = new OleDbCommand();
       SqlQuery                        = String.Format(
@"SELECT * FROM NakladyWyn
WHERE NakladyWyn.IDInw={0} {1} ORDER BY NakladyWyn.Nazwa",
FMain.IDAktywnaInwestycja,filter);
       oleDbSelectCommand.CommandText	 = SqlQuery;
       oleDbSelectCommand.CommandType	 = CommandType.Text;
       DataSet dataSet                 = DataBase.FillsDataSet(new DataSet(), oleDbSelectCommand);

       DataView dataView               = dataSet.Tables[0].DefaultView;
       
       Hashtable hash                  = new Hashtable();
       this.WartoscWynik               = 0;
       // Result nodes are gathered into a hashtable keyed by ID, so each link row can find its
       // parent directly. WartoscWynik is summed over the same rows.
       foreach(DataRowView drv in dataView)
       {
         this.WartoscWynik            += (double)drv.Row["Wartosc"];
         hash.Add((int)drv.Row["ID"],
                  new TVINakladyWyn(TVINakladyWyn.TypWezla.WYNIKOWY,
                                    (int)drv.Row["ID"],(string)drv.Row["Typ"],(string)drv.Row["Nazwa"],(string)drv.Row["Jm"],
                                    (double)drv.Row["Ilosc"],(double)drv.Row["Wartosc"],(bool)drv.Row["OK"],
                                    new EventHandler(cbTree_CheckedChanged)));
       }

       // wezly zrodlowe
       oleDbSelectCommand              = new OleDbCommand();
       SqlQuery                        = String.Format(
@"SELECT *,Powiazania.IDNakWyn FROM Naklady INNER JOIN Powiazania
ON Powiazania.IDNak=Naklady.ID 
WHERE Naklady.IDInw={0} {1} ORDER BY Nazwa",
FMain.IDAktywnaInwestycja,filter);
       oleDbSelectCommand.CommandText	 = SqlQuery;
       oleDbSelectCommand.CommandType	 = CommandType.Text;
       dataSet                         = DataBase.FillsDataSet(new DataSet(), oleDbSelectCommand);
       dataView                        = dataSet.Tables[0].DefaultView;
       // The query's ORDER BY Nazwa means children are created in name order. A row whose Typ,
       // Nazwa and Jm match an existing child of the same parent is merged into that child
       // instead.
       foreach(DataRowView drv in dataView)
       {
         // The parent is looked up by the link row's IDNakWyn in the hashtable of result nodes
         // loaded above.
         TVINakladyWyn Ojciec          = (TVINakladyWyn)hash[(int)drv.Row["IDNakWyn"]];
         Ojciec.ImageIndex             = iImageIndex;
         bool Matched                  = false;
         foreach(TVINakladyWyn node in Ojciec.Nodes)
         {
           if(node.IsMatch((string)drv.Row["Typ"],(string)drv.Row["Nazwa"],(string)drv.Row["Jm"]))
           {
             node.Add((int)drv.Row["ID"],(double)drv.Row["Ilosc"],(double)drv.Row["Wartosc"]);
             Matched                   = true;
             break;
           }
         }
         // A new child is a source node with no checkbox and no image; its Ojciec is set so
         // UsunNaklad can unlink it later.
         if(Matched == false)
         {
           TVINakladyWyn Syn           = new TVINakladyWyn(TVINakladyWyn.TypWezla.ZRODLOWY,
                                                           (int)drv.Row["ID"],(string)drv.Row["Typ"],(string)drv.Row["Nazwa"],(string)drv.Row["Jm"],
                                                           (double)drv.Row["Ilosc"],(double)drv.Row["Wartosc"],false,null);
           Syn.Ojciec                  = Ojciec;
           Syn.ImageIndex              = -1;
           Ojciec.Nodes.Add(Syn);
         }
       }

       // Uses the same name-plus-padded-ID key as the source list. SortedList.Add would throw on a
       // duplicate key, but IDs are unique hashtable keys, so no two keys repeat.
       SortedList slNakladyWyn         = new SortedList(hash.Count);
       foreach(TVINakladyWyn item in hash.Values)
       {
         slNakladyWyn.Add(item.Nazwa + " " + item.ID.ToString("D10"),item);
       }
       for(int cnt = 0;cnt < slNakladyWyn.Count;cnt++)
       {
         tlvNaklWyn.Nodes.Add(((TVINakladyWyn)slNakladyWyn.GetByIndex(cnt)));
       }
       // Every result node is expanded so its linked sources are visible right after a reload.
       tlvNaklWyn.ExpandAll();
       tlvNaklWyn.EndUpdate();

       labNakWynWartVal.Text           = this.WartoscWynik.ToString("N",DataBase.nfiWartosc);
       WartoscWszystkie                = this.GetWartoscWszystkie();
       labNakWynWszyVal.Text           = WartoscWszystkie.ToString("N",DataBase.nfiWartosc);
       if(WartoscWszystkie != 0)
       {
         // Example: WartoscWynik 250 against a total of 1000 gives 25.00. With a zero total the
         // previous label text stays.
         Double   s                    = (WartoscWynik * 100 ) / WartoscWszystkie;
         labNakWynProcVal.Text         = s.ToString("F");
       }
     }
     /// <summary>
     /// Re-sorts the tree in memory without querying the database. Each result node and its
     /// children are collected into name-plus-padded-ID sorted lists, the tree is emptied, and
     /// everything is re-added in key order. Each result node gets a fresh checkbox on the way.
     /// </summary>
     private void SortNakladyWynTrg()
     {
       tlvNaklWyn.BeginUpdate();
       SortedList slOjciec = new SortedList(tlvNaklWyn.Nodes.Count);
       // Stworzenie hasha z posortowanymi podrzednymi wezlami
       Hashtable   htSyn  = new Hashtable(tlvNaklWyn.Nodes.Count);
       foreach(TVINakladyWyn Ojciec in tlvNaklWyn.Nodes)
       {
         slOjciec.Add(Ojciec.Nazwa + " " + Ojciec.ID.ToString("D10"),Ojciec);
         SortedList slSyn     = new SortedList(Ojciec.Nodes.Count);
         foreach(TVINakladyWyn Syn in Ojciec.Nodes)
         {
           slSyn.Add(Syn.Nazwa + " " + Syn.ID.ToString("D10"),Syn);
         }
         htSyn[Ojciec.ID]     = slSyn;
         // Children are detached from the parent here and re-attached from htSyn below, keyed by
         // the parent's ID.
         Ojciec.Nodes.Clear();
       }
       tlvNaklWyn.Nodes.Clear();

       for(int cnt = 0;cnt < slOjciec.Count;cnt++)
       {
         TVINakladyWyn Ojciec = (TVINakladyWyn)slOjciec.GetByIndex(cnt);
         // The checkbox is recreated before the node goes back into the tree; it keeps the node's
         // current OK value and handler.
         Ojciec.RefreshCB();
         SortedList slSyn     = (SortedList)htSyn[Ojciec.ID];
         for(int innerCnt = 0;innerCnt < slSyn.Count;innerCnt++)
         {
           Ojciec.Nodes.Add((TVINakladyWyn)slSyn.GetByIndex(innerCnt));
         }
         tlvNaklWyn.Nodes.Add(Ojciec);
       }
       tlvNaklWyn.EndUpdate();
     }

     private void tlvNaklWyn_SelectedIndexChanged(object sender, System.EventArgs e)
     {
       SelectionChanged();
     }

     /// <summary>
     /// Sets the three move buttons from the two selections. "&gt;&gt;" needs only a left-list
     /// selection. "&gt;" also needs a selected result node, not a source node. "&lt;" is enabled
     /// whenever any tree node is selected, with or without a left-list selection.
     /// </summary>
     private void SelectionChanged()
     {
       if (lvNaklSrc.SelectedIndices.Count > 0)
       {
         btnPrzenies.Enabled = true;
         if (tlvNaklWyn.SelectedNodes.Count > 0)
         {
           TVINakladyWyn nakladWyn   = (TVINakladyWyn)tlvNaklWyn.SelectedNodes[0];
           if(nakladWyn.typWezla     == TVINakladyWyn.TypWezla.WYNIKOWY)
           {
             iIDSelNakladuWyn        = nakladWyn.ID;
             btnPrzypisz.Enabled     = true;
           }
           else
           {
             btnPrzypisz.Enabled     = false;
             iIDSelNakladuWyn        = 0;
           }
           btnUsun.Enabled           = true;
         }
         else
         {
           btnPrzypisz.Enabled       = false;
           btnUsun.Enabled           = false;
         }
       }
       else
       {
         btnPrzenies.Enabled         = false;
         btnPrzypisz.Enabled         = false;
         if (tlvNaklWyn.SelectedNodes.Count > 0)
         {
           btnUsun.Enabled           = true;
         }
         else
         {
           btnUsun.Enabled           = false;
         }
       }
     }
     /// <summary>
     /// Links every selected left-list entry to the selected tree node and moves each entry into it
     /// as a child. Through the UI it only runs when SelectionChanged found a result node selected.
     /// The same finished-investment check and unregistered limit as item creation apply, although
     /// no result item is created.
     /// </summary>
     private void btnPrzypisz_Click(object sender, System.EventArgs e)
     {
       if(FMain.inwestycjaAktywna.Stan == 2)
       {
         Utils.ShowWarning(Utils.GetFormResource("WARNING_INWESTYCJA_ZAKONCZONA"));
         return;
       }
       if (tlvNaklWyn.SelectedNodes.Count == 0)
       {
         return;
       }
       if(FMain.TestujRejestracje() == false)
       {
         if(this.iNakladyWynCount >= 10)
         {
           Utils.ShowWarning(Utils.GetFormResource("SHAREWARE_NAKLADY_LIMIT"));
           return;
         }
       }
       this.lvNaklSrc.BeginUpdate();
       tlvNaklWyn.BeginUpdate();

       TVINakladyWyn prt = (TVINakladyWyn)tlvNaklWyn.SelectedNodes[0];

       // Always takes the first selected index. Removing that entry also removes it from
       // SelectedIndices, so the loop ends once every selected entry has been moved.
       while(lvNaklSrc.SelectedIndices.Count > 0)
       {
         LVINakladyWynSrc src = (LVINakladyWynSrc)lvNaklSrc.Items[lvNaklSrc.SelectedIndices[0]];

         // Utwórz powiazania ze wszystkich nakładów elementu
         foreach (int IDNakl in src.alIDs)
         {
           // One link row per merged ID, so a group of three source rows creates three links to
           // the same result item.
           CPowiazanie.CreatePowiazanie(IDNakl,prt.ID);
         }

         // Usuń element z NSinv
         lvNaklSrc.Items.Remove(src);

         // Utwórz węzeł z nakładu powiązanego
         TVINakladyWyn child = new TVINakladyWyn(TVINakladyWyn.TypWezla.ZRODLOWY,
           src.ID,src.Typ,src.Nazwa,src.Jm,src.Ilosc,src.Wartosc,false,null);
         // The child shares the entry's alIDs list, so unlinking it later deletes a link for every
         // merged ID.
         child.alIDs = src.alIDs;
         // Dodaj nakład do węzłów wynikowych
         child.Ojciec = prt;
         child.ImageIndex = -1;
         prt.Nodes.Add(child);

         // Collapsing and expanding the parent redraws it with the new child. Children are
         // appended, not sorted, until the next SortNakladyWynTrg or reload.
         prt.Collapse();
         prt.Expand();
       }
       lvNaklSrc.EndUpdate();
       tlvNaklWyn.EndUpdate();
       RecalculateNakladySrcSum();
       RecalculateNakladyWynSum();
     }

     /// <summary>
     /// Creates one new result item per selected left-list entry, copying its type, name, unit,
     /// quantity and value with OK false. All the entry's IDs are linked to it, and it is shown as
     /// a new top-level node with the entry as its only child.
     /// </summary>
     private void btnPrzenies_Click(object sender, System.EventArgs e)
     {
       if(FMain.inwestycjaAktywna.Stan == 2)
       {
         Utils.ShowWarning(Utils.GetFormResource("WARNING_INWESTYCJA_ZAKONCZONA"));
         return;
       }
       if(lvNaklSrc.SelectedIndices.Count == 0)
       {
         return;
       }
       if(FMain.TestujRejestracje() == false)
       {
         if(this.iNakladyWynCount >= 10)
         {
           Utils.ShowWarning(Utils.GetFormResource("SHAREWARE_NAKLADY_LIMIT"));
           return;
         }
       }
       this.lvNaklSrc.BeginUpdate();
       this.tlvNaklWyn.BeginUpdate();

       // Same first-selected-index loop as btnPrzypisz_Click: removing the entry shrinks
       // SelectedIndices until it is empty.
       while(lvNaklSrc.SelectedIndices.Count > 0)
       {
         LVINakladyWynSrc src = (LVINakladyWynSrc)(lvNaklSrc.Items[lvNaklSrc.SelectedIndices[0]]);
         
         // Utwórz nowy nakład wynikowy
         CNakladWyn nakladWyn = CNakladWyn.CreateNakladWyn(FMain.IDAktywnaInwestycja,
                                                           src.Typ,src.Nazwa,src.Jm,
                                                           src.Ilosc,src.Wartosc,false);

         // Utwórz powiazania ze wszystkich nakładów elementu
         foreach (int IDNakl in src.alIDs)
         {
           // Links each merged source ID to the result item just created, using the ID that
           // CreateNakladWyn returned.
           CPowiazanie.CreatePowiazanie(IDNakl,nakladWyn.ID);
         }

         // Usuń element z NSinv
         lvNaklSrc.Items.Remove(src);

         // Utwórz węzeł wynikowy
         TVINakladyWyn nakladWynWyn = new TVINakladyWyn(TVINakladyWyn.TypWezla.WYNIKOWY,
           nakladWyn.ID,nakladWyn.Typ,nakladWyn.Nazwa,nakladWyn.Jm,
           nakladWyn.Ilosc,nakladWyn.Wartosc,false,
           new EventHandler(cbTree_CheckedChanged));
         // The new node takes the current filter's image.
         nakladWynWyn.ImageIndex = iImageIndex;

         // Utwórz węzeł z nakładu powiązanego
         TVINakladyWyn child = new TVINakladyWyn(TVINakladyWyn.TypWezla.ZRODLOWY,
           src.ID,src.Typ,src.Nazwa,src.Jm,src.Ilosc,src.Wartosc,false,null);
         child.alIDs = src.alIDs;
         child.Ojciec = nakladWynWyn;
         child.ImageIndex = -1;

         // Dodaj nakład do źródłowych w węźle wynikowym
         nakladWynWyn.Nodes.Add(child);

         // Dodaj węzeł wynikowy
         this.tlvNaklWyn.Nodes.Add(nakladWynWyn);

         // Odśwież widok
         nakladWynWyn.Collapse();
         nakladWynWyn.Expand();
         // The loop stops as soon as the count reaches 10; entries still selected remain in the
         // left list.
         this.iNakladyWynCount++;
         if(this.iNakladyWynCount >= 10)
         {
           break;
         }
       }
       lvNaklSrc.EndUpdate();
       tlvNaklWyn.EndUpdate();
       // New nodes were appended during the loop, so the tree is re-sorted by name before the sums
       // are recomputed.
       SortNakladyWynTrg();
       RecalculateNakladySrcSum();
       RecalculateNakladyWynSum();
     }

     private void btnUsun_Click(object sender, System.EventArgs e)
     {
       UsunNaklad();
     }

     /// <summary>
     /// Handler for the OK checkboxes of result nodes; the checkbox's Tag leads back to its node.
     /// For a finished investment it shows a warning and returns before the node or the database is
     /// changed.
     /// </summary>
     public void cbTree_CheckedChanged(object sender, System.EventArgs e)
     {
       if(FMain.inwestycjaAktywna.Stan == 2)
       {
         Utils.ShowWarning(Utils.GetFormResource("WARNING_INWESTYCJA_ZAKONCZONA"));
         return;
       }
       CheckBox check = (CheckBox)sender;
       TVINakladyWyn nakladWyn = (TVINakladyWyn)check.Tag;
       nakladWyn.OK = check.Checked;
       // Stores the new OK value both on the node, which RefreshCB uses when rebuilding the
       // checkbox, and in the database.
       CNakladWyn.UpdateOK(nakladWyn.ID,check.Checked);
     }
     
     private double GetWartoscNieprzyp()
     {
       return 0;
     }
     /// <summary>
     /// Sums Wartosc over all source items of the active investment, of both types and linked or
     /// not. SQL SUM yields DBNull when no rows match, which is returned as 0.
     /// </summary>
     private double GetWartoscWszystkie()
     {
       OleDbCommand oleDbSelectCommand = new OleDbCommand();
       string SqlQuery                 = String.Format(
@"SELECT SUM(Wartosc) FROM Naklady
WHERE IDInw={0}",
FMain.IDAktywnaInwestycja);
       oleDbSelectCommand.CommandText	 = SqlQuery;
       oleDbSelectCommand.CommandType	 = CommandType.Text;
       object obj                      = DataBase.ExecuteScalar(oleDbSelectCommand);
       if (obj != System.DBNull.Value) return (double)obj;
       return 0;
     }

     /// <summary>
     /// Double-clicking the tree edits the selected item through the same checks as the toolbar's
     /// edit button.
     /// </summary>
     private void tlvNaklWyn_DoubleClick(object sender, System.EventArgs e)
     {
       this.ZmienNaklad();
     }
	}
}
