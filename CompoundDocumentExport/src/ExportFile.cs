/*
 * Presents one compound-storage directory as a stored document: its DMSDocument stream holds the
 * file content, and further named streams hold the file name, display text, redlining, comment,
 * permission flags, custom properties and extended file properties. The constructor checks the
 * storage shape and then loads the custom properties. Content is appended through AddContent and
 * made durable by Commit, and SaveAsFile writes the content plus its companion files to disk.
 */
using System;
using CompoundDocumentAccess;


namespace CompoundDocumentExport
{
	public class ExportFile : IExportBaseItem
	{

		# region Private variables
		private CompoundDirectory			m_Directory;
		private string						m_DisplayText;
		private PropertyCollection			m_Properties;

		/// <summary>
		/// Set by the owning collection for duplicate-name checks, key refreshes and removal on
		/// Dispose.
		/// </summary>
		internal ExportFileCollection		m_ParentCollection;
		#endregion

		internal ExportFile(CompoundDirectory stoDirectory)
		{
			Init(stoDirectory);
			LoadInfo();
			LoadCustomProperties();
		}

		#region Init
		private void Init(CompoundDirectory stoDirectory)
		{
			m_Directory = stoDirectory;
		}
		#endregion

		#region Public Properties

		public string Filename
		{
			get 
			{ 
				if(m_Directory.Streams["Filename"] != null)
				{
					return m_Directory.Streams["Filename"].ContentString;
				}
				return null;
			}
			set
			{
				// Checks for a different file with the same name before writing; renaming to the
				// current name passes because the match is this file. Afterwards the parent's name
				// keys are rebuilt.
				if(m_ParentCollection != null && m_ParentCollection[value] != null && m_ParentCollection[value] != this)
				{

					throw new ApplicationException("A File with that name already exists.");
				}
				
				if(m_Directory.Streams["Filename"] != null)
				{
					m_Directory.Streams["Filename"].SetContent(value);
				}
				else
				{
					string Attribute = "Filename";
					m_Directory.AddFile(ref Attribute, value);
				}


				if(m_ParentCollection != null)
				{
					m_ParentCollection.UpdateKeys();
				}
			}
		}
		
		public string DisplayText
		{
			get 
			{ 
				if(m_Directory.Streams["DisplayText"] != null)
				{
					return m_Directory.Streams["DisplayText"].ContentString;
				}
				return null; 
			}
			set
			{
				if(m_Directory.Streams["DisplayText"] != null)
				{
					m_Directory.Streams["DisplayText"].SetContent(value);
				}
				else
				{
					string Attribute = "DisplayText";
					m_Directory.AddFile(ref Attribute, value);
				}
			}
		}


