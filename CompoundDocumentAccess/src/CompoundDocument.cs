/*
 * Opens or creates a compound file and exposes its root as top-level CompoundDirectory and
 * CompoundStream collections. LoadCompoundDocument opens the root storage and enumerates it, and
 * each directory wrapper loads its own subtree. It then hooks the added-handlers and runs the Init
 * hook. Top-level items have a null Parent and reach their storage through Document.
 * ReleaseDocument and Defrag release the COM handles of the whole tree.
 */
using System;
using System.Runtime.InteropServices;
using CompoundDocumentAccess;

namespace CompoundDocumentAccess
{
	public class CompoundDocument
	{
		/// <summary>
		/// Root storage of the file; null when no path was given.
		/// </summary>
		protected APIImports.IStorage m_Document;
		protected string m_DocumentPath;
		protected bool m_Read;
		protected bool m_Write;
		/// <summary>
		/// The share-exclusive flag combined with the access flag chosen in UpdateAccessMode; used
		/// for every element created at the root.
		/// </summary>
		protected int m_AccessMode;

		protected CompoundDirectoryCollection m_Directories;
		protected CompoundStreamCollection m_Streams;
		
		/// <summary>
		/// Leaves the document unloaded: there is no storage, and the collections stay null because
		/// LoadCompoundDocument is not called.
		/// </summary>
		public CompoundDocument()
		{
			m_Document = null;
			m_DocumentPath = "";
			m_Read = true;
			m_Write = true;
			UpdateAccessMode();
		}

		/// <summary>
		/// Opens the file for reading and writing with exclusive sharing, as the parameterless
		/// constructor sets it up.
		/// </summary>
		public CompoundDocument(string Path)
		{
			m_DocumentPath = Path;
			m_Read = true;
			m_Write = true;
			UpdateAccessMode();
			LoadCompoundDocument();
		}

		public CompoundDocument(string Path, bool Read, bool Write)
		{
			m_DocumentPath = Path;
			m_Read = Read;
			m_Write = Write;
			UpdateAccessMode();
			LoadCompoundDocument();
		}
		
		public APIImports.IStorage Document
		{
			get
			{
				return m_Document;
			}
		}
		
		public string DocumentPath
		{
			get
			{
				return m_DocumentPath;
			}
		}

		public bool Read
		{
			get
			{
				return m_Read;
			}
		}

		public bool Write
		{
			get
			{
				return m_Write;
			}
		}
		
		public CompoundDirectoryCollection Directories
		{
			get
			{
				return m_Directories;
			}
		}
		
		public CompoundStreamCollection Streams
		{
			get
			{
				return m_Streams;
			}
		}
		
		/// <summary>
		/// An existing file is opened and a missing one is created. With an empty path no storage
		/// is opened and the collections start empty. New collections are built on every call, so
		/// wrappers from an earlier load no longer belong to this document.
		/// </summary>
		protected void LoadCompoundDocument()
		{
			if (m_DocumentPath.Length > 0)
			{
				if (System.IO.File.Exists(m_DocumentPath))
				{
					m_Document = APIImports.OpenStorage(m_DocumentPath, m_Read, m_Write);
				}
				else
				{
					m_Document = APIImports.CreateStorage(m_DocumentPath, m_Read, m_Write);
				}
			}
			m_Directories = new CompoundDirectoryCollection();
			m_Streams = new CompoundStreamCollection();
			// Loading runs before the handlers are hooked, so it raises no added events.
			GetSubItems();
			m_Directories.DirectoryAdded += new CompoundDirectoryCollection.DirectoryAddedDelegate(m_Directories_DirectoryAdded);
			m_Streams.StreamAdded += new CompoundStreamCollection.StreamAddedDelegate(m_Streams_StreamAdded);
			// Subclass hook, run after the tree is loaded.
			Init();
		}
		
