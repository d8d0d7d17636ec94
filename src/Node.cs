using System;
using System.IO;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Xml;

// Namespace: DiskGarden

namespace DiskGarden
{
    /// <summary>
    /// Subclasses are written and read by hand through WriteXmlAttributes, ReadXmlAttributes and
    /// the tag helpers below; these attributes describe the same names.
    /// </summary>
    [Serializable()]
    public abstract class Node : IComparable
    {
        [XmlAttribute("name")]
        public string name;
        [XmlAttribute("path")]
        public string Path;     
        [XmlAttribute("size")]
        public long Size;         
        [XmlAttribute("date")]
        public DateTime Date;  
        [XmlAttribute("comment")]
        public string Comment;   
        [XmlArrayItem("tag"), NonSerialized]
        public List<string> Tags;

        // Nie jest potrzebne do serializacji
        [NonSerialized, XmlIgnore]
        public Node Parent; // nadrzędny, nie potomny !

        /// <summary>
        /// Read by GetImageKey and by the Root lookup, so every concrete node needs this set to the
        /// right value.
        /// </summary>
        [NonSerialized, XmlIgnore]
        protected NodeType type;

        // Pole private to umożliwić wyłączenie elementu z serializacji
        [NonSerialized] 
        private RootNode root = null; // domyślnie

        // Właściwość do serializacji
        [XmlIgnore]
        public string Name
        {
            get { return name; }
            set 
            { 
                // The event fires only on a real change and only when a root can be reached.
                if (name != value) // jesli nowa
                {
                    name = value;
                    // wywolaj zdarzenie 
                    if (Root != null) Root.InvokeNameChanged(this);
                }
            }
        }


        // Właściwość do serializacji
        [XmlIgnore]
        public NodeType Type
        {
            get { return type; }
        }


        // Właściwość do serializacji
        [XmlIgnore]
        public RootNode Root
        {
            get 
            {
                // The cached root is returned without walking again. When no root is found the
                // cache stays null, so the next call walks again.
                if (root != null) return root;
                
                // Poszukaj korzenia
                Node node = this;
                while (node != null && node.type != NodeType.Root)                
                    node = node.Parent; // szukaj w górę
                
                // The loop ends either on a node of type Root or on null, so the cast never fails
                // on a non-root node.
                return root = (RootNode)node;
            }
            protected set
            {
                root = value;
            }
        }


        /// <summary>
        /// Tags always starts as an empty list so ReadXmlTags can add to it straight away.
        /// </summary>
        public Node()
        {
            Tags = new List<string>();
        }


        // Implementacja IComparable
        public int CompareTo(object F)
        {
            // Culture-sensitive comparison by Name. It throws if F is not a Node or if Name is
            // null.
            return Name.CompareTo(((Node)F).Name);
        }


        // Ustawia referencje do nadrzędnych z niższych -
        // Potrzebne do odbudowania tych referencji na podstawie pliku XML
        protected void RebuildParents(System.Collections.IList nodes)
        {            
            foreach (Node subnode in nodes)
            {
                // Parent and the cached root are set before recursing, so each descendant gets its
                // root without walking up.
                subnode.Parent = this;
                subnode.root = Root;
                subnode.RebuildParents();
            }
        }


        // Wykonuje się w obiektach nadrzędnych
        protected virtual void RebuildParents()
        {
			// Tu nic nie ma, ale może być w potomnych
        }


        // Odbudowanie drzewa na podstawie podstawowej struktury danych
        protected void UpdateTree(TreeNodeCollection treeNodes, System.Collections.IList nodes)
        {
            // A null list adds nothing to the tree view.
            if (nodes == null) return; // nie ma co odbudowywać

            foreach (Node subnode in nodes)
            {
                TreeNode treeNode = new TreeNode(subnode.Name); // tworzymy nowy węzeł dla struktury Tree
                // The key equals the display name, so lookups by key in the collection find nodes
                // by name.
                treeNode.Name = subnode.Name;  
                // The tree node keeps the model node so a selection can be mapped back to the
                // data.
                treeNode.Tag = subnode;                 // przypisujemy ręcznie, bo takiego konstruktora nie ma
                treeNode.ImageKey = subnode.GetImageKey();
                treeNode.SelectedImageKey = subnode.GetImageKey();
                treeNodes.Add(treeNode);
                subnode.UpdateTree(treeNode.Nodes); // rekurencja
            }
        }


        // Odbudowanie drzewa na podstawie podstawowej struktury danych
        // Wykonuje się w obiektach nadrzędnych
        protected virtual void UpdateTree(TreeNodeCollection treeNodes)
        {
            // Tu nic nie ma, ale może być w potomnych
        }


