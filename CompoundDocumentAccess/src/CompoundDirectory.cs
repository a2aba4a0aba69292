/*
 * Wraps one storage inside a compound file and mirrors its children as CompoundDirectory and
 * CompoundStream objects. Constructing an instance enumerates the storage at once, and each child
 * directory's constructor enumerates its own storage in turn, so the whole subtree is loaded. The
 * Storage property opens the COM storage on first use. It goes through the parent's storage, or
 * the document root for a top-level directory, and caches the handle. The Add methods create the
 * element, commit, release the temporary handle and only then build a wrapper, which reopens the
 * element by name. SaveAsDirectory writes the tree back to disk as folders and files.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using CompoundDocumentAccess;

namespace CompoundDocumentAccess
{
	public partial class CompoundDirectory : CompoundStructureEntity
	{
		/// <summary>
		/// Holds the children found at load time and those added later; the added-handlers below
		/// point the later ones' parent links at this directory.
		/// </summary>
		private CompoundDirectoryCollection m_Directories;
		private CompoundStreamCollection m_Streams;
		/// <summary>
		/// Cached storage handle; null until Storage first opens it, and cleared and reopened by
		/// Rename.
		/// </summary>
		private APIImports.IStorage m_myStorage;

		protected internal CompoundDirectory()
		{
			m_Name = "";
			m_Parent = null;
			m_ParentDocument = null;
			this.Read = true;
			this.Write = true;
			Init();
		}
		
		internal CompoundDirectory(string Name, CompoundDirectory Parent, CompoundDocument ParentDocument)
		{
			m_Name = Name;
			m_Parent = Parent;
			m_ParentDocument = ParentDocument;
			this.Read = true;
			this.Write = true;
			Init();
		}

		/// <summary>
		/// Used for children found during enumeration, so they take this directory's Read and Write
		/// flags.
		/// </summary>
		internal CompoundDirectory(string Name, CompoundDirectory Parent, CompoundDocument ParentDocument, bool Read, bool Write)
		{
			m_Name = Name;
			m_Parent = Parent;
			m_ParentDocument = ParentDocument;
			m_Read = Read;
			m_Write = Write;
			Init();
		}

		/// <summary>
		/// Opens on first use and caches the result. A top-level directory opens by name from the
		/// document root; a nested one opens from Parent.Storage, which first opens every ancestor.
		/// Returns null for a detached directory that has neither.
		/// </summary>
		public APIImports.IStorage Storage
		{
			get
			{
				if (m_myStorage != null)
				{
					return m_myStorage;
				}
				if (Parent == null)
				{
					if (ParentDocument != null)
					{
						ParentDocument.Document.OpenStorage(Name, null, m_AccessMode, null, 0, out m_myStorage);
					}
					else
					{
						return null;
					}
				}
				else
				{
					Parent.Storage.OpenStorage(Name, null, m_AccessMode, null, 0, out m_myStorage);
				}
				return m_myStorage;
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
		/// A detached directory yields an empty STATSTG instead of asking a null storage.
		/// </summary>
		public System.Runtime.InteropServices.STATSTG Stats
		{
			get
			{
				if (this.Parent == null && this.ParentDocument == null)
				{
					return new System.Runtime.InteropServices.STATSTG();
				}
				System.Runtime.InteropServices.STATSTG Stats;
				Storage.Stat(out Stats, 1);
				return Stats;
			}
		}
		
		/// <summary>
		/// Children are enumerated before the added-handlers are hooked, so loading raises no
		/// DirectoryAdded or StreamAdded events; the constructors have already set the parent
		/// links.
		/// </summary>
		private void Init()
		{
			m_Directories = new CompoundDirectoryCollection();
			m_Streams = new CompoundStreamCollection();
			GetSubItems();
			m_Directories.DirectoryAdded += new CompoundDirectoryCollection.DirectoryAddedDelegate(m_Directories_DirectoryAdded);
			m_Streams.StreamAdded += new CompoundStreamCollection.StreamAddedDelegate(m_Streams_StreamAdded);
		}
		
		/// <summary>
		/// Walks the storage one entry at a time until Next stops returning 0, wrapping
		/// sub-storages and streams and skipping lock-byte and property entries. Each new
		/// CompoundDirectory loads its own children in its constructor, so this reads the full
		/// subtree. Does nothing for a detached directory.
		/// </summary>
		unsafe private void GetSubItems()
		{
			APIImports.IStorage Storage = this.Storage;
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
						CompoundDirectory NewDir = new CompoundDirectory(Stats[0].pwcsName, this, ParentDocument, this.m_Read, m_Write);
						m_Directories.Add(NewDir);
						break;
					case (int)APIImports.STGTY.STGTY_STREAM:
						CompoundStream NewStream = new CompoundStream(Stats[0].pwcsName, this, ParentDocument, m_Read, m_Write);
						m_Streams.Add(NewStream);
						break;
					case (int)APIImports.STGTY.STGTY_LOCKBYTES:
						break;
					case (int)APIImports.STGTY.STGTY_PROPERTY:
						break;
				}
			}
			// The enumerator is released explicitly rather than left to the garbage collector.
			Marshal.ReleaseComObject(EnumStats);
			EnumStats = null;
		}

		/// <summary>
		/// Re-parents any directory added after load to this directory and its document.
		/// </summary>
		private void m_Directories_DirectoryAdded(CompoundDirectory Directory)
		{
			Directory.m_Parent = this;
			Directory.m_ParentDocument = ParentDocument;
		}

		private void m_Streams_StreamAdded(CompoundStream Stream)
		{
			Stream.m_Parent = this;
			Stream.m_ParentDocument = ParentDocument;
		}		
		
		/// <summary>
		/// Copies a file-system folder and its contents into a new child storage; a folder that
		/// doesn't exist is ignored.
		/// </summary>
		public void AddDirectoryFromFileSystem(string Path)
		{
			if (System.IO.Directory.Exists(Path) == false)
			{
				return;
			}
			// Trailing separators are trimmed so that GetFileName returns the last folder name,
			// e.g. C:\data\ gives data.
			string CompoundName = System.IO.Path.GetFileName(Path.TrimEnd(new char[] {'\\', '/'}));
			APIImports.IStorage myStorage = Storage;
			APIImports.IStorage myNewStorage;
			myStorage.CreateStorage(CompoundName, m_AccessMode, 0, 0, out myNewStorage);
			myStorage.Commit((int)APIImports.STGC.STGC_DEFAULT);
			Marshal.ReleaseComObject(myNewStorage); //freeing it for access to subdirectory and underlying files
			// The wrapper reopens the new storage through Storage and takes in the subfolders and
			// files. Only then does it join Directories, which raises DirectoryAdded.
			CompoundDirectory NewDirectory = new CompoundDirectory(CompoundName, this, ParentDocument);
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
		/// A taken name is changed until it is free, and the final name is handed back through ref.
		/// A name ending in a non-digit gets _2 added (report becomes report_2); otherwise its last
		/// digit is incremented (report_2 becomes report_3, report_9 becomes report_10).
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
			APIImports.IStorage myStorage = Storage;
			System.Runtime.InteropServices.UCOMIStream myNewStream;
			// The stream is written and committed, then this storage is committed, so the data is
			// stored before the handle is released and the wrapper reopens the stream by name.
			myStorage.CreateStream(Name, m_AccessMode, 0, 0, out myNewStream);
			myNewStream.Write(Content, Content.Length, (System.IntPtr)0);
			myNewStream.Commit((int)APIImports.STGC.STGC_DEFAULT);
			myStorage.Commit((int)APIImports.STGC.STGC_DEFAULT);
			Marshal.ReleaseComObject(myNewStream); //freeing it for access to subdirectory and underlying files
			CompoundStream NewStream = new CompoundStream(Name, this, ParentDocument);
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
		
		/// <summary>
		/// Creates an empty stream.
		/// </summary>
		public void AddFile(ref string Name)
		{
			AddFile(ref Name, new byte[] { });
		}

		/// <summary>
		/// Uses the same free-name rule as AddFile, checked against Directories instead of Streams.
		/// </summary>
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
			APIImports.IStorage myStorage = Storage;
			APIImports.IStorage myNewStorage;
			myStorage.CreateStorage(Name, m_AccessMode, 0, 0, out myNewStorage);
			myStorage.Commit((int)APIImports.STGC.STGC_DEFAULT);
			Marshal.ReleaseComObject(myNewStorage); //freeing it for access to subdirectory and underlying files
			CompoundDirectory NewDirectory = new CompoundDirectory(Name, this, ParentDocument);
			Directories.Add(NewDirectory);
		}

		/// <summary>
		/// Releases the cached storage before the containing storage renames the element, then
		/// reopens and caches it under the new name. A null name is ignored.
		/// </summary>
		protected override void Rename(string Name)
		{
			if (Name == null)
			{
				return;
			}
			Marshal.ReleaseComObject(this.Storage);
			m_myStorage = null;
			if (Parent != null)
			{
				Parent.Storage.RenameElement(m_Name, Name);
				Parent.Storage.Commit((int)APIImports.STGC.STGC_DEFAULT);
			}
			else if (ParentDocument != null)
			{
				ParentDocument.Document.RenameElement(m_Name, Name);
				ParentDocument.Document.Commit((int)APIImports.STGC.STGC_DEFAULT);
			}
			m_Name = Name;
			m_myStorage = this.Storage;
		}	

		/// <summary>
		/// Recreates this subtree on disk under Path. It creates the target folder, saves each
		/// child directory under its own name and writes each stream as a file.
		/// </summary>
		public void SaveAsDirectory(string Path, string DirectoryName)
		{
			string TargetPath = GetContainedPath(Path, DirectoryName.TrimEnd(new char[] {'\\'}));
			System.IO.Directory.CreateDirectory(TargetPath);
			for (int i = 0; i < Directories.Count; i++)
			{
				Directories[i].SaveAsDirectory(TargetPath + "\\");
			}
			for (int i = 0; i < Streams.Count; i++)
			{
				Streams[i].SaveAsFile(TargetPath + "\\");
			}
		}

		/// <summary>
		/// Resolves ItemName under BaseFolder and throws unless the result lies strictly inside it.
		/// With base C:\out, the name sub gives C:\out\sub. The name ..\x, which resolves to C:\x,
		/// is rejected, and so is an empty name, which resolves to C:\out itself.
		/// </summary>
		private static string GetContainedPath(string BaseFolder, string ItemName)
		{
			string BasePrefix = BaseFolder.TrimEnd(new char[] {'\\'}) + "\\";
			string BaseFull = System.IO.Path.GetFullPath(BasePrefix).TrimEnd(new char[] {'\\', '/'}) + System.IO.Path.DirectorySeparatorChar;
			string FullPath = System.IO.Path.GetFullPath(BasePrefix + ItemName).TrimEnd(new char[] {'\\', '/'});
			if (FullPath.Length <= BaseFull.Length || !FullPath.StartsWith(BaseFull, StringComparison.OrdinalIgnoreCase))
			{
				throw new ArgumentException("The item name does not denote an entry inside the target folder.", "ItemName");
			}
			return FullPath;
		}
	
		public void SaveAsDirectory(string Path)
		{
			SaveAsDirectory(Path, this.Name);
		}

		#region Disposable
		/// <summary>
		/// Releases every descendant storage depth-first, then this one.
		/// </summary>
		public void Dispose()
		{
			Directories.ReleaseAllObjects();
			Marshal.ReleaseComObject(m_myStorage);
		}
		#endregion
	}
}
