using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DiskGarden;
using Xunit;

// Forms, Options and Locale are shared by the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DiskGarden.Tests
{
	/// <summary>
	/// Drives the program's windows as a user would: a timer on the test's thread acts on a
	/// dialog from inside the modal loop that shows it.
	/// </summary>
	static class Ui
	{
		const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

		public static void When<T>(Action<T> act) where T : Form
		{
			When(f => f is T, f => act((T)f));
		}

		/// <summary>
		/// Answers the next message box and notes its text.
		/// </summary>
		public static void Answer(DialogResult answer, List<string> texts)
		{
			When(f => f.GetType().Name == "MessageBoxForm", f =>
			{
				texts.Add((string)Get(f, "msgbox_text"));
				f.DialogResult = answer;
			});
		}

		static readonly List<System.Windows.Forms.Timer> waiting = new List<System.Windows.Forms.Timer>();

		/// <summary>
		/// Drops the actions still waiting, so that a failed test leaves none to the next one.
		/// </summary>
		public static void Forget()
		{
			foreach (System.Windows.Forms.Timer timer in waiting) timer.Dispose();
			waiting.Clear();
		}

		static void When(Func<Form, bool> match, Action<Form> act)
		{
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			waiting.Add(timer);
			timer.Interval = 50;
			timer.Tick += delegate
			{
				Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && match(f));
				if (form == null) return;
				timer.Dispose();
				waiting.Remove(timer);
				act(form);
			};
			timer.Start();
		}

		/// <summary>
		/// Types a name into the file dialog when it shows, and confirms it.
		/// </summary>
		public static void Name(FileDialog dialog, string name)
		{
			When(f => f.GetType().Name == "DialogForm", f =>
			{
				Get<ComboBox>(dialog, "fileNameComboBox").Text = name;
				Get<Button>(dialog, "openSaveButton").PerformClick();
			});
		}

		public static void Until(Func<bool> done)
		{
			for (int i = 0; i < 500 && !done(); i++)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}

		public static object Get(object target, string field)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo fi = t.GetField(field, All);
				if (fi != null) return fi.GetValue(target);
			}
			throw new MissingFieldException(field);
		}

		public static T Get<T>(object target, string field)
		{
			return (T)Get(target, field);
		}

		public static object Call(object target, string method, params object[] args)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				MethodInfo mi = t.GetMethods(All).FirstOrDefault(m => m.Name == method && m.GetParameters().Length == args.Length);
				if (mi != null)
				{
					try { return mi.Invoke(target, args); }
					catch (TargetInvocationException e) { throw e.InnerException; }
				}
			}
			throw new MissingMethodException(method);
		}

		/// <summary>
		/// The main window, shown, with its catalogue's tree focused as after a click.
		/// </summary>
		public static FrmMain Main(string catalogue)
		{
			FrmMain main = new FrmMain(catalogue);
			main.Show();
			Application.DoEvents();
			Tree(main).Focus();
			return main;
		}

		public static MyTreeView Tree(FrmMain main)
		{
			return Get<MyTreeView>(main, "treeView");
		}

		public static ListView List(FrmMain main)
		{
			return Get<ListView>(main, "listView");
		}

		public static RootNode Root(FrmMain main)
		{
			return Get<RootNode>(main, "_root");
		}

		public static void Select(FrmMain main, Node node)
		{
			MyTreeView tree = Tree(main);
			tree.Focus();
			tree.SelectedNode = tree.FindTreeNode(node);
		}
	}

	/// <summary>
	/// A scanned folder: a.txt (6 bytes), song.mp3 (1500), .hidden (10), docs/readme.txt (2),
	/// music/track.mp3 (300).
	/// </summary>
	public class Disk : IDisposable
	{
		public readonly string Dir = Path.Combine(Path.GetTempPath(), "dg" + Guid.NewGuid().ToString("N"));

		public Disk()
		{
			Directory.CreateDirectory(Path.Combine(Dir, "docs"));
			Directory.CreateDirectory(Path.Combine(Dir, "music"));
			File.WriteAllBytes(Path.Combine(Dir, "a.txt"), new byte[6]);
			File.WriteAllBytes(Path.Combine(Dir, "song.mp3"), new byte[1500]);
			File.WriteAllBytes(Path.Combine(Dir, ".hidden"), new byte[10]);
			File.WriteAllBytes(Path.Combine(Dir, "docs", "readme.txt"), new byte[2]);
			File.WriteAllBytes(Path.Combine(Dir, "music", "track.mp3"), new byte[300]);
		}

		public string In(string name)
		{
			return Path.Combine(Dir, name);
		}

		/// <summary>
		/// Categories Music (holding the disk Backup, with tags and comments) and Films.
		/// </summary>
		public RootNode Catalogue()
		{
			RootNode root = new RootNode();
			CategoryNode music = root.AddCategory("Music");
			root.AddCategory("Films");
			music.Comment = "shelf 2";
			music.Tags.Add("cds");
			music.AddVolume(Dir, "Backup");
			VolumeNode disk = music.Volumes[0];
			disk.Files.Find(f => f.Name == "song.mp3").Tags.Add("rock");
			disk.Dirs.Find(d => d.Name == "docs").Comment = "papers";
			return root;
		}

		/// <summary>
		/// The catalogue saved to a native file.
		/// </summary>
		public string Saved()
		{
			string file = In("catalogue.pdc");
			Catalogue().SaveToFile(file);
			return file;
		}

		public void Dispose()
		{
			Directory.Delete(Dir, true);
		}

		/// <summary>
		/// One line per node: its kind, place, size, comment, tags and file attributes.
		/// </summary>
		public static string Dump(Node node)
		{
			string s = node.Type + " " + node.Name + " " + node.Size + " " + node.Comment + " [" + string.Join(",", node.Tags) + "] " +
				(node is FileNode ? ((FileNode)node).Attributes + " " : "") +
				(node.Parent == null ? "" : node.Parent.Name) + "\n";
			if (node is CategoryNode)
			{
				foreach (Node n in ((CategoryNode)node).Categories) s += Dump(n);
				foreach (Node n in ((CategoryNode)node).Volumes) s += Dump(n);
			}
			if (node is DirectoryNode)
			{
				foreach (Node n in ((DirectoryNode)node).Dirs) s += Dump(n);
				foreach (Node n in ((DirectoryNode)node).Files) s += Dump(n);
			}
			return s;
		}
	}
}
