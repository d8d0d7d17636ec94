/*
 * A fixed, centred dialog shows the product name and version from the application's assembly data.
 * Its one button, with text from the locale, closes it.
 */
using System;
using System.Windows.Forms;

namespace DiskGarden.GUI
{
	///<summary>
	///Shows the program's name and version
	///</summary>
	public class About : Form
	{
		private Label lblInfo;
		private Button btnOK;

		public About()
		{
			InitializeComponent();

			this.Text = Application.ProductName;
			lblInfo.Text = Application.ProductName + " " + Application.ProductVersion;
			btnOK.Text = Locale.GetInstance().OK;
		}

		private void InitializeComponent()
		{
			this.lblInfo = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblInfo
			// 
			this.lblInfo.Location = new System.Drawing.Point(12, 12);
			this.lblInfo.Size = new System.Drawing.Size(236, 40);
			this.lblInfo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(92, 60);
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 0;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// About
			// 
			this.AcceptButton = this.btnOK;
			this.ClientSize = new System.Drawing.Size(260, 95);
			this.Controls.Add(this.lblInfo);
			this.Controls.Add(this.btnOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.ResumeLayout(false);
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			Close();
		}
	}
}
