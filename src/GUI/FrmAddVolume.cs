/*
 * A modal dialog picks what to scan: one of the drives listed at construction, or a folder that is
 * typed in or chosen through a folder browser. Choosing a drive or editing the folder text checks
 * the matching radio button, so the checked button names the source that OK uses. On OK the choice
 * is validated, turned into a path and stored in path. The caller reads Path and VolumeName only
 * after an OK result.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace DiskGarden.GUI
{
	///<summary>
	///Asks for a drive or a folder to scan and the name of the new disk
	///</summary>
	public class FrmAddVolume : Form
	{
		private RadioButton rbDrive;
		private ComboBox cbDrives;
		private RadioButton rbFolder;
		private TextBox txtFolder;
		private Button btnBrowse;
		private Label lblName;
		private TextBox txtName;
		private Button btnOK;
		private Button btnCancel;

		private string path;
		/// <summary>
		/// Localize sets this in the constructor, and btnOK_Click needs it for its warning texts.
		/// </summary>
		Locale locale;

		///<summary>
		///Folder to scan, set when the dialog closes with OK
		///</summary>
		public string Path
		{
			get { return path; }
		}

		public string VolumeName
		{
			get { return txtName.Text; }
		}

		public FrmAddVolume()
		{
			InitializeComponent();
			Localize();

			// The DriveInfo objects themselves are the list items, so btnOK_Click can cast the
			// selection back to DriveInfo.
			foreach (DriveInfo drive in DriveInfo.GetDrives())
				cbDrives.Items.Add(drive);
		}

		private void InitializeComponent()
		{
			this.rbDrive = new System.Windows.Forms.RadioButton();
			this.cbDrives = new System.Windows.Forms.ComboBox();
			this.rbFolder = new System.Windows.Forms.RadioButton();
			this.txtFolder = new System.Windows.Forms.TextBox();
			this.btnBrowse = new System.Windows.Forms.Button();
			this.lblName = new System.Windows.Forms.Label();
			this.txtName = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// rbDrive
			// 
			this.rbDrive.Checked = true;
			this.rbDrive.Location = new System.Drawing.Point(12, 12);
			this.rbDrive.Size = new System.Drawing.Size(110, 20);
			this.rbDrive.TabIndex = 0;
			// 
			// cbDrives
			// 
			this.cbDrives.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbDrives.Location = new System.Drawing.Point(128, 12);
			this.cbDrives.Size = new System.Drawing.Size(230, 21);
			this.cbDrives.TabIndex = 1;
			this.cbDrives.SelectedIndexChanged += new System.EventHandler(this.cbDrives_SelectedIndexChanged);
			// 
			// rbFolder
			// 
			this.rbFolder.Location = new System.Drawing.Point(12, 42);
			this.rbFolder.Size = new System.Drawing.Size(110, 20);
			this.rbFolder.TabIndex = 2;
			// 
			// txtFolder
			// 
			this.txtFolder.Location = new System.Drawing.Point(128, 42);
			this.txtFolder.Size = new System.Drawing.Size(196, 20);
			this.txtFolder.TabIndex = 3;
			this.txtFolder.TextChanged += new System.EventHandler(this.txtFolder_TextChanged);
			// 
			// btnBrowse
			// 
			this.btnBrowse.Location = new System.Drawing.Point(330, 41);
			this.btnBrowse.Size = new System.Drawing.Size(28, 22);
			this.btnBrowse.TabIndex = 4;
			this.btnBrowse.Text = "...";
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// lblName
			// 
			this.lblName.Location = new System.Drawing.Point(12, 75);
			this.lblName.Size = new System.Drawing.Size(110, 20);
			// 
			// txtName
			// 
			this.txtName.Location = new System.Drawing.Point(128, 72);
			this.txtName.Size = new System.Drawing.Size(230, 20);
			this.txtName.TabIndex = 5;
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(202, 104);
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 6;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(283, 104);
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 7;
			// 
			// FrmAddVolume
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(370, 139);
			this.Controls.Add(this.rbDrive);
			this.Controls.Add(this.cbDrives);
			this.Controls.Add(this.rbFolder);
			this.Controls.Add(this.txtFolder);
			this.Controls.Add(this.btnBrowse);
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
			locale = Locale.GetInstance();
			this.Text = locale.AddDisk;
			rbDrive.Text = locale.SelectDrive;
			rbFolder.Text = locale.SelectFolder;
			lblName.Text = locale.Disk;
			btnOK.Text = locale.OK;
			btnCancel.Text = locale.Cancel;
		}

		private void cbDrives_SelectedIndexChanged(object sender, EventArgs e)
		{
			rbDrive.Checked = true;
		}

		private void txtFolder_TextChanged(object sender, EventArgs e)
		{
			rbFolder.Checked = true;
		}

		private void btnBrowse_Click(object sender, EventArgs e)
		{
			using (FolderBrowserDialog dlg = new FolderBrowserDialog())
			{
				dlg.SelectedPath = txtFolder.Text;
				if (dlg.ShowDialog(this) == DialogResult.OK)
					txtFolder.Text = dlg.SelectedPath;
			}
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			// A mistake shows its message and keeps the dialog open.
			if (rbDrive.Checked)
			{
				if (cbDrives.SelectedItem == null)
				{
					MessageBox.Show(this, locale.YouDontChooseDrive, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
				// For a drive, the full name of its root directory becomes the scan path.
				path = ((DriveInfo)cbDrives.SelectedItem).RootDirectory.FullName;
			}
			else
			{
				if (!Directory.Exists(txtFolder.Text))
				{
					MessageBox.Show(this, locale.FolderDoesntExist, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
				path = txtFolder.Text;
			}
			DialogResult = DialogResult.OK;
		}
	}
}
