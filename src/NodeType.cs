/*
 * Flag values let a mask select several node kinds at once.
 */
using System;

namespace DiskGarden
{
	[Flags]
	public enum NodeType
	{
		File = 1,
		Directory = 2,
		Volume = 4,
		Category = 8,
		Root = 16
	}

	public enum VolumeType
	{
		CD = 0,
		DVD,
		HDD,
		USB,
		Other
	}
}
