/*
 * Presents one compound-storage directory as an export folder whose metadata sits in named
 * streams: DirectoryInfo holds the display text, with Comment, the Allow flags, CustomProperties
 * and Frontpage kept beside it. The constructor loads that metadata and walks the child storages,
 * wrapping those named with a DMSDocument_ prefix as ExportFile and those with a Directory_ prefix
 * as nested ExportDirectory, so the whole tree is built at once. The add methods write the streams
 * each wrapper's loader expects before wrapping a new storage. Folders imported from disk are
 * merged recursively, with per-file progress relayed through FileAdding.
 */
using System;
using System.Data;
using System.IO;
using CompoundDocumentAccess;

namespace CompoundDocumentExport
{
	/// <summary>
	/// Zusammenfassung für ExportDirectory.
	/// </summary>
	public class ExportDirectory : IExportParentItem, IExportBaseItem
	{
		# region Private Variablen

		private CompoundDirectory				m_Directory;
		private string							m_DisplayText;
		private ExportDirectoryCollection		m_Directories;
		private ExportFileCollection			m_Files;
 		private PropertyCollection				m_Properties;
		private Frontpage						m_Frontpage;

		/// <summary>
		/// Set by the owning collection; used to refuse duplicate display texts and to refresh that
		/// collection's name keys after a rename.
		/// </summary>
		internal ExportDirectoryCollection		m_ParentCollection;

		#endregion

		public ExportDirectory(CompoundDirectory stoDirectory)
		{
			Init(stoDirectory);
			LoadInfo();
		}
		
		#region Init
		private void Init(CompoundDirectory stoDirectory)
		{
			m_Directories		= new ExportDirectoryCollection();
			m_Files				= new ExportFileCollection();
			m_Directory			= stoDirectory;
		}
		#endregion

		#region Event Handler

		/// <summary>
		/// Raised while file content is read from disk, with the file name and the percentage read
		/// so far.
		/// </summary>
		public event Global.FileAddingDelegate FileAdding;

		#endregion

		#region Public Properties

		public string DisplayText
		{
			get { return m_DisplayText; }
			set 
			{ 
				// The duplicate check comes before the stream write, so a rejected name leaves the
				// stored text unchanged; renaming to the current name is allowed because the match
				// is this directory itself.
				if(m_ParentCollection != null && m_ParentCollection[value] != null && m_ParentCollection[value] != this)
				{
					throw new ApplicationException("A Directory with that name already exists.");
				}
				m_Directory.Streams.GetStreamByName("DirectoryInfo").SetContent(value);
				m_DisplayText = value;
				if(m_ParentCollection != null)
				{
					m_ParentCollection.UpdateKeys();
				}
			}
		}

		public ExportDirectoryCollection Directories
		{
			get { return m_Directories; }
		}

		public ExportFileCollection Files
		{
			get { return m_Files; }
		}

		public Frontpage Frontpage
		{
			get 
			{
				// Deserialized once on first access and cached; when no Frontpage stream exists
				// nothing is cached and null is returned each time.
				if(m_Frontpage == null)
				{
					if(m_Directory.Streams["Frontpage"] != null)
					{
						m_Frontpage = Frontpage.Deserialize(m_Directory.Streams["Frontpage"].ContentBytes);
						m_Frontpage.m_Parent = this;
						return m_Frontpage;
					}
					else
					{
						return null;
					}
				}

				else
				{
					return m_Frontpage;
				}
				 
			}
			// Writes the serialized front page into the existing stream, or creates the stream on
			// first use, then caches the object and links it back to this directory.
			set 
			{ 
				if(m_Directory.Streams["Frontpage"] != null)
				{
					m_Directory.Streams["Frontpage"].ContentBytes = value.Serialize();
				}
				else
				{				
					string Attribute = "Frontpage";
					m_Directory.AddFile(ref Attribute, value.Serialize());
				}

				m_Frontpage = value; 

				m_Frontpage.m_Parent = this;
			}
		}

		public string Comment
		{
			get 
			{ 
				if(m_Directory.Streams["Comment"] != null)
				{
					return m_Directory.Streams["Comment"].ContentString;
				}
				return null; 
			}
			set
			{
				if(m_Directory.Streams["Comment"] != null)
				{
					m_Directory.Streams["Comment"].SetContent(value);
				}
				else
				{
					string Attribute = "Comment";
					m_Directory.AddFile(ref Attribute, value);
				}
			}
		}


