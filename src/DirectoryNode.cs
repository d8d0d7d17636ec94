/*
 * Models a scanned directory as a tree node that holds child file nodes and subdirectory nodes.
 * AddDir walks a real directory recursively, skipping entries whose hidden or system attributes
 * the Options exclude, and reports each added node through Root. The tree can recompute sizes, run
 * substring searches on lowered names, sort, remove children and fill Windows Forms tree and list
 * views. It also writes and reads its children as nested files and dirs XML elements, recursing
 * for subdirectories.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

namespace DiskGarden
{
	[Serializable]
	public class DirectoryNode : FileNode
	{
		[NonSerialized]
		[XmlArrayItem("file")]
		public List<FileNode> Files;
		[NonSerialized]
		[XmlArrayItem("dir")]
		public List<DirectoryNode> Dirs;

		public DirectoryNode()
		{
			type = NodeType.Directory;

			Files = new List<FileNode>();
			Dirs = new List<DirectoryNode>();
		}

		protected bool CheckAttributes(FileAttributes attributes)
		{
			// A hidden entry passes only when AllowHiddenFiles is set, and a system entry only
			// when AllowSystemFiles is set, so an entry that is both needs both flags.
			return (Options.AllowHiddenFiles || (attributes & FileAttributes.Hidden) == 0) &&
				(Options.AllowSystemFiles || (attributes & FileAttributes.System) == 0);
		}

		public void AddFile(FileInfo F)
		{
			if (CheckAttributes(F.Attributes))
			{
				FileNode T = new FileNode();

				T.Parent = this;

				T.name = F.Name;
				// For files Path holds the containing folder, whereas AddDir stores a directory's
				// own full path.
				T.Path = F.DirectoryName;
				T.Size = F.Length;
				T.Date = F.CreationTime;
				T.Attributes = F.Attributes;

				Files.Add(T);

				Root.InvokeNodeAdded(T);
			}
		}

		public void AddDir(DirectoryInfo D)
		{
			try
			{
				if (CheckAttributes(D.Attributes))
				{
					DirectoryNode T = new DirectoryNode();

					T.Parent = this;

					T.name = D.Name;
					T.Path = D.FullName;
					T.Date = D.CreationTime;
					T.Attributes = D.Attributes;

					Dirs.Add(T);

					// The node is announced before its contents are scanned, so listeners see a
					// parent before its children.
					Root.InvokeNodeAdded(T);

					foreach (FileInfo F in D.GetFiles())
						T.AddFile(F);

					foreach (DirectoryInfo D2 in D.GetDirectories())
						T.AddDir(D2);
				}
			}
			catch (UnauthorizedAccessException) { }
		}

		public long GetSize()
		{
			// Size is reset and rebuilt from the children, so each nested directory's Size is
			// refreshed too; for example, files of 10 and 20 plus a subdirectory totalling 5 give
			// 35.
			Size = 0;

			foreach (FileNode F in Files)
				Size += F.Size;

			foreach (DirectoryNode D in Dirs)
				Size += D.GetSize();

			return Size;
		}

		protected override void UpdateTree(TreeNodeCollection treeNodes)
		{
			UpdateTree(treeNodes, Dirs);
		}

		public override void UpdateFileList(ListView listView)
		{
			listView.BeginUpdate();

			listView.Items.Clear();

			// Directories are listed ahead of files.
			UpdateFileList(listView, Dirs);
			UpdateFileList(listView, Files);

			listView.EndUpdate();
		}

		public override void Sort()
		{
			Files.Sort();
			Dirs.Sort();
		}

		public int CompareTo(DirectoryNode D)
		{
			return Name.CompareTo(D.Name);
		}

		/// <summary>
		/// Names are lowered but val is not, so callers must pass val in lowercase for matching to
		/// ignore case.
		/// </summary>
		public void Search(string val, List<FileNode> results)
		{
			foreach (FileNode FN in Files)
				if ((FN.Name.ToLower()).Contains(val))
					results.Add(FN);

			foreach (DirectoryNode DN in Dirs)
			{
				if ((DN.Name.ToLower()).Contains(val))
					results.Add(DN);

				// Recursion runs whether or not the directory matched, so results come out
				// depth-first, each directory ahead of its contents.
				DN.Search(val, results);
			}
		}

		protected override void RebuildParents()
		{
			RebuildParents(Files);
			RebuildParents(Dirs);
		}

		public override void RemoveChild(Node node)
		{
			bool removed = false;

			// Nodes of any other type are ignored, and the deleted event fires only if the node
			// really was a child here.
			if (node.Type == NodeType.Directory)
				removed = Dirs.Remove(node as DirectoryNode);
			else if (node.Type == NodeType.File)
				removed = Files.Remove(node as FileNode);

			if (removed)
				Root.InvokeNodeDeleted(node);
		}

		internal override void WriteXml(XmlWriter xml)
		{
			base.WriteXml(xml);

			// Empty collections write no wrapper element, which ReadXml accepts because it only
			// reacts to sections that are present.
			if (Files != null && Files.Count > 0)
			{
				xml.WriteStartElement("files");

				for (int i = 0; i < Files.Count; i++)
				{
					xml.WriteStartElement("file");
					Files[i].WriteXml(xml);
					xml.WriteEndElement();
				}

				xml.WriteEndElement();
			}

			if (Dirs != null && Dirs.Count > 0)
			{
				xml.WriteStartElement("dirs");

				for (int i = 0; i < Dirs.Count; i++)
				{
					xml.WriteStartElement("dir");
					Dirs[i].WriteXml(xml);
					xml.WriteEndElement();
				}

				xml.WriteEndElement();
			}
		}

		/// <summary>
		/// Uses the given <see cref="XmlReader"/> to read in data about a <see cref="DirectoryNode"/>. Can be called
		/// recursively for directories.
		/// </summary>
		/// <param name="xml">a started <see cref="XmlReader"/> setup to read in DirectoryNodes</param>
		internal override void ReadXml(XmlReader xml)
		{
			base.ReadXml(xml);
			
			// A self-closing element has no end tag, so reading further would consume the elements
			// that follow it.
			if (xml.IsEmptyElement) return;

			// Keeping this name lets the loop stop at this element's own end tag, because each
			// nested dir's end tag is consumed by its recursive ReadXml call.
			string mainElementName = xml.Name;

			while (xml.Read())
			{
				if (xml.NodeType == XmlNodeType.EndElement && xml.Name == mainElementName)
					break;

				if (xml.NodeType != XmlNodeType.Element)
					continue;

				switch (xml.Name)
				{
					case "files":	//if it's the <files> element...
						while ( xml.Read() )
						{ //...read through every following child until...
							if (xml.NodeType == XmlNodeType.EndElement && xml.Name == "files")
								//...done looping through children.
								break;

							if (xml.Name == "file")
							{
								FileNode file = new FileNode();
								file.ReadXml(xml);
								Files.Add(file);
							}
						}
						break;

					case "dirs":	//similar to above, but with dirs
						while (xml.Read())
						{
							if (xml.NodeType == XmlNodeType.EndElement && xml.Name == "dirs")
								break;

							if (xml.Name == "dir")
							{
								DirectoryNode dir = new DirectoryNode();
								dir.ReadXml(xml);
								Dirs.Add(dir);
							}
						}
						break;

					case "tags":
						ReadXmlTags(xml);
						break;
				}
			}
		}
	}
}
