/*
 * Wraps one stream inside a compound file. The COM stream is opened by name on first use, through
 * the parent directory or the document root, and then cached. Content can be replaced, appended or
 * read from an offset. SaveAsFile copies the stream to disk in chunks of at most
 * Config.ByteArraySize bytes.
 */
namespace CompoundDocumentAccess
{
	using System;
	using System.Runtime.InteropServices;
	using System.IO;


	public partial class CompoundStream : CompoundStructureEntity
	{
		/// <summary>
		/// Cached stream handle; null until Stream first opens it, and cleared and reopened by
		/// Rename.
		/// </summary>
		private System.Runtime.InteropServices.UCOMIStream m_myStream;
	
		internal CompoundStream()
		{
			m_Name = "";
			m_Parent = null;
			m_ParentDocument = null;
			Read = true;
			Write = true;
		}

		internal CompoundStream(string Name, CompoundDirectory Parent, CompoundDocument ParentDocument)
		{
			m_Name = Name;
			m_Parent = Parent;
			m_ParentDocument = ParentDocument;
			Read = true;
			Write = true;
		}

		internal CompoundStream(string Name, CompoundDirectory Parent, CompoundDocument ParentDocument, bool Read, bool Write)
		{
			m_Name = Name;
			m_Parent = Parent;
			m_ParentDocument = ParentDocument;
			this.Read = Read;
			this.Write = Write;
		}
		
		/// <summary>
		/// Opens from Parent.Storage for a nested stream, or from the document root for a top-level
		/// one, then caches the handle; returns null when detached.
		/// </summary>
		public System.Runtime.InteropServices.UCOMIStream Stream
		{
			get
			{
				if (m_myStream != null)
				{
					return m_myStream;
				}
				if (Parent == null)
				{
					if (ParentDocument != null)
					{
						ParentDocument.Document.OpenStream(Name, 0, m_AccessMode, 0, out m_myStream);
					}
					else
					{
						return null;
					}
				}
				else
				{
					Parent.Storage.OpenStream(Name, 0, m_AccessMode, 0, out m_myStream);
				}
				return m_myStream;
			}
		}

		public byte[] ContentBytes
		{
			get
			{
				return GetContent();
			}
			set
			{
				SetContent(value);
			}
		}
		
		public string ContentString
		{
			get
			{
				return GetContentString(System.Text.Encoding.Default);
			}
			set
			{
				SetContent(value);
			}
		}

		public System.Runtime.InteropServices.STATSTG Stats
		{
			get
			{
				if (this.Parent == null && this.ParentDocument == null)
				{
					return new System.Runtime.InteropServices.STATSTG();
				}
				System.Runtime.InteropServices.STATSTG Stats;
				Stream.Stat(out Stats, 1);
				return Stats;
			}
		}

