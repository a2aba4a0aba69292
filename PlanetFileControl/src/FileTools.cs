using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Drawing;
using System.ComponentModel;
using System.Management;

namespace PlanetFileControl
{
    public class FileTools
	{
		public struct FileDetails
		{
			#region "Variablen"
			public string Name;				//Dateiname
			public string Path;				//Dateipfad
			public string Extension;		//Dateierweiterung
			public DateTime ChangedDate;	//Datum der letzten Änderung
			public DateTime CreatedDate;	//Datum der Erstellung
			public DateTime LastAccessedDate;//Datum Des letzten Zugriffs



			public bool Archive;			//Gibt an, ob das Archivierungsbit für die Datei/das Verzeichnis gesetzt ist. Dieser Wert ist TRUE, wenn dieses Attribut gesetzt ist.Anderenfalls ist der Wert FALSE.
			public bool Compressed;			//Gibt an, ob es sich bei der Datei um eine komprimierte Datei handelt. Dieser Wert ist TRUE, wenn diese Datei komprimiert ist; andernfalls ist der Wert FALSE.
			public bool Encrypted;			//Gibt an, ob die Datei oder das Verzeichnis verschlüsselt ist. Bei einer Datei bedeutet dies, dass alle Daten in der Datei verschlüsselt sind. Bei einem Verzeichnis bedeutet dies, dass neu erstellte Dateien und Unterverzeichnisse standardmäßig verschlüsselt sind. Dieser Wert ist TRUE, wenn das Attribut gesetzt und die Datei verschlüsselt ist; andernfalls ist der Wert FALSE.
			public bool Hidden;				//Gibt an, ob die Datei verborgen ist. Dieser Wert ist TRUE, wenn die Datei verborgen ist. Andernfalls ist der Wert FALSE.
			public bool ReadOnly;			//Gibt an, ob die aktuelle Datei schreibgeschützt ist. Dieser Wert ist TRUE, wenn die Datei schreibgeschützt ist; andernfalls ist der Wert FALSE.
			public bool System;				//Gibt an, ob es sich bei der Datei um eine Systemdatei handelt. Dieser Wert ist TRUE, wenn die Datei eine Systemdatei ist; andernfalls ist der Wert FALSE.
			public bool Temporary;			//Gibt an, ob die Datei temporär ist. Dieser Wert ist TRUE, wenn die Datei temporär ist. Andernfalls ist der Wert FALSE.
			public bool Directory;			//Gibt an, ob die Datei ein Verzeichnis ist. Dieser Wert ist TRUE, wenn die Datei ein Verzeichnis ist. Andernfalls ist der Wert FALSE.



			public Icon SmallIcon;
			public Icon LargeIcon;
			public Image SmallImage;
			public Image LargeImage;

			public long Size;
			public int DMSID;

			#endregion
		}

		private static SHFILEINFO shinfo = new SHFILEINFO();

		public const string ID_ICON_SMALL = "$small";
		public const string ID_ICON_LARGE = "$large";

		private static ArrayList Files = new ArrayList();
		private static Hashtable IconTable = new Hashtable();
		private static IntPtr hImgSmall;
		private static IntPtr hImgLarge;

		#region "Functions"

		#region "Retrieving files from a directory"

		public FileTools()
		{
			
		}

