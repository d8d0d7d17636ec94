/*
 * A small modal dialog collects a category name. The caller shows it, checks for an OK result and
 * then reads InputText. OK is returned only for a name that is not blank after trimming, and
 * Cancel or Escape give Cancel.
 */
using System;
using System.Windows.Forms;

namespace DiskGarden.GUI
{
	///<summary>
	///Asks for the name of a new category
	///</summary>
	public class FrmAddCategory : Form
	{
		private Label lblName;
		private TextBox txtName;
		private Button btnOK;
		private Button btnCancel;

		public string InputText
		{
			// The text is returned untrimmed, exactly as typed.
			get { return txtName.Text; }
		}

		public FrmAddCategory()
		{
			InitializeComponent();
			Localize();
		}

		private void InitializeComponent()
		{
			this.lblName = new System.Windows.Forms.Label();
			this.txtName = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblName
			// 
			this.lblName.Location = new System.Drawing.Point(12, 15);
			this.lblName.Size = new System.Drawing.Size(60, 20);
			// 
			// txtName
			// 
			this.txtName.Location = new System.Drawing.Point(78, 12);
			this.txtName.Size = new System.Drawing.Size(200, 20);
			this.txtName.TabIndex = 0;
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(122, 44);
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 1;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(203, 44);
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 2;
			// 
			// FrmAddCategory
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(290, 79);
			this.Controls.Add(this.lblName);
			this.Controls.Add(this.txtName);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		// Ustawienie tekstów w bieżącym języku
		private void Localize()
		{
			Locale locale = Locale.GetInstance();
			this.Text = locale.AddCategory;
			lblName.Text = locale.Name;
			btnOK.Text = locale.OK;
			btnCancel.Text = locale.Cancel;
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			// A blank name adds nothing, as renaming refuses one.
			DialogResult = InputText.Trim() != string.Empty ? DialogResult.OK : DialogResult.Cancel;
		}
	}
}
