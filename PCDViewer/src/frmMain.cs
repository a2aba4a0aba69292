/*
 * Runs the main MDI window of a viewer, and in designer mode an editor, for compound documents
 * handled through ExportDocument. Main installs a UI-thread exception handler and starts the form
 * with the command-line arguments. On Load it adapts the menus to designer mode, makes sure the
 * temp folder exists, registers the file and URL associations, connects the plugins and then acts
 * on the arguments. Every document this form opens goes through OpenFile: it joins m_Documents,
 * active plugins may veto it, and it gets a window plus a Window-menu entry. fd_Closing undoes the
 * collection and menu steps when that window closes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using Microsoft.Win32;
using CustomerInformationLib;
using CompoundDocumentExport;
using PCSViewerPluginBase;

namespace PCDViewer
{
	public class frmMain : System.Windows.Forms.Form, IPCSViewer
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem miFile;
		private System.Windows.Forms.MenuItem miOpen;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem miExit;
		private System.Windows.Forms.OpenFileDialog ofd;
		private System.Windows.Forms.MenuItem miWindow;
		private System.Windows.Forms.MenuItem miCheck;
		/// <summary>
		/// Shares miCheck_Click with miCheck; the handler tells the two items apart by their menu
		/// text.
		/// </summary>
		private System.Windows.Forms.MenuItem miPermission;
		private System.Windows.Forms.MenuItem miNew;
		private System.Windows.Forms.SaveFileDialog sfd;
		private System.Windows.Forms.MenuItem miOptions;
		private System.Windows.Forms.MenuItem miSplitterPermFina;
		private System.Windows.Forms.MenuItem miFinalize;
		private System.Windows.Forms.MenuItem miNewEmpty;
		private System.Windows.Forms.MenuItem miNewFromTemplate;
		private System.Windows.Forms.MenuItem miDesigner;
		private System.Windows.Forms.MenuItem miEditProperties;
		private System.Windows.Forms.MenuItem miNewFromTemplateWindow;
		private System.Windows.Forms.MenuItem miNewFromTemplateFile;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem miDefrag;
		private System.Windows.Forms.MenuItem miPlugins;
		private System.Windows.Forms.MenuItem miPluginsConfig;
		/// <summary>
		/// miPlugins_Popup keeps the first two items (settings and this separator) and rebuilds
		/// every plugin entry after them.
		/// </summary>
		private System.Windows.Forms.MenuItem miPluginsSeperator;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Exposed to plugins through Documents; OpenFile adds entries, and they are removed on a
		/// plugin veto or in fd_Closing.
		/// </summary>
		private ExportDocumentCollection m_Documents = new ExportDocumentCollection();

		private string[] m_args;
		/// <summary>
		/// Set by CreateFromFilesystem and still referenced after it is closed, so ed_FileAdding
		/// checks Visible before updating it.
		/// </summary>
		private frmImportProgress fIP;

		/// <summary>
		/// The arguments are only stored here and are acted on in frmMain_Load, after plugins are
		/// connected.
		/// </summary>
		public frmMain(string[] args)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			m_args = args;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmMain));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.miFile = new System.Windows.Forms.MenuItem();
			this.miNew = new System.Windows.Forms.MenuItem();
			this.miNewEmpty = new System.Windows.Forms.MenuItem();
			this.miNewFromTemplate = new System.Windows.Forms.MenuItem();
			this.miNewFromTemplateWindow = new System.Windows.Forms.MenuItem();
			this.miNewFromTemplateFile = new System.Windows.Forms.MenuItem();
			this.miOpen = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.miExit = new System.Windows.Forms.MenuItem();
			this.miWindow = new System.Windows.Forms.MenuItem();
			this.miOptions = new System.Windows.Forms.MenuItem();
			this.miCheck = new System.Windows.Forms.MenuItem();
			this.miPermission = new System.Windows.Forms.MenuItem();
			this.miSplitterPermFina = new System.Windows.Forms.MenuItem();
			this.miFinalize = new System.Windows.Forms.MenuItem();
			this.miDesigner = new System.Windows.Forms.MenuItem();
			this.miEditProperties = new System.Windows.Forms.MenuItem();
			this.miDefrag = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.ofd = new System.Windows.Forms.OpenFileDialog();
			this.sfd = new System.Windows.Forms.SaveFileDialog();
			this.miPlugins = new System.Windows.Forms.MenuItem();
			this.miPluginsConfig = new System.Windows.Forms.MenuItem();
			this.miPluginsSeperator = new System.Windows.Forms.MenuItem();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.miFile,
																					  this.miWindow,
																					  this.miOptions,
																					  this.miDesigner,
																					  this.menuItem1,
																					  this.miPlugins});
			// 
			// miFile
			// 
			this.miFile.Index = 0;
			this.miFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																				   this.miNew,
																				   this.miOpen,
																				   this.menuItem3,
																				   this.miExit});
			this.miFile.Text = "Datei";
			// 
			// miNew
			// 
			this.miNew.Index = 0;
			this.miNew.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																				  this.miNewEmpty,
																				  this.miNewFromTemplate});
			this.miNew.Text = "Neu...";
			this.miNew.Visible = false;
			this.miNew.Click += new System.EventHandler(this.miNew_Click);
			// 
			// miNewEmpty
			// 
			this.miNewEmpty.Index = 0;
			this.miNewEmpty.Text = "Leer";
			this.miNewEmpty.Click += new System.EventHandler(this.miNewEmpty_Click);
			// 
			// miNewFromTemplate
			// 
			this.miNewFromTemplate.Index = 1;
			this.miNewFromTemplate.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							  this.miNewFromTemplateWindow,
																							  this.miNewFromTemplateFile});
			this.miNewFromTemplate.Text = "Aus Vorlage...";
			this.miNewFromTemplate.Popup += new System.EventHandler(this.miNewFromTemplate_Popup);
			// 
			// miNewFromTemplateWindow
			// 
			this.miNewFromTemplateWindow.Index = 0;
			this.miNewFromTemplateWindow.Text = "Fenster";
			this.miNewFromTemplateWindow.Popup += new System.EventHandler(this.miNewFromTemplateWindow_Popup);
			this.miNewFromTemplateWindow.Click += new System.EventHandler(this.miNewFromTemplateWindow_Click);
			// 
			// miNewFromTemplateFile
			// 
			this.miNewFromTemplateFile.Index = 1;
			this.miNewFromTemplateFile.Text = "Datei";
			this.miNewFromTemplateFile.Click += new System.EventHandler(this.miNewFromTemplateFile_Click);
			// 
			// miOpen
			// 
			this.miOpen.Index = 1;
			this.miOpen.Text = "Öffnen";
			this.miOpen.Click += new System.EventHandler(this.miOpen_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 2;
			this.menuItem3.Text = "-";
			// 
			// miExit
			// 
			this.miExit.Index = 3;
			this.miExit.Text = "Beenden";
			this.miExit.Click += new System.EventHandler(this.miExit_Click);
			// 
			// miWindow
			// 
			this.miWindow.Enabled = false;
			this.miWindow.Index = 1;
			this.miWindow.Text = "Fenster";
			// 
			// miOptions
			// 
			this.miOptions.Index = 2;
			this.miOptions.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.miCheck,
																					  this.miPermission,
																					  this.miSplitterPermFina,
																					  this.miFinalize});
			this.miOptions.Text = "Optionen";
			this.miOptions.Popup += new System.EventHandler(this.miOptions_Popup);
			// 
			// miCheck
			// 
			this.miCheck.Enabled = false;
			this.miCheck.Index = 0;
			this.miCheck.Text = "Geprüft";
			this.miCheck.Click += new System.EventHandler(this.miCheck_Click);
			// 
			// miPermission
			// 
			this.miPermission.Enabled = false;
			this.miPermission.Index = 1;
			this.miPermission.Text = "Genehmigt";
			this.miPermission.Click += new System.EventHandler(this.miCheck_Click);
			// 
			// miSplitterPermFina
			// 
			this.miSplitterPermFina.Index = 2;
			this.miSplitterPermFina.Text = "-";
			// 
			// miFinalize
			// 
			this.miFinalize.Enabled = false;
			this.miFinalize.Index = 3;
			this.miFinalize.Text = "Datei abschliessen";
			this.miFinalize.Click += new System.EventHandler(this.miFinalize_Click);
			// 
			// miDesigner
			// 
			this.miDesigner.Index = 3;
			this.miDesigner.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.miEditProperties,
																					   this.miDefrag});
			this.miDesigner.Text = "Designer";
			this.miDesigner.Visible = false;
			this.miDesigner.Popup += new System.EventHandler(this.miDesigner_Popup);
			// 
			// miEditProperties
			// 
			this.miEditProperties.Index = 0;
			this.miEditProperties.Text = "Eigenschaften editieren";
			this.miEditProperties.Click += new System.EventHandler(this.miEditProperties_Click);
			// 
			// miDefrag
			// 
			this.miDefrag.Index = 1;
			this.miDefrag.Text = "Dateigrösse optimieren";
			this.miDefrag.Click += new System.EventHandler(this.miDefrag_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 4;
			this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItem2});
			this.menuItem1.Text = "Hilfe";
			this.menuItem1.Visible = false;
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 0;
			this.menuItem2.Text = "Info...";
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
			// 
			// ofd
			// 
			this.ofd.Filter = "Planet Compound Documents (*.pcs)|*.pcs|Alle Dateien (*.*)|*.*";
			// 
			// sfd
			// 
			this.sfd.Title = "PCS Datei erstellen";
			// 
			// miPlugins
			// 
			this.miPlugins.Index = 5;
			this.miPlugins.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.miPluginsConfig,
																					  this.miPluginsSeperator});
			this.miPlugins.Text = "Plugins";
			this.miPlugins.Popup += new System.EventHandler(this.miPlugins_Popup);
			// 
			// miPluginsConfig
			// 
			this.miPluginsConfig.Index = 0;
			this.miPluginsConfig.Text = "Einstellungen";
			this.miPluginsConfig.Click += new System.EventHandler(this.miPluginsConfig_Click);
			// 
			// miPluginsSeperator
			// 
			this.miPluginsSeperator.Index = 1;
			this.miPluginsSeperator.Text = "-";
			// 
			// frmMain
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(796, 625);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.IsMdiContainer = true;
			this.Menu = this.mainMenu1;
			this.Name = "frmMain";
			this.Text = "Planet Compound Document Viewer";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmMain_Closing);
			this.MdiChildActivate += new System.EventHandler(this.frmMain_MdiChildActivate);
			this.Load += new System.EventHandler(this.frmMain_Load);
			this.Closed += new System.EventHandler(this.frmMain_Closed);

		}
		#endregion

		/// <summary>
		/// The handler is attached before Application.Run, so exceptions on the UI thread are
		/// logged and reported by Application_ThreadException and the application keeps running.
		/// </summary>
		[STAThread]
		static void Main(string[] args) 
		{
			System.Windows.Forms.Application.ThreadException += 
				new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);
			Application.Run(new frmMain(args));
		}

		#region Plugin API
		/// <summary>
		/// Returns the form itself, so plugins can make their own windows MDI children of it.
		/// </summary>
		public Form MDIContainer
		{
			get
			{
				return this;
			}
		}
		
		public ExportDocumentCollection Documents
		{
			get
			{
				return m_Documents;
			}
		}

		/// <summary>
		/// Null when no child is active or the active child is not a document window, for example a
		/// window opened by a plugin.
		/// </summary>
		public ExportDocument ActiveDocument
		{
			get
			{
				if(this.ActiveMdiChild != null && this.ActiveMdiChild is frmDocument)
				{
					return ((frmDocument)this.ActiveMdiChild).Viewer.Document;
				}

				return null;
			}
		}
		#endregion

		/// <summary>
		/// The order matters: plugins are connected before CheckParams, so a document opened from
		/// the command line is already offered to them for a veto in OpenFile.
		/// </summary>
		private void frmMain_Load(object sender, System.EventArgs e)
		{
			if(Global.DesignerMode)
			{
				// For example "Planet Compound Document Viewer" becomes "Planet Compound Document
				// Designer".
				this.Text = this.Text.Replace("Viewer", "Designer");
				this.miNew.Visible = true;
				this.miDesigner.Visible = true;
				sfd.DefaultExt = Global.DefaultExtension;
				sfd.Filter = "Planet Compound Document (*" + Global.DefaultExtension + ")|*" + Global.DefaultExtension;
			}

			if(!Directory.Exists(Global.TempPath))
				Directory.CreateDirectory(Global.TempPath);

			CheckRegistry();
			ConnectPlugins();

			if(m_args.Length > 0)
				CheckParams();
		}
		
		#region Plugin handling
		/// <summary>
		/// OnConnect is called on every plugin, active or not; the later callbacks in this form go
		/// only to active ones.
		/// </summary>
		private void ConnectPlugins()
		{
			foreach(IPCSViewerPlugin plugin in PluginManager.Instance.Plugins)
			{
				plugin.OnConnect(this);
			}
		}
		#endregion

		#region Command Parameter handling
		/// <summary>
		/// Checks the commandline parameters specified
		/// </summary>
		private void CheckParams()
		{
			// With exactly one argument it is treated as a path or a pcs: link; with more, the
			// first must be -c or -create and the rest are the paths to import.
			if(m_args.Length == 0)
				return;

			// If there's a parameter
			if(m_args.Length == 1)
			{
				// open it
				if(m_args[0].IndexOf("pcs:") == -1)
				{
					// Legacy
					OpenFile(m_args[0]);
				}
				else
				{
					// URL string
					string[] linkParts = m_args[0].Split('@');

					OpenFile(linkParts[0].Replace("pcs://", ""));
					// The element is focused in the last MDI child, where the window just shown by
					// OpenFile is expected; with no windows open nothing is focused.
					if(linkParts.Length > 1 && this.MdiChildren.Length > 0)
						((frmDocument)this.MdiChildren[this.MdiChildren.Length - 1]).FocusElement(linkParts[1]);
				}
			}

			// If the first parameter is -c
			if(m_args.Length > 1)
			{
				string option = m_args[0];
				// For example "-create C:\x D:\y" yields index 1 and the paths {"C:\x", "D:\y"};
				// any other first argument with several arguments does nothing.
				int index = Array.IndexOf<string>(new string[]{"-c", "-create"}, option);

				if(index > -1)
				{
					// create a new file
					if(!Global.DesignerMode)
					{
						throw new ApplicationException("Creating files without a designer license is not possible.");
					}

					string[] paths = new string[m_args.Length - 1];
					for(int i = 1; i < m_args.Length; i++)
					{
						paths[i - 1] = m_args[i];
					}
					CreateFromFilesystem(paths);
				}
			}
		}

		private void CreateFromFilesystem(string[] Paths)
		{
			if(Paths == null || Paths.Length == 0)
			{
				throw new ArgumentException("Calling CreateFromFilesystem without parameters is illegal.");
			}
			
			// The progress window runs on the UI thread; DoEvents lets it paint before the import
			// blocks the thread.
			fIP = new frmImportProgress();
			fIP.lblText.Text = "Importiere Dateien...";
			fIP.pbProgressOverall.Value = 0;
			// One overall step per file in all the paths; ed_FileAdding advances it when a file
			// reports 100.
			fIP.pbProgressOverall.Maximum = Global.GetFileCountFromMultiple(Paths);
			fIP.pbProgressOverall.Step = 1;
			fIP.pbProgress.Maximum = 100;
			fIP.Show();
			fIP.BringToFront();
			fIP.TopMost = true;
			Application.DoEvents();

			// Create the name of the new PCS document
			string startdrive = Path.GetPathRoot(Paths[0]);
			string name;
			// For a folder "C:\data\rep" the name is "rep", giving "C:\rep" plus the extension.
			// For a file "C:\data\x.txt" the name is "C:\data"; because that is rooted,
			// Path.Combine returns it as is, giving "C:\data" plus the extension.
			if(Directory.Exists(Paths[0]))
			{
				name = Path.GetFileName(Paths[0]);
			}
			else
			{
				name = Path.GetDirectoryName(Paths[0]).TrimEnd('\\');
			}
			string newpcsname = Path.Combine(startdrive, name + Global.DefaultExtension);

			// Any file already at the target path is deleted before the document is built there.
			if(File.Exists(newpcsname))
				File.Delete(newpcsname);

			// Create the creation document
			ExportDocument ed = new ExportDocument(newpcsname);
			// The handler is attached only for the import. Removing it with a new delegate works
			// because delegates with the same target and method compare equal.
			ed.FileAdding += new CompoundDocumentExport.Global.FileAddingDelegate(ed_FileAdding);

			foreach(string p in Paths)
			{
				bool dir = Directory.Exists(p);

				// A folder is added under its own name, and a file is added directly; both get
				// empty property collections.
				if(dir)
					ed.AddDirectory(p, Path.GetFileName(p), new CompoundDocumentExport.PropertyCollection());
				else
					ed.AddFile(p, new CompoundDocumentExport.PropertyCollection());
			}
			fIP.Close();
			ed.FileAdding -= new CompoundDocumentExport.Global.FileAddingDelegate(ed_FileAdding);
			// The document is released before OpenFile builds a second ExportDocument on the same
			// path.
			ed.ReleaseDocument();

			// Finished, now open the new one.
			OpenFile(newpcsname);
		}

		#endregion
		
		#region Events
		/// <summary>
		/// Turns German umlauts into HTML entities; for example "Müller" becomes "M&amp;uuml;ller".
		/// Other characters pass through unchanged.
		/// </summary>
		private string ReplaceSpecialChars(string Input)
		{
			string newstring = Input.Replace("ö", "&ouml;")
				.Replace("Ö", "&Ouml;")
				.Replace("ä", "&auml;")
				.Replace("Ä", "&Auml;")
				.Replace("ü", "&uuml;")
				.Replace("Ü", "&Uuml;");

			return newstring;
		}

		private void miOpen_Click(object sender, System.EventArgs e)
		{
			ShowOpenFile();
		}

		private void ShowOpenFile()
		{
			if(ofd.ShowDialog() == DialogResult.OK)
			{
				OpenFile(ofd.FileName);
			}
		}

		/// <summary>
		/// A missing file only shows a message. The document is added to m_Documents before the
		/// plugins are asked, so they already see it in Documents.
		/// </summary>
		private void OpenFile(string Path)
		{
			if(!File.Exists(Path))
			{
				MessageBox.Show("Die angegebene Datei wurde nicht gefunden.", "Datei nicht gefunden");
				return;
			}

			try
			{
				ExportDocument ed = new ExportDocument(Path);
  
				this.m_Documents.Add(ed);
				// Plugin event handling
				bool Accepted = true;
				// Every active plugin is asked even after one has refused, and a single refusal
				// rejects the document.
				foreach(IPCSViewerPlugin plugin in PluginManager.Instance.Plugins)
				{
					if(plugin.IsActive)
					{
						if(!plugin.OnOpen(ed))
							Accepted = false;
					}
				}

				if(!Accepted)
				{
					this.m_Documents.Remove(ed);
					ed.ReleaseDocument();
					return;
				}

				frmDocument fd = new frmDocument(ed);
				fd.MdiParent = this;
				fd.WindowState = FormWindowState.Maximized;
				// Hooked so that closing the window removes the document from m_Documents and its
				// entry from the Window menu.
				fd.Closing += new CancelEventHandler(fd_Closing);

				// The entry text is the file path; WindowMenuItemClicked and fd_Closing find the
				// matching window by comparing captions with this text.
				this.miWindow.MenuItems.Add(ed.Filepath, new EventHandler(this.WindowMenuItemClicked));
  
				this.miWindow.Enabled = true;
				fd.Show();
			}
			catch(Exception error)
			{
				// Failures from the constructor, the plugins or the window setup are logged in
				// full, and the user sees only the message.
				Logger.Instance.WriteLogEntry(error.ToString());
				MessageBox.Show("Beim Öffnen der gewählten Datei trat folgender Fehler auf:" + Environment.NewLine + error.Message, "Fehler");
				return;
			}
		}

		/// <summary>
		/// Activates the first child whose caption equals the clicked entry's text; if captions
		/// repeat, later windows are never reached.
		/// </summary>
		private void WindowMenuItemClicked(object sender, System.EventArgs e)
		{
			string Caption = ((MenuItem)sender).Text;
			for(int i=0;i<this.MdiChildren.Length;i++)
			{
				if(MdiChildren[i].Text == Caption)
				{
					MdiChildren[i].Activate();
					break;
				}
			}
		}

		/// <summary>
		/// Active plugins are notified but cannot cancel the close here. The menu entry is removed
		/// by matching its text against the window caption, first match only.
		/// </summary>
		private void fd_Closing(object sender, CancelEventArgs e)
		{
			Form fd = ((Form)sender);

			if(sender is frmDocument)
			{
				// Plugin event handling
				ExportDocument ed = ((frmDocument)sender).Viewer.Document;
				foreach(IPCSViewerPlugin plugin in PluginManager.Instance.Plugins)
				{
					if(plugin.IsActive)
					{
						plugin.OnClose(ed);
					}
				}
				this.m_Documents.Remove(ed);
			}


			for(int i = 0; i < miWindow.MenuItems.Count; i++)
			{
				if(miWindow.MenuItems[i].Text == fd.Text)
				{
					miWindow.MenuItems.RemoveAt(i);
					break;
				}
			}

			// The Window menu is disabled once its last entry is gone, matching its disabled state
			// at startup.
			if(miWindow.MenuItems.Count == 0)
				miWindow.Enabled = false;
		}

		private void miExit_Click(object sender, System.EventArgs e)
		{
			// Runs backwards because each MdiChildren call returns a fresh array that shrinks as
			// windows close. A backward index stays valid as the array shrinks.
			for(int i = this.MdiChildren.Length - 1; i >= 0; i--)
			{
				if(this.MdiChildren[i] is frmDocument)
					this.MdiChildren[i].Close();
			}
			// Closing the main form raises frmMain_Closing, where plugins may still cancel the
			// exit.
			this.Close();
		}

		/// <summary>
		/// Checks and creates the registry entries.
		/// </summary>
		private void CheckRegistry()
		{
			// Any registry failure, for example no write access to HKEY_CLASSES_ROOT, is
			// swallowed, so startup continues without the associations.
			try
			{
				// Check in HKEY_CLASSES_ROOT for the file assoziation
				RegistryKey regKeyClassesRoot = Registry.ClassesRoot;

				// The PCDViewer subtree is written only when it is missing; an existing one,
				// including its command path, is left untouched.
				if(regKeyClassesRoot.OpenSubKey("PCDViewer") == null)
				{
					regKeyClassesRoot.CreateSubKey("PCDViewer");
					//Open the created sub key.
					regKeyClassesRoot=regKeyClassesRoot.OpenSubKey("PCDViewer", true);
					//Set the default value.
					regKeyClassesRoot.SetValue("", "Planet Compound Document Viewer");

					regKeyClassesRoot.CreateSubKey("DefaultIcon");
					regKeyClassesRoot=regKeyClassesRoot.OpenSubKey("DefaultIcon", true);
					regKeyClassesRoot.SetValue("", @Application.ExecutablePath + ",0");

					// Reopened from the root because regKeyClassesRoot now points at DefaultIcon.
					regKeyClassesRoot = Registry.ClassesRoot.OpenSubKey("PCDViewer", true);
					regKeyClassesRoot.CreateSubKey("shell");
					regKeyClassesRoot=regKeyClassesRoot.OpenSubKey("shell", true);
					regKeyClassesRoot.CreateSubKey("open");
					regKeyClassesRoot=regKeyClassesRoot.OpenSubKey("open", true);
					regKeyClassesRoot.SetValue("", "Mit PCDViewer öffnen");
					regKeyClassesRoot.CreateSubKey("command");
					regKeyClassesRoot=regKeyClassesRoot.OpenSubKey("command", true);
					regKeyClassesRoot.SetValue("", @Application.ExecutablePath + " \"%1\"");
				}

				regKeyClassesRoot = Registry.ClassesRoot;
				// The extension is mapped to the PCDViewer key only if it has no entry yet.
				if(regKeyClassesRoot.OpenSubKey(Global.DefaultExtension) == null)
				{
					regKeyClassesRoot.CreateSubKey(Global.DefaultExtension);
					regKeyClassesRoot = regKeyClassesRoot.OpenSubKey(Global.DefaultExtension, true);
					regKeyClassesRoot.SetValue("", "PCDViewer");
				}

				regKeyClassesRoot = Registry.ClassesRoot;
				// CreateSubKey also opens an existing key, so the pcs: protocol entries are
				// rewritten on every start and follow the current executable path.
				regKeyClassesRoot = regKeyClassesRoot.CreateSubKey("pcs");

				regKeyClassesRoot.SetValue("", "URL:pcs Protocol");
				regKeyClassesRoot.SetValue("URL Protocol", "");
				RegistryKey open = regKeyClassesRoot.CreateSubKey(@"DefaultIcon");
				open.SetValue("", @Application.ExecutablePath + ",0");
				open = regKeyClassesRoot.CreateSubKey(@"shell\open\command");
				open.SetValue("", @Application.ExecutablePath + " \"%1\"");

				// create the -create entry

				if(Global.DesignerMode)
				{
					// Adds a folder context-menu verb for the current user. With an extension
					// ".abc" the key is "Createabc", and its command passes the folder as
					// "-create" for CheckParams.
					regKeyClassesRoot = Registry.CurrentUser.OpenSubKey("Software").OpenSubKey("classes", true);

					if(regKeyClassesRoot.OpenSubKey("folder") == null)
					{
						regKeyClassesRoot.CreateSubKey("folder");
					}
					regKeyClassesRoot = regKeyClassesRoot.OpenSubKey("folder", true);

					if(regKeyClassesRoot.OpenSubKey("shell") == null)
					{
						regKeyClassesRoot.CreateSubKey("shell");
					}
					regKeyClassesRoot = regKeyClassesRoot.OpenSubKey("shell", true);

					if(regKeyClassesRoot.OpenSubKey("Create" + Global.DefaultExtension.Replace(".", "")) == null)
					{
						regKeyClassesRoot.CreateSubKey("Create" + Global.DefaultExtension.Replace(".", ""));
					}
					regKeyClassesRoot = regKeyClassesRoot.OpenSubKey("Create" + Global.DefaultExtension.Replace(".", ""), true);

					regKeyClassesRoot.SetValue("", Global.DefaultExtension.Replace(".", "") + " Datei erzeugen");

					if(regKeyClassesRoot.OpenSubKey("command") == null)
					{
						regKeyClassesRoot.CreateSubKey("command");
					}
					regKeyClassesRoot = regKeyClassesRoot.OpenSubKey("command", true);
					regKeyClassesRoot.SetValue("", @Application.ExecutablePath + " -create \"%1\"");
				}

			}
			catch
			{
			}
		}
		
		#endregion

		#region GUI events
		private void frmMain_MdiChildActivate(object sender, System.EventArgs e)
		{

		}

		/// <summary>
		/// The login dialog selects a receiver by SelectedID, and only that receiver's flag is
		/// toggled. The matching Done property becomes true only when all receivers have the flag,
		/// and also when the list is empty.
		/// </summary>
		private void miCheck_Click(object sender, System.EventArgs e)
		{
			if(this.ActiveMdiChild == null)
				return;

			ExportDocument ed = ((frmDocument)this.ActiveMdiChild).Document;
			
			frmLogin fl = new frmLogin(ed);
			if(fl.ShowDialog() == DialogResult.OK)
			{
				if(((MenuItem)sender).Text == "Geprüft")
				{
					// GetType equality accepts only an exact CustomerMemberCollection, not a
					// subclass.
					if(ed.CustomProperties["Receivers"] != null && ed.CustomProperties["Receivers"].Value.GetType() == typeof(CustomerMemberCollection))
					{
						CustomerMemberCollection recis = (CustomerMemberCollection)ed.CustomProperties["Receivers"].Value;
						for(int i = 0; i < recis.Count; i++)
						{
							if(recis[i].ID == fl.SelectedID)
							{
								recis[i].HasChecked = !recis[i].HasChecked;
								break;
							}
						}

						if(ed.CustomProperties["CheckDone"] != null)
						{
							ed.CustomProperties["CheckDone"].Value = true;
							// Example: with three receivers of whom two have checked, the third
							// user's login sets CheckDone to true; a second login by that user
							// toggles it back to false.
							for(int i = 0; i < recis.Count; i++)
							{
								if(!recis[i].HasChecked)
								{
									ed.CustomProperties["CheckDone"].Value = false;
									break;
								}
							}
						}
					}
				}
				else if(((MenuItem)sender).Text == "Genehmigt" && ed.CustomProperties["Receivers"] != null && ed.CustomProperties["Receivers"].Value.GetType() == typeof(CustomerMemberCollection))
				{
					CustomerMemberCollection recis = (CustomerMemberCollection)ed.CustomProperties["Receivers"].Value;
					for(int i = 0; i < recis.Count; i++)
					{
						if(recis[i].ID == fl.SelectedID)
						{
							recis[i].HasPermited = !recis[i].HasPermited;
							break;
						}
					}

					if(ed.CustomProperties["PermissionDone"] != null)
					{
						ed.CustomProperties["PermissionDone"].Value = true;
						for(int i = 0; i < recis.Count; i++)
						{
							if(!recis[i].HasPermited)
							{
								ed.CustomProperties["PermissionDone"].Value = false;
								break;
							}
						}
					}
				}

				// The menu checkmarks are synced right away, since miOptions_Popup only refreshes
				// them the next time the menu opens.
				if(ed.CustomProperties["CheckDone"] != null)
					miCheck.Checked = Convert.ToBoolean(ed.CustomProperties["CheckDone"].Value);
				if(ed.CustomProperties["PermissionDone"] != null)
					miPermission.Checked = Convert.ToBoolean(ed.CustomProperties["PermissionDone"].Value);

				((frmDocument)this.ActiveMdiChild).RefreshViewer();
			}
		}

		private void miNew_Click(object sender, System.EventArgs e)
		{

		}

		/// <summary>
		/// Builds an empty document, marks it blank so miOptions_Popup enables finalizing, releases
		/// it and opens it through OpenFile.
		/// </summary>
		private void miNewEmpty_Click(object sender, System.EventArgs e)
		{
			if(sfd.ShowDialog() == DialogResult.OK)
			{
				if(File.Exists(sfd.FileName))
					File.Delete(sfd.FileName);
				ExportDocument ed = new ExportDocument(sfd.FileName);
				ed.Topic = "UserCreatedFile";
				ed.IsBlankFile = true;
				ed.CustomProperties.Add("UserCreated", "", true, false, "");
				ed.CustomProperties.Add("DesignerVersion", "", Application.ProductVersion, false, "");
				ed.ReleaseDocument();

				OpenFile(sfd.FileName);
			}
		}

		private void miDesigner_Popup(object sender, System.EventArgs e)
		{
			this.miEditProperties.Enabled = (this.ActiveMdiChild != null);
			this.miDefrag.Enabled = (this.ActiveMdiChild != null);
		}

		/// <summary>
		/// Everything is reset first, so a document without CheckDone or PermissionDone leaves
		/// those items disabled and unchecked.
		/// </summary>
		private void miOptions_Popup(object sender, System.EventArgs e)
		{
			this.miCheck.Enabled = false;
			this.miCheck.Checked = false;
			this.miPermission.Enabled = false;
			this.miPermission.Checked = false;
			this.miFinalize.Enabled = false;
			if(this.ActiveMdiChild == null || !(this.ActiveMdiChild is frmDocument))
				return;

			ExportDocument ed = ((frmDocument)this.ActiveMdiChild).Document;
			if(ed.CustomProperties["CheckDone"] != null)
			{
				this.miCheck.Enabled = true;
				this.miCheck.Checked = Convert.ToBoolean(ed.CustomProperties["CheckDone"].Value);
			}
			if(ed.CustomProperties["PermissionDone"] != null)
			{
				this.miPermission.Enabled = true;
				this.miPermission.Checked = Convert.ToBoolean(ed.CustomProperties["PermissionDone"].Value);
			}
			this.miFinalize.Enabled = ed.IsBlankFile;
		}

		private void miFinalize_Click(object sender, System.EventArgs e)
		{
			((frmDocument)this.ActiveMdiChild).Viewer.FinalizeDocument();
		}

		private void miEditProperties_Click(object sender, System.EventArgs e)
		{
			((frmDocument)this.ActiveMdiChild).Viewer.EditSelected();
		}

		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			frmAbout fa = new frmAbout();
			fa.Show();
			fa.BringToFront();
		}

		/// <summary>
		/// Cancelling either dialog does nothing; otherwise the chosen file is copied over the
		/// target and the copy is opened.
		/// </summary>
		private void miNewFromTemplateFile_Click(object sender, System.EventArgs e)
		{
			string filename;

			if(ofd.ShowDialog() == DialogResult.OK)
			{
				filename = ofd.FileName;
			}
			else
			{
				return;
			}

			if(sfd.ShowDialog() == DialogResult.OK)
			{
				File.Copy(filename, sfd.FileName, true);
				OpenFile(sfd.FileName);
			}
		}

		private void miNewFromTemplateWindow_Click(object sender, System.EventArgs e)
		{
			if(sfd.ShowDialog() == DialogResult.OK)
			{
				// the open document is locked, so it is closed while it is copied
				string Filepath = this.ActiveMdiChild.Text;
				// The caption serves as the file path. The original is reopened first and the copy
				// second, so the copy's window is shown last.
				this.ActiveMdiChild.Close();
				File.Copy(Filepath, sfd.FileName, true);
				OpenFile(Filepath);
				OpenFile(sfd.FileName);
			}
		}

		private void miNewFromTemplateWindow_Popup(object sender, System.EventArgs e)
		{
		}

		private void miNewFromTemplate_Popup(object sender, System.EventArgs e)
		{
			miNewFromTemplateWindow.Enabled = (this.ActiveMdiChild != null);
		}

		/// <summary>
		/// Only the contents are deleted, folders recursively; the temp folder itself stays, and
		/// frmMain_Load recreates it if it is missing.
		/// </summary>
		private void frmMain_Closed(object sender, System.EventArgs e)
		{
			if(!Global.ClearTempDir) return;

			string[] dirs = Directory.GetDirectories(Global.TempPath);
			string[] files = Directory.GetFiles(Global.TempPath);
			for(int i = 0; i < dirs.Length; i++)
			{
				Directory.Delete(dirs[i], true);
			}

			for(int i = 0; i < files.Length; i++)
			{
				File.Delete(files[i]);
			}
		}

		private void miDefrag_Click(object sender, System.EventArgs e)
		{
			if(MessageBox.Show("Das optimieren der Datei kann je nach Datenmenge mehrere Minuten in Anspruch nehmen." + Environment.NewLine + "Wollen Sie die Datei nun optimieren?", "Dateigrösse optimieren", MessageBoxButtons.YesNo) == DialogResult.Yes)
			{
				this.Cursor = Cursors.WaitCursor;
				this.SuspendLayout();

				// The caption serves as the file path. After Defrag the window is closed and the
				// file reopened, so it shows the rewritten file.
				string Filepath = this.ActiveMdiChild.Text;
				((frmDocument)this.ActiveMdiChild).Document.Defrag();
				this.ActiveMdiChild.Close();
				this.OpenFile(Filepath);

				this.ResumeLayout(true);
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Progress runs from 0 to 100 per file. With five files the overall bar has a maximum of 5
		/// and gains one step each time a file reaches 100.
		/// </summary>
		private void ed_FileAdding(string Filename, int Progress)
		{
			if(fIP != null && fIP.Visible == true)
			{
				fIP.lblText.Text = Filename + " wird importiert.";
				fIP.pbProgress.Value = Progress;
				if(Progress == 100)
					fIP.pbProgressOverall.Increment(1);
				fIP.BringToFront();
				Application.DoEvents();
			}
		}

		/// <summary>
		/// Every active plugin is asked, and any single false cancels the close.
		/// </summary>
		private void frmMain_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			foreach(IPCSViewerPlugin plugin in PluginManager.Instance.Plugins)
			{
				if(plugin.IsActive && !plugin.OnExit())
					e.Cancel = true;
			}
		}		

		/// <summary>
		/// The menu is rebuilt on each popup, so it follows plugins being switched on or off in the
		/// configuration dialog.
		/// </summary>
		private void miPlugins_Popup(object sender, System.EventArgs e)
		{
			while(this.miPlugins.MenuItems.Count > 2)
			{
				this.miPlugins.MenuItems.RemoveAt(2);
			}

			foreach(IPCSViewerPlugin plugin in PluginManager.Instance.Plugins)
			{
				if(plugin.IsActive)
				{
					if(plugin.MenuEntry != null)
					{
						miPlugins.MenuItems.Add(plugin.MenuEntry);
					}
				}
			}
		}

		private void miPluginsConfig_Click(object sender, System.EventArgs e)
		{
			frmPluginConfig frm = new frmPluginConfig();
			frm.ShowDialog();
		}
		#endregion

		#region Exception handling
		private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e) 
		{
		}

		/// <summary>
		/// Logs the full exception and tells the user the log path; the failed action is abandoned,
		/// but the application keeps running.
		/// </summary>
		private static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
		{
			Logger.Instance.WriteLogEntry(e.Exception.ToString());
			MessageBox.Show("Ein allgemeiner Fehler ist aufgetreten." + System.Environment.NewLine + "Eine ausführliche Fehlerbeschreibung wurde nach \"" + Logger.Path + "\" geloggt.");
		}

		#endregion
	}
}
