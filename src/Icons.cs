/*
 * Builds one shared 32-bit image list from embedded resources, keyed by the string constants, so
 * controls can set ImageKey or look up an index with the same key. The static constructor fills
 * the list once, before any static member is first used, and GetImageIndex then maps a key to its
 * position.
 */
using System.Windows.Forms;
using System.Resources;
using DiskGarden.Properties;

namespace DiskGarden
{
	public static class Icons
	{
		public const string Cd = "cd";
		public const string Category = "category";
		public const string Folder = "folder";
		public const string Options = "options";
		public const string Find = "find";
		public const string AddDrive = "addDrive";
		public const string File = "file";
		public const string Open = "open";
		public const string Save = "save";
		public const string SaveAs = "saveAs";

		private static ImageList imgList;
		public static ImageList ImgList { get { return imgList; } }

		static Icons()
		{
			imgList = new ImageList();
			imgList.ColorDepth = ColorDepth.Depth32Bit;
			imgList.TransparentColor = System.Drawing.Color.Transparent;

			imgList.Images.Add(Cd, Resources.cd);
			imgList.Images.Add(Category, Resources.database);
			imgList.Images.Add(Folder, Resources.folder);
			imgList.Images.Add(Options, Resources.wrench);
			imgList.Images.Add(Find, Resources.zoom);
			imgList.Images.Add(AddDrive, Resources.cd_add);
			imgList.Images.Add(File, Resources.page);
			imgList.Images.Add(Open, Resources.folder_database);
			imgList.Images.Add(Save, Resources.disk);
			imgList.Images.Add(SaveAs, Resources.disk_multiple);
		}


		/// <summary>
		/// Returns -1 for a key that was never added, as ImageCollection.IndexOfKey does.
		/// </summary>
		public static int GetImageIndex(string imageKey)
		{
			return imgList.Images.IndexOfKey(imageKey);
		}

	}
}