		public static ArrayList EnumerateFiles(string Path)
		{
			// Files is a shared static list that every EnumerateFiles call replaces and the
			// GetFiles helpers fill, so two calls running at the same time mix their results.
			Files = new ArrayList();
			GetFiles(Path);
			return Files;
		}

		
		/// <summary>
		///     Gibt eine Zahl zurück, die den Laufwerkstyp auf dem übergebenen Laufwerk beschreibt
		/// </summary>
		/// <param name="Identifier">
        ///     Das Laufwerk dessen Laufwerkstyp ermittelt werden soll.
		/// </param>
		public static int GetDeviceType(string Identifier)
		{
			ManagementScope Scope = new ManagementScope(ManagementPath.DefaultPath);  
			// Only the part before the first backslash is used as DeviceID, so "C:\Temp" queries
			// "C:". Single quotes are escaped so the value cannot end the WQL string early.
			SelectQuery Query = new SelectQuery("select * from Win32_LogicalDisk where DeviceID = '" + Identifier.Split('\\')[0].Replace("'", "\\'") + "'");  
			ManagementObjectSearcher Searcher = new ManagementObjectSearcher(Scope, Query);  
			// The first matching disk decides the result; -1 means no logical disk matched the
			// identifier.
			foreach (ManagementObject WmiObject in Searcher.Get())
			{  
                return Convert.ToInt32(WmiObject["DriveType"]);
			}
            return -1;
		}
		
		
		#region "RFFD_OVERLOAD"
		[Description("Gibt eine Arraylist zurück die Dateiinformationen für alle Dateien innerhalb eines Ordners enthält.")]
		public static ArrayList EnumerateFiles(string Path, bool IncludeSubdirectories)
		{
			Files = new ArrayList();
			GetFiles(Path);
			// The top folder is read by GetFiles and only its subfolders go to the recursive
			// GetFilesWithSub, so the top-level files are added exactly once.
			if (IncludeSubdirectories){
				string[] s = Directory.GetDirectories(Path);
				foreach (string sp in s){
					GetFilesWithSub(sp);
				}
			}
			return Files;
		}
		
		[Description("Gibt eine Arraylist zurück die Dateiinformationen für alle Dateien innerhalb eines Ordners enthält.")]
		public static ArrayList EnumerateFiles(string Path, bool IncludeSubdirectories, string SearchPattern)
		{
			Files = new ArrayList();
			GetFiles(Path, SearchPattern);
			if (IncludeSubdirectories){
				string[] s = Directory.GetDirectories(Path);
				foreach (string sp in s){
					// The search pattern filters files at every level, but subfolders are always
					// walked without a filter so matches deep inside are still found.
					GetFilesWithSub(sp, SearchPattern);
				}
			}
			return Files;
		}

		[Description("Gibt eine Arraylist zurück die Dateiinformationen für alle Dateien innerhalb eines Ordners enthält.")]
		public static ArrayList EnumerateFiles(string Path, string SearchPattern)
		{
			Files = new ArrayList();
			GetFiles(Path, SearchPattern);
			return Files;
		}
		#endregion //"RFFD_OVERLOAD"

		private static void GetFiles(string DirectoryPath)
		{
			string[] f = Directory.GetFiles(DirectoryPath);
			foreach (string s in f){
				Files.Add(FileTools.GetFileDetails(s));
			}
		}

		private static void GetFiles(string DirectoryPath, string SearchPattern)
		{
			string[] f = Directory.GetFiles(DirectoryPath, SearchPattern);
			foreach (string s in f){
				Files.Add(FileTools.GetFileDetails(s));
			}
		}

		private static void GetFilesWithSub(string DirectoryPath)
		{
			string[] f = Directory.GetFiles(DirectoryPath);
			foreach (string s in f){
				Files.Add(FileTools.GetFileDetails(s));
			}

			// Recursion is depth first with no guard against links that point back up the tree;
			// any access error in a subfolder ends the whole enumeration with an exception.
			string[] d = Directory.GetDirectories(DirectoryPath);
			foreach (string p in d){
				GetFilesWithSub(p);
			}
		}

		private static void GetFilesWithSub(string DirectoryPath, string SearchPattern)
		{
			string[] f = Directory.GetFiles(DirectoryPath, SearchPattern);
			foreach (string ss in f){
				Files.Add(FileTools.GetFileDetails(ss));
			}

			string[] d = Directory.GetDirectories(DirectoryPath);
			foreach (string s in d){
				GetFilesWithSub(s, SearchPattern);
			}
		}

		
		public static string[] EnumerateDirectories(string Path)
		{
            if (!Directory.Exists(Path))
			{
                // A missing folder gives an empty array here, while GetFileCount throws for the
                // same case.
                return new string[] {};
			}
            return Directory.GetDirectories(Path);
		}
		#endregion

