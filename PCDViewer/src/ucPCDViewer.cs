/*
 * Hosts a user control that browses an ExportDocument. The left side shows a tree of the
 * document's directories, and also its files when Global.ShowFilesInTree is set. The right side
 * shows a file list for the selected node, plus tabs with a preview in the embedded viewer
 * control, a property listing and an editable comment. Initialize must run first: it stores the
 * document that every handler reads through m_Doc and builds the tree, and each node selection
 * then drives ShowDetails and ShowFiles. While BlankFile is true the user may also drop files in,
 * create, rename and delete entries, edit properties and assign DCC or SSB keys, until
 * FinalizeDocument switches BlankFile off. An optional DisplayFilter prunes tree nodes and list
 * items whose property value is not among the filter's IDs.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using CompoundDocumentExport;
using PlanetFileControl;
namespace PCDViewer
{
	/// <summary>
	/// Summary description for ucPCDViewer.
	/// </summary>
	public class ucPCDViewer : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// The document being shown; null until Initialize runs, and most handlers dereference it
		/// without a null check.
		/// </summary>
		private CompoundDocumentExport.ExportDocument m_Doc;
		private System.Windows.Forms.Panel pnlMain;
		private System.Windows.Forms.Panel pnlTree;
		private System.Windows.Forms.GroupBox grpTree;
		private System.Windows.Forms.Splitter splitterTreeViewer;
		private System.Windows.Forms.TreeView tvTree;
		private System.Windows.Forms.ImageList ilstTree;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tpView;
		private System.Windows.Forms.TabPage tpDetails;
		private System.Windows.Forms.ListView lvDetails;
		private System.Windows.Forms.ColumnHeader chName;
		private System.Windows.Forms.ColumnHeader chValue;
		private System.Windows.Forms.FolderBrowserDialog fbd;
		private System.Windows.Forms.ContextMenu ctxTree;
		private System.Windows.Forms.MenuItem miExtract;
		private AxPLMMVLib.AxPLMMVCtrl plmViewer;
		private System.Windows.Forms.TabPage tpComment;
		private System.Windows.Forms.TextBox txtComment;
		private System.Windows.Forms.MenuItem miSplitExtractStructure;
		private System.Windows.Forms.MenuItem miStructure;
		private System.Windows.Forms.MenuItem miDCC;
		private System.Windows.Forms.MenuItem miSSB;
		private System.Windows.Forms.MenuItem miFilterDCC;
		private System.Windows.Forms.MenuItem miFilterSSB;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem miNoFilter;
		private System.Windows.Forms.MenuItem miFilter;
		private System.Windows.Forms.MenuItem miNewFolder;
		private System.Windows.Forms.MenuItem miDelete;
		private System.Windows.Forms.MenuItem miModify;
		private System.Windows.Forms.MenuItem miRename;
		private System.Windows.Forms.Panel pnlRight;
		private System.Windows.Forms.Panel plnViewer;
		private System.Windows.Forms.Panel pnlFiles;
		private System.Windows.Forms.GroupBox grpFiles;
		private System.Windows.Forms.Splitter splFiles;
		private System.Windows.Forms.ListView lvFiles;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Set by a mouse press on the tree and cleared on release, on leaving the tree or once a
		/// drag starts, so that tvTree_MouseMove starts at most one drag per press.
		/// </summary>
		private bool IsMouseDown;
		/// <summary>
		/// Checked at the start of lvFiles_MouseUp, which returns early while it is true.
		/// </summary>
		private bool IsMouseDownFiles;
		/// <summary>
		/// Active filter, or null for none; FilterTree, FilterFiles and ShowFiles all read it, and
		/// a null value means nothing is removed.
		/// </summary>
		private DisplayFilter m_CurrentFilter;
		/// <summary>
		/// Progress window of the running import; AddItems creates it, and tPar_FileAdding updates
		/// it while it is visible.
		/// </summary>
		private frmImportProgress fIP;
		/// <summary>
		/// Maps a file extension such as ".pdf" to its index in ilstTree, so each extension's icon
		/// is added to the image list once.
		/// </summary>
		private Hashtable ExtensionIcons = new Hashtable();
		private object vm = "";

		public ucPCDViewer()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ucPCDViewer));
			System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem(new string[] {
																													  "afaf"}, -1);
			this.pnlMain = new System.Windows.Forms.Panel();
			this.pnlRight = new System.Windows.Forms.Panel();
			this.plnViewer = new System.Windows.Forms.Panel();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tpView = new System.Windows.Forms.TabPage();
			this.plmViewer = new AxPLMMVLib.AxPLMMVCtrl();
			this.tpDetails = new System.Windows.Forms.TabPage();
			this.lvDetails = new System.Windows.Forms.ListView();
			this.chName = new System.Windows.Forms.ColumnHeader();
			this.chValue = new System.Windows.Forms.ColumnHeader();
			this.tpComment = new System.Windows.Forms.TabPage();
			this.txtComment = new System.Windows.Forms.TextBox();
			this.splFiles = new System.Windows.Forms.Splitter();
			this.pnlFiles = new System.Windows.Forms.Panel();
			this.grpFiles = new System.Windows.Forms.GroupBox();
			this.lvFiles = new System.Windows.Forms.ListView();
			this.ctxTree = new System.Windows.Forms.ContextMenu();
			this.miNewFolder = new System.Windows.Forms.MenuItem();
			this.miExtract = new System.Windows.Forms.MenuItem();
			this.miRename = new System.Windows.Forms.MenuItem();
			this.miDelete = new System.Windows.Forms.MenuItem();
			this.miModify = new System.Windows.Forms.MenuItem();
			this.miSplitExtractStructure = new System.Windows.Forms.MenuItem();
			this.miStructure = new System.Windows.Forms.MenuItem();
			this.miDCC = new System.Windows.Forms.MenuItem();
			this.miSSB = new System.Windows.Forms.MenuItem();
			this.miFilter = new System.Windows.Forms.MenuItem();
			this.miFilterDCC = new System.Windows.Forms.MenuItem();
			this.miFilterSSB = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.miNoFilter = new System.Windows.Forms.MenuItem();
			this.ilstTree = new System.Windows.Forms.ImageList(this.components);
			this.splitterTreeViewer = new System.Windows.Forms.Splitter();
			this.pnlTree = new System.Windows.Forms.Panel();
			this.grpTree = new System.Windows.Forms.GroupBox();
			this.tvTree = new System.Windows.Forms.TreeView();
			this.fbd = new System.Windows.Forms.FolderBrowserDialog();
			this.pnlMain.SuspendLayout();
			this.pnlRight.SuspendLayout();
			this.plnViewer.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.tpView.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.plmViewer)).BeginInit();
			this.tpDetails.SuspendLayout();
			this.tpComment.SuspendLayout();
			this.pnlFiles.SuspendLayout();
			this.grpFiles.SuspendLayout();
			this.pnlTree.SuspendLayout();
			this.grpTree.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlMain
			// 
			this.pnlMain.Controls.Add(this.pnlRight);
			this.pnlMain.Controls.Add(this.splitterTreeViewer);
			this.pnlMain.Controls.Add(this.pnlTree);
			this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlMain.Location = new System.Drawing.Point(0, 0);
			this.pnlMain.Name = "pnlMain";
			this.pnlMain.Size = new System.Drawing.Size(736, 628);
			this.pnlMain.TabIndex = 0;
			// 
			// pnlRight
			// 
			this.pnlRight.Controls.Add(this.plnViewer);
			this.pnlRight.Controls.Add(this.splFiles);
			this.pnlRight.Controls.Add(this.pnlFiles);
			this.pnlRight.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlRight.Location = new System.Drawing.Point(203, 0);
			this.pnlRight.Name = "pnlRight";
			this.pnlRight.Size = new System.Drawing.Size(533, 628);
			this.pnlRight.TabIndex = 2;
			// 
			// plnViewer
			// 
			this.plnViewer.Controls.Add(this.tabControl1);
			this.plnViewer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.plnViewer.Location = new System.Drawing.Point(0, 171);
			this.plnViewer.Name = "plnViewer";
			this.plnViewer.Size = new System.Drawing.Size(533, 457);
			this.plnViewer.TabIndex = 3;
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tpView);
			this.tabControl1.Controls.Add(this.tpDetails);
			this.tabControl1.Controls.Add(this.tpComment);
			this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl1.Location = new System.Drawing.Point(0, 0);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(533, 457);
			this.tabControl1.TabIndex = 2;
			// 
			// tpView
			// 
			this.tpView.Controls.Add(this.plmViewer);
			this.tpView.Location = new System.Drawing.Point(4, 22);
			this.tpView.Name = "tpView";
			this.tpView.Size = new System.Drawing.Size(525, 431);
			this.tpView.TabIndex = 0;
			this.tpView.Text = "Ansicht";
			// 
			// plmViewer
			// 
			this.plmViewer.ContainingControl = this;
			this.plmViewer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.plmViewer.Enabled = true;
			this.plmViewer.Location = new System.Drawing.Point(0, 0);
			this.plmViewer.Name = "plmViewer";
			this.plmViewer.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("plmViewer.OcxState")));
			this.plmViewer.Size = new System.Drawing.Size(525, 431);
			this.plmViewer.TabIndex = 0;
			this.plmViewer.OnPCDRedliningCreated += new AxPLMMVLib._IPLMMVCtrlEvents_OnPCDRedliningCreatedEventHandler(this.plmViewer_OnPCDRedliningCreated);
			// 
			// tpDetails
			// 
			this.tpDetails.Controls.Add(this.lvDetails);
			this.tpDetails.Location = new System.Drawing.Point(4, 22);
			this.tpDetails.Name = "tpDetails";
			this.tpDetails.Size = new System.Drawing.Size(525, 431);
			this.tpDetails.TabIndex = 1;
			this.tpDetails.Text = "Details";
			// 
			// lvDetails
			// 
			this.lvDetails.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						this.chName,
																						this.chValue});
			this.lvDetails.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lvDetails.FullRowSelect = true;
			this.lvDetails.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.lvDetails.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
																					  listViewItem1});
			this.lvDetails.Location = new System.Drawing.Point(0, 0);
			this.lvDetails.MultiSelect = false;
			this.lvDetails.Name = "lvDetails";
			this.lvDetails.Size = new System.Drawing.Size(525, 431);
			this.lvDetails.TabIndex = 0;
			this.lvDetails.View = System.Windows.Forms.View.Details;
			this.lvDetails.Resize += new System.EventHandler(this.lvDetails_Resize);
			// 
			// chName
			// 
			this.chName.Width = 200;
			// 
			// tpComment
			// 
			this.tpComment.Controls.Add(this.txtComment);
			this.tpComment.Location = new System.Drawing.Point(4, 22);
			this.tpComment.Name = "tpComment";
			this.tpComment.Size = new System.Drawing.Size(525, 431);
			this.tpComment.TabIndex = 2;
			this.tpComment.Text = "Kommentar";
			// 
			// txtComment
			// 
			this.txtComment.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtComment.Location = new System.Drawing.Point(0, 0);
			this.txtComment.Multiline = true;
			this.txtComment.Name = "txtComment";
			this.txtComment.Size = new System.Drawing.Size(525, 431);
			this.txtComment.TabIndex = 0;
			this.txtComment.Text = "";
			this.txtComment.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtComment_KeyUp);
			// 
			// splFiles
			// 
			this.splFiles.Dock = System.Windows.Forms.DockStyle.Top;
			this.splFiles.Location = new System.Drawing.Point(0, 168);
			this.splFiles.Name = "splFiles";
			this.splFiles.Size = new System.Drawing.Size(533, 3);
			this.splFiles.TabIndex = 5;
			this.splFiles.TabStop = false;
			// 
			// pnlFiles
			// 
			this.pnlFiles.Controls.Add(this.grpFiles);
			this.pnlFiles.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlFiles.Location = new System.Drawing.Point(0, 0);
			this.pnlFiles.Name = "pnlFiles";
			this.pnlFiles.Size = new System.Drawing.Size(533, 168);
			this.pnlFiles.TabIndex = 4;
			// 
			// grpFiles
			// 
			this.grpFiles.Controls.Add(this.lvFiles);
			this.grpFiles.Dock = System.Windows.Forms.DockStyle.Fill;
			this.grpFiles.Location = new System.Drawing.Point(0, 0);
			this.grpFiles.Name = "grpFiles";
			this.grpFiles.Size = new System.Drawing.Size(533, 168);
			this.grpFiles.TabIndex = 0;
			this.grpFiles.TabStop = false;
			this.grpFiles.Text = "Dateien";
			// 
			// lvFiles
			// 
			this.lvFiles.ContextMenu = this.ctxTree;
			this.lvFiles.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lvFiles.HideSelection = false;
			this.lvFiles.Location = new System.Drawing.Point(3, 16);
			this.lvFiles.Name = "lvFiles";
			this.lvFiles.Size = new System.Drawing.Size(527, 149);
			this.lvFiles.SmallImageList = this.ilstTree;
			this.lvFiles.TabIndex = 0;
			this.lvFiles.View = System.Windows.Forms.View.List;
			this.lvFiles.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tvTree_KeyDown);
			this.lvFiles.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lvFiles_MouseUp);
			this.lvFiles.DragDrop += new System.Windows.Forms.DragEventHandler(this.tvTree_DragDrop);
			this.lvFiles.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.lvFiles_AfterLabelEdit);
			this.lvFiles.DragEnter += new System.Windows.Forms.DragEventHandler(this.lvFiles_DragEnter);
			this.lvFiles.BeforeLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.lvFiles_BeforeLabelEdit);
			this.lvFiles.SelectedIndexChanged += new System.EventHandler(this.lvFiles_SelectedIndexChanged);
			// 
			// ctxTree
			// 
			this.ctxTree.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.miNewFolder,
																					this.miExtract,
																					this.miRename,
																					this.miDelete,
																					this.miModify,
																					this.miSplitExtractStructure,
																					this.miStructure,
																					this.miFilter});
			this.ctxTree.Popup += new System.EventHandler(this.ctxTree_Popup);
			// 
			// miNewFolder
			// 
			this.miNewFolder.Index = 0;
			this.miNewFolder.Text = "Neuer Ordner (Einfg.)";
			this.miNewFolder.Visible = false;
			this.miNewFolder.Click += new System.EventHandler(this.miNewFolder_Click);
			// 
			// miExtract
			// 
			this.miExtract.Index = 1;
			this.miExtract.Text = "Extrahieren";
			this.miExtract.Click += new System.EventHandler(this.miExtract_Click);
			// 
			// miRename
			// 
			this.miRename.Index = 2;
			this.miRename.Text = "Umbennen (F2)";
			this.miRename.Visible = false;
			this.miRename.Click += new System.EventHandler(this.miRename_Click);
			// 
			// miDelete
			// 
			this.miDelete.Index = 3;
			this.miDelete.Text = "Löschen (Entf.)";
			this.miDelete.Visible = false;
			this.miDelete.Click += new System.EventHandler(this.miDelete_Click);
			// 
			// miModify
			// 
			this.miModify.Index = 4;
			this.miModify.Text = "Eigenschaften bearbeiten";
			this.miModify.Visible = false;
			this.miModify.Click += new System.EventHandler(this.miModify_Click);
			// 
			// miSplitExtractStructure
			// 
			this.miSplitExtractStructure.Index = 5;
			this.miSplitExtractStructure.Text = "-";
			this.miSplitExtractStructure.Visible = false;
			// 
			// miStructure
			// 
			this.miStructure.Enabled = false;
			this.miStructure.Index = 6;
			this.miStructure.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this.miDCC,
																						this.miSSB});
			this.miStructure.Text = "In Struktur zuordnen";
			this.miStructure.Visible = false;
			// 
			// miDCC
			// 
			this.miDCC.Index = 0;
			this.miDCC.Text = "DCC";
			this.miDCC.Click += new System.EventHandler(this.miDCC_Click);
			// 
			// miSSB
			// 
			this.miSSB.Index = 1;
			this.miSSB.Text = "SSB";
			this.miSSB.Click += new System.EventHandler(this.miSSB_Click);
			// 
			// miFilter
			// 
			this.miFilter.Index = 7;
			this.miFilter.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.miFilterDCC,
																					 this.miFilterSSB,
																					 this.menuItem2,
																					 this.miNoFilter});
			this.miFilter.Text = "Filtern nach";
			this.miFilter.Visible = false;
			// 
			// miFilterDCC
			// 
			this.miFilterDCC.Enabled = false;
			this.miFilterDCC.Index = 0;
			this.miFilterDCC.Text = "DCC";
			this.miFilterDCC.Click += new System.EventHandler(this.miFilterDCC_Click);
			// 
			// miFilterSSB
			// 
			this.miFilterSSB.Enabled = false;
			this.miFilterSSB.Index = 1;
			this.miFilterSSB.Text = "SSB";
			this.miFilterSSB.Click += new System.EventHandler(this.miFilterSSB_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 2;
			this.menuItem2.Text = "-";
			// 
			// miNoFilter
			// 
			this.miNoFilter.Index = 3;
			this.miNoFilter.Text = "aktive Filter aufheben";
			this.miNoFilter.Click += new System.EventHandler(this.miNoFilter_Click);
			// 
			// ilstTree
			// 
			this.ilstTree.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.ilstTree.ImageSize = new System.Drawing.Size(16, 16);
			this.ilstTree.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilstTree.ImageStream")));
			this.ilstTree.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// splitterTreeViewer
			// 
			this.splitterTreeViewer.Location = new System.Drawing.Point(200, 0);
			this.splitterTreeViewer.Name = "splitterTreeViewer";
			this.splitterTreeViewer.Size = new System.Drawing.Size(3, 628);
			this.splitterTreeViewer.TabIndex = 1;
			this.splitterTreeViewer.TabStop = false;
			// 
			// pnlTree
			// 
			this.pnlTree.Controls.Add(this.grpTree);
			this.pnlTree.Dock = System.Windows.Forms.DockStyle.Left;
			this.pnlTree.Location = new System.Drawing.Point(0, 0);
			this.pnlTree.Name = "pnlTree";
			this.pnlTree.Size = new System.Drawing.Size(200, 628);
			this.pnlTree.TabIndex = 0;
			// 
			// grpTree
			// 
			this.grpTree.Controls.Add(this.tvTree);
			this.grpTree.Dock = System.Windows.Forms.DockStyle.Fill;
			this.grpTree.Location = new System.Drawing.Point(0, 0);
			this.grpTree.Name = "grpTree";
			this.grpTree.Size = new System.Drawing.Size(200, 628);
			this.grpTree.TabIndex = 0;
			this.grpTree.TabStop = false;
			this.grpTree.Text = "Struktur";
			// 
			// tvTree
			// 
			this.tvTree.ContextMenu = this.ctxTree;
			this.tvTree.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tvTree.HideSelection = false;
			this.tvTree.ImageList = this.ilstTree;
			this.tvTree.Location = new System.Drawing.Point(3, 16);
			this.tvTree.Name = "tvTree";
			this.tvTree.Size = new System.Drawing.Size(194, 609);
			this.tvTree.TabIndex = 0;
			this.tvTree.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tvTree_KeyDown);
			this.tvTree.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tvTree_MouseDown);
			this.tvTree.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tvTree_MouseUp);
			this.tvTree.DragOver += new System.Windows.Forms.DragEventHandler(this.tvTree_DragOver);
			this.tvTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvTree_AfterSelect);
			this.tvTree.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.tvTree_BeforeSelect);
			this.tvTree.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.tvTree_AfterLabelEdit);
			this.tvTree.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.tvTree_BeforeCollapse);
			this.tvTree.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.tvTree_BeforeExpand);
			this.tvTree.DragEnter += new System.Windows.Forms.DragEventHandler(this.tvTree_DragEnter);
			this.tvTree.MouseMove += new System.Windows.Forms.MouseEventHandler(this.tvTree_MouseMove);
			this.tvTree.MouseLeave += new System.EventHandler(this.tvTree_MouseLeave);
			this.tvTree.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.tvTree_BeforeLabelEdit);
			this.tvTree.DragDrop += new System.Windows.Forms.DragEventHandler(this.tvTree_DragDrop);
			this.tvTree.Enter += new System.EventHandler(this.tvTree_Enter);
			// 
			// ucPCDViewer
			// 
			this.Controls.Add(this.pnlMain);
			this.Name = "ucPCDViewer";
			this.Size = new System.Drawing.Size(736, 628);
			this.pnlMain.ResumeLayout(false);
			this.pnlRight.ResumeLayout(false);
			this.plnViewer.ResumeLayout(false);
			this.tabControl1.ResumeLayout(false);
			this.tpView.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.plmViewer)).EndInit();
			this.tpDetails.ResumeLayout(false);
			this.tpComment.ResumeLayout(false);
			this.pnlFiles.ResumeLayout(false);
			this.grpFiles.ResumeLayout(false);
			this.pnlTree.ResumeLayout(false);
			this.grpTree.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Must be called before the control is used. It switches the viewer into its PCD file mode
		/// and then rebuilds the tree from the new document.
		/// </summary>
		public void Initialize(CompoundDocumentExport.ExportDocument Document)
		{
			m_Doc = Document;
			plmViewer.PCDFileMode = true;

			LoadDoc();
		}

		#region Properties

		/// <summary>
		/// Gets or sets the current filter.
		/// </summary>
		[ReadOnly(true)]
		public DisplayFilter CurrentFilter
		{
			get
			{
				return m_CurrentFilter;
			}
			set
			{
				m_CurrentFilter = value;
				// Assigning a filter applies it at once by rebuilding the tree and pruning the
				// file list.
				Filter();
			}
		}
		
		/// <summary>
		/// Gets or sets the value that states if the document is modifiable.
		/// </summary>
		[ReadOnly(true)]
		public bool BlankFile
		{
			get
			{
				// With no document loaded the control reports itself as not editable, so edit
				// actions stay hidden.
				if (m_Doc == null)
					return false;
				else
					return m_Doc.IsBlankFile;
			}
			set
			{
				// Without a document there is nothing to flag, so the assignment is silently
				// dropped.
				if (m_Doc == null)
					return;
                m_Doc.IsBlankFile = value;
			}
		}

		/// <summary>
		/// Gets the document.
		/// </summary>
		public CompoundDocumentExport.ExportDocument Document
		{
			get
			{
				return m_Doc;
			}
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// Loads the document.
		/// </summary>
		private void LoadDoc()
		{
			// Drag-and-drop into the tree and the file list is allowed only while the document is
			// still editable.
			tvTree.AllowDrop = BlankFile;
			lvFiles.AllowDrop = BlankFile;

			// The structure assignment and filter menu entries are only shown for an editable
			// document that carries a DCC or SSB tree property; they are never hidden again here.
			if (BlankFile)
			{
				if (m_Doc.CustomProperties.GetPropertyByName("DCCTree") != null || m_Doc.CustomProperties.GetPropertyByName("SSBTree") != null)
				{
					miSplitExtractStructure.Visible = true;
					miStructure.Visible = true;
					miFilter.Visible = true;
				}
			}

			// The tree and the preview are emptied before the null check, so calling this without
			// a document still leaves an empty control.
			tvTree.Nodes.Clear();
			plmViewer.ClearView();
			if (m_Doc == null)
				return;

			// The root node uses image 3 and carries the document itself as its Tag; every other
			// node's Tag is an ExportDirectory or an ExportFile, and the handlers branch on that
			// type.
			TreeNode tRoot = new TreeNode("PCS Datei", 3, 3);
			tRoot.Tag = m_Doc;

			// Directories are added before files, so directories always come first among a node's
			// children; NewFolder and AddItems keep that order when inserting.
			for (int D = 0; D < m_Doc.Directories.Count; D++)
			{
				TreeNode tNode = new TreeNode(m_Doc.Directories[D].DisplayText, 0, 0);
				tNode.Tag = m_Doc.Directories[D];
				LoadSubNodes(tNode, m_Doc.Directories[D]);
				tRoot.Nodes.Add(tNode);
			}
			// Files appear as tree nodes only when this global switch is on; otherwise they are
			// reachable only through the file list.
			if( Global.ShowFilesInTree)
			{
				int iIndex = 1;
				for (int F = 0; F < m_Doc.Files.Count; F++)
				{
					iIndex = GetIconIndex(m_Doc.Files[F]);
					TreeNode tNode = new TreeNode(m_Doc.Files[F].Filename, iIndex, iIndex);
					tNode.Tag = m_Doc.Files[F];
					tRoot.Nodes.Add(tNode);
				}
			}
			// Selecting the root raises AfterSelect, which fills the preview, comment, details and
			// file list for the document.
			tvTree.Nodes.Add(tRoot);
			if (tvTree.Nodes.Count > 0)
				tvTree.SelectedNode = tvTree.Nodes[0];
		}

		/// <summary>
		/// Loads the sub nodes.
		/// </summary>
		/// <param name="PN">The parent node.</param>
		/// <param name="PD">The parent directory.</param>
		private void LoadSubNodes(TreeNode PN, CompoundDocumentExport.ExportDirectory PD)
		{
			// Clears existing children first, so this can refresh a node that already had children
			// (AddItems reuses it when replacing a folder) without duplicating them.
			PN.Nodes.Clear();
			for (int D = 0; D < PD.Directories.Count; D++)
			{
				TreeNode tNode = new TreeNode(PD.Directories[D].DisplayText, 0, 0);
				tNode.Tag = PD.Directories[D];
				LoadSubNodes(tNode, PD.Directories[D]);
				PN.Nodes.Add(tNode);
			}
			if( Global.ShowFilesInTree)
			{
				int iIndex = 1;
				for (int F = 0; F < PD.Files.Count; F++)
				{
					iIndex = GetIconIndex(PD.Files[F]);
					TreeNode tNode = new TreeNode(PD.Files[F].Filename, iIndex, iIndex);
					tNode.Tag = PD.Files[F];
					PN.Nodes.Add(tNode);
				}
			}
		}
		/// <summary>
		/// Caches the icon for the extension of the specified file.
		/// </summary>
		/// <param name="Filepath">The filepath.</param>
		private void CacheIcon(string Filepath)
		{
			// Keyed by extension alone, so two files with the same extension share one icon; a
			// file with no extension uses the empty string as key.
			string sExtension = System.IO.Path.GetExtension(Filepath);

			// Only the first file seen with a given extension is asked for its icon.
			if (ExtensionIcons[sExtension] != null)
				return;
			else
				LoadFileIcon(Filepath);
		}

		/// <summary>
		/// Gets the icon.
		/// </summary>
		/// <param name="File">The file.</param>
		private int GetIconIndex(CompoundDocumentExport.ExportFile File)
		{
			// Same cache as CacheIcon, but for a file inside the document, which has no real path
			// on disk.
			string sExtension = System.IO.Path.GetExtension(File.Filename);

			if (ExtensionIcons[sExtension] != null)
				return (int)(ExtensionIcons[sExtension]);
			else
			{
				// An empty dummy file with the same extension is created in the temp folder so the
				// icon can be read from a real path; it is overwritten each time and not deleted
				// here.
				System.IO.StreamWriter sw = new System.IO.StreamWriter( Global.TempPath + "ExtensionDummy" + sExtension, false );
				sw.Close();
				return LoadFileIcon(Global.TempPath + "ExtensionDummy" + sExtension);
			}
		}

		/// <summary>
		/// Loads the file icon.
		/// </summary>
		/// <param name="Path">The path.</param>
		private int LoadFileIcon(string Path)
		{
			// Index of the image just appended to ilstTree; the tree and the list both use this
			// image list.
			int iIndex = -1;
			string sExtension = System.IO.Path.GetExtension(Path);
			FileTools.FileDetails Details = FileTools.GetFileDetails(Path);

			// A clone of the small image is stored, so the image list holds its own copy.
			ilstTree.Images.Add((System.Drawing.Image)Details.SmallImage.Clone());
			iIndex = ilstTree.Images.Count - 1;

			// Hashtable.Add throws if the extension is already cached, so callers must check the
			// cache first, as CacheIcon and GetIconIndex do.
			ExtensionIcons.Add(sExtension, iIndex);
			sExtension = null;

			return iIndex;
		}

		/// <summary>
		/// Updates the display for properties.
		/// </summary>
		private void UpdatePropertiesDisplay()
		{
			// Rebuilds the detail rows after a property change: the document's global properties
			// first, then those of the current item.
			lvDetails.Items.Clear();
			ShowProperties("Global", m_Doc.CustomProperties);

			// A selection in the file list takes priority over the tree selection; with several
			// files selected, the last one is shown.
			if (lvFiles.SelectedItems.Count > 0)
			{
				ExportFile File = (ExportFile)lvFiles.SelectedItems[lvFiles.SelectedItems.Count - 1].Tag;
				ShowProperties("Dokument", File.CustomProperties);
			}
			else if (tvTree.SelectedNode != null)
			{
				// Exact type comparison, so the root node (tagged with the document) adds no
				// second section.
				if (tvTree.SelectedNode.Tag != null && tvTree.SelectedNode.Tag.GetType() == typeof(ExportDirectory))
				{
					ExportDirectory Directory = (ExportDirectory)tvTree.SelectedNode.Tag;
					ShowProperties("Verzeichnis", Directory.CustomProperties);
				}
				else if (tvTree.SelectedNode.Tag != null && tvTree.SelectedNode.Tag.GetType() == typeof(ExportFile))
				{
					ExportFile File = (ExportFile)tvTree.SelectedNode.Tag;
					ShowProperties("Dokument", File.CustomProperties);
				}
			}
		}

		/// <summary>
		/// Shows the details.
		/// </summary>
		/// <param name="Item">The item.</param>
		private void ShowDetails(CompoundDocumentExport.IExportBaseItem Item)
		{
			// The preview and comment are reset before the null check, so passing null (as
			// lvFiles_MouseUp does for an empty selection) simply blanks them.
			plmViewer.ClearView();
			txtComment.Text = "";

			if (Item == null)
				return;

			// Each item kind is handled by an exact type test; an item of any other type only gets
			// the global property section below.
			if (Item.GetType() == typeof(CompoundDocumentExport.ExportFile))
			{
				ExportFile File = (ExportFile)Item;
				// The viewer loads from disk, so the embedded file is first written to the temp
				// folder under its own file name.
				File.SaveAsFile(Global.TempPath);

				// With redlining attached, the path with ".rml" appended to the file name is
				// loaded instead of the plain file.
				if (File.Redlining == null)
					plmViewer.LoadFile(Global.TempPath + File.Filename, -1, -1);
				else
					plmViewer.LoadFile(Global.TempPath + File.Filename + ".rml", -1, -1);
				txtComment.Text = File.Comment;
			}
			else if (Item.GetType() == typeof(CompoundDocumentExport.ExportDocument))
			{
				ExportDocument Doc = (ExportDocument)Item;
				if (Doc.Frontpage != null)
				{
					// The front page is written to the temp folder under the file-name part of its
					// stored name, then loaded like any other file.
					string sFrontpagePath = Global.TempPath + System.IO.Path.GetFileName(Doc.Frontpage.Filename);
					// A string value is written out as text.
					if (Doc.Frontpage.ValueType == "".GetType())
					{
						System.IO.StreamWriter sw = new System.IO.StreamWriter( sFrontpagePath, false );
						sw.Write(Doc.Frontpage.Value);
						sw.Close();
					}
					else if (Doc.Frontpage.ValueType == typeof(Bitmap) || Doc.Frontpage.ValueType == typeof(Image))
					{
						// written through a stream, whose path handling is the same as for the other files
						using (System.IO.Stream st = System.IO.File.Create(sFrontpagePath))
							((Bitmap)Doc.Frontpage.Value).Save(st, ((Bitmap)Doc.Frontpage.Value).RawFormat);
					}
					else
					{
						// Any other value type gets a placeholder text, so the viewer still has a
						// file to open.
						System.IO.StreamWriter sw = new System.IO.StreamWriter( sFrontpagePath, false );
						sw.Write("Unknown Frontpage object.");
						sw.Close();
					}
					// Loaded after all three branches, so the viewer always receives some front
					// page file when one is set.
					plmViewer.LoadFile(sFrontpagePath, -1, -1);
				}
				txtComment.Text = Doc.Comment;
			}
			else if (Item.GetType() == typeof(CompoundDocumentExport.ExportDirectory))
			{
				ExportDirectory Dir = (ExportDirectory)Item; 
				txtComment.Text = Dir.Comment;
			}
 
			// Details are rebuilt here as well, so a new selection shows its properties without
			// waiting for a property-change event.
			lvDetails.Items.Clear();
			ShowProperties("Global", m_Doc.CustomProperties);
			if (Item != null && Item.GetType() == typeof(CompoundDocumentExport.ExportDirectory))
			{
				ExportDirectory Directory = (ExportDirectory)Item;
				ShowProperties("Verzeichnis", Directory.CustomProperties);
			}
			else if (Item != null && Item.GetType() == typeof(CompoundDocumentExport.ExportFile))
			{
				ExportFile File = (ExportFile)Item;
				ShowProperties("Dokument", File.CustomProperties);
			}
		}

		/// <summary>
		/// Filters this instance.
		/// </summary>
		public void Filter(DisplayFilter Filter)
		{
			// Stores the filter without going through the property setter, then applies it once.
			m_CurrentFilter = Filter;
			FilterTree();
			FilterFiles();
		}

		/// <summary>
		/// Filters this instance.
		/// </summary>
		public void Filter()
		{
			// Reapplies the current filter, for example after the document changed.
			FilterTree();
			FilterFiles();
		}

		/// <summary>
		/// Filters the tree.
		/// </summary>
		private void FilterTree()
		{
			// The tree is rebuilt from the document before pruning, so clearing or changing the
			// filter never depends on nodes removed earlier; with no filter, the fresh tree stays
			// as it is.
			LoadDoc();
			if (m_CurrentFilter == null)
				return;

			// The index only advances when a node is kept, because Remove shifts the following
			// nodes down into slot i.
			int i = 0;
			while (i < tvTree.Nodes.Count)
			{
				// A node whose type is not in ApplyToTypes is kept and its children are searched;
				// a matching directory or file is removed when it lacks the filter property or its
				// value is not in IDs.
				if (tvTree.Nodes[i].Tag != null)
				{
					// Example: with ApplyToTypes holding only ExportFile, the root (document) and
					// every directory are kept and descended into, and only file nodes are tested.
					if (Array.IndexOf(m_CurrentFilter.ApplyToTypes,tvTree.Nodes[i].Tag.GetType()) > -1)
					{
						// A removed directory takes its whole subtree with it, even files that
						// would have matched.
						if (tvTree.Nodes[i].Tag.GetType() == typeof(ExportDirectory))
						{
							if (((ExportDirectory)tvTree.Nodes[i].Tag).CustomProperties[m_CurrentFilter.PropertyName] == null ||
								Array.IndexOf(m_CurrentFilter.IDs, ((ExportDirectory)tvTree.Nodes[i].Tag).CustomProperties[m_CurrentFilter.PropertyName].Value) == -1)
								tvTree.Nodes[i].Remove();
							else
								i++;
						}
						else if (tvTree.Nodes[i].Tag.GetType() == typeof(ExportFile))
						{
							if (((ExportFile)tvTree.Nodes[i].Tag).CustomProperties[m_CurrentFilter.PropertyName] == null ||
								Array.IndexOf(m_CurrentFilter.IDs, ((ExportFile)tvTree.Nodes[i].Tag).CustomProperties[m_CurrentFilter.PropertyName].Value) == -1)
								tvTree.Nodes[i].Remove();
							else
								i++;
						}
						else
						{
							// A node of a listed type other than directory or file, such as the
							// document root, is never removed itself; only its children are
							// filtered.
							FilterSubNodes(tvTree.Nodes[i]);
							i++;
						}
					}
					else
					{
						// Types outside ApplyToTypes are kept and searched for matches further
						// down.
						FilterSubNodes(tvTree.Nodes[i]);
						i++;
					}
				}
				else
				{
					FilterSubNodes(tvTree.Nodes[i]);
					i++;
				}
			}
		}

		/// <summary>
		/// Filters the sub nodes.
		/// </summary>
		/// <param name="TN">The TN.</param>
		private void FilterSubNodes(TreeNode TN)
		{
			// Same rules as FilterTree, applied to one node's children and recursing into each
			// kept child that is not a directory or file of a filtered type.
			int i = 0;
			while (i < TN.Nodes.Count)
			{
				if (TN.Nodes[i].Tag != null)
				{
					// m_CurrentFilter must not be null here; FilterTree only calls this after its
					// own null check.
					if (Array.IndexOf(m_CurrentFilter.ApplyToTypes,TN.Nodes[i].Tag.GetType()) > -1)
					{
						if (TN.Nodes[i].Tag.GetType() == typeof(ExportDirectory))
						{
							if (((ExportDirectory)TN.Nodes[i].Tag).CustomProperties[m_CurrentFilter.PropertyName] == null ||
								Array.IndexOf(m_CurrentFilter.IDs, ((ExportDirectory)TN.Nodes[i].Tag).CustomProperties[m_CurrentFilter.PropertyName].Value) == -1)
								TN.Nodes[i].Remove();
							else
								i++;
						}
						else if (TN.Nodes[i].Tag.GetType() == typeof(ExportFile))
						{
							if (((ExportFile)TN.Nodes[i].Tag).CustomProperties[m_CurrentFilter.PropertyName] == null ||
								Array.IndexOf(m_CurrentFilter.IDs, ((ExportFile)TN.Nodes[i].Tag).CustomProperties[m_CurrentFilter.PropertyName].Value) == -1)
								TN.Nodes[i].Remove();
							else
								i++;
						}
						else
						{
							FilterSubNodes(TN.Nodes[i]);
							i++;
						}
					}
					else
					{
						FilterSubNodes(TN.Nodes[i]);
						i++;
					}
				}
				else
				{
					FilterSubNodes(TN.Nodes[i]);
					i++;
				}
			}
		}

		/// <summary>
		/// Filters the files.
		/// </summary>
		private void FilterFiles()
		{
			// Prunes the list already shown; items are tested by the file's property against the
			// IDs, regardless of ApplyToTypes.
			if (m_CurrentFilter == null)
				return;

			int i = 0;
			ExportFile File;
			// The index only advances for kept items, since removing one shifts the rest down.
			while (i < lvFiles.Items.Count)
			{
				File = ((ExportFile)lvFiles.Items[i].Tag);
				// Example: with PropertyName "DCCKey" and IDs {5, 7}, a file whose DCCKey value is
				// 7 stays, while one with 3 or with no DCCKey property is removed.
				if (File.CustomProperties[m_CurrentFilter.PropertyName] == null ||
					Array.IndexOf(m_CurrentFilter.IDs, File.CustomProperties[m_CurrentFilter.PropertyName].Value) == -1)
					lvFiles.Items[i].Remove();
				else
					i++;
			}
		}

		/// <summary>
		/// Shows the files.
		/// </summary>
		private void ShowFiles()
		{
			// Rebuilds the list from the selected node's direct files only; subdirectories are not
			// listed.
			lvFiles.Items.Clear();
			if (tvTree.SelectedNode == null || tvTree.SelectedNode.GetType() == typeof(ExportFile))
				return;

			IExportParentItem PItem = (IExportParentItem)tvTree.SelectedNode.Tag;

			ListViewItem lvItem;
			for (int i = 0; i < PItem.Files.Count; i++)
			{
				// The filter is applied while building, with the same test as FilterFiles, so a
				// refreshed list stays filtered.
				if (m_CurrentFilter == null ||
					(PItem.Files[i].CustomProperties[m_CurrentFilter.PropertyName] != null &&
					Array.IndexOf(m_CurrentFilter.IDs, PItem.Files[i].CustomProperties[m_CurrentFilter.PropertyName].Value) > -1))
				{
					lvItem = new ListViewItem(PItem.Files[i].Filename);
					// Icons come from the per-extension cache, which may create a dummy temp file
					// for an extension not seen before.
					lvItem.ImageIndex = GetIconIndex(PItem.Files[i]);
					lvItem.Tag = PItem.Files[i];
					lvFiles.Items.Add(lvItem);
				}
			}
		}

		/// <summary>
		/// Shows the properties.
		/// </summary>
		/// <param name="Header">The header.</param>
		/// <param name="Properties">The properties.</param>
		private void ShowProperties(string Header, CompoundDocumentExport.PropertyCollection Properties)
		{
			// Name of the last category heading written, so a heading is added once per category.
			string sCategory = "";
			// Section header row, for example "Global", "Verzeichnis" or "Dokument", in bold on
			// gray with an empty value cell.
			ListViewItem lvItem = new ListViewItem(Header);
			lvItem.BackColor = Color.LightGray;
			lvItem.SubItems.Add("");
			lvItem.Font = new Font("Verdana",8.25f,FontStyle.Bold);
			lvDetails.Items.Add(lvItem);

			// Collects the distinct categories of visible properties only; invisible properties
			// are never listed.
			ArrayList al = new ArrayList();
			for (int i = 0 ; i < Properties.Count ; i++)
				if (Properties[i].Visible)
					if (!al.Contains(Properties[i].Category))
						 al.Add(Properties[i].Category);

			// Categories are shown in sorted order; within a category, properties keep their
			// collection order.
			al.Sort();

			for (int i = 0 ; i < al.Count ; i++)
			{
				for (int j = 0 ; j < Properties.Count ; j++)
				{
					if (Properties[j].Visible)
					{
						if (al[i].ToString() == Properties[j].Category)
						{
							// The outer loop walks categories in order and the inner loop picks
							// that category's properties, so each category heading is emitted
							// exactly once before its first property.
							if (sCategory != Properties[j].Category)
							{
								lvItem = new ListViewItem(Properties[j].Category);
								lvItem.BackColor = Color.LightCyan;
								lvItem.SubItems.Add("");
								lvItem.Font = new Font("Verdana",8.25f,FontStyle.Bold);
								lvDetails.Items.Add(lvItem);

								sCategory = Properties[j].Category;
								// Placeholder only; every branch below replaces it before it is
								// added.
								lvItem = new ListViewItem();
							}

							// Customer member values are expanded into a bold name row followed by
							// company, division, email, phone and fax rows; the title is only
							// prefixed when it is non-empty.
							if (Properties[j].Value.GetType() == typeof(CustomerInformationLib.CustomerMemberCollection))
							{
								CustomerInformationLib.CustomerMemberCollection cmc = (CustomerInformationLib.CustomerMemberCollection)Properties[j].Value;
								for (int c = 0; c < cmc.Count; c++)
								{
									lvItem = new ListViewItem((cmc[c].Title.Length > 0 ? cmc[c].Title + " " : "") + cmc[c].FirstName + " " + cmc[c].Surname); 
									lvItem.BackColor = Color.LightCyan;
									lvItem.SubItems.Add("");
									lvItem.Font = new Font("Verdana",8.25f,FontStyle.Bold);
									lvDetails.Items.Add(lvItem);

									lvItem = new ListViewItem("Firma:");
									lvItem.SubItems.Add(cmc[c].CustomerMainInformations.Name);
									lvDetails.Items.Add(lvItem);

									lvItem = new ListViewItem("Abteilung:");
									lvItem.SubItems.Add(cmc[c].DivisionData.Description); 
									lvDetails.Items.Add(lvItem);

									lvItem = new ListViewItem("Email:");
									lvItem.SubItems.Add(cmc[c].ContactData.Email); 
									lvDetails.Items.Add(lvItem);

									lvItem = new ListViewItem("Telefon:");
									lvItem.SubItems.Add(cmc[c].ContactData.Phone); 
									lvDetails.Items.Add(lvItem);

									lvItem = new ListViewItem("Fax:");
									lvItem.SubItems.Add(cmc[c].ContactData.Fax); 
									lvDetails.Items.Add(lvItem);
								}
							}
							else if (Properties[j].Value.GetType() == typeof(CustomerInformationLib.CustomerMember))
							{
								CustomerInformationLib.CustomerMember cm = (CustomerInformationLib.CustomerMember)Properties[j].Value;
								lvItem = new ListViewItem((cm.Title.Length > 0 ? cm.Title + " " : "") + cm.FirstName + " " + cm.Surname); 
								lvItem.BackColor = Color.LightCyan;
								lvItem.SubItems.Add("");
								lvItem.Font = new Font("Verdana",8.25f,FontStyle.Bold);
								lvDetails.Items.Add(lvItem);

								lvItem = new ListViewItem("Firma:");
								lvItem.SubItems.Add(cm.CustomerMainInformations.Name);
								lvDetails.Items.Add(lvItem);

								lvItem = new ListViewItem("Abteilung:");
								lvItem.SubItems.Add(cm.DivisionData.Description); 
								lvDetails.Items.Add(lvItem);

								lvItem = new ListViewItem("Email:");
								lvItem.SubItems.Add(cm.ContactData.Email); 
								lvDetails.Items.Add(lvItem);

								lvItem = new ListViewItem("Telefon:");
								lvItem.SubItems.Add(cm.ContactData.Phone); 
								lvDetails.Items.Add(lvItem);

								lvItem = new ListViewItem("Fax:");
								lvItem.SubItems.Add(cm.ContactData.Fax); 
								lvDetails.Items.Add(lvItem);
							}
							else if (Properties[j].Value.GetType().ToString().EndsWith("[]"))
							{
								// Array values are joined into one cell with ", " after every
								// element, so {1, 2} shows as "1, 2, ".
								Array Values = (Array)Properties[j].Value;
								string sValues = "";
								// An element of null would throw on ToString.
								for (int l = 0; l < Values.Length; l++)
									sValues += Values.GetValue(l).ToString() + ", ";

								lvItem = new ListViewItem(Properties[j].DisplayText);
								lvItem.SubItems.Add(sValues);
								lvDetails.Items.Add(lvItem);
							}
							else
							{
								// Any other value is shown through its ToString; a null Value
								// would throw at the GetType checks above.
								lvItem = new ListViewItem(Properties[j].DisplayText);
								lvItem.SubItems.Add(Properties[j].Value.ToString());
								lvDetails.Items.Add(lvItem);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Closes an editable document for good after the user confirms; nothing happens when it is
		/// already closed.
		/// </summary>
		public void FinalizeDocument()
		{
			// Only an editable document can be closed.
			if (!BlankFile)
				return;

			// Answering No leaves the document editable.
			if (System.Windows.Forms.MessageBox.Show("Nach dem Abschliessen der Datei sind keine weiteren Änderungen an ihr möglich." + System.Environment.NewLine +
				"Sind Sie sicher das Sie die Datei abschliessen möchten?", "Datei wirklich abschliessen?", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No)
				return;

			// When the document has a "Receivers" property, closing also needs the login dialog to
			// end with OK; otherwise it is closed as soon as the user confirms.
			if (m_Doc.CustomProperties["Receivers"] != null)
			{
				frmLogin Login = new frmLogin(m_Doc);
				if (Login.ShowDialog() == System.Windows.Forms.DialogResult.OK)
					BlankFile = false;
			}
			else
				BlankFile = false;

			// If the login was cancelled BlankFile is still true, so these lines then keep the
			// editing features in place.
			tvTree.AllowDrop = lvFiles.AllowDrop = BlankFile;
			miStructure.Visible = BlankFile;
		}

		/// <summary>
		/// Deletes the selected.
		/// </summary>
		public void DeleteSelected()
		{
			// Deleting selected list files takes priority over deleting the selected tree node.
			if (lvFiles.SelectedItems.Count > 0)
			{
				if (tvTree.SelectedNode == null || tvTree.SelectedNode.Tag.GetType() == typeof(ExportFile))
					return;

				// Always removes item 0, because removing a list item also drops it from
				// SelectedItems, which ends the loop once the selection is empty.
				while (lvFiles.SelectedItems.Count > 0)
				{
					ExportFile File = (ExportFile)lvFiles.SelectedItems[0].Tag;
					if (tvTree.SelectedNode.Tag.GetType() == typeof(ExportDirectory))
						((ExportDirectory)tvTree.SelectedNode.Tag).RemoveFile(File.Filename);
					else
						((ExportDocument)tvTree.SelectedNode.Tag).RemoveFile(File.Filename);
					// Files are removed from their parent by file name, then from the list; no
					// matching tree node is removed, even when files are also shown in the tree.
					lvFiles.SelectedItems[0].Remove();
				}
			}
			else if (tvTree.SelectedNode != null)
			{
				// The root has no parent and is never deleted.
				if (tvTree.SelectedNode.Parent == null)
					return;
				// The entry is removed from the parent's model by name (DisplayText for
				// directories, Filename for files) before its node leaves the tree.
				if (tvTree.SelectedNode.Parent.Tag.GetType() == typeof(ExportDirectory))
				{
					if (tvTree.SelectedNode.Tag.GetType() == typeof(ExportDirectory))
						((ExportDirectory)tvTree.SelectedNode.Parent.Tag).RemoveDirectory(((ExportDirectory)tvTree.SelectedNode.Tag).DisplayText);
					else if (tvTree.SelectedNode.Tag.GetType() == typeof(ExportFile))
						((ExportDirectory)tvTree.SelectedNode.Parent.Tag).RemoveFile(((ExportFile)tvTree.SelectedNode.Tag).Filename);
				}
				else if (tvTree.SelectedNode.Parent.Tag.GetType() == typeof(ExportDocument))
				{
					if (tvTree.SelectedNode.Tag.GetType() == typeof(ExportDirectory))
						((ExportDocument)tvTree.SelectedNode.Parent.Tag).RemoveDirectory(((ExportDirectory)tvTree.SelectedNode.Tag).DisplayText);
					else if (tvTree.SelectedNode.Tag.GetType() == typeof(ExportFile))
						((ExportDocument)tvTree.SelectedNode.Parent.Tag).RemoveFile(((ExportFile)tvTree.SelectedNode.Tag).Filename);
				}
				// The node is removed even when neither type test above matched.
				tvTree.SelectedNode.Remove();
			}
		}

		/// <summary>
		/// Adds a new folder choosen by the user.
		/// </summary>
		public void NewFolder()
		{
			// New folders can only be created under the document root or a directory, never under
			// a file.
			if (tvTree.SelectedNode == null || tvTree.SelectedNode.Tag.GetType() == typeof(CompoundDocumentExport.ExportFile))
				return;

			// Picks the first free name: "Neuer Ordner" when it is unused, otherwise "Neuer
			// Ordner2", "Neuer Ordner3" and so on.
			string sName = "Neuer Ordner";

			// Example: if "Neuer Ordner" and "Neuer Ordner2" exist, the first pass sees the letter
			// 'r' at the end and appends "2"; the second pass sees '2', parses the rest after
			// removing the base text as 2, and yields "Neuer Ordner3".
			if (tvTree.SelectedNode.Tag.GetType() == typeof(CompoundDocumentExport.ExportDirectory))
			{
				while (((ExportDirectory)tvTree.SelectedNode.Tag).Directories[sName] != null)
				{
					// Only the last character decides whether a counter already exists.
					if (Char.IsNumber(sName[sName.Length - 1]))
					{
						int i = Convert.ToInt32(sName.Replace("Neuer Ordner", ""));
						sName = "Neuer Ordner" + ++i;
					}
					else
						sName = sName + "2";
				}
			}
			else if (tvTree.SelectedNode.Tag.GetType() == typeof(CompoundDocumentExport.ExportDocument))
			{
				while (((ExportDocument)tvTree.SelectedNode.Tag).Directories[sName] != null)
				{
					if (Char.IsNumber(sName[sName.Length - 1]))
					{
						int i = Convert.ToInt32(sName.Replace("Neuer Ordner", ""));
						sName = "Neuer Ordner" + ++i;
					}
					else
						sName = sName + "2";
				}
			}

			// Folders made here are marked with the "UserCreated" property, as are items added
			// through AddItems.
			PropertyCollection Props = new PropertyCollection();
			Props.Add("UserCreated", "", true, false, "");
			CompoundDocumentExport.ExportDirectory Directory = null;

			if (tvTree.SelectedNode.Tag.GetType() == typeof(CompoundDocumentExport.ExportDirectory))
				Directory = ((ExportDirectory)tvTree.SelectedNode.Tag).AddDirectory(sName, Props);
			else if (tvTree.SelectedNode.Tag.GetType() == typeof(CompoundDocumentExport.ExportDocument))
				Directory = ((ExportDocument)tvTree.SelectedNode.Tag).AddDirectory(sName, Props);

			if (Directory != null)
			{
				TreeNode tNode = new TreeNode(Directory.DisplayText, 0, 0);
				tNode.Tag = Directory;

				// Searches backwards for the last directory child so the new folder is inserted
				// right after it; this keeps directories ahead of files.
				int iIndex = tvTree.SelectedNode.Nodes.Count - 1;
				while (iIndex > -1)
				{
					if (tvTree.SelectedNode.Nodes[iIndex].Tag.GetType() == typeof(CompoundDocumentExport.ExportDirectory))
						break;
					iIndex--;
				}
				// Example: children [Dir, Dir, File] stop the search at index 1, so the folder
				// goes in at 2; with no directory children, -1 becomes 0 and the folder goes
				// first.
				iIndex++;
				tvTree.SelectedNode.Nodes.Insert(iIndex, tNode);
			}
		}

		/// <summary>
		/// Renames the selected.
		/// </summary>
		public void RenameSelected()
		{
			// Label editing is turned on just for this edit; the AfterLabelEdit and
			// BeforeLabelEdit handlers switch it off again.
			if (lvFiles.SelectedItems.Count > 0 && BlankFile)
			{
				// With several files selected, the last selected one is renamed.
				lvFiles.LabelEdit = true;
				lvFiles.SelectedItems[lvFiles.SelectedItems.Count - 1].BeginEdit();
			}
			else if (tvTree.SelectedNode != null && BlankFile)
			{
				tvTree.LabelEdit = true;
				tvTree.SelectedNode.BeginEdit();
			}
		}

		/// <summary>
		/// Opens the shared property editor in Global, for every selected file when the list has a
		/// selection, otherwise for the tree node; nothing happens when the document is closed.
		/// </summary>
		public void EditSelected()
		{
			if (lvFiles.SelectedItems.Count > 0 && BlankFile)
			{
				// The array has the same order as SelectedItems.
				CompoundDocumentExport.IExportBaseItem[] Items = new CompoundDocumentExport.IExportBaseItem[lvFiles.SelectedItems.Count];
				for (int i = 0; i < Items.Length; i++)
				{
					Items[i] = (CompoundDocumentExport.IExportBaseItem)lvFiles.SelectedItems[i].Tag;
				}
				Global.EditProperties.LoadItems(Items);
				Global.EditProperties.Show();
			}
			else if (tvTree.SelectedNode != null && BlankFile)
			{
				Global.EditProperties.LoadItem((IExportBaseItem)tvTree.SelectedNode.Tag);
				Global.EditProperties.Show();
			}
		}

		/// <summary>
		/// Finds the node whose Tag is the same object reference as Tag; null as Parent means the
		/// root.
		/// </summary>
		private TreeNode GetNodeByTag(TreeNode Parent, object Tag, bool Recursive)
		{
			// Throws when the tree is empty, since the root is read unconditionally.
			if (Parent == null)
				Parent = this.tvTree.Nodes[0];

			TreeNode N = null;

			// Direct children are checked before any recursion, so a match one level down is
			// preferred over a deeper one.
			for (int i = 0; i < Parent.Nodes.Count; i++)
			if (Parent.Nodes[i].Tag == Tag)
			{
				N = Parent.Nodes[i];
				return N;
			}

			// With Recursive false only direct children are searched; AddItems uses that to find
			// the node of an entry it is replacing.
			if (Recursive)
				for (int i = 0; i < Parent.Nodes.Count; i++)
				{
					N = this.GetNodeByTag(Parent.Nodes[i], Tag, Recursive);
					if (N != null)
						return N;
				}

			return N;
		}

		/// <summary>
		/// Returns the first file list item whose text equals Text exactly (case-sensitive), or
		/// null when there is none.
		/// </summary>
		private ListViewItem GetListViewItemByText(string Text)
		{
			for (int i = 0; i < this.lvFiles.Items.Count; i++)
			if (this.lvFiles.Items[i].Text.Equals(Text))
			{
				return this.lvFiles.Items[i];
			}
			return null;
		}

		/// <summary>
		/// Imports dropped file-system paths into the directory or document of the selected tree
		/// node, showing progress, and then refreshes the file list.
		/// </summary>
		private void AddItems(string[] Paths)
		{
			if (tvTree.SelectedNode == null)
				return;

			// Paths is null when the dropped data holds no file list; the method then only
			// refreshes the file list.
			if (Paths != null)
			{
				this.fIP = new frmImportProgress();
				fIP.lblText.Text = "Importiere Dateien...";
				fIP.pbProgressOverall.Value = 0;
				// The overall bar counts files across all paths, including those inside dropped
				// folders; tPar_FileAdding moves it one step per finished file.
				fIP.pbProgressOverall.Maximum = Global.GetFileCountFromMultiple(Paths);
				fIP.pbProgressOverall.Step = 1;
				fIP.pbProgress.Maximum = 100;
				fIP.Show();
				fIP.BringToFront();
				// Lets the progress window paint before the import blocks the UI thread.
				Application.DoEvents();
				CompoundDocumentExport.PropertyCollection pc;
				// The target is taken once from the selected node; the node's Tag must be a
				// directory or the document for this cast to succeed.
				IExportParentItem tPar = (IExportParentItem)tvTree.SelectedNode.Tag;
                // Subscribed for the whole loop and removed after it, so progress reports reach
                // the window while each file is added.
                tPar.FileAdding += tPar_FileAdding;
       
				for (int i = 0; i < Paths.Length; i++)
				{
					fIP.pbProgress.Value = 0;
					// Set when the user agrees to replace an existing entry; it decides below
					// whether an existing node is reused or a new one is added.
					bool boolOverwrite = false;
					string sPath = (string)Paths.GetValue(i);
					string sName = System.IO.Path.GetFileName(sPath);
					// Folders and files take different paths: a folder is added with its whole
					// content and gets its subtree from LoadSubNodes.
					bool boolIsFolder = System.IO.Directory.Exists(sPath);
					TreeNode treeNode = new TreeNode(sName, 1, 1);
					// Defaults 
					pc = new PropertyCollection();
					pc.Add("UserCreated", "", true, false, "");
					// Structure keys start at -1 and are only added when the document carries the
					// matching structure tree.
					if (m_Doc.CustomProperties["DCCTree"] != null)
						pc.Add("DCCKey", "", -1, false, "");
					if (m_Doc.CustomProperties["SSBTree"] != null)
						pc.Add("SSBKey", "", -1, false, "");

					if (tvTree.SelectedNode.Tag.GetType() == typeof(CompoundDocumentExport.ExportDirectory))
					{
						CompoundDocumentExport.ExportDirectory tParDir = (CompoundDocumentExport.ExportDirectory)tvTree.SelectedNode.Tag;

						if (boolIsFolder)
						{
							// Name clash: Yes reuses the existing node for the replacement, while
							// No skips this path entirely with continue.
							if (tParDir.Directories[sName] != null)
							{
								if (System.Windows.Forms.MessageBox.Show("Ein Ordner mit diesem Namen existiert bereits." + System.Environment.NewLine + 
									"Wollen Sie ihn ersetzen?", "Ordner ersetzen?", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
								{
									boolOverwrite = true;
									// Direct children only, since the clashing entry lives right
									// under the selected node.
									treeNode = GetNodeByTag(tvTree.SelectedNode, tParDir.Directories[sName], false);
								}
								else
									continue;
							}
							else
							{
								treeNode.ImageIndex = 0;
								treeNode.SelectedImageIndex = 0;
							}
							// The folder is read from disk, and the node is then filled from the
							// directory now stored under that name.
							treeNode.Tag = tParDir.AddDirectory(Paths[i].ToString(), null, pc);
							LoadSubNodes(treeNode, tParDir.Directories[sName]);
						}
						else
						{
							// The icon is cached from the real source file, so later lookups for
							// this extension need no dummy file.
							CacheIcon(Paths[i].ToString());
							if (tParDir.Files[sName] != null)
							{
								if (System.Windows.Forms.MessageBox.Show("Eine Datei mit diesem Namen existiert bereits." + System.Environment.NewLine + 
									"Wollen Sie sie ersetzen?", "Datei ersetzen?", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
								{
									boolOverwrite = true;
								}
								else
									continue;
							}
							// The file is added in both cases; on replacement the existing tree
							// node is retargeted to the new file object.
							CompoundDocumentExport.ExportFile tFile = tParDir.AddFile(Paths[i].ToString(), pc);
							if( Global.ShowFilesInTree )
							{
								// The existing node is looked up by the current entry of that
								// name, which at this point refers to the new file object.
								if (boolOverwrite)
									treeNode = GetNodeByTag(tvTree.SelectedNode, tParDir.Files[sName], false);
								treeNode.Tag = tFile;
								treeNode.ImageIndex = GetIconIndex((CompoundDocumentExport.ExportFile)treeNode.Tag);
								treeNode.SelectedImageIndex = treeNode.ImageIndex;
							}
						}
					}
					else
					{
						CompoundDocumentExport.ExportDocument tDoc = (CompoundDocumentExport.ExportDocument)tvTree.SelectedNode.Tag;

						if (boolIsFolder)
						{
							if (tDoc.Directories[sName] != null)
							{
								if (System.Windows.Forms.MessageBox.Show("Ein Ordner mit diesem Namen existiert bereits." + System.Environment.NewLine + 
									"Wollen Sie ihn ersetzen?", "Ordner ersetzen?", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
								{
									boolOverwrite = true;
									treeNode = GetNodeByTag(tvTree.SelectedNode, tDoc.Directories[sName], false);
								}
								else
									continue;
							}
							else
							{
								treeNode.ImageIndex = 0;
								treeNode.SelectedImageIndex = 0;
							}
							treeNode.Tag = tDoc.AddDirectory(Paths[i].ToString(), null, pc);
							LoadSubNodes(treeNode, tDoc.Directories[sName]);
						}
						else
						{
							CacheIcon(Paths[i].ToString());
							if (tDoc.Files[sName] != null)
							{
								if (System.Windows.Forms.MessageBox.Show("Eine Datei mit diesem Namen existiert bereits." + System.Environment.NewLine + 
									"Wollen Sie sie ersetzen?", "Datei ersetzen?", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
								{
									boolOverwrite = true;
								}
								else
									continue;
							}
							CompoundDocumentExport.ExportFile tFile = tDoc.AddFile(Paths[i].ToString(), pc);
							if( Global.ShowFilesInTree )
							{
								if (boolOverwrite)
									treeNode = GetNodeByTag(tvTree.SelectedNode, tDoc.Files[sName], false);
								treeNode.Tag = tFile;
								treeNode.ImageIndex = GetIconIndex((CompoundDocumentExport.ExportFile)treeNode.Tag);
								treeNode.SelectedImageIndex = treeNode.ImageIndex;
							}
						}
					}
					// New nodes are attached here; replaced entries already have a node in the
					// tree.
					if (!boolOverwrite )
					{
						if (!boolIsFolder)
						{
							if( Global.ShowFilesInTree )
								tvTree.SelectedNode.Nodes.Add(treeNode);
						}
						else
						{
							// Same insertion rule as NewFolder: a folder goes right after the last
							// directory child, ahead of all files.
							int iIndex = tvTree.SelectedNode.Nodes.Count - 1;
							while (iIndex > -1)
							{
								if (tvTree.SelectedNode.Nodes[iIndex].Tag.GetType() == typeof(CompoundDocumentExport.ExportDirectory))
									break;
								iIndex--;
							}
							iIndex++;
							tvTree.SelectedNode.Nodes.Insert(iIndex, treeNode);
						}
					}
				}
    			// Unsubscribed by a new delegate for the same method, which matches the one added
    			// before the loop.
    			tPar.FileAdding -= new CompoundDocumentExport.Global.FileAddingDelegate(tPar_FileAdding);
				fIP.Close();
			}
			ShowFiles();
		}

		/// <summary>
		/// Expanded directory nodes show image 2 and collapsed ones image 0; the root has no parent
		/// and keeps its own image 3.
		/// </summary>
		private void tvTree_BeforeExpand(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
		{
			if (e.Node.Parent != null)
			{
				e.Node.ImageIndex = 2;
				e.Node.SelectedImageIndex = 2;
			}
		}

		private void tvTree_BeforeCollapse(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
		{
			if (e.Node.Parent != null)
			{
				e.Node.ImageIndex = 0;
				e.Node.SelectedImageIndex = 0;
			}
		}

		/// <summary>
		/// Reacts to a new tree selection by watching its properties for changes, refreshing an
		/// open property editor, showing the item and listing its files.
		/// </summary>
		private void tvTree_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			CompoundDocumentExport.IExportBaseItem tItem =(CompoundDocumentExport.IExportBaseItem) e.Node.Tag;
			// Paired with the removal in tvTree_BeforeSelect, which runs first for the same node,
			// so reselecting a node does not stack handlers.
			tItem.CustomProperties.PropertyChanged += new PropertyCollection.PropertyChangedDelegate(CustomProperties_PropertyChanged);
			// The shared property editor is only refreshed while it is open.
			if (Global.EditProperties.Visible)
			{
				Global.EditProperties.AllowEdit = tItem.AllowModify;
				Global.EditProperties.LoadItem(tItem);
			}
			ShowDetails(tItem);
			// A selected file has no files of its own, so the list is only rebuilt for the
			// document or a directory.
			if (tItem.GetType() != typeof(ExportFile))
				ShowFiles();
		}

		/// <summary>
		/// Runs before AfterSelect for the node about to be selected and removes any handler left
		/// on it.
		/// </summary>
		private void tvTree_BeforeSelect(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
		{
			if (e.Node == null || e.Node.Tag == null)
				return;

			CompoundDocumentExport.IExportBaseItem tItem =(CompoundDocumentExport.IExportBaseItem) e.Node.Tag;
			// Removing through a new delegate works because delegates compare equal by target and
			// method.
			tItem.CustomProperties.PropertyChanged -= new PropertyCollection.PropertyChangedDelegate(CustomProperties_PropertyChanged);
		}

		private void lvDetails_Resize(object sender, System.EventArgs e)
		{
			// The value column takes the remaining width; for example, a 525 pixel wide list with
			// a 200 pixel name column gives 525 - 208 = 317.
			chValue.Width = lvDetails.Width - (chName.Width + 8);
		}

		/// <summary>
		/// Resets the shared context menu every time it opens, then enables entries according to
		/// the control it opened over and the rights of the selected items.
		/// </summary>
		private void ctxTree_Popup(object sender, System.EventArgs e)
		{
			// Editing entries are shown only for an editable document and start disabled, so only
			// the rules below can enable them.
			miExtract.Enabled = false;
			miDelete.Visible = BlankFile;
			miDelete.Enabled = false;
			miNewFolder.Visible = BlankFile;
			miNewFolder.Enabled = false;
			miModify.Visible = BlankFile;
			miModify.Enabled = false;
			miRename.Visible = BlankFile;
			miRename.Enabled = false;

			// The menu is shared by the tree and the file list; SourceControl tells which one
			// opened it.
			if (ctxTree.SourceControl.Name == "tvTree")
			{
				// Structure assignment needs a file node; each key entry also needs the document's
				// tree and the file's matching key property.
				miStructure.Enabled = tvTree.SelectedNode != null && tvTree.SelectedNode.Tag.GetType() == typeof(ExportFile);
				miDCC.Enabled = (m_Doc.CustomProperties["DCCTree"] != null && m_Doc.CustomProperties["DCCTree"].Value != null) &&
					tvTree.SelectedNode != null && tvTree.SelectedNode.Tag.GetType() == typeof(ExportFile) && ((ExportFile)tvTree.SelectedNode.Tag).CustomProperties["DCCKey"] != null;
				miSSB.Enabled = (m_Doc.CustomProperties["SSBTree"] != null && m_Doc.CustomProperties["SSBTree"].Value != null) &&
					tvTree.SelectedNode != null && tvTree.SelectedNode.Tag.GetType() == typeof(ExportFile) && ((ExportFile)tvTree.SelectedNode.Tag).CustomProperties["SSBKey"] != null;
				miFilterDCC.Enabled = (m_Doc.CustomProperties["DCCTree"] != null && m_Doc.CustomProperties["DCCTree"].Value != null);
				miFilterSSB.Enabled = (m_Doc.CustomProperties["SSBTree"] != null && m_Doc.CustomProperties["SSBTree"].Value != null);

				if (tvTree.SelectedNode != null)
				{
					miExtract.Enabled = true;
					if (tvTree.SelectedNode.Tag.GetType() == typeof(ExportFile))
					{
						ExportFile File = (ExportFile)tvTree.SelectedNode.Tag;
						miDelete.Enabled = File.AllowDelete;
						miModify.Enabled = File.AllowModify;
						miRename.Enabled = File.AllowModify;

					}
					else if (tvTree.SelectedNode.Tag.GetType() == typeof(ExportDirectory))
					{
						ExportDirectory Dir = (ExportDirectory)tvTree.SelectedNode.Tag;
						miDelete.Enabled = Dir.AllowDelete;
						miModify.Enabled = Dir.AllowModify;
						miNewFolder.Enabled = Dir.AllowAdd;
						miRename.Enabled = Dir.AllowModify;
					}
					else if (tvTree.SelectedNode.Tag.GetType() == typeof(ExportDocument))
					{
						ExportDocument Doc = (ExportDocument)tvTree.SelectedNode.Tag;
						miDelete.Enabled = false;
						miModify.Enabled = Doc.AllowModify;
						miNewFolder.Enabled = Doc.AllowAdd;
						miRename.Enabled = false;
					}
				}
			}
			else
			{
				// For the list, every entry starts enabled and each selected file can only turn
				// entries off, so the result is the logical AND over the selection.
				miDCC.Enabled = true;
				miSSB.Enabled = true;
				miFilterDCC.Enabled = true;
				miFilterSSB.Enabled = true;
				miExtract.Enabled = true;
				miDelete.Enabled = true;
				miModify.Enabled = true;
				miRename.Enabled = true;
				miFilterDCC.Enabled = (m_Doc.CustomProperties["DCCTree"] != null && m_Doc.CustomProperties["DCCTree"].Value != null);
				miFilterSSB.Enabled = (m_Doc.CustomProperties["SSBTree"] != null && m_Doc.CustomProperties["SSBTree"].Value != null);
				// Example: with two files selected, Rename is disabled because it needs exactly
				// one file, and Delete stays enabled only if both files allow deletion.
				miStructure.Enabled = lvFiles.SelectedItems.Count > 0;
				miModify.Enabled = lvFiles.SelectedItems.Count > 0;
				miRename.Enabled = lvFiles.SelectedItems.Count == 1;
				// With no selection this loop does not run, so Delete keeps the enabled state set
				// above.
				for (int i = 0; i < lvFiles.SelectedItems.Count; i++)
				{
					ExportFile File = (ExportFile)lvFiles.SelectedItems[i].Tag;
					if (miDCC.Enabled)
						miDCC.Enabled = (m_Doc.CustomProperties["DCCTree"] != null && m_Doc.CustomProperties["DCCTree"].Value != null);
					if (miSSB.Enabled)
						miSSB.Enabled = (m_Doc.CustomProperties["SSBTree"] != null && m_Doc.CustomProperties["SSBTree"].Value != null);
					if (miDelete.Enabled)
						miDelete.Enabled = File.AllowDelete;
					if (miModify.Enabled)
						miModify.Enabled = File.AllowModify;
					if (miRename.Enabled)
						miRename.Enabled = File.AllowModify;
				}
			}
		}
	
		/// <summary>
		/// Extracts to a folder picked by the user; the folder dialog only opens when something is
		/// selected.
		/// </summary>
		private void miExtract_Click(object sender, System.EventArgs e)
		{
			// A backslash is appended to the chosen folder, so the save calls receive a path
			// ending in a separator.
			if (ctxTree.SourceControl.Name == "tvTree")
			{
				if (tvTree.SelectedNode != null && fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					if (tvTree.SelectedNode.Tag.GetType() == typeof(ExportFile))
						((ExportFile)tvTree.SelectedNode.Tag).SaveAsFile(fbd.SelectedPath + "\\");
					else if (tvTree.SelectedNode.Tag.GetType() == typeof(ExportDirectory))
						((ExportDirectory)tvTree.SelectedNode.Tag).SaveAsDirectory(fbd.SelectedPath + "\\");
				}
			}
			else
			{
				if (lvFiles.SelectedItems.Count > 0 && fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					for (int i = 0; i < lvFiles.SelectedItems.Count; i++)
					{
						((ExportFile)lvFiles.SelectedItems[i].Tag).SaveAsFile(fbd.SelectedPath + "\\");
					}
				}
			}
		}

		/// <summary>
		/// Stores the markup file written by the viewer as the redlining of the file being shown.
		/// </summary>
		private void plmViewer_OnPCDRedliningCreated(object sender, AxPLMMVLib._IPLMMVCtrlEvents_OnPCDRedliningCreatedEvent e)
		{
			// Same precedence as elsewhere: the last selected list file first, otherwise a file
			// node in the tree.
			if (lvFiles.SelectedItems.Count > 0)
			{
				System.IO.StreamReader sr = new System.IO.StreamReader(e.bstrRMLFile);
				((ExportFile)lvFiles.SelectedItems[lvFiles.SelectedItems.Count - 1].Tag).Redlining = sr.ReadToEnd();
				sr.Close();
			}
			else if (tvTree.SelectedNode != null && tvTree.SelectedNode.Tag != null && tvTree.SelectedNode.Tag.GetType() == typeof(ExportFile))
			{
				System.IO.StreamReader sr = new System.IO.StreamReader(e.bstrRMLFile);
				((ExportFile)tvTree.SelectedNode.Tag).Redlining = sr.ReadToEnd();
				sr.Close();
			}
		}

		/// <summary>
		/// Writes the comment back to the model on every key release, so there is no separate save
		/// step.
		/// </summary>
		private void txtComment_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// The list wins only with exactly one file selected; with several selected the comment
			// goes to the tree node instead.
			if (lvFiles.SelectedItems.Count == 1)
			{
				((CompoundDocumentExport.ExportFile)lvFiles.SelectedItems[lvFiles.SelectedItems.Count - 1].Tag).Comment = txtComment.Text;
			}
			else if (tvTree.SelectedNode != null)
			{
				if (tvTree.SelectedNode.Tag == null)
					return;
				if (tvTree.SelectedNode.Tag.GetType() == typeof(CompoundDocumentExport.ExportFile))
					((CompoundDocumentExport.ExportFile)tvTree.SelectedNode.Tag).Comment = txtComment.Text;
				else if (tvTree.SelectedNode.Tag.GetType() == typeof(CompoundDocumentExport.ExportDocument))
					((CompoundDocumentExport.ExportDocument)tvTree.SelectedNode.Tag).Comment = txtComment.Text;
				else if (tvTree.SelectedNode.Tag.GetType() == typeof(CompoundDocumentExport.ExportDirectory))
					((CompoundDocumentExport.ExportDirectory)tvTree.SelectedNode.Tag).Comment = txtComment.Text;
			}
		}

		/// <summary>
		/// Clearing the selection at the start of a file drop lets tvTree_DragOver pick the target
		/// node.
		/// </summary>
		private void tvTree_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if ((e.AllowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy && e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				tvTree.SelectedNode = null;
			}
		}

		/// <summary>
		/// Decides the drop effect for the node under the cursor and selects that node, which is
		/// how AddItems finds its target.
		/// </summary>
		private void tvTree_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{
			Point pt = tvTree.PointToClient(new Point(e.X, e.Y));
			TreeNode tNode = tvTree.GetNodeAt(pt);
			// Copy is offered for file-system drops and Move for a dragged ExportFile; both need a
			// directory or the document under the cursor whose AllowAdd is true.
			if ((e.AllowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy && tNode != null && tNode.Tag != null && tNode.Tag.GetType() == typeof(ExportDirectory) &&
				((ExportDirectory)tNode.Tag).AllowAdd && e.Data.GetDataPresent(System.Windows.Forms.DataFormats.FileDrop))
			{
				e.Effect = DragDropEffects.Copy;
			}
			else if ((e.AllowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy && tNode != null && tNode.Tag != null && tNode.Tag.GetType() == typeof(ExportDocument) &&
				((ExportDocument)tNode.Tag).AllowAdd && e.Data.GetDataPresent(System.Windows.Forms.DataFormats.FileDrop))
			{
				e.Effect = DragDropEffects.Copy;
			}
			else if ((e.AllowedEffect & DragDropEffects.Move) == DragDropEffects.Move && tNode != null && tNode.Tag != null && tNode.Tag.GetType() == typeof(ExportDocument) &&
				((ExportDocument)tNode.Tag).AllowAdd && e.Data.GetDataPresent(typeof(CompoundDocumentExport.ExportFile)))
			{
				e.Effect = DragDropEffects.Move;
			}
			else if ((e.AllowedEffect & DragDropEffects.Move) == DragDropEffects.Move && tNode != null && tNode.Tag != null && tNode.Tag.GetType() == typeof(ExportDirectory) &&
				((ExportDirectory)tNode.Tag).AllowAdd && e.Data.GetDataPresent(typeof(CompoundDocumentExport.ExportFile)))
			{
				e.Effect = DragDropEffects.Move;
			}
			else
				e.Effect = DragDropEffects.None;

			// Only a valid target becomes selected, so the selection keeps the last valid node the
			// drag passed over.
			if (e.Effect != DragDropEffects.None)
			{
				tvTree.SelectedNode = tNode;
			}
		}

		/// <summary>
		/// Shared by the tree and the file list; both hand the dropped file list to AddItems for
		/// the selected node.
		/// </summary>
		private void tvTree_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// A drag that carries no file list yields null here, which AddItems treats as nothing
			// to import.
			AddItems((string[])e.Data.GetData(DataFormats.FileDrop));
		}

		/// <summary>
		/// Lets the user pick an entry in the document's DCC tree and stores its tag and text on
		/// the chosen files.
		/// </summary>
		private void miDCC_Click(object sender, System.EventArgs e)
		{
			frmTree tfrmTree = new frmTree();
			// Relies on the document having a "DCCTree" property; the menu entry is only enabled
			// when it is present and set.
			CalvoZo.TRTree tTree = (CalvoZo.TRTree)m_Doc.CustomProperties["DCCTree"].Value;
			tfrmTree.Initialize(tTree);
			if (tfrmTree.ShowDialog() == DialogResult.OK)
			{
				// For a tree node the "DCCKey" property must already exist (the menu checks that);
				// for list files it is created when missing.
				if (ctxTree.SourceControl.Name == "tvTree")
				{
					ExportFile ftFile = (ExportFile)tvTree.SelectedNode.Tag;
					// The key is the tag of the node picked in the dialog, and the "DCCText"
					// property holds its display text.
					ftFile.CustomProperties["DCCKey"].Value = tfrmTree.tvMain.SelectedNode.Tag;
					if (ftFile.CustomProperties["DCCText"] != null)
					{	
						ftFile.CustomProperties["DCCText"].Value = tfrmTree.tvMain.SelectedNode.Text;
					}
					else
					{	
						ftFile.CustomProperties.Add("DCCText","DCC",tfrmTree.tvMain.SelectedNode.Text,true,"Struktur");
					}					
					ShowDetails(ftFile);
				}
				else
				{
					// Walks the selection backwards, so the last ShowDetails call leaves the first
					// selected file on screen.
					for (int x=lvFiles.SelectedItems.Count-1;x>=0;x--)
					{
						ExportFile ftFile = (ExportFile)lvFiles.SelectedItems[x].Tag;
						if (ftFile.CustomProperties["DCCKey"] != null)
						{	
							ftFile.CustomProperties["DCCKey"].Value = tfrmTree.tvMain.SelectedNode.Tag;
						}
						else
						{	
							// A missing key property is created in category "Struktur", so it is
							// listed under that heading in the details.
							ftFile.CustomProperties.Add("DCCKey","DCC Schlüssel",tfrmTree.tvMain.SelectedNode.Tag,true,"Struktur");
						}
						if (ftFile.CustomProperties["DCCText"] != null)
						{	
							ftFile.CustomProperties["DCCText"].Value = tfrmTree.tvMain.SelectedNode.Text;
						}
						else
						{	
							ftFile.CustomProperties.Add("DCCText","DCC",tfrmTree.tvMain.SelectedNode.Text,true,"Struktur");
						}
						ShowDetails(ftFile);
					}
				}
			}
		}

		/// <summary>
		/// Same as miDCC_Click, but with the document's "SSBTree" and the "SSBKey" and "SSBText"
		/// properties.
		/// </summary>
		private void miSSB_Click(object sender, System.EventArgs e)
		{
			frmTree tfrmTree = new frmTree();
			CalvoZo.TRTree tTree = (CalvoZo.TRTree)m_Doc.CustomProperties["SSBTree"].Value;
			tfrmTree.Initialize(tTree);
			if (tfrmTree.ShowDialog() == DialogResult.OK)
			{
				if (ctxTree.SourceControl.Name == "tvTree")
				{
					ExportFile ftFile = (ExportFile)tvTree.SelectedNode.Tag;
					ftFile.CustomProperties["SSBKey"].Value = tfrmTree.tvMain.SelectedNode.Tag;
					if (ftFile.CustomProperties["SSBText"] != null)
					{	
						ftFile.CustomProperties["SSBText"].Value = tfrmTree.tvMain.SelectedNode.Text;
					}
					else
					{	
						ftFile.CustomProperties.Add("SSBText","SSB",tfrmTree.tvMain.SelectedNode.Text,true,"Struktur");
					}						
					ShowDetails(ftFile);
				}
				else
				{
					for (int x=lvFiles.SelectedItems.Count-1;x>=0;x--)
					{
						ExportFile ftFile = (ExportFile)lvFiles.SelectedItems[x].Tag;
						if (ftFile.CustomProperties["SSBKey"] != null)
						{	
							ftFile.CustomProperties["SSBKey"].Value = tfrmTree.tvMain.SelectedNode.Tag;
						}
						else
						{	
							ftFile.CustomProperties.Add("SSBKey","SSB Schlüssel",tfrmTree.tvMain.SelectedNode.Tag,true,"Struktur");
						}						
						if (ftFile.CustomProperties["SSBText"] != null)
						{	
							ftFile.CustomProperties["SSBText"].Value = tfrmTree.tvMain.SelectedNode.Text;
						}
						else
						{	
							ftFile.CustomProperties.Add("SSBText","SSB",tfrmTree.tvMain.SelectedNode.Text,true,"Struktur");
						}
						ShowDetails(ftFile);
					}
				}
			}
		}

		/// <summary>
		/// Selects the node under the pointer on any mouse button, so right-clicking a node makes
		/// it the target of the context menu.
		/// </summary>
		private void tvTree_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			IsMouseDown = true;
			// GetNodeAt returns null over empty space, which clears the selection.
			tvTree.SelectedNode = tvTree.GetNodeAt(e.X, e.Y);
		}

		private void tvTree_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			IsMouseDown = false;
		}

		private void tvTree_MouseLeave(object sender, System.EventArgs e)
		{
			IsMouseDown = false;
		}

		/// <summary>
		/// A drag starts only while the button is held over a file node of an editable document
		/// whose "AllowDrag" property converts to true.
		/// </summary>
		private void tvTree_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (IsMouseDown && BlankFile && tvTree.SelectedNode != null && tvTree.SelectedNode.Tag != null && tvTree.SelectedNode.Tag.GetType() == typeof(ExportFile) &&
				((ExportFile)tvTree.SelectedNode.Tag).CustomProperties["AllowDrag"] != null && Convert.ToBoolean(((ExportFile)tvTree.SelectedNode.Tag).CustomProperties["AllowDrag"].Value))
			{
				// Cleared before the blocking drag call so the same press cannot start a second
				// drag.
				IsMouseDown = false;
				DoDragDrop(tvTree.SelectedNode.Tag, DragDropEffects.Move);
			}
		}

		/// <summary>
		/// Builds a DCCKey filter from the tags picked in the tree dialog, applied to file nodes
		/// only.
		/// </summary>
		private void miFilterDCC_Click(object sender, System.EventArgs e)
		{
			frmTree tfrmTree = new frmTree();
			CalvoZo.TRTree tTree = (CalvoZo.TRTree)m_Doc.CustomProperties["DCCTree"].Value;
			tfrmTree.Initialize(tTree);
			if (tfrmTree.ShowDialog() == DialogResult.OK)
			{
				// Set on the field directly; FilterTree rebuilds and prunes the tree, while the
				// file list is not pruned here.
				m_CurrentFilter = new DisplayFilter("DCCKey", tfrmTree.GetSelectedTags(), new Type[]{typeof(CompoundDocumentExport.ExportFile)});
				FilterTree();
			}
		}

		private void miFilterSSB_Click(object sender, System.EventArgs e)
		{
			frmTree tfrmTree = new frmTree();
			CalvoZo.TRTree tTree = (CalvoZo.TRTree)m_Doc.CustomProperties["SSBTree"].Value;
			tfrmTree.Initialize(tTree);
			if (tfrmTree.ShowDialog() == DialogResult.OK)
			{
				m_CurrentFilter = new DisplayFilter("SSBKey", tfrmTree.GetSelectedTags(), new Type[]{typeof(CompoundDocumentExport.ExportFile)});
				FilterTree();
			}
		}

		/// <summary>
		/// Drops the filter and rebuilds the tree, which also reselects the root and rebuilds the
		/// file list.
		/// </summary>
		private void miNoFilter_Click(object sender, System.EventArgs e)
		{
			m_CurrentFilter = null;
			LoadDoc();
		}

		private void miNewFolder_Click(object sender, System.EventArgs e)
		{
			NewFolder();
		}

		private void miDelete_Click(object sender, System.EventArgs e)
		{
			DeleteSelected();
		}

		/// <summary>
		/// Shared by the tree and the file list; the keys it reacts to come from Global.
		/// </summary>
		private void tvTree_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)			
		{
			// Delete needs an editable document, and either every selected list file allowing
			// deletion or, with no list selection, a tree node allowing it.
			if (e.KeyCode ==  Global.DelKey && BlankFile)
			{
				// The keys obey the rights of the context menu's "Löschen" and "Neuer Ordner".
				bool Allowed = lvFiles.SelectedItems.Count > 0 || (tvTree.SelectedNode != null && ((IExportBaseItem)tvTree.SelectedNode.Tag).AllowDelete);
				// Any selected file that forbids deletion blocks the whole delete.
				foreach (ListViewItem Item in lvFiles.SelectedItems)
					Allowed = Allowed && ((ExportFile)Item.Tag).AllowDelete;
				if (Allowed)
					DeleteSelected();
			}
			else if (e.KeyCode == Global.InsKey && BlankFile && tvTree.SelectedNode != null && tvTree.SelectedNode.Tag is IExportParentItem && ((IExportParentItem)tvTree.SelectedNode.Tag).AllowAdd)
			{
				// Insert creates a folder only under a parent item that allows adding.
				NewFolder();
			}
			else if (e.KeyCode == Global.RenameKey)
			{
				RenameSelected();
			}
 		}

		/// <summary>
		/// A null label means the edit was cancelled or left unchanged, so nothing is written back.
		/// </summary>
		private void tvTree_AfterLabelEdit(object sender, System.Windows.Forms.NodeLabelEditEventArgs e)
		{
			// Label editing is switched off again in every outcome, so labels can only be edited
			// through RenameSelected.
			if (e.Label == null)
			{
				e.CancelEdit = true;
				tvTree.SelectedNode.EndEdit(true);
				tvTree.LabelEdit = false;
				return;
			}

			// The new label becomes the directory's DisplayText or the file's Filename; the
			// document root cannot reach here because BeforeLabelEdit cancels it.
			if (e.Node.Tag.GetType() == typeof(ExportDirectory))
			{
				ExportDirectory Dir = (ExportDirectory)e.Node.Tag;
				Dir.DisplayText = e.Label;
			}
			else if (e.Node.Tag.GetType() == typeof(ExportFile))
			{
				ExportFile File = (ExportFile)e.Node.Tag;
				File.Filename = e.Label;
			}
		
			tvTree.LabelEdit = false;
		}

		/// <summary>
		/// Blocks renaming of the document root and of items that do not allow modification.
		/// </summary>
		private void tvTree_BeforeLabelEdit(object sender, System.Windows.Forms.NodeLabelEditEventArgs e)
		{
			if (e.Node.Tag.GetType() == typeof(ExportDocument))
				e.CancelEdit = true;
			else if (e.Node.Tag.GetType() == typeof(ExportDirectory))
			{
				ExportDirectory Dir = (ExportDirectory)e.Node.Tag;
				if (!Dir.AllowModify)
					e.CancelEdit = true;
			}
			else if (e.Node.Tag.GetType() == typeof(ExportFile))
			{
				ExportFile File = (ExportFile)e.Node.Tag;
				if (!File.AllowModify)
					e.CancelEdit = true;
			}

			// Turning label editing off on cancel matches what AfterLabelEdit does after a
			// completed edit.
			if (e.CancelEdit)
				tvTree.LabelEdit = false;
		}

		private void miRename_Click(object sender, System.EventArgs e)
		{
			RenameSelected();
		}

		/// <summary>
		/// Raised by the property collection of the shown item; refreshes the details tab.
		/// </summary>
		private void CustomProperties_PropertyChanged()
		{
			UpdatePropertiesDisplay();
		}

		private void miModify_Click(object sender, System.EventArgs e)
		{
			EditSelected();
		}

		private void Files_FileAdded(CompoundDocumentExport.ExportFile File)
		{
		}

		/// <summary>
		/// Progress callback for the file being imported; Progress runs up to 100 for each file.
		/// </summary>
		private void tPar_FileAdding(string Filename, int Progress)
		{
			if (fIP != null && fIP.Visible)
			{
				fIP.lblText.Text = Filename + " wird importiert.";
				fIP.pbProgress.Value = Progress;
				// Reaching 100 counts one finished file on the overall bar.
				if (Progress == 100)
					fIP.pbProgressOverall.Increment(1);
				fIP.BringToFront();
				Application.DoEvents();
			}
		}

		/// <summary>
		/// Same rules as tvTree_AfterLabelEdit: a null label means nothing changed, and label
		/// editing is turned off in every case.
		/// </summary>
		private void lvFiles_AfterLabelEdit(object sender, System.Windows.Forms.LabelEditEventArgs e)
		{
			// Cancelled or unchanged edit: the file name is left as it was.
			if (e.Label == null)
			{
				e.CancelEdit = true;
				lvFiles.LabelEdit = false;
				return;
			}

			ExportFile File = (ExportFile)lvFiles.Items[e.Item].Tag;
			File.Filename = e.Label;		
			lvFiles.LabelEdit = false;
		}

		/// <summary>
		/// Files that do not allow modification cannot be renamed, and label editing is switched
		/// off again.
		/// </summary>
		private void lvFiles_BeforeLabelEdit(object sender, System.Windows.Forms.LabelEditEventArgs e)
		{
			ExportFile File = (ExportFile)lvFiles.Items[e.Item].Tag;
			if (!File.AllowModify)
				e.CancelEdit = true;

			if (e.CancelEdit)
				lvFiles.LabelEdit = false;
		}


		private void lvFiles_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			 
		}

		/// <summary>
		/// Accepts file-system drops on the list as copies; the drop itself is handled by
		/// tvTree_DragDrop for the selected tree node.
		/// </summary>
		private void lvFiles_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if ((e.AllowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy && e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				e.Effect = DragDropEffects.Copy;
				// Clearing the list selection keeps it from overriding the tree node in the
				// details and comment handlers.
				lvFiles.SelectedItems.Clear();
			}
		}

		/// <summary>
		/// Clears the Selected items on files when the Mouse is swiped over Structure (tvTree).
		/// </summary>
		private void tvTree_Enter(object sender, EventArgs e)
		{
			lvFiles.SelectedItems.Clear();
		}

		/// <summary>
		/// FocusElement in Viewer first...
		/// </summary>
		public void FocusElement(string Path)
		{
			// Path levels are separated by '/' and matched against node texts starting below the
			// root; a level with no match is skipped, and the search continues from the last
			// matched node.
			string[] Levels = Path.Split(new char[] {'/'});
			TreeNode selectednode = this.tvTree.Nodes[0];
			selectednode.Expand();
			bool foundintree = false;
			foreach (string Level in Levels)
			{
				foundintree = false;
				foreach (TreeNode tn in selectednode.Nodes)
				{
					if (tn.Text == Level)
					{
						tn.Expand();
						selectednode = tn;
						foundintree = true;
						break;
					}
				}
			}

			// Selecting the node shows it and rebuilds the file list, so the last level can be
			// searched there next.
			if (selectednode != null)
				this.tvTree.SelectedNode = selectednode;

			// foundintree only reflects the last level; if it was not a tree node, matching items
			// in the file list are selected instead.
			if (!foundintree)
			{
				foreach (ListViewItem item in lvFiles.Items)
				{
					// Example: for "A/B/doc.pdf" with folders A and B but no file nodes in the
					// tree, B is selected and the list item "doc.pdf" becomes selected.
					if (item.Text == Levels[Levels.Length - 1])
					{
						item.Selected = true;
						// Passing null as the event arguments gets past the left-button check, so
						// the selected file is shown as if clicked.
						this.lvFiles_MouseUp(null,null);
					}
				}
			}
		}

		#endregion Methods

		/// <summary>
		/// Shows the file selection: moves the property-change handler to the last selected file,
		/// refreshes an open property editor and loads the file into the preview.
		/// </summary>
		private void lvFiles_MouseUp(object sender, MouseEventArgs e)
		{
			// Only left-button releases (or a direct call with null) change what is shown.
			if (e != null && e.Button != MouseButtons.Left)
				return;

			if (IsMouseDownFiles) return;
			// Every listed file first loses the handler, so at most one file's changes refresh the
			// details.
			for( int i = 0; i < lvFiles.Items.Count; i++)
				((IExportBaseItem)lvFiles.Items[i].Tag).CustomProperties.PropertyChanged -= new PropertyCollection.PropertyChangedDelegate(CustomProperties_PropertyChanged);
			CompoundDocumentExport.IExportBaseItem[] Items;
			// An empty selection becomes a one-element array holding null, so the editor gets no
			// item to edit and ShowDetails blanks the preview.
			if (lvFiles.SelectedItems.Count == 0)
			{
				Items = new IExportBaseItem[1];
				Items[0] = null;
			}
			else
			{
				Items = new IExportBaseItem[lvFiles.SelectedItems.Count];

				for (int i = 0; i < Items.Length; i++)
				{
					Items[i] = (IExportBaseItem)lvFiles.SelectedItems[i].Tag;
				}
				// Only the last selected file is watched, matching the file that ShowDetails
				// shows.
				Items[Items.Length-1].CustomProperties.PropertyChanged += new PropertyCollection.PropertyChangedDelegate(CustomProperties_PropertyChanged);
			}

			if (Global.EditProperties.Visible)
			{
				// Editing is allowed whenever at least one file is selected.
				Global.EditProperties.AllowEdit = (Items[0]== null)? false :true;
				Global.EditProperties.LoadItems(Items);
			}

			// The last selected file is the one previewed.
			ShowDetails(Items[Items.Length - 1]);
		}


 

	}
}
