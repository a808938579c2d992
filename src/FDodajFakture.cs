/*
 * Shows a dialog for entering or editing an invoice header (CFakturaNag) and its positions and
 * extra costs for one investment at a time, identified by IDInw. The constructor either creates a
 * header record at once or loads an existing one. Load localizes the controls, fills the
 * investment combo, then the position list, the invoice-wide summary and the two extra-cost boxes.
 * Add, edit, delete and investment switches write to the database immediately and then re-query
 * the lists. OK saves the extra costs and the header, while Cancel or Escape deletes a header
 * created in new mode.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Data;
using System.Data.OleDb;

namespace Wykonawca
{
    public class FDodajFakture : System.Windows.Forms.Form
    {
		private System.Windows.Forms.Button btnAnuluj;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.Label labNumer;
        private System.Windows.Forms.TextBox tbNumer;
        private System.Windows.Forms.Label labListaNak;
        private System.Windows.Forms.ListView lvNaklady;
        private System.Windows.Forms.Label labData;
        private System.Windows.Forms.DateTimePicker dtpData;
        private System.Windows.Forms.ComboBox cbInwest;
        private System.Windows.Forms.Label labInwest;
        private System.Windows.Forms.Button btnDod;
        private System.Windows.Forms.ToolBar toolBar;
        private System.Windows.Forms.ToolBarButton tbbSprzet;
        private System.Windows.Forms.ToolBarButton tbbMater;
        private System.Windows.Forms.GroupBox gbInne;
        private System.Windows.Forms.Label labMater;
        private System.Windows.Forms.Label labSprzet;
        private System.Windows.Forms.Label labSumMater;
        private System.Windows.Forms.Label labSumSprz;
        private System.Windows.Forms.Label labSumRazem;
        private System.Windows.Forms.ListView lvPodsum;
        private System.Windows.Forms.ColumnHeader columnHeader6;
        private System.Windows.Forms.ColumnHeader columnHeader7;
        private System.Windows.Forms.ColumnHeader columnHeader8;
        private System.Windows.Forms.ColumnHeader columnHeader9;
        private System.Windows.Forms.ColumnHeader columnHeader10;
        private System.Windows.Forms.Label labListaWart;
        private System.Windows.Forms.ColumnHeader columnHeader11;
        private System.Windows.Forms.ColumnHeader columnHeader12;
        private System.Windows.Forms.ColumnHeader columnHeader13;
        private System.Windows.Forms.Label labSumMaterVal;
        private System.Windows.Forms.Label labSumSprzVal;
        private System.Windows.Forms.Label labSumRazemVal;
        private System.Windows.Forms.Label labWartRazemVal;
        private System.Windows.Forms.Label labWartRazem;
        private System.Windows.Forms.Button btnEdytuj;
        private System.Windows.Forms.Button btnUsun;

		/// <summary>
		/// Parallel per-column arrays for lvNaklady: column titles, whether a column sorts as a
		/// number, and the NumberFormatInfo used to parse it. All three are indexed by column
		/// number and passed together to ListViewItemComparer.Sortuj.
		/// </summary>
		private bool[] NumericColumnsPos;
		private string[] ColumnNamesPos;
		private System.Globalization.NumberFormatInfo[] nfiColumnsPos;
        
		/// <summary>
		/// Same three per-column arrays for lvPodsum, eight entries each.
		/// </summary>
		private bool[] NumericColumnsWart;
		private string[] ColumnNamesWart;
		private System.Globalization.NumberFormatInfo[] nfiColumnsWart;

        private System.Windows.Forms.Button btnZapisz;
        private System.Windows.Forms.TextBox tbMaterialy;
        private System.Windows.Forms.TextBox tbSprzet;

        private System.Resources.ResourceManager resMenager;

        /// <summary>
        /// Current investment; RefreshInwestycjeList may replace it with the first listed
        /// investment, and cbInwest_SelectedIndexChanged replaces it on user choice.
        /// </summary>
        int IDInw = 0;
        bool bNowaFaktura = true;

        CFakturaNag faktura;
        /// <summary>
        /// IDs of this investment's extra-cost rows in FakturyPozInne for types "M" and "S"; 0
        /// means no row exists yet, which makes ZapiszInne create one instead of updating.
        /// </summary>
        int IDFakturyInneM = 0;
        int IDFakturyInneS = 0;
        double InneM = 0;
        double InneS = 0;
        
        /// <summary>
        /// True only while Load fills the controls, so the combo's SelectedIndexChanged does not
        /// save or refresh on half-loaded state.
        /// </summary>
        bool bInitialize = false;
        /// <summary>
        /// Current sort direction per list, passed by ref so Sortuj can flip it on each column
        /// click.
        /// </summary>
        private bool bSortDirectionPos = true;
        private bool bSortDirectionWart = true;

        /// <summary>
        /// Number of positions of both types on this invoice for the current investment, set by
        /// RefreshFakturyPozList and checked in btnDod_Click.
        /// </summary>
        int iFakturyCount = 0;

        /// <summary>
        /// In new mode a header record is created right away with today's short date and an empty
        /// number, so positions can reference faktura.ID before the user saves; btnAnuluj_Click
        /// deletes it again if the dialog is cancelled. In edit mode the header is loaded by ID.
        /// </summary>
        public FDodajFakture(bool bNowaFaktura,int IDInw,int IDFaktury)
        {
            InitializeComponent();
            this.bNowaFaktura = bNowaFaktura;
            this.IDInw        = IDInw;
            if (bNowaFaktura)
            {
                faktura = CFakturaNag.CreateFakturaNag(DateTime.Today.ToShortDateString(), "");
            }
            else
            {
                faktura    = new CFakturaNag();
                faktura.ID = IDFaktury;
                faktura.Select();
            }
        }

        /// <summary>
        /// Disposes the designer container with the form; controls added to the form are disposed
        /// by the base class.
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
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Designer layout. Most texts set here are overwritten in FDodajFakture_Load from
        /// resources. Both extra-cost text boxes share tbMaterialy_Leave, and almost every input
        /// control routes KeyPress to form_KeyPress so Escape works from any of them.
        /// </summary>
        private void InitializeComponent()
        {
            this.labNumer = new System.Windows.Forms.Label();
            this.tbNumer = new System.Windows.Forms.TextBox();
            this.btnZapisz = new System.Windows.Forms.Button();
            this.btnAnuluj = new System.Windows.Forms.Button();
            this.labListaNak = new System.Windows.Forms.Label();
            this.lvNaklady = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.labData = new System.Windows.Forms.Label();
            this.dtpData = new System.Windows.Forms.DateTimePicker();
            this.cbInwest = new System.Windows.Forms.ComboBox();
            this.labInwest = new System.Windows.Forms.Label();
            this.btnDod = new System.Windows.Forms.Button();
            this.toolBar = new System.Windows.Forms.ToolBar();
            this.tbbMater = new System.Windows.Forms.ToolBarButton();
            this.tbbSprzet = new System.Windows.Forms.ToolBarButton();
            this.gbInne = new System.Windows.Forms.GroupBox();
            this.labSprzet = new System.Windows.Forms.Label();
            this.labMater = new System.Windows.Forms.Label();
            this.tbMaterialy = new System.Windows.Forms.TextBox();
            this.labSumMater = new System.Windows.Forms.Label();
            this.labSumSprz = new System.Windows.Forms.Label();
            this.labSumRazem = new System.Windows.Forms.Label();
            this.lvPodsum = new System.Windows.Forms.ListView();
            this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader8 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader9 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader10 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader11 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader12 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader13 = new System.Windows.Forms.ColumnHeader();
            this.labListaWart = new System.Windows.Forms.Label();
            this.labSumMaterVal = new System.Windows.Forms.Label();
            this.labSumSprzVal = new System.Windows.Forms.Label();
            this.labSumRazemVal = new System.Windows.Forms.Label();
            this.labWartRazemVal = new System.Windows.Forms.Label();
            this.labWartRazem = new System.Windows.Forms.Label();
            this.btnEdytuj = new System.Windows.Forms.Button();
            this.btnUsun = new System.Windows.Forms.Button();
            this.tbSprzet = new System.Windows.Forms.TextBox();
            this.gbInne.SuspendLayout();
            this.SuspendLayout();
            // 
            // labNumer
            // 
            this.labNumer.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
            this.labNumer.Location = new System.Drawing.Point(4, 36);
            this.labNumer.Name = "labNumer";
            this.labNumer.Size = new System.Drawing.Size(88, 20);
            this.labNumer.TabIndex = 1;
            this.labNumer.Text = "Numer faktury:";
            this.labNumer.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tbNumer
            // 
            this.tbNumer.Location = new System.Drawing.Point(94, 36);
            this.tbNumer.Name = "tbNumer";
            this.tbNumer.Size = new System.Drawing.Size(380, 20);
            this.tbNumer.TabIndex = 2;
            this.tbNumer.Text = "";
            this.tbNumer.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.form_KeyPress);
            // 
            // btnZapisz
            // 
            this.btnZapisz.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnZapisz.Location = new System.Drawing.Point(524, 462);
            this.btnZapisz.Name = "btnZapisz";
            this.btnZapisz.TabIndex = 24;
            this.btnZapisz.Text = "OK";
            this.btnZapisz.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.form_KeyPress);
            this.btnZapisz.Click += new System.EventHandler(this.btnZapisz_Click);
            // 
            // btnAnuluj
            // 
            this.btnAnuluj.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnAnuluj.Location = new System.Drawing.Point(604, 462);
            this.btnAnuluj.Name = "btnAnuluj";
            this.btnAnuluj.TabIndex = 25;
            this.btnAnuluj.Text = "Anuluj";
            this.btnAnuluj.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.form_KeyPress);
            this.btnAnuluj.Click += new System.EventHandler(this.btnAnuluj_Click);
            // 
            // labListaNak
            // 
            this.labListaNak.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
            this.labListaNak.Location = new System.Drawing.Point(8, 94);
            this.labListaNak.Name = "labListaNak";
            this.labListaNak.Size = new System.Drawing.Size(154, 20);
            this.labListaNak.TabIndex = 7;
            this.labListaNak.Text = "Nakłady podstawowe:";
            this.labListaNak.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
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
            this.lvNaklady.Location = new System.Drawing.Point(8, 118);
            this.lvNaklady.MultiSelect = false;
            this.lvNaklady.Name = "lvNaklady";
            this.lvNaklady.Size = new System.Drawing.Size(672, 144);
            this.lvNaklady.TabIndex = 14;
            this.lvNaklady.View = System.Windows.Forms.View.Details;
            this.lvNaklady.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.form_KeyPress);
            this.lvNaklady.DoubleClick += new System.EventHandler(this.lvNaklady_DoubleClick);
            this.lvNaklady.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvNaklady_ColumnClick);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Lp";
            this.columnHeader1.Width = 43;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Nakład wynikowy";
            this.columnHeader2.Width = 380;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Ilość";
            this.columnHeader3.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.columnHeader3.Width = 83;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Jm";
            this.columnHeader4.Width = 57;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "Wartość";
            this.columnHeader5.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.columnHeader5.Width = 86;
            // 
            // labData
            // 
            this.labData.Location = new System.Drawing.Point(486, 36);
            this.labData.Name = "labData";
            this.labData.Size = new System.Drawing.Size(96, 20);
            this.labData.TabIndex = 3;
            this.labData.Text = "Data wystawienia:";
            this.labData.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // dtpData
            // 
            this.dtpData.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpData.Location = new System.Drawing.Point(582, 36);
            this.dtpData.Name = "dtpData";
            this.dtpData.Size = new System.Drawing.Size(96, 20);
            this.dtpData.TabIndex = 4;
            this.dtpData.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.form_KeyPress);
            // 
            // cbInwest
            // 
            this.cbInwest.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbInwest.Location = new System.Drawing.Point(156, 60);
            this.cbInwest.Name = "cbInwest";
            this.cbInwest.Size = new System.Drawing.Size(524, 21);
            this.cbInwest.TabIndex = 6;
            this.cbInwest.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.form_KeyPress);
            this.cbInwest.SelectedIndexChanged += new System.EventHandler(this.cbInwest_SelectedIndexChanged);
            // 
            // labInwest
            // 
            this.labInwest.Location = new System.Drawing.Point(94, 60);
            this.labInwest.Name = "labInwest";
            this.labInwest.Size = new System.Drawing.Size(60, 20);
            this.labInwest.TabIndex = 5;
            this.labInwest.Text = "Inwestycja:";
            this.labInwest.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnDod
            // 
            this.btnDod.Location = new System.Drawing.Point(458, 272);
            this.btnDod.Name = "btnDod";
            this.btnDod.Size = new System.Drawing.Size(70, 23);
            this.btnDod.TabIndex = 17;
            this.btnDod.Text = "Dodaj";
            this.btnDod.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.form_KeyPress);
            this.btnDod.Click += new System.EventHandler(this.btnDod_Click);
            // 
            // toolBar
            // 
            this.toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
                                                                                       this.tbbMater,
                                                                                       this.tbbSprzet});
            this.toolBar.ButtonSize = new System.Drawing.Size(26, 25);
            this.toolBar.DropDownArrows = true;
            this.toolBar.Location = new System.Drawing.Point(0, 0);
            this.toolBar.Name = "toolBar";
            this.toolBar.ShowToolTips = true;
            this.toolBar.Size = new System.Drawing.Size(688, 31);
            this.toolBar.TabIndex = 0;
            this.toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar_ButtonClick);
            // 
            // tbbMater
            // 
            this.tbbMater.Pushed = true;
            this.tbbMater.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            this.tbbMater.ToolTipText = "Materiały";
            // 
            // tbbSprzet
            // 
            this.tbbSprzet.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            this.tbbSprzet.ToolTipText = "Sprzęt";
            // 
            // gbInne
            // 
            this.gbInne.Controls.Add(this.labSprzet);
            this.gbInne.Controls.Add(this.labMater);
            this.gbInne.Controls.Add(this.tbMaterialy);
            this.gbInne.Location = new System.Drawing.Point(8, 268);
            this.gbInne.Name = "gbInne";
            this.gbInne.Size = new System.Drawing.Size(304, 48);
            this.gbInne.TabIndex = 15;
            this.gbInne.TabStop = false;
            this.gbInne.Text = " Koszty pozostałych nakładów ";
            // 
            // labSprzet
            // 
            this.labSprzet.Location = new System.Drawing.Point(164, 20);
            this.labSprzet.Name = "labSprzet";
            this.labSprzet.Size = new System.Drawing.Size(40, 20);
            this.labSprzet.TabIndex = 2;
            this.labSprzet.Text = "Sprzęt:";
            this.labSprzet.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labMater
            // 
            this.labMater.Location = new System.Drawing.Point(14, 20);
            this.labMater.Name = "labMater";
            this.labMater.Size = new System.Drawing.Size(54, 20);
            this.labMater.TabIndex = 0;
            this.labMater.Text = "Materiały:";
            this.labMater.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tbMaterialy
            // 
            this.tbMaterialy.Location = new System.Drawing.Point(68, 20);
            this.tbMaterialy.Name = "tbMaterialy";
            this.tbMaterialy.Size = new System.Drawing.Size(86, 20);
            this.tbMaterialy.TabIndex = 1;
            this.tbMaterialy.Text = "0";
            this.tbMaterialy.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.form_KeyPress);
            this.tbMaterialy.Leave += new System.EventHandler(this.tbMaterialy_Leave);
            // 
            // labSumMater
            // 
            this.labSumMater.Location = new System.Drawing.Point(166, 94);
            this.labSumMater.Name = "labSumMater";
            this.labSumMater.Size = new System.Drawing.Size(54, 20);
            this.labSumMater.TabIndex = 8;
            this.labSumMater.Text = "Materiały:";
            this.labSumMater.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labSumSprz
            // 
            this.labSumSprz.Location = new System.Drawing.Point(328, 94);
            this.labSumSprz.Name = "labSumSprz";
            this.labSumSprz.Size = new System.Drawing.Size(40, 20);
            this.labSumSprz.TabIndex = 10;
            this.labSumSprz.Text = "Sprzęt:";
            this.labSumSprz.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labSumRazem
            // 
            this.labSumRazem.Location = new System.Drawing.Point(476, 94);
            this.labSumRazem.Name = "labSumRazem";
            this.labSumRazem.Size = new System.Drawing.Size(44, 20);
            this.labSumRazem.TabIndex = 12;
            this.labSumRazem.Text = "Razem:";
            this.labSumRazem.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lvPodsum
            // 
            this.lvPodsum.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                                                                                       this.columnHeader6,
                                                                                       this.columnHeader7,
                                                                                       this.columnHeader8,
                                                                                       this.columnHeader9,
                                                                                       this.columnHeader10,
                                                                                       this.columnHeader11,
                                                                                       this.columnHeader12,
                                                                                       this.columnHeader13});
            this.lvPodsum.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
            this.lvPodsum.FullRowSelect = true;
            this.lvPodsum.HideSelection = false;
            this.lvPodsum.Location = new System.Drawing.Point(8, 348);
            this.lvPodsum.MultiSelect = false;
            this.lvPodsum.Name = "lvPodsum";
            this.lvPodsum.Size = new System.Drawing.Size(672, 108);
            this.lvPodsum.TabIndex = 21;
            this.lvPodsum.View = System.Windows.Forms.View.Details;
            this.lvPodsum.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.form_KeyPress);
            this.lvPodsum.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvPodsum_ColumnClick);
            this.lvPodsum.SelectedIndexChanged += new System.EventHandler(this.lvPodsum_SelectedIndexChanged);
            // 
            // columnHeader6
            // 
            this.columnHeader6.Text = "Inwestycja";
            this.columnHeader6.Width = 172;
            // 
            // columnHeader7
            // 
            this.columnHeader7.Text = "Koszty M";
            this.columnHeader7.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.columnHeader7.Width = 69;
            // 
            // columnHeader8
            // 
            this.columnHeader8.Text = "Koszty S";
            this.columnHeader8.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.columnHeader8.Width = 71;
            // 
            // columnHeader9
            // 
            this.columnHeader9.Text = "Koszty razem";
            this.columnHeader9.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.columnHeader9.Width = 82;
            // 
            // columnHeader10
            // 
            this.columnHeader10.Text = "Inne M";
            this.columnHeader10.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.columnHeader10.Width = 58;
            // 
            // columnHeader11
            // 
            this.columnHeader11.Text = "Inne S";
            this.columnHeader11.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // columnHeader12
            // 
            this.columnHeader12.Text = "Inne Razem";
            this.columnHeader12.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.columnHeader12.Width = 77;
            // 
            // columnHeader13
            // 
            this.columnHeader13.Text = "RAZEM";
            this.columnHeader13.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // labListaWart
            // 
            this.labListaWart.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
            this.labListaWart.Location = new System.Drawing.Point(8, 324);
            this.labListaWart.Name = "labListaWart";
            this.labListaWart.Size = new System.Drawing.Size(196, 20);
            this.labListaWart.TabIndex = 20;
            this.labListaWart.Text = "Podsumowanie faktury:";
            this.labListaWart.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labSumMaterVal
            // 
            this.labSumMaterVal.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labSumMaterVal.Location = new System.Drawing.Point(220, 94);
            this.labSumMaterVal.Name = "labSumMaterVal";
            this.labSumMaterVal.Size = new System.Drawing.Size(100, 20);
            this.labSumMaterVal.TabIndex = 9;
            this.labSumMaterVal.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labSumSprzVal
            // 
            this.labSumSprzVal.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labSumSprzVal.Location = new System.Drawing.Point(368, 94);
            this.labSumSprzVal.Name = "labSumSprzVal";
            this.labSumSprzVal.Size = new System.Drawing.Size(100, 20);
            this.labSumSprzVal.TabIndex = 11;
            this.labSumSprzVal.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labSumRazemVal
            // 
            this.labSumRazemVal.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labSumRazemVal.Location = new System.Drawing.Point(520, 94);
            this.labSumRazemVal.Name = "labSumRazemVal";
            this.labSumRazemVal.Size = new System.Drawing.Size(160, 20);
            this.labSumRazemVal.TabIndex = 13;
            this.labSumRazemVal.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labWartRazemVal
            // 
            this.labWartRazemVal.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labWartRazemVal.Location = new System.Drawing.Point(122, 464);
            this.labWartRazemVal.Name = "labWartRazemVal";
            this.labWartRazemVal.Size = new System.Drawing.Size(128, 20);
            this.labWartRazemVal.TabIndex = 23;
            this.labWartRazemVal.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labWartRazem
            // 
            this.labWartRazem.Location = new System.Drawing.Point(10, 464);
            this.labWartRazem.Name = "labWartRazem";
            this.labWartRazem.Size = new System.Drawing.Size(114, 20);
            this.labWartRazem.TabIndex = 22;
            this.labWartRazem.Text = "Wszystkie inwestycje:";
            this.labWartRazem.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnEdytuj
            // 
            this.btnEdytuj.Location = new System.Drawing.Point(534, 272);
            this.btnEdytuj.Name = "btnEdytuj";
            this.btnEdytuj.Size = new System.Drawing.Size(70, 23);
            this.btnEdytuj.TabIndex = 18;
            this.btnEdytuj.Text = "Edytuj";
            this.btnEdytuj.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.form_KeyPress);
            this.btnEdytuj.Click += new System.EventHandler(this.btnEdytuj_Click);
            // 
            // btnUsun
            // 
            this.btnUsun.Location = new System.Drawing.Point(610, 272);
            this.btnUsun.Name = "btnUsun";
            this.btnUsun.Size = new System.Drawing.Size(70, 23);
            this.btnUsun.TabIndex = 19;
            this.btnUsun.Text = "Usuń";
            this.btnUsun.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.form_KeyPress);
            this.btnUsun.Click += new System.EventHandler(this.btnUsun_Click);
            // 
            // tbSprzet
            // 
            this.tbSprzet.Location = new System.Drawing.Point(212, 288);
            this.tbSprzet.Name = "tbSprzet";
            this.tbSprzet.Size = new System.Drawing.Size(86, 20);
            this.tbSprzet.TabIndex = 16;
            this.tbSprzet.Text = "0";
            this.tbSprzet.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.form_KeyPress);
            this.tbSprzet.Leave += new System.EventHandler(this.tbMaterialy_Leave);
            // 
            // FDodajFakture
            // 
            this.AcceptButton = this.btnZapisz;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(688, 491);
            this.ControlBox = false;
            this.Controls.Add(this.tbSprzet);
            this.Controls.Add(this.btnUsun);
            this.Controls.Add(this.btnEdytuj);
            this.Controls.Add(this.btnZapisz);
            this.Controls.Add(this.btnAnuluj);
            this.Controls.Add(this.labWartRazemVal);
            this.Controls.Add(this.labWartRazem);
            this.Controls.Add(this.labSumRazemVal);
            this.Controls.Add(this.labSumSprzVal);
            this.Controls.Add(this.labSumMaterVal);
            this.Controls.Add(this.lvPodsum);
            this.Controls.Add(this.labListaWart);
            this.Controls.Add(this.labSumRazem);
            this.Controls.Add(this.labSumSprz);
            this.Controls.Add(this.labSumMater);
            this.Controls.Add(this.gbInne);
            this.Controls.Add(this.toolBar);
            this.Controls.Add(this.btnDod);
            this.Controls.Add(this.labInwest);
            this.Controls.Add(this.cbInwest);
            this.Controls.Add(this.dtpData);
            this.Controls.Add(this.labData);
            this.Controls.Add(this.lvNaklady);
            this.Controls.Add(this.labListaNak);
            this.Controls.Add(this.tbNumer);
            this.Controls.Add(this.labNumer);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FDodajFakture";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Dane faktury";
            this.Load += new System.EventHandler(this.FDodajFakture_Load);
            this.gbInne.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

        /// <summary>
        /// Creates the ResourceManager on first call and reuses it afterwards; GetString returns
        /// null for a key the resource set does not contain.
        /// </summary>
        public string GetFormResource(string resName)
        {
            if (resMenager == null)
            {
                resMenager = new System.Resources.ResourceManager("Wykonawca.FDodajFaktureRes", GetType().Assembly);
            }
            return resMenager.GetString(resName);
        }
        
        /// <summary>
        /// The order matters: texts and sort metadata first, then data, then the initial sort,
        /// because Sortuj needs the column arrays and the items.
        /// </summary>
        private void FDodajFakture_Load(object sender, System.EventArgs e)
        {
            this.Text = GetFormResource("FORM_TYTUL");
            this.btnAnuluj.Text = GetFormResource("FORM_BTN_ANULUJ");

            // Sized from the designer column count, five here, so indices 0 to 4 map to
            // columnHeader1 to columnHeader5.
            this.ColumnNamesPos = new String[this.lvNaklady.Columns.Count];
            this.ColumnNamesPos[0] = this.columnHeader1.Text = GetFormResource("FORM_POS_COL_LP");
            this.ColumnNamesPos[1] = this.columnHeader2.Text = GetFormResource("FORM_POS_COL_NAZWA");
            this.ColumnNamesPos[2] = this.columnHeader3.Text = GetFormResource("FORM_POS_COL_ILOSC");
            this.ColumnNamesPos[3] = this.columnHeader4.Text = GetFormResource("FORM_POS_COL_JM");
            this.ColumnNamesPos[4] = this.columnHeader5.Text = GetFormResource("FORM_POS_COL_WARTOSC");
            // Columns 2 (quantity) and 4 (value) sort numerically, each parsed with the same
            // NumberFormatInfo LVIFakturyPoz used to format it.
            this.NumericColumnsPos = new bool[] { false, false, true, false, true };
            this.nfiColumnsPos = new System.Globalization.NumberFormatInfo[] { null, null, DataBase.nfiIlosc, null, DataBase.nfiWartosc };

            this.labNumer.Text = GetFormResource("FORM_LAB_NUMER");
            this.labListaNak.Text = GetFormResource("FORM_LAB_LISTA_POZ");
            this.labData.Text = GetFormResource("FORM_LAB_DATA");
            this.labInwest.Text = GetFormResource("FORM_LAB_INWEST");
            this.btnDod.Text = GetFormResource("FORM_BTN_DODAJ");
            this.tbbMater.ToolTipText  = GetFormResource("FORM_TOOLBAR_BTN_MATERIALY");
            this.tbbSprzet.ToolTipText = GetFormResource("FORM_TOOLBAR_BTN_SPRZET");

            this.gbInne.Text = GetFormResource("FORM_GROUPBOX_INNE");
            this.labMater.Text = GetFormResource("FORM_LAB_MATERIALY");
            this.labSprzet.Text = GetFormResource("FORM_LAB_SPRZET");
            this.labSumMater.Text = GetFormResource("FORM_LAB_MATERIALY_SUM");
            this.labSumSprz.Text = GetFormResource("FORM_LAB_SPRZET_SUM");
            this.labSumRazem.Text = GetFormResource("FORM_LAB_MS_SUM");

            this.ColumnNamesWart = new String[this.lvPodsum.Columns.Count];
            this.ColumnNamesWart[0] = this.columnHeader6.Text = GetFormResource("FORM_WART_COL_NAZWA");
            this.ColumnNamesWart[1] = this.columnHeader7.Text = GetFormResource("FORM_WART_COL_KOSZTM");
            this.ColumnNamesWart[2] = this.columnHeader8.Text = GetFormResource("FORM_WART_COL_KOSZTS");
            this.ColumnNamesWart[3] = this.columnHeader9.Text = GetFormResource("FORM_WART_COL_KOSZTRAZEM");
            this.ColumnNamesWart[4] = this.columnHeader10.Text = GetFormResource("FORM_WART_COL_INNEM");
            this.ColumnNamesWart[5] = this.columnHeader11.Text = GetFormResource("FORM_WART_COL_INNES");
            this.ColumnNamesWart[6] = this.columnHeader12.Text = GetFormResource("FORM_WART_COL_INNERAZEM");
            this.ColumnNamesWart[7] = this.columnHeader13.Text = GetFormResource("FORM_WART_COL_RAZEM");
            // Every column but the name is a money amount formatted with nfiWartosc, matching
            // LVIPodsumowanie.
            this.NumericColumnsWart = new bool[] { false, true, true, true, true, true, true, true };
            this.nfiColumnsWart = new System.Globalization.NumberFormatInfo[] { null, DataBase.nfiWartosc, DataBase.nfiWartosc, DataBase.nfiWartosc, DataBase.nfiWartosc, DataBase.nfiWartosc, DataBase.nfiWartosc, DataBase.nfiWartosc };

            this.labWartRazem.Text  = GetFormResource("FORM_LAB_RAZEM");
            this.labListaWart.Text  = GetFormResource("FORM_LAB_LISTA_WART");
            this.btnEdytuj.Text     = GetFormResource("FORM_BTN_EDYTUJ");
            this.btnUsun.Text       = GetFormResource("FORM_BTN_USUN");
            this.btnZapisz.Text     = GetFormResource("FORM_BTN_ZAPISZ");

            // Button images come from the main window's shared image list; indices 20 and 21
            // select entries in that list.
            this.toolBar.ImageList = FMain.imageList;
            this.tbbMater.ImageIndex = 20;
            this.tbbSprzet.ImageIndex = 21;

            // Set before RefreshInwestycjeList, whose SelectedIndex assignment would otherwise run
            // cbInwest_SelectedIndexChanged and call ZapiszInne while the extra-cost boxes still
            // hold designer defaults.
            bInitialize = true;
            if (!bNowaFaktura)
            {
                this.tbNumer.Text  = faktura.Numer;
                // The header stores the date as a string written with ToShortDateString in
                // btnZapisz_Click; Convert.ToDateTime reads it back with the current culture.
                this.dtpData.Value = Convert.ToDateTime(faktura.Data);
            }
            // The investment list must load first because it can change IDInw, and all following
            // queries filter by IDInw.
            RefreshInwestycjeList();
            RefreshFakturyPozList();
            RefreshPodsumowanieList();
            RefreshFakturyPozInne();

            bInitialize = false;
            this.tbNumer.Focus();
			// Sorts both lists by column 0 once data is loaded; this also sets the initial
			// direction stored in the bSortDirection fields.
			ListViewItemComparer.Sortuj(0, ref this.bSortDirectionPos, this.lvNaklady, this.ColumnNamesPos, this.NumericColumnsPos, this.nfiColumnsPos);
            ListViewItemComparer.Sortuj(0, ref this.bSortDirectionWart, this.lvPodsum, this.ColumnNamesWart, this.NumericColumnsWart, this.nfiColumnsWart);
        }

        #region Pasek_narzędzi

        /// <summary>
        /// Makes the two toggle buttons act as a pair: both Pushed flags are set explicitly so
        /// exactly one stays pushed, even when the pushed one is clicked again. The list is
        /// re-queried because RefreshFakturyPozList filters by the pushed button.
        /// </summary>
        private void toolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            if ( e.Button == this.tbbMater )
            {
                this.tbbMater.Pushed = true;
                this.tbbSprzet.Pushed = false;
                RefreshFakturyPozList();
            }
            else if ( e.Button == this.tbbSprzet )
            {
                this.tbbMater.Pushed = false;
                this.tbbSprzet.Pushed = true;
                RefreshFakturyPozList();
            }
        }

        #endregion

        #region Akcje

        /// <summary>
        /// In new mode the header created by the constructor is deleted. Escape also reaches this
        /// method through form_KeyPress.
        /// </summary>
        private void btnAnuluj_Click(object sender, System.EventArgs e)
        {
            if (bNowaFaktura)
            {
                faktura.Delete();
            }
            this.DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// ZapiszInne runs first, while IDInw and faktura.ID still point at the records being
        /// saved. The header then takes the typed number and date.
        /// </summary>
        private void btnZapisz_Click(object sender, System.EventArgs e)
        {
            ZapiszInne();
            faktura.Numer = tbNumer.Text;
            faktura.Data  = dtpData.Value.ToShortDateString();
            faktura.Update();

            // The investment saved against is the one chosen last in the combo; a Stan of 0 is
            // raised to 1, any other Stan is left as is.
            CInwestycja inwestycja = new CInwestycja();
            inwestycja.ID = IDInw;
            inwestycja.Select();
            if (inwestycja.Stan == 0)
            {
                inwestycja.Stan = 1;
                inwestycja.Update();
            }

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Handles the "M" and "S" boxes the same way: a zero amount deletes this investment's row
        /// of that type (the bool is true for "M", false for "S"), a nonzero amount updates the row
        /// whose ID RefreshFakturyPozInne found, and otherwise a new row is created. For example
        /// with tbSprzet at 0 and IDFakturyInneS at 12, the "S" row is deleted rather than set to
        /// zero.
        /// </summary>
        private void ZapiszInne()
        {
            if (Convert.ToDouble(tbMaterialy.Text) == 0)
            {
                CFakturaPozInne.DeleteByIDInw(IDInw, faktura.ID, true);
            }
            else
            {
                if (IDFakturyInneM != 0)
                {
                    CFakturaPozInne.UpdateWartosc(IDFakturyInneM, Convert.ToDouble(tbMaterialy.Text));
                }
                else
                {
                    CFakturaPozInne.CreateFakturaPozInne(faktura.ID, IDInw, "M", Convert.ToDouble(tbMaterialy.Text));
                }
            }
            if (Convert.ToDouble(tbSprzet.Text) == 0)
            {
                CFakturaPozInne.DeleteByIDInw(IDInw, faktura.ID, false);
            }
            else
            {
                if (IDFakturyInneS != 0)
                {
                    CFakturaPozInne.UpdateWartosc(IDFakturyInneS, Convert.ToDouble(tbSprzet.Text));
                }
                else
                {
                    CFakturaPozInne.CreateFakturaPozInne(faktura.ID, IDInw, "S", Convert.ToDouble(tbSprzet.Text));
                }
            }
        }

        /// <summary>
        /// Two queries on the same join: a count over both types for the limit check, then the rows
        /// themselves ordered by Lp.
        /// </summary>
        public void RefreshFakturyPozList()
        {
            OleDbCommand cmd = new OleDbCommand();
            cmd.CommandText = String.Format("SELECT COUNT(*) FROM FakturyPoz INNER JOIN NakladyWyn ON FakturyPoz.IDNakWyn=NakladyWyn.ID WHERE FakturyPoz.IDFaktury={0} AND NakladyWyn.IDInw={1}", faktura.ID, IDInw);
            cmd.CommandType = CommandType.Text;
            this.iFakturyCount = (int)DataBase.ExecuteScalar(cmd);

            lvNaklady.BeginUpdate();
            lvNaklady.Items.Clear();
            cmd = new OleDbCommand();
            cmd.CommandText = String.Format("SELECT FakturyPoz.*,NakladyWyn.Nazwa,NakladyWyn.Jm,NakladyWyn.Typ FROM FakturyPoz INNER JOIN NakladyWyn ON FakturyPoz.IDNakWyn=NakladyWyn.ID WHERE FakturyPoz.IDFaktury={0} AND NakladyWyn.IDInw={1} ORDER BY Lp", faktura.ID, IDInw);
            cmd.CommandType = CommandType.Text;
            DataSet ds = DataBase.FillsDataSet(new DataSet(), cmd);
            DataView dataView = ds.Tables[0].DefaultView;
            Hashtable htLvNakladyRows = new Hashtable();
            double wartoscM = 0;
            double wartoscS = 0;
            bool bAdd = false;
            ArrayList arrayListParent = new ArrayList();

            // Only rows matching the pushed toolbar button go into the list, but both totals sum
            // every row. For example rows M 100, S 50, M 20 with the first button pushed list two
            // items and show 120, 50 and 170. Any Typ other than "M" counts as "S".
            foreach (DataRowView dataRowView in dataView)
            {
                bAdd = false;
                if (tbbMater.Pushed)
                {
                    if (((string)dataRowView.Row["Typ"]) == "M")
                    {
                        bAdd = true;
                    }
                }
                else
                {
                    if (((string)dataRowView.Row["Typ"]) == "S")
                    {
                        bAdd = true;
                    }
                }
                if (bAdd)
                {
                    lvNaklady.Items.Add(new LVIFakturyPoz(
                        (int)dataRowView.Row["ID"],
                        (string)dataRowView.Row["Lp"],
                        (string)dataRowView.Row["Nazwa"],
                        (string)dataRowView.Row["Jm"],
                        (double)dataRowView.Row["Ilosc"],
                        (double)dataRowView.Row["Wartosc"]));
                }
                if (((string)dataRowView.Row["Typ"]) == "M")
                {
                    wartoscM += (double)dataRowView.Row["Wartosc"];
                }
                else
                {
                    wartoscS += (double)dataRowView.Row["Wartosc"];
                }
            }
            LVIFakturyPoz2[] columns = new LVIFakturyPoz2[arrayListParent.Count];
            for (int i = 0; i < arrayListParent.Count; i++)
            {
                columns[i] = (LVIFakturyPoz2)arrayListParent[i];
            }
            lvNaklady.EndUpdate();
            labSumMaterVal.Text = wartoscM.ToString("N", DataBase.nfiWartosc);
            labSumSprzVal.Text = wartoscS.ToString("N", DataBase.nfiWartosc);
            labSumRazemVal.Text = (wartoscM + wartoscS).ToString("N", DataBase.nfiWartosc);
        }

        /// <summary>
        /// Both IDs and amounts are reset first, so a type with no row keeps ID 0 and amount 0 and
        /// the next save creates it. If several rows of one type exist, the last one read wins. The
        /// amounts are written into the boxes formatted with nfiWartosc.
        /// </summary>
        public void RefreshFakturyPozInne()
        {
            OleDbCommand cmd = new OleDbCommand();
            cmd.CommandText = String.Format("SELECT * FROM FakturyPozInne WHERE FakturyPozInne.IDFaktury={0} AND IDInw={1}", faktura.ID, IDInw);
            cmd.CommandType = CommandType.Text;
            DataSet ds = DataBase.FillsDataSet(new DataSet(), cmd);
            DataView dataView = ds.Tables[0].DefaultView;

            IDFakturyInneM = 0;
            IDFakturyInneS = 0;
            InneM = 0;
            InneS = 0;
            foreach (DataRowView dataRowView in dataView)
            {
                if (((string)dataRowView.Row["Typ"]) == "M")
                {
                    IDFakturyInneM = (int)dataRowView.Row["ID"];
                    InneM = (double)dataRowView.Row["Wartosc"];
                }
                else
                {
                    IDFakturyInneS = (int)dataRowView.Row["ID"];
                    InneS = (double)dataRowView.Row["Wartosc"];
                }
            }
            tbMaterialy.Text = InneM.ToString("N", DataBase.nfiWartosc);
            tbSprzet.Text = InneS.ToString("N", DataBase.nfiWartosc);
        }

        private void lvNaklady_DoubleClick(object sender, System.EventArgs e)
        {
            Edytuj();
        }

        private void lvNaklady_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
        {
            ListViewItemComparer.Sortuj(e.Column, ref this.bSortDirectionPos, this.lvNaklady, this.ColumnNamesPos, this.NumericColumnsPos, this.nfiColumnsPos);
        }

        #endregion

        /// <summary>
        /// Deleting is refused when the investment is the one FMain holds as active and its Stan is
        /// 2. The list allows a single selection, so SelectedIndices[0] is the only selected row.
        /// </summary>
        private void btnUsun_Click(object sender, System.EventArgs e)
        {
            if (FMain.inwestycjaAktywna.ID == IDInw && FMain.inwestycjaAktywna.Stan == 2)
            {
                Utils.ShowWarning(Utils.GetFormResource("WARNING_INWESTYCJA_ZAKONCZONA"));
                return;
            }
            if (this.lvNaklady.SelectedIndices.Count > 0)
            {
                if (Utils.ShowQuestion(GetFormResource("FORM_QUESTION_USUN_NAKLAD")) == DialogResult.OK)
                {
                    // Deletes the position by its database ID and re-queries; extra costs are
                    // untouched, so RefreshFakturyPozInne is not needed.
                    CFakturaPoz.DeleteBy(((LVIFakturyPoz)this.lvNaklady.Items[this.lvNaklady.SelectedIndices[0]]).ID);
                    RefreshFakturyPozList();
                    RefreshPodsumowanieList();
                }
            }
            else
            {
                Utils.ShowWarning(GetFormResource("FORM_WARNING_USUN"));
            }
        }

        /// <summary>
        /// Adding is refused for an active investment with Stan 2, and, when
        /// FMain.TestujRejestracje returns false, once iFakturyCount reaches
        /// FMain.GetFakturyLimit(). For example with a limit of 10 and 10 positions of either type,
        /// the warning is shown. The count covers only the current investment on this invoice.
        /// </summary>
        private void btnDod_Click(object sender, System.EventArgs e)
        {
            if (FMain.inwestycjaAktywna.ID == IDInw && FMain.inwestycjaAktywna.Stan == 2)
            {
                Utils.ShowWarning(Utils.GetFormResource("WARNING_INWESTYCJA_ZAKONCZONA"));
                return;
            }
            if (!FMain.TestujRejestracje() && iFakturyCount >= FMain.GetFakturyLimit())
            {
                Utils.ShowWarning(Utils.GetFormResource("SHAREWARE_FAKTURY_LIMIT"));
                return;
            }
            string sTyp = "";
            if (tbbMater.Pushed)
                sTyp = "M";
            else
                sTyp = "S";
            // The position dialog gets ID 0 for a new position, plus the investment, invoice and
            // type of the pushed button; lists refresh only when it returns OK.
            FEdycjaFakturyPos f = new FEdycjaFakturyPos(true, 0, IDInw, faktura.ID, sTyp);
            if (f.ShowDialog() == DialogResult.OK)
            {
                RefreshFakturyPozList();
                RefreshPodsumowanieList();
            }
        }

        private void btnEdytuj_Click(object sender, System.EventArgs e)
        {
            Edytuj();
        }

        /// <summary>
        /// Shared by the Edytuj button and double-click; it has the same Stan 2 check as adding,
        /// but no count limit.
        /// </summary>
        private void Edytuj()
        {
            if (FMain.inwestycjaAktywna.ID == IDInw && FMain.inwestycjaAktywna.Stan == 2)
            {
                Utils.ShowWarning(Utils.GetFormResource("WARNING_INWESTYCJA_ZAKONCZONA"));
                return;
            }
            string sTyp = "";
            if (tbbMater.Pushed)
                sTyp = "M";
            else
                sTyp = "S";
            if (this.lvNaklady.SelectedIndices.Count > 0)
            {
                // Passes the selected position's database ID taken from the LVIFakturyPoz item,
                // with the type of the currently pushed button.
                FEdycjaFakturyPos f = new FEdycjaFakturyPos(false, ((LVIFakturyPoz)this.lvNaklady.Items[this.lvNaklady.SelectedIndices[0]]).ID, IDInw, faktura.ID, sTyp);
                if (f.ShowDialog() == DialogResult.OK)
                {
                    RefreshFakturyPozList();
                    RefreshPodsumowanieList();
                }
            }
            else
            {
                Utils.ShowWarning(GetFormResource("FORM_WARNING_EDYTUJ"));
            }
        }

        /// <summary>
        /// Builds one row per investment that has positions or extra costs on this invoice, across
        /// all investments and not only IDInw. Three queries fill lookups keyed by investment ID:
        /// extra costs, position totals and names. Extra costs are read from the database, so
        /// amounts typed in the boxes appear here only after ZapiszInne runs.
        /// </summary>
        public void RefreshPodsumowanieList()
        {
            lvPodsum.BeginUpdate();
            lvPodsum.Items.Clear();
            OleDbCommand cmd = new OleDbCommand();

            cmd.CommandText = String.Format("SELECT * FROM FakturyPozInne WHERE FakturyPozInne.IDFaktury={0}", faktura.ID);
            cmd.CommandType = CommandType.Text;
            DataSet ds = DataBase.FillsDataSet(new DataSet(), cmd);
            DataView dataView = ds.Tables[0].DefaultView;
            // Extra costs per investment: each "M" or "S" row is assigned, not added, so a second
            // row of one type replaces the first.
            Hashtable htInne = new Hashtable();
            Koszty koszty;
            foreach (DataRowView dataRowView in dataView)
            {
                if (htInne.ContainsKey((int)dataRowView.Row["IDInw"]))
                {
                    koszty = (Koszty)htInne[(int)dataRowView.Row["IDInw"]];
                }
                else
                {
                    koszty = new Koszty();
                    koszty.IDInw = (int)dataRowView.Row["IDInw"];
                    htInne[(int)dataRowView.Row["IDInw"]] = koszty;
                }
                if (((string)dataRowView.Row["Typ"]) == "M")
                {
                    koszty.KosztM = (double)dataRowView.Row["Wartosc"];
                }
                else
                {
                    koszty.KosztS = (double)dataRowView.Row["Wartosc"];
                }
            }

            cmd = new OleDbCommand();
            cmd.CommandText = String.Format("SELECT FakturyPoz.*,NakladyWyn.IDInw,NakladyWyn.Typ FROM FakturyPoz INNER JOIN NakladyWyn ON FakturyPoz.IDNakWyn=NakladyWyn.ID WHERE FakturyPoz.IDFaktury={0} ORDER BY IDInw", faktura.ID);
            cmd.CommandType = CommandType.Text;
             ds = DataBase.FillsDataSet(new DataSet(), cmd);
            dataView = ds.Tables[0].DefaultView;
            // Position totals per investment, summed by type; any Typ other than "M" counts as
            // "S".
            Hashtable htNaklady = new Hashtable();
            foreach (DataRowView dataRowView in dataView)
            {
                if (htNaklady.ContainsKey((int)dataRowView.Row["IDInw"]))
                {
                    koszty = (Koszty)htNaklady[(int)dataRowView.Row["IDInw"]];
                }
                else
                {
                    koszty = new Koszty();
                    koszty.IDInw = (int)dataRowView.Row["IDInw"];
                    htNaklady[(int)dataRowView.Row["IDInw"]] = koszty;
                }
                if (((string)dataRowView.Row["Typ"]) == "M")
                {
                    koszty.KosztM += (double)dataRowView.Row["Wartosc"];
                }
                else
                {
                    koszty.KosztS += (double)dataRowView.Row["Wartosc"];
                }
            }

            cmd = new OleDbCommand();
            cmd.CommandText = String.Format("SELECT ID,Nazwa FROM Inwestycje");
            cmd.CommandType = CommandType.Text;
            ds = DataBase.FillsDataSet(new DataSet(), cmd);
            dataView = ds.Tables[0].DefaultView;
            // Names of all investments, including those with Stan 2, which the combo leaves out.
            Hashtable htInwest = new Hashtable();
            foreach (DataRowView dataRowView in dataView)
            {
                htInwest[(int)dataRowView.Row["ID"]] = (string)dataRowView.Row["Nazwa"];
            }

            bool bAdd = false;
            double m = 0;
            double s = 0;
            double ms = 0;
            double im = 0;
            double iss = 0;
            double imss = 0;
            double wartosc = 0;
            double wartoscSuma = 0;
            // Rows follow Hashtable key order, not name order. Investment IDs missing from
            // Inwestycje are skipped. For example positions M 100, S 40 and extra M 10 give 100,
            // 40, 140, 10, 0, 10 and a total of 150, which is also added to the grand total.
            foreach (int id in htInwest.Keys)
            {
                bAdd = false;
                m = 0;
                s = 0;
                ms = 0;
                im = 0;
                iss = 0;
                imss = 0;
                wartosc = 0;
                if (htNaklady.ContainsKey(id))
                {
                    bAdd = true;
                    koszty = (Koszty)htNaklady[id];
                    m = koszty.KosztM;
                    s = koszty.KosztS;
                    ms = m + s;
                }
                if (htInne.ContainsKey(id))
                {
                    bAdd = true;
                    koszty = (Koszty)htInne[id];
                    im = koszty.KosztM;
                    iss = koszty.KosztS;
                    imss = im + iss;
                }
                if (bAdd)
                {
                    wartosc = ms + imss;
                    wartoscSuma += wartosc;
                    lvPodsum.Items.Add(new LVIPodsumowanie((string)htInwest[id], m, s, ms, im, iss, imss, wartosc));
                }
            }
            lvPodsum.EndUpdate();
            labWartRazemVal.Text = wartoscSuma.ToString("N", DataBase.nfiWartosc);
        }

        private void lvPodsum_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
        {
            ListViewItemComparer.Sortuj(e.Column, ref this.bSortDirectionWart, this.lvPodsum, this.ColumnNamesWart, this.NumericColumnsWart, this.nfiColumnsWart);
        }

        #region Inwestycje

        /// <summary>
        /// Lists investments whose Stan is not 2, ordered by name, and selects the one matching
        /// IDInw. If none matches, iSelected stays 0, so the first entry is selected and IDInw is
        /// set to its ID. With an empty list, IDInw is left unchanged.
        /// </summary>
        public void RefreshInwestycjeList()
        {
            cbInwest.BeginUpdate();
            cbInwest.Items.Clear();
            OleDbCommand cmd = new OleDbCommand();
            cmd.CommandText = "SELECT ID, Nazwa FROM Inwestycje WHERE Stan<>2 ORDER BY Nazwa";
            cmd.CommandType = CommandType.Text;
            DataSet ds = DataBase.FillsDataSet(new DataSet(), cmd);
            int iSelected = 0;
            int index = -1;
            DataView dataView = ds.Tables[0].DefaultView;
            foreach (DataRowView dataRowView in dataView)
            {
                index = cbInwest.Items.Add(new CBInwestItem((int)dataRowView.Row["ID"], (string)dataRowView.Row["Nazwa"]));
                if ((int)dataRowView.Row["ID"] == IDInw)
                {
                    iSelected = index;
                }
            }
            if (cbInwest.Items.Count > 0)
            {
                // Assigning SelectedIndex raises SelectedIndexChanged; during Load the handler
                // does nothing because bInitialize is set.
                cbInwest.SelectedIndex = iSelected;
                IDInw = ((CBInwestItem)cbInwest.Items[iSelected]).ID;
            }
            cbInwest.EndUpdate();
        }

        /// <summary>
        /// Combo entry holding an investment ID; ToString supplies the displayed name.
        /// </summary>
        public class CBInwestItem
        {
            public int ID = 0;
            public string Nazwa = String.Empty;
            public CBInwestItem(int ID, string Nazwa)
            {
                this.ID = ID;
                this.Nazwa = Nazwa;
            }
            public override string ToString()
            {
                return Nazwa;
            }
        }

        /// <summary>
        /// ZapiszInne must run before IDInw changes so the typed extra costs are written under the
        /// previous investment with the row IDs loaded for it. RefreshFakturyPozInne then loads the
        /// new investment's IDs and amounts. Swapping these steps would store the old amounts under
        /// the new investment.
        /// </summary>
        private void cbInwest_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (!bInitialize)
            {
                ZapiszInne();
                this.IDInw = ((CBInwestItem)cbInwest.SelectedItem).ID;
                RefreshFakturyPozList();
                RefreshPodsumowanieList();
                RefreshFakturyPozInne();
            }
        }

        #endregion

        private void lvPodsum_SelectedIndexChanged(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Shared key filter. The extra-cost boxes accept only digits, control keys and the decimal
        /// separator of nfiWartosc; tbMaterialy_Leave then normalizes whatever was typed. tbNumer
        /// stops taking printable characters at CFakturaNag.NumerSize, while Backspace still works.
        /// </summary>
        private void form_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (sender == tbMaterialy || sender == tbSprzet)
            {
                bool bCorrectNumber = false;
                bCorrectNumber |= Char.IsDigit(e.KeyChar);
                bCorrectNumber |= Char.IsControl(e.KeyChar);
                bCorrectNumber |= (e.KeyChar.ToString() == DataBase.nfiWartosc.NumberDecimalSeparator);
                if (bCorrectNumber)
                {
                    e.Handled = false;
                }
                else
                {
                    e.Handled = true;
                }
            }
            if (sender == tbNumer)
            {
                if (tbNumer.Text.Length >= CFakturaNag.NumerSize && !Char.IsControl(e.KeyChar))
                {
                    e.Handled = true;
                }
            }
            // Escape from any control wired here cancels the dialog through btnAnuluj_Click,
            // including deleting a header made in new mode.
            if (e.KeyChar == (char)27)
            {
                e.Handled = true;
                btnAnuluj_Click(sender, e);
            }
        }

        /// <summary>
        /// Row of lvNaklady. Text fills column 0 and the four subitems fill columns 1 to 4 in
        /// header order. Quantity and value are formatted with the same NumberFormatInfo the sorter
        /// uses to parse them. ID is the position's database key used by edit and delete.
        /// </summary>
        public class LVIFakturyPoz : System.Windows.Forms.ListViewItem
        {
            public int ID = 0;
            public string Lp = String.Empty;
            public string Nazwa = String.Empty;
            public string Jm = String.Empty;
            public double Ilosc = 0;
            public double Wartosc = 0;
            public LVIFakturyPoz(int ID, string Lp, string Nazwa, string Jm, double Ilosc, double Wartosc)
            {
                this.ID      = ID;
                this.Lp      = Lp;
                this.Nazwa   = Nazwa;
                this.Jm      = Jm;
                this.Ilosc   = Ilosc;
                this.Wartosc = Wartosc;
                Text = Lp;
                SubItems.Add(Nazwa);
                SubItems.Add(Ilosc.ToString("N", DataBase.nfiIlosc));
                SubItems.Add(Jm);
                SubItems.Add(Wartosc.ToString("N", DataBase.nfiWartosc));
            }
            public override string ToString()
            {
                return Lp;
            }
        }

        /// <summary>
        /// Leave handler for both extra-cost boxes: it reparses the text with nfiWartosc and
        /// rewrites it in "N" format, so later code reads a consistent form. Text that fails to
        /// parse, such as an empty box or two separators, becomes a formatted 0.
        /// </summary>
        private void tbMaterialy_Leave(object sender, System.EventArgs e)
        {
            try
            {
                double liczba = double.Parse(((TextBox)sender).Text, DataBase.nfiWartosc);
                ((TextBox)sender).Text = liczba.ToString("N", DataBase.nfiWartosc);
            }
            catch
            {
                ((TextBox)sender).Text = (0).ToString("N", DataBase.nfiWartosc);
            }
        }

        /// <summary>
        /// Row of lvPodsum. Text is the investment name and the seven subitems follow columnHeader7
        /// to columnHeader13, all formatted with nfiWartosc.
        /// </summary>
        public class LVIPodsumowanie : System.Windows.Forms.ListViewItem
        {
            public string Nazwa = String.Empty;
            public double KosztM = 0;
            public double KosztS = 0;
            public double KosztRazem = 0;
            public double InneM = 0;
            public double InneS = 0;
            public double InneRazem = 0;
            public double Razem = 0;

            public LVIPodsumowanie(string Nazwa, double KosztM, double KosztS, double KosztRazem, double InneM, double InneS, double InneRazem, double Razem)
            {
                this.Nazwa      = Nazwa;
                this.KosztM     = KosztM;
                this.KosztS     = KosztS;
                this.KosztRazem = KosztRazem;
                this.InneM      = InneM;
                this.InneS      = InneS;
                this.InneRazem  = InneRazem;
                this.Razem      = Razem;
                Text = Nazwa;
                SubItems.Add(KosztM.ToString("N", DataBase.nfiWartosc));
                SubItems.Add(KosztS.ToString("N", DataBase.nfiWartosc));
                SubItems.Add(KosztRazem.ToString("N", DataBase.nfiWartosc));
                SubItems.Add(InneM.ToString("N", DataBase.nfiWartosc));
                SubItems.Add(InneS.ToString("N", DataBase.nfiWartosc));
                SubItems.Add(InneRazem.ToString("N", DataBase.nfiWartosc));
                SubItems.Add(Razem.ToString("N", DataBase.nfiWartosc));
            }
            public override string ToString()
            {
                return Nazwa;
            }
        }

        /// <summary>
        /// Per-investment accumulator used by both lookups in RefreshPodsumowanieList.
        /// </summary>
        private class Koszty
        {
            public int IDInw;
            public double KosztS;
            public double KosztM;
        }

        /// <summary>
        /// Row type for an ExtendedListViews container list. Its subitems can hold Panel controls
        /// with small buttons, and the layout depends on TypWiersza.
        /// </summary>
        public class LVIFakturyPoz2 : ExtendedListViews.ContainerListViewItem
        {
            /// <summary>
            /// Selects the layout in the constructor: DODAJ shows a "+" button, NORMALNY shows "e"
            /// and "x" buttons before the data, and EDYTOWANY puts the data first.
            /// </summary>
            public enum TypWiersza
            {
                NORMALNY,
                EDYTOWANY,
                DODAJ
            };
            public FDodajFakture.LVIFakturyPoz2.TypWiersza typWiersza;

            public int ID = 0;
            public string Lp = String.Empty;
            public string Nazwa = String.Empty;
            public string Jm = String.Empty;
            public double Ilosc = 0;
            public double Wartosc = 0;
            public LVIFakturyPoz2(int ID, string Lp, string Nazwa, string Jm, double Ilosc, double Wartosc, FDodajFakture.LVIFakturyPoz2.TypWiersza typWiersza)
            {
                this.typWiersza = typWiersza;
                this.ID = ID;
                this.Lp = Lp;
                this.Nazwa = Nazwa;
                this.Jm = Jm;
                this.Ilosc = Ilosc;
                this.Wartosc = Wartosc;
                
                // A 14 by 14 "+" button in a white panel fills the first subitem, followed by five
                // empty subitems.
                if (this.typWiersza == TypWiersza.DODAJ)
                {
                    Panel panel1 = new Panel();
                    panel1.BackColor = Color.White;
                    Button button1 = new Button();
                    button1.Left = 0;
                    button1.Top = 0;
                    button1.Width = 14;
                    button1.Height = 14;
                    button1.Text = "+";
                    button1.BackColor = Color.LightGray;
                    panel1.Controls.Add(button1);
                    Text = "";
                    SubItems.Add(panel1);
                    SubItems.Add("");
                    SubItems.Add("");
                    SubItems.Add("");
                    SubItems.Add("");
                    SubItems.Add("");
                }
                // "e" and "x" buttons placed at x 0 and 17 share one panel, followed by the data.
                // Here the amounts use plain ToString with the current culture, not the nfi
                // formats used elsewhere.
                if (this.typWiersza == TypWiersza.NORMALNY)
                {
                    Panel panelEW = new Panel();
                    panelEW.BackColor = Color.White;
                    Button buttonE = new Button();
                    buttonE.Left = 0;
                    buttonE.Top = 0;
                    buttonE.Width = 14;
                    buttonE.Height = 14;
                    buttonE.Text = "e";
                    buttonE.BackColor = Color.LightGray;
                    Button buttonW = new Button();
                    buttonW.Left = 17;
                    buttonW.Top = 0;
                    buttonW.Width = 14;
                    buttonW.Height = 14;
                    buttonW.Text = "x";
                    buttonW.BackColor = Color.LightGray;
                    panelEW.Controls.Add(buttonE);
                    panelEW.Controls.Add(buttonW);
                    Text = "";
                    SubItems.Add(panelEW);
                    SubItems.Add(Lp);
                    SubItems.Add(Nazwa);
                    SubItems.Add(Jm);
                    SubItems.Add(Ilosc.ToString());
                    SubItems.Add(Wartosc.ToString());
                }
                if (this.typWiersza == TypWiersza.EDYTOWANY)
                {
                    Text = "";
                    SubItems.Add(Lp);
                    SubItems.Add(Nazwa);
                    SubItems.Add(Jm);
                    SubItems.Add(Ilosc.ToString());
                    SubItems.Add(Wartosc.ToString());

                    Panel panelEW = new Panel();
                    panelEW.BackColor = Color.White;
                    Button buttonE = new Button();
                    buttonE.Left = 0;
                    buttonE.Top = 0;
                    buttonE.Width = 14;
                    buttonE.Height = 14;
                    buttonE.Text = "e";
                    buttonE.BackColor = Color.LightGray;
                    Button buttonW = new Button();
                    buttonW.Left = 17;
                    buttonW.Top = 0;
                    buttonW.Width = 14;
                    buttonW.Height = 14;
                    buttonW.Text = "x";
                    buttonW.BackColor = Color.LightGray;
                    panelEW.Controls.Add(buttonE);
                    panelEW.Controls.Add(buttonW);
                }
            }
            public override string ToString()
            {
                return Lp;
            }
        }

    }
}
