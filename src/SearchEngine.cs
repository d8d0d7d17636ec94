/*
 * Walks a category tree on a low-priority background thread and raises NodeFound for each
 * directory, volume or file whose name contains the word or whose tag equals it, then raises
 * SearchCompleted. Both events fire on the worker thread, so handlers that touch controls need to
 * marshal to the UI thread. SetPreferences should be called before StartSearch, and the word stays
 * fixed for the whole run.
 */
using System;

namespace DiskGarden
{
	public class SearchEngine
	{
		NodeType nodeType;
		bool byName, byTags;
		string word;
		CategoryNode root;
		StringComparison stringComparison;
		System.Threading.Thread thread;
		bool isSearchingNow = false;

		public bool IsSearchingNow
		{
			get { return isSearchingNow; }
		}


		public event NodeEventHandler NodeFound;
		public event BasicEventHandler SearchCompleted;


		public SearchEngine(CategoryNode root)
		{
			this.root = root;
			// All bits are set, so IsNodeType accepts every kind.
			nodeType = (NodeType)Int32.MaxValue;
			byName = byTags = true;
			stringComparison = StringComparison.CurrentCultureIgnoreCase;
		}

		public void SetPreferences(bool byName, bool byTags, bool ignoreCase)
		{
			this.byName = byName;
			this.byTags = byTags;

			if (ignoreCase) stringComparison = StringComparison.CurrentCultureIgnoreCase;
			else stringComparison = StringComparison.CurrentCulture;
		}

		/// <summary>
		/// Each call starts a new thread and overwrites the stored one, so StopSearch can abort
		/// only the latest run.
		/// </summary>
		public void StartSearch(string word)
		{
			this.word = word;
			thread = new System.Threading.Thread(SearchThread);
			thread.Priority = System.Threading.ThreadPriority.Lowest;
			thread.IsBackground = true;
			isSearchingNow = true;
			thread.Start();
		}

		public void StopSearch()
		{
			if (thread != null)
			{ 
				if (thread.IsAlive) 
					thread.Abort();
				thread = null;
			}
		}

		/// <summary>
		/// finally clears the flag and raises SearchCompleted even when the walk ends early,
		/// including an abort from StopSearch.
		/// </summary>
		void SearchThread()
		{
			try
			{
				Search(root);
			}
			finally
			{
				isSearchingNow = false;

				if (SearchCompleted != null)
					SearchCompleted();
			}
		}


		/// <summary>
		/// Categories and the root are only descended into and never checked themselves;
		/// directories and volumes are checked first, then their subfolders and files.
		/// </summary>
		void Search(Node node)
		{
			if (node.Type == NodeType.Category || node.Type == NodeType.Root)
			{ 
				CategoryNode cNode = (CategoryNode)node;
				foreach (CategoryNode n in cNode.Categories)
					Search(n);

				foreach (VolumeNode n in cNode.Volumes)
					Search(n);
			}

			
			else if (node.Type == NodeType.Directory || node.Type == NodeType.Volume)
			{
				CheckNode(node);
				DirectoryNode dNode = (DirectoryNode)node;
				for (int i = 0; i < dNode.Dirs.Count; i++)
					Search(dNode.Dirs[i]);

				for (int i = 0; i < dNode.Files.Count; i++)
					Search(dNode.Files[i]);
			}

			else
				CheckNode(node);
		}


		void CheckNode(Node node)
		{
			// Nothing is compared when no handler is attached.
			if (IsNodeType(node.Type) && NodeFound != null)
			{
				if(byName)
				{ 
					// A name matches when it contains the word anywhere, while a tag must equal
					// the word exactly; either way a node is reported at most once. For example,
					// the word "ph" matches the name "Photos" but not the tag "photo".
					if(node.name.IndexOf(word, stringComparison) >= 0)
					{ 
						NodeFound(node);
						return;
					}
				}

				if(byTags)
				{
					foreach (string tag in node.Tags)
						if (tag.Equals(word, stringComparison))
						{
							NodeFound(node);
							return;
						}
				}
			}
		}

		bool IsNodeType(NodeType type)
		{
			return (nodeType & type) != 0;
		}
	}
}