		public bool AllowDelete
		{
			get
			{
				// A missing flag stream means the action is allowed; a stored value is the text
				// written by bool.ToString, read back with Convert.ToBoolean.
				return m_Directory.Streams["AllowDelete"] == null || Convert.ToBoolean(m_Directory.Streams["AllowDelete"].ContentString);
			}
			set
			{
				if(m_Directory.Streams["AllowDelete"] != null)
				{
					m_Directory.Streams["AllowDelete"].SetContent(value.ToString());
				}
				else
				{
					string Attribute = "AllowDelete";
					m_Directory.AddFile(ref Attribute, value.ToString());
				}				
			}
		}
		public bool AllowAdd
		{
			get
			{
				return m_Directory.Streams["AllowAdd"] == null || Convert.ToBoolean(m_Directory.Streams["AllowAdd"].ContentString);
			}
			set
			{
				if(m_Directory.Streams["AllowAdd"] != null)
				{
					m_Directory.Streams["AllowAdd"].SetContent(value.ToString());
				}
				else
				{
					string Attribute = "AllowAdd";
					m_Directory.AddFile(ref Attribute, value.ToString());
				}				
			}
		}
		public bool AllowModify
		{
			get
			{
				return m_Directory.Streams["AllowModify"] == null || Convert.ToBoolean(m_Directory.Streams["AllowModify"].ContentString);
			}
			set
			{
				if(m_Directory.Streams["AllowModify"] != null)
				{
					m_Directory.Streams["AllowModify"].SetContent(value.ToString());
				}
				else
				{
					string Attribute = "AllowModify";
					m_Directory.AddFile(ref Attribute, value.ToString());
				}				
			}
		}


		/// <summary>
		/// Moves the change handler from the old collection to the new one and stores the
		/// serialized properties, so later edits to the collection are written back through
		/// m_Properties_PropertyChanged.
		/// </summary>
		public PropertyCollection CustomProperties
		{
			get { return m_Properties; }
			set
			{ 
				if(m_Properties != null)
				{
					m_Properties.PropertyChanged -= new PropertyCollection.PropertyChangedDelegate(m_Properties_PropertyChanged);
				}
				m_Properties = value; 

				if(m_Directory.Streams["CustomProperties"] != null)
				{
					m_Directory.Streams["CustomProperties"].ContentBytes = m_Properties.Serialize();
				}
				else
				{
					string Attribute = "CustomProperties";
					m_Directory.AddFile(ref Attribute, m_Properties.Serialize());
				}				

				if(m_Properties != null)
				{
					m_Properties.PropertyChanged += new PropertyCollection.PropertyChangedDelegate(m_Properties_PropertyChanged);
				}
			}
		}	

		#endregion
		#region Load Data

		/// <summary>
		/// A null directory leaves the wrapper empty; a directory without streams or without a
		/// DirectoryInfo stream is rejected with an exception.
		/// </summary>
		private void LoadInfo()
		{
			if(m_Directory == null)
			{
				return;
			}
			if(m_Directory.Streams.Count == 0)
			{
				throw new Exception("The passed directory was not a valid ExportDirectory since it contains no streams.");
			}

			CompoundStream stmDirInfo = m_Directory.Streams.GetStreamByName("DirectoryInfo");

			if(stmDirInfo == null)
			{
				throw new Exception("No extended Directory information found.");
			}

			m_DisplayText = stmDirInfo.ContentString;

			// Assigning through the CustomProperties setter also writes the properties back to
			// their stream and hooks the change handler.
			if(m_Directory.Streams["CustomProperties"] != null)
			{
				CustomProperties = new PropertyCollection(m_Directory.Streams["CustomProperties"]);
			}
			else
			{
				CustomProperties = new PropertyCollection();
			}

			// Child storages with neither prefix are ignored. Each nested directory's FileAdded is
			// routed to this directory's Files, so additions deep in the tree are announced at
			// every level above.
			for(int i = 0; i < m_Directory.Directories.Count; i++)
			{
				if(m_Directory.Directories[i].Name.StartsWith("DMSDocument_"))
				{
					m_Files.Add(new ExportFile(m_Directory.Directories[i]));
				}
				else if(m_Directory.Directories[i].Name.StartsWith("Directory_"))
				{
					ExportDirectory aDir = new ExportDirectory(m_Directory.Directories[i]);
					aDir.Files.FileAdded += new ExportFileCollection.FileAddedDelegate(Files_FileAdded);
					m_Directories.Add(aDir);
				}
			}
		}

