/*
 * A modal dialog runs a SearchEngine over the given category and lists what it finds. Find clears
 * the old results and starts a search with the current checkbox settings; while the search runs,
 * the same button reads Stop. The engine's NodeFound and SearchCompleted events are posted to the
 * UI thread with BeginInvoke, where results are added and the button caption is reset. OK or a
 * double-click stores the selected result in node, and closing the form unhooks both events and
 * stops the engine.
 */
using System;
using System.Windows.Forms;

namespace DiskGarden.GUI
{
	///<summary>
	///Searches a category by name and tags; the picked result is left in node
	///</summary>
	public class FrmSearch : Form
	{
		private Label lblFindWhat;
		private TextBox txtWord;
		private Button btnFind;
		private CheckBox chkByName;
		private CheckBox chkByTags;
		private CheckBox chkIgnoreCase;
		private ListView lvResults;
		private ColumnHeader columnHeaderName;
		private ColumnHeader columnHeaderPath;
		private Button btnOK;
		private Button btnCancel;

		///<summary>
		///The picked result, read by the caller on OK
		///</summary>
		public Node node;

		private SearchEngine engine;
		Locale locale;

		public FrmSearch(CategoryNode root)
		{
			InitializeComponent();
			Localize();

			engine = new SearchEngine(root);
			engine.NodeFound += engine_NodeFound;
			engine.SearchCompleted += engine_SearchCompleted;
		}

		private void InitializeComponent()
		{
			this.lblFindWhat = new System.Windows.Forms.Label();
			this.txtWord = new System.Windows.Forms.TextBox();
			this.btnFind = new System.Windows.Forms.Button();
			this.chkByName = new System.Windows.Forms.CheckBox();
			this.chkByTags = new System.Windows.Forms.CheckBox();
			this.chkIgnoreCase = new System.Windows.Forms.CheckBox();
			this.lvResults = new System.Windows.Forms.ListView();
			this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderPath = new System.Windows.Forms.ColumnHeader();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblFindWhat
			// 
			this.lblFindWhat.Location = new System.Drawing.Point(12, 15);
			this.lblFindWhat.Size = new System.Drawing.Size(80, 20);
			// 
			// txtWord
			// 
			this.txtWord.Location = new System.Drawing.Point(98, 12);
			this.txtWord.Size = new System.Drawing.Size(290, 20);
			this.txtWord.TabIndex = 0;
			// 
			// btnFind
			// 
			this.btnFind.Location = new System.Drawing.Point(394, 11);
			this.btnFind.Size = new System.Drawing.Size(75, 23);
			this.btnFind.TabIndex = 1;
			this.btnFind.Click += new System.EventHandler(this.btnFind_Click);
			// 
			// chkByName, chkByTags, chkIgnoreCase
			// 
			this.chkByName.Checked = true;
			this.chkByName.Location = new System.Drawing.Point(98, 40);
			this.chkByName.Size = new System.Drawing.Size(90, 20);
			this.chkByName.TabIndex = 2;
			this.chkByTags.Checked = true;
			this.chkByTags.Location = new System.Drawing.Point(194, 40);
			this.chkByTags.Size = new System.Drawing.Size(90, 20);
			this.chkByTags.TabIndex = 3;
			this.chkIgnoreCase.Checked = true;
			this.chkIgnoreCase.Location = new System.Drawing.Point(290, 40);
			this.chkIgnoreCase.Size = new System.Drawing.Size(100, 20);
			this.chkIgnoreCase.TabIndex = 4;
			this.chkIgnoreCase.Text = "Ignore case";
			// 
			// lvResults
			// 
			this.lvResults.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.columnHeaderName,
			this.columnHeaderPath});
			this.lvResults.FullRowSelect = true;
			this.lvResults.HideSelection = false;
			this.lvResults.Location = new System.Drawing.Point(12, 68);
			this.lvResults.MultiSelect = false;
			this.lvResults.Size = new System.Drawing.Size(457, 220);
			this.lvResults.SmallImageList = Icons.ImgList;
			this.lvResults.TabIndex = 5;
			this.lvResults.View = System.Windows.Forms.View.Details;
			this.lvResults.DoubleClick += new System.EventHandler(this.btnOK_Click);
			this.columnHeaderName.Width = 160;
			this.columnHeaderPath.Width = 280;
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(313, 296);
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 6;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(394, 296);
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 7;
			// 
			// FrmSearch
			// 
			this.AcceptButton = this.btnFind;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(481, 331);
			this.Controls.Add(this.lblFindWhat);
			this.Controls.Add(this.txtWord);
			this.Controls.Add(this.btnFind);
			this.Controls.Add(this.chkByName);
			this.Controls.Add(this.chkByTags);
			this.Controls.Add(this.chkIgnoreCase);
			this.Controls.Add(this.lvResults);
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
			this.Text = locale.Find;
			lblFindWhat.Text = locale.FindWhat;
			btnFind.Text = locale.Find;
			chkByName.Text = locale.Name;
			chkByTags.Text = locale.Tags;
			columnHeaderName.Text = locale.Name;
			columnHeaderPath.Text = locale.Path;
			btnOK.Text = locale.OK;
			btnCancel.Text = locale.Cancel;
		}

		private void btnFind_Click(object sender, EventArgs e)
		{
			// The same button stops a running search.
			if (engine.IsSearchingNow)
			{
				engine.StopSearch();
				return;
			}
			// Only a truly empty box is skipped; a word made only of spaces is still searched.
			if (txtWord.Text == string.Empty) return;

			lvResults.Items.Clear();
			engine.SetPreferences(chkByName.Checked, chkByTags.Checked, chkIgnoreCase.Checked);
			// SearchDone runs from the message queue only after this handler returns, so even a
			// search that ends at once leaves the caption at Find.
			btnFind.Text = locale.Stop;
			engine.StartSearch(txtWord.Text);
		}

		// Both events come on the search thread.
		private void engine_NodeFound(Node found)
		{
			BeginInvoke(new NodeEventHandler(AddResult), found);
		}

		private void engine_SearchCompleted()
		{
			BeginInvoke(new BasicEventHandler(SearchDone));
		}

		private void AddResult(Node found)
		{
			ListViewItem item = new ListViewItem(found.Name);
			// The Tag holds the Node itself, so btnOK_Click can hand it back without any lookup.
			item.Tag = found;
			item.ImageKey = found.GetImageKey();
			item.SubItems.Add(found.Path);
			lvResults.Items.Add(item);
		}

		private void SearchDone()
		{
			btnFind.Text = locale.Find;
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			// With nothing picked the dialog stays, since the caller reads node.
			if (lvResults.SelectedItems.Count == 0) return;

			node = (Node)lvResults.SelectedItems[0].Tag;
			DialogResult = DialogResult.OK;
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);
			// No more results are posted to a closed window.
			engine.NodeFound -= engine_NodeFound;
			engine.SearchCompleted -= engine_SearchCompleted;
			engine.StopSearch();
		}
	}
}
