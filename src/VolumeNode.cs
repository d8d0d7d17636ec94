using System;

namespace DiskGarden
{
	///<summary>
	///Scanned disk: the top folder of a volume, held by a category
	///</summary>
	[Serializable]
	public class VolumeNode : DirectoryNode
	{
		public VolumeNode()
		{
			type = NodeType.Volume;
		}

		///<summary>
		///Move the disk with all its files to the target category
		///</summary>
		public override void Move( CategoryNode newParent )
		{
			CategoryNode p = this.Parent as CategoryNode;

			if(p != null && newParent != p)
			{
				p.Volumes.Remove( this );
				newParent.Volumes.Add( this );
				Parent = newParent;

				Root.InvokeNodeMoved(this);
			}
		}
	}
}
