// Stand-in for the DSOFile COM component (RCDSOFile, the OLE document properties reader), which
// Tools uses to read and write a file's document properties: the summary properties (title,
// author, ...) and the custom ones. There is no COM here. Where Windows keeps the properties of a
// file beside its content (NTFS alternate streams), this stand-in keeps them in the file's
// extended attributes, as UTF-8 text: "user.SummaryProperties.<Name>" and
// "user.CustomProperties.<Name>". Open reads them; Close(true) writes them back.
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace RCDSOFile
{
	public enum dsoFileOpenOptions
	{
		dsoOptionDefault = 0
	}

	public class OleDocumentPropertiesClass
	{
		private const string SummaryPrefix = "user.SummaryProperties.";
		private const string CustomPrefix = "user.CustomProperties.";
		private string m_Path;
		private SummaryProperties m_Summary;
		private CustomProperties m_Custom;

		public void Open(string sFileName, bool ReadOnly, dsoFileOpenOptions Options)
		{
			if(!File.Exists(sFileName))
				throw new FileNotFoundException("The file was not found.", sFileName);
			m_Path = Path.GetFullPath(sFileName);
			m_Summary = new SummaryProperties();
			m_Custom = new CustomProperties();
			foreach(string Name in Xattr.List(m_Path))
			{
				if(Name.StartsWith(SummaryPrefix))
					m_Summary.Values[Name.Substring(SummaryPrefix.Length)] = Xattr.Get(m_Path, Name);
				else if(Name.StartsWith(CustomPrefix))
				{
					object Value = Xattr.Get(m_Path, Name);
					m_Custom.Add(Name.Substring(CustomPrefix.Length), ref Value);
				}
			}
		}

		public SummaryProperties SummaryProperties
		{
			get { return m_Summary; }
		}

		public CustomProperties CustomProperties
		{
			get { return m_Custom; }
		}

		public void Close(bool SaveBeforeClose)
		{
			if(SaveBeforeClose && m_Path != null)
			{
				foreach(DictionaryEntry Entry in m_Summary.Values)
				{
					if(Entry.Value != null)
						Xattr.Set(m_Path, SummaryPrefix + Entry.Key, (string)Entry.Value);
				}
				for(int x=0; x<m_Custom.Count; x++)
					Xattr.Set(m_Path, CustomPrefix + m_Custom[x].Name, Convert.ToString(m_Custom[x].Value));
			}
			m_Path = null;
		}
	}

	public class SummaryProperties
	{
		internal Hashtable Values = new Hashtable();

		public string Title { get { return (string)Values["Title"]; } set { Values["Title"] = value; } }
		public string Subject { get { return (string)Values["Subject"]; } set { Values["Subject"] = value; } }
		public string Author { get { return (string)Values["Author"]; } set { Values["Author"] = value; } }
		public string Keywords { get { return (string)Values["Keywords"]; } set { Values["Keywords"] = value; } }
		public string Comments { get { return (string)Values["Comments"]; } set { Values["Comments"] = value; } }
		public string Category { get { return (string)Values["Category"]; } set { Values["Category"] = value; } }
		public string Company { get { return (string)Values["Company"]; } set { Values["Company"] = value; } }
		public string Manager { get { return (string)Values["Manager"]; } set { Values["Manager"] = value; } }
	}

	public class CustomProperty
	{
		public string Name;
		public object Value;
	}

	/// <summary>
	/// Adding a name that is already there replaces its value.
	/// </summary>
	public class CustomProperties
	{
		private ArrayList m_List = new ArrayList();

		public int Count
		{
			get { return m_List.Count; }
		}

		public CustomProperty this[int Index]
		{
			get { return (CustomProperty)m_List[Index]; }
		}

		public CustomProperty Add(string sPropName, ref object Value)
		{
			foreach(CustomProperty Item in m_List)
			{
				if(Item.Name == sPropName)
				{
					Item.Value = Value;
					return Item;
				}
			}
			CustomProperty NewItem = new CustomProperty();
			NewItem.Name = sPropName;
			NewItem.Value = Value;
			m_List.Add(NewItem);
			return NewItem;
		}
	}

	/// <summary>
	/// The file's extended attributes through libc.
	/// </summary>
	internal static class Xattr
	{
		[DllImport("libc", SetLastError = true)]
		private static extern nint listxattr(string path, byte[] list, nint size);
		[DllImport("libc", SetLastError = true)]
		private static extern nint getxattr(string path, string name, byte[] value, nint size);
		[DllImport("libc", SetLastError = true)]
		private static extern int setxattr(string path, string name, byte[] value, nint size, int flags);

		internal static string[] List(string Path)
		{
			nint Size = listxattr(Path, null, 0);
			if(Size <= 0)
				return new string[0];
			byte[] Buffer = new byte[Size];
			Size = listxattr(Path, Buffer, Size);
			return Encoding.UTF8.GetString(Buffer, 0, (int)Math.Max(Size, 0)).TrimEnd('\0').Split('\0');
		}

		internal static string Get(string Path, string Name)
		{
			nint Size = getxattr(Path, Name, null, 0);
			if(Size < 0)
				return null;
			byte[] Buffer = new byte[Size];
			Size = getxattr(Path, Name, Buffer, Size);
			return Encoding.UTF8.GetString(Buffer, 0, (int)Math.Max(Size, 0));
		}

		internal static void Set(string Path, string Name, string Text)
		{
			byte[] Value = Encoding.UTF8.GetBytes(Text);
			if(setxattr(Path, Name, Value, Value.Length, 0) != 0)
				throw new IOException("The property " + Name + " could not be written (error " + Marshal.GetLastWin32Error() + ").");
		}
	}
}