        // Odbudowanie listy plików ListView na podstawie podstawowej struktury danych
        protected void UpdateFileList(ListView listView, System.Collections.IList nodes)
        {            
            foreach (Node subnode in nodes)
            {
                ListViewItem listViewItem = new ListViewItem(subnode.Name); // tworzymy nowy element listy
                listViewItem.Tag = subnode;                 // przypisujemy ręcznie, bo takiego konstruktora nie ma
                listViewItem.ImageKey = subnode.GetImageKey();
                // Spaces here are literal separators between groups of three digits and do not
                // depend on culture. A zero size prints no digits.
                listViewItem.SubItems.Add(subnode.Size.ToString("# ### ### ###")); 
                listViewItem.SubItems.Add(subnode.Date.ToString()); 
                listView.Items.Add(listViewItem);
            }
        }

        
        // Odbudowanie drzewa na podstawie podstawowej struktury danych
        // Wykonuje się w obiektach nadrzędnych
        public virtual void UpdateFileList(ListView listView)
        {
            // Tu nic nie ma, ale może być w potomnych
        }


        // Znajduje typ obiektu
        private NodeType GetNodeType()
        {
            // Besides returning the type, this also stores it in the type field.
            if (this is CategoryNode ) return type = NodeType.Category;
            if (this is VolumeNode ) return type = NodeType.Volume;
            if (this is DirectoryNode) return type = NodeType.Directory;
            if (this is FileNode) return type = NodeType.File;  
            if (this is RootNode) return type = NodeType.Root;

            throw new Exception("Nieznany typ.");
        }


        // Zwraca klucz ikony przypisanej do tego obiektu
        public string GetImageKey()
        {
            // Root, and any type without its own key, falls back to "file". These keys must match
            // the image list keys.
            switch (type)
            {
                case NodeType.Volume: return Icons.Cd;
                case NodeType.Directory: return Icons.Folder;
                case NodeType.File: return Icons.File;
                case NodeType.Category: return Icons.Category;
                default: return Icons.File;
            }
        }


        public virtual void RemoveChild( Node node )
        {
            // nic tu nie ma
        }


        public virtual void Move( CategoryNode newParent )
        {
            // nic tu nie ma
        }


        public virtual void Sort()
        {
            // nic tu nie ma
        }
        
        
        public bool IsContainer()
        {
            // Volumes are not counted as containers by this check.
            return ( this is DirectoryNode || this is CategoryNode );
        }

        public override string ToString()
        {
            return name;
        }


        protected internal void WriteXmlAttributes( XmlWriter xml )
        {
            // Only the name is always written. The other attributes are left out at their default
            // values, and on reading they keep those defaults.
            xml.WriteAttributeString("name", name);
            if (! String.IsNullOrEmpty(Path)) 
                xml.WriteAttributeString("path", Path);
            if (Size != 0) 
                xml.WriteAttributeString("size", Size.ToString());
            if (Date != DateTime.MinValue)
            {
                xml.WriteStartAttribute("date");
                // WriteValue writes the date in XML format, which ReadContentAsDateTime reads
                // back. Culture-dependent ToString text would not round-trip.
                xml.WriteValue(Date); // tu trzeba WriteValue
                xml.WriteEndAttribute();
            }
            if (! String.IsNullOrEmpty(Comment))
                xml.WriteAttributeString("comment", Comment);            
        }


        // Zapisanie tagów do pliku
        protected void WriteXmlTags(XmlWriter xml)
        {
            // An empty tag list writes no tags element at all.
            if (Tags != null && Tags.Count>0)
            {
                xml.WriteStartElement("tags");
                for (int i = 0; i < Tags.Count; i++ )
                {
                    xml.WriteElementString("tag", Tags[i]);
                }
                xml.WriteEndElement();
            }
        }


        // Odczytanie tagów z pliku
        protected void ReadXmlTags(XmlReader xml)
        {
            // The reader must be on the tags element. A self-closing tags element has no end
            // element, so the loop below would run past it.
            if (xml.IsEmptyElement) return;

            while (xml.Read() && !(xml.NodeType == XmlNodeType.EndElement && xml.Name == "tags"))
            {
                if (xml.NodeType == XmlNodeType.Element && xml.Name == "tag")
                {
                    // Tags are added to the existing list, which is not cleared first.
                    Tags.Add(xml.ReadString());
                }
            }
        }

        
        // Odczyt wszystkich atrybutów obiektów
        protected void ReadXmlAttributes( XmlReader xml )
        {                                  
            // Unknown attributes are skipped. The reader stays on the last attribute afterwards.
            while( xml.MoveToNextAttribute() ) 
            {
                switch (xml.Name)
                {
                    case "name" : name = xml.Value; break;
                    case "path" : Path = xml.Value; break;
                    case "size" : Size = xml.ReadContentAsLong(); break;
                    case "date" : Date = xml.ReadContentAsDateTime(); break;
                    case "comment" : Comment = xml.Value; break;
                }
            }
        }
    }
}
