/*
 * Wraps a compound file as an export package. Top-level streams hold the topic, comment, GUID,
 * permission flags, frontpage, database and property collections, and sub-storages whose names
 * start with "DMSDocument_" or "Directory_" become file and directory entries. Opening a path
 * creates the base streams for a new file, or loads entries and properties from an existing one.
 * Setters write straight into streams, and PropertyChanged handlers keep the property streams in
 * step with later edits. File imports read disk data in chunks and report percent progress through
 * FileAdding, which also relays progress from directory imports. ReleaseDocument closes the file
 * and disables the finalizer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using CompoundDocument = CompoundDocumentAccess.CompoundDocument;
using CustomerInformationLib;
using CalvoZo;

namespace CompoundDocumentExport
{
    public class ExportDocument : IExportParentItem
    {
        /// <summary>
        /// The underlying compound file. It stays null after the parameterless constructor, because
        /// Init returns before opening anything.
        /// </summary>
        private CompoundDocument m_Doc;
        /// <summary>
        /// Holds top-level directories only; each entry's Files.FileAdded is chained into
        /// Files_FileAdded.
        /// </summary>
        private ExportDirectoryCollection m_Directories;
        private ExportFileCollection m_Files;
        private PropertyCollection m_Properties;
        private PropertyCollection m_PropertyTemplates;
        /// <summary>
        /// Cache of the deserialized frontpage. LoadInfo, the lazy getter and the setter each fill
        /// it, and each also points its m_Parent back at this document.
        /// </summary>
        private Frontpage m_Frontpage;
        /// <summary>
        /// Raised with a file name and a 0–100 percentage while AddFile(string, ...) reads a file,
        /// and relayed from directories during folder imports.
        /// </summary>
        public event Global.FileAddingDelegate FileAdding;

        /// <summary>
        /// Create a new DMS document.
        /// </summary>
        public ExportDocument()
        {
            // An empty path makes Init create only the two empty collections and leaves m_Doc
            // null.
            Init("");
        }

        /// <summary>
        /// Create a DMS File from compound file.
        /// </summary>
        /// <param name="Path">Path to file to create or open.</param>
        public ExportDocument(string Path)
        {
            // Init must open or create the compound file before LoadInfo and LoadCustomProperties
            // read its streams.
            Init(Path);
            LoadInfo();
            LoadCustomProperties();
        }

        /// <summary>
        /// Releases the file only if it is still open; ReleaseDocument suppresses this finalizer,
        /// so an explicit release is not repeated here.
        /// </summary>
        ~ExportDocument()
        {
            if (m_Doc != null && m_Doc.Document != null)
            {
                ReleaseDocument();
            }
        }

        private void Init(string Path)
        {
            m_Directories = new ExportDirectoryCollection();
            m_Files = new ExportFileCollection();

            if ((Path == null) || (Path.Length == 0))
                return;

            // Both branches open the file the same way. A new file also gets the base streams,
            // including a fresh GUID, so SetDatabase finds its stream and LoadInfo's stream-count
            // check passes.
            if (File.Exists(Path))
                m_Doc = new CompoundDocument(Path, true, true);
            else
            {
                m_Doc = new CompoundDocument(Path, true, true);
                string DocumentInfo = "DocumentInfo";
                string DocumentDatabase = "DocumentDatabase";
                string GUID = "GUID";

                // The stream names are passed by ref, as the call requires, so they must be local
                // variables rather than literals.
                m_Doc.AddFile(ref DocumentInfo);
                m_Doc.AddFile(ref DocumentDatabase);
                m_Doc.AddFile(ref GUID, System.Guid.NewGuid().ToString());

            }
        }

        /// <summary>
        /// The collection of directories in this document.
        /// </summary>
        public ExportDirectoryCollection Directories
        {
            get { return m_Directories; }
        }

        /// <summary>
        /// The collection of files in this document.
        /// </summary>
        public ExportFileCollection Files
        {
            get { return m_Files; }
        }

        public string Filepath
        {
            get
            {
                return m_Doc.DocumentPath;
            }
        }

        /// <summary>
        /// The custom properties of this document
        /// </summary>
        public PropertyCollection CustomProperties
        {
            get
            {
                return m_Properties;
            }
            set
            {
                // Unhooks the old collection before replacing it, so edits to a collection that is
                // no longer assigned stop rewriting the stream.
                if (m_Properties != null)
                    m_Properties.PropertyChanged -= new PropertyCollection.PropertyChangedDelegate(m_Properties_PropertyChanged);

                m_Properties = value;
                // Serializes the new collection at once into the existing stream, or into a newly
                // added one, so the file reflects the assignment without a separate save.
                if (m_Doc.Streams["CustomProperties"] != null)
                    m_Doc.Streams["CustomProperties"].ContentBytes = m_Properties.Serialize();
                else
                {
                    string CustomProperties = "CustomProperties";
                    m_Doc.AddFile(ref CustomProperties, m_Properties.Serialize());
                }

                if (m_Properties != null)
                    m_Properties.PropertyChanged += new PropertyCollection.PropertyChangedDelegate(m_Properties_PropertyChanged);
            }
        }

        public PropertyCollection PropertyTemplates
        {
            get
            {
                // Built lazily from the stream only when nothing has been assigned yet; returns
                // null if neither a collection nor the stream exists.
                if ((m_PropertyTemplates == null) && (m_Doc.Streams["PropertyTemplates"] != null))
                    m_PropertyTemplates = new PropertyCollection(m_Doc.Streams["PropertyTemplates"]);

                return m_PropertyTemplates;
            }
            set
            {
                if (m_PropertyTemplates != null)
                    m_PropertyTemplates.PropertyChanged -= new PropertyCollection.PropertyChangedDelegate(m_PropertyTemplates_PropertyChanged);

                m_PropertyTemplates = value;
                if (m_Doc.Streams["PropertyTemplates"] != null)
                    m_Doc.Streams["PropertyTemplates"].ContentBytes = m_PropertyTemplates.Serialize();
                else
                {
                    string PropertyTemplates = "PropertyTemplates";
                    m_Doc.AddFile(ref PropertyTemplates, m_PropertyTemplates.Serialize());
                }

                if (m_PropertyTemplates != null)
                    m_PropertyTemplates.PropertyChanged += new PropertyCollection.PropertyChangedDelegate(m_PropertyTemplates_PropertyChanged);
            }
        }

        /// <summary>
        /// The comment of this item.
        /// </summary>
        public string Comment
        {
            get
            {
                if (m_Doc.Streams["Comment"] != null)
                    return m_Doc.Streams["Comment"].ContentString;

                return null;
            }
            set
            {
                if (m_Doc.Streams["Comment"] != null)
                    m_Doc.Streams["Comment"].SetContent(value);
                else
                {
                    string Comment = "Comment";
                    m_Doc.AddFile(ref Comment, value);
                }
            }
        }

        public string GUID
        {
            get
            {
                // Init sets this stream when it creates a new file; this class offers no setter.
                if (m_Doc.Streams["GUID"] != null)
                    return m_Doc.Streams["GUID"].ContentString;

                return null;
            }
        }

        /// <summary>
        /// The frontpage of this document.
        /// </summary>
        public Frontpage Frontpage
        {
            get
            {
                // Deserialized on first access only; later calls return the cached instance.
                if (m_Frontpage == null)
                {
                    if (m_Doc.Streams["Frontpage"] != null)
                    {
                        m_Frontpage = Frontpage.Deserialize(m_Doc.Streams["Frontpage"].ContentBytes);
                        m_Frontpage.m_Parent = this;
                        return m_Frontpage;
                    }
                    else
                        return null;
                }
                else
                    return m_Frontpage;

            }
            set
            {
                // Writes the stream before replacing the cache, and m_Parent links the frontpage
                // back to this document.
                if (m_Doc.Streams["Frontpage"] != null)
                    m_Doc.Streams["Frontpage"].ContentBytes = value.Serialize();
                else
                {
                    string Frontpage = "Frontpage";
                    m_Doc.AddFile(ref Frontpage, value.Serialize());
                }

                m_Frontpage = value;
                m_Frontpage.m_Parent = this;
            }
        }

        public string Topic
        {
            get
            {
                if (m_Doc.Streams["Topic"] != null)
                    return m_Doc.Streams["Topic"].ContentString;

                return null;
            }
            set
            {
                if (m_Doc.Streams["Topic"] != null)
                    m_Doc.Streams["Topic"].ContentString = value;
                else
                {
                    string Topic = "Topic";
                    m_Doc.AddFile(ref Topic, value);
                }
            }
        }

        public bool AllowDelete
        {
            get
            {
                // Flags are stored as bool.ToString() text ("True"/"False") and parsed back with
                // Convert.ToBoolean; a missing stream means the action is allowed.
                if (m_Doc.Streams["AllowDelete"] != null)
                    return Convert.ToBoolean(m_Doc.Streams["AllowDelete"].ContentString);

                return true;
            }
            set
            {
                if (m_Doc.Streams["AllowDelete"] != null)
                    m_Doc.Streams["AllowDelete"].SetContent(value.ToString());
                else
                {
                    string AllowDelete = "AllowDelete";
                    m_Doc.AddFile(ref AllowDelete, value.ToString());
                }
            }
        }

        public bool AllowAdd
        {
            get
            {
                if (m_Doc.Streams["AllowAdd"] != null)
                    return Convert.ToBoolean(m_Doc.Streams["AllowAdd"].ContentString);

                return true;
            }
            set
            {
                if (m_Doc.Streams["AllowAdd"] != null)
                    m_Doc.Streams["AllowAdd"].SetContent(value.ToString());
                else
                {
                    string AllowAdd = "AllowAdd";
                    m_Doc.AddFile(ref AllowAdd, value.ToString());
                }
            }
        }

        public bool AllowModify
        {
            get
            {
                if (m_Doc.Streams["AllowModify"] != null)
                    return Convert.ToBoolean(m_Doc.Streams["AllowModify"].ContentString);

                return true;
            }
            set
            {
                if (m_Doc.Streams["AllowModify"] != null)
                    m_Doc.Streams["AllowModify"].SetContent(value.ToString());
                else
                {
                    string AllowModify = "AllowModify";
                    m_Doc.AddFile(ref AllowModify, value.ToString());
                }
            }
        }

        public bool IsBlankFile
        {
            get
            {
                if (m_Doc.Streams["IsBlankFile"] != null)
                    return Convert.ToBoolean(m_Doc.Streams["IsBlankFile"].ContentString);

                // Unlike the Allow flags, a missing stream means false here; CreateBlankDMS sets
                // this flag to true.
                return false;

            }
            set
            {
                if (m_Doc.Streams["IsBlankFile"] != null)
                    m_Doc.Streams["IsBlankFile"].SetContent(value.ToString());
                else
                {
                    string IsBlankFile = "IsBlankFile";
                    m_Doc.AddFile(ref IsBlankFile, value.ToString());
                }
            }
        }

        private void LoadInfo()
        {
            // A document created without a path has nothing to load.
            if (m_Doc == null)
                return;

            // Rejects a compound file with no top-level streams. New files get DocumentInfo,
            // DocumentDatabase and GUID from Init, so they pass this check.
            if (m_Doc.Streams.Count == 0)
                throw new Exception("The passed file was not a valid ExportDocument since it contains no streams.");

            if (m_Doc.Streams["Frontpage"] != null)
            {
                m_Frontpage = Frontpage.Deserialize(m_Doc.Streams["Frontpage"].ContentBytes);
                m_Frontpage.m_Parent = this;
            }

            // Sub-storages are classified by name prefix; names that match neither prefix are
            // skipped.
            for (int i = 0; i < m_Doc.Directories.Count; i++)
            {
                if (m_Doc.Directories[i].Name.StartsWith("DMSDocument_"))
                {
                    m_Files.Add(new ExportFile(m_Doc.Directories[i]));
                }
                if (m_Doc.Directories[i].Name.StartsWith("Directory_"))
                {
                    // Chains each directory's FileAdded to Files_FileAdded, so files added inside
                    // the directory are also announced through this document's Files collection.
                    ExportDirectory ED = new ExportDirectory(m_Doc.Directories[i]);
                    ED.Files.FileAdded += new ExportFileCollection.FileAddedDelegate(Files_FileAdded);
                    m_Directories.Add(ED);
                }
            }
        }

        /// <summary>
        /// Assigns through the property setters rather than the fields. Each setter writes its
        /// collection back to its stream, creating CustomProperties or PropertyTemplates if absent,
        /// and subscribes to PropertyChanged so later edits are saved.
        /// </summary>
        private void LoadCustomProperties()
        {
            if (m_Doc.Streams["CustomProperties"] != null)
                CustomProperties = new PropertyCollection(m_Doc.Streams["CustomProperties"]);
            else
                CustomProperties = new PropertyCollection();

            if (m_Doc.Streams["PropertyTemplates"] != null)
            {
                PropertyTemplates = new PropertyCollection(m_Doc.Streams["PropertyTemplates"]);
            }
            else
                PropertyTemplates = new PropertyCollection();
        }

        public void SetDatabase(byte[] Content)
        {
            // Requires the DocumentDatabase stream, which Init creates for every new file.
            if (m_Doc.Streams["DocumentDatabase"] != null)
                m_Doc.Streams["DocumentDatabase"].ContentBytes = Content;
            else
                throw new Exception("The database object for this file is null.");
        }

        /// <summary>
        /// The file is appended one byte per call.
        /// </summary>
        public void SetDatabase(string Filepath)
        {
            if (! File.Exists(Filepath) )
                throw new Exception("The database file does not exist.");

            StreamReader SR = new StreamReader(Filepath);
            // Uses a one-byte buffer: the stream is cleared, then each byte read is appended with
            // its own AddContent call, so a 3-byte file gives three appends before the commit.
            byte[] Content = new byte[1];

            // Clearing first means the disk file replaces the earlier database content rather than
            // extending it.
            m_Doc.Streams["DocumentDatabase"].SetContent(new byte[0]);
            while (SR.BaseStream.Read(Content, 0, 1) != 0)
                m_Doc.Streams["DocumentDatabase"].AddContent(Content, false);

            // Write data back to file
            m_Doc.Streams["DocumentDatabase"].Stream.Commit((int)CompoundDocumentAccess.APIImports.STGC.STGC_DEFAULT);

            SR.Close();
        }

        /// <summary>
        /// Removes the specified directory
        /// </summary>
        /// <param name="DisplayText">The DisplayText of the directory to remove.</param>
        public void RemoveDirectory(string DisplayText)
        {
            // A display text that matches no directory is ignored rather than raising an error.
            if (Directories[DisplayText] != null)
                Directories.Remove(Directories[DisplayText]);
        }

        /// <summary>
        /// Removes the specified file
        /// </summary>
        /// <param name="Filename">Filename of file to be removed</param>
        public void RemoveFile(string Filename)
        {
            if (Files[Filename] != null)
                Files.Remove(Files[Filename]);
        }

        /// <summary>
        /// Add a new directory with no properties.
        /// </summary>
        /// <param name="DisplayText">The displaytext for the new directory.</param>
        public ExportDirectory AddDirectory(string DisplayText)
        {
            return AddDirectory(DisplayText, new PropertyCollection());
        }

        /// <summary>
        /// Add a new directory
        /// </summary>
        /// <param name="DisplayText">DisplayText of directory.</param>
        /// <param name="Properties">The properties of this directory.</param>
        public ExportDirectory AddDirectory(string DisplayText, PropertyCollection Properties)
        {
            // Display texts must be unique among this document's top-level directories.
            if (m_Directories.GetDirectoryByDisplayText(DisplayText) != null)
                throw new Exception("A directory with this display text already exists.");

            // Each new directory starts from the name "Directory_0", which matches the prefix
            // LoadInfo looks for. The name is passed by ref and the same variable is used for the
            // lookups below, so whatever name AddDirectory leaves in it is the one used.
            string DirectoryName = "Directory_0";
            string DirectoryInfo = "DirectoryInfo";
            string CustomProperties = "CustomProperties";

            m_Doc.AddDirectory(ref DirectoryName);
            // Inside the new sub-storage, DirectoryInfo holds the display text and
            // CustomProperties holds the serialized properties.
            m_Doc.Directories[DirectoryName].AddFile(ref DirectoryInfo, DisplayText);
            m_Doc.Directories[DirectoryName].AddFile(ref CustomProperties, Properties.Serialize());
            // Add returns the index of the new entry, which is used to subscribe its FileAdded
            // relay and to return it.
            int n = m_Directories.Add(new ExportDirectory(m_Doc.Directories[DirectoryName]));
            m_Directories[n].Files.FileAdded += new ExportFileCollection.FileAddedDelegate(Files_FileAdded);
            return m_Directories[n];
        }

        /// <summary>
        /// Add a directory from a folder.
        /// </summary>
        /// <param name="Path">The folder containing the directory.</param>
        /// <param name="DisplayText">The displaytext of the directory, or empty for auto.</param>
        /// <param name="Properties">The properties to give every file in the directory.</param>
        public ExportDirectory AddDirectory(string Path, string DisplayText, PropertyCollection Properties)
        {
            if (! System.IO.Directory.Exists(Path))
                throw new DirectoryNotFoundException("The specified directory was not found.");

            // Without a display text, the folder's own name is used: "C:\Data\Reports\" trims to
            // "C:\Data\Reports" and GetFileName gives "Reports". Trimming first stops a trailing
            // backslash from yielding an empty name.
            if ((DisplayText == null) || (DisplayText.Length == 0))
            {
                DisplayText = Path.TrimEnd('\\');
                DisplayText = System.IO.Path.GetFileName(DisplayText);
            }
            ExportDirectory newDir;
            // Reuses an existing directory with the same display text, so importing the same
            // folder again merges into it instead of throwing from AddDirectory.
            if (Directories[DisplayText] == null)
                newDir = AddDirectory(DisplayText, Properties);
            else
                newDir = Directories[DisplayText];

            AddItemsFromDirectory(Path, newDir, Properties);
            return newDir;
        }

        private void AddItemsFromDirectory(string Path, ExportDirectory ParentDir, PropertyCollection Properties)
        {
            if (! System.IO.Directory.Exists(Path))
                throw new DirectoryNotFoundException("The specified directory was not found.");

            // Subscribed only for the file loop, so per-file progress from ParentDir surfaces
            // through this document's FileAdding; it is removed again before the recursion into
            // subfolders.
            ParentDir.FileAdding += new Global.FileAddingDelegate(ParentDir_FileAdding);
            // Add all files in this directory
            string[] Files = System.IO.Directory.GetFiles(Path);
            for (int i = 0; i < Files.Length; i++)
            {
                // Removes a file with the same name already in the directory first, so the disk
                // copy replaces it.
                if (ParentDir.Files[System.IO.Path.GetFileName(Files[i])] != null)
                    ParentDir.Files.Remove(ParentDir.Files[System.IO.Path.GetFileName(Files[i])]);    

                ParentDir.AddFile(Files[i], Properties);
            }
            ParentDir.FileAdding -= new Global.FileAddingDelegate(ParentDir_FileAdding);

            // Add all directories in this directory
            string[] Directories = System.IO.Directory.GetDirectories(Path);
            string DisplayText = "";
            for (int i = 0; i < Directories.Length; i++)
            {
                // Create new DisplayText
                DisplayText = Directories[i].TrimEnd('\\');
                DisplayText = System.IO.Path.GetFileName(DisplayText);

                // Create new folder if neccesarry
                ExportDirectory Folder;
                // Subfolders are processed depth first. A missing one is created with the same
                // properties, and an existing one with that display text is filled in place.
                if (ParentDir.Directories[DisplayText] == null)
                {
                    Folder = ParentDir.AddDirectory(DisplayText, Properties);
                    AddItemsFromDirectory(Directories[i], Folder, Properties);
                }
                else
                {
                    AddItemsFromDirectory(Directories[i], ParentDir.Directories[DisplayText], Properties);
                }
                
            }
        }

        /// <summary>
        /// Add a new file to this document.
        /// </summary>
        /// <param name="Content">Content of file</param>
        /// <param name="Filename">Filename of file.</param>
        /// <param name="Properties">Properties to apply to file.</param>
        public ExportFile AddFile(byte[] Content, string Filename, PropertyCollection Properties, string ExtendedFileProperties)
        {
            // Filenames act as keys, so adding an existing name replaces the old entry.
            if (Files[Filename] != null)
                Files.Remove(Files[Filename]);

            // As with directories, "DMSDocument_0" is passed by ref, and the same variable then
            // names the storage for every lookup.
            string DocumentName = "DMSDocument_0";
            string DMSDocumentInfo = "DMSDocumentInfo";
            string DMSDocument = "DMSDocument";
            string CustomProperties = "CustomProperties";
            string FilenameStream = "Filename";
            string ExtendedFilePropertiesStream = "ExtendedFileProperties";

            m_Doc.AddDirectory(ref DocumentName);
            // The storage gets an empty DMSDocumentInfo, the content, the serialized properties
            // and the filename; ExtendedFileProperties is added only when given.
            m_Doc.Directories[DocumentName].AddFile(ref DMSDocumentInfo, "");
            m_Doc.Directories[DocumentName].AddFile(ref DMSDocument, Content);
            m_Doc.Directories[DocumentName].AddFile(ref CustomProperties, Properties.Serialize());
            m_Doc.Directories[DocumentName].AddFile(ref FilenameStream, Filename);
            if (ExtendedFileProperties != null)
                m_Doc.Directories[DocumentName].AddFile(ref ExtendedFilePropertiesStream, ExtendedFileProperties);

            int n = m_Files.Add(new ExportFile(m_Doc.Directories[DocumentName]));
            return m_Files[n];
        }

        /// <summary>
        /// Add a new file to this document.
        /// </summary>
        /// <param name="Content">Content of file</param>
        /// <param name="Filename">Filename of file.</param>
        /// <param name="Properties">Properties to apply to file.</param>
        public ExportFile AddFile(byte[] Content, string Filename, PropertyCollection Properties)
        {
            return AddFile(Content, Filename, Properties, null);
        }

        /// <summary>
        /// Add a new file to this document.
        /// </summary>
        /// <param name="Filepath">File to add.</param>
        /// <param name="Properties">Properties to apply to file.</param>
        public ExportFile AddFile(string Filepath, PropertyCollection Properties)
        {
            if (! File.Exists(Filepath))
                throw new Exception("The specified file does not exist.");

            // Get Extended file properties
            ExportFile newFile = AddFile(new byte[] { } , Path.GetFileName(Filepath), Properties, Tools.GetExtendedFileProperties(Filepath));

            // Streams the file into the entry created above with empty content and the file's
            // extended properties. The buffer is capped at Config.ByteArraySize, and smaller files
            // get a buffer of exactly their length.
            StreamReader SR = new StreamReader(Filepath);
            byte[] Content;
            if (SR.BaseStream.Length > CompoundDocumentAccess.Config.ByteArraySize)
                Content = new byte[CompoundDocumentAccess.Config.ByteArraySize];
            else
                Content = new byte[SR.BaseStream.Length];

            int BytesRead;
            // Each pass reports progress as position over length in percent: a 250-byte file with
            // a 100-byte buffer reports 40, 80, then 100, and the last read of 50 bytes shrinks
            // the buffer so only bytes actually read are appended. An empty file never enters the
            // loop and is committed with no content.
            while ((BytesRead = SR.BaseStream.Read(Content, 0, Content.Length)) != 0)
            {
                if (FileAdding != null)
                    FileAdding(Path.GetFileName(Filepath), (int)(((float)SR.BaseStream.Position / (float)SR.BaseStream.Length) * 100f));
                if (BytesRead < Content.Length)
                    Array.Resize(ref Content, BytesRead);
                newFile.AddContent(Content, false);
            }
            // Commits once, after all chunks have been appended.
            newFile.Commit();

            SR.Close();
            return newFile;
        }

        /// <summary>
        /// Release the document and close the file.
        /// </summary>
        public void ReleaseDocument()
        {
            // Suppressing finalization first keeps the finalizer from releasing the document a
            // second time.
            GC.SuppressFinalize(this);
            m_Doc.ReleaseDocument();
        }

        public void SaveDatabase(string Folderpath, string Filename)
        {
            if (m_Doc.Streams["DocumentDatabase"] != null)
            {
                // Creates the target folder when it is missing, so callers can pass a new path.
                if(! Directory.Exists(Folderpath))
                    Directory.CreateDirectory(Folderpath);

                m_Doc.Streams["DocumentDatabase"].SaveAsFile(Folderpath, Filename);
            }
            else
                throw new Exception("The database object for this file is null.");
        }

        /// <summary>
        /// Kept subscribed by the CustomProperties setter; rewrites the whole stream on each
        /// change.
        /// </summary>
        private void m_Properties_PropertyChanged()
        {
            m_Doc.Streams["CustomProperties"].ContentBytes = m_Properties.Serialize();
        }

        /// <summary>
        /// Placeholders have the form &lt;Name&gt; for each custom property, and every occurrence
        /// is replaced. A CustomerMember value becomes its first name and surname joined by a
        /// space; any other value becomes its ToString(). For example, with a property Count
        /// holding 5, "Total &lt;Count&gt;" becomes "Total 5". A null or empty template gives "".
        /// </summary>
        public string FillTemplate(string Template)
        {
            string Tmp = Template;
            if ((Tmp == null) || (Tmp.Length == 0))
                return "";

            for (int i = 0; i < CustomProperties.Count; i++)
            {
                if (Tmp.IndexOf("<" + CustomProperties[i].Name + ">") > -1)
                {
                    if (CustomProperties[i].Value.GetType() == typeof(CustomerMember))
                    {
                        CustomerMember Member = (CustomerMember)CustomProperties[i].Value;
                        Tmp = Tmp.Replace("<" + CustomProperties[i].Name + ">", Member.FirstName + " " + Member.Surname);
                    }
                    else
                        Tmp = Tmp.Replace("<" + CustomProperties[i].Name + ">", CustomProperties[i].Value.ToString());                    
                }
            }

            return Tmp;
        }

        /// <summary>
        /// Passes -1 as the ProjectID when none is given.
        /// </summary>
        public static ExportDocument CreateBlankDMS(string Path, TRTree SSBTree, TRTree DCCTree, int SystemID)
        {
            return CreateBlankDMS(Path, SSBTree, DCCTree, SystemID, -1);
        }

        /// <summary>
        /// Create a blank DMS document.
        /// </summary>
        /// <param name="Path">Path to create document at</param>
        public static ExportDocument CreateBlankDMS(string Path, TRTree SSBTree, TRTree DCCTree, int SystemID, int ProjectID)
        {
            // Deleting any existing file makes the constructor take the new-file branch in Init,
            // so the document is built from scratch rather than loaded.
            if (File.Exists(Path))
                File.Delete(Path);

            ExportDocument ED = new ExportDocument(Path);
            // Marks the file as blank and stores the two trees and the two IDs as custom
            // properties.
            ED.Topic = "DMS_DCC_SSB";
            ED.IsBlankFile = true;
            ED.CustomProperties.Add("DCCTree", "", DCCTree, false, "");
            ED.CustomProperties.Add("SSBTree", "", SSBTree, false, "");
            ED.CustomProperties.Add("SystemID", "", SystemID, false, "");
            ED.CustomProperties.Add("ProjectID", "", ProjectID, false, "");
            return ED;
        }

        /// <summary>
        /// Re-raises a top-level directory's FileAdded through the document's own Files collection,
        /// so subscribers there also see files added to those directories.
        /// </summary>
        private void Files_FileAdded(ExportFile File)
        {
            m_Files.RaiseAddEvent(File);
        }

        /// <summary>
        /// Defragmentates the document.
        /// </summary>
        public void Defrag()
        {
            m_Doc.Defrag();
        }

        /// <summary>
        /// Relays a directory's progress to this document's FileAdding subscribers, if there are
        /// any.
        /// </summary>
        private void ParentDir_FileAdding(string Filename, int Progress)
        {
            if (FileAdding != null)
                FileAdding(Filename, Progress);
        }

        /// <summary>
        /// Kept subscribed by the PropertyTemplates setter; rewrites the stream on each change.
        /// </summary>
        private void m_PropertyTemplates_PropertyChanged()
        {
            m_Doc.Streams["PropertyTemplates"].ContentBytes = m_PropertyTemplates.Serialize();
        }
    }
}
