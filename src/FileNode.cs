/*
 * Describes a catalog file entry that stores its file attributes as an integer in XML, with tags
 * as an optional child element. GetVolume follows Parent links up to the owning volume.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

namespace DiskGarden
{
	///<summary>
	///File entry of the catalog
	///</summary>
	[Serializable]
	public class FileNode : Node
	{
		///<summary>
		///Attributes of the file, inherited
		///</summary>
		[XmlAttribute( "attributes" )]
		public FileAttributes Attributes;
		
		///<summary>
		///Get volume associated with this file
		///</summary>		
		public VolumeNode GetVolume()
		{
			// A node of type Volume returns itself instead of searching upward.
			if( type == NodeType.Volume )
				return this as VolumeNode;
			
			Node n = Parent;
			
			//go up to the volume
			while( n.Type != NodeType.Volume )
				n = n.Parent ;
			
			return n as VolumeNode;
		}
		
		public FileNode()
		{
			type = NodeType.File;
		}

		//writing
		internal virtual void WriteXml(XmlWriter xml)
		{
			WriteXmlAttributes(xml);
			// Attributes are written as a number. For example, ReadOnly plus Archive gives 1 + 32
			// = 33, and int.Parse reads it back on load.
			xml.WriteAttributeString("attr", ((int)Attributes).ToString() );
			WriteXmlTags(xml);
		}

		//reading
		internal virtual void ReadXml(XmlReader xml)
		{
  			while (xml.MoveToNextAttribute())
			{
				switch( xml.Name )
				{
					case "name":
						name = xml.Value;
						break; 
					case "path":
						Path = xml.Value;
						break; 
					case "size":
						Size = xml.ReadContentAsLong();
						break; 
					case "date":
						Date = xml.ReadContentAsDateTime();
						break;
					case "attr":
						Attributes = (FileAttributes)int.Parse(xml.Value);
						break;
					case "comment":
						Comment = xml.Value;
						break; 
				}
			}
			
			xml.MoveToElement();
			if ( xml.IsEmptyElement )
				return;
			
			// Only nodes of type File check the next node for a tags element and consume its end
			// tag here.
			if(type == NodeType.File)
			{
				xml.Read();
				if( xml.Name == "tags" )
				{
					ReadXmlTags(xml);
					xml.ReadEndElement();
				}
			}
		}
	}
}