		/// <summary>
		/// Same enumeration as CompoundDirectory.GetSubItems, but over the root, with null as the
		/// parent so that items bind directly to this document.
		/// </summary>
		unsafe private void GetSubItems()
		{
			APIImports.IStorage Storage = this.Document;
			if (Storage == null)
			{
				return;
			}
			APIImports.IEnumSTATSTG EnumStats;
			Storage.EnumElements(0, 0, 0, out EnumStats);
			System.Runtime.InteropServices.STATSTG[] Stats = new System.Runtime.InteropServices.STATSTG[1];
			uint Counter;
			while (EnumStats.Next(1, Stats, out Counter) == 0)
			{
				switch(Stats[0].type)
				{
					case (int)APIImports.STGTY.STGTY_STORAGE:
						CompoundDirectory NewDir = new CompoundDirectory(Stats[0].pwcsName, null, this, this.m_Read, this.m_Write);
						m_Directories.Add(NewDir);
						break;
					case (int)APIImports.STGTY.STGTY_STREAM:
						CompoundStream NewStream = new CompoundStream(Stats[0].pwcsName, null, this, m_Read, m_Write);
						m_Streams.Add(NewStream);
						break;
					case (int)APIImports.STGTY.STGTY_LOCKBYTES:
						break;
					case (int)APIImports.STGTY.STGTY_PROPERTY:
						break;
				}
			}
			Marshal.ReleaseComObject(EnumStats);
			EnumStats = null;
		}

		protected virtual void Init()
		{
		}

		/// <summary>
		/// Top-level items get no parent directory and resolve their storage through Document.
		/// </summary>
		private void m_Directories_DirectoryAdded(CompoundDirectory Directory)
		{
			Directory.m_Parent = null;
			Directory.m_ParentDocument = this;
		}

		private void m_Streams_StreamAdded(CompoundStream Stream)
		{
			Stream.m_Parent = null;
			Stream.m_ParentDocument = this;
		}
		
		/// <summary>
		/// Share-exclusive is always set and one access flag is added to it; if Read and Write are
		/// both false, only the share flag remains.
		/// </summary>
		protected void UpdateAccessMode()
		{
			m_AccessMode = APIImports.STGM_SHARE_EXCLUSIVE;
			if (m_Read == true && m_Write == false)
			{
				m_AccessMode = m_AccessMode | APIImports.STGM_ACCESS_READ;
			}
			else if (m_Read == false && m_Write == true)
			{
				m_AccessMode = m_AccessMode | APIImports.STGM_ACCESS_WRITE;
			}
			else if (m_Read == true && m_Write == true)
			{
				m_AccessMode = m_AccessMode | APIImports.STGM_ACCESS_READWRITE;
			}
		}
		
		/// <summary>
		/// Same as CompoundDirectory.AddDirectoryFromFileSystem, but the new storage is created at
		/// the root.
		/// </summary>
		public void AddDirectoryFromFileSystem(string Path)
		{
			if (System.IO.Directory.Exists(Path) == false)
			{
				return;
			}
			// Trailing separators are dropped first, as they would leave an empty last segment and
			// so an empty storage name.
			string CompoundName = System.IO.Path.GetFileName(Path.TrimEnd(new char[] {'\\', '/'}));
			APIImports.IStorage myStorage = Document;
			APIImports.IStorage myNewStorage;
			myStorage.CreateStorage(CompoundName, m_AccessMode, 0, 0, out myNewStorage);
			myStorage.Commit((int)APIImports.STGC.STGC_DEFAULT);
			Marshal.ReleaseComObject(myNewStorage); //freeing it for access to subdirectory and underlying files
			CompoundDirectory NewDirectory = new CompoundDirectory(CompoundName, null, this);
			string[] Directories = System.IO.Directory.GetDirectories(Path);
			for (int i = 0; i < Directories.Length; i++)
			{
				NewDirectory.AddDirectoryFromFileSystem(Directories[i]);
			}
			string[] Files = System.IO.Directory.GetFiles(Path);
			for (int i = 0; i < Files.Length; i++)
			{
				NewDirectory.AddFileFromFilesystem(Files[i]);
			}
			this.Directories.Add(NewDirectory);
		}
		
