/*
 * Keeps a Windows Forms tree in step with a Node hierarchy and fills a linked list view with the
 * selected node's files. Assigning DataSource subscribes to the root's change events, and each
 * handler finds the matching TreeNode through its Tag, then adds, renames, moves or removes it.
 * Selecting a node pushes its file list into the list view, and F2 starts a single label edit.
 * Category and volume items can be dragged onto categories or empty space, which calls Node.Move.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DiskGarden
{
	public class MyTreeView : TreeView
	{
		protected RootNode root;
		protected ListView listView;
		TreeNode dragdrop_prevNode = null;

		/// <summary>
		/// The setter does not fill Nodes; tree items come only from later NodeAdded events, and a
		/// null value subscribes to nothing.
		/// </summary>
		public RootNode DataSource
		{
			get { return root; }
			set 
			{
				root = value;
				if (value != null)
				{
					root.NameChanged += Root_NameChanged;
					root.NodeAdded += Root_NodeAdded;
					root.NodeMoved += Root_NodeMoved;
					root.NodeDeleted += Root_NodeDeleted;
				}
			}
		}

		public ListView ConnectedListView
		{
			get { return listView; }
			set { listView = value; }
		}

		/// <summary>
		/// Hides the base property so that clearing the selection also raises OnAfterSelect with a
		/// null node, which empties the list view.
		/// </summary>
		public new TreeNode SelectedNode
		{
			get { return base.SelectedNode; }
			set
			{
				base.SelectedNode = value;
				if (value == null)
					OnAfterSelect(new TreeViewEventArgs(null));
			}
		}

		public MyTreeView()
		{ }


		/// <summary>
		/// Breadth-first search: the list of collections grows while it is being walked, since each
		/// item with children appends its Nodes, so deeper levels come after the current one.
		/// Matching is by reference on Tag. The root has no tree item, so it and null give null,
		/// which callers treat as the top level.
		/// </summary>
		public TreeNode FindTreeNode(Node node)
		{
			if (node == null || node.Type == NodeType.Root)
				return null;

			List<TreeNodeCollection> list = new List<TreeNodeCollection>();
			list.Add(Nodes);
			for (int i = 0; i < list.Count; i++)
			{
				foreach (TreeNode tNode in list[i])
				{
					if (tNode.Tag == node)
						return tNode;
					
					if (tNode.Nodes.Count > 0)
						list.Add(tNode.Nodes);
				}
			}
			return null;
		}


		#region root events

		/// <summary>
		/// Removing the root clears everything. Removing a file touches only the list view, since
		/// files never get tree items. Removing a container drops its tree item and rebuilds the
		/// list view.
		/// </summary>
		void Root_NodeDeleted(Node node)
		{
			switch (node.Type)
			{
				case NodeType.Root:
					this.Nodes.Clear();
					if (listView != null)
						listView.Items.Clear();
					break;

				case NodeType.File:
					if (listView != null)
					{
						foreach (ListViewItem item in listView.Items)
						{
							if (item.Tag == node)
							{
								item.Remove();
								break;
							}
						}
					}
					break;

				// The combined value 3 is matched explicitly and does nothing.
				case NodeType.Directory | NodeType.File:
					break;

				case NodeType.Directory:
				case NodeType.Volume:
				case NodeType.Category:
					TreeNode tNode = FindTreeNode(node);
					if (tNode != null)
						tNode.Remove();
					if (listView != null)
					{
						// Refreshed from whatever SelectedNode is after the removal, or emptied
						// when nothing is selected.
						if (SelectedNode != null)
							(SelectedNode.Tag as Node).UpdateFileList(listView);
						else
							listView.Items.Clear();
					}
					break;
			}
		}

		/// <summary>
		/// Files and the root never get tree items. When the parent has no item, as with the root,
		/// the new item goes at top level, so parents must be added before their children to nest
		/// correctly.
		/// </summary>
		void Root_NodeAdded(Node node)
		{
			if (node.Type == NodeType.File || node.Type == NodeType.Root)
				return;
			
			TreeNode parentNode, tNode;
			parentNode = FindTreeNode(node.Parent);

			tNode = new TreeNode(node.Name);
			tNode.Tag = node;
			tNode.ImageKey = tNode.SelectedImageKey = node.GetImageKey();

			if (parentNode != null)
				parentNode.Nodes.Add(tNode);
			else
				this.Nodes.Add(tNode);
		}

		void Root_NameChanged(Node node)
		{
			if (node.Type == NodeType.File || node.Type == NodeType.Root)
				return;

			TreeNode tNode = FindTreeNode(node);
			if (tNode != null)
				tNode.Text = node.Name;
		}

		/// <summary>
		/// The item is detached and re-added under its new parent's item, or at top level for the
		/// root, so node.Parent must already be the destination when this fires.
		/// </summary>
		void Root_NodeMoved(Node node)
		{
			if (node.Type == NodeType.File || node.Type == NodeType.Root)
				return;
			
			TreeNode nTNode, destTNode;
			nTNode = this.FindTreeNode(node);
			destTNode = this.FindTreeNode(node.Parent);

			nTNode.Remove();
			if (destTNode != null)
				destTNode.Nodes.Add(nTNode);
			else
				this.Nodes.Add(nTNode);
		}

		#endregion

		#region events

		/// <summary>
		/// Each item's Tag holds its Node, whose UpdateFileList refills the list view; a null node,
		/// sent by the SelectedNode setter, clears it instead.
		/// </summary>
		protected override void OnAfterSelect(TreeViewEventArgs e)
		{
			base.OnAfterSelect(e);
			if (listView != null)
			{
				if(e.Node != null)
				{ 
					(e.Node.Tag as Node).UpdateFileList(listView);
				}
				else
				{ 
					listView.Items.Clear();
				}
			}
		}

		/// <summary>
		/// Only a non-blank label is written, untrimmed, to the Node's Name; blank or cancelled
		/// edits are cancelled so the old text stays. LabelEdit is then switched off, so editing
		/// starts only through F2.
		/// </summary>
		protected override void OnAfterLabelEdit(NodeLabelEditEventArgs e)
		{
			base.OnAfterLabelEdit(e);
			if (!e.CancelEdit && e.Label != null && e.Label.Trim() != string.Empty)
				((Node)e.Node.Tag).Name = e.Label;

			else
				e.CancelEdit = true;

			this.LabelEdit = false;
		}

		/// <summary>
		/// F2 turns LabelEdit on just for this edit, and OnAfterLabelEdit turns it back off.
		/// </summary>
		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp(e);

			if (SelectedNode != null && e.KeyData == Keys.F2)
			{
				LabelEdit = true;
				SelectedNode.BeginEdit();
			}
		}


		#region dragdrop
		protected override void OnDragEnter(DragEventArgs e)
		{
			base.OnDragEnter(e);
			if (e.Data.GetDataPresent(typeof(TreeNode)))
				e.Effect = DragDropEffects.Move;
			else
				e.Effect = DragDropEffects.None;

		}

		/// <summary>
		/// Only left-button drags of Category or Volume nodes start a drag; the item is selected
		/// first and passed as the drag data, which OnDragEnter checks for by TreeNode type.
		/// </summary>
		protected override void OnItemDrag(ItemDragEventArgs e)
		{
			base.OnItemDrag(e);
			if (e.Button == System.Windows.Forms.MouseButtons.Left)
			{ 
				SelectedNode = e.Item as TreeNode;
				Node node = SelectedNode.Tag as Node;
				if (node != null)
				{ 
					if(node.Type == NodeType.Category || node.Type == NodeType.Volume)
						DoDragDrop(e.Item, DragDropEffects.Move);
				}
			}
		}

		/// <summary>
		/// Runs repeatedly during a drag. Over a non-category item the drop is refused and any
		/// highlight is cleared. Over a category the item is highlighted, and the drop is refused
		/// when the source is one of its ancestors. Over empty space a move is allowed, which means
		/// a drop onto the root.
		/// </summary>
		protected override void OnDragOver(DragEventArgs e)
		{
			base.OnDragOver(e);
			TreeNode newNode = FindTreeNode(e.X, e.Y);

			if (newNode != null)
			{
				if (!(newNode.Tag is CategoryNode))
				{
					e.Effect = DragDropEffects.None;
					if (dragdrop_prevNode != null)
						dragdrop_prevNode.BackColor = System.Drawing.Color.Empty;
					dragdrop_prevNode = null;
				}
				else
				{ 
					e.Effect = DragDropEffects.Move;

					TreeNode srcNode = e.Data.GetData(typeof(TreeNode)) as TreeNode;
					if (srcNode == null)
					{
						e.Effect = DragDropEffects.None;
					}
					else
					{
						// The walk starts at the target's parent, so hovering over the source
						// itself still shows Move; OnDragDrop rejects that case on its own.
						for (TreeNode tNode = newNode.Parent; tNode != null; tNode = tNode.Parent)
						{
							if (tNode == srcNode)
							{
								e.Effect = DragDropEffects.None;
								break;
							}
						}
					}

					// Keeps at most one item highlighted and remembers it so the highlight can be
					// reset when the cursor moves on, leaves or drops.
					if (newNode != dragdrop_prevNode)
					{
						if (dragdrop_prevNode != null)
							dragdrop_prevNode.BackColor = System.Drawing.Color.Empty;
						newNode.BackColor = System.Drawing.SystemColors.Highlight;
						dragdrop_prevNode = newNode;
					}
				}
			}
			else
			{
				// Empty space is a valid target, and OnDragDrop maps it to the root.
				e.Effect = DragDropEffects.Move;
				if (dragdrop_prevNode != null)
				{ 
					dragdrop_prevNode.BackColor = System.Drawing.Color.Empty;
					dragdrop_prevNode = null;
				}
			}
		}


		/// <summary>
		/// The drop point is hit-tested again, and the rules are checked again: no drop onto itself
		/// or into its own subtree, only onto categories, and empty space moves the node to the
		/// root. For example, dropping category A onto its child B finds A while walking up from B,
		/// and the method returns without moving anything.
		/// </summary>
		protected override void OnDragDrop(DragEventArgs e)
		{
			base.OnDragDrop(e);
			if (dragdrop_prevNode != null)
				dragdrop_prevNode.BackColor = System.Drawing.Color.Empty;
			dragdrop_prevNode = null;

			TreeNode source, newTreeNode;
			source = e.Data.GetData(typeof(TreeNode)) as TreeNode;
			newTreeNode = FindTreeNode(e.X, e.Y);

			if (source != null && source != newTreeNode)
			{
				Node sourceNode = (Node)source.Tag;
				CategoryNode newNode;
				if (newTreeNode != null)
				{
					for (TreeNode tNode = newTreeNode; tNode != null; tNode = tNode.Parent)
					{
						if (tNode == source)
							return;
					}
					newNode = newTreeNode.Tag as CategoryNode;
					if (newNode == null)
						return;
				}
				else
				{
					newNode = root;
				}

				sourceNode.Move(newNode);
				// source is the same TreeNode object as before the move, so it is scrolled into
				// view and reselected.
				source.EnsureVisible();
				SelectedNode = source;
			}
		}

		protected override void OnDragLeave(EventArgs e)
		{
			base.OnDragLeave(e);
			if (dragdrop_prevNode != null)
				dragdrop_prevNode.BackColor = System.Drawing.Color.Empty;
			dragdrop_prevNode = null;
		}

		/// <summary>
		/// Drag events give screen coordinates, so the point is converted to client coordinates
		/// before hit-testing; the result is null over empty space.
		/// </summary>
		TreeNode FindTreeNode(int x, int y)
		{
			System.Drawing.Point pt = new System.Drawing.Point(x, y);
			pt = this.PointToClient(pt);
			TreeViewHitTestInfo hitTest = this.HitTest(pt);
			return hitTest.Node;
		}
		#endregion

		#endregion
	}
}
