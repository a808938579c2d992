/*
 * Shows invoices in an MDI child window: a list of invoice headers on the left, filtered by number
 * pattern, date range and investment, and on the right a tree of the selected invoice's positions
 * grouped under investment nodes, with per-investment and overall cost totals. btnFiltr_Click
 * builds a WHERE clause that RefreshFakturyNagList appends to its header query. Selecting a header
 * stores its ID in FMain.IDAktywnaFaktura, and RefreshFakturyPozList reads that shared value to
 * rebuild the tree and the three total labels. The toolbar buttons and a double-click open
 * FDodajFakture or delete through CFakturaNag, then call RefreshFakturyForm. Closing only hides
 * the form unless FMain.bCloseFlag is set, and window bounds and column widths are kept in an
 * "FFaktury" table of a settings DataSet.
 */
using System;
using System.Globalization;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Data.OleDb;
using System.Resources;
using System.Reflection;
using ADOX;
using ICSharpCode.SharpZipLib.Zip;
using ExtendedListViews;

namespace Wykonawca
{
	public class FFaktury : System.Windows.Forms.Form
    {
        /// <summary>
        /// Combo box entry for the investment filter: ToString supplies the shown text, and ID 0 is
        /// used by the "(Wszystkie)" entry, which means no investment filter.
        /// </summary>
        public class CBInwestItem
        {
            public int ID = 0;
            public string Nazwa = String.Empty;
            public override string ToString()
            {
                return this.Nazwa;
            }
            public CBInwestItem(int ID, string Nazwa)
            {
                this.ID = ID;
                this.Nazwa = Nazwa;
            }
        }
		/// <summary>
		/// Row of the invoice list. Text fills the Data column and the single subitem fills the
		/// Numer column, matching the two headers. ID is the FakturyNag key used for selection,
		/// editing and deletion.
		/// </summary>
		public class LVIFaktury : ListViewItem
		{
			public int ID = 0;
			public string Data = String.Empty;
			public string Numer = String.Empty;
			public override string ToString()
			{
				return this.Numer;
			}
			public LVIFaktury(int ID, string Data, string Numer)
			{
				this.ID = ID;
				this.Data = Data;
				this.Numer = Numer;
				this.Text = Data;
				this.SubItems.Add(Numer);
			}
		}

		/// <summary>
		/// Node of the positions tree. INWESTYCJA nodes are top-level groups that show only the
		/// three cost columns, POZYCJA nodes are invoice lines with Lp, quantity, unit and value,
		/// and POZYCJA_INNE nodes are "Inne" lines with no quantity. The last constructor argument
		/// picks the icon: "M" gives image 0 of imageList_Faktury and anything else gives image 1.
		/// </summary>
		private class TVIFakturyPoz : TreeListNode
		{
            public int ID;
            public int IDInw;
            /// <summary>
            /// Stan of the owning investment, copied from the Inwestycje table; UsunFakture reads
            /// it on the top-level nodes.
            /// </summary>
            public int StanInw;
			public string Nazwa;
			public string Lp;
			public double Ilosc;
			public string Jm;
			public double Wartosc;
            public double Koszty;
            public double KosztyInne;
            public double KosztyRazem;
            public TypWezla typWezla;
            /// <summary>
            /// Starts with the node's own ID, added at the end of the constructor.
            /// </summary>
            public ArrayList alIDs = new ArrayList();
            /// <summary>
            /// Parent investment node, set when this node is attached under it.
            /// </summary>
            public TVIFakturyPoz Ojciec = null;
            public enum TypWezla
            {
                INWESTYCJA,
                POZYCJA,
                POZYCJA_INNE
            }
            public TVIFakturyPoz(TypWezla typWezla,int ID, int IDInw, int StanInw, string Nazwa, string Lp, double Ilosc, string Jm, double Wartosc, double Koszty, double KosztyInne, double KosztyRazem, string Typ)
			{
                this.ID = ID;
                this.IDInw = IDInw;
                this.StanInw = StanInw;
				this.Nazwa = Nazwa;
				this.Lp = Lp;
				this.Ilosc = Ilosc;
				this.Jm = Jm;
				this.Wartosc = Wartosc;
                this.Koszty = Koszty;
                this.KosztyInne = KosztyInne;
                this.KosztyRazem = KosztyRazem;
                this.typWezla = typWezla;
				this.Text = Nazwa;

                // The three blocks are independent tests on the node type. Each one fills the
                // subitems for the columns from Lp to Razem in order and puts blank strings where
                // a column does not apply, so that later columns stay aligned with their headers.
                if (typWezla == TypWezla.INWESTYCJA)
                {
                    this.SubItems.Add("");
                    this.SubItems.Add("");
                    this.SubItems.Add("");
                    this.SubItems.Add("");
                    this.SubItems.Add(Koszty.ToString("N", DataBase.nfiWartosc));
                    this.SubItems.Add(KosztyInne.ToString("N", DataBase.nfiWartosc));
                    this.SubItems.Add(KosztyRazem.ToString("N", DataBase.nfiWartosc));
                    // Group nodes are drawn without an icon.
                    this.ImageIndex = -1;
                }
                if (typWezla == TypWezla.POZYCJA)
                {
                    this.SubItems.Add(Lp);
                    this.SubItems.Add(Ilosc.ToString("N", DataBase.nfiIlosc));
                    this.SubItems.Add(Jm);
                    this.SubItems.Add(Wartosc.ToString("N", DataBase.nfiWartosc));
                    if (Typ == "M")
                    {
                        this.ImageIndex = 0;
                    }
                    else
                    {
                        this.ImageIndex = 1;
                    }
                }
                if(typWezla == TypWezla.POZYCJA_INNE)
                {
                    this.SubItems.Add(Lp);
                    // The quantity column stays blank for "Inne" lines even though Ilosc is passed
                    // in.
                    this.SubItems.Add(String.Empty);
                    this.SubItems.Add(Jm);
                    this.SubItems.Add(Wartosc.ToString("N", DataBase.nfiWartosc));
                    if (Typ == "M")
                    {
                        this.ImageIndex = 0;
                    }
                    else
                    {
                        this.ImageIndex = 1;
                    }
                }
                alIDs.Add(ID);
			}
            /// <summary>
            /// Called only on INWESTYCJA nodes, after all their children are attached. It keeps
            /// KosztyRazem equal to the sum of the two costs and rewrites the cost subitems that
            /// the INWESTYCJA constructor created. For example, Koszty 150 and KosztyInne 20 give
            /// KosztyRazem 170.
            /// </summary>
            public void SetKoszty(double Koszty, double KosztyInne)
            {
                this.Koszty = Koszty;
		        this.KosztyInne = KosztyInne;
                KosztyRazem = Koszty + KosztyInne;
                this.SubItems[4].Text = Koszty.ToString("N", DataBase.nfiWartosc);
                this.SubItems[5].Text = KosztyInne.ToString("N", DataBase.nfiWartosc);
                this.SubItems[6].Text = KosztyRazem.ToString("N", DataBase.nfiWartosc);
            }
        }
        /// <summary>
        /// Accumulator for one investment while RefreshFakturyPozList builds the tree. It sums the
        /// invoice's position values into Koszty and the "Inne" values into KosztyInne, and holds
        /// the investment node, which stays null until the invoice has something for that
        /// investment.
        /// </summary>
        private class PositionClass
        {
            public int ID;
            public string Nazwa;
            public int Stan;
            public double Koszty = 0;
            public double KosztyInne = 0;
            public TVIFakturyPoz tviInwest = null;
            public PositionClass(int ID, string Nazwa, int Stan, TVIFakturyPoz tviInwest)
            {
                this.ID = ID;
                this.Nazwa = Nazwa;
                this.Stan = Stan;
                this.tviInwest = tviInwest;
            }
        }
        public FMain fMainForm = null;

        /// <summary>
        /// Form number written to FMain.iLastClosedForm on closing and compared in SaveSettings.
        /// </summary>
        public const int iFormNumber = 3;

        /// <summary>
        /// WHERE clause built by btnFiltr_Click. It is either empty or starts with " WHERE ", and
        /// it is appended directly after the table name in the header queries.
        /// </summary>
        private string strFiltr = String.Empty;
        /// <summary>
        /// Totals for the invoice shown in the tree. The positions refresh resets and sums them,
        /// and they are shown in the labels below the tree.
        /// </summary>
        private double Koszty = 0;
        private double KosztyInne = 0;

        /// <summary>
        /// Passed by reference to ListViewItemComparer.Sortuj together with the column arrays.
        /// </summary>
        private bool bSortDirection = true;
        private bool[] NumericColumns;
		private string[] ColumnNames;
		private System.Globalization.NumberFormatInfo[] nfiColumns;

        /// <summary>
        /// Investment ID that the header list is filtered by; 0 means all. Only btnFiltr_Click
        /// changes it, so a combo choice made without pressing the button is replaced by this value
        /// on the next refresh.
        /// </summary>
        private int FiltrIDActualInwest = 0;

        /// <summary>
        /// Count of all rows in FakturyNag, regardless of any filter.
        /// </summary>
        private int iFakturyCount = 0;

