/*
 * Keeps a catalog category that owns subcategories and scanned volumes, and links each new child
 * to its parent before reporting it through Root events. AddVolume builds a volume from a
 * directory on disk. Tree, list and parent-rebuild operations handle categories first and then
 * volumes. WriteXml nests volumes and then subcategories in "volumes" and "categories" wrapper
 * elements. ReadXml walks those elements back, recursing into each child, until it reaches this
 * element's own end tag.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace DiskGarden
{
	///<summary>
	///Category holding subcategories and volumes
	///</summary>
	[Serializable]
	public class CategoryNode : Node
	{
		[XmlArrayItem( "catalog" )]
		public List<CategoryNode> Categories;
		[NonSerialized]
		[XmlArrayItem( "volume" )]
		public List<VolumeNode> Volumes;
		
		public CategoryNode()
		{
			type = NodeType.Category;
			
			Categories = new List<CategoryNode>();
			// Both lists start empty, so AddCategory, AddVolume and ReadXml can append to them
			// directly.
			Volumes    = new List<VolumeNode>();
		}
		
		#region Cat metody
		public CategoryNode AddCategory( string name )
		{
			CategoryNode Category = new CategoryNode();
			// Parent, name, date and list membership are all set before Root.InvokeNodeAdded runs,
			// so the event reports a node that is already linked.
			Category.Parent = this;
			Category.name   = name;
			Category.Date     = DateTime.Now;
			
			Categories.Add( Category );
			Root.InvokeNodeAdded( Category );
			
			return Category;
		}

		//skenování
		public void AddVolume( string path, string volumeName )
		{
			// If the path does not exist, dir.GetFiles throws. By then the volume has already been
			// added to Volumes and announced.
			DirectoryInfo dir = new DirectoryInfo(path);
			
			VolumeNode vol = new VolumeNode();
			vol.Parent = this;
			vol.name = volumeName;
			vol.Path = dir.FullName;
			vol.Date = dir.CreationTime;
			vol.Attributes = dir.Attributes;
			
			Volumes.Add(vol);
			Root.InvokeNodeAdded(vol);
			
			// Files lying directly in the scanned folder are added first, then each top-level
			// subdirectory through vol.AddDir.
			foreach( FileInfo fi in dir.GetFiles() )
				vol.AddFile(fi);
						
			foreach( DirectoryInfo di in dir.GetDirectories() )
				vol.AddDir( di );

			// Folder and disk sizes are summed once the whole tree is read.
			vol.GetSize();
		}
		#endregion

		#region Metody
		///<summary>
		///Move category with all files to target category
		///Note: It does not check whether it is source category
		///</summary>
		public override void Move( CategoryNode newParent )
		{
			CategoryNode p = this.Parent as CategoryNode;
			
			// Nothing happens when this category has no CategoryNode parent, or when it already
			// sits under newParent.
			if(p != null && newParent != p)
			{
				#region Update parent nodes
				// The node is unlinked from the old list, added to the new one and re-parented,
				// all before the move event is raised.
				p.Categories.Remove( this );
				newParent.Categories.Add( this );
				Parent = newParent;
				#endregion
				
				#region Update Events
				Root.InvokeNodeMoved(this);
				#endregion
			}
		}
		
		protected override void UpdateTree( TreeNodeCollection nodeCollection )
		{
			UpdateTree( nodeCollection, Categories );
			UpdateTree( nodeCollection, Volumes );
		}
		
		public override void UpdateFileList( ListView listView )
		{
			listView.BeginUpdate();
			// The list is cleared and refilled between BeginUpdate and EndUpdate. Categories are
			// listed before volumes.
			listView.Items.Clear();
			
			UpdateFileList( listView, Categories );
			UpdateFileList( listView, Volumes );
			
			listView.EndUpdate();
		}
		
		protected override void RebuildParents()
		{
			RebuildParents( Categories );
			RebuildParents( Volumes );
		}
		
		///<summary>
		///Remove child from list, sends event
		///</summary>		
		public override void RemoveChild( Node node )
		{
			bool result = false;
			
			// Any other node type leaves result false. The deletion event fires only when the node
			// was really found and removed.
			if( node is CategoryNode )
				result = Categories.Remove( node as CategoryNode );
			else if( node is VolumeNode )
				result = Volumes.Remove( node as VolumeNode );
			
			if(result)
				Root.InvokeNodeDeleted( node );
		}
		
		///<summary>
		///Sort all subcategories
		///</summary>		
		public override void Sort()
		{
			// List.Sort uses the default comparison of each element type. Categories and volumes
			// are sorted separately and never mixed.
			Categories.Sort();
			Volumes.Sort();
		}
		#endregion

		#region XML
		//writing
		internal virtual void WriteXml(XmlWriter xml)
		{
			WriteXmlAttributes(xml);
			WriteXmlTags(xml);
			
			// A null or empty list writes no wrapper. For example, a category with two volumes and
			// no subcategories writes only <volumes> holding two <volume> elements.
			if( Volumes != null && Volumes.Count > 0 )
			{
				xml.WriteStartElement( "volumes" );
				for(int i=0; i<Volumes.Count; i++)
				{
					xml.WriteStartElement( "volume" );
					Volumes[i].WriteXml( xml );
					xml.WriteEndElement();
				}
				xml.WriteEndElement();
			}
			
			if( Categories != null && Categories.Count > 0 )
			{
				xml.WriteStartElement( "categories" );
				for(int i=0; i<Categories.Count; i++)
				{
					xml.WriteStartElement( "category" );
					Categories[i].WriteXml( xml );
					xml.WriteEndElement();
				}
				xml.WriteEndElement();
			}
		}

		//reading
		internal virtual void ReadXml(XmlReader xml)
		{
			ReadXmlAttributes(xml);
			// This returns the reader from the attributes to the element, so IsEmptyElement and
			// Name describe the element itself.
			xml.MoveToElement();
			
			if ( xml.IsEmptyElement )
				return;

			// Nested children consume their own end tags inside their ReadXml calls. Only the
			// closing tag of this element ends the loop.
			string EndElementName = xml.Name;

			while( xml.Read() )
			{
				if (xml.NodeType == XmlNodeType.EndElement && xml.Name == EndElementName)
					return;
				
				if (xml.NodeType != XmlNodeType.Element)
					continue;
				
				switch( xml.Name )
				{
					case "volumes":
						// Loaded volumes get no Parent assignment and no NodeAdded event here.
						while( xml.Read() )
						{
							if (xml.NodeType == XmlNodeType.EndElement && xml.Name == "volumes")
								break;

							if( xml.Name == "volume" )
							{
								VolumeNode vol = new VolumeNode();
								vol.ReadXml(xml);

								//adding
								Volumes.Add( vol );
							}
						}
						break;
					case "categories":
						while( xml.Read() )
						{
							if (xml.NodeType == XmlNodeType.EndElement && xml.Name == "categories")
								break;

							if( xml.Name == "category" )
							{
								CategoryNode cat = new CategoryNode();
								// The child reads its whole subtree recursively before it is
								// appended.
								cat.ReadXml(xml);

								//adding
								Categories.Add( cat );
							}
						}
						break;
					case "tags":
						ReadXmlTags(xml);
						break;
				}
			}
		}
		#endregion

	}
}