		public string Redlining
		{
			get
			{
				if(m_Directory.Streams["Redlining"] != null)
				{
					return m_Directory.Streams["Redlining"].ContentString;
				}

				return null;
			}
			set
			{
				if(m_Directory.Streams["Redlining"] != null)
				{
					m_Directory.Streams["Redlining"].SetContent(value);
				}
				else
				{
					string Attribute = "Redlining";
					m_Directory.AddFile(ref Attribute, value);
				}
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
				// An absent flag stream counts as permission granted.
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

		public bool AllowOverwrite
		{
			get
			{
				return m_Directory.Streams["AllowOverwrite"] == null || Convert.ToBoolean(m_Directory.Streams["AllowOverwrite"].ContentString);
			}
			set
			{
				if(m_Directory.Streams["AllowOverwrite"] != null)
				{
					m_Directory.Streams["AllowOverwrite"].SetContent(value.ToString());
				}
				else
				{
					string Attribute = "AllowOverwrite";
					m_Directory.AddFile(ref Attribute, value.ToString());
				}				
			}
		}


		public PropertyCollection CustomProperties
		{
			get { return m_Properties; }
			// Moves the change handler to the new collection and writes its serialized form,
			// creating the stream on first use.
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
		/// A valid entry has no child storages, at least one stream and a DMSDocument stream; any
		/// other shape throws, while a null storage is accepted without checks.
		/// </summary>
		private void LoadInfo()
		{
			if(m_Directory == null)
			{
				return;
			}
			if(m_Directory.Directories.Count > 0)
			{
				throw new Exception("The passed CompoundDirectory is not a valid ExportFile since it contains further directories.");
			}
			if(m_Directory.Streams.Count == 0)
			{
				throw new Exception("The passed CompoundDirectory is not a valid ExportFile since it contains no streams.");
			}

			CompoundStream stmFileData = m_Directory.Streams.GetStreamByName("DMSDocument");

			if(stmFileData == null)
			{
				throw new Exception("No Document data found.");
			}
		}

		private void LoadCustomProperties()
		{
			if (m_Directory.Streams["CustomProperties"] != null)
			{
				// Goes through the setter, which rewrites the stream from the loaded collection
				// and hooks the change handler.
				CustomProperties = new PropertyCollection(m_Directory.Streams["CustomProperties"]);
			}
			else
			{
				CustomProperties = new PropertyCollection();
			}
		}
		#endregion

		public void SaveAsFile(string Path)
		{
			// Returns without writing when there is no content stream.
			if(m_Directory == null || m_Directory.Streams["DMSDocument"] == null)
			{
				return;
			}
			// Keeps the folder part up to and including the last backslash: 'C:\Out\report.pdf'
			// gives 'C:\Out\', and with no stored file name 'report.pdf' is stored and used.
			string strPath = Path.Substring(0, Path.LastIndexOf("\\") + 1);

			if(Filename == null)
			{
				Filename = System.IO.Path.GetFileName(Path);
			}
			// The name must contain no characters GetInvalidFileNameChars lists and must not be
			// '.' or '..', so the file lands directly in strPath.
			if(!IsPlainName(Filename))
			{
				throw new ApplicationException("The stored file name is not a valid file name.");
			}
			m_Directory.Streams["DMSDocument"].SaveAsFile(strPath, Filename);

			// Extended properties are applied to the written file, and redlining is saved beside
			// it with '.rml' appended to the file name.
			if(m_Directory.Streams["ExtendedFileProperties"] != null)
			{
				Tools.SetExtendedFileProperties(System.IO.Path.Combine(strPath, Filename), m_Directory.Streams["ExtendedFileProperties"].ContentString);
			}

			if(m_Directory.Streams["Redlining"] != null)
			{
			
				m_Directory.Streams["Redlining"].SaveAsFile(strPath, Filename + ".rml");
			}	
		}

		# region Add File

		/// <summary>
		/// ExportDirectory.AddFile passes false here for each chunk and calls Commit once
		/// afterwards.
		/// </summary>
		public void AddContent(byte[] Content, bool Commit)
		{
			m_Directory.Streams["DMSDocument"].AddContent(Content, Commit);
		}

		public void Commit()
		{
			// Commits the storage behind this entry with the default commit flags.
			m_Directory.Storage.Commit((int)APIImports.STGC.STGC_DEFAULT);
		}

		# endregion

		internal void Remove()
		{
			if(m_Directory != null)
			{
				m_Directory.Remove();
			}
		}

		private void m_Properties_PropertyChanged()
		{
			m_Directory.Streams["CustomProperties"].ContentBytes = m_Properties.Serialize();
		}

		private static bool IsPlainName(string Name)
		{
			return Name != null && Name != "." && Name != ".." && Name.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) < 0;
		}


		/// <summary>
		/// Detaches from the parent collection before disposing the storage, so the collection no
		/// longer lists a disposed entry; the properties reference is dropped last.
		/// </summary>
		public void Dispose()
		{
			if(m_ParentCollection != null && m_ParentCollection.Contains(this))
			{
				m_ParentCollection.Remove(this);
			}

			m_Directory.Dispose();
			m_Properties = null;
		}
	}
}