        private ResourceManager resMenager;

        ImageList imageList_Faktury;

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.Label labListaNag;
        private System.Windows.Forms.Label labListaPos;
        private System.Windows.Forms.ToolBarButton tbbNowaFaktura;
        private System.Windows.Forms.ToolBarButton tbbEdytujFak;
        private System.Windows.Forms.ToolBarButton tbbUsunFak;
        private System.Windows.Forms.ListView lvFaktury;
        private System.Windows.Forms.Label labNumer;
        private System.Windows.Forms.TextBox tbNumer;
        private System.Windows.Forms.Label labDataOd;
        private System.Windows.Forms.DateTimePicker dtpDataOd;
        private System.Windows.Forms.DateTimePicker dtpDataDo;
        private System.Windows.Forms.Label labDataDo;
        private System.Windows.Forms.Button btnFiltr;
        private System.Windows.Forms.ToolBar toolBar;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Label labKosztyRazem;
        private System.Windows.Forms.Label labKosztyRazemVal;
        private System.Windows.Forms.Label labKosztyInneVal;
        private System.Windows.Forms.Label labKosztyInne;
        private System.Windows.Forms.Label labKosztyVal;
        private System.Windows.Forms.Label labKoszty;
        private ExtendedListViews.TreeListView tlvPozycje;
        private System.Windows.Forms.Label labInwest;
        private System.Windows.Forms.ComboBox cbInwestycje;

