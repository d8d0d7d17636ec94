/*
 * Holds the user-interface strings as public fields with English defaults and loads them once,
 * lazily, from the XML language file named by Options.LanguageFile. GetInstance, also reached
 * through I, deserializes that file into the shared instance and falls back to the built-in
 * defaults when opening or parsing throws. SaveToFile writes the current instance back out as XML.
 */
using System;
using System.Xml.Serialization;
using System.IO;

namespace DiskGarden
{
	public class Locale
	{
		public string File = "File";
		public string New = "New";
		public string Open = "Open";
		public string Save = "Save";
		public string SaveAs = "Save As";
		public string Exit = "Exit";
		public string ImportXML = "Import from XML";
		public string ExportXML = "Export to XML";
		public string Edit = "Edit";
		public string AddCategory = "Add category";
		public string AddDisk = "Add disk";
		public string Delete = "Delete";
		public string Properties = "Properties";
		public string Find = "Find";
		public string Refresh = "Refresh";
		public string Name = "Name";
		public string Size = "Size";
		public string Path = "Path";
		public string Modified = "Modified";
		public string Atributes = "Atributes";
		public string Comment = "Comment";
		public string SelectDrive = "Select drive";
		public string SelectFolder = "Select folder";
		public string OK = "OK";
		public string Cancel = "Cancel";
		public string FindWhat = "Find what:";
		public string Disk = "Disk";
		public string PleaseWait = "Please wait";
		public string PleaseWaitCataloguing = "Please wait, cataloguing...";
		/// <summary>
		/// Format string whose {0} placeholder is filled in through string formatting, for example
		/// with the file name.
		/// </summary>
		public string DoYouWantDeleteFile = "Do you want remove file: {0} ?";
		public string DeleteQuestion = "Delete?";
		public string DoYouWantExit = "Do you want exit?";
		public string ExitQuestion = "Exit?";
		public string FolderDoesntExist = "Folder doesn't exist";
		public string YouDontChooseDrive = "You don't choose drive";
		public string Bytes = "bytes";
		public string Tags = "Tags";
		public string Stop = "Stop";

		/// <summary>
		/// Shared instance; stays null until the first GetInstance call, then is reused for the
		/// rest of the run.
		/// </summary>
		private static Locale locale = null;

		internal static Locale I
		{
			get
			{
				return GetInstance();
			}
		}

		private Locale(){}

		public static Locale GetInstance()
		{
			if(locale==null)
			{
				try
				{
					// FileMode.Open throws when the file is missing, which lands in the catch and
					// yields the English defaults.
					using (System.IO.FileStream fs = new System.IO.FileStream(DiskGarden.Options.LanguageFile,System.IO.FileMode.Open))
					{
						System.Xml.Serialization.XmlSerializer xmls = new XmlSerializer(typeof(Locale));
						// Elements absent from the file leave the field initializer's English text
						// in place.
						locale = (Locale)xmls.Deserialize(fs);
						fs.Close();
					}
				}
				catch(Exception)
				{
					if(locale==null)
						locale = new Locale();
				}
			}
			return locale;
		}

		public static void SaveToFile()
		{
			// Writes to english.lng in the current directory, replacing it, whichever language
			// file was actually loaded.
			System.IO.FileStream fs = new System.IO.FileStream("english.lng",System.IO.FileMode.Create);
			System.Xml.Serialization.XmlSerializer xmls = new XmlSerializer(typeof(Locale));
			xmls.Serialize(fs,GetInstance());
            fs.Close();
		}
	}
}