		/// <summary>
		/// Seeks to the absolute offset Start and reads up to buffer.Length bytes. The count
		/// actually read comes back through unmanaged memory into ReadCounter. For example, a
		/// 100-byte stream read at Start 80 with a 64-byte buffer gives ReadCounter 20.
		/// </summary>
		unsafe public void GetPartialContent(ref byte[] buffer, long Start, ref long ReadCounter)
		{
			System.Runtime.InteropServices.UCOMIStream tmpStream = Stream;
			IntPtr PData = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(int)));
			tmpStream.Seek(Start, 0, (System.IntPtr)0);
			tmpStream.Read(buffer, buffer.Length, PData);
			ReadCounter = Marshal.ReadInt32(PData);
			Marshal.FreeCoTaskMem(PData);
		}
		
		/// <summary>
		/// Rewinds, then sets the size to exactly Data.Length so that longer old content is cut
		/// off, writes and commits. Replacing 10 bytes with 4 leaves a 4-byte stream.
		/// </summary>
		public unsafe void SetContent(byte[] Data)
		{
			Stream.Seek(0, 0, (System.IntPtr)0);
			Stream.SetSize(Data.Length);
			Stream.Write(Data, Data.Length, (System.IntPtr)0);
			Stream.Commit((int)APIImports.STGC.STGC_DEFAULT);
		}
		
		/// <summary>
		/// Reads the current size, seeks to the end, grows the stream by Data.Length and writes
		/// there. Pass false for Commit when appending several times, then commit once at the end.
		/// </summary>
		public unsafe void AddContent(byte[] Data, bool Commit)
		{
			System.Runtime.InteropServices.STATSTG CurrentStats;
			Stream.Stat(out CurrentStats, 1);
			Stream.Seek(0, 2, (System.IntPtr)0);
			Stream.SetSize(CurrentStats.cbSize + Data.Length);
			Stream.Write(Data, Data.Length, (System.IntPtr)0);
			if (Commit == true)
			{
				Stream.Commit((int)APIImports.STGC.STGC_DEFAULT);
			}
		}
		
		public void SetContent(string Data, System.Text.Encoding Encoding)
		{
			SetContent(Encoding.GetBytes(Data));
		}
		
		public void SetContent(string Data)
		{
			SetContent(Data, System.Text.Encoding.Default);
		}
		
		/// <summary>
		/// Releases the cached stream before the containing storage renames it, then reopens it
		/// under the new name; a null name is ignored.
		/// </summary>
		protected override void Rename(string Name)
		{
			if (Name == null)
			{
				return;
			}
			Marshal.ReleaseComObject(this.Stream);
			this.m_myStream = null;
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
			m_myStream = this.Stream;
		}	

		/// <summary>
		/// Creates Path if needed, rejects a filename that resolves outside it, then copies the
		/// stream out in chunks. Each pass reads at most Config.ByteArraySize bytes from offset
		/// Count. The buffer is reallocated only when the chunk size changes, and the loop ends
		/// when nothing is left. With a chunk size of 4096 and a 10000-byte stream, the passes read
		/// 4096, 4096 and 1808 bytes, then stop.
		/// </summary>
		unsafe public void SaveAsFile(string Path, string Filename)
		{
			if (!System.IO.Directory.Exists(Path))
			{
				System.IO.Directory.CreateDirectory(Path);
			}
			string TargetPath = GetContainedPath(Path, Filename);
			// Bytes go through BaseStream, so no text encoding is applied; an existing file is
			// overwritten.
			System.IO.StreamWriter Writer = new System.IO.StreamWriter(TargetPath, false);
			int LastCount = -1;
			long Count = 0;
			int NextSize;
			byte[] Buffer = new byte[0];
			long ContentSize = this.Stats.cbSize;
			System.Runtime.InteropServices.UCOMIStream NowStream = this.Stream;
			IntPtr PData = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(int)));
			while (LastCount != 0)
			{
				long LeftToRevieve;
				if (ContentSize - Count <= Config.ByteArraySize)
				{
					LeftToRevieve = ContentSize - Count;
				}
				else
				{
					LeftToRevieve = Config.ByteArraySize;
				}
				NextSize = (int)LeftToRevieve;
				if (NextSize != Buffer.Length)
				{
					if (NextSize == 0)
					{
						break;
					}
					else
					{
						Buffer = new byte[NextSize];
					}
				}
				NowStream.Seek(Count, 0, (System.IntPtr)0);
				NowStream.Read(Buffer, Buffer.Length, PData);
				Writer.BaseStream.Write(Buffer, 0, Buffer.Length);
				LastCount = Marshal.ReadInt32(PData);
				Count = Count + LastCount;
			}
			Buffer = null;
			Marshal.FreeCoTaskMem(PData);
			Writer.Close();
			Writer = null;
			GC.Collect();
		}

		public void SaveAsFile(string Path)
		{
			SaveAsFile(Path, Name);
		}

		/// <summary>
		/// Resolves ItemName under BaseFolder and throws unless the result lies strictly inside it.
		/// With base C:\out, a.bin is accepted, but ..\a.bin and an empty name are rejected.
		/// </summary>
		private static string GetContainedPath(string BaseFolder, string ItemName)
		{
			string BasePrefix = BaseFolder.TrimEnd(new char[] {'\\'}) + "\\";
			string BaseFull = System.IO.Path.GetFullPath(BasePrefix).TrimEnd(new char[] {'\\', '/'}) + System.IO.Path.DirectorySeparatorChar;
			string FullPath = System.IO.Path.GetFullPath(BasePrefix + ItemName);
			if (FullPath.Length <= BaseFull.Length || !FullPath.StartsWith(BaseFull, StringComparison.OrdinalIgnoreCase))
			{
				throw new ArgumentException("The item name does not denote an entry inside the target folder.", "ItemName");
			}
			return FullPath;
		}
		
		/// <summary>
		/// Releases the stream handle only if it was opened.
		/// </summary>
		public void Dispose()
		{
			if (this.m_myStream != null)
			{
				Marshal.ReleaseComObject(this.m_myStream);
			}
		}
	}
}