        private System.ComponentModel.Container components = null;
		public FFaktury(FMain fNewMainForm)
		{
			InitializeComponent();

            fMainForm = fNewMainForm;
			this.MdiParent = fNewMainForm;

            // The images must be added in this order, because TVIFakturyPoz uses index 0 for type
            // "M" and index 1 for every other type. The list is attached to tlvPozycje only after
            // InitializeComponent has created the tree.
            imageList_Faktury = new ImageList();
            imageList_Faktury.ImageSize = new Size(16, 16);
            imageList_Faktury.Images.Add(
                new Bitmap(GetType().Assembly.GetManifestResourceStream("Wykonawca.images.faktury_tree_materialy.png")));
            imageList_Faktury.Images.Add(
                new Bitmap(GetType().Assembly.GetManifestResourceStream("Wykonawca.images.faktury_tree_sprzet.png")));
            tlvPozycje.SmallImageList = imageList_Faktury;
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
            ExtendedListViews.ToggleColumnHeader toggleColumnHeader1 = new ExtendedListViews.ToggleColumnHeader();
            ExtendedListViews.ToggleColumnHeader toggleColumnHeader2 = new ExtendedListViews.ToggleColumnHeader();
            ExtendedListViews.ToggleColumnHeader toggleColumnHeader3 = new ExtendedListViews.ToggleColumnHeader();
            ExtendedListViews.ToggleColumnHeader toggleColumnHeader4 = new ExtendedListViews.ToggleColumnHeader();
            ExtendedListViews.ToggleColumnHeader toggleColumnHeader5 = new ExtendedListViews.ToggleColumnHeader();
            ExtendedListViews.ToggleColumnHeader toggleColumnHeader6 = new ExtendedListViews.ToggleColumnHeader();
            ExtendedListViews.ToggleColumnHeader toggleColumnHeader7 = new ExtendedListViews.ToggleColumnHeader();
            ExtendedListViews.ToggleColumnHeader toggleColumnHeader8 = new ExtendedListViews.ToggleColumnHeader();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FFaktury));
            this.toolBar = new System.Windows.Forms.ToolBar();
            this.tbbNowaFaktura = new System.Windows.Forms.ToolBarButton();
            this.tbbEdytujFak = new System.Windows.Forms.ToolBarButton();
            this.tbbUsunFak = new System.Windows.Forms.ToolBarButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tlvPozycje = new ExtendedListViews.TreeListView();
            this.panel6 = new System.Windows.Forms.Panel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.labKosztyVal = new System.Windows.Forms.Label();
            this.labKoszty = new System.Windows.Forms.Label();
            this.labKosztyInneVal = new System.Windows.Forms.Label();
            this.labKosztyInne = new System.Windows.Forms.Label();
            this.labKosztyRazemVal = new System.Windows.Forms.Label();
            this.labKosztyRazem = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.labListaPos = new System.Windows.Forms.Label();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.panel2 = new System.Windows.Forms.Panel();
            this.lvFaktury = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.panel4 = new System.Windows.Forms.Panel();
            this.labListaNag = new System.Windows.Forms.Label();
            this.labNumer = new System.Windows.Forms.Label();
            this.tbNumer = new System.Windows.Forms.TextBox();
            this.labDataOd = new System.Windows.Forms.Label();
            this.dtpDataOd = new System.Windows.Forms.DateTimePicker();
            this.dtpDataDo = new System.Windows.Forms.DateTimePicker();
            this.labDataDo = new System.Windows.Forms.Label();
            this.btnFiltr = new System.Windows.Forms.Button();
            this.labInwest = new System.Windows.Forms.Label();
            this.cbInwestycje = new System.Windows.Forms.ComboBox();
            this.panel1.SuspendLayout();
            this.panel6.SuspendLayout();
            this.panel5.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel4.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolBar
            // 
            this.toolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            this.toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.tbbNowaFaktura,
            this.tbbEdytujFak,
            this.tbbUsunFak});
            this.toolBar.ButtonSize = new System.Drawing.Size(26, 25);
            this.toolBar.DropDownArrows = true;
            this.toolBar.Location = new System.Drawing.Point(0, 0);
            this.toolBar.Name = "toolBar";
            this.toolBar.ShowToolTips = true;
            this.toolBar.Size = new System.Drawing.Size(752, 28);
            this.toolBar.TabIndex = 0;
            this.toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar_ButtonClick);
            // 
            // tbbNowaFaktura
            // 
            this.tbbNowaFaktura.ToolTipText = "Nowa faktura";
            // 
            // tbbEdytujFak
            // 
            this.tbbEdytujFak.ToolTipText = "Edytuj fakturę";
            // 
            // tbbUsunFak
            // 
            this.tbbUsunFak.ToolTipText = "Usuń fakturę";
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.Controls.Add(this.tlvPozycje);
            this.panel1.Controls.Add(this.panel6);
            this.panel1.Controls.Add(this.panel3);
            this.panel1.Controls.Add(this.splitter1);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 28);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(752, 441);
            this.panel1.TabIndex = 1;
            // 
            // tlvPozycje
            // 
            this.tlvPozycje.BackColor = System.Drawing.SystemColors.Window;
            toggleColumnHeader1.Hovered = false;
            toggleColumnHeader1.Image = null;
            toggleColumnHeader1.Index = 0;
            toggleColumnHeader1.Pressed = false;
            toggleColumnHeader1.ScaleStyle = ExtendedListViews.ColumnScaleStyle.None;
            toggleColumnHeader1.Selected = false;
            toggleColumnHeader1.Text = "Nazwa";
            toggleColumnHeader1.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            toggleColumnHeader1.Visible = true;
            toggleColumnHeader2.Hovered = false;
            toggleColumnHeader2.Image = null;
            toggleColumnHeader2.Index = 0;
            toggleColumnHeader2.Pressed = false;
            toggleColumnHeader2.ScaleStyle = ExtendedListViews.ColumnScaleStyle.None;
            toggleColumnHeader2.Selected = false;
            toggleColumnHeader2.Text = "Lp";
            toggleColumnHeader2.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            toggleColumnHeader2.Visible = true;
            toggleColumnHeader3.Hovered = false;
            toggleColumnHeader3.Image = null;
            toggleColumnHeader3.Index = 0;
            toggleColumnHeader3.Pressed = false;
            toggleColumnHeader3.ScaleStyle = ExtendedListViews.ColumnScaleStyle.None;
            toggleColumnHeader3.Selected = false;
            toggleColumnHeader3.Text = "Ilość";
            toggleColumnHeader3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            toggleColumnHeader3.Visible = true;
            toggleColumnHeader4.Hovered = false;
            toggleColumnHeader4.Image = null;
            toggleColumnHeader4.Index = 0;
            toggleColumnHeader4.Pressed = false;
            toggleColumnHeader4.ScaleStyle = ExtendedListViews.ColumnScaleStyle.None;
            toggleColumnHeader4.Selected = false;
            toggleColumnHeader4.Text = "Jm";
            toggleColumnHeader4.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            toggleColumnHeader4.Visible = true;
            toggleColumnHeader5.Hovered = false;
            toggleColumnHeader5.Image = null;
            toggleColumnHeader5.Index = 0;
            toggleColumnHeader5.Pressed = false;
            toggleColumnHeader5.ScaleStyle = ExtendedListViews.ColumnScaleStyle.None;
            toggleColumnHeader5.Selected = false;
            toggleColumnHeader5.Text = "Wartość";
            toggleColumnHeader5.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            toggleColumnHeader5.Visible = true;
            toggleColumnHeader6.Hovered = false;
            toggleColumnHeader6.Image = null;
            toggleColumnHeader6.Index = 0;
            toggleColumnHeader6.Pressed = false;
            toggleColumnHeader6.ScaleStyle = ExtendedListViews.ColumnScaleStyle.None;
            toggleColumnHeader6.Selected = false;
            toggleColumnHeader6.Text = "Koszty";
            toggleColumnHeader6.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            toggleColumnHeader6.Visible = true;
            toggleColumnHeader7.Hovered = false;
            toggleColumnHeader7.Image = null;
            toggleColumnHeader7.Index = 0;
            toggleColumnHeader7.Pressed = false;
            toggleColumnHeader7.ScaleStyle = ExtendedListViews.ColumnScaleStyle.None;
            toggleColumnHeader7.Selected = false;
            toggleColumnHeader7.Text = "Koszty inne";
            toggleColumnHeader7.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            toggleColumnHeader7.Visible = true;
            toggleColumnHeader8.Hovered = false;
            toggleColumnHeader8.Image = null;
            toggleColumnHeader8.Index = 0;
            toggleColumnHeader8.Pressed = false;
            toggleColumnHeader8.ScaleStyle = ExtendedListViews.ColumnScaleStyle.None;
            toggleColumnHeader8.Selected = false;
            toggleColumnHeader8.Text = "Razem";
            toggleColumnHeader8.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            toggleColumnHeader8.Visible = true;
            this.tlvPozycje.Columns.AddRange(new ExtendedListViews.ToggleColumnHeader[] {
            toggleColumnHeader1,
            toggleColumnHeader2,
            toggleColumnHeader3,
            toggleColumnHeader4,
            toggleColumnHeader5,
            toggleColumnHeader6,
            toggleColumnHeader7,
            toggleColumnHeader8});
            this.tlvPozycje.ColumnSortColor = System.Drawing.Color.Gainsboro;
            this.tlvPozycje.ColumnTrackColor = System.Drawing.Color.WhiteSmoke;
            this.tlvPozycje.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlvPozycje.GridLineColor = System.Drawing.Color.WhiteSmoke;
            this.tlvPozycje.HeaderMenu = null;
            this.tlvPozycje.HideSelection = false;
            this.tlvPozycje.ItemHeight = 16;
            this.tlvPozycje.ItemMenu = null;
            this.tlvPozycje.LabelEdit = false;
            this.tlvPozycje.Location = new System.Drawing.Point(219, 24);
            this.tlvPozycje.Name = "tlvPozycje";
            this.tlvPozycje.RowSelectColor = System.Drawing.SystemColors.Highlight;
            this.tlvPozycje.RowTrackColor = System.Drawing.Color.WhiteSmoke;
            this.tlvPozycje.ShowLines = true;
            this.tlvPozycje.ShowRootLines = true;
            this.tlvPozycje.Size = new System.Drawing.Size(529, 381);
            this.tlvPozycje.SmallImageList = null;
            this.tlvPozycje.StateImageList = null;
            this.tlvPozycje.TabIndex = 0;
            // 
            // panel6
            // 
            this.panel6.Controls.Add(this.panel5);
            this.panel6.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel6.Location = new System.Drawing.Point(219, 405);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(529, 32);
            this.panel6.TabIndex = 3;
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.labKosztyVal);
            this.panel5.Controls.Add(this.labKoszty);
            this.panel5.Controls.Add(this.labKosztyInneVal);
            this.panel5.Controls.Add(this.labKosztyInne);
            this.panel5.Controls.Add(this.labKosztyRazemVal);
            this.panel5.Controls.Add(this.labKosztyRazem);
            this.panel5.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel5.Location = new System.Drawing.Point(62, 0);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(467, 32);
            this.panel5.TabIndex = 0;
            // 
            // labKosztyVal
            // 
            this.labKosztyVal.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labKosztyVal.Location = new System.Drawing.Point(64, 5);
            this.labKosztyVal.Name = "labKosztyVal";
            this.labKosztyVal.Size = new System.Drawing.Size(100, 20);
            this.labKosztyVal.TabIndex = 5;
            this.labKosztyVal.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labKoszty
            // 
            this.labKoszty.Location = new System.Drawing.Point(22, 5);
            this.labKoszty.Name = "labKoszty";
            this.labKoszty.Size = new System.Drawing.Size(42, 20);
            this.labKoszty.TabIndex = 4;
            this.labKoszty.Text = "Koszty:";
            this.labKoszty.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labKosztyInneVal
            // 
            this.labKosztyInneVal.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labKosztyInneVal.Location = new System.Drawing.Point(208, 5);
            this.labKosztyInneVal.Name = "labKosztyInneVal";
            this.labKosztyInneVal.Size = new System.Drawing.Size(100, 20);
            this.labKosztyInneVal.TabIndex = 3;
            this.labKosztyInneVal.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labKosztyInne
            // 
            this.labKosztyInne.Location = new System.Drawing.Point(176, 5);
            this.labKosztyInne.Name = "labKosztyInne";
            this.labKosztyInne.Size = new System.Drawing.Size(36, 20);
            this.labKosztyInne.TabIndex = 2;
            this.labKosztyInne.Text = "Inne:";
            this.labKosztyInne.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labKosztyRazemVal
            // 
            this.labKosztyRazemVal.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labKosztyRazemVal.Location = new System.Drawing.Point(364, 4);
            this.labKosztyRazemVal.Name = "labKosztyRazemVal";
            this.labKosztyRazemVal.Size = new System.Drawing.Size(100, 20);
            this.labKosztyRazemVal.TabIndex = 1;
            this.labKosztyRazemVal.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labKosztyRazem
            // 
            this.labKosztyRazem.Location = new System.Drawing.Point(320, 4);
            this.labKosztyRazem.Name = "labKosztyRazem";
            this.labKosztyRazem.Size = new System.Drawing.Size(48, 20);
            this.labKosztyRazem.TabIndex = 0;
            this.labKosztyRazem.Text = "Razem:";
            this.labKosztyRazem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.labListaPos);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel3.Location = new System.Drawing.Point(219, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(529, 24);
            this.panel3.TabIndex = 2;
            // 
            // labListaPos
            // 
            this.labListaPos.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
            this.labListaPos.Location = new System.Drawing.Point(4, 4);
            this.labListaPos.Name = "labListaPos";
            this.labListaPos.Size = new System.Drawing.Size(124, 20);
            this.labListaPos.TabIndex = 1;
            this.labListaPos.Text = "Lista pozycji faktury";
            this.labListaPos.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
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
            this.panel2.Controls.Add(this.lvFaktury);
            this.panel2.Controls.Add(this.panel4);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(216, 437);
            this.panel2.TabIndex = 0;
            // 
            // lvFaktury
            // 
            this.lvFaktury.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.lvFaktury.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvFaktury.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
            this.lvFaktury.FullRowSelect = true;
            this.lvFaktury.HideSelection = false;
            this.lvFaktury.Location = new System.Drawing.Point(0, 24);
            this.lvFaktury.Name = "lvFaktury";
            this.lvFaktury.Size = new System.Drawing.Size(216, 413);
            this.lvFaktury.TabIndex = 0;
            this.lvFaktury.View = System.Windows.Forms.View.Details;
            this.lvFaktury.DoubleClick += new System.EventHandler(this.lvFaktury_DoubleClick);
            this.lvFaktury.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvFaktury_ColumnClick);
            this.lvFaktury.SelectedIndexChanged += new System.EventHandler(this.lvFaktury_SelectedIndexChanged);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Data";
            this.columnHeader1.Width = 102;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Numer";
            this.columnHeader2.Width = 108;
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.labListaNag);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel4.Location = new System.Drawing.Point(0, 0);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(216, 24);
            this.panel4.TabIndex = 0;
            // 
            // labListaNag
            // 
            this.labListaNag.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
            this.labListaNag.Location = new System.Drawing.Point(4, 4);
            this.labListaNag.Name = "labListaNag";
            this.labListaNag.Size = new System.Drawing.Size(168, 20);
            this.labListaNag.TabIndex = 0;
            this.labListaNag.Text = "Lista wprowadzonych faktur";
            this.labListaNag.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labNumer
            // 
            this.labNumer.Location = new System.Drawing.Point(80, 8);
            this.labNumer.Name = "labNumer";
            this.labNumer.Size = new System.Drawing.Size(44, 16);
            this.labNumer.TabIndex = 1;
            this.labNumer.Text = "Numer:";
            // 
            // tbNumer
            // 
            this.tbNumer.Location = new System.Drawing.Point(120, 4);
            this.tbNumer.Name = "tbNumer";
            this.tbNumer.Size = new System.Drawing.Size(80, 20);
            this.tbNumer.TabIndex = 2;
            this.tbNumer.Text = "";
            // 
            // labDataOd
            // 
            this.labDataOd.Location = new System.Drawing.Point(208, 8);
            this.labDataOd.Name = "labDataOd";
            this.labDataOd.Size = new System.Drawing.Size(56, 16);
            this.labDataOd.TabIndex = 3;
            this.labDataOd.Text = "Data od:";
            // 
            // dtpDataOd
            // 
            this.dtpDataOd.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpDataOd.Location = new System.Drawing.Point(256, 4);
            this.dtpDataOd.Name = "dtpDataOd";
            this.dtpDataOd.ShowCheckBox = true;
            this.dtpDataOd.Size = new System.Drawing.Size(96, 20);
            this.dtpDataOd.TabIndex = 5;
            this.dtpDataOd.ValueChanged += new System.EventHandler(this.dtpDataOd_ValueChanged);
            // 
            // dtpDataDo
            // 
            this.dtpDataDo.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpDataDo.Location = new System.Drawing.Point(404, 4);
            this.dtpDataDo.Name = "dtpDataDo";
            this.dtpDataDo.ShowCheckBox = true;
            this.dtpDataDo.Size = new System.Drawing.Size(96, 20);
            this.dtpDataDo.TabIndex = 7;
            this.dtpDataDo.ValueChanged += new System.EventHandler(this.dtpDataDo_ValueChanged);
            // 
            // labDataDo
            // 
            this.labDataDo.Location = new System.Drawing.Point(356, 8);
            this.labDataDo.Name = "labDataDo";
            this.labDataDo.Size = new System.Drawing.Size(48, 16);
            this.labDataDo.TabIndex = 5;
            this.labDataDo.Text = "Data do:";
            // 
            // btnFiltr
            // 
            this.btnFiltr.Location = new System.Drawing.Point(692, 4);
            this.btnFiltr.Name = "btnFiltr";
            this.btnFiltr.Size = new System.Drawing.Size(60, 20);
            this.btnFiltr.TabIndex = 7;
            this.btnFiltr.Text = "Filtruj";
            this.btnFiltr.Click += new System.EventHandler(this.btnFiltr_Click);
            // 
            // labInwest
            // 
            this.labInwest.Location = new System.Drawing.Point(504, 8);
            this.labInwest.Name = "labInwest";
            this.labInwest.Size = new System.Drawing.Size(60, 16);
            this.labInwest.TabIndex = 8;
            this.labInwest.Text = "Inwestycja:";
            // 
            // cbInwestycje
            // 
            this.cbInwestycje.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbInwestycje.Location = new System.Drawing.Point(564, 4);
            this.cbInwestycje.Name = "cbInwestycje";
            this.cbInwestycje.Size = new System.Drawing.Size(124, 21);
            this.cbInwestycje.TabIndex = 9;
            // 
            // FFaktury
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(752, 469);
            this.Controls.Add(this.cbInwestycje);
            this.Controls.Add(this.labInwest);
            this.Controls.Add(this.btnFiltr);
            this.Controls.Add(this.tbNumer);
            this.Controls.Add(this.dtpDataDo);
            this.Controls.Add(this.labDataDo);
            this.Controls.Add(this.dtpDataOd);
            this.Controls.Add(this.labDataOd);
            this.Controls.Add(this.labNumer);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.toolBar);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FFaktury";
            this.ShowInTaskbar = false;
            this.Text = "Lista faktur";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FFaktury_Closing);
            this.Load += new System.EventHandler(this.FFaktury_Load);
            this.Activated += new System.EventHandler(this.FFaktury_Activated);
            this.Deactivate += new System.EventHandler(this.FFaktury_Deactivate);
            this.panel1.ResumeLayout(false);
            this.panel6.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.ResumeLayout(false);
        }
		#endregion

        private void dtpDataOd_ValueChanged(object sender, System.EventArgs e)
        {
        }

        private void dtpDataDo_ValueChanged(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Builds strFiltr from the three optional criteria and then reloads. The number field
        /// accepts * and ? as wildcards, which are turned into the LIKE wildcards % and _, and
        /// single quotes are doubled so they stay inside the SQL literal. Dates are written as
        /// #MM/dd/yyyy# with the invariant culture, so the literal does not depend on the user's
        /// regional format.
        /// </summary>
        private void btnFiltr_Click(object sender, System.EventArgs e)
        {
            string StrNr = String.Empty;
            string StrOd = String.Empty;
            string StrDo = String.Empty;
            string StrWhere = String.Empty;

            if (tbNumer.Text.Length > 0)
            {
                StrNr = tbNumer.Text;
                StrNr = StrNr.Replace("*", "%");
                StrNr = StrNr.Replace("?", "_");
                StrNr = StrNr.Replace("'", "''");
                StrNr = " Numer LIKE '" + StrNr + "'";
            }
			if(dtpDataOd.Checked) 
			{
                StrOd = "Data >= #" + dtpDataOd.Value.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) + "#";
            }
            if (dtpDataDo.Checked)
            {
                StrDo = "Data <= #" + dtpDataDo.Value.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) + "#";
            }

            // The first criterion present gets " WHERE " and each later one gets " AND ". A number
            // plus a checked end date gives " WHERE  Numer LIKE '...' AND Data <= #...#". With
            // nothing entered, strFiltr becomes empty and all headers are listed.
            if(StrNr.Length > 0)
            {
                StrWhere = StrWhere + " WHERE " + StrNr;
            }
            if(StrOd.Length > 0)
            {
                if(StrWhere.Length > 0)
                {
                    StrWhere = StrWhere + " AND " + StrOd;
                }
                else
                {
                    StrWhere = StrWhere + " WHERE " + StrOd;
                }
            }
            if(StrDo.Length > 0)
            {
                if(StrWhere.Length > 0)
                {
                    StrWhere = StrWhere + " AND " + StrDo;
                }
                else
                {
                    StrWhere = StrWhere + " WHERE " + StrDo;
                }
            }
            strFiltr = StrWhere;
            // The cast expects the combo to have a selected item, which RefreshInwestycjeList sets
            // whenever it fills the list.
            FiltrIDActualInwest = ((CBInwestItem)cbInwestycje.SelectedItem).ID;

            // The active invoice is cleared before the reload, so the positions tree does not keep
            // showing an invoice that the new filter may hide.
            FMain.IDAktywnaFaktura = 0;
            RefreshFakturyForm();
        }

        /// <summary>
        /// Creates the ResourceManager on first use and reuses it afterwards; the form texts are
        /// looked up by key in the Wykonawca.FFakturyRes resources.
        /// </summary>
        public string GetFormResource(string resName)
        {
            if (resMenager == null)
            {
                resMenager = new ResourceManager("Wykonawca.FFakturyRes", Assembly.GetExecutingAssembly());
            }
            return resMenager.GetString(resName);
        }

        /// <summary>
        /// Replaces the designer texts with resource strings, sets up the sort arrays for the two
        /// list columns, and takes the toolbar images and the icon from FMain. Data is loaded only
        /// when Utils.CheckActiveDB reports an open database.
        /// </summary>
        private void FFaktury_Load(object sender, System.EventArgs e)
		{
            // Resources
			Text = GetFormResource("FORM_TYTUL");

			ColumnNames = new string[lvFaktury.Columns.Count];
			ColumnNames[0] = columnHeader1.Text = GetFormResource("FORM_NAG_COL_DATA");
			ColumnNames[1] = columnHeader2.Text = GetFormResource("FORM_NAG_COL_NAZWA");
			// Both columns are compared as text, so nfiColumns keeps null entries.
			NumericColumns = new bool[2]{false,false};
			nfiColumns = new NumberFormatInfo[2];


			labNumer.Text = GetFormResource("FORM_LAB_NUMER");
            labDataOd.Text = GetFormResource("FORM_LAB_DATAOD");
            labDataDo.Text = GetFormResource("FORM_LAB_DATADO");
            btnFiltr.Text = GetFormResource("FORM_BTN_FILTR");

            tbbNowaFaktura.ToolTipText = GetFormResource("FORM_TOOLBAR_NOWA");
            tbbEdytujFak.ToolTipText = GetFormResource("FORM_TOOLBAR_EDYTUJ");
            tbbUsunFak.ToolTipText = GetFormResource("FORM_TOOLBAR_USUN");

            labListaNag.Text = GetFormResource("FORM_LAB_LISTANAG");
            labListaPos.Text = GetFormResource("FORM_LAB_LISTAPOS");
            labKoszty.Text = GetFormResource("FORM_LAB_KOSZTY");
            labKosztyInne.Text = GetFormResource("FORM_LAB_KOSZTYINNE");
            labKosztyRazem.Text = GetFormResource("FORM_LAB_KOSZTYRAZEM");

            tlvPozycje.Columns[0].Text = GetFormResource("FORM_POZ_COL_NAZWA");
            tlvPozycje.Columns[1].Text = GetFormResource("FORM_POZ_COL_LP");
            tlvPozycje.Columns[2].Text = GetFormResource("FORM_POZ_COL_ILOSC");
            tlvPozycje.Columns[3].Text = GetFormResource("FORM_POZ_COL_JM");
            tlvPozycje.Columns[4].Text = GetFormResource("FORM_POZ_COL_WARTOSC");


            toolBar.ImageList = FMain.imageList;
            tbbNowaFaktura.ImageIndex = 0;
            tbbEdytujFak.ImageIndex = 1;
            tbbUsunFak.ImageIndex = 2;

			Icon = FMain.imageListIcons[4];
		
			// Applies the initial sort on the Data column before any rows are added.
			ListViewItemComparer.Sortuj(0, ref bSortDirection, lvFaktury, ColumnNames, NumericColumns, nfiColumns); 
            if ( Utils.CheckActiveDB() )
            {
                RefreshFakturyForm();
                RefreshInwestycjeList();
            }
        }


        /// <summary>
        /// The header list is refreshed first because it refills the investment combo that its own
        /// filter reads. The positions tree is then rebuilt for whatever invoice
        /// FMain.IDAktywnaFaktura holds.
        /// </summary>
        public void RefreshFakturyForm()
        {
            RefreshFakturyNagList();
            RefreshFakturyPozList();
        }

        /// <summary>
        /// Reloads all investments ordered by name behind a fixed "(Wszystkie)" entry with ID 0,
        /// then reselects the entry whose ID equals FiltrIDActualInwest. If the filter is 0, or
        /// that investment no longer exists, index 0 is selected, so the combo is never left
        /// without a selection.
        /// </summary>
        public void RefreshInwestycjeList()
        {
            cbInwestycje.BeginUpdate();
            cbInwestycje.Items.Clear();

            OleDbCommand oleCommand = new OleDbCommand();
            oleCommand.CommandText = "SELECT ID, Nazwa FROM Inwestycje ORDER BY Nazwa";
            oleCommand.CommandType = CommandType.Text;
            DataSet ds = DataBase.FillsDataSet(new DataSet(), oleCommand);


            cbInwestycje.Items.Add(new CBInwestItem(0, "(Wszystkie)"));
            DataView dv = ds.Tables[0].DefaultView;
            bool found = false;
            foreach (DataRowView rv in dv)
            {
                int index = cbInwestycje.Items.Add(new CBInwestItem((int)rv.Row["ID"], (string)rv.Row["Nazwa"]));
                if (this.FiltrIDActualInwest == (int)rv.Row["ID"])
                {
                    cbInwestycje.SelectedIndex = index;
                    found = true;
                }
            }
            if (!found)
            {
                cbInwestycje.SelectedIndex = 0;
            }
            cbInwestycje.EndUpdate();
        }

		/// <summary>
		/// Three separate tests, of which at most one can match the clicked button.
		/// </summary>
		private void toolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			if(e.Button == tbbNowaFaktura)
			{
                NowaFaktura();
            }
			if(e.Button == tbbEdytujFak)
			{
				EdytujFakture();
			}
			if(e.Button == tbbUsunFak)
			{
				UsunFakture();
			}
		} // toolBar_ButtonClick()

        // Ustawia paletke przy aktywacji forma
        private void FFaktury_Activated(object sender, System.EventArgs e)
        {
            fMainForm.OnFakturyActivate();
        }
        private void FFaktury_Deactivate(object sender, System.EventArgs e)
        {
            fMainForm.OnFakturyDeactivate();
        }
        /// <summary>
        /// Unless FMain.bCloseFlag is set, closing is cancelled and the form is only hidden, so
        /// this instance and its state remain for ShowForm. The active MDI child number is stored
        /// in FMain.iActiveMDI before hiding, and iLastClosedForm is set in both cases.
        /// </summary>
        private void FFaktury_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!FMain.bCloseFlag)
            {
                FMain.iActiveMDI = fMainForm.GetActiveMDIChildernNumber();
                e.Cancel = true;
                HideForm();
            }
            FMain.iLastClosedForm = iFormNumber;
        }

        /// <summary>
        /// Writes the window bounds, the column widths of both lists and the splitter position into
        /// the single "FFaktury" settings row. Visible is saved as true whenever
        /// FMain.iLastClosedForm equals this form's number; otherwise the current Visible value is
        /// copied.
        /// </summary>
        public void SaveSettings(DataSet dsSettings)
        {
            DataRow dr = null;
            DataTable dt = null;
            GetTableAndRow(dsSettings, out dr, out dt);

            dr["Left"] = this.Left;
            dr["Top"] = this.Top;
            dr["Width"] = this.Width;
            dr["Height"] = this.Height;
            dr["WindowSate"] = (int)this.WindowState;
            if (FMain.iLastClosedForm == iFormNumber)
            {
                dr["Visible"] = true;
            }
            else
            {
                dr["Visible"] = this.Visible;
            }
            dr["List1Column1Width"] = lvFaktury.Columns[0].Width;
            dr["List1Column2Width"] = lvFaktury.Columns[1].Width;

            dr["List2Column1Width"] = tlvPozycje.Columns[0].Width;
            dr["List2Column2Width"] = tlvPozycje.Columns[1].Width;
            dr["List2Column3Width"] = tlvPozycje.Columns[2].Width;
            dr["List2Column4Width"] = tlvPozycje.Columns[3].Width;
            dr["List2Column5Width"] = tlvPozycje.Columns[4].Width;
            dr["List2Column6Width"] = tlvPozycje.Columns[5].Width;
            dr["List2Column7Width"] = tlvPozycje.Columns[6].Width;
            dr["List2Column8Width"] = tlvPozycje.Columns[7].Width;
            dr["Splitter"] = panel2.Width;
        }

        /// <summary>
        /// Returns the single settings row. The first time, it creates the "FFaktury" table with
        /// all its Int32 and Boolean columns and one empty row. The column names, including
        /// "WindowSate", must match the keys used by SaveSettings, RestoreSettings, ShowForm and
        /// HideForm. An existing table is expected to hold at least one row.
        /// </summary>
        public void GetTableAndRow(DataSet dsSettings, out DataRow dr, out DataTable dt)
        {
            if (dsSettings.Tables["FFaktury"] == null)
            {
                dt = dsSettings.Tables.Add("FFaktury");
                dt.Columns.Add(new DataColumn("Left", Type.GetType("System.Int32")));
                dt.Columns.Add(new DataColumn("Top", Type.GetType("System.Int32")));
                dt.Columns.Add(new DataColumn("Width", Type.GetType("System.Int32")));
                dt.Columns.Add(new DataColumn("Height", Type.GetType("System.Int32")));
                dt.Columns.Add(new DataColumn("WindowSate", Type.GetType("System.Int32")));
                dt.Columns.Add(new DataColumn("Visible", Type.GetType("System.Boolean")));

                dt.Columns.Add(new DataColumn("List1Column1Width", Type.GetType("System.Int32")));
                dt.Columns.Add(new DataColumn("List1Column2Width", Type.GetType("System.Int32")));

                dt.Columns.Add(new DataColumn("List2Column1Width", Type.GetType("System.Int32")));
                dt.Columns.Add(new DataColumn("List2Column2Width", Type.GetType("System.Int32")));
                dt.Columns.Add(new DataColumn("List2Column3Width", Type.GetType("System.Int32")));
                dt.Columns.Add(new DataColumn("List2Column4Width", Type.GetType("System.Int32")));
                dt.Columns.Add(new DataColumn("List2Column5Width", Type.GetType("System.Int32")));
                dt.Columns.Add(new DataColumn("List2Column6Width", Type.GetType("System.Int32")));
                dt.Columns.Add(new DataColumn("List2Column7Width", Type.GetType("System.Int32")));
                dt.Columns.Add(new DataColumn("List2Column8Width", Type.GetType("System.Int32")));
                dt.Columns.Add(new DataColumn("Splitter", Type.GetType("System.Int32")));

                // The fields of a new row are DBNull until something writes them.
                dr = dt.NewRow();
                dt.Rows.Add(dr);
            }
            else
            {
                dt = dsSettings.Tables["FFaktury"];
                dr = dt.Rows[0];
            }
        }

        /// <summary>
        /// Reads a row that must already exist. The form is maximised and hidden first, and the
        /// WindowState stored in the row is applied by ShowForm rather than here. The splitter
        /// position is restored as the width of the left panel.
        /// </summary>
        public void RestoreSettings(DataSet dsSettings)
        {
            DataTable dt = dsSettings.Tables["FFaktury"];
            DataRow dr = dt.Rows[0];
            this.WindowState = FormWindowState.Maximized;
            this.Visible = false;
            this.Left = Convert.ToInt32(dr["Left"]);
            this.Top = Convert.ToInt32(dr["Top"]);
            this.Width = Convert.ToInt32(dr["Width"]);
            this.Height = Convert.ToInt32(dr["Height"]);
            columnHeader1.Width = Convert.ToInt32(dr["List1Column1Width"]);
            columnHeader2.Width = Convert.ToInt32(dr["List1Column2Width"]);
            tlvPozycje.Columns[0].Width = Convert.ToInt32(dr["List2Column1Width"]);
            tlvPozycje.Columns[1].Width = Convert.ToInt32(dr["List2Column2Width"]);
            tlvPozycje.Columns[2].Width = Convert.ToInt32(dr["List2Column3Width"]);
            tlvPozycje.Columns[3].Width = Convert.ToInt32(dr["List2Column4Width"]);
            tlvPozycje.Columns[4].Width = Convert.ToInt32(dr["List2Column5Width"]);
            tlvPozycje.Columns[5].Width = Convert.ToInt32(dr["List2Column6Width"]);
            tlvPozycje.Columns[6].Width = Convert.ToInt32(dr["List2Column7Width"]);
            tlvPozycje.Columns[7].Width = Convert.ToInt32(dr["List2Column8Width"]);
            panel2.Width = Convert.ToInt32(dr["Splitter"]);
        }

        /// <summary>
        /// Shows the form only when a database is active, then restores bounds and window state
        /// from the settings row. If the row was just created its fields are DBNull, so
        /// Convert.ToInt32 throws and the empty catch leaves the remaining properties as they were,
        /// after Visible has already been set.
        /// </summary>
        public void ShowForm()
        {
            DataRow dr = null;
            DataTable dt = null;
            GetTableAndRow(FMain.dsSettings, out dr, out dt);

            try
            {
                this.Visible = Utils.CheckActiveDB();
                this.Left = Convert.ToInt32(dr["Left"]);
                this.Top = Convert.ToInt32(dr["Top"]);
                this.Width = Convert.ToInt32(dr["Width"]);
                this.Height = Convert.ToInt32(dr["Height"]);
                this.WindowState = (FormWindowState)(Convert.ToInt32(dr["WindowSate"]));
            }
            catch { }
        } // ShowForm()

        /// <summary>
        /// Stores the current bounds and state with Visible false before hiding, so the settings
        /// describe the hidden form.
        /// </summary>
        public void HideForm()
        {
            DataRow dr = null;
            DataTable dt = null;
            GetTableAndRow(FMain.dsSettings, out dr, out dt);

            dr["Left"] = this.Left;
            dr["Top"] = this.Top;
            dr["Width"] = this.Width;
            dr["Height"] = this.Height;
            dr["WindowSate"] = (int)this.WindowState;
            dr["Visible"] = false;
            this.Visible = false;
        }

        /// <summary>
        /// Rebuilds the header list using strFiltr. With "(Wszystkie)" selected, every matching
        /// header is listed in Numer order; otherwise only headers linked to the chosen investment
        /// through their positions are kept.
        /// </summary>
        public void RefreshFakturyNagList()
        {
            // Ilość faktur
            OleDbCommand oleCommand = new OleDbCommand();
            string strSQLCount = "SELECT COUNT(*) FROM FakturyNag";
            oleCommand.CommandText = strSQLCount;
            oleCommand.CommandType = CommandType.Text;
            iFakturyCount = (int)DataBase.ExecuteScalar(oleCommand);

            // Refilled before the combo's SelectedItem is read below; this also resets the
            // selection to FiltrIDActualInwest.
            RefreshInwestycjeList();

            lvFaktury.BeginUpdate();
            lvFaktury.Items.Clear();
            if(((CBInwestItem)cbInwestycje.SelectedItem).ID == 0)
            {
                // Wyliczenie dla wszystkich inwestycji

                // SQL
                oleCommand = new OleDbCommand();
                // strFiltr already carries its leading space and WHERE keyword, so an empty filter
                // gives a plain query over all headers.
                string strSQL = "SELECT * FROM FakturyNag" + strFiltr + " ORDER BY Numer";
                oleCommand.CommandText = strSQL;
                oleCommand.CommandType = CommandType.Text;
                DataSet ds = DataBase.FillsDataSet(new DataSet(), oleCommand);

                // Nadanie źródła dla listy
                DataView dv = ds.Tables[0].DefaultView;
                foreach (DataRowView rv in dv)
                {
                    lvFaktury.Items.Add(new LVIFaktury((int)rv.Row["ID"],
                        ((DateTime)rv.Row["Data"]).ToShortDateString(),
                        (string)rv.Row["Numer"]));
                }
            }
            else
            {
                // Interesuje tylko wybrana inwestycja

                oleCommand = new OleDbCommand();
                // Headers are loaded with the same filter; the investment test is done in memory
                // afterwards.
                string strSQL = "SELECT * FROM FakturyNag" + strFiltr + " ORDER BY Numer";
                oleCommand.CommandText = strSQL;
                oleCommand.CommandType = CommandType.Text;
                DataSet ds = DataBase.FillsDataSet(new DataSet(), oleCommand);

                // Nadanie źródła dla listy
                DataView dv = ds.Tables[0].DefaultView;

                // Utworzenie tablicy z kolekcjami pomocniczymi
                Hashtable htMaterialy = new Hashtable(dv.Count);
                foreach (DataRowView rv in dv)
                {
                    ArrayList al = new ArrayList();
                    htMaterialy[(int)rv.Row["ID"]] = al;
                }


                // Zapisuje informacje o powiązaniu faktuy -> inwestycji po materialach
                oleCommand.CommandText = "SELECT DISTINCT NakladyWyn.IDInw, FakturyPoz.IDFaktury FROM FakturyPoz, NakladyWyn WHERE NakladyWyn.ID=FakturyPoz.IDNakWyn";
                DataSet dsRes = null;
                try
                {
                    dsRes = DataBase.FillsDataSet(new DataSet(), oleCommand);
                }
                catch (Exception ex)
                {
                    ex.ToString();
                }
                dv = dsRes.Tables[0].DefaultView;
                foreach (DataRowView rv in dv)
                {
                    ArrayList al;
                    al = (ArrayList)htMaterialy[(int)rv.Row["IDFaktury"]];
                    if (al != null) al.Add((int)rv.Row["IDInw"]); 
                }

                // Tak samo jak wyzej, ale dla operacji
                oleCommand.CommandText = "SELECT DISTINCT IDInw, IDFaktury, Wartosc FROM FakturyPozInne";
                dsRes = DataBase.FillsDataSet(new DataSet(), oleCommand);
                dv = dsRes.Tables[0].DefaultView;
                foreach (DataRowView rv in dv)
                {
                    if ( (double)rv.Row["Wartosc"] > 0 )
                    {
                        ArrayList al = (ArrayList)htMaterialy[(int)rv.Row["IDFaktury"]];
                        if (al != null) al.Add((int)rv.Row["IDInw"]);
                    }
                }

                int IDInwestycji = ((CBInwestItem)cbInwestycje.SelectedItem).ID;

                // Example: header 7 has lines for investments 2 and 5 and an "Inne" row of value 0
                // for investment 3, so its list is [2, 5]. It is listed when 2 or 5 is selected
                // but not when 3 is. The break keeps a header from being added twice when its list
                // repeats the ID.
                dv = ds.Tables[0].DefaultView;
                foreach (DataRowView rv in dv)
                {
                    ArrayList al = (ArrayList)htMaterialy[(int)rv.Row["ID"]];
                    foreach (int ID in al)
                    {
                        if (ID == IDInwestycji)
                        {
                            lvFaktury.Items.Add(new LVIFaktury((int)rv.Row["ID"],
                                ((DateTime)rv.Row["Data"]).ToShortDateString(),
                                (string)rv.Row["Numer"]));

                            break;
                        }
                    }
                }
            }
            lvFaktury.EndUpdate();
        }

		/// <summary>
		/// Only a non-empty selection changes the active invoice; clearing the selection leaves the
		/// tree showing the previous invoice. FMain.IDAktywnaFaktura is shared state that the
		/// positions refresh reads.
		/// </summary>
		private void lvFaktury_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (lvFaktury.SelectedIndices.Count > 0)
            {               
                LVIFaktury lvifak = (LVIFaktury)(lvFaktury.Items[lvFaktury.SelectedIndices[0]]);
                FMain.IDAktywnaFaktura = lvifak.ID;                
                RefreshFakturyPozList();
            }
        }
		private void lvFaktury_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			// Clicking a column re-sorts the list by that column through the shared comparer
			// helper, which receives bSortDirection by reference.
			ListViewItemComparer.Sortuj(e.Column, ref bSortDirection, lvFaktury, ColumnNames, NumericColumns, nfiColumns); 
		}
        private void lvFaktury_DoubleClick(object sender, System.EventArgs e)
        {
            EdytujFakture();
        }
        /// <summary>
        /// Refused when the database holds no investments. The dialog opens in new mode (true) with
        /// the active investment and invoice ID 0, and both lists are reloaded only when it returns
        /// OK.
        /// </summary>
        public void NowaFaktura()
        {
            if (!CInwestycja.IsDBContainInwestycje())
            {
                Utils.ShowWarning(GetFormResource("FORM_WARNING_BRAK_INW"));
                return;
            }
            FDodajFakture fDodF = new FDodajFakture(true, FMain.IDAktywnaInwestycja, 0);
            if (fDodF.ShowDialog() == DialogResult.OK)
            {
                RefreshFakturyForm();
            }
        }
		/// <summary>
		/// Same investment check as NowaFaktura, then opens the dialog in edit mode (false) for the
		/// first selected header.
		/// </summary>
		public void EdytujFakture()
		{
            if (!CInwestycja.IsDBContainInwestycje())
            {
                Utils.ShowWarning(GetFormResource("FORM_WARNING_BRAK_INW"));
                return;
            }
			if(lvFaktury.SelectedIndices.Count > 0)
			{
                LVIFaktury lvifak = (LVIFaktury)(lvFaktury.Items[lvFaktury.SelectedIndices[0]]);
                FDodajFakture fDodF = new FDodajFakture(false, FMain.IDAktywnaInwestycja, lvifak.ID);
                if (fDodF.ShowDialog() == DialogResult.OK)
                {
                    RefreshFakturyForm();
                }
			}
			else
			{
				Utils.ShowWarning(GetFormResource("FORM_WARNING_EDYTUJ"));
			}
		}

 		/// <summary>
 		/// Deletion is blocked if any top-level node of the tree has StanInw 2. The tree holds the
 		/// positions of FMain.IDAktywnaFaktura, which the selection handler keeps equal to the
 		/// selected header, and its top-level nodes are the investment groups. After confirmation
 		/// the header is removed through CFakturaNag.DeleteBy and the lists are reloaded.
 		/// </summary>
 		public void UsunFakture()
		{
            if (lvFaktury.SelectedIndices.Count > 0)
            {
                LVIFaktury lvifak = (LVIFaktury)(lvFaktury.Items[lvFaktury.SelectedIndices[0]]);

                // The foreach casts each node to TVIFakturyPoz, which holds because tlvPozycje
                // only ever receives that type.
                foreach (TVIFakturyPoz poz in this.tlvPozycje.Nodes)
                {
                    if (poz.StanInw == 2)
                    {
                        Utils.ShowWarning(Utils.GetFormResource("WARNING_FAKTURY_INWEST_ZAKONCZONA"));
                        return;
                    }
                }
                if (Utils.ShowQuestion(GetFormResource("FORM_QUESTION_USUN")) == DialogResult.OK)
                {
                    CFakturaNag.DeleteBy(lvifak.ID);
                    RefreshFakturyForm();
                }
            }
            else
            {
				Utils.ShowWarning(GetFormResource("FORM_WARNING_USUN"));
			}
		}
        

        /// <summary>
        /// Builds the positions tree by grouping consecutive rows. Positions come ordered by IDInw,
        /// and a new investment group starts whenever IDInw differs from the previous row, so
        /// groups appear in IDInw order. An investment that has only "Inne" rows gets no group
        /// here.
        /// </summary>
        public void RefreshFakturyPozList2()
        {
            tlvPozycje.Nodes.Clear();

            OleDbCommand oleCommand = new OleDbCommand();
            string strSQL = string.Format("SELECT ID,Nazwa,Stan FROM Inwestycje",
                FMain.IDAktywnaFaktura);
            oleCommand.CommandText = strSQL;
            oleCommand.CommandType = CommandType.Text;
            DataSet ds = DataBase.FillsDataSet(new DataSet(), oleCommand);

            DataView dv = ds.Tables[0].DefaultView;
            // Name and Stan of every investment by ID, used to label and mark the group nodes.
            Hashtable htNazwy = new Hashtable();
            Hashtable htStany = new Hashtable();
            foreach (DataRowView rv in dv)
            {
                htNazwy[(int)rv.Row["ID"]] = (string)rv.Row["Nazwa"];
                htStany[(int)rv.Row["ID"]] = (int)rv.Row["Stan"];
            }

            // Wypisuje pozycje ktore nie nalezą do materialow/sprzetu tylko do operacji



            oleCommand = new OleDbCommand();
            // "Inne" rows of the active invoice. Their state is looked up in htStany, so each
            // IDInw must exist in Inwestycje.
            strSQL = string.Format("SELECT * " +
                "FROM FakturyPozInne " +
                "WHERE FakturyPozInne.IDFaktury={0}", FMain.IDAktywnaFaktura);
            oleCommand.CommandText = strSQL;
            oleCommand.CommandType = CommandType.Text;
            ds = DataBase.FillsDataSet(new DataSet(), oleCommand);

            dv = ds.Tables[0].DefaultView;
            // "Inne" nodes still waiting for their investment group.
            ArrayList tvipoz = new ArrayList();
            foreach (DataRowView rv in dv)
            {
                tvipoz.Add(
                    new TVIFakturyPoz(
                    TVIFakturyPoz.TypWezla.POZYCJA_INNE,
                    (int)rv.Row["ID"],
                    (int)rv.Row["IDInw"],
                    (int)htStany[(int)rv.Row["IDInw"]],
                    "Inne " + (string)rv.Row["Typ"],
                    "",
                    0f,
                    "",
                    (double)rv.Row["Wartosc"],
                    0, 0, 0, (string)rv.Row["Typ"]
                ));
            }

            oleCommand = new OleDbCommand();
            strSQL = string.Format("SELECT "+
                "FakturyPoz.*,NakladyWyn.Nazwa,NakladyWyn.Jm," +
                "NakladyWyn.IDInw,NakladyWyn.Typ "+
                "FROM FakturyPoz " +
                "INNER JOIN NakladyWyn ON FakturyPoz.IDNakWyn=NakladyWyn.ID " +
                "WHERE FakturyPoz.IDFaktury={0} " +
                "ORDER BY IDInw, Nazwa", FMain.IDAktywnaFaktura);
            oleCommand.CommandText = strSQL;
            oleCommand.CommandType = CommandType.Text;
            ds = DataBase.FillsDataSet(new DataSet(), oleCommand);

            dv = ds.Tables[0].DefaultView;
            Hashtable hashtableinne = new Hashtable();
            int iActInw = 0;
            double dActKoszty = 0;
            double dActKosztyInne = 0;
            TVIFakturyPoz tvipozAct = null;
            this.Koszty = 0;
            this.KosztyInne = 0;
            foreach (DataRowView rv in dv)
            {
                // When IDInw changes, the previous group is closed: its matching "Inne" nodes are
                // moved under it, its sums are written with SetKoszty, and it is added to the
                // tree. The loop runs over a clone because nodes are removed from tvipoz during
                // the iteration.
                if ((int)rv.Row["IDInw"] != iActInw)
                {
                    if (tvipozAct != null)
                    {
                        foreach (TVIFakturyPoz newtvipoz in (ArrayList)tvipoz.Clone())
                        {
                            if (tvipozAct.IDInw == newtvipoz.IDInw)
                            {
                                dActKosztyInne += newtvipoz.Wartosc;
                                this.KosztyInne += newtvipoz.Wartosc;
                                newtvipoz.Ojciec = tvipozAct;
                                tvipozAct.Nodes.Add(newtvipoz);
                                tvipoz.Remove(newtvipoz);
                            }
                        }
                        tvipozAct.SetKoszty(dActKoszty, dActKosztyInne);
                        tlvPozycje.Nodes.Add(tvipozAct);
                    }
                    // The sums restart for the new group, and the group node takes the ID of its
                    // first position row.
                    dActKoszty = 0;
                    dActKosztyInne = 0;

                    iActInw = (int)rv.Row["IDInw"];
                    tvipozAct = new TVIFakturyPoz(
                        TVIFakturyPoz.TypWezla.INWESTYCJA,
                        (int)rv.Row["ID"],
                        (int)rv.Row["IDInw"],
                        (int)htStany[(int)rv.Row["IDInw"]],
                        (string)htNazwy[(int)rv.Row["IDInw"]],
                        "",
                        0f,
                        "",
                        0.0,
                        0, 0, 0, ""
                        );
                }

                TVIFakturyPoz tvipozPoz = new TVIFakturyPoz(
                    TVIFakturyPoz.TypWezla.POZYCJA, 
                    (int)rv.Row["ID"],
                    (int)rv.Row["IDInw"],
                    (int)htStany[(int)rv.Row["IDInw"]],
                    (string)rv.Row["Nazwa"],
                    (string)rv.Row["Lp"],
                    (double)rv.Row["Ilosc"],
                    (string)rv.Row["Jm"],
                    (double)rv.Row["Wartosc"],
                    0,0,0, (string)rv.Row["Typ"]);
                // Each position's value goes into both the group sum and the invoice total.
                dActKoszty += tvipozPoz.Wartosc;
                this.Koszty += tvipozPoz.Wartosc;
                tvipozPoz.Ojciec = tvipozAct;
                tvipozAct.Nodes.Add(tvipozPoz);
            }

            // The last group is not followed by a change of IDInw, so it is closed here after the
            // loop. Its matches are not removed from tvipoz because the list is not used again.
            if (tvipozAct != null)
            {
                foreach (TVIFakturyPoz newtvipoz in tvipoz)
                {
                    if (tvipozAct.IDInw == newtvipoz.IDInw)
                    {
                        dActKosztyInne += newtvipoz.Wartosc;
                        this.KosztyInne += newtvipoz.Wartosc;
                        newtvipoz.Ojciec = tvipozAct;
                        tvipozAct.Nodes.Add(newtvipoz);
                    }
                }
                tvipozAct.SetKoszty(dActKoszty, dActKosztyInne);
                tlvPozycje.Nodes.Add(tvipozAct);
            }

            // Every group is shown expanded. The three labels show the invoice totals, with Razem
            // computed as Koszty plus KosztyInne.
            tlvPozycje.ExpandAll();
            tlvPozycje.Refresh();
            labKosztyVal.Text = this.Koszty.ToString("N", DataBase.nfiWartosc);
            labKosztyInneVal.Text = this.KosztyInne.ToString("N", DataBase.nfiWartosc);
            labKosztyRazemVal.Text = (this.Koszty + this.KosztyInne).ToString("N", DataBase.nfiWartosc);
        }
        /// <summary>
        /// Rebuilds the positions tree for FMain.IDAktywnaFaktura. Every investment gets a
        /// PositionClass, and the invoice's ordinary positions and "Inne" rows are attached to it.
        /// The investments are then walked in name order, so group nodes appear alphabetically. An
        /// investment gets a node only if the invoice has a position or a non-zero "Inne" value for
        /// it.
        /// </summary>
        public void RefreshFakturyPozList()
        {
            Koszty = 0;
            KosztyInne = 0;
            tlvPozycje.Nodes.Clear();

            // Nazwy inwestycji
            OleDbCommand oleCommand = new OleDbCommand();
            string strSQL = string.Format("SELECT ID,Nazwa,Stan FROM Inwestycje ORDER BY NAZWA");
            oleCommand.CommandText = strSQL;
            oleCommand.CommandType = CommandType.Text;
            DataSet ds = DataBase.FillsDataSet(new DataSet(), oleCommand);

            // Lista - kolekcja inwestycji, jako pierwsza kolekcja
            DataView dv = ds.Tables[0].DefaultView;
            // Lookup by investment ID, plus the same objects in name order; both collections share
            // the PositionClass instances.
            Hashtable htIDIwestToTree = new Hashtable(dv.Count);
            ArrayList alIwestTree = new ArrayList(dv.Count);
            foreach (DataRowView rv in dv)
            {
                PositionClass inwest = new PositionClass((int)rv.Row["ID"],
                    (string)rv.Row["Nazwa"], (int)rv.Row["Stan"], null);
                htIDIwestToTree[(int)rv.Row["ID"]] = inwest;
                alIwestTree.Add(inwest);
            }



            // Wypisuje pozycje operacji
            oleCommand = new OleDbCommand();
            strSQL = string.Format("SELECT * " +
                "FROM FakturyPozInne " +
                "WHERE FakturyPozInne.IDFaktury={0}", FMain.IDAktywnaFaktura);
            oleCommand.CommandText = strSQL;
            oleCommand.CommandType = CommandType.Text;
            ds = DataBase.FillsDataSet(new DataSet(), oleCommand);

            // Tworzenie kolekcji dla operacji
            dv = ds.Tables[0].DefaultView;
            // "Inne" rows are kept separately for Typ "M" and for every other Typ, keyed by IDInw.
            // A later row with the same key overwrites an earlier one, so at most one of each kind
            // is shown per investment. These nodes carry StanInw 0; UsunFakture checks only the
            // group nodes.
            Hashtable htKollInneM = new Hashtable();
            Hashtable htKollInneS = new Hashtable();
            foreach (DataRowView rv in dv)
            {
                // Rzutuje wartosc na nowy obiekt ktory przypina do obiektu inwestycja
                TVIFakturyPoz tvipozInne = new TVIFakturyPoz(
                    TVIFakturyPoz.TypWezla.POZYCJA_INNE,
                    (int)rv.Row["ID"],
                    (int)rv.Row["IDInw"],
                    0,
                    "Inne " + (string)rv.Row["Typ"],
                    "",
                    0f,
                    "",
                    (double)rv.Row["Wartosc"],
                    0, 0, 0, (string)rv.Row["Typ"]
                );

                if( (string)rv.Row["Typ"] == "M")
                    htKollInneM[(int)rv.Row["IDInw"]] = tvipozInne;
                else
                    htKollInneS[(int)rv.Row["IDInw"]] = tvipozInne;
            }



            // Zapisuje informacje o pozycjach
            oleCommand = new OleDbCommand();
            strSQL = string.Format("SELECT "+
                "FakturyPoz.*,NakladyWyn.Nazwa,NakladyWyn.Jm," +
                "NakladyWyn.IDInw,NakladyWyn.Typ "+
                "FROM FakturyPoz " +
                "INNER JOIN NakladyWyn ON FakturyPoz.IDNakWyn=NakladyWyn.ID " +
                "WHERE FakturyPoz.IDFaktury={0} " +
                "ORDER BY IDInw, Nazwa", FMain.IDAktywnaFaktura);
            oleCommand.CommandText = strSQL;
            oleCommand.CommandType = CommandType.Text;
            ds = DataBase.FillsDataSet(new DataSet(), oleCommand);

            // Wypisuje pozycje do kolekcji na czas operacji obslugi danych
            dv = ds.Tables[0].DefaultView;
            // Each joined row is matched to the investment of its NakladyWyn record. The group
            // node is created on the first row for that investment and takes that row's ID.
            foreach (DataRowView rv in dv)
            {
                // Potrzebny styczny do obiektu od kolekcji inwestycji
                PositionClass pc = (PositionClass)htIDIwestToTree[(int)rv.Row["IDInw"]];
                if (pc.tviInwest == null)
                {
                    pc.tviInwest = new TVIFakturyPoz(
                        TVIFakturyPoz.TypWezla.INWESTYCJA,
                        (int)rv.Row["ID"],
                        (int)rv.Row["IDInw"],
                        pc.Stan,
                        pc.Nazwa,
                        "",
                        0f,
                        "",
                        0.0,
                        0, 0, 0, ""
                        );
                }

                // Przepisuje dane z kolekcji danych
                TVIFakturyPoz tvipozPoz = new TVIFakturyPoz(
                    TVIFakturyPoz.TypWezla.POZYCJA, 
                    (int)rv.Row["ID"],
                    (int)rv.Row["IDInw"],
                    pc.Stan,
                    (string)rv.Row["Nazwa"],
                    (string)rv.Row["Lp"],
                    (double)rv.Row["Ilosc"],
                    (string)rv.Row["Jm"],
                    (double)rv.Row["Wartosc"],
                    0,0,0, (string)rv.Row["Typ"]);

                // Sumowanie
                pc.Koszty += tvipozPoz.Wartosc;
                // Invoice total across all investments; pc.Koszty above is the sum for one
                // investment.
                this.Koszty += tvipozPoz.Wartosc;

                // Przypisanie powiązań
                tvipozPoz.Ojciec = pc.tviInwest;
                pc.tviInwest.Nodes.Add(tvipozPoz);
            }

            // Wypisuje inne pozycje do obiektow inwestycji na zasadzie obsluzenia pozycji z nazwami w wezlach
            foreach (PositionClass pc in alIwestTree)
            {
                // "Inne" nodes with a zero value are skipped entirely. If the investment has no
                // group node yet, one is created with the investment ID as its ID. Example:
                // positions of 100 and 50 plus an "Inne" M of 20 give the group Koszty 150,
                // KosztyInne 20 and Razem 170.
                if (htKollInneM.ContainsKey(pc.ID))
                {
                    TVIFakturyPoz newtvipoz = (TVIFakturyPoz)htKollInneM[pc.ID];
                    if (newtvipoz.Wartosc != 0)
                    {
                        if (pc.tviInwest == null)
                        {
                            pc.tviInwest = new TVIFakturyPoz(
                                TVIFakturyPoz.TypWezla.INWESTYCJA,
                                pc.ID,
                                pc.ID,
                                pc.Stan,
                                pc.Nazwa,
                                "",
                                0f,
                                "",
                                0.0,
                                0, 0, 0, ""
                            );
                        }
                        newtvipoz.Ojciec = pc.tviInwest;
                        pc.tviInwest.Nodes.Add(newtvipoz);
                        pc.KosztyInne += newtvipoz.Wartosc;
                        this.KosztyInne += newtvipoz.Wartosc;
                    }
                }
                // Same steps for the non-M entry, which can reuse a group node created just above.
                if (htKollInneS.ContainsKey(pc.ID))
                {
                    TVIFakturyPoz newtvipoz = (TVIFakturyPoz)htKollInneS[pc.ID];
                    if (newtvipoz.Wartosc != 0)
                    {
                        if (pc.tviInwest == null)
                        {
                            pc.tviInwest = new TVIFakturyPoz(
                                TVIFakturyPoz.TypWezla.INWESTYCJA,
                                pc.ID,
                                pc.ID,
                                pc.Stan,
                                pc.Nazwa,
                                "",
                                0f,
                                "",
                                0.0,
                                0, 0, 0, ""
                            );
                        }
                        newtvipoz.Ojciec = pc.tviInwest;
                        pc.tviInwest.Nodes.Add(newtvipoz);
                        pc.KosztyInne += newtvipoz.Wartosc;
                        this.KosztyInne += newtvipoz.Wartosc;
                    }
                }
                // Group sums are written only after all of the investment's children are attached;
                // investments with no attached node are left out of the tree.
                if (pc.tviInwest != null)
                {
                    pc.tviInwest.SetKoszty(pc.Koszty, pc.KosztyInne);
                    tlvPozycje.Nodes.Add(pc.tviInwest);
                }
            }

            tlvPozycje.ExpandAll();
            tlvPozycje.Refresh();
            labKosztyVal.Text = this.Koszty.ToString("N", DataBase.nfiWartosc);
            labKosztyInneVal.Text = this.KosztyInne.ToString("N", DataBase.nfiWartosc);
            labKosztyRazemVal.Text = (this.Koszty + this.KosztyInne).ToString("N", DataBase.nfiWartosc);
        }
    }
}