		/// <summary>
		/// Root-level version of CompoundDirectory.AddFile with the same free-name rule, e.g. data,
		/// then data_2, then data_3.
		/// </summary>
		unsafe public void AddFile(ref string Name, byte[] Content)
		{
			while (Streams.GetStreamByName(Name) != null)
			{
				if (Char.IsNumber(Name, Name.Length - 1) == false)
				{
					Name = Name + "_2";
				}
				else
				{
					Name = Name.Substring(0, Name.Length - 1) + (Convert.ToInt32(Name.Substring(Name.Length - 1, 1)) + 1);
				}
			}
			APIImports.IStorage myStorage = Document;
			System.Runtime.InteropServices.UCOMIStream myNewStream;
			myStorage.CreateStream(Name, m_AccessMode, 0, 0, out myNewStream);
			myNewStream.Write(Content, Content.Length, (System.IntPtr)0);
			myNewStream.Commit((int)APIImports.STGC.STGC_DEFAULT);
			myStorage.Commit((int)APIImports.STGC.STGC_DEFAULT);
			Marshal.ReleaseComObject(myNewStream); //freeing it for access to subdirectory and underlying files
			CompoundStream NewStream = new CompoundStream(Name, null, this);
			Streams.Add(NewStream);
		}
		
		public void AddFile(ref string Name, string Content, System.Text.Encoding Encoding)
		{
			AddFile(ref Name, Encoding.GetBytes(Content));
		}
		
		public void AddFile(ref string Name, string Content)
		{
			AddFile(ref Name, System.Text.Encoding.Default.GetBytes(Content));
		}
		
		public void AddFile(ref string Name)
		{
			AddFile(ref Name, new byte[] { });
		}

		public void AddDirectory(ref string Name)
		{
			while (Directories.GetDirectoryByName(Name) != null)
			{
				if (Char.IsNumber(Name, Name.Length - 1) == false)
				{
					Name = Name + "_2";
				}
				else
				{
					Name = Name.Substring(0, Name.Length - 1) + (Convert.ToInt32(Name.Substring(Name.Length - 1, 1)) + 1);
				}
			}
			APIImports.IStorage myStorage = Document;
			APIImports.IStorage myNewStorage;
			myStorage.CreateStorage(Name, m_AccessMode, 0, 0, out myNewStorage);
			myStorage.Commit((int)APIImports.STGC.STGC_DEFAULT);
			Marshal.ReleaseComObject(myNewStorage); //freeing it for access to subdirectory and underlying files
			CompoundDirectory NewDirectory = new CompoundDirectory(Name, null, this);
			Directories.Add(NewDirectory);
		}

		/// <summary>
		/// Releases the handles of the top-level streams, then every directory storage depth-first,
		/// and finally the root; does nothing when no storage was opened.
		/// </summary>
		public void ReleaseDocument()
		{
			if (m_Document != null)
			{
				for (int i = 0; i < Streams.Count; i++)
				{
					Marshal.ReleaseComObject(Streams[i].Stream);
				}
				Directories.ReleaseAllObjects();
				Marshal.ReleaseComObject(m_Document);
			}
		}

		/// <summary>
		/// Rebuilds the file by copying its whole tree into a temporary compound file. It then
		/// deletes the original, creates a new file at the same path, copies the tree back and
		/// reloads.
		/// </summary>
		public void Defrag()
		{
			string TempDocument = System.IO.Path.GetTempFileName();
			// GetTempFileName creates an empty file, so that file is deleted to let CreateStorage
			// create a compound file under the same name.
			System.IO.File.Delete(TempDocument);
			APIImports.IStorage TempStorage = APIImports.CreateStorage(TempDocument, m_Read, m_Write);
			Document.CopyTo(0, null, null, TempStorage);
			// The handles must be released before the original file can be deleted.
			this.ReleaseDocument();
			System.IO.File.Delete(this.DocumentPath);
			APIImports.IStorage NewDocument = APIImports.CreateStorage(this.DocumentPath);
			TempStorage.CopyTo(0, null, null, NewDocument);
			Marshal.ReleaseComObject(TempStorage);
			Marshal.ReleaseComObject(NewDocument);
			// Reloading builds new collections, so wrappers obtained before Defrag are no longer
			// attached to this document.
			LoadCompoundDocument();
		}
	}
}
