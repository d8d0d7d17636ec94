/*
 * xUnit tests exercise the catalogue model over a real temporary folder tree built by Disk. They
 * cover scanning a volume, filtering hidden and system files through Options, saving and reopening
 * in native and XML form, searching on the engine's thread, and keeping a MyTreeView and ListView
 * in step with renames, deletions and moves. Whole catalogues are compared through Disk.Dump.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DiskGarden;
using Xunit;

namespace DiskGarden.Tests
{
	public class CatalogueTests : IDisposable
	{
		/// <summary>
		/// xUnit makes a new instance for each test, so every test scans its own folder, which
		/// Dispose then deletes.
		/// </summary>
		readonly Disk disk = new Disk();

		public void Dispose()
		{
			disk.Dispose();
		}

		[Fact]
		public void AddVolumeScansTheFolderTreeAndSumsFolderSizes()
		{
			RootNode root = new RootNode();
			List<Node> added = new List<Node>();
			root.NodeAdded += added.Add;

			root.AddVolume(disk.Dir, "Backup");

			VolumeNode vol = root.Volumes.Single();
			Assert.Equal(NodeType.Volume, vol.Type);
			Assert.Equal(new[] { ".hidden", "a.txt", "song.mp3" }, vol.Files.Select(f => f.Name).OrderBy(n => n, StringComparer.Ordinal));
			DirectoryNode docs = vol.Dirs.Single(d => d.Name == "docs");
			Assert.Equal(2, docs.Size);
			Assert.Equal(300, vol.Dirs.Single(d => d.Name == "music").Size);
			// A volume's size is the sum of all files below it: 6 + 1500 + 10 at the top, 2 in
			// docs and 300 in music, 1818 in all, with .hidden counted because this scan keeps it.
			Assert.Equal(6 + 1500 + 10 + 2 + 300, vol.Size);
			Assert.Same(vol, docs.Files[0].GetVolume());
			// The volume, 2 folders and 5 files are announced.
			Assert.Equal(8, added.Count);
		}

		/// <summary>
		/// This subclass makes DiskGarden's CheckAttributes callable here, so the filter can be
		/// checked without a scan.
		/// </summary>
		class Filter : DirectoryNode
		{
			public bool Passes(FileAttributes attributes) { return CheckAttributes(attributes); }
		}

		[Fact]
		public void ScanLeavesOutHiddenAndSystemFilesAsOptionsSay()
		{
			// Options are static and shared by every test, so their values are saved here and
			// restored in finally even when an assert fails.
			bool hidden = Options.AllowHiddenFiles, system = Options.AllowSystemFiles;
			try
			{
				Options.AllowHiddenFiles = false;
				Options.AllowSystemFiles = false;
				RootNode root = new RootNode();
				root.AddVolume(disk.Dir, "Backup");
				Assert.DoesNotContain(root.Volumes[0].Files, f => f.Name == ".hidden");
				Assert.False(new Filter().Passes(FileAttributes.System | FileAttributes.Archive));
				Assert.True(new Filter().Passes(FileAttributes.Archive));

				Options.AllowHiddenFiles = true;
				Options.AllowSystemFiles = true;
				root.AddVolume(disk.Dir, "Backup2");
				Assert.Contains(root.Volumes[1].Files, f => f.Name == ".hidden");
				Assert.True(new Filter().Passes(FileAttributes.System | FileAttributes.Hidden));
			}
			finally
			{
				Options.AllowHiddenFiles = hidden;
				Options.AllowSystemFiles = system;
			}
		}

		[Fact]
		public void SaveAndOpenKeepTheWholeCatalogue()
		{
			RootNode root = disk.Catalogue();
			string file = disk.In("c.pdc");

			root.SaveToFile(file);
			RootNode opened = RootNode.LoadFromFile(file);

			// Dump records the kind, name, size, comment, tags, attributes and parent of every
			// node, so equal dumps mean the whole tree came back.
			Assert.Equal(Disk.Dump(root), Disk.Dump(opened));
			FileNode song = opened.Categories[0].Volumes[0].Files.Single(f => f.Name == "song.mp3");
			Assert.Equal(root.Categories[0].Date, opened.Categories[0].Date);
			Assert.Equal(disk.Dir, song.Path);
			Assert.Same(opened, song.Root);
			Assert.Equal("Backup", song.GetVolume().Name);
		}

		[Fact]
		public void ExportAndImportOfXmlKeepTheWholeCatalogue()
		{
			RootNode root = disk.Catalogue();
			string file = disk.In("c.xml.gz");

			root.SaveToXml(file);
			RootNode imported = RootNode.LoadFromXml(file);

			Assert.Equal(Disk.Dump(root), Disk.Dump(imported));
			Assert.Same(imported, imported.Categories[0].Volumes[0].Dirs[0].Root);
		}

		/// <summary>
		/// The helper runs one search and blocks until SearchCompleted or five seconds pass. The
		/// lock is needed because NodeFound is raised off the test thread, and sorting makes the
		/// result independent of walk order.
		/// </summary>
		static List<string> Search(CategoryNode scope, string word, bool byName, bool byTags, bool ignoreCase)
		{
			List<string> found = new List<string>();
			ManualResetEvent done = new ManualResetEvent(false);
			SearchEngine engine = new SearchEngine(scope);
			engine.NodeFound += n => { lock (found) found.Add(n.Name); };
			engine.SearchCompleted += () => done.Set();
			engine.SetPreferences(byName, byTags, ignoreCase);
			engine.StartSearch(word);
			Assert.True(done.WaitOne(5000));
			found.Sort(StringComparer.Ordinal);
			return found;
		}

		[Fact]
		public void SearchMatchesNamesInPartAndTagsWhole()
		{
			RootNode root = disk.Catalogue();

			// Names match in part and, with ignoreCase, in any case: MP3 finds both .mp3 files,
			// and finds nothing when case counts.
			Assert.Equal(new[] { "song.mp3", "track.mp3" }, Search(root, "MP3", true, true, true));
			Assert.Empty(Search(root, "MP3", true, true, false));
			// rock is only a tag of song.mp3. With tags alone, roc and mp3 find nothing, so a tag
			// must match whole.
			Assert.Equal(new[] { "song.mp3" }, Search(root, "rock", true, true, true));
			Assert.Empty(Search(root, "roc", false, true, true));
			Assert.Empty(Search(root, "mp3", false, true, true));
			Assert.Equal(new[] { "docs" }, Search(root, "doc", true, false, true));
			// Categories are walked, never matched, and only the scope is searched.
			Assert.Empty(Search(root, "Films", true, true, true));
			Assert.Empty(Search(root.Categories[1], "mp3", true, true, true));
		}

		static MyTreeView Mirror(RootNode root, ListView list)
		{
			MyTreeView tree = new MyTreeView();
			// Selecting reaches the list only once the tree has its window.
			tree.CreateControl();
			tree.ConnectedListView = list;
			tree.DataSource = root;
			root.UpdateTree(tree);
			return tree;
		}

		[Fact]
		public void TreeFollowsRenameAndDelete()
		{
			RootNode root = disk.Catalogue();
			ListView list = new ListView();
			MyTreeView tree = Mirror(root, list);
			CategoryNode music = root.Categories[0];
			VolumeNode vol = music.Volumes[0];

			music.Name = "Songs";
			Assert.Equal("Songs", tree.FindTreeNode(music).Text);

			tree.SelectedNode = tree.FindTreeNode(vol);
			// Selecting the disk lists its contents: 3 top-level files plus 2 folders make 5
			// items.
			Assert.Equal(5, list.Items.Count);
			vol.RemoveChild(vol.Files[0]);
			Assert.Equal(4, list.Items.Count);
			vol.RemoveChild(vol.Dirs[0]);
			Assert.Equal(3, list.Items.Count);
			// One folder is left under the disk in the tree, while its 3 files stay out of it and
			// appear only in the list.
			Assert.Single(tree.FindTreeNode(vol).Nodes);

			music.RemoveChild(vol);
			Assert.Null(tree.FindTreeNode(vol));
			Assert.Empty(music.Volumes);
		}

		[Fact]
		public void TreeFollowsMovesOfCategoriesAndDisks()
		{
			RootNode root = disk.Catalogue();
			MyTreeView tree = Mirror(root, null);
			CategoryNode music = root.Categories[0], films = root.Categories[1];
			VolumeNode vol = music.Volumes[0];

			vol.Move(films);
			Assert.Empty(music.Volumes);
			Assert.Same(films, vol.Parent);
			Assert.Same(films, tree.FindTreeNode(vol).Parent.Tag);

			music.Move(films);
			Assert.Same(films, music.Parent);
			Assert.Single(root.Categories);
			Assert.Same(films, tree.FindTreeNode(music).Parent.Tag);

			// Moving a category back to the root gives it a tree node with no parent, that is, a
			// top-level node.
			music.Move(root);
			Assert.Equal(2, root.Categories.Count);
			Assert.Null(tree.FindTreeNode(music).Parent);
		}
	}
}