		#region "Retrieving complete file details from a path"
		/// <summary>
		/// Gibt ein FileDetails Objekt aus dem übergebenen Dateipfad zurück
		/// </summary>
		public static FileDetails GetFileDetails(string Path)
		{
			if (File.Exists(Path))
			{
				System.IO.FileAttributes attributes = File.GetAttributes(Path);

				FileDetails fd = new FileDetails();
				// -1 marks a file that has no DMSID assigned yet.
				fd.DMSID = -1;
				fd.Archive = ((attributes & System.IO.FileAttributes.Archive) == System.IO.FileAttributes.Archive);
				fd.Hidden = ((attributes & System.IO.FileAttributes.Hidden) == System.IO.FileAttributes.Hidden);
                fd.Compressed = ((attributes & System.IO.FileAttributes.Compressed) == System.IO.FileAttributes.Compressed);
				fd.Encrypted = ((attributes & System.IO.FileAttributes.Encrypted) == System.IO.FileAttributes.Encrypted);
				fd.ReadOnly = ((attributes & System.IO.FileAttributes.ReadOnly) == System.IO.FileAttributes.ReadOnly);
				fd.System = ((attributes & System.IO.FileAttributes.System) == System.IO.FileAttributes.System);
				fd.Temporary = ((attributes & System.IO.FileAttributes.Temporary) == System.IO.FileAttributes.Temporary);
				// Since File.Exists is false for folders, this flag is only reached for files.
				fd.Directory = ((attributes & System.IO.FileAttributes.Directory) == System.IO.FileAttributes.Directory);			

				// The name is everything after the last backslash; a path using only forward
				// slashes keeps its whole text as the name.
				fd.Name = Path.Remove(0, Path.LastIndexOf("\\") + 1);
				fd.Path = Path;

				if (fd.Name.LastIndexOf(".") > -1)
				{
					// The extension keeps its leading dot and runs from the last dot to the end,
					// e.g. "report.tar.gz" gives ".gz"; a name like ".profile" gives ".profile" as
					// its extension.
					fd.Extension = fd.Name.Substring(fd.Name.LastIndexOf("."), fd.Name.Length - fd.Name.LastIndexOf("."));
				}
				else
				{
					fd.Extension = "";
				}

				fd.CreatedDate = File.GetCreationTime(Path);
				fd.ChangedDate = File.GetLastWriteTime(Path);
				fd.LastAccessedDate = File.GetLastAccessTime(Path);


                FileStream fs = null;

			    try
			    {
                    fs = new FileStream(Path, FileMode.Open, FileAccess.Read);
                    fd.Size = fs.Length;
			    }
			    catch
			    {
				    // When the file cannot be opened for reading, the size is set to 1000 rather
				    // than left at zero, so callers cannot tell such a file from one that really
				    // has 1000 bytes.
				    fd.Size = 1000;
			    }
			    finally
			    {
				    if (fs != null){ fs.Close(); }
			    }

                try
                {
                    // Icons are cached per extension, so every file with the same extension after
                    // the first reuses the icon fetched for that first file; a file with its own
                    // icon under a shared extension shows the cached one. Files without an
                    // extension share the keys "$small" and "$large".
                    if (IconTable.ContainsKey(fd.Extension + ID_ICON_SMALL))
					{
						fd.SmallIcon = (Icon)IconTable[fd.Extension + ID_ICON_SMALL];
                        fd.SmallImage = fd.SmallIcon.ToBitmap();
                    }
                    else
                    {
                        // SHGetFileInfo writes into the shared static shinfo, so the hIcon read
                        // right after belongs to this call only while no other thread runs this
                        // method at the same time.
                        hImgSmall = Win32.SHGetFileInfo(fd.Path, 0, ref FileTools.shinfo,
                                                        (uint)Marshal.SizeOf(FileTools.shinfo),
                                                        Win32.SHGFI_ICON | Win32.SHGFI_SMALLICON);


                        // The Icon wraps the shell handle and is kept in IconTable for the rest of
                        // the process, so each cached icon handle stays alive as long as the table
                        // holds it.
                        Icon i = Icon.FromHandle(shinfo.hIcon);
                        fd.SmallIcon = i;
                        fd.SmallImage = i.ToBitmap();

                        // Add throws on a duplicate key; the catch below then clears all four icon
                        // fields of this file, including any small icon already set.
                        IconTable.Add(fd.Extension + ID_ICON_SMALL, i);

                    }

                    if (IconTable.ContainsKey(fd.Extension + ID_ICON_LARGE))
					{
						fd.LargeIcon = (Icon)IconTable[fd.Extension + ID_ICON_LARGE];
                        fd.LargeImage = fd.LargeIcon.ToBitmap();
                    }
                    else
                    {
                        hImgLarge = Win32.SHGetFileInfo(fd.Path, 0, ref FileTools.shinfo,
                                                        (uint)Marshal.SizeOf(FileTools.shinfo),
                                                        Win32.SHGFI_ICON |
                                                        Win32.SHGFI_LARGEICON);
                        

                        Icon i = Icon.FromHandle(shinfo.hIcon);
                        fd.LargeIcon = i;
                        fd.LargeImage = i.ToBitmap();

                        IconTable.Add(fd.Extension + ID_ICON_LARGE, i);
                    }
                }
                catch
                {
                    fd.SmallIcon = null;
                    fd.SmallImage = null;
                    fd.LargeIcon = null;
                    fd.LargeImage = null;
                }
			    
				return fd;
			}
			else
			{
				// Folders and missing paths both end here, because File.Exists is false for a
				// directory.
				throw new FileNotFoundException("Die angegebene Datei \"" + Path + "\" existiert nicht.");
			}
		}


