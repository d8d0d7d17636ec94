/*
 * xUnit tests that drive the main window and its dialogs through the Ui helper. Ui calls private
 * handlers by name and reads controls by their field names. A Disk fixture supplies a saved
 * catalogue and a real folder to scan. A dialog is answered by registering a callback with
 * Ui.When, or a message-box result with Ui.Answer, before the call that opens it. Each test builds
 * its own FrmMain, and Dispose tears it down with the fixture.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DiskGarden;
using DiskGarden.GUI;
using Xunit;

namespace DiskGarden.Tests
{
	public class WindowTests : IDisposable
	{
		/// <summary>
		/// xUnit creates a new class instance for every test, so each test gets its own Disk and
		/// never sees another test's files.
		/// </summary>
		readonly Disk disk = new Disk();
		FrmMain main;

		public void Dispose()
		{
			Ui.Forget();
			// main stays null in tests that never open the main window, such as the add-volume
			// dialog test.
			if (main != null) main.Dispose();
			disk.Dispose();
		}

		[Fact]
		public void StartOpensTheCatalogueGivenAndSaveWritesItBack()
		{
			string file = disk.Saved();
			main = Ui.Main(file);

			// The saved catalogue holds Music and then Films, and later tests rely on
			// Categories[0] being Music and Categories[1] being Films.
			Assert.Equal(new[] { "Music", "Films" }, Ui.Tree(main).Nodes.Cast<TreeNode>().Select(n => n.Text));
			Ui.Root(main).AddCategory("Books");
			Ui.Call(main, "SaveFile");

			// The file is loaded again from disk, so the test checks what SaveFile wrote rather
			// than the catalogue in memory.
			Assert.Contains(RootNode.LoadFromFile(file).Categories, c => c.Name == "Books");
		}

		[Fact]
		public void SaveAsAndExportGiveANameWithoutExtensionTheirFormatsOwn()
		{
			main = Ui.Main(disk.Saved());
			FileDialog dialog = Ui.Get<FileDialog>(main, "saveDialog");

			// Both names are given without an extension: SaveAsFile(false) adds .pdc for the
			// native format and SaveAsFile(true) adds .xml.gz for the compressed XML export.
			Ui.Name(dialog, disk.In("copy"));
			Ui.Call(main, "SaveAsFile", false);
			Ui.Name(dialog, disk.In("backup"));
			Ui.Call(main, "SaveAsFile", true);

			// Disk.Dump turns a whole tree into comparable text, so both saved copies must match
			// the open catalogue exactly.
			Assert.Equal(Disk.Dump(Ui.Root(main)), Disk.Dump(RootNode.LoadFromFile(disk.In("copy.pdc"))));
			Assert.Equal(Disk.Dump(Ui.Root(main)), Disk.Dump(RootNode.LoadFromXml(disk.In("backup.xml.gz"))));
		}

		[Fact]
		public void NewEmptiesTheCatalogue()
		{
			main = Ui.Main(disk.Saved());

			Ui.Call(main, "NewFile");

			Assert.Empty(Ui.Tree(main).Nodes);
			Assert.Empty(Ui.Root(main).Categories);
		}

		/// <summary>
		/// Registers a handler for the next FrmAddCategory that fills in the name and presses OK,
		/// so it must be called before AddCategory opens the dialog.
		/// </summary>
		static void AddCategoryNamed(string name)
		{
			Ui.When<FrmAddCategory>(f =>
			{
				Ui.Get<TextBox>(f, "txtName").Text = name;
				Ui.Get<Button>(f, "btnOK").PerformClick();
			});
		}

		[Fact]
		public void AddCategoryGoesUnderTheSelectedCategoryElseTheRoot()
		{
			main = Ui.Main(disk.Saved());
			RootNode root = Ui.Root(main);
			CategoryNode music = root.Categories[0];

			Ui.Select(main, music);
			AddCategoryNamed("Rock");
			Ui.Call(main, "AddCategory");
			Assert.Equal("Rock", music.Categories.Single().Name);
			Assert.Contains(Ui.Tree(main).FindTreeNode(music).Nodes.Cast<TreeNode>(), n => n.Text == "Rock");

			// A name of only spaces is refused: Music still has just Rock, and the selection is
			// still Music.
			AddCategoryNamed("  ");
			Ui.Call(main, "AddCategory");
			Assert.Single(music.Categories);

			Ui.Tree(main).SelectedNode = null;
			AddCategoryNamed("Apps");
			Ui.Call(main, "AddCategory");
			// A category added with nothing selected goes to the root, and the expected order
			// shows that the root categories come out sorted by name.
			Assert.Equal(new[] { "Apps", "Films", "Music" }, root.Categories.Select(c => c.Name));
			Assert.Contains(Ui.Tree(main).Nodes.Cast<TreeNode>(), n => n.Text == "Apps");
		}

		[Fact]
		public void AddDiskScansTheFolderUnderTheSelectedCategoryAndClosesTheWaitWindow()
		{
			main = Ui.Main(null);
			CategoryNode films = Ui.Root(main).AddCategory("Films");
			Ui.Select(main, films);
			Ui.When<FrmAddVolume>(f =>
			{
				Ui.Get<TextBox>(f, "txtFolder").Text = disk.Dir;
				Ui.Get<TextBox>(f, "txtName").Text = "Backup";
				Ui.Get<Button>(f, "btnOK").PerformClick();
			});

			Ui.Call(main, "AddDisk");

			VolumeNode vol = films.Volumes.Single();
			Assert.Equal("Backup", vol.Name);
			// 1818 is the total size of the scanned folder: song.mp3 accounts for 1500 bytes, and
			// the music folder for 300 of the rest.
			Assert.Equal(1818, vol.Size);
			Ui.Tree(main).SelectedNode = Ui.Tree(main).FindTreeNode(vol);
			// The size column groups thousands with a space and is padded, which is why the text
			// is trimmed and compared with "1 500".
			Assert.Contains(Ui.List(main).Items.Cast<ListViewItem>(), i => i.Text == "song.mp3" && i.SubItems[1].Text.Trim() == "1 500");
			// A scan that ends before the wait window has shown.
			FrmWait.Start(main);
			// Stop comes straight after Start, before the wait window can appear. The sleep and
			// message pump then let any late show happen, and no FrmWait may be left open.
			FrmWait.Stop();
			Thread.Sleep(300);
			Application.DoEvents();
			Assert.False(FrmWait.IsStarted());
			Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f is FrmWait);
		}

		[Fact]
		public void AddDiskRefusesNoDriveAndAMissingFolder()
		{
			// Each message box answered through Ui.Answer adds its text here, in the order shown.
			List<string> messages = new List<string>();
			bool openAfterMistakes = false;
			FrmAddVolume frm = new FrmAddVolume();
			Ui.When<FrmAddVolume>(f =>
			{
				// The first OK has no folder and should give YouDontChooseDrive. The second has a
				// folder that does not exist and should give FolderDoesntExist. The form must stay
				// open after both.
				Ui.Answer(DialogResult.OK, messages);
				Ui.Get<Button>(f, "btnOK").PerformClick();
				Ui.Get<TextBox>(f, "txtFolder").Text = disk.In("missing");
				Ui.Answer(DialogResult.OK, messages);
				Ui.Get<Button>(f, "btnOK").PerformClick();
				openAfterMistakes = f.Visible;
				Ui.Get<Button>(f, "btnCancel").PerformClick();
			});

			Assert.Equal(DialogResult.Cancel, frm.ShowDialog());

			Assert.True(openAfterMistakes);
			Assert.Equal(new[] { Locale.GetInstance().YouDontChooseDrive, Locale.GetInstance().FolderDoesntExist }, messages);
			// After Cancel the dialog reports no path.
			Assert.Null(frm.Path);
		}

		[Fact]
		public void BrowseListsContentsOpensFoldersAndShowsPaths()
		{
			main = Ui.Main(disk.Saved());
			VolumeNode vol = Ui.Root(main).Categories[0].Volumes[0];
			ListView list = Ui.List(main);

			Ui.Select(main, vol);
			ListViewItem music = list.Items.Cast<ListViewItem>().Single(i => i.Text == "music");
			Assert.Equal("300", music.SubItems[1].Text.Trim());
			music.Selected = true;
			// Selecting a list item puts its full path on the disk into the status bar.
			Assert.Equal(Path.Combine(disk.Dir, "music"), Ui.Get<ToolStripStatusLabel>(main, "statusLabel").Text);

			// ItemActivate works on the focused item. Opening the music folder selects its node in
			// the tree and lists that folder's contents.
			list.FocusedItem = music;
			Ui.Call(main, "listView_ItemActivate", list, EventArgs.Empty);
			Assert.Equal("music", Ui.Tree(main).SelectedNode.Text);
			Assert.Equal("track.mp3", list.Items.Cast<ListViewItem>().Single().Text);
		}

		[Fact]
		public void PropertiesShowsANodeAndKeepsEditsOnlyOnOK()
		{
			main = Ui.Main(disk.Saved());
			VolumeNode vol = Ui.Root(main).Categories[0].Volumes[0];
			FileNode song = vol.Files.Single(f => f.Name == "song.mp3");
			ListView list = Ui.List(main);
			Ui.Select(main, vol);
			list.Focus();
			ListViewItem item = list.Items.Cast<ListViewItem>().Single(i => i.Tag == song);
			list.FocusedItem = item;
			string shown = null;
			Ui.When<FrmProperties>(f =>
			{
				// Records what the dialog showed before any edit: the size in plain bytes without
				// grouping, the containing folder, and the tags one per line.
				shown = Ui.Get<Label>(f, "txtSize").Text + "|" + Ui.Get<Label>(f, "txtPath").Text + "|" + Ui.Get<TextBox>(f, "txtTags").Text;
				Ui.Get<TextBox>(f, "txtName").Text = "Zulu.mp3";
				Ui.Get<TextBox>(f, "txtComment").Text = "live";
				// Tags are trimmed and blank lines are dropped, so this input is expected to
				// become exactly rock and pop.
				Ui.Get<TextBox>(f, "txtTags").Lines = new[] { "rock", " pop ", "" };
				Ui.Get<Button>(f, "btnOK").PerformClick();
			});

			Ui.Call(main, "PropertiesClick");

			Assert.Equal("1500 bytes|" + disk.Dir + "|rock", shown);
			Assert.Equal("Zulu.mp3", item.Text);
			Assert.Equal("live", song.Comment);
			Assert.Equal(new[] { "rock", "pop" }, song.Tags);
			// After the rename to Zulu.mp3 the file is last in Files, so renaming reorders the
			// files by name.
			Assert.Same(song, vol.Files.Last());

			Ui.When<FrmProperties>(f =>
			{
				Ui.Get<TextBox>(f, "txtName").Text = "other";
				Ui.Get<TextBox>(f, "txtComment").Text = "x";
				Ui.Get<Button>(f, "btnCancel").PerformClick();
			});
			// On Cancel, PropertiesOpen returns false and neither the name nor the comment is
			// changed.
			Assert.False((bool)Ui.Call(main, "PropertiesOpen", vol));
			Assert.Equal("Backup", vol.Name);
			Assert.Null(vol.Comment);
		}

		[Fact]
		public void RenameInPlaceTakesANameAndRefusesABlankOne()
		{
			main = Ui.Main(disk.Saved());
			MyTreeView tree = Ui.Tree(main);
			CategoryNode music = Ui.Root(main).Categories[0];
			Ui.Select(main, music);

			// OnKeyUp is protected, so it is called by reflection. F2 switches the tree to label
			// editing.
			Ui.Call(tree, "OnKeyUp", new KeyEventArgs(Keys.F2));
			Assert.True(tree.LabelEdit);
			Ui.Call(tree, "OnAfterLabelEdit", new NodeLabelEditEventArgs(tree.SelectedNode, "Songs"));
			Assert.Equal("Songs", music.Name);
			Assert.Equal("Songs", tree.SelectedNode.Text);
			// A blank label cancels the edit and leaves the category name as it was.
			NodeLabelEditEventArgs blank = new NodeLabelEditEventArgs(tree.SelectedNode, " ");
			Ui.Call(tree, "OnAfterLabelEdit", blank);
			Assert.True(blank.CancelEdit);
			Assert.Equal("Songs", music.Name);

			// Index 0 is Music's first disk, because Music is the node selected in the tree.
			Ui.Call(main, "listView_AfterLabelEdit", null, new LabelEditEventArgs(0, "Disk 1"));
			Assert.Equal("Disk 1", music.Volumes[0].Name);
			LabelEditEventArgs blankItem = new LabelEditEventArgs(0, "");
			Ui.Call(main, "listView_AfterLabelEdit", null, blankItem);
			Assert.True(blankItem.CancelEdit);
			Assert.Equal("Disk 1", music.Volumes[0].Name);
		}

		[Fact]
		public void DeleteRemovesTheNodeOnlyAfterConfirmation()
		{
			main = Ui.Main(disk.Saved());
			RootNode root = Ui.Root(main);
			CategoryNode films = root.Categories[1];
			List<string> asked = new List<string>();
			Ui.Select(main, films);

			// Cancel keeps both categories, but the question is still recorded. asked[1] is
			// therefore the second prompt, which names Films.
			Ui.Answer(DialogResult.Cancel, asked);
			Ui.Call(main, "DeleteSelected");
			Assert.Equal(2, root.Categories.Count);

			// The dialog took the focus, so the user selects again.
			Ui.Select(main, films);
			Ui.Answer(DialogResult.OK, asked);
			Ui.Call(main, "DeleteSelected");
			Assert.Single(root.Categories);
			Assert.Null(Ui.Tree(main).FindTreeNode(films));
			Assert.Equal(string.Format(Locale.GetInstance().DoYouWantDeleteFile, "Films"), asked[1]);
		}

		/// <summary>
		/// The tree turns the screen coordinates of the drop into the target node, and the
		/// DataObject carries the dragged TreeNode.
		/// </summary>
		static void Drop(MyTreeView tree, TreeNode source, System.Drawing.Point screen)
		{
			DataObject data = new DataObject(source);
			Ui.Call(tree, "OnDragDrop", new DragEventArgs(data, 0, screen.X, screen.Y, DragDropEffects.Move, DragDropEffects.Move));
		}

		[Fact]
		public void DragMovesACategoryOrDiskOntoACategoryOrTheRoot()
		{
			main = Ui.Main(disk.Saved());
			RootNode root = Ui.Root(main);
			CategoryNode music = root.Categories[0], films = root.Categories[1];
			VolumeNode vol = music.Volumes[0];
			MyTreeView tree = Ui.Tree(main);
			Func<Node, System.Drawing.Point> at = n =>
			{
				System.Drawing.Rectangle r = tree.FindTreeNode(n).Bounds;
				// Aims two pixels into the node's label and halfway down its height, then converts
				// the point to screen coordinates as DragEventArgs expects.
				return tree.PointToScreen(new System.Drawing.Point(r.X + 2, r.Y + r.Height / 2));
			};

			Drop(tree, tree.FindTreeNode(vol), at(films));
			Assert.Same(films, vol.Parent);
			Assert.Same(films, tree.FindTreeNode(vol).Parent.Tag);

			Drop(tree, tree.FindTreeNode(music), at(films));
			Assert.Same(films, music.Parent);
			// Music now lies inside Films, so dropping Films onto Music would make a category its
			// own descendant. The move is refused, and Films stays at the root.
			Drop(tree, tree.FindTreeNode(films), at(music));
			Assert.Same(root, films.Parent);

			// A point near the bottom-left of the tree, below every node, counts as a drop onto
			// the root.
			Drop(tree, tree.FindTreeNode(music), tree.PointToScreen(new System.Drawing.Point(5, tree.Height - 5)));
			Assert.Same(root, music.Parent);
			Assert.Null(tree.FindTreeNode(music).Parent);
		}

		/// <summary>
		/// Waits until the engine has finished and the button reads Find again. The first OK, with
		/// nothing selected, must leave the form open. The second OK is pressed after picking a
		/// result.
		/// </summary>
		static void FindAndPick(string word, int count, string pick)
		{
			Ui.When<FrmSearch>(f =>
			{
				ListView results = Ui.Get<ListView>(f, "lvResults");
				Ui.Get<TextBox>(f, "txtWord").Text = word;
				Ui.Get<Button>(f, "btnFind").PerformClick();
				Ui.Until(() => !Ui.Get<SearchEngine>(f, "engine").IsSearchingNow && Ui.Get<Button>(f, "btnFind").Text == Locale.GetInstance().Find);
				Ui.Get<Button>(f, "btnOK").PerformClick();
				Assert.True(f.Visible);
				Assert.Equal(count, results.Items.Count);
				results.Items.Cast<ListViewItem>().Single(i => i.Text == pick).Selected = true;
				Ui.Get<Button>(f, "btnOK").PerformClick();
			});
		}

		[Fact]
		public void FindSelectsThePickedResultsPlaceInTheTree()
		{
			main = Ui.Main(disk.Saved());
			RootNode root = Ui.Root(main);
			// A second copy of the scanned folder goes under Films/Old, so a search that is not
			// limited to one category can reach both copies.
			root.Categories[1].AddCategory("Old").AddVolume(disk.Dir, "Copy");

			FindAndPick("rock", 1, "song.mp3");
			Ui.Call(main, "miFind_Click", null, EventArgs.Empty);
			Assert.Same(root.Categories[0].Volumes[0], Ui.Tree(main).SelectedNode.Tag);

			// From the context menu only the chosen category is searched.
			Ui.Select(main, root.Categories[0]);
			// The search ignores case: MUSIC finds the music folder. The copy under Films is
			// outside the chosen category, so only one result comes back.
			FindAndPick("MUSIC", 1, "music");
			Ui.Call(main, "mi_Find_Click", null, EventArgs.Empty);
			Assert.Same(root.Categories[0].Volumes[0].Dirs.Single(d => d.Name == "music"), Ui.Tree(main).SelectedNode.Tag);
			Assert.Equal("track.mp3", Ui.List(main).Items[0].Text);
		}

		[Fact]
		public void RefreshRebuildsTheTreeFromTheCatalogue()
		{
			main = Ui.Main(disk.Saved());
			RootNode root = Ui.Root(main);
			// Sort reorders only the catalogue. The tree shows the new order after RefreshView
			// rebuilds it.
			root.Sort();

			Ui.Call(main, "RefreshView");

			Assert.Equal(new[] { "Films", "Music" }, Ui.Tree(main).Nodes.Cast<TreeNode>().Select(n => n.Text));
		}

		[Fact]
		public void TextsComeFromTheLanguageFileNamedInOptions()
		{
			string cwd = Environment.CurrentDirectory, language = Options.LanguageFile;
			bool hidden = Options.AllowHiddenFiles;
			// Locale keeps its instance in this private static field. Setting it to null makes the
			// next GetInstance read the language file again.
			FieldInfo loaded = typeof(Locale).GetField("locale", BindingFlags.NonPublic | BindingFlags.Static);
			try
			{
				// options.xml and the language file are read from the current directory.
				Environment.CurrentDirectory = disk.Dir;
				File.WriteAllText("options.xml", "<Options><allowHiddenFiles>false</allowHiddenFiles><languageFile>polish.lng</languageFile></Options>");
				File.WriteAllText("polish.lng", "<Locale><File>Plik</File><AddDisk>Dodaj dysk</AddDisk></Locale>");
				Options.Load();
				loaded.SetValue(null, null);

				main = Ui.Main(null);

				Assert.False(Options.AllowHiddenFiles);
				Assert.Equal("Plik", Ui.Get<ToolStripMenuItem>(main, "miFile").Text);
				Assert.Equal("Dodaj dysk", Ui.Get<ToolStripButton>(main, "tbtnAddDisk").Text);
				// A text missing from the language file keeps its English default.
				Assert.Equal("Edit", Ui.Get<ToolStripMenuItem>(main, "miEdit").Text);
			}
			finally
			{
				// Restores the directory and options, and clears the cached Locale, so later tests
				// get the default texts again.
				Environment.CurrentDirectory = cwd;
				Options.LanguageFile = language;
				Options.AllowHiddenFiles = hidden;
				loaded.SetValue(null, null);
			}
		}

		[Fact]
		public void AboutOpensAndClosesWithOK()
		{
			main = Ui.Main(null);

			Ui.Call(main, "abourToolStripMenuItem_Click", null, EventArgs.Empty);
			About about = Application.OpenForms.OfType<About>().Single();
			Assert.StartsWith("DiskGarden ", Ui.Get<Label>(about, "lblInfo").Text);
			Ui.Get<Button>(about, "btnOK").PerformClick();

			// OK closes the About window and disposes it.
			Assert.True(about.IsDisposed);
		}

		[Fact]
		public void ExitClosesOnlyAfterConfirmation()
		{
			main = Ui.Main(null);
			List<string> asked = new List<string>();

			Ui.Answer(DialogResult.Cancel, asked);
			Ui.Call(main, "miExit_Click", null, EventArgs.Empty);
			Assert.True(main.Visible);

			Ui.Answer(DialogResult.OK, asked);
			Ui.Call(main, "miExit_Click", null, EventArgs.Empty);
			Assert.False(main.Visible);
			// The exit question is asked on both attempts, including the one that was cancelled.
			Assert.Equal(new[] { Locale.GetInstance().DoYouWantExit, Locale.GetInstance().DoYouWantExit }, asked);
		}
	}
}