		#endregion

		#region Remove Dirs and Files
		public void RemoveDirectory(string DisplayText)
		{
			if(Directories[DisplayText] != null)
			{
				Directories.Remove(Directories[DisplayText]);
			}
		}
		public void RemoveFile(string Filename)
		{
			if(Files[Filename] != null)
			{
				Files.Remove(Files[Filename]);
			}
		}
		#endregion

		#region Add Dirs and Files

		public ExportDirectory AddDirectory(string DisplayText)
		{
			return AddDirectory(DisplayText, new PropertyCollection());
		}
		/// <summary>
		/// Creates a child storage and gives it the DirectoryInfo and CustomProperties streams
		/// before wrapping it, since the ExportDirectory constructor rejects a storage without
		/// DirectoryInfo.
		/// </summary>
		public ExportDirectory AddDirectory(string DisplayText, PropertyCollection Properties)
		{
			if(m_Directories.GetDirectoryByDisplayText(DisplayText) != null)
			{
				throw new Exception("A directory with this display text already exists.");
			}

			// DirName goes by reference to AddDirectory, and the lookups below use the name as it
			// stands after that call.
			string DirName = "Directory_0";

			m_Directory.AddDirectory(ref DirName);

			string Attribute = "DirectoryInfo";
			m_Directory.Directories[DirName].AddFile(ref Attribute, DisplayText);
			Attribute = "CustomProperties";
			m_Directory.Directories[DirName].AddFile(ref Attribute, Properties.Serialize());

			int intPos = m_Directories.Add(new ExportDirectory(m_Directory.Directories[DirName]));
			m_Directories[intPos].Files.FileAdded += new ExportFileCollection.FileAddedDelegate(Files_FileAdded);

			return m_Directories[intPos];
		}

		public ExportDirectory AddDirectory(string Path, string DisplayText)
		{
			return AddDirectory(Path, DisplayText, new PropertyCollection());
		}
		/// <summary>
		/// Imports a folder from disk into a subdirectory, creating one or reusing an existing one
		/// with the same display text, so repeated imports merge rather than fail.
		/// </summary>
		public ExportDirectory AddDirectory(string Path, string DisplayText, PropertyCollection Properties)
		{
			if(!Directory.Exists(Path))
			{
				throw new DirectoryNotFoundException("The specified directory was not found.");
			}

			if(DisplayText == null || DisplayText.Length == 0)
			{
				// Without a display text the last folder name is used: 'C:\Data\Reports\' is
				// trimmed to 'C:\Data\Reports' and GetFileName gives 'Reports'.
				DisplayText = Path.TrimEnd(new char[]{'\\'});
				DisplayText = System.IO.Path.GetFileName(DisplayText);
			}

			ExportDirectory objExportDir;

			if(Directories[DisplayText] == null)
			{
				objExportDir = AddDirectory(DisplayText, Properties);
			}
			else
			{
				objExportDir = Directories[DisplayText];
			}

			AddItemsFromDirectory(Path, objExportDir, Properties);

			return objExportDir;
		}
		/// <summary>
		/// Copies every file of the folder into ParentDir, replacing any stored file of the same
		/// name, then recurses into each subfolder, creating or reusing the matching subdirectory
		/// and passing the same Properties down.
		/// </summary>
		private void AddItemsFromDirectory(string Path, ExportDirectory ParentDir, PropertyCollection Properties)
		{
			if(!Directory.Exists(Path))
			{
				throw new DirectoryNotFoundException("The specified directory was not found.");
			}

			// Relays this folder's per-file progress through the root's FileAdding event only
			// while its files are imported; the root's own files raise it themselves.
			if(ParentDir != this) ParentDir.FileAdding += new Global.FileAddingDelegate(ParentDir_FileAdding);

			string[] strFiles = Directory.GetFiles(Path);
			for(int i = 0; i < strFiles.Length; i ++)
			{
				if(ParentDir.Files[System.IO.Path.GetFileName(strFiles[i])] != null)
				{
					ParentDir.Files.Remove(ParentDir.Files[System.IO.Path.GetFileName(strFiles[i])]);
				}
				ParentDir.AddFile(strFiles[i], Properties);
			}

			// Detaches the relay again; when ParentDir is this directory nothing was attached and
			// the removal changes nothing.
			ParentDir.FileAdding -= new Global.FileAddingDelegate(ParentDir_FileAdding);


			string[] strDirectories = Directory.GetDirectories(Path);
			string strDirName = "";

			for(int i = 0; i < strDirectories.Length; i++)
			{
				strDirName = strDirectories[i].TrimEnd(new char[]{'\\'});
				strDirName = System.IO.Path.GetFileName(strDirName);
				if(ParentDir.Directories[strDirName] == null)
				{
					ExportDirectory NewParent = ParentDir.AddDirectory(strDirName, Properties);
					AddItemsFromDirectory(strDirectories[i], NewParent, Properties);
				}
				else
				{
					AddItemsFromDirectory(strDirectories[i], ParentDir.Directories[strDirName], Properties);
				}

			}
		}
		public void AddItemsFromDirectory(string Path, PropertyCollection Properties)
		{
			AddItemsFromDirectory(Path, this, Properties);
		}
		public void AddItemsFromDirectory(string Path)
		{
			AddItemsFromDirectory(Path, new PropertyCollection());
		}


