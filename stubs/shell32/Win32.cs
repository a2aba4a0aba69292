// Stand-in for the Windows shell (shell32.dll: SHGetFileInfo, ShellExecuteEx) that FileTools calls.
// There is no Windows shell here: the icon comes from Icon.ExtractAssociatedIcon, and the verb
// "properties" shows the file's name, size and dates in a plain modeless window.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace PlanetFileControl
{
	public struct SHFILEINFO
	{
		public IntPtr hIcon;
	}

	public struct SHELLEXECUTEINFO
	{
		public int cbSize;
		public uint fMask;
		public string lpVerb;
		public string lpFile;
		public int nShow;
	}

	public class Win32
	{
		public const uint SHGFI_ICON = 0x100;
		public const uint SHGFI_LARGEICON = 0x0;
		public const uint SHGFI_SMALLICON = 0x1;
		public const int SW_SHOW = 5;

		public static IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags)
		{
			int size = (uFlags & SHGFI_SMALLICON) != 0 ? 16 : 32;
			using (Icon icon = Icon.ExtractAssociatedIcon(pszPath))
			using (Bitmap bmp = new Bitmap(icon.ToBitmap(), size, size))
				psfi.hIcon = bmp.GetHicon();
			return (IntPtr)1;
		}

		public static bool ShellExecuteEx(ref SHELLEXECUTEINFO lpExecInfo)
		{
			if (lpExecInfo.lpVerb != "properties" || !File.Exists(lpExecInfo.lpFile))
				return false;
			FileInfo fi = new FileInfo(lpExecInfo.lpFile);
			Form dlg = new Form();
			dlg.Text = "Eigenschaften von " + fi.Name;
			Label lbl = new Label();
			lbl.Dock = DockStyle.Fill;
			lbl.Text = "Name: " + fi.Name + "\nGröße: " + fi.Length + " Bytes\nErstellt: " + fi.CreationTime
				+ "\nGeändert: " + fi.LastWriteTime + "\nLetzter Zugriff: " + fi.LastAccessTime;
			dlg.Controls.Add(lbl);
			dlg.Show();
			return true;
		}
	}
}
