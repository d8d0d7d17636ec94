/*
 * A modal dialog shows a node's name, size, path, date, attributes, comment and tags, and writes
 * back the editable ones. The constructor fills every field from the node. The OK button's
 * DialogResult closes the dialog, and its click handler first copies the name, comment and tags
 * straight into the node, so Cancel leaves the node untouched. Labels and value controls are laid
 * out from two parallel arrays, with each row 28 pixels below the last.
 */
using System;
using System.Windows.Forms;

namespace DiskGarden.GUI
{
	///<summary>
	///Shows a node's data and edits its name, comment and tags
	///</summary>
	public class FrmProperties : Form
	{
		private Label lblName;
		private TextBox txtName;
		private Label lblSize;
		private Label txtSize;
		private Label lblPath;
		private Label txtPath;
		private Label lblModified;
		private Label txtModified;
		private Label lblAttributes;
		private Label txtAttributes;
		private Label lblComment;
		private TextBox txtComment;
		private Label lblTags;
		private TextBox txtTags;
		private Button btnOK;
		private Button btnCancel;

		private Node node;

		public FrmProperties(Node node)
		{
			this.node = node;

			InitializeComponent();
			Localize();

			txtName.Text = node.Name;
			// Size is shown as a raw byte count, such as 1500 followed by the locale's word for
			// bytes.
			txtSize.Text = node.Size.ToString() + " " + Locale.GetInstance().Bytes;
			txtPath.Text = node.Path;
			txtModified.Text = node.Date.ToString();
			// Files, folders and disks carry attributes, categories don't.
			FileNode fileNode = node as FileNode;
			if (fileNode != null) txtAttributes.Text = fileNode.Attributes.ToString();
			else lblAttributes.Visible = false;
			txtComment.Text = node.Comment;
			// One tag a line.
			txtTags.Lines = node.Tags.ToArray();
		}

		private void InitializeComponent()
		{
			this.lblName = new System.Windows.Forms.Label();
			this.txtName = new System.Windows.Forms.TextBox();
			this.lblSize = new System.Windows.Forms.Label();
			this.txtSize = new System.Windows.Forms.Label();
			this.lblPath = new System.Windows.Forms.Label();
			this.txtPath = new System.Windows.Forms.Label();
			this.lblModified = new System.Windows.Forms.Label();
			this.txtModified = new System.Windows.Forms.Label();
			this.lblAttributes = new System.Windows.Forms.Label();
			this.txtAttributes = new System.Windows.Forms.Label();
			this.lblComment = new System.Windows.Forms.Label();
			this.txtComment = new System.Windows.Forms.TextBox();
			this.lblTags = new System.Windows.Forms.Label();
			this.txtTags = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labels on the left, values on the right
			// 
			Label[] labels = { lblName, lblSize, lblPath, lblModified, lblAttributes, lblComment, lblTags };
			for (int i = 0; i < labels.Length; i++)
			{
				labels[i].Location = new System.Drawing.Point(12, 15 + i * 28);
				labels[i].Size = new System.Drawing.Size(80, 20);
			}
			Control[] values = { txtName, txtSize, txtPath, txtModified, txtAttributes, txtComment, txtTags };
			for (int i = 0; i < values.Length; i++)
			{
				values[i].Location = new System.Drawing.Point(98, 12 + i * 28);
				values[i].Size = new System.Drawing.Size(280, 20);
				values[i].TabIndex = i;
			}
			this.txtTags.AcceptsReturn = true;
			this.txtTags.Multiline = true;
			this.txtTags.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtTags.Size = new System.Drawing.Size(280, 70);
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(222, 262);
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 7;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(303, 262);
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 8;
			// 
			// FrmProperties
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(390, 297);
			this.Controls.AddRange(labels);
			this.Controls.AddRange(values);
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
			this.Text = locale.Properties;
			lblName.Text = locale.Name;
			lblSize.Text = locale.Size;
			lblPath.Text = locale.Path;
			lblModified.Text = locale.Modified;
			lblAttributes.Text = locale.Atributes;
			lblComment.Text = locale.Comment;
			lblTags.Text = locale.Tags;
			btnOK.Text = locale.OK;
			btnCancel.Text = locale.Cancel;
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			// Through Name, so the tree follows; a blank name is refused, as in renaming.
			if (txtName.Text.Trim() != string.Empty)
				node.Name = txtName.Text;
			node.Comment = txtComment.Text;
			// Tags are rebuilt from scratch: blank lines are dropped and the rest are trimmed, so
			// " rock " is stored as "rock".
			node.Tags.Clear();
			foreach (string tag in txtTags.Lines)
				if (tag.Trim() != string.Empty)
					node.Tags.Add(tag.Trim());
		}
	}
}