		/// <summary>
		/// Replaces any file already stored under Filename. The new storage gets DMSDocumentInfo,
		/// DMSDocument, CustomProperties and Filename streams, plus ExtendedFileProperties when
		/// given; the ExportFile constructor requires the DMSDocument stream.
		/// </summary>
		public ExportFile AddFile(byte [] Content, string Filename, PropertyCollection Properties, string ExtendedFileProperties)
		{
			if(Files[Filename] != null)
			{
				Files.Remove(Files[Filename]);
			}

			string DirName				= "DMSDocument_0";
			string Attribute_DocInfo	= "DMSDocumentInfo";
			string Attribute_Document	= "DMSDocument";
			string Attribute_Props		= "CustomProperties";
			string Attribute_Filename	= "Filename";
			string Attribute_FileProps	= "ExtendedFileProperties";

	
			m_Directory.AddDirectory(ref DirName);

			m_Directory.Directories[DirName].AddFile(ref Attribute_DocInfo, "");
			m_Directory.Directories[DirName].AddFile(ref Attribute_Document, Content);
			m_Directory.Directories[DirName].AddFile(ref Attribute_Props, Properties.Serialize());
			m_Directory.Directories[DirName].AddFile(ref Attribute_Filename, Filename);
			if(ExtendedFileProperties != null)
			{
				m_Directory.Directories[DirName].AddFile(ref Attribute_FileProps, ExtendedFileProperties);
			}

			int intPos = m_Files.Add(new ExportFile(m_Directory.Directories[DirName]));

			return m_Files[intPos];
		}

		public ExportFile AddFile(byte [] Content, string Filename, PropertyCollection Properties)
		{
			return AddFile(Content, Filename, Properties, null);
		}

		/// <summary>
		/// Creates the entry with empty content and the file's extended properties first, then
		/// streams the file into its DMSDocument stream chunk by chunk and commits once at the end.
		/// </summary>
		public ExportFile AddFile(string Filepath, PropertyCollection Properties)
		{
			if(!File.Exists(Filepath))
			{
				throw new Exception("The specified file does not exist.");
			}

			ExportFile objExportFile = AddFile(new byte[]{}, System.IO.Path.GetFileName(Filepath), Properties, Tools.GetExtendedFileProperties(Filepath));

			// Content Streame	
			System.IO.StreamReader objStreamReader = new System.IO.StreamReader(Filepath);
	
			// The buffer is the file length capped at Config.ByteArraySize, so a small file is
			// read in one pass; an empty file gives a zero-length buffer, the loop never runs and
			// no progress is reported.
			byte [] btBuffer = new byte[objStreamReader.BaseStream.Length > Config.ByteArraySize ? Config.ByteArraySize : objStreamReader.BaseStream.Length];
			int intRead;

			while((intRead = objStreamReader.BaseStream.Read(btBuffer, 0, btBuffer.Length)) != 0)
			{
				if(FileAdding != null)
				{
					// Progress is the share of the file read so far: a 300-byte file read in
					// 100-byte chunks reports 33, 66 and 100.
					FileAdding(System.IO.Path.GetFileName(Filepath), (int)(((float)objStreamReader.BaseStream.Position / (float)objStreamReader.BaseStream.Length) * 100));
				}
				// A short final read is copied into an array of exactly intRead bytes so the stale
				// tail of the buffer is not appended.
				if(intRead < btBuffer.Length)
				{
					byte [] btLast = new byte[intRead];
					Array.Copy(btBuffer, btLast, intRead);
					objExportFile.AddContent(btLast, false);
				}
				else
				{
					objExportFile.AddContent(btBuffer, false);
				}

			}
			// Chunks were added without committing; this single commit writes them all to the
			// storage.
			objExportFile.Commit();
			objStreamReader.Close();
			
			return objExportFile;
		}