		/// <summary>
		///     Gibt die Anzahl der Dateien in einem Verzeichnis wieder
		/// </summary>
		public static int GetFileCount(string Path)
		{
			int count = 0;
			if (Directory.Exists(Path))
			{
				count = Directory.GetFiles(Path).Length;
			}
			else
			{
				throw new DirectoryNotFoundException("Der angegebene Ordner \"" + Path + "\" existiert nicht.");
			}
			return count;
		}
		#endregion

		/// <summary>
        ///     Zeigt den Windows Eigenschaftsdialog für eine Datei in einem FileDetails Objekt
		/// </summary>
        /// <param name="f">
        ///     Das FileDetails Objekt der Datei, deren Windows Eigenschaftsdialog angezeigt werden soll
        /// </param>
		public static void ShowWindowsProperties(FileDetails f)
		{
			string Path = f.Path;

			SHELLEXECUTEINFO shinfo = new SHELLEXECUTEINFO(); 
			
			shinfo.cbSize = Marshal.SizeOf(shinfo);

			// Same mask as the other overload; the dialog is requested through the "properties"
			// verb on the given path.
			shinfo.fMask = 0x0000040C;
			shinfo.lpVerb = "properties";
			shinfo.lpFile = Path;
			shinfo.nShow = Win32.SW_SHOW;

			Win32.ShellExecuteEx(ref shinfo);
		}


		/// <summary>
        ///     Zeigt den Windows Eigenschaftsdialog für eine Datei
        /// </summary>
        /// <param name="Path">
		///     Der Pfad der Datei, deren Windows Eigenschaftsdialog angezeigt werden soll
		/// </param>
		public static void ShowWindowsProperties(string Path)
		{
			// Loading the details first makes this overload throw FileNotFoundException for a
			// missing path or a folder before the shell is called.
			FileDetails f = FileTools.GetFileDetails(Path);
			
			Path = f.Path;

			SHELLEXECUTEINFO shinfo = new SHELLEXECUTEINFO(); 
			
			shinfo.cbSize = Marshal.SizeOf(shinfo);

			shinfo.fMask = 0x0000040C;
			shinfo.lpVerb = "properties";
			shinfo.lpFile = Path;
			shinfo.nShow = Win32.SW_SHOW;

			Win32.ShellExecuteEx(ref shinfo);
		}
		#endregion
	}
}
