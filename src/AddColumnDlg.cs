/*
 * Dialog that collects a formula, a description and a result type for a computed column. The
 * caller reads the chosen type through GetFieldTypes, can preselect it through SetFields, and
 * pushes validation results in through UpdateErrors, which also rewrites the formula box. OK and
 * Cancel set DialogResult and close the form. Enter and Esc reach the same handlers through
 * AcceptButton and CancelButton.
 */
using System;
using System.Data.OleDb;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace Wykonawca
{
	public class AddColumnDlg : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox tbFormula;
		private System.Windows.Forms.TextBox tbVarbose;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.RadioButton rbDate;
		private System.Windows.Forms.RadioButton rbInt;
		private System.Windows.Forms.RadioButton rbString;
		private System.Windows.Forms.RadioButton rbFloat;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label lFieldsCount;
		private System.Windows.Forms.TextBox tbErrors;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public AddColumnDlg()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Integer is the default result type, so GetFieldTypes reports INTTYPE in slot 2
			// unless the user or SetFields picks another.
			rbInt.Checked = true; 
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
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.tbFormula = new System.Windows.Forms.TextBox();
			this.tbVarbose = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.rbDate = new System.Windows.Forms.RadioButton();
			this.rbInt = new System.Windows.Forms.RadioButton();
			this.rbString = new System.Windows.Forms.RadioButton();
			this.rbFloat = new System.Windows.Forms.RadioButton();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.label4 = new System.Windows.Forms.Label();
			this.lFieldsCount = new System.Windows.Forms.Label();
			this.tbErrors = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(11, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(128, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Formuła";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(10, 57);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(128, 16);
			this.label2.TabIndex = 1;
			this.label2.Text = "Opis";
			// 
			// tbFormula
			// 
			this.tbFormula.Location = new System.Drawing.Point(196, 8);
			this.tbFormula.Name = "tbFormula";
			this.tbFormula.Size = new System.Drawing.Size(96, 20);
			this.tbFormula.TabIndex = 1;
			this.tbFormula.Text = "Round(Z*0.1)";
			this.tbFormula.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// tbVarbose
			// 
			this.tbVarbose.Location = new System.Drawing.Point(196, 56);
			this.tbVarbose.Name = "tbVarbose";
			this.tbVarbose.Size = new System.Drawing.Size(96, 20);
			this.tbVarbose.TabIndex = 2;
			this.tbVarbose.Text = "";
			this.tbVarbose.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(10, 108);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(128, 16);
			this.label3.TabIndex = 5;
			this.label3.Text = "Wynik";
			// 
			// rbDate
			// 
			this.rbDate.Location = new System.Drawing.Point(129, 156);
			this.rbDate.Name = "rbDate";
			this.rbDate.Size = new System.Drawing.Size(64, 16);
			this.rbDate.TabIndex = 11;
			this.rbDate.TabStop = true;
			this.rbDate.Text = "Data";
			// 
			// rbInt
			// 
			this.rbInt.Location = new System.Drawing.Point(11, 156);
			this.rbInt.Name = "rbInt";
			this.rbInt.Size = new System.Drawing.Size(120, 16);
			this.rbInt.TabIndex = 9;
			this.rbInt.TabStop = true;
			this.rbInt.Text = "Liczba całkowita";
			// 
			// rbString
			// 
			this.rbString.Location = new System.Drawing.Point(289, 156);
			this.rbString.Name = "rbString";
			this.rbString.Size = new System.Drawing.Size(48, 16);
			this.rbString.TabIndex = 13;
			this.rbString.TabStop = true;
			this.rbString.Text = "Tekst";
			// 
			// rbFloat
			// 
			this.rbFloat.Location = new System.Drawing.Point(209, 156);
			this.rbFloat.Name = "rbFloat";
			this.rbFloat.Size = new System.Drawing.Size(72, 16);
			this.rbFloat.TabIndex = 12;
			this.rbFloat.TabStop = true;
			this.rbFloat.Text = "Liczba";
			// 
			// btnOk
			// 
			this.btnOk.Location = new System.Drawing.Point(49, 209);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(75, 24);
			this.btnOk.TabIndex = 14;
			this.btnOk.Text = "OK";
			this.btnOk.Click += new System.EventHandler(this.OnOk);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(180, 209);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 24);
			this.btnCancel.TabIndex = 15;
			this.btnCancel.Text = "Anuluj";
			this.btnCancel.Click += new System.EventHandler(this.OnCancel);
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(11, 186);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(128, 16);
			this.label4.TabIndex = 16;
			this.label4.Text = "Ilość wykorzystanych pól:";
			// 
			// lFieldsCount
			// 
			this.lFieldsCount.Location = new System.Drawing.Point(138, 186);
			this.lFieldsCount.Name = "lFieldsCount";
			this.lFieldsCount.Size = new System.Drawing.Size(128, 16);
			this.lFieldsCount.TabIndex = 17;
			// 
			// tbErrors
			// 
			this.tbErrors.Location = new System.Drawing.Point(12, 126);
			this.tbErrors.Name = "tbErrors";
			this.tbErrors.ReadOnly = true;
			this.tbErrors.Size = new System.Drawing.Size(280, 20);
			this.tbErrors.TabIndex = 18;
			this.tbErrors.Text = "";
			this.tbErrors.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// AddColumnDlg
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(330, 252);
			this.Controls.Add(this.tbErrors);
			this.Controls.Add(this.lFieldsCount);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.rbString);
			this.Controls.Add(this.rbFloat);
			this.Controls.Add(this.rbDate);
			this.Controls.Add(this.rbInt);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.tbVarbose);
			this.Controls.Add(this.tbFormula);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "AddColumnDlg";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Wstaw kolumnę obliczeniową";
			this.ResumeLayout(false);

		}
		#endregion
		public int [] GetFieldTypes()
		{
			// Slots 0 and 1 are always FLOATTYPE and only slot 2 follows the radio buttons. If no
			// button is checked, slot 2 keeps FLOATTYPE.
			int [] tiRet = new int[3];

			tiRet[0] = coljob.FLOATTYPE;
			tiRet[1] = coljob.FLOATTYPE;
			tiRet[2] = coljob.FLOATTYPE;

			if(rbInt.Checked)	tiRet[2] = coljob.INTTYPE;
			if(rbDate.Checked)	tiRet[2] = coljob.DATETYPE;
			if(rbString.Checked)tiRet[2] = coljob.STRINGTYPE;
			if(rbFloat.Checked)	tiRet[2] = coljob.FLOATTYPE;
			return tiRet;
		}
		
		public void SetFields(int c1, int c2, int c3)
		{
			// All four buttons are cleared first. A c3 that matches no case therefore leaves none
			// checked, and GetFieldTypes then reports FLOATTYPE. Only c3 changes the dialog.
			rbInt.Checked = false;
			rbDate.Checked = false;
			rbString.Checked = false;
			rbFloat.Checked = false;

			switch(c3)
			{
			case coljob.INTTYPE:
				rbInt.Checked = true;
				break;
			case coljob.DATETYPE:
				rbDate.Checked = true;
				break;
			case coljob.STRINGTYPE:
				rbString.Checked = true;
				break;
			case coljob.FLOATTYPE:
				rbFloat.Checked = true;
				break;
			}
		}

		private void OnOk(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void OnCancel(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		public void UpdateErrors(ArrayList f_aErrList, String f_str)
		{
			// A null list clears the status box and the field count and leaves the formula text as
			// it is. Any list, empty or not, makes f_str replace the formula.
			if(f_aErrList == null)
			{
				tbErrors.Text = "";
				lFieldsCount.Text = "";
				return;
			}
			tbFormula.Text = f_str;
			int nErr = f_aErrList.Count;
			// Any error blanks the field count and shows the fixed error message. With no errors
			// the count is read from coljob.UsedFieldsCount at this moment.
			if(nErr > 0)
			{
				lFieldsCount.Text = "";
				tbErrors.Text = "Znaleziono błędy!";
			}
			else if(nErr == 0)
			{
				lFieldsCount.Text = coljob.UsedFieldsCount.ToString();
				tbErrors.Text = "";
			}
		}
	}
}
