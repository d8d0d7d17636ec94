/*
 * Persists three user settings in options.xml via XmlSerializer and exposes them through static
 * properties backed by one shared instance. The static constructor loads the file before any
 * property is read, so Locale's lookup of LanguageFile already sees the stored value.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace DiskGarden
{
	public class Options
	{
		protected static string filename = "options.xml";
		protected static Options options;

		public bool allowHiddenFiles = true;
		public bool allowSystemFiles = false;
		public string languageFile = "english.lng";

		static Options()
		{
			Load();
		}
		protected Options(){}

		public static void Load()
		{
			try
			{
				using (System.IO.FileStream fs = new System.IO.FileStream(filename,System.IO.FileMode.Open))
				{
					System.Xml.Serialization.XmlSerializer xmls = new XmlSerializer(typeof(Options));
					options = (Options)xmls.Deserialize(fs);
					fs.Close();
				}
			}
			catch(Exception)
			{
				// Keeps a previously loaded instance when a later reload fails; only a first
				// failure falls back to defaults.
				if(options==null)
					options = new Options();
			}
		}

		public static void Save()
		{
			// Property setters change memory only; nothing reaches the file until Save runs.
			System.IO.FileStream fs = new System.IO.FileStream(filename,System.IO.FileMode.Create);
			System.Xml.Serialization.XmlSerializer xmls = new XmlSerializer(typeof(Options));
			xmls.Serialize(fs,options);
			fs.Close();
		}

		public static bool AllowHiddenFiles
		{
			get
			{
				return options.allowHiddenFiles;
			}
			set
			{
				options.allowHiddenFiles = value;
			}
		}

		public static bool AllowSystemFiles
		{
			get
			{
				return options.allowSystemFiles;
			}
			set
			{
				options.allowSystemFiles = value;
			}
		}

		public static string LanguageFile
		{
			get
			{
				return options.languageFile;
			}
			set
			{
				options.languageFile = value;
			}
		}
	}
}