		#endregion

		internal void Remove()
		{
			if(m_Directory != null)
			{
				m_Directory.Remove();
			}
		}	

		/// <summary>
		/// Creates the folder from Path and DirectoryName with trailing backslashes trimmed, so
		/// 'C:\Out\' and 'Docs' give 'C:\Out\Docs'; subdirectories are saved under their own
		/// display texts, and the path handed down ends in a backslash so files treat it as their
		/// folder.
		/// </summary>
		public void SaveAsDirectory(string Path, string DirectoryName)
		{
			System.IO.Directory.CreateDirectory(Path.TrimEnd(new char[]{'\\'}) + "\\" + DirectoryName);

			for(int i = 0; i < m_Directories.Count; i++)
			{
				m_Directories[i].SaveAsDirectory(Path.TrimEnd(new char[]{'\\'}) + "\\" + DirectoryName.TrimEnd(new char[]{'\\'}) + "\\");
			}
			for(int i = 0; i < m_Files.Count; i++)
			{
				m_Files[i].SaveAsFile(Path.TrimEnd(new char[]{'\\'}) + "\\" + DirectoryName.TrimEnd(new char[]{'\\'}) + "\\");
			}
		}
		/// <summary>
		/// Uses the stored display text as the folder name and rejects null, '.', '..' or any name
		/// with characters invalid in a file name before anything is created.
		/// </summary>
		public void SaveAsDirectory(string Path)
		{
			string strName = DisplayText;
			if(strName == null || strName == "." || strName == ".." || strName.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) > -1)
			{
				throw new ApplicationException("The stored directory name is not a valid directory name.");
			}
			SaveAsDirectory(Path, strName);
		}

		private void m_Properties_PropertyChanged()
		{
			m_Directory.Streams["CustomProperties"].ContentBytes = m_Properties.Serialize();
		}

		/// <summary>
		/// Replaces every &lt;Name&gt; placeholder whose name matches a custom property: a
		/// CustomerMember value becomes first name and surname joined by a space, any other value
		/// its ToString text, so 'Total: &lt;Count&gt;' with Count = 3 gives 'Total: 3'. A null or
		/// empty template gives an empty string.
		/// </summary>
		public string FillTemplate(string Template)
		{
			string strTemplateReplace = Template;
			if(strTemplateReplace == null || strTemplateReplace.Length == 0)
			{
				return "";
			}

			for(int i = 0; i < CustomProperties.Count; i++)
			{
				if(strTemplateReplace.IndexOf("<" + CustomProperties[i].Name + ">") > -1)
				{
					if(CustomProperties[i].Value.GetType() == typeof(CustomerInformationLib.CustomerMember))
					{
						CustomerInformationLib.CustomerMember mbrCustomer = (CustomerInformationLib.CustomerMember)CustomProperties[i].Value;
						strTemplateReplace = strTemplateReplace.Replace("<" + CustomProperties[i].Name + ">", mbrCustomer.FirstName + " " + mbrCustomer.Surname);
					}
					else
					{
						strTemplateReplace = strTemplateReplace.Replace("<" + CustomProperties[i].Name + ">", CustomProperties[i].Value.ToString());
					}
				}
			}
			return strTemplateReplace;
		}

		/// <summary>
		/// Raises this directory's FileAdded for a file added in a nested directory, passing it on
		/// up the tree.
		/// </summary>
		private void Files_FileAdded(ExportFile File)
		{
			Files.RaiseAddEvent(File);
		}

		
		private void ParentDir_FileAdding(string Filename, int Progress)
		{
			if(FileAdding != null)
			{
				FileAdding(Filename, Progress);
			}
		}

	}
}
