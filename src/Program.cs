/*
 * Starts the Windows Forms UI, passing the first command-line argument to FrmMain when one is
 * given.
 */
using System;
using System.Windows.Forms;
using DiskGarden;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.IO.Compression;

namespace DiskGarden
{
	///<summary>
	///Application starts here
	///</summary>
	class Program
	{
		[STAThread]
		public static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);

			if(args != null && args.Length > 0)
				Application.Run(new FrmMain(args[0]));
			else
				Application.Run(new FrmMain());
		}
	}
}
