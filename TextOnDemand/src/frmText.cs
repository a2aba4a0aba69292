/*
 * Edits text blocks stored in an OLE DB database. The texts are sorted into a node hierarchy, can
 * be linked to applications, and have a separate variables list. The left tab control holds the
 * hierarchy tree trvText, the applications tree trvApp and the variables list lvVar.
 * Double-clicking a tree node reloads the grid dgrText with the matching texts, and selecting a
 * grid row loads that record into the detail fields. Changes go back to the database on focus
 * leave or on toolbar clicks, through TextOnDemand and TextTreeInfo objects. Shared fields carry
 * the connection, the current node, root and application ids, and flags set by mouse and drag
 * events, so frmText_Load must run before any query method.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using Infragistics.Win;
using Infragistics.Win.UltraWinTree;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolbars;

namespace TextOnDemand
{
	/// <summary>
	/// A form that hosts the whole editor. Toolbar clicks are dispatched by comparing the tool's
	/// Key string, so a key renamed in InitializeComponent must be renamed in the matching switch
	/// as well.
	/// </summary>
	public class frmText : System.Windows.Forms.Form
	{
		#region Events
		/// <summary>
		/// Raised only by dgrText_DoubleClick, with a TextOnDemand built from the active row's ID.
		/// Right after raising it, the form sets its DialogResult to OK.
		/// </summary>
		public event TextHnd SendTextInfo;
		#endregion

		#region Controls
		private System.Windows.Forms.Panel frmText_Fill_Panel;
		private Infragistics.Win.Misc.UltraGroupBox ultraGroupBox1;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.Splitter splitter2;
		private Infragistics.Win.Misc.UltraGroupBox ultraGroupBox3;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem3;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsManager utm1;
		private System.Windows.Forms.Panel panel1_Fill_Panel;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsManager utm2;
		private System.Windows.Forms.Panel panel2_Fill_Panel;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _panel2_Toolbars_Dock_Area_Left;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _panel2_Toolbars_Dock_Area_Right;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _panel2_Toolbars_Dock_Area_Top;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _panel2_Toolbars_Dock_Area_Bottom;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsManager utm3;
		private System.Windows.Forms.Panel panel3_Fill_Panel;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _panel3_Toolbars_Dock_Area_Left;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _panel3_Toolbars_Dock_Area_Right;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _panel3_Toolbars_Dock_Area_Top;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _panel3_Toolbars_Dock_Area_Bottom;
		private Infragistics.Win.UltraWinGrid.UltraGrid dgrText;
		private Infragistics.Win.UltraWinTree.UltraTree trvText;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox txtID;
		private System.Windows.Forms.TextBox txtNodeID;
		private Infragistics.Win.Misc.UltraGroupBox grp2;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem menuItem5;
		private Infragistics.Win.UltraWinTabControl.UltraTabControl ultraTabControl1;
		private Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage ultraTabSharedControlsPage1;
		private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControl1;
		private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControl2;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _ultraTabPageControl1_Toolbars_Dock_Area_Left;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _ultraTabPageControl1_Toolbars_Dock_Area_Right;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _ultraTabPageControl1_Toolbars_Dock_Area_Top;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _ultraTabPageControl1_Toolbars_Dock_Area_Bottom;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsManager utmVariablen;
		private System.Windows.Forms.Panel ultraTabPageControl2_Fill_Panel;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _ultraTabPageControl2_Toolbars_Dock_Area_Left;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _ultraTabPageControl2_Toolbars_Dock_Area_Right;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _ultraTabPageControl2_Toolbars_Dock_Area_Top;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _ultraTabPageControl2_Toolbars_Dock_Area_Bottom;
		private System.Windows.Forms.Splitter splitter3;
		private System.Windows.Forms.Panel panel4;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsManager utm1_1;
		private System.Windows.Forms.Panel panel4_Fill_Panel;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _panel4_Toolbars_Dock_Area_Left;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _panel4_Toolbars_Dock_Area_Right;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _panel4_Toolbars_Dock_Area_Top;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _panel4_Toolbars_Dock_Area_Bottom;
		private Infragistics.Win.UltraWinTree.UltraTree trvApp;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.ListView lvVar;
		private System.Windows.Forms.TextBox txtKBZ;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ComboBox cmbTheme;
		private plmRichtextBox.richTextbox richTextbox1;
		private System.ComponentModel.IContainer components;
		#endregion
	
		#region Variables
		/// <summary>
		/// The one connection shared by every tree and list query in this form. Each query method
		/// opens it before reading and closes it afterwards, so two such methods must never run
		/// nested while it is open.
		/// </summary>
		internal OleDbConnection sCon;
		/// <summary>
		/// Tracks whether row filtering is switched on in dgrText. Only the "Filtern" tool flips
		/// it.
		/// </summary>
		internal bool   bFilter;
		/// <summary>
		/// Tracks whether the group-by box of dgrText is visible. Only the "Gruppieren" tool flips
		/// it.
		/// </summary>
		internal bool   bGroup;
		/// <summary>
		/// True only while the mouse is over a row selector of dgrText. dgrText_DoubleClick acts
		/// only while it is true.
		/// </summary>
		internal bool   bDbl;
		/// <summary>
		/// Set to true when a drag starts in trvApp and to false when one starts in trvText.
		/// dgrText_DragDrop reads it to decide whether the dropped id is a node or an application.
		/// </summary>
		internal bool   bDragFromApp;
        /// <summary>
        /// Holds a copy of a field's text taken when the field gains focus. On leave the two are
        /// compared, so a record is saved only when the text changed.
        /// </summary>
        internal string     m_CheckText = "";
        internal string     m_Connection = "";
		internal string     m_Editor = "";
		internal string     m_Sender = "";
        /// <summary>
        /// The hierarchy node selected last in trvText, or -1 for none. NewText writes it into
        /// NODE_ID, so a new text joins the selected node.
        /// </summary>
        internal int        m_NodeID = -1;
        /// <summary>
        /// The ROOT_ID of the node selected last. NewNode overwrites it with the parent's root
        /// before inserting a child.
        /// </summary>
        internal int        m_RootID = -1;
        /// <summary>
        /// The application chosen in trvApp, or -1. It is set by a right click or double click
        /// there, used for linking and unlinking texts, and reset to -1 after UndoAppAssign.
        /// </summary>
        internal int        m_AppID  = -1;
		/// <summary>
		/// Draws the drop marker in trvText and reports whether the pointer is above, below or on a
		/// node. trvText_DragDrop reads its DropHightLightNode and DropLinePosition when the drop
		/// happens.
		/// </summary>
		UltraTree_DropHightLight_DrawFilter_Class UltraTree_DropHightLight_DrawFilter = new UltraTree_DropHightLight_DrawFilter_Class();
		#endregion
    
		#region Constructors, Destructors, Initialization
		/// <summary>
		/// Constructor
		/// </summary>
        public frmText()
        {
            //
            // Required for Windows Form Designer support
            //
            this.InitializeComponent();
            // These handlers are attached only after InitializeComponent, because the draw filter
            // is a field and not a designer component. Invalidate repaints the tree whenever the
            // drop marker moves.
            this.UltraTree_DropHightLight_DrawFilter.Invalidate += new System.EventHandler(this.UltraTree_DropHightLight_DrawFilter_Invalidate);
            // Lets the form narrow the drop positions that are allowed per node; see the handler
            // below.
            this.UltraTree_DropHightLight_DrawFilter.QueryStateAllowedForNode += new UltraTree_DropHightLight_DrawFilter_Class.QueryStateAllowedForNodeEventHandler(this.UltraTree_DropHightLight_DrawFilter_QueryStateAllowedForNode);}

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only components are disposed here; the shared OleDbConnection is not part of that
            // container.
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

		#region Windows Form Designer generated code
		/// <summary>
		/// Builds the layout. On the left, a tab control has an "Allgemein" page, with trvText
		/// above a splitter and trvApp filling the rest, and a "Variablen" page with lvVar. On the
		/// right, the dgrText grid sits in "Textliste" above the detail fields txtKBZ and
		/// richTextbox1. Each panel has its own toolbars manager (utm1, utm1_1, utm2, utm3,
		/// utmVariablen), which also supplies the context menu "PopupMenuTool1" or "PopupMenuTool2"
		/// for its control. All event handlers of this form are wired here except the draw
		/// filter's.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			Infragistics.Win.Appearance appearance29 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.UltraToolbar ultraToolbar1 = new Infragistics.Win.UltraWinToolbars.UltraToolbar("UltraToolbar1");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool1 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Aktualisieren");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool2 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Aktualisieren");
			Infragistics.Win.Appearance appearance25 = new Infragistics.Win.Appearance();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmText));
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool3 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Aufsteigend");
			Infragistics.Win.Appearance appearance26 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool4 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Absteigend");
			Infragistics.Win.Appearance appearance27 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool1 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("PopupMenuTool1");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool5 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Aufsteigend");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool6 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Absteigend");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool7 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Neuer Text zur Applikation");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool8 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Neuer Text zur Applikation");
			Infragistics.Win.Appearance appearance28 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance31 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.UltraToolbar ultraToolbar2 = new Infragistics.Win.UltraWinToolbars.UltraToolbar("UltraToolbar1");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool9 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Expand");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool10 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Collapse");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool11 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Aktualisieren");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool12 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Neuer Rootknoten");
			Infragistics.Win.Appearance appearance32 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool2 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("PopupMenuTool1");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool13 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Neuer Rootknoten");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool14 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Neuer Knoten");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool15 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Umbenennen");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool16 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Löschen");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool17 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Aktualisieren");
			Infragistics.Win.Appearance appearance33 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool18 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Expand");
			Infragistics.Win.Appearance appearance34 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool19 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Collapse");
			Infragistics.Win.Appearance appearance35 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool20 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Umbenennen");
			Infragistics.Win.Appearance appearance36 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool21 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Neuer Knoten");
			Infragistics.Win.Appearance appearance40 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool22 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Löschen");
			Infragistics.Win.Appearance appearance41 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.UltraToolbar ultraToolbar3 = new Infragistics.Win.UltraWinToolbars.UltraToolbar("UltraToolbar1");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool23 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Aktualisieren");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool24 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Aufsteigend");
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool25 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Absteigend");
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool26 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Neue Variable");
			Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool27 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Variable bearbeiten");
			Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool28 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Variable löschen");
			Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool29 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Aktualisieren");
			Infragistics.Win.Appearance appearance37 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool3 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("PopupMenuTool1");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool30 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Aufsteigend");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool31 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Absteigend");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool32 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Neue Variable");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool33 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Variable bearbeiten");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool34 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Variable löschen");
			Infragistics.Win.UltraWinToolbars.UltraToolbar ultraToolbar4 = new Infragistics.Win.UltraWinToolbars.UltraToolbar("UltraToolbar1");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool35 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Neu");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool36 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Speichern");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool37 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Löschen");
			Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool4 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("PopupMenuTool1");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool38 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Rechtschreibprüfung");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool39 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Rechtschreibprüfung");
			Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool40 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Neu");
			Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool41 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Speichern");
			Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool42 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Löschen");
			Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool43 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Rechtschreibprüfung1");
			Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool5 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("PopupMenuTool2");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool44 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Rechtschreibprüfung1");
			Infragistics.Win.Appearance appearance16 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance17 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.UltraToolbar ultraToolbar5 = new Infragistics.Win.UltraWinToolbars.UltraToolbar("UltraToolbar1");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool45 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Filtern");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool46 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Gruppieren");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool47 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Aktualisieren");
			Infragistics.Win.UltraWinToolbars.LabelTool labelTool1 = new Infragistics.Win.UltraWinToolbars.LabelTool("sp1");
			Infragistics.Win.UltraWinToolbars.LabelTool labelTool2 = new Infragistics.Win.UltraWinToolbars.LabelTool("Suchen:");
			Infragistics.Win.UltraWinToolbars.TextBoxTool textBoxTool1 = new Infragistics.Win.UltraWinToolbars.TextBoxTool("txtSearch");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool48 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Filtern");
			Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool49 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Gruppieren");
			Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool50 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Aktualisieren");
			Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.LabelTool labelTool3 = new Infragistics.Win.UltraWinToolbars.LabelTool("Suchen:");
			Infragistics.Win.UltraWinToolbars.TextBoxTool textBoxTool2 = new Infragistics.Win.UltraWinToolbars.TextBoxTool("txtSearch");
			Infragistics.Win.UltraWinToolbars.LabelTool labelTool4 = new Infragistics.Win.UltraWinToolbars.LabelTool("sp1");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool51 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Zuordnung rückgängig");
			Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool6 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("PopupMenuTool1");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool52 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Zuordnung rückgängig");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool53 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Applikationszuordnung rückgängig");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool54 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Applikationszuordnung rückgängig");
			Infragistics.Win.Appearance appearance15 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinTabControl.UltraTab ultraTab1 = new Infragistics.Win.UltraWinTabControl.UltraTab();
			Infragistics.Win.UltraWinTabControl.UltraTab ultraTab2 = new Infragistics.Win.UltraWinTabControl.UltraTab();
			this.ultraTabPageControl1 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
			this.panel4 = new System.Windows.Forms.Panel();
			this.panel4_Fill_Panel = new System.Windows.Forms.Panel();
			this.trvApp = new Infragistics.Win.UltraWinTree.UltraTree();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this._panel4_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this.utm1_1 = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
			this._panel4_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this._panel4_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this._panel4_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this.splitter3 = new System.Windows.Forms.Splitter();
			this.trvText = new Infragistics.Win.UltraWinTree.UltraTree();
			this._ultraTabPageControl1_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this.utm1 = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
			this._ultraTabPageControl1_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this._ultraTabPageControl1_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this._ultraTabPageControl1_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this.ultraTabPageControl2 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
			this.ultraTabPageControl2_Fill_Panel = new System.Windows.Forms.Panel();
			this.lvVar = new System.Windows.Forms.ListView();
			this._ultraTabPageControl2_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this.utmVariablen = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
			this._ultraTabPageControl2_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this._ultraTabPageControl2_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this._ultraTabPageControl2_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this.frmText_Fill_Panel = new System.Windows.Forms.Panel();
			this.ultraGroupBox3 = new Infragistics.Win.Misc.UltraGroupBox();
			this.panel3 = new System.Windows.Forms.Panel();
			this.panel3_Fill_Panel = new System.Windows.Forms.Panel();
			this.cmbTheme = new System.Windows.Forms.ComboBox();
			this.txtKBZ = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.txtNodeID = new System.Windows.Forms.TextBox();
			this.txtID = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this._panel3_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this.utm3 = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
			this._panel3_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this._panel3_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this._panel3_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this.splitter2 = new System.Windows.Forms.Splitter();
			this.grp2 = new Infragistics.Win.Misc.UltraGroupBox();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel2_Fill_Panel = new System.Windows.Forms.Panel();
			this.dgrText = new Infragistics.Win.UltraWinGrid.UltraGrid();
			this._panel2_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this.utm2 = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
			this._panel2_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this._panel2_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this._panel2_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.ultraGroupBox1 = new Infragistics.Win.Misc.UltraGroupBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel1_Fill_Panel = new System.Windows.Forms.Panel();
			this.ultraTabControl1 = new Infragistics.Win.UltraWinTabControl.UltraTabControl();
			this.ultraTabSharedControlsPage1 = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
			this.mainMenu1 = new System.Windows.Forms.MainMenu(this.components);
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.richTextbox1 = new plmRichtextBox.richTextbox();
			this.ultraTabPageControl1.SuspendLayout();
			this.panel4.SuspendLayout();
			this.panel4_Fill_Panel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.trvApp)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.utm1_1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.trvText)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.utm1)).BeginInit();
			this.ultraTabPageControl2.SuspendLayout();
			this.ultraTabPageControl2_Fill_Panel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.utmVariablen)).BeginInit();
			this.frmText_Fill_Panel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox3)).BeginInit();
			this.ultraGroupBox3.SuspendLayout();
			this.panel3.SuspendLayout();
			this.panel3_Fill_Panel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.utm3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.grp2)).BeginInit();
			this.grp2.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panel2_Fill_Panel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgrText)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.utm2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox1)).BeginInit();
			this.ultraGroupBox1.SuspendLayout();
			this.panel1.SuspendLayout();
			this.panel1_Fill_Panel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ultraTabControl1)).BeginInit();
			this.ultraTabControl1.SuspendLayout();
			this.SuspendLayout();
			// 
			// ultraTabPageControl1
			// 
			this.ultraTabPageControl1.Controls.Add(this.panel4);
			this.ultraTabPageControl1.Controls.Add(this.splitter3);
			this.ultraTabPageControl1.Controls.Add(this.trvText);
			this.ultraTabPageControl1.Controls.Add(this._ultraTabPageControl1_Toolbars_Dock_Area_Left);
			this.ultraTabPageControl1.Controls.Add(this._ultraTabPageControl1_Toolbars_Dock_Area_Right);
			this.ultraTabPageControl1.Controls.Add(this._ultraTabPageControl1_Toolbars_Dock_Area_Top);
			this.ultraTabPageControl1.Controls.Add(this._ultraTabPageControl1_Toolbars_Dock_Area_Bottom);
			this.ultraTabPageControl1.Location = new System.Drawing.Point(1, 20);
			this.ultraTabPageControl1.Name = "ultraTabPageControl1";
			this.ultraTabPageControl1.Size = new System.Drawing.Size(224, 532);
			// 
			// panel4
			// 
			this.panel4.Controls.Add(this.panel4_Fill_Panel);
			this.panel4.Controls.Add(this._panel4_Toolbars_Dock_Area_Left);
			this.panel4.Controls.Add(this._panel4_Toolbars_Dock_Area_Right);
			this.panel4.Controls.Add(this._panel4_Toolbars_Dock_Area_Top);
			this.panel4.Controls.Add(this._panel4_Toolbars_Dock_Area_Bottom);
			this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel4.Location = new System.Drawing.Point(0, 243);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(224, 289);
			this.panel4.TabIndex = 6;
			// 
			// panel4_Fill_Panel
			// 
			this.panel4_Fill_Panel.Controls.Add(this.trvApp);
			this.panel4_Fill_Panel.Cursor = System.Windows.Forms.Cursors.Default;
			this.panel4_Fill_Panel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel4_Fill_Panel.Location = new System.Drawing.Point(0, 27);
			this.panel4_Fill_Panel.Name = "panel4_Fill_Panel";
			this.panel4_Fill_Panel.Size = new System.Drawing.Size(224, 262);
			this.panel4_Fill_Panel.TabIndex = 0;
			// 
			// trvApp
			// 
			appearance29.BackColor = System.Drawing.Color.White;
			appearance29.BackColor2 = System.Drawing.Color.FromArgb(220, 217, 210);
			appearance29.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
			this.trvApp.Appearance = appearance29;
			this.trvApp.BorderStyle = Infragistics.Win.UIElementBorderStyle.Etched;
			this.utm1_1.SetContextMenuUltra(this.trvApp, "PopupMenuTool1");
			this.trvApp.Dock = System.Windows.Forms.DockStyle.Fill;
			this.trvApp.FullRowSelect = true;
			this.trvApp.HideSelection = false;
			this.trvApp.ImageList = this.imageList1;
			this.trvApp.Location = new System.Drawing.Point(0, 0);
			this.trvApp.Name = "trvApp";
			this.trvApp.Size = new System.Drawing.Size(224, 262);
			this.trvApp.TabIndex = 0;
			this.trvApp.MouseDown += new System.Windows.Forms.MouseEventHandler(this.trvApp_MouseDown);
			this.trvApp.DoubleClick += new System.EventHandler(this.trvApp_DoubleClick);
			this.trvApp.SelectionDragStart += new System.EventHandler(this.trvApp_SelectionDragStart);
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "");
			this.imageList1.Images.SetKeyName(1, "");
			this.imageList1.Images.SetKeyName(2, "");
			this.imageList1.Images.SetKeyName(3, "");
			this.imageList1.Images.SetKeyName(4, "");
			// 
			// _panel4_Toolbars_Dock_Area_Left
			// 
			this._panel4_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._panel4_Toolbars_Dock_Area_Left.BackColor = System.Drawing.SystemColors.Control;
			this._panel4_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
			this._panel4_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
			this._panel4_Toolbars_Dock_Area_Left.Location = new System.Drawing.Point(0, 27);
			this._panel4_Toolbars_Dock_Area_Left.Name = "_panel4_Toolbars_Dock_Area_Left";
			this._panel4_Toolbars_Dock_Area_Left.Size = new System.Drawing.Size(0, 262);
			this._panel4_Toolbars_Dock_Area_Left.ToolbarsManager = this.utm1_1;
			// 
			// utm1_1
			// 
			this.utm1_1.DesignerFlags = 0;
			this.utm1_1.DockWithinContainer = this.panel4;
			this.utm1_1.ShowFullMenusDelay = 500;
			this.utm1_1.Style = Infragistics.Win.UltraWinToolbars.ToolbarStyle.Office2003;
			ultraToolbar1.DockedColumn = 0;
			ultraToolbar1.DockedRow = 0;
			ultraToolbar1.Text = "UltraToolbar1";
			ultraToolbar1.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
				buttonTool1});
			this.utm1_1.Toolbars.AddRange(new Infragistics.Win.UltraWinToolbars.UltraToolbar[] {
				ultraToolbar1});
			this.utm1_1.ToolbarSettings.FillEntireRow = Infragistics.Win.DefaultableBoolean.True;
			appearance25.Image = resources.GetObject("appearance25.Image");
			buttonTool2.SharedProps.AppearancesSmall.Appearance = appearance25;
			buttonTool2.SharedProps.Caption = "Aktualisieren";
			appearance26.Image = resources.GetObject("appearance26.Image");
			buttonTool3.SharedProps.AppearancesSmall.Appearance = appearance26;
			buttonTool3.SharedProps.Caption = "Aufsteigend";
			buttonTool3.SharedProps.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
			appearance27.Image = resources.GetObject("appearance27.Image");
			buttonTool4.SharedProps.AppearancesSmall.Appearance = appearance27;
			buttonTool4.SharedProps.Caption = "Absteigend";
			buttonTool4.SharedProps.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
			popupMenuTool1.SharedProps.Caption = "PopupMenuTool1";
			buttonTool7.InstanceProps.IsFirstInGroup = true;
			popupMenuTool1.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
				buttonTool5,
				buttonTool6,
				buttonTool7});
			appearance28.Image = resources.GetObject("appearance28.Image");
			buttonTool8.SharedProps.AppearancesSmall.Appearance = appearance28;
			buttonTool8.SharedProps.Caption = "Neuer Text zur Applikation";
			buttonTool8.SharedProps.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
			buttonTool8.SharedProps.Enabled = false;
			this.utm1_1.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
				buttonTool2,
				buttonTool3,
				buttonTool4,
				popupMenuTool1,
				buttonTool8});
			this.utm1_1.ToolClick += new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler(this.utm1_1_ToolClick);
			// 
			// _panel4_Toolbars_Dock_Area_Right
			// 
			this._panel4_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._panel4_Toolbars_Dock_Area_Right.BackColor = System.Drawing.SystemColors.Control;
			this._panel4_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
			this._panel4_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
			this._panel4_Toolbars_Dock_Area_Right.Location = new System.Drawing.Point(224, 27);
			this._panel4_Toolbars_Dock_Area_Right.Name = "_panel4_Toolbars_Dock_Area_Right";
			this._panel4_Toolbars_Dock_Area_Right.Size = new System.Drawing.Size(0, 262);
			this._panel4_Toolbars_Dock_Area_Right.ToolbarsManager = this.utm1_1;
			// 
			// _panel4_Toolbars_Dock_Area_Top
			// 
			this._panel4_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._panel4_Toolbars_Dock_Area_Top.BackColor = System.Drawing.SystemColors.Control;
			this._panel4_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
			this._panel4_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
			this._panel4_Toolbars_Dock_Area_Top.Location = new System.Drawing.Point(0, 0);
			this._panel4_Toolbars_Dock_Area_Top.Name = "_panel4_Toolbars_Dock_Area_Top";
			this._panel4_Toolbars_Dock_Area_Top.Size = new System.Drawing.Size(224, 27);
			this._panel4_Toolbars_Dock_Area_Top.ToolbarsManager = this.utm1_1;
			// 
			// _panel4_Toolbars_Dock_Area_Bottom
			// 
			this._panel4_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._panel4_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.SystemColors.Control;
			this._panel4_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
			this._panel4_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
			this._panel4_Toolbars_Dock_Area_Bottom.Location = new System.Drawing.Point(0, 289);
			this._panel4_Toolbars_Dock_Area_Bottom.Name = "_panel4_Toolbars_Dock_Area_Bottom";
			this._panel4_Toolbars_Dock_Area_Bottom.Size = new System.Drawing.Size(224, 0);
			this._panel4_Toolbars_Dock_Area_Bottom.ToolbarsManager = this.utm1_1;
			// 
			// splitter3
			// 
			this.splitter3.Dock = System.Windows.Forms.DockStyle.Top;
			this.splitter3.Location = new System.Drawing.Point(0, 240);
			this.splitter3.Name = "splitter3";
			this.splitter3.Size = new System.Drawing.Size(224, 3);
			this.splitter3.TabIndex = 5;
			this.splitter3.TabStop = false;
			// 
			// trvText
			// 
			this.trvText.AllowDrop = true;
			appearance31.BackColor = System.Drawing.Color.White;
			appearance31.BackColor2 = System.Drawing.Color.FromArgb(220, 217, 210);
			appearance31.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
			this.trvText.Appearance = appearance31;
			this.trvText.BorderStyle = Infragistics.Win.UIElementBorderStyle.Etched;
			this.utm1.SetContextMenuUltra(this.trvText, "PopupMenuTool1");
			this.trvText.Dock = System.Windows.Forms.DockStyle.Top;
			this.trvText.FullRowSelect = true;
			this.trvText.HideSelection = false;
			this.trvText.ImageList = this.imageList1;
			this.trvText.Location = new System.Drawing.Point(0, 27);
			this.trvText.Name = "trvText";
			this.trvText.Size = new System.Drawing.Size(224, 213);
			this.trvText.TabIndex = 0;
			this.trvText.AfterLabelEdit += new Infragistics.Win.UltraWinTree.AfterNodeChangedEventHandler(this.trvText_AfterLabelEdit);
			this.trvText.DragDrop += new System.Windows.Forms.DragEventHandler(this.trvText_DragDrop);
			this.trvText.AfterSelect += new Infragistics.Win.UltraWinTree.AfterNodeSelectEventHandler(this.trvText_AfterSelect);
			this.trvText.MouseDown += new System.Windows.Forms.MouseEventHandler(this.trvText_MouseDown);
			this.trvText.BeforeExpand += new Infragistics.Win.UltraWinTree.BeforeNodeChangedEventHandler(this.trvText_BeforeExpand);
			this.trvText.DoubleClick += new System.EventHandler(this.trvText_DoubleClick);
			this.trvText.QueryContinueDrag += new System.Windows.Forms.QueryContinueDragEventHandler(this.trvText_QueryContinueDrag);
			this.trvText.DragLeave += new System.EventHandler(this.trvText_DragLeave);
			this.trvText.DragOver += new System.Windows.Forms.DragEventHandler(this.trvText_DragOver);
			this.trvText.SelectionDragStart += new System.EventHandler(this.trvText_SelectionDragStart);
			// 
			// _ultraTabPageControl1_Toolbars_Dock_Area_Left
			// 
			this._ultraTabPageControl1_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._ultraTabPageControl1_Toolbars_Dock_Area_Left.BackColor = System.Drawing.SystemColors.Control;
			this._ultraTabPageControl1_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
			this._ultraTabPageControl1_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
			this._ultraTabPageControl1_Toolbars_Dock_Area_Left.Location = new System.Drawing.Point(0, 27);
			this._ultraTabPageControl1_Toolbars_Dock_Area_Left.Name = "_ultraTabPageControl1_Toolbars_Dock_Area_Left";
			this._ultraTabPageControl1_Toolbars_Dock_Area_Left.Size = new System.Drawing.Size(0, 505);
			this._ultraTabPageControl1_Toolbars_Dock_Area_Left.ToolbarsManager = this.utm1;
			// 
			// utm1
			// 
			this.utm1.DesignerFlags = 0;
			this.utm1.DockWithinContainer = this.ultraTabPageControl1;
			this.utm1.ShowFullMenusDelay = 500;
			this.utm1.Style = Infragistics.Win.UltraWinToolbars.ToolbarStyle.Office2003;
			ultraToolbar2.DockedColumn = 0;
			ultraToolbar2.DockedRow = 0;
			ultraToolbar2.Text = "UltraToolbar1";
			ultraToolbar2.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
				buttonTool9,
				buttonTool10,
				buttonTool11});
			this.utm1.Toolbars.AddRange(new Infragistics.Win.UltraWinToolbars.UltraToolbar[] {
				ultraToolbar2});
			this.utm1.ToolbarSettings.FillEntireRow = Infragistics.Win.DefaultableBoolean.True;
			appearance32.Image = resources.GetObject("appearance32.Image");
			buttonTool12.SharedProps.AppearancesSmall.Appearance = appearance32;
			buttonTool12.SharedProps.Caption = "Neuer Rootknoten";
			buttonTool12.SharedProps.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
			popupMenuTool2.SharedProps.Caption = "PopupMenuTool1";
			buttonTool15.InstanceProps.IsFirstInGroup = true;
			buttonTool16.InstanceProps.IsFirstInGroup = true;
			popupMenuTool2.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
				buttonTool13,
				buttonTool14,
				buttonTool15,
				buttonTool16});
			appearance33.Image = resources.GetObject("appearance33.Image");
			buttonTool17.SharedProps.AppearancesSmall.Appearance = appearance33;
			buttonTool17.SharedProps.Caption = "Aktualisieren";
			appearance34.Image = resources.GetObject("appearance34.Image");
			buttonTool18.SharedProps.AppearancesSmall.Appearance = appearance34;
			buttonTool18.SharedProps.Caption = "Expand";
			appearance35.Image = resources.GetObject("appearance35.Image");
			buttonTool19.SharedProps.AppearancesSmall.Appearance = appearance35;
			buttonTool19.SharedProps.Caption = "Collapse";
			buttonTool19.SharedProps.Visible = false;
			appearance36.Image = resources.GetObject("appearance36.Image");
			buttonTool20.SharedProps.AppearancesSmall.Appearance = appearance36;
			buttonTool20.SharedProps.Caption = "Umbenennen";
			buttonTool20.SharedProps.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
			appearance40.Image = resources.GetObject("appearance40.Image");
			buttonTool21.SharedProps.AppearancesSmall.Appearance = appearance40;
			buttonTool21.SharedProps.Caption = "Neuer Knoten";
			buttonTool21.SharedProps.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
			buttonTool21.SharedProps.Enabled = false;
			appearance41.Image = resources.GetObject("appearance41.Image");
			buttonTool22.SharedProps.AppearancesSmall.Appearance = appearance41;
			buttonTool22.SharedProps.Caption = "Löschen";
			buttonTool22.SharedProps.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
			this.utm1.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
				buttonTool12,
				popupMenuTool2,
				buttonTool17,
				buttonTool18,
				buttonTool19,
				buttonTool20,
				buttonTool21,
				buttonTool22});
			this.utm1.ToolClick += new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler(this.utm1_ToolClick);
			// 
			// _ultraTabPageControl1_Toolbars_Dock_Area_Right
			// 
			this._ultraTabPageControl1_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._ultraTabPageControl1_Toolbars_Dock_Area_Right.BackColor = System.Drawing.SystemColors.Control;
			this._ultraTabPageControl1_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
			this._ultraTabPageControl1_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
			this._ultraTabPageControl1_Toolbars_Dock_Area_Right.Location = new System.Drawing.Point(224, 27);
			this._ultraTabPageControl1_Toolbars_Dock_Area_Right.Name = "_ultraTabPageControl1_Toolbars_Dock_Area_Right";
			this._ultraTabPageControl1_Toolbars_Dock_Area_Right.Size = new System.Drawing.Size(0, 505);
			this._ultraTabPageControl1_Toolbars_Dock_Area_Right.ToolbarsManager = this.utm1;
			// 
			// _ultraTabPageControl1_Toolbars_Dock_Area_Top
			// 
			this._ultraTabPageControl1_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._ultraTabPageControl1_Toolbars_Dock_Area_Top.BackColor = System.Drawing.SystemColors.Control;
			this._ultraTabPageControl1_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
			this._ultraTabPageControl1_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
			this._ultraTabPageControl1_Toolbars_Dock_Area_Top.Location = new System.Drawing.Point(0, 0);
			this._ultraTabPageControl1_Toolbars_Dock_Area_Top.Name = "_ultraTabPageControl1_Toolbars_Dock_Area_Top";
			this._ultraTabPageControl1_Toolbars_Dock_Area_Top.Size = new System.Drawing.Size(224, 27);
			this._ultraTabPageControl1_Toolbars_Dock_Area_Top.ToolbarsManager = this.utm1;
			// 
			// _ultraTabPageControl1_Toolbars_Dock_Area_Bottom
			// 
			this._ultraTabPageControl1_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._ultraTabPageControl1_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.SystemColors.Control;
			this._ultraTabPageControl1_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
			this._ultraTabPageControl1_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
			this._ultraTabPageControl1_Toolbars_Dock_Area_Bottom.Location = new System.Drawing.Point(0, 532);
			this._ultraTabPageControl1_Toolbars_Dock_Area_Bottom.Name = "_ultraTabPageControl1_Toolbars_Dock_Area_Bottom";
			this._ultraTabPageControl1_Toolbars_Dock_Area_Bottom.Size = new System.Drawing.Size(224, 0);
			this._ultraTabPageControl1_Toolbars_Dock_Area_Bottom.ToolbarsManager = this.utm1;
			// 
			// ultraTabPageControl2
			// 
			this.ultraTabPageControl2.Controls.Add(this.ultraTabPageControl2_Fill_Panel);
			this.ultraTabPageControl2.Controls.Add(this._ultraTabPageControl2_Toolbars_Dock_Area_Left);
			this.ultraTabPageControl2.Controls.Add(this._ultraTabPageControl2_Toolbars_Dock_Area_Right);
			this.ultraTabPageControl2.Controls.Add(this._ultraTabPageControl2_Toolbars_Dock_Area_Top);
			this.ultraTabPageControl2.Controls.Add(this._ultraTabPageControl2_Toolbars_Dock_Area_Bottom);
			this.ultraTabPageControl2.Location = new System.Drawing.Point(-10000, -10000);
			this.ultraTabPageControl2.Name = "ultraTabPageControl2";
			this.ultraTabPageControl2.Size = new System.Drawing.Size(224, 532);
			// 
			// ultraTabPageControl2_Fill_Panel
			// 
			this.ultraTabPageControl2_Fill_Panel.Controls.Add(this.lvVar);
			this.ultraTabPageControl2_Fill_Panel.Cursor = System.Windows.Forms.Cursors.Default;
			this.ultraTabPageControl2_Fill_Panel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ultraTabPageControl2_Fill_Panel.Location = new System.Drawing.Point(0, 27);
			this.ultraTabPageControl2_Fill_Panel.Name = "ultraTabPageControl2_Fill_Panel";
			this.ultraTabPageControl2_Fill_Panel.Size = new System.Drawing.Size(224, 505);
			this.ultraTabPageControl2_Fill_Panel.TabIndex = 0;
			// 
			// lvVar
			// 
			this.lvVar.BackColor = System.Drawing.Color.PaleGoldenrod;
			this.lvVar.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.utmVariablen.SetContextMenuUltra(this.lvVar, "PopupMenuTool1");
			this.lvVar.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lvVar.FullRowSelect = true;
			this.lvVar.GridLines = true;
			this.lvVar.HideSelection = false;
			this.lvVar.Location = new System.Drawing.Point(0, 0);
			this.lvVar.Name = "lvVar";
			this.lvVar.Size = new System.Drawing.Size(224, 505);
			this.lvVar.TabIndex = 0;
			this.lvVar.UseCompatibleStateImageBehavior = false;
			this.lvVar.View = System.Windows.Forms.View.Details;
			this.lvVar.DoubleClick += new System.EventHandler(this.lvVar_DoubleClick);
			this.lvVar.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lvVar_MouseDown);
			// 
			// _ultraTabPageControl2_Toolbars_Dock_Area_Left
			// 
			this._ultraTabPageControl2_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._ultraTabPageControl2_Toolbars_Dock_Area_Left.BackColor = System.Drawing.SystemColors.Control;
			this._ultraTabPageControl2_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
			this._ultraTabPageControl2_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
			this._ultraTabPageControl2_Toolbars_Dock_Area_Left.Location = new System.Drawing.Point(0, 27);
			this._ultraTabPageControl2_Toolbars_Dock_Area_Left.Name = "_ultraTabPageControl2_Toolbars_Dock_Area_Left";
			this._ultraTabPageControl2_Toolbars_Dock_Area_Left.Size = new System.Drawing.Size(0, 505);
			this._ultraTabPageControl2_Toolbars_Dock_Area_Left.ToolbarsManager = this.utmVariablen;
			// 
			// utmVariablen
			// 
			this.utmVariablen.DesignerFlags = 0;
			this.utmVariablen.DockWithinContainer = this.ultraTabPageControl2;
			this.utmVariablen.ShowFullMenusDelay = 500;
			this.utmVariablen.Style = Infragistics.Win.UltraWinToolbars.ToolbarStyle.Office2003;
			ultraToolbar3.DockedColumn = 0;
			ultraToolbar3.DockedRow = 0;
			ultraToolbar3.Text = "UltraToolbar1";
			ultraToolbar3.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
				buttonTool23});
			this.utmVariablen.Toolbars.AddRange(new Infragistics.Win.UltraWinToolbars.UltraToolbar[] {
				ultraToolbar3});
			this.utmVariablen.ToolbarSettings.FillEntireRow = Infragistics.Win.DefaultableBoolean.True;
			appearance1.Image = resources.GetObject("appearance1.Image");
			buttonTool24.SharedProps.AppearancesSmall.Appearance = appearance1;
			buttonTool24.SharedProps.Caption = "Aufsteigend";
			buttonTool24.SharedProps.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
			appearance2.Image = resources.GetObject("appearance2.Image");
			buttonTool25.SharedProps.AppearancesSmall.Appearance = appearance2;
			buttonTool25.SharedProps.Caption = "Absteigend";
			buttonTool25.SharedProps.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
			appearance3.Image = resources.GetObject("appearance3.Image");
			buttonTool26.SharedProps.AppearancesSmall.Appearance = appearance3;
			buttonTool26.SharedProps.Caption = "Neue Variable";
			buttonTool26.SharedProps.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
			appearance4.Image = resources.GetObject("appearance4.Image");
			buttonTool27.SharedProps.AppearancesSmall.Appearance = appearance4;
			buttonTool27.SharedProps.Caption = "Variable bearbeiten";
			buttonTool27.SharedProps.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
			appearance5.Image = resources.GetObject("appearance5.Image");
			buttonTool28.SharedProps.AppearancesSmall.Appearance = appearance5;
			buttonTool28.SharedProps.Caption = "Variable löschen";
			buttonTool28.SharedProps.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
			appearance37.Image = resources.GetObject("appearance37.Image");
			buttonTool29.SharedProps.AppearancesSmall.Appearance = appearance37;
			buttonTool29.SharedProps.Caption = "Aktualisieren";
			popupMenuTool3.SharedProps.Caption = "PopupMenuTool1";
			buttonTool32.InstanceProps.IsFirstInGroup = true;
			popupMenuTool3.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
				buttonTool30,
				buttonTool31,
				buttonTool32,
				buttonTool33,
				buttonTool34});
			this.utmVariablen.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
				buttonTool24,
				buttonTool25,
				buttonTool26,
				buttonTool27,
				buttonTool28,
				buttonTool29,
				popupMenuTool3});
			this.utmVariablen.ToolClick += new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler(this.utmVariablen_ToolClick);
			// 
			// _ultraTabPageControl2_Toolbars_Dock_Area_Right
			// 
			this._ultraTabPageControl2_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._ultraTabPageControl2_Toolbars_Dock_Area_Right.BackColor = System.Drawing.SystemColors.Control;
			this._ultraTabPageControl2_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
			this._ultraTabPageControl2_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
			this._ultraTabPageControl2_Toolbars_Dock_Area_Right.Location = new System.Drawing.Point(224, 27);
			this._ultraTabPageControl2_Toolbars_Dock_Area_Right.Name = "_ultraTabPageControl2_Toolbars_Dock_Area_Right";
			this._ultraTabPageControl2_Toolbars_Dock_Area_Right.Size = new System.Drawing.Size(0, 505);
			this._ultraTabPageControl2_Toolbars_Dock_Area_Right.ToolbarsManager = this.utmVariablen;
			// 
			// _ultraTabPageControl2_Toolbars_Dock_Area_Top
			// 
			this._ultraTabPageControl2_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._ultraTabPageControl2_Toolbars_Dock_Area_Top.BackColor = System.Drawing.SystemColors.Control;
			this._ultraTabPageControl2_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
			this._ultraTabPageControl2_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
			this._ultraTabPageControl2_Toolbars_Dock_Area_Top.Location = new System.Drawing.Point(0, 0);
			this._ultraTabPageControl2_Toolbars_Dock_Area_Top.Name = "_ultraTabPageControl2_Toolbars_Dock_Area_Top";
			this._ultraTabPageControl2_Toolbars_Dock_Area_Top.Size = new System.Drawing.Size(224, 27);
			this._ultraTabPageControl2_Toolbars_Dock_Area_Top.ToolbarsManager = this.utmVariablen;
			// 
			// _ultraTabPageControl2_Toolbars_Dock_Area_Bottom
			// 
			this._ultraTabPageControl2_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._ultraTabPageControl2_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.SystemColors.Control;
			this._ultraTabPageControl2_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
			this._ultraTabPageControl2_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
			this._ultraTabPageControl2_Toolbars_Dock_Area_Bottom.Location = new System.Drawing.Point(0, 532);
			this._ultraTabPageControl2_Toolbars_Dock_Area_Bottom.Name = "_ultraTabPageControl2_Toolbars_Dock_Area_Bottom";
			this._ultraTabPageControl2_Toolbars_Dock_Area_Bottom.Size = new System.Drawing.Size(224, 0);
			this._ultraTabPageControl2_Toolbars_Dock_Area_Bottom.ToolbarsManager = this.utmVariablen;
			// 
			// frmText_Fill_Panel
			// 
			this.frmText_Fill_Panel.Controls.Add(this.ultraGroupBox3);
			this.frmText_Fill_Panel.Controls.Add(this.splitter2);
			this.frmText_Fill_Panel.Controls.Add(this.grp2);
			this.frmText_Fill_Panel.Controls.Add(this.splitter1);
			this.frmText_Fill_Panel.Controls.Add(this.ultraGroupBox1);
			this.frmText_Fill_Panel.Cursor = System.Windows.Forms.Cursors.Default;
			this.frmText_Fill_Panel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.frmText_Fill_Panel.Location = new System.Drawing.Point(0, 0);
			this.frmText_Fill_Panel.Name = "frmText_Fill_Panel";
			this.frmText_Fill_Panel.Size = new System.Drawing.Size(792, 573);
			this.frmText_Fill_Panel.TabIndex = 0;
			// 
			// ultraGroupBox3
			// 
			this.ultraGroupBox3.Controls.Add(this.panel3);
			this.ultraGroupBox3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ultraGroupBox3.Location = new System.Drawing.Point(233, 235);
			this.ultraGroupBox3.Name = "ultraGroupBox3";
			this.ultraGroupBox3.Size = new System.Drawing.Size(559, 338);
			this.ultraGroupBox3.SupportThemes = false;
			this.ultraGroupBox3.TabIndex = 4;
			this.ultraGroupBox3.Text = "Textdetails";
			this.ultraGroupBox3.ViewStyle = Infragistics.Win.Misc.GroupBoxViewStyle.Office2003;
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.panel3_Fill_Panel);
			this.panel3.Controls.Add(this._panel3_Toolbars_Dock_Area_Left);
			this.panel3.Controls.Add(this._panel3_Toolbars_Dock_Area_Right);
			this.panel3.Controls.Add(this._panel3_Toolbars_Dock_Area_Top);
			this.panel3.Controls.Add(this._panel3_Toolbars_Dock_Area_Bottom);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel3.Location = new System.Drawing.Point(2, 18);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(555, 318);
			this.panel3.TabIndex = 0;
			// 
			// panel3_Fill_Panel
			// 
			this.panel3_Fill_Panel.Controls.Add(this.cmbTheme);
			this.panel3_Fill_Panel.Controls.Add(this.richTextbox1);
			this.panel3_Fill_Panel.Controls.Add(this.txtKBZ);
			this.panel3_Fill_Panel.Controls.Add(this.label3);
			this.panel3_Fill_Panel.Controls.Add(this.txtNodeID);
			this.panel3_Fill_Panel.Controls.Add(this.txtID);
			this.panel3_Fill_Panel.Controls.Add(this.label2);
			this.panel3_Fill_Panel.Controls.Add(this.label1);
			this.panel3_Fill_Panel.Cursor = System.Windows.Forms.Cursors.Default;
			this.panel3_Fill_Panel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel3_Fill_Panel.Location = new System.Drawing.Point(0, 27);
			this.panel3_Fill_Panel.Name = "panel3_Fill_Panel";
			this.panel3_Fill_Panel.Size = new System.Drawing.Size(555, 291);
			this.panel3_Fill_Panel.TabIndex = 0;
			// 
			// cmbTheme
			// 
			this.cmbTheme.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.cmbTheme.FormattingEnabled = true;
			this.cmbTheme.Location = new System.Drawing.Point(107, 264);
			this.cmbTheme.Name = "cmbTheme";
			this.cmbTheme.Size = new System.Drawing.Size(437, 21);
			this.cmbTheme.TabIndex = 9;
			this.cmbTheme.Visible = false;
			// 
			// txtKBZ
			// 
			this.txtKBZ.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtKBZ.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.utm3.SetContextMenuUltra(this.txtKBZ, "PopupMenuTool2");
			this.utm3.SetContextMenuUltra(this.richTextbox1, "PopupMenuTool1");
			this.txtKBZ.Location = new System.Drawing.Point(108, 6);
			this.txtKBZ.MaxLength = 100;
			this.txtKBZ.Name = "txtKBZ";
			this.txtKBZ.Size = new System.Drawing.Size(436, 20);
			this.txtKBZ.TabIndex = 8;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 6);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(100, 23);
			this.label3.TabIndex = 7;
			this.label3.Text = "Kurzbezeichnung:";
			// 
			// txtNodeID
			// 
			this.txtNodeID.Location = new System.Drawing.Point(28, 78);
			this.txtNodeID.Name = "txtNodeID";
			this.txtNodeID.Size = new System.Drawing.Size(16, 20);
			this.txtNodeID.TabIndex = 5;
			this.txtNodeID.Visible = false;
			// 
			// txtID
			// 
			this.txtID.Location = new System.Drawing.Point(8, 78);
			this.txtID.Name = "txtID";
			this.txtID.Size = new System.Drawing.Size(16, 20);
			this.txtID.TabIndex = 4;
			this.txtID.Visible = false;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 32);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(100, 23);
			this.label2.TabIndex = 2;
			this.label2.Text = "Langtext:";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 264);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(100, 23);
			this.label1.TabIndex = 0;
			this.label1.Text = "Thema:";
			this.label1.Visible = false;
			// 
			// _panel3_Toolbars_Dock_Area_Left
			// 
			this._panel3_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._panel3_Toolbars_Dock_Area_Left.BackColor = System.Drawing.SystemColors.Control;
			this._panel3_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
			this._panel3_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
			this._panel3_Toolbars_Dock_Area_Left.Location = new System.Drawing.Point(0, 27);
			this._panel3_Toolbars_Dock_Area_Left.Name = "_panel3_Toolbars_Dock_Area_Left";
			this._panel3_Toolbars_Dock_Area_Left.Size = new System.Drawing.Size(0, 291);
			this._panel3_Toolbars_Dock_Area_Left.ToolbarsManager = this.utm3;
			// 
			// utm3
			// 
			this.utm3.DesignerFlags = 0;
			this.utm3.DockWithinContainer = this.panel3;
			this.utm3.ShowFullMenusDelay = 500;
			this.utm3.Style = Infragistics.Win.UltraWinToolbars.ToolbarStyle.Office2003;
			ultraToolbar4.DockedColumn = 0;
			ultraToolbar4.DockedRow = 0;
			ultraToolbar4.Text = "UltraToolbar1";
			ultraToolbar4.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
				buttonTool35,
				buttonTool36,
				buttonTool37});
			this.utm3.Toolbars.AddRange(new Infragistics.Win.UltraWinToolbars.UltraToolbar[] {
				ultraToolbar4});
			this.utm3.ToolbarSettings.FillEntireRow = Infragistics.Win.DefaultableBoolean.True;
			popupMenuTool4.SharedProps.Caption = "PopupMenuTool1";
			popupMenuTool4.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
				buttonTool38});
			appearance6.Image = resources.GetObject("appearance6.Image");
			buttonTool39.SharedProps.AppearancesSmall.Appearance = appearance6;
			buttonTool39.SharedProps.Caption = "Rechtschreibprüfung";
			buttonTool39.SharedProps.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
			appearance7.Image = resources.GetObject("appearance7.Image");
			buttonTool40.SharedProps.AppearancesSmall.Appearance = appearance7;
			buttonTool40.SharedProps.Caption = "Neu";
			appearance8.Image = resources.GetObject("appearance8.Image");
			buttonTool41.SharedProps.AppearancesSmall.Appearance = appearance8;
			buttonTool41.SharedProps.Caption = "Speichern";
			appearance9.Image = resources.GetObject("appearance9.Image");
			buttonTool42.SharedProps.AppearancesSmall.Appearance = appearance9;
			buttonTool42.SharedProps.Caption = "Löschen";
			appearance10.Image = resources.GetObject("appearance10.Image");
			buttonTool43.SharedProps.AppearancesSmall.Appearance = appearance10;
			buttonTool43.SharedProps.Caption = "Rechtschreibprüfung";
			buttonTool43.SharedProps.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
			popupMenuTool5.SharedProps.Caption = "PopupMenuTool2";
			popupMenuTool5.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
				buttonTool44});
			this.utm3.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
				popupMenuTool4,
				buttonTool39,
				buttonTool40,
				buttonTool41,
				buttonTool42,
				buttonTool43,
				popupMenuTool5});
			this.utm3.ToolClick += new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler(this.utm3_ToolClick);
			// 
			// _panel3_Toolbars_Dock_Area_Right
			// 
			this._panel3_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._panel3_Toolbars_Dock_Area_Right.BackColor = System.Drawing.SystemColors.Control;
			this._panel3_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
			this._panel3_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
			this._panel3_Toolbars_Dock_Area_Right.Location = new System.Drawing.Point(555, 27);
			this._panel3_Toolbars_Dock_Area_Right.Name = "_panel3_Toolbars_Dock_Area_Right";
			this._panel3_Toolbars_Dock_Area_Right.Size = new System.Drawing.Size(0, 291);
			this._panel3_Toolbars_Dock_Area_Right.ToolbarsManager = this.utm3;
			// 
			// _panel3_Toolbars_Dock_Area_Top
			// 
			this._panel3_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._panel3_Toolbars_Dock_Area_Top.BackColor = System.Drawing.SystemColors.Control;
			this._panel3_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
			this._panel3_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
			this._panel3_Toolbars_Dock_Area_Top.Location = new System.Drawing.Point(0, 0);
			this._panel3_Toolbars_Dock_Area_Top.Name = "_panel3_Toolbars_Dock_Area_Top";
			this._panel3_Toolbars_Dock_Area_Top.Size = new System.Drawing.Size(555, 27);
			this._panel3_Toolbars_Dock_Area_Top.ToolbarsManager = this.utm3;
			// 
			// _panel3_Toolbars_Dock_Area_Bottom
			// 
			this._panel3_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._panel3_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.SystemColors.Control;
			this._panel3_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
			this._panel3_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
			this._panel3_Toolbars_Dock_Area_Bottom.Location = new System.Drawing.Point(0, 318);
			this._panel3_Toolbars_Dock_Area_Bottom.Name = "_panel3_Toolbars_Dock_Area_Bottom";
			this._panel3_Toolbars_Dock_Area_Bottom.Size = new System.Drawing.Size(555, 0);
			this._panel3_Toolbars_Dock_Area_Bottom.ToolbarsManager = this.utm3;
			// 
			// splitter2
			// 
			this.splitter2.Dock = System.Windows.Forms.DockStyle.Top;
			this.splitter2.Location = new System.Drawing.Point(233, 232);
			this.splitter2.Name = "splitter2";
			this.splitter2.Size = new System.Drawing.Size(559, 3);
			this.splitter2.TabIndex = 3;
			this.splitter2.TabStop = false;
			// 
			// grp2
			// 
			this.grp2.Controls.Add(this.panel2);
			this.grp2.Dock = System.Windows.Forms.DockStyle.Top;
			this.grp2.Location = new System.Drawing.Point(233, 0);
			this.grp2.Name = "grp2";
			this.grp2.Size = new System.Drawing.Size(559, 232);
			this.grp2.SupportThemes = false;
			this.grp2.TabIndex = 2;
			this.grp2.Text = "Textliste";
			this.grp2.ViewStyle = Infragistics.Win.Misc.GroupBoxViewStyle.Office2003;
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.panel2_Fill_Panel);
			this.panel2.Controls.Add(this._panel2_Toolbars_Dock_Area_Left);
			this.panel2.Controls.Add(this._panel2_Toolbars_Dock_Area_Right);
			this.panel2.Controls.Add(this._panel2_Toolbars_Dock_Area_Top);
			this.panel2.Controls.Add(this._panel2_Toolbars_Dock_Area_Bottom);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.Location = new System.Drawing.Point(2, 18);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(555, 212);
			this.panel2.TabIndex = 0;
			// 
			// panel2_Fill_Panel
			// 
			this.panel2_Fill_Panel.Controls.Add(this.dgrText);
			this.panel2_Fill_Panel.Cursor = System.Windows.Forms.Cursors.Default;
			this.panel2_Fill_Panel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2_Fill_Panel.Location = new System.Drawing.Point(0, 27);
			this.panel2_Fill_Panel.Name = "panel2_Fill_Panel";
			this.panel2_Fill_Panel.Size = new System.Drawing.Size(555, 185);
			this.panel2_Fill_Panel.TabIndex = 0;
			// 
			// dgrText
			// 
			this.dgrText.AllowDrop = true;
			this.utm2.SetContextMenuUltra(this.dgrText, "PopupMenuTool1");
			appearance16.BackColor = System.Drawing.Color.White;
			appearance16.BackColor2 = System.Drawing.Color.FromArgb(220, 217, 210);
			appearance16.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
			this.dgrText.DisplayLayout.GroupByBox.Appearance = appearance16;
			this.dgrText.DisplayLayout.GroupByBox.Hidden = true;
			this.dgrText.DisplayLayout.GroupByBox.Prompt = "Gruppieren";
			appearance17.BackColor = System.Drawing.Color.Transparent;
			this.dgrText.DisplayLayout.GroupByBox.PromptAppearance = appearance17;
			this.dgrText.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
			this.dgrText.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
			this.dgrText.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
			this.dgrText.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dgrText.Location = new System.Drawing.Point(0, 0);
			this.dgrText.Name = "dgrText";
			this.dgrText.Size = new System.Drawing.Size(555, 185);
			this.dgrText.TabIndex = 0;
			this.dgrText.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dgrText_MouseDown);
			this.dgrText.DoubleClick += new System.EventHandler(this.dgrText_DoubleClick);
			this.dgrText.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this.dgrText_AfterSelectChange);
			this.dgrText.DragOver += new System.Windows.Forms.DragEventHandler(this.dgrText_DragOver);
			this.dgrText.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.dgrText_InitializeLayout);
			this.dgrText.MouseEnterElement += new Infragistics.Win.UIElementEventHandler(this.dgrText_MouseEnterElement);
			this.dgrText.DragDrop += new System.Windows.Forms.DragEventHandler(this.dgrText_DragDrop);
			// 
			// _panel2_Toolbars_Dock_Area_Left
			// 
			this._panel2_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._panel2_Toolbars_Dock_Area_Left.BackColor = System.Drawing.SystemColors.Control;
			this._panel2_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
			this._panel2_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
			this._panel2_Toolbars_Dock_Area_Left.Location = new System.Drawing.Point(0, 27);
			this._panel2_Toolbars_Dock_Area_Left.Name = "_panel2_Toolbars_Dock_Area_Left";
			this._panel2_Toolbars_Dock_Area_Left.Size = new System.Drawing.Size(0, 185);
			this._panel2_Toolbars_Dock_Area_Left.ToolbarsManager = this.utm2;
			// 
			// utm2
			// 
			this.utm2.DesignerFlags = 0;
			this.utm2.DockWithinContainer = this.panel2;
			this.utm2.ShowFullMenusDelay = 500;
			this.utm2.Style = Infragistics.Win.UltraWinToolbars.ToolbarStyle.Office2003;
			ultraToolbar5.DockedColumn = 0;
			ultraToolbar5.DockedRow = 0;
			ultraToolbar5.Text = "UltraToolbar1";
			ultraToolbar5.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
				buttonTool45,
				buttonTool46,
				buttonTool47,
				labelTool1,
				labelTool2,
				textBoxTool1});
			this.utm2.Toolbars.AddRange(new Infragistics.Win.UltraWinToolbars.UltraToolbar[] {
				ultraToolbar5});
			this.utm2.ToolbarSettings.FillEntireRow = Infragistics.Win.DefaultableBoolean.True;
			appearance11.Image = resources.GetObject("appearance11.Image");
			buttonTool48.SharedProps.AppearancesSmall.Appearance = appearance11;
			buttonTool48.SharedProps.Caption = "Filtern";
			appearance12.Image = resources.GetObject("appearance12.Image");
			buttonTool49.SharedProps.AppearancesSmall.Appearance = appearance12;
			buttonTool49.SharedProps.Caption = "Gruppieren";
			appearance13.Image = resources.GetObject("appearance13.Image");
			buttonTool50.SharedProps.AppearancesSmall.Appearance = appearance13;
			buttonTool50.SharedProps.Caption = "Aktualisieren";
			labelTool3.SharedProps.Caption = "Suchen:";
			labelTool3.SharedProps.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.TextOnlyAlways;
			textBoxTool2.SharedProps.Width = 100;
			labelTool4.SharedProps.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.TextOnlyAlways;
			labelTool4.SharedProps.Width = 10;
			appearance14.Image = resources.GetObject("appearance14.Image");
			buttonTool51.SharedProps.AppearancesSmall.Appearance = appearance14;
			buttonTool51.SharedProps.Caption = "Zuordnung rückgängig";
			buttonTool51.SharedProps.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
			popupMenuTool6.SharedProps.Caption = "PopupMenuTool1";
			buttonTool53.InstanceProps.IsFirstInGroup = true;
			popupMenuTool6.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
				buttonTool52,
				buttonTool53});
			appearance15.Image = resources.GetObject("appearance15.Image");
			buttonTool54.SharedProps.AppearancesSmall.Appearance = appearance15;
			buttonTool54.SharedProps.Caption = "Applikationszuordnung rückgängig";
			buttonTool54.SharedProps.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
			this.utm2.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
				buttonTool48,
				buttonTool49,
				buttonTool50,
				labelTool3,
				textBoxTool2,
				labelTool4,
				buttonTool51,
				popupMenuTool6,
				buttonTool54});
			this.utm2.ToolClick += new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler(this.utm2_ToolClick);
			// 
			// _panel2_Toolbars_Dock_Area_Right
			// 
			this._panel2_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._panel2_Toolbars_Dock_Area_Right.BackColor = System.Drawing.SystemColors.Control;
			this._panel2_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
			this._panel2_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
			this._panel2_Toolbars_Dock_Area_Right.Location = new System.Drawing.Point(555, 27);
			this._panel2_Toolbars_Dock_Area_Right.Name = "_panel2_Toolbars_Dock_Area_Right";
			this._panel2_Toolbars_Dock_Area_Right.Size = new System.Drawing.Size(0, 185);
			this._panel2_Toolbars_Dock_Area_Right.ToolbarsManager = this.utm2;
			// 
			// _panel2_Toolbars_Dock_Area_Top
			// 
			this._panel2_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._panel2_Toolbars_Dock_Area_Top.BackColor = System.Drawing.SystemColors.Control;
			this._panel2_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
			this._panel2_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
			this._panel2_Toolbars_Dock_Area_Top.Location = new System.Drawing.Point(0, 0);
			this._panel2_Toolbars_Dock_Area_Top.Name = "_panel2_Toolbars_Dock_Area_Top";
			this._panel2_Toolbars_Dock_Area_Top.Size = new System.Drawing.Size(555, 27);
			this._panel2_Toolbars_Dock_Area_Top.ToolbarsManager = this.utm2;
			// 
			// _panel2_Toolbars_Dock_Area_Bottom
			// 
			this._panel2_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._panel2_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.SystemColors.Control;
			this._panel2_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
			this._panel2_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
			this._panel2_Toolbars_Dock_Area_Bottom.Location = new System.Drawing.Point(0, 212);
			this._panel2_Toolbars_Dock_Area_Bottom.Name = "_panel2_Toolbars_Dock_Area_Bottom";
			this._panel2_Toolbars_Dock_Area_Bottom.Size = new System.Drawing.Size(555, 0);
			this._panel2_Toolbars_Dock_Area_Bottom.ToolbarsManager = this.utm2;
			// 
			// splitter1
			// 
			this.splitter1.Location = new System.Drawing.Point(230, 0);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(3, 573);
			this.splitter1.TabIndex = 1;
			this.splitter1.TabStop = false;
			// 
			// ultraGroupBox1
			// 
			this.ultraGroupBox1.Controls.Add(this.panel1);
			this.ultraGroupBox1.Dock = System.Windows.Forms.DockStyle.Left;
			this.ultraGroupBox1.Location = new System.Drawing.Point(0, 0);
			this.ultraGroupBox1.Name = "ultraGroupBox1";
			this.ultraGroupBox1.Size = new System.Drawing.Size(230, 573);
			this.ultraGroupBox1.SupportThemes = false;
			this.ultraGroupBox1.TabIndex = 0;
			this.ultraGroupBox1.Text = "Textstrukturen";
			this.ultraGroupBox1.ViewStyle = Infragistics.Win.Misc.GroupBoxViewStyle.Office2003;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.panel1_Fill_Panel);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(2, 18);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(226, 553);
			this.panel1.TabIndex = 0;
			// 
			// panel1_Fill_Panel
			// 
			this.panel1_Fill_Panel.Controls.Add(this.ultraTabControl1);
			this.panel1_Fill_Panel.Cursor = System.Windows.Forms.Cursors.Default;
			this.panel1_Fill_Panel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1_Fill_Panel.Location = new System.Drawing.Point(0, 0);
			this.panel1_Fill_Panel.Name = "panel1_Fill_Panel";
			this.panel1_Fill_Panel.Size = new System.Drawing.Size(226, 553);
			this.panel1_Fill_Panel.TabIndex = 0;
			// 
			// ultraTabControl1
			// 
			this.ultraTabControl1.Controls.Add(this.ultraTabSharedControlsPage1);
			this.ultraTabControl1.Controls.Add(this.ultraTabPageControl1);
			this.ultraTabControl1.Controls.Add(this.ultraTabPageControl2);
			this.ultraTabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ultraTabControl1.Location = new System.Drawing.Point(0, 0);
			this.ultraTabControl1.Name = "ultraTabControl1";
			this.ultraTabControl1.SharedControlsPage = this.ultraTabSharedControlsPage1;
			this.ultraTabControl1.Size = new System.Drawing.Size(226, 553);
			this.ultraTabControl1.Style = Infragistics.Win.UltraWinTabControl.UltraTabControlStyle.VisualStudio2005;
			this.ultraTabControl1.TabIndex = 1;
			ultraTab1.TabPage = this.ultraTabPageControl1;
			ultraTab1.Text = "Allgemein";
			ultraTab2.TabPage = this.ultraTabPageControl2;
			ultraTab2.Text = "Variablen";
			this.ultraTabControl1.Tabs.AddRange(new Infragistics.Win.UltraWinTabControl.UltraTab[] {
				ultraTab1,
				ultraTab2});
			this.ultraTabControl1.ViewStyle = Infragistics.Win.UltraWinTabControl.ViewStyle.Office2003;
			// 
			// ultraTabSharedControlsPage1
			// 
			this.ultraTabSharedControlsPage1.Location = new System.Drawing.Point(-10000, -10000);
			this.ultraTabSharedControlsPage1.Name = "ultraTabSharedControlsPage1";
			this.ultraTabSharedControlsPage1.Size = new System.Drawing.Size(224, 532);
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuItem1,
				this.menuItem3,
				this.menuItem4});
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuItem2});
			this.menuItem1.Text = "Datei";
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 0;
			this.menuItem2.Text = "Schließen";
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Enabled = false;
			this.menuItem3.Index = 1;
			this.menuItem3.Text = "Bearbeiten";
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 2;
			this.menuItem4.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuItem5,
				this.menuItem6});
			this.menuItem4.Text = "Hilfe";
			// 
			// menuItem5
			// 
			this.menuItem5.Index = 0;
			this.menuItem5.Text = "? - Rechtschreibprüfung";
			this.menuItem5.Click += new System.EventHandler(this.menuItem5_Click);
			// 
			// menuItem6
			// 
			this.menuItem6.Index = 1;
			this.menuItem6.Text = "? - Textbearbeitung und - übernahme ";
			this.menuItem6.Click += new System.EventHandler(this.menuItem6_Click);
			// 
			// richTextbox1
			// 
			this.richTextbox1.AcceptsTab = true;
			this.richTextbox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.richTextbox1.AutoWordSelection = true;
			this.richTextbox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.richTextbox1.EnableAutoDragDrop = true;
			this.richTextbox1.HideSelection = false;
			this.richTextbox1.Location = new System.Drawing.Point(107, 32);
			this.richTextbox1.Name = "richTextbox1";
			this.richTextbox1.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.ForcedVertical;
			this.richTextbox1.ShowSelectionMargin = true;
			this.richTextbox1.Size = new System.Drawing.Size(437, 253);
			this.richTextbox1.TabIndex = 10;
			this.richTextbox1.Text = "";
			this.richTextbox1.Leave += new System.EventHandler(this.richTextbox1_Leave_1);
			this.richTextbox1.Enter += new System.EventHandler(this.richTextbox1_Enter_1);
			// 
			// frmText
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(792, 573);
			this.Controls.Add(this.frmText_Fill_Panel);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu1;
			this.Name = "frmText";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Text On Demand";
			this.Load += new System.EventHandler(this.frmText_Load);
			this.ultraTabPageControl1.ResumeLayout(false);
			this.panel4.ResumeLayout(false);
			this.panel4_Fill_Panel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.trvApp)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.utm1_1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.trvText)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.utm1)).EndInit();
			this.ultraTabPageControl2.ResumeLayout(false);
			this.ultraTabPageControl2_Fill_Panel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.utmVariablen)).EndInit();
			this.frmText_Fill_Panel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox3)).EndInit();
			this.ultraGroupBox3.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.panel3_Fill_Panel.ResumeLayout(false);
			this.panel3_Fill_Panel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.utm3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.grp2)).EndInit();
			this.grp2.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panel2_Fill_Panel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dgrText)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.utm2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox1)).EndInit();
			this.ultraGroupBox1.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panel1_Fill_Panel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.ultraTabControl1)).EndInit();
			this.ultraTabControl1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
		#endregion //Constructors, Destructors and Type Initializers

		#region Private Event Handlers
        /// <summary>
        /// FORM LOAD 
        /// </summary>
        private void frmText_Load(object sender, System.EventArgs e)
        {
            // Load order matters: the draw filter and selection type are set before any nodes
            // exist, and sCon is created before the first method that opens it.
            Cursor.Current = Cursors.WaitCursor;
			trvText.DrawFilter        = UltraTree_DropHightLight_DrawFilter;
			// Extended selection lets the user pick several nodes, and trvText_SelectionDragStart
			// drags the whole SelectedNodes collection.
			trvText.Override.SelectionType = Infragistics.Win.UltraWinTree.SelectType.Extended;
            
            // Clear Form
            ClearFields();
            
            // ConnectionString aus Configfile lesen
            m_Connection    = new PlanetTools.Connector().ConnString("CIS");
            // Every later query shares this one connection object. The TextOnDemand calls instead
            // take m_Connection as a string.
            sCon            = new OleDbConnection(m_Connection);

			// Columns must exist before FillVarList adds sub-items, because each sub-item lines up
			// with a column by position.
			InitLvVar();
			FillVarList("ASC");
            FillGrid();

            // FillRootNodes expands the first root, which fires BeforeExpand and so also loads
            // that root's children.
            FillRootNodes();
			FillAppTree("ASC");
        
			// The argument false is passed to the rich text control's DisableTextOnDemand once the
			// lists are loaded.
			richTextbox1.DisableTextOnDemand(false);
            Cursor.Current  = Cursors.Default;
        }

		/// <summary>								
        /// Clear Fields
        /// </summary>
        private void ClearFields()
        {
			// An empty txtID marks the state where no record is shown. The save, delete and leave
			// handlers all check for it before they write anything.
			txtKBZ.Text   = ""; 
			richTextbox1.Text = "";
            txtID.Text     = "";
            txtNodeID.Text = "";
        }

        /// <summary>
        /// Reloads the grid with -1 as tree id, the same value the form uses for a text without a
        /// node. The toolbar refresh, NewText, DeleteText and an empty search all lead here.
        /// </summary>
        private void FillGrid()
        {
            dgrText.DataSource = null;
            // A failed load is swallowed, which leaves the grid unbound and the caption count at
            // 0.
            try
            {
                dgrText.DataSource = new TextOnDemand(m_Connection).FillTextGrid(-1);
            }
            catch{}

            // The caption always shows the row count of the current binding, for example
            // "Textliste - 12 Einträge".
            grp2.Text = "Textliste - " + dgrText.Rows.Count.ToString() + " Einträge";

            // Fields are cleared before the first row is selected, so they never show a record
            // that is no longer in the list.
            ClearFields();
            try
            {
                // On an empty grid Rows[0] throws; the catch then leaves nothing selected.
                dgrText.Rows[0].Activated = true;
                dgrText.Rows[0].Selected  = true;
            }
            catch{}
        }

        /// <summary>
        /// Same steps as the overload above, but it asks FillTextGrid for the texts of one tree id.
        /// trvText_DoubleClick uses it for leaf nodes.
        /// </summary>
        private void FillGrid(int treeID)
        {
            dgrText.DataSource = null;
            try
            {
                dgrText.DataSource = new TextOnDemand(m_Connection).FillTextGrid(treeID);
            }
            catch{}

            grp2.Text = "Textliste - " + dgrText.Rows.Count.ToString() + " Einträge";

            ClearFields();
            try
            {
                dgrText.Rows[0].Activated = true;
                dgrText.Rows[0].Selected  = true;
            }
            catch{}
        }

        /// <summary>
        /// Builds an id array of the parent plus its direct children and loads all their texts into
        /// the grid at once. Example: parent 7 with children 12 and 15 gives a count of 2, an array
        /// of size 3, and the ids [7, 12, 15]. Deeper descendants are not included.
        /// </summary>
        private void FillGridFromParent(int treeID)
        {
            Cursor.Current = Cursors.WaitCursor;
            dgrText.DataSource = null;
            
            int intChilds = 0;
            // Anzahl der Childs bei Parent_ID Knoten feststellen
            OleDbDataReader myReader;
            // First query: how many direct children the node has, which sizes the array.
            OleDbCommand myCommand = new OleDbCommand("SELECT Count(ID) as Anz FROM CIS_TEXT_HIERARCHY WHERE PARENT_ID = "+treeID+"", sCon);
            
            // The connection opens outside the try and closes after it, so it is closed whether or
            // not the read throws.
            myCommand.Connection.Open();
            try
            {
                myReader = myCommand.ExecuteReader();
                while (myReader.Read())
                {
                    intChilds = Convert.ToInt32(myReader["Anz"].ToString());
                }
            }
            catch (System.Exception)
            {
            }
            myCommand.Connection.Close();
            
            // With no children the method returns early. The grid has already been unbound, so it
            // stays empty and its caption keeps the previous count.
            if(intChilds == 0)
            {
                return;
            }
            
            // One extra slot is made for the parent itself, at index 0.
            intChilds++;
            int intCnt = 0;
            int[] treeArray = new int[intChilds];
            treeArray.SetValue(treeID, intCnt);
            intCnt++;

            myCommand = new OleDbCommand("SELECT ID FROM CIS_TEXT_HIERARCHY WHERE PARENT_ID = " + treeID + "", sCon);
            
            myCommand.Connection.Open();
            try
            {
                myReader = myCommand.ExecuteReader();
                while (myReader.Read())
                {
                    // Children fill slots 1 onwards in read order. A row beyond the counted size
                    // makes SetValue throw, and the catch keeps the ids stored so far.
                    treeArray.SetValue(Convert.ToInt32(myReader["ID"].ToString()), intCnt);
                    intCnt++;
                }
            }
            catch{}
            myCommand.Connection.Close();
            
            try
            {
                // The grid is bound to the texts of every id in the array.
                dgrText.DataSource = new TextOnDemand(m_Connection).FillTextGridArray(treeArray);
            }
            catch{}

            grp2.Text = "Textliste - " + dgrText.Rows.Count.ToString() + " Einträge";

            ClearFields();
            try
            {
                dgrText.Rows[0].Activated = true;
                dgrText.Rows[0].Selected  = true;
            }
            catch{}
            Cursor.Current = Cursors.Default;
        }


        /// <summary>
        /// Loads the texts of every hierarchy node that shares this ROOT_ID. No extra slot is
        /// needed, because NewRootNode stores a root's own ID as its ROOT_ID, so the root is
        /// counted too. Example: root 3 with descendants 8 and 9 counts 3 rows and gives [3, 8, 9].
        /// </summary>
        private void FillGridFromRoot(int rootID)
        {
            Cursor.Current = Cursors.WaitCursor;
            dgrText.DataSource = null;
            // Anzahl der Texte mit StrukturID = rootID
            int intChilds = 0;
            OleDbDataReader myReader;
            OleDbCommand myCommand = new OleDbCommand("SELECT Count(ID) as Anz FROM CIS_TEXT_HIERARCHY WHERE ROOT_ID = "+rootID+"", sCon);
            
            myCommand.Connection.Open();
            try
            {
                myReader = myCommand.ExecuteReader();
                while (myReader.Read())
                {
                    intChilds = Convert.ToInt32(myReader["Anz"].ToString());
                }
            }
            catch (System.Exception)
            {
            }
            myCommand.Connection.Close();
            
            if(intChilds == 0)
            {
                return;
            }

            int intCnt = 0;
            // Sized exactly to the count, so index 0 holds the first id read rather than a fixed
            // parent.
            int[] treeArray = new int[intChilds];

            myCommand = new OleDbCommand("SELECT ID FROM CIS_TEXT_HIERARCHY WHERE ROOT_ID = " + rootID + "", sCon);
            
            myCommand.Connection.Open();
            try
            {
                myReader = myCommand.ExecuteReader();
                while (myReader.Read())
                {
                    treeArray.SetValue(Convert.ToInt32(myReader["ID"].ToString()), intCnt);
                    intCnt++;
                }
            }
            catch{}
            myCommand.Connection.Close();
            
            try
            {
                dgrText.DataSource = new TextOnDemand(m_Connection).FillTextGridArray(treeArray);
            }
            catch{}

            grp2.Text = "Textliste - " + dgrText.Rows.Count.ToString() + " Einträge";

            ClearFields();
            try
            {
                dgrText.Rows[0].Activated = true;
                dgrText.Rows[0].Selected  = true;
            }
            catch{}
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// The column keys ID, NODE_ID, KBZ and BEZEICHNUNG must exist in every data source bound
        /// to dgrText, or this handler throws. ID is only hidden, and the other handlers still read
        /// it through Cells["ID"].
        /// </summary>
        private void dgrText_InitializeLayout(object sender, Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e)
        {
            e.Layout.Bands[0].Columns["ID"].Hidden        = true;
            e.Layout.Bands[0].Columns["NODE_ID"].Hidden   = true;
            
            e.Layout.Bands[0].Columns["KBZ"].Header.Caption = "Kurzbezeichnung";
            e.Layout.Bands[0].Columns["KBZ"].Width          = 200;

            e.Layout.Bands[0].Columns["BEZEICHNUNG"].Header.Caption = "Langtext";
            e.Layout.Bands[0].Columns["BEZEICHNUNG"].Width          = 350;
        }

        /// <summary>
        /// Any selection change clears the fields and then shows the active row. Without an active
        /// row the ShowText call throws inside the try, and the fields stay empty.
        /// </summary>
        private void dgrText_AfterSelectChange(object sender, Infragistics.Win.UltraWinGrid.AfterSelectChangeEventArgs e)
        {
            ClearFields();
            try
            {
                ShowText(Convert.ToInt32(dgrText.ActiveRow.Cells["ID"].Value.ToString()));
            }
            catch{}
        }

        /// <summary>
        /// A double click counts only while the pointer is over a row selector, as tracked by bDbl.
        /// Anywhere else the grid keeps its normal behaviour.
        /// </summary>
        private void dgrText_DoubleClick(object sender, System.EventArgs e)
        {
            if(!bDbl)
            {
                return;
            }

            // Builds the text object from the active row's ID and hands it to any listener of
            // SendTextInfo.
            TextOnDemand td = new TextOnDemand(Convert.ToInt32(dgrText.ActiveRow.Cells["ID"].Value.ToString()));
            // Event an Textdesigner
            if(SendTextInfo != null)
            {
                SendTextInfo(td);
            }

            td = null;
            // Setting DialogResult closes the form when it is shown modally, returning OK to the
            // caller.
            DialogResult = DialogResult.OK;
        }

        private void dgrText_MouseEnterElement(object sender, Infragistics.Win.UIElementEventArgs e)
        {
            // The element is recognised by its full type name as a string. Entering any other
            // element resets the flag in the line below.
            if(e.Element.GetType().ToString() == "Infragistics.Win.UltraWinGrid.RowSelectorUIElement")
            {
                this.bDbl = true;
                return;
            }
            this.bDbl = false;
        }

        private void dgrText_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
        {
            // Every drop effect is accepted over the grid; the real checks happen in
            // dgrText_DragDrop.
            e.Effect = DragDropEffects.All;
        }
        
        /// <summary>
        /// Takes two kinds of drop. A SelectedNodesCollection from trvText gives the Tag of its
        /// first node as a hierarchy id. An Int32 from trvApp is an application id. For an Int32
        /// payload the collection lookup yields null, Clone throws, and the catch reads the integer
        /// instead.
        /// </summary>
        private void dgrText_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
        {
            Infragistics.Win.UltraWinTree.SelectedNodesCollection aSelNodeCol;

            aSelNodeCol = (Infragistics.Win.UltraWinTree.SelectedNodesCollection)e.Data.GetData(typeof(Infragistics.Win.UltraWinTree.SelectedNodesCollection));
            int dropID = 0;
            // von CIS_TEXT_HIERACHY
            try
            {
                // Works on a clone of the collection, so later changes to the tree selection do
                // not affect the nodes read here.
                aSelNodeCol = (aSelNodeCol.Clone()) as Infragistics.Win.UltraWinTree.SelectedNodesCollection;
                dropID = Convert.ToInt32(aSelNodeCol[0].Tag);
            }
            catch
            {
                if (e.Data.GetDataPresent(typeof(System.Int32)))
                dropID = (int)e.Data.GetData(typeof(System.Int32));
            }
            
            // A dropID of 0 means neither payload was found, and the drop does nothing.
            if(dropID > 0)
            {
                string strSql = "";
                int intID = 0;
                int intRet = -1;
                
                // bDragFromApp is set true only when a drag starts in trvApp and false when one
                // starts in trvText. It decides whether dropID is a node ID (move texts) or an
                // application ID (link texts).
                if(!bDragFromApp)
                {
                    // Moves each selected grid row's text to the dropped node. One error box is
                    // shown for each row whose update returns non-zero.
                    foreach (UltraGridRow dgRow in dgrText.Selected.Rows)
                    {
                        intID = Convert.ToInt32(dgRow.Cells["ID"].Value.ToString());
						strSql = "UPDATE CIS_TEXTE SET NODE_ID = " + dropID + " WHERE ID = " + intID + "";
                        intRet = new TextOnDemand(m_Connection).ExecuteSQL(strSql);
                        if(intRet != 0)
                        {
                            MessageBox.Show("Grid DragDrop fehlgeschlagen!", "TextOnDemand", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
                else
                {
                    bool bExist;
                    foreach (UltraGridRow dgRow in dgrText.Selected.Rows)
                    {
                        intID = Convert.ToInt32(dgRow.Cells["ID"].Value.ToString());
                        // A link is inserted only when this text and application are not already
                        // linked, so repeated drops never create duplicate rows.
                        bExist = new TextOnDemand(m_Connection).CheckAppTextExist(intID, dropID);
                        if(!bExist)
                        {
                            // A new key is taken as the highest ID plus one, once per inserted
                            // row. Example: highest ID 30 gives 31, then 32 for the next row.
                            int maxID = new TextOnDemand(m_Connection).GetMaxID("CIS_APPLICATIONS_TEXT", "ID") + 1;
                            strSql = "INSERT INTO CIS_APPLICATIONS_TEXT(ID, TEXT_ID, ADM_APPLICATION_ID) VALUES(" + maxID + ", " + intID + ", " + dropID + ")";
                            intRet = new TextOnDemand(m_Connection).ExecuteSQL(strSql);
                        }
                    }
                    // Reset here, so a later drop from trvText is read as a node id again.
                    bDragFromApp = false;
                }
            }

        }

		/// <summary>
		/// Each press hides and disables "Zuordnung rückgängig". A right click shows it again, and
		/// enables it only when the active row's text has a NodeID above 0.
		/// </summary>
		private void dgrText_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			UltraToolbarsManager utm = utm2;
			ButtonTool btn = (ButtonTool) utm.Tools["Zuordnung rückgängig"];
            btn.SharedProps.Visible = false;
            btn.SharedProps.Enabled = false;
            // Wenn erg. Knoten, den Zuordnungsknoten anzeigen verwenden
			if(e.Button==MouseButtons.Right)
			{                
                btn.SharedProps.Visible = true;
                int intID = 0;
                try
                {
                    intID = Convert.ToInt32(dgrText.ActiveRow.Cells["ID"].Value.ToString());
                    TextOnDemand td = new TextOnDemand(intID);
                    if(td.NodeID > 0)
                    {
                        btn.SharedProps.Enabled = true;
                    }
                    else
                    {
                        btn.SharedProps.Enabled = false;
                    }
                    td = null;
                }
                catch{}
			}
		}

        /// <summary>
        /// Loads one record by id into the four detail fields. txtID gets the record's TextID,
        /// which Save, Delete and the leave handlers use later.
        /// </summary>
        private void ShowText(int id)
        {
            TextOnDemand txtOnDemand = new TextOnDemand(id);
            txtID.Text      = txtOnDemand.TextID.ToString();
            txtNodeID.Text  = txtOnDemand.NodeID.ToString();
			txtKBZ.Text     = txtOnDemand.KBZ;
			richTextbox1.Text = txtOnDemand.Bezeichnung;
            txtOnDemand     = null;
    }

        /// <summary>
        /// Neuen Text erstellen
        /// </summary>
        private void NewText()
        {
            // Inserts an empty record with the next free ID under the current m_NodeID, reloads
            // the full list, and selects the new row. Example: highest ID 41 gives a new text with
            // ID 42 and empty KBZ and BEZEICHNUNG.
            ClearFields();
		
			// The ID is taken from the current maximum just before the insert.
			int maxID = new TextOnDemand(m_Connection).GetMaxID("CIS_TEXTE", "ID") + 1;
			
            string strSql = "INSERT INTO CIS_TEXTE(ID, KBZ, BEZEICHNUNG, NODE_ID) VALUES(" + maxID + ", '', '', " + m_NodeID + ")";
            int intRet = new TextOnDemand(m_Connection).ExecuteSQL(strSql);
			// A return of 0 from ExecuteSQL is treated as success; on any other value nothing is
			// refreshed.
			if(intRet == 0)
			{
                // Grid füllen und Zeile auswählen
                this.FillGrid();
				// FillGrid selects the first row; that selection is undone here so only the new
				// row ends up selected.
				this.dgrText.Rows[0].Selected = false;
                foreach (UltraGridRow dgRow in this.dgrText.Rows)
                {
                    // Rows are matched by comparing the ID as a string, for example "42".
                    if(dgRow.Cells["ID"].Value.ToString() == maxID.ToString())
                    {
                        dgRow.Activated = true;
                        dgRow.Selected  = true;
                    }
                }
				
                // Focus moves to the short name field, ready for the new text.
                txtKBZ.Focus();

			}
		}

        /// <summary>
        /// Saves both detail fields to the record tid. It then writes them into the active row so
        /// the grid shows them without a reload, which assumes the active row is the record being
        /// shown.
        /// </summary>
        private void UpdateText(int tid)
        {
            TextOnDemand td = new TextOnDemand(tid);
            td.KBZ        = txtKBZ.Text;
			td.Bezeichnung = richTextbox1.Text;
            td.TextAutoUpdate(true);
            
			td            = null;
            dgrText.ActiveRow.Cells["KBZ"].Value          = txtKBZ.Text;
            dgrText.ActiveRow.Cells["BEZEICHNUNG"].Value  = richTextbox1.Text;
        } 

        /// <summary>
        /// Deletes after a Yes to the confirmation box. Only a return of 0 clears the fields and
        /// reloads the full list.
        /// </summary>
        private void DeleteText(int tid)
        {
            string strMsg = "Wollen Sie den Textbaustein wirklich löschen?";
            strMsg += "\nDiese Aktion kann nicht rückgängig gemacht werden!";
            DialogResult result = MessageBox.Show(strMsg, "TextOnDemand", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            if(result == DialogResult.No)
            {
                return;
            }
            
            int intRet = new TextOnDemand(m_Connection).ExecuteSQL("DELETE FROM CIS_TEXTE WHERE ID = " + tid + "");
            if(intRet == 0)
            {
                ClearFields();
                this.FillGrid();
            }
        }

        /// <summary>
        /// -Record Toolbar ToolClick
        /// </summary>
        private void utm3_ToolClick(object sender, Infragistics.Win.UltraWinToolbars.ToolClickEventArgs e)
        {
			// Handles the detail toolbar: spell checks for the long and short text, plus new, save
			// and delete.
			switch(e.Tool.Key)
			{
				case "Rechtschreibprüfung":
                    // An empty long text is never sent to the spell checker.
                    if(richTextbox1.Text == "")
					{
						break;
					}

                    Cursor.Current = Cursors.WaitCursor;
                    // The field text is replaced by whatever the spell checker returns.
                    richTextbox1.Text = SpellCheck.SpellCheck.PerformSpellCheck(richTextbox1.Text);
					Cursor.Current = Cursors.Default;
					break;
				// The second key spell-checks the short name field instead of the long text.
				case "Rechtschreibprüfung1":
                    if(txtKBZ.Text == "")
					{
						break;
					}
					Cursor.Current = Cursors.WaitCursor;
					txtKBZ.Text = SpellCheck.SpellCheck.PerformSpellCheck(txtKBZ.Text);
					Cursor.Current = Cursors.Default;
					break;
				case "Neu":
					NewText();
                    break;
                case "Speichern":
                    // With no record shown, Save does nothing.
                    if(txtID.Text == "")
                    {
                        break;
                    }
                    UpdateText(Convert.ToInt32(txtID.Text));
                    break;
                case "Löschen":
					// Delete likewise needs a shown record; DeleteText asks for confirmation
					// itself.
					if(txtID.Text != "")
					{
						DeleteText(Convert.ToInt32(txtID.Text));
					}
                    break;
            }
        }
        
        /// <summary>
        /// Text_Feld ToolClick
        /// </summary>
        private void utm2_ToolClick(object sender, Infragistics.Win.UltraWinToolbars.ToolClickEventArgs e)
        {
            // Handles the grid toolbar: filter and group toggles, refresh, search and the two undo
            // actions.
            switch(e.Tool.Key)
            {
                case "Filtern":
                    // Turning filtering on sets the filter mode to Default. Turning it off
                    // disables row filtering and sets SiblingRowsOnly. DirtyChildElements makes
                    // the grid redraw either way.
                    if(!bFilter)
                    {
                        this.dgrText.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.True;
                        this.dgrText.DisplayLayout.Override.RowFilterMode = Infragistics.Win.UltraWinGrid.RowFilterMode.Default;
                        dgrText.DisplayLayout.UIElement.DirtyChildElements();
                        this.bFilter = true;
                    }
                    else
                    {
                        if(this.bFilter)
                        {
                            this.dgrText.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.False;
                            dgrText.DisplayLayout.Override.RowFilterMode = Infragistics.Win.UltraWinGrid.RowFilterMode.SiblingRowsOnly;
                            dgrText.DisplayLayout.UIElement.DirtyChildElements();
                            this.bFilter = false;
                        }
                    }
                    break;
                case "Gruppieren":
                    // Shows or hides the group-by box, whose designer prompt reads "Gruppieren".
                    if(!bGroup)
                    {
                        dgrText.DisplayLayout.GroupByBox.Hidden = false;
                        this.bGroup = true;
                    }
                    else
                    {
                        if(this.bGroup)
                        {
                            dgrText.DisplayLayout.GroupByBox.Hidden = true;
                            this.bGroup = false;
                        }
                    }
                    break;
                case "Aktualisieren":
                    Cursor.Current = Cursors.WaitCursor;
                    this.FillGrid();
                    Cursor.Current = Cursors.Default;
                    break;
                // The search box's ToolClick runs a search with whatever text the box holds.
                case "txtSearch":
                    Infragistics.Win.UltraWinToolbars.TextBoxTool t = (Infragistics.Win.UltraWinToolbars.TextBoxTool)e.Tool;
                    ClearFields();
                    this.Search4Text(t.Text);
                    break;
                case "Zuordnung rückgängig":
                    this.UndoNodeAssign();
                    break;
                case "Applikationszuordnung rückgängig":
                    this.UndoAppAssign();
                    break;
            }
        }

        /// <summary>
        /// Suchen
        /// </summary>
        private void Search4Text(string searchText)
        {
            // An empty search term reloads the full list. Otherwise the grid is bound to the
            // search result, its first row selected, or the fields cleared when nothing matches.
            Cursor.Current = Cursors.WaitCursor;
            if(searchText == "")
            {
                this.FillGrid();
            }
            else
            {
                dgrText.DataSource = null;
                try
                {
                    dgrText.DataSource = new TextOnDemand(m_Connection).FillTextGridSearch(searchText);
                }
                catch{}
            
                if(dgrText.Rows.Count == 0)
                {
                    ClearFields();
                }
                else
                {
                    dgrText.Rows[0].Activated = true;
                    dgrText.Rows[0].Selected  = true;
                }
                
                grp2.Text = "Textliste - " + dgrText.Rows.Count.ToString() + " Einträge";  
            }
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Sets NodeID to -1 for every selected text and saves each one. The grid is not reloaded
        /// here.
        /// </summary>
        private void UndoNodeAssign()
        {
            int intID = 0;
            Cursor.Current = Cursors.WaitCursor;
            foreach (UltraGridRow dgRow in dgrText.Selected.Rows)
            {
                intID = Convert.ToInt32(dgRow.Cells["ID"].Value.ToString());
                TextOnDemand td = new TextOnDemand(intID);
                td.NodeID = -1;
                td.TextAutoUpdate(true);
                td = null;
            }
            Cursor.Current = Cursors.Default;
         }

        /// <summary>
        /// Removes the link between each selected text and m_AppID. The grid is reloaded for that
        /// application first, and only then is m_AppID reset to -1, so the reload still sees the
        /// id.
        /// </summary>
        private void UndoAppAssign()
        {
            int intID = 0;
            Cursor.Current = Cursors.WaitCursor;
            foreach (UltraGridRow dgRow in dgrText.Selected.Rows)
            {
                intID = Convert.ToInt32(dgRow.Cells["ID"].Value.ToString());
                // Only the link row is deleted; the text itself stays in CIS_TEXTE.
                string strSql = "DELETE FROM CIS_APPLICATIONS_TEXT WHERE TEXT_ID = " + intID + " AND ADM_APPLICATION_ID = " + m_AppID + "";
                new TextOnDemand(m_Connection).ExecuteSQL(strSql);
            }
            this.FillGridFromApp(m_AppID);
            m_AppID = -1;
            Cursor.Current = Cursors.Default;
        }
        #endregion

        #region Private Event Handlers Struktur-Bereich
        /// <summary>
        /// Struktur Feld ToolClick
        /// </summary>
        private void utm1_ToolClick(object sender, Infragistics.Win.UltraWinToolbars.ToolClickEventArgs e)
        {
            // Handles the hierarchy toolbar and its context menu.
            ButtonTool btnExpand;
            ButtonTool btnCollaps;

            switch(e.Tool.Key)
            {
                case "Aktualisieren":
                    this.FillRootNodes();
                    break;
                // Expand and Collapse swap visibility, so only one of the pair is ever shown.
                // Collapse starts out hidden in InitializeComponent.
                case "Expand":
                    btnExpand = (ButtonTool)e.Tool;
				    btnCollaps = (ButtonTool) utm1.Tools["Collapse"];
                    btnExpand.SharedProps.Visible  = false;
                    btnCollaps.SharedProps.Visible = true;
                    this.trvText.ExpandAll();
                    break;
                case "Collapse":
                    btnCollaps = (ButtonTool)e.Tool;
                    btnExpand = (ButtonTool)utm1.Tools["Expand"];
                    btnExpand.SharedProps.Visible  = true;
                    btnCollaps.SharedProps.Visible = false;
                    this.trvText.CollapseAll();
                    break;
                case "Neuer Rootknoten":
                    this.NewRootNode();
                    break;
                case "Umbenennen":
                    // Puts the active node into label editing. When the edit ends, AfterLabelEdit
                    // saves it through RenNode.
                    this.trvText.ActiveNode.BeginEdit();
                    break;
                case "Neuer Knoten":
                    this.NewNode(trvText.ActiveNode);
                    break;
                case "Löschen":
                    string strMsg = "Wollen Sie den Knoten wirklich löschen?";
                    strMsg += "\nDiese Aktion kann nicht rückgängig gemacht werden!";
                    DialogResult result = MessageBox.Show(strMsg, "TextOnDemand", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                    // Only a Yes deletes. DeleteNode acts on the active node, not on every
                    // selected node.
                    if(result == DialogResult.Yes)
                    {
                        DeleteNode(trvText.ActiveNode);
                    }
                    break;
            }
        }

        /// <summary>
        /// Rootknoten in Treeview einfügen
        /// </summary>
        private void FillRootNodes()
        {
            // Rebuilds the tree from rows whose PARENT_ID is -1, ordered by NODE_POS. Tag holds
            // the ID as an int, which the other handlers read, and Key holds the same ID as a
            // string.
            trvText.Nodes.Clear();
            string strSql = "SELECT * FROM CIS_TEXT_HIERARCHY WHERE PARENT_ID = -1 ORDER BY NODE_POS";
            OleDbCommand myCommand = new OleDbCommand(strSql, sCon);
            myCommand.Connection.Open();
            try
            {
                OleDbDataReader myReader = myCommand.ExecuteReader();
                
                while (myReader.Read())
                {
                    UltraTreeNode myNode = new UltraTreeNode();
                    myNode.Tag = Convert.ToInt32(myReader["ID"].ToString());
                    myNode.Key = myReader["ID"].ToString();
                    myNode.Text = myReader["TEXT_DE"].ToString();
                    myNode.Override.NodeAppearance.Image          = 0;
                    myNode.Override.ExpandedNodeAppearance.Image  = 1;
                    // HAS_CHILD is tested through its string form "True". Nodes with children get
                    // an expansion indicator, so that BeforeExpand can load them on demand.
                    if(myReader["HAS_CHILD"].ToString() == "True")
                    {
                        myNode.Override.ShowExpansionIndicator = ShowExpansionIndicator.Always;
                    }
                    else
                    {
                        myNode.Override.ShowExpansionIndicator = ShowExpansionIndicator.Never;
                    }
                    // Adding a node whose Key already exists throws; the catch skips that node and
                    // keeps reading.
                    try
                    {
                        trvText.Nodes.Add(myNode);
                    }
                    catch (System.Exception)
                    {
                    }
                }
            }
            catch (System.Exception)
            {
            }
            myCommand.Connection.Close();
            if(trvText.Nodes.Count > 0)
            {
                // Expanding the first root fires BeforeExpand, which loads its children.
                trvText.Nodes[0].Expanded = true;
            }
        }
        
        /// <summary>
        /// Anhängige Knoten in Treeview einfügen
        /// </summary>
        private void FillChildNodes(UltraTreeNode pNode)
        {
            // Clears and reloads the node's children on every expansion, so the tree always
            // reflects the database at that moment. Only nodes with HAS_CHILD "True" get an
            // explicit indicator here; the others keep the default.
            pNode.Nodes.Clear();
            string strSql = "SELECT * FROM CIS_TEXT_HIERARCHY WHERE PARENT_ID = " + Convert.ToInt32(pNode.Tag) + " ORDER BY NODE_POS";
            OleDbCommand myCommand = new OleDbCommand(strSql, sCon);
            myCommand.Connection.Open();
            try
            {
                OleDbDataReader myReader = myCommand.ExecuteReader();
                while (myReader.Read())
                {
                    UltraTreeNode myNode = new UltraTreeNode();
                    myNode.Tag = Convert.ToInt32(myReader["ID"].ToString());
                    myNode.Key = myReader["ID"].ToString();
                    myNode.Text = myReader["TEXT_DE"].ToString();
                    myNode.Override.NodeAppearance.Image          = 0;
                    myNode.Override.ExpandedNodeAppearance.Image  = 1;
                    if(myReader["HAS_CHILD"].ToString() == "True")
                    {
                        myNode.Override.ShowExpansionIndicator = ShowExpansionIndicator.Always;
                    }
                    try
                    {
                        pNode.Nodes.Add(myNode);
                    }
                    catch{}
                }
            }
            catch (System.Exception)
            {
            }
            myCommand.Connection.Close();
        }
        
        /// <summary>
        /// Any selection change records the node's id and root in m_NodeID and m_RootID. NewText
        /// and NewNode use them later.
        /// </summary>
        private void trvText_AfterSelect(object sender, Infragistics.Win.UltraWinTree.SelectEventArgs e)
        {
            TextTreeInfo tNodeInfo = new TextTreeInfo(Convert.ToInt32(trvText.ActiveNode.Tag));
            m_NodeID = tNodeInfo.NodeTag;
            m_RootID = tNodeInfo.RootID;
            tNodeInfo = null;
        }

        /// <summary>
        /// Lazy loading: children are read only when a node is about to expand.
        /// </summary>
        private void trvText_BeforeExpand(object sender, Infragistics.Win.UltraWinTree.CancelableNodeEventArgs e)
        {
            FillChildNodes(e.TreeNode);
        }
        
        /// <summary>
        /// Saves the edited label to the database as the node's name.
        /// </summary>
        private void trvText_AfterLabelEdit(object sender, Infragistics.Win.UltraWinTree.NodeEventArgs e)
        {
            RenNode(e.TreeNode);
        }
        
        /// <summary>
        /// On a right click, "Neuer Knoten" and "Umbenennen" are enabled only when the tree has at
        /// least one node.
        /// </summary>
        private void trvText_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            UltraToolbarsManager utm = this.utm1;
            // Wenn "irgendwas" erg. Knoten, "Neuer Knoten" anzeigen verwenden
			if(e.Button==MouseButtons.Right)
			{
				ButtonTool btnNewNode = (ButtonTool) utm.Tools["Neuer Knoten"];
				ButtonTool btnRename = (ButtonTool) utm.Tools["Umbenennen"];
                if(trvText.Nodes.Count == 0)
                {
                    btnNewNode.SharedProps.Enabled = false;
                    btnRename.SharedProps.Enabled = false;
                    return;
                }
                btnNewNode.SharedProps.Enabled = true;
                btnRename.SharedProps.Enabled = true;
			}
        }

        /// <summary>
        /// Picks the text set by node kind. A root loads everything under its ROOT_ID. An inner
        /// node with children loads itself plus its direct children. A leaf loads only its own
        /// texts. Then the node is expanded.
        /// </summary>
        private void trvText_DoubleClick(object sender, System.EventArgs e)
        {
            TextTreeInfo tti = new TextTreeInfo(Convert.ToInt32(trvText.ActiveNode.Tag));
            if(!trvText.ActiveNode.IsRootLevelNode)
            {
                if(!tti.HasChild)
                {
                    FillGrid(tti.NodeTag);
                }
                else
                {
                    FillGridFromParent(tti.NodeTag);
                }
            }
            else
            {
                FillGridFromRoot(tti.NodeTag);
            }
            tti = null;

            try
            {
                trvText.ActiveNode.Expanded = true;
            }
            catch{}
        }
        #endregion
                
        #region Funktionen Struktur-Bereich
        /// <summary>
        /// CIS_TEXT HIERARCY neuer Knoten
        /// </summary>
        private void NewRootNode()
        {
            // The next NODE_POS is the highest position plus one, counted over the whole table.
            // ROOT_ID is set to the node's own ID. Example: highest ID 20 and highest position 5
            // give ID 21, position 6, root 21, and the name 'NN'.
            int intMaxPos = new TextOnDemand(m_Connection).GetMaxID("CIS_TEXT_HIERARCHY", "NODE_POS") + 1;
            int intMaxID  = new TextOnDemand(m_Connection).GetMaxID("CIS_TEXT_HIERARCHY", "ID") + 1;
            string strSql = "INSERT INTO CIS_TEXT_HIERARCHY(ID, PARENT_ID, HAS_CHILD, TEXT_DE, NODE_POS, ROOT_ID) VALUES(" + intMaxID + ", -1, 0, 'NN', " + intMaxPos + ", " + intMaxID + ")";
            int intRet = new TextOnDemand(m_Connection).ExecuteSQL(strSql);
            if(intRet == 0)
            {
                // The new node is read back from the database, so its tree entry matches the
                // stored row.
                TextTreeInfo tInfo   = new TextTreeInfo(intMaxID);
                UltraTreeNode myNode = new UltraTreeNode();
                myNode.Tag   = tInfo.NodeTag;
                myNode.Key   = tInfo.NodeKey; 
                myNode.Text  = tInfo.NodeText;
                myNode.Override.NodeAppearance.Image          = 0;
                myNode.Override.ExpandedNodeAppearance.Image  = 1;
                if(tInfo.HasChild)
                {
                    myNode.Override.ShowExpansionIndicator = ShowExpansionIndicator.Always;
                }
                else
                {
                    myNode.Override.ShowExpansionIndicator = ShowExpansionIndicator.Never;
                }
                
                try
                {
                    trvText.Nodes.Add(myNode);
                }
                catch{}
            }
        }
        
        /// <summary>
        /// CIS_TEXT HIERARCY neuer Unterknoten
        /// </summary>
        private void NewNode(UltraTreeNode node)
        {
            // Inserts a child under node. Its position is the highest among that parent's children
            // plus one, its root is the parent's root, and its name is 'NN'. The parent is then
            // marked as having children.
            TextTreeInfo tti     = new TextTreeInfo(Convert.ToInt32(node.Tag));
            m_RootID = tti.RootID;
            // Position is counted per parent here, unlike NewRootNode, which counts over the whole
            // table.
            int intMaxPos        = new TextTreeInfo(m_Connection).GetMaxPos(tti.NodeTag) + 1;
            int intMaxID         = new TextOnDemand(m_Connection).GetMaxID("CIS_TEXT_HIERARCHY", "ID") + 1;
            string strSql        = "INSERT INTO CIS_TEXT_HIERARCHY(ID, PARENT_ID, HAS_CHILD, TEXT_DE, NODE_POS, ROOT_ID) VALUES(" + intMaxID + ", " + tti.NodeTag + ", 0, 'NN', " + intMaxPos + ", " + m_RootID + ")";
            int intRet           = new TextOnDemand(m_Connection).ExecuteSQL(strSql);
            if(intRet == 0)
            {
                // HAS_CHILD is saved as true, so the next FillChildNodes or FillRootNodes shows an
                // indicator on the parent.
                tti.HasChild = true;
                tti.AutoUpdate(true);
                UltraTreeNode myNode = new UltraTreeNode();
                myNode.Tag  = intMaxID;
                myNode.Key  = intMaxID.ToString();
                myNode.Text = "NN";
                myNode.Override.NodeAppearance.Image          = 0;
                myNode.Override.ExpandedNodeAppearance.Image  = 1;

                try
                {
                    node.Nodes.Add(myNode);
                    // The indicator is forced on before expanding, so a parent that was a leaf can
                    // now open.
                    node.Override.ShowExpansionIndicator = ShowExpansionIndicator.Always;
                    node.Expanded  = true;
                    // Expanding a collapsed node reloads its children, the new one last.
                    myNode = node.Nodes[node.Nodes.Count - 1];
                    node.Selected  = false;
                    myNode.Selected = true;
                    // Starts label editing, so the 'NN' name can be replaced right away; the
                    // result is saved through RenNode.
                    myNode.BeginEdit();
		        }
                catch{}
            }
        }
        
        /// <summary>
        /// CIS_TEXT HIERARCY umbenennen
        /// </summary>
        private void RenNode(UltraTreeNode node)
        {
            // Reads the node's record, sets its name to the label text, and saves it.
            TextTreeInfo tti= new TextTreeInfo(Convert.ToInt32(node.Tag));
            tti.NodeText    = node.Text;
            tti.AutoUpdate(true);
            tti               = null;
        }

        /// <summary>
        /// CIS_TEXT HIERARCY löschen
        /// </summary>
        private void DeleteNode(UltraTreeNode node)
        {
            // Deletes the node and its direct child rows, and sets NODE_ID to -1 on any text that
            // pointed at the node or at one of those children. Rows further down the hierarchy
            // keep their PARENT_ID.
            TextTreeInfo tti = new TextTreeInfo(Convert.ToInt32(node.Tag));

            // The texts of the child nodes become unassigned too, before those nodes are deleted.
            if(tti.HasChild)
            {
                // This overload binds the node id to the positional ? placeholder, as OLE DB
                // commands use.
                new TextOnDemand(m_Connection).ExecuteSQL("UPDATE CIS_TEXTE SET NODE_ID = -1 WHERE NODE_ID IN (SELECT ID FROM CIS_TEXT_HIERARCHY WHERE PARENT_ID = ?)", new object[] { tti.NodeTag });
            }
            
            // Child rows are deleted only after their texts have been unassigned in the step
            // above.
            string strSQL = "DELETE FROM CIS_TEXT_HIERARCHY WHERE PARENT_ID = " + tti.NodeTag + "";
            new TextOnDemand(m_Connection).ExecuteSQL(strSQL);
            
            strSQL = "DELETE FROM CIS_TEXT_HIERARCHY WHERE ID = " + tti.NodeTag + "";
            new TextOnDemand(m_Connection).ExecuteSQL(strSQL);
            
            // Texts attached directly to the deleted node are unassigned last.
            strSQL = "UPDATE CIS_TEXTE SET NODE_ID = -1 WHERE NODE_ID = " + tti.NodeTag + "";
            new TextOnDemand(m_Connection).ExecuteSQL(strSQL);

            tti = null;
            // Removes the node, with any loaded child nodes, from the tree control.
            node.Remove();
        }

        /// <summary>
        /// Repaints the tree each time the draw filter reports that its highlight changed.
        /// </summary>
        private void UltraTree_DropHightLight_DrawFilter_Invalidate(object sender, EventArgs e)
        {
           	this.trvText.Invalidate();       
        }


        /// <summary>
        /// Nodes that are not selected keep every drop state, including dropping onto the node.
        /// </summary>
        private void UltraTree_DropHightLight_DrawFilter_QueryStateAllowedForNode(object sender, UltraTree_DropHightLight_DrawFilter_Class.QueryStateAllowedForNodeEventArgs args)
        {
            // selektierte Nodes dürfen nicht onnode droppen.
            if (args.Node.Selected)
                args.StatesAllowed = DropLinePositionEnum.AboveNode | DropLinePositionEnum.BelowNode;
        }

        /// <summary>
        /// Moves the dragged nodes inside the tree control according to the drop position the draw
        /// filter reports. The code here does not write the new order to the database.
        /// </summary>
        private void trvText_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
        {
            				UltraTreeNode oTreeNode;
				SelectedNodesCollection aSelNodeCol;

				// The target is the node the draw filter last highlighted in DragOver.
				UltraTreeNode oPrvTreeNode = this.UltraTree_DropHightLight_DrawFilter.DropHightLightNode; 

				aSelNodeCol = (Infragistics.Win.UltraWinTree.SelectedNodesCollection)e.Data.GetData(typeof(Infragistics.Win.UltraWinTree.SelectedNodesCollection));
				try
				{
					// Sorting by position keeps the dragged nodes in their on-screen order when
					// they are repositioned.
					aSelNodeCol = (aSelNodeCol.Clone()) as Infragistics.Win.UltraWinTree.SelectedNodesCollection;
					aSelNodeCol.SortByPosition();
				}
				catch
				{
					// A payload without a node collection, such as an application id from trvApp,
					// ends here and leaves the tree unchanged.
					int dropID = 0;
					try
					{
						if (e.Data.GetDataPresent(typeof(System.Int32)))
							dropID = (int)e.Data.GetData(typeof(System.Int32));
					}
					catch{}

					int nodeID = Convert.ToInt32(oPrvTreeNode.Tag);
					return;
				}
				
				switch(this.UltraTree_DropHightLight_DrawFilter.DropLinePosition)
				{
					case DropLinePositionEnum.OnNode :
					{
						// Each node becomes a child of the target. The highlight is cleared and
						// the target is collapsed and expanded again after each move.
						for (int i = 0; i <= aSelNodeCol.Count - 1; i++)
						{
							oTreeNode = aSelNodeCol[i];
							this.UltraTree_DropHightLight_DrawFilter.ClearDropHighlight();
							oTreeNode.Reposition(oPrvTreeNode.Nodes);
							oPrvTreeNode.Expanded = false;
							oPrvTreeNode.Expanded = true;
						}

						break;
					}
					case DropLinePositionEnum.BelowNode :
					{
						// Each node is placed after the previous one, so the order holds. Example:
						// dropping A and B below X gives X, A, B.
						for (int i = 0; i <= aSelNodeCol.Count - 1; i++)
						{
							oTreeNode = aSelNodeCol[i];
							oTreeNode.Reposition(oPrvTreeNode, NodePosition.Next);
							oPrvTreeNode = oTreeNode;
						}

						break;
					}
					case DropLinePositionEnum.AboveNode :
					{
						// Each node is placed just before the same target, so the order again
						// holds. Example: A then B before X gives A, B, X.
						for (int i = 0; i <= aSelNodeCol.Count - 1; i++)
						{
							oTreeNode = aSelNodeCol[i];
							oTreeNode.Reposition(oPrvTreeNode, NodePosition.Previous);
						}

						break;
					}
				}
        }
       
        /// <summary>
        /// Removes the drop marker when the pointer leaves the tree.
        /// </summary>
        private void trvText_DragLeave(object sender, System.EventArgs e)
        {
            this.UltraTree_DropHightLight_DrawFilter.ClearDropHighlight();
        }
        
        /// <summary>
        /// Refuses a drop outside any node, or onto a node that has a selected ancestor. Example:
        /// with P selected, hovering over P's grandchild finds P while walking up, so the effect is
        /// None and the highlight is cleared.
        /// </summary>
        private void trvText_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
        {
            UltraTreeNode oTreeNode;
            UltraTreeNode oParent;
            System.Drawing.Point oPoint;

            oPoint = this.trvText.PointToClient(new System.Drawing.Point(e.X, e.Y));
            oTreeNode = this.trvText.GetNodeFromPoint(oPoint);
            // A selected node cannot go into its own subtree, so nothing is dropped below it.
            oParent = oTreeNode == null ? null : oTreeNode.Parent;
            while (oParent != null && !oParent.Selected)
                oParent = oParent.Parent;
            if (oTreeNode == null || oParent != null) 
            {
                e.Effect = DragDropEffects.None; //Drop is not allowed at this position
                this.UltraTree_DropHightLight_DrawFilter.ClearDropHighlight();
                return;
            }
              
            // Otherwise the draw filter works out above, below or on from the point, and the drop
            // is allowed as Copy.
            this.UltraTree_DropHightLight_DrawFilter.SetDropHighlightNode(oTreeNode, oPoint);
            e.Effect = DragDropEffects.Copy;
        }
                
        private void trvText_QueryContinueDrag(object sender, System.Windows.Forms.QueryContinueDragEventArgs e)
        {
            // Escape cancels the drag and clears the marker it left behind.
            if (e.EscapePressed)
            {
                e.Action = DragAction.Cancel;
                UltraTree_DropHightLight_DrawFilter.ClearDropHighlight();
            }
        }

        /// <summary>
        /// Marks the drag as coming from the hierarchy, then drags the whole selected node
        /// collection.
        /// </summary>
        private void trvText_SelectionDragStart(object sender, System.EventArgs e)
        {
            this.bDragFromApp = false;
            trvText.DoDragDrop(this.trvText.SelectedNodes, DragDropEffects.Copy);
        }
        #endregion

        #region Funktionen und Variable Applik.-Bereich
        /// <summary>
        /// Each press disables "Neuer Text zur Applikation". A right click with exactly one
        /// selected node stores its Tag as m_AppID and enables the button. The root has no Tag, and
        /// Convert.ToInt32(null) is 0, so NewTextForApp then refuses it.
        /// </summary>
        private void trvApp_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            UltraToolbarsManager utm = this.utm1_1;
            ButtonTool btn = (ButtonTool) utm.Tools["Neuer Text zur Applikation"];
            btn.SharedProps.Enabled = false;
			if(e.Button==MouseButtons.Right)
			{
				if(trvApp.SelectedNodes.Count == 1)
                {
                    this.m_AppID = Convert.ToInt32(trvApp.ActiveNode.Tag);
					btn.SharedProps.Enabled = true;
				}
			}
        }

		/// <summary>
		/// Rebuilds the applications tree under one root with key "root". Each application from
		/// ADM_APPLICATIONS becomes a child with its ID as Tag and Key. strSort is "ASC" or "DESC"
		/// and goes straight into the ORDER BY clause.
		/// </summary>
		private void FillAppTree(string strSort)
		{
			trvApp.Nodes.Clear();
			UltraTreeNode root = new UltraTreeNode();
			root.Key = "root";
			root.Text = "Verfügbare Applikationen";
			root.Override.NodeAppearance.Image=3;
			root.Override.ExpandedNodeAppearance.Image=4;
			trvApp.Nodes.Add(root);
            string strSql = "SELECT ID, APPNAME FROM ADM_APPLICATIONS ORDER BY APPNAME " + strSort;
            OleDbCommand myCommand = new OleDbCommand(strSql, sCon);
            myCommand.Connection.Open();
            try
            {
                OleDbDataReader myReader = myCommand.ExecuteReader();
                while (myReader.Read())
                {
                    UltraTreeNode node = new UltraTreeNode();
                    node.Tag = Convert.ToInt32(myReader["ID"].ToString());
                    node.Text = myReader["APPNAME"].ToString();
                    node.Key = myReader["ID"].ToString();
					node.Override.NodeAppearance.Image = 2;
                    try
                    {
						root.Nodes.Add(node);
                    }
                    catch{}
                }
            }
            catch (System.Exception)
            {
            }
            myCommand.Connection.Close();
			root.Expanded = true;
		}

		/// <summary>
		/// The root holds no application and cannot be dragged. For any other node, the drop
		/// payload is the application ID as an Int32.
		/// </summary>
		private void trvApp_SelectionDragStart(object sender, System.EventArgs e)
		{
            if(trvApp.ActiveNode.IsRootLevelNode)
            {
                return;
            }
            this.bDragFromApp = true;
			this.trvApp.DoDragDrop(Convert.ToInt32(trvApp.ActiveNode.Tag), DragDropEffects.Copy);
		}
		
		/// <summary>
		/// Double-clicking the root loads the grid with -1. Any other node stores its id in m_AppID
		/// and loads the texts linked to that application.
		/// </summary>
		private void trvApp_DoubleClick(object sender, System.EventArgs e)
		{
            if (this.trvApp.SelectedNodes.Count == 0)
            {
                return;
            }

            Cursor.Current = Cursors.WaitCursor;
            if(trvApp.ActiveNode.IsRootLevelNode)
            {
                this.FillGridFromApp(-1);
            }
            else
            {
                this.m_AppID = Convert.ToInt32(this.trvApp.ActiveNode.Tag);
                this.FillGridFromApp(this.m_AppID);
            }

			try
			{
				trvApp.ActiveNode.Expanded = true;
			}
			catch{}
            Cursor.Current = Cursors.Default;
		}
       
        /// <summary>
        /// Binds the grid to the texts of one application and selects the first row, with the same
        /// handling of errors and empty results as FillGrid.
        /// </summary>
        private void FillGridFromApp(int appID)
        {
            dgrText.DataSource = null;
            try
            {
                dgrText.DataSource = new TextOnDemand(m_Connection).FillTextGridFromApp(appID);
            }
            catch{}

            grp2.Text = "Textliste - " + dgrText.Rows.Count.ToString() + " Einträge";

            ClearFields();
            try
            {
                dgrText.Rows[0].Activated = true;
                dgrText.Rows[0].Selected  = true;
            }
            catch{}
        }

		/// <summary>
		/// View Werkzeugeleiste ToolClick
		/// </summary>
		private void utm1_1_ToolClick(object sender, Infragistics.Win.UltraWinToolbars.ToolClickEventArgs e)
		{
            // Refresh and ascending both reload in "ASC" order, descending reloads in "DESC"
            // order.
            switch(e.Tool.Key)
            {
                case "Aktualisieren":
					this.FillAppTree("ASC");
                    break;
                case "Aufsteigend":
					this.FillAppTree("ASC");
                    break;
                case "Absteigend":
					this.FillAppTree("DESC");
                    break;
                case "Neuer Text zur Applikation":
                    this.NewTextForApp();
                    break;
            }
		}
      
		private void NewTextForApp()
		{
            // Needs a real application, chosen by right-clicking a node in trvApp; 0 or -1 stops
            // here.
            if(this.m_AppID <= 0)
            {
                return;
            }
			// The new text is always created without a node, whatever was selected in trvText.
			m_NodeID = -1;
			Cursor.Current = Cursors.WaitCursor;
			ClearFields();
		
			int maxID = new TextOnDemand(m_Connection).GetMaxID("CIS_TEXTE", "ID") + 1;
			// The text's ID is kept in textID, because maxID is reused for the link row below.
			int textID = maxID;
			
            string strSql = "INSERT INTO CIS_TEXTE(ID, KBZ, BEZEICHNUNG, NODE_ID) VALUES(" + maxID + ", '', '', " + m_NodeID + ")";
            int intRet = new TextOnDemand(m_Connection).ExecuteSQL(strSql);
			if(intRet == 0)
			{
				maxID = new TextOnDemand(m_Connection).GetMaxID("CIS_APPLICATIONS_TEXT", "ID") + 1;
				// The link row's result is not checked; the grid is reloaded either way.
				strSql = "INSERT INTO CIS_APPLICATIONS_TEXT(ID, TEXT_ID, ADM_APPLICATION_ID) VALUES(" + maxID + ", " + textID + ", " + m_AppID + ")";
				intRet = new TextOnDemand(m_Connection).ExecuteSQL(strSql);
				
				// Grid füllen und Zeile auswählen
				this.FillGrid();
				dgrText.Rows[0].Selected = false;
				foreach (UltraGridRow dgRow in dgrText.Rows)
				{
					if(dgRow.Cells["ID"].Value.ToString() == textID.ToString())
					{
						dgRow.Activated = true;
						dgRow.Selected  = true;
					}
				}
                txtKBZ.Focus();

			}
			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// The ID column has width 0, so it is hidden, but item.Text still carries the ID that
		/// EditVar and DeleteVar read. Column order must match the SubItems order in FillVarList.
		/// </summary>
		private void InitLvVar()
		{
			lvVar.Columns.Clear();
			lvVar.Columns.Add("ID",0 , HorizontalAlignment.Left);
			lvVar.Columns.Add("Variable", 100, HorizontalAlignment.Left);
			lvVar.Columns.Add("Tabelle", 150, HorizontalAlignment.Left);
			lvVar.Columns.Add("Feld", 150, HorizontalAlignment.Left);		
		}
		
        /// <summary>
        /// Refills the list sorted by VARIABLE_NAME in the given direction. intCnt tracks the index
        /// of the item just added, so its sub-items line up with the columns.
        /// </summary>
        private void FillVarList(string strSort)
		{
            int intCnt = 0;
			lvVar.Items.Clear();
			string strSql = "SELECT * FROM CIS_TEXT_VARIABLES ORDER BY VARIABLE_NAME " + strSort + "";
			OleDbCommand myCommand = new OleDbCommand(strSql, sCon);
			myCommand.Connection.Open();
			try
			{
				OleDbDataReader myReader = myCommand.ExecuteReader();
				while (myReader.Read())
				{
					// The ID becomes the item text, and the name, table and field follow as
					// sub-items 1 to 3.
					lvVar.Items.Add(myReader["ID"].ToString());
					lvVar.Items[intCnt].SubItems.Add(myReader["VARIABLE_NAME"].ToString());
					lvVar.Items[intCnt].SubItems.Add(myReader["TABLE_NAME"].ToString());
					lvVar.Items[intCnt].SubItems.Add(myReader["FIELD_NAME"].ToString());
					intCnt++;
				}
			}
			catch (System.Exception)
			{
			}
            myCommand.Connection.Close();
        }

		/// <summary>
		/// A right click with one selected item enables edit and delete, and with several it
		/// enables delete only. Any other press leaves both disabled.
		/// </summary>
		private void lvVar_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			UltraToolbarsManager utm = this.utmVariablen;
			ButtonTool btnEdit = (ButtonTool) utm.Tools["Variable bearbeiten"];
			ButtonTool btnDelete = (ButtonTool) utm.Tools["Variable löschen"];
			btnEdit.SharedProps.Enabled = false;
			btnDelete.SharedProps.Enabled = false;
			if(e.Button==MouseButtons.Right)
			{
				if(lvVar.SelectedItems.Count == 1)
                {
					btnEdit.SharedProps.Enabled = true;
					btnDelete.SharedProps.Enabled = true;
				}
				if(lvVar.SelectedItems.Count > 1)
				{
					btnEdit.SharedProps.Enabled = false;
					btnDelete.SharedProps.Enabled = true;
				}
			}
		}

		private void utmVariablen_ToolClick(object sender, Infragistics.Win.UltraWinToolbars.ToolClickEventArgs e)
		{
			switch(e.Tool.Key)
			{
				case "Aktualisieren":
					FillVarList("ASC");
					break;
				case "Aufsteigend":
					FillVarList("ASC");
					break;
				case "Absteigend":
					FillVarList("DESC");
					break;
				case "Neue Variable":
					NewVar();
                    break;
				case "Variable bearbeiten":
					EditVar();
					break;
				case "Variable löschen":
					DeleteVar();
                    break;
            }
		}

		/// <summary>
		/// Opens the editor for a new variable, with id -1 and true. When it reports back, the list
		/// is reloaded and the new item selected.
		/// </summary>
		private void NewVar() 
		{
			frmEditVar varEditor = new frmEditVar();
			varEditor.SendNewVarText += new VarHnd(EditVar_SendNewVarText);
			varEditor.InitForm(m_Connection, -1, true);
			varEditor.ShowDialog();
		}

		/// <summary>
		/// The selected item's Text is the variable ID. With nothing selected, the index throws and
		/// the catch does nothing.
		/// </summary>
		private void EditVar()
		{
			int intID = -1;
			try
			{
				intID = Convert.ToInt32(lvVar.SelectedItems[0].Text);
				frmEditVar varEditor = new frmEditVar();
				varEditor.SendVarText += new VarHnd(EditVar_SendVarText);
				varEditor.InitForm(m_Connection, intID, false);
				varEditor.ShowDialog();
			}
			catch{}
		}

		/// <summary>
		/// After one confirmation, deletes every selected variable by ID, then reloads the list in
		/// ascending order.
		/// </summary>
		private void DeleteVar()
		{
			int intID = -1;
			string strSql = "";

			string strMsg = "Wollen Sie die Variable(n) wirklich löschen?";
			strMsg += "\nDiese Aktion kann nicht rückgängig gemacht werden!";
			DialogResult result = MessageBox.Show(strMsg, "Text on demand", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
			
			if(result == DialogResult.No)
			{
				return;
			}
			
			foreach(ListViewItem item in lvVar.SelectedItems) 
			{
				intID = Convert.ToInt32(item.Text);
				strSql = "DELETE FROM CIS_TEXT_VARIABLES WHERE ID = " + intID + "";
				new TextOnDemand(m_Connection).ExecuteSQL(strSql);
			}
			this.FillVarList("ASC");
		}

		/// <summary>
		/// A positive id with text updates the shown name. An id of 0 or less with empty text
		/// removes the selected item. Any other combination changes nothing.
		/// </summary>
		private void EditVar_SendVarText(int varID, string varText)
		{
			if(varID > 0 && varText != "")
			{
				lvVar.SelectedItems[0].SubItems[1].Text = varText;
			}
			else if(varID <= 0 && varText == "")
			{
				lvVar.SelectedItems[0].Remove();
			}
		}
		
		/// <summary>
		/// Reloads the list and selects the item whose ID matches the one the editor reported.
		/// </summary>
		private void EditVar_SendNewVarText(int varID, string varText)
		{
			this.FillVarList("ASC");
			foreach (ListViewItem item in lvVar.Items) 
			{
				if(item.Text == varID.ToString())
				{
					item.Selected = true;
				}
			}
		}
       
		/// <summary>
		/// Puts the variable name on its own line at the start of the long text and saves at once
		/// if a record is shown. Example: name VAR and text "Hallo" give "VAR\nHallo".
		/// </summary>
		private void lvVar_DoubleClick(object sender, System.EventArgs e)
		{
			string varText = lvVar.SelectedItems[0].SubItems[1].Text;
			richTextbox1.Text = varText + "\n" + richTextbox1.Text;
            // With no record shown there is nothing to save.
            if(txtID.Text == "")
            {
                return;
            }
            TextOnDemand txtOnDemand = new TextOnDemand(Convert.ToInt32(txtID.Text));
            txtOnDemand.Bezeichnung = richTextbox1.Text;
            txtOnDemand.TextAutoUpdate(true);
            txtOnDemand = null;
        }
        #endregion

        #region Private Event Handlers Textdetails
        /// <summary>
        /// Snapshot for the change check in txtKBZ_Leave.
        /// </summary>
        private void txtKBZ_Enter(object sender, System.EventArgs e)
        {
            m_CheckText = txtKBZ.Text;
        }
        
        /// <summary>
        /// An unchanged, non-empty name is left alone. An empty name shows a prompt and takes focus
        /// back. A changed name is saved and also written into the active grid row.
        /// </summary>
        private void txtKBZ_Leave(object sender, System.EventArgs e)
        {
            if(m_CheckText == txtKBZ.Text && txtKBZ.Text != "")
            {
                m_CheckText = "";
                return;
            }
            
            if(txtKBZ.Text == "")
            {
                MessageBox.Show("Geben Sie einen Text ein!", "TextOnDemand", MessageBoxButtons.OK, MessageBoxIcon.Information);
                m_CheckText = "";
                txtKBZ.Focus();
                return;
            }
            
            // Saves only the short name; the long text is handled by richTextbox1_Leave_1.
            TextOnDemand td = new TextOnDemand(Convert.ToInt32(txtID.Text));
            td.KBZ = txtKBZ.Text;
            td.TextAutoUpdate(true);
            td = null;
            m_CheckText = "";
            dgrText.ActiveRow.Cells["KBZ"].Value = txtKBZ.Text;
        }


        /// <summary>
        /// Snapshot for the change check in richTextbox1_Leave_1.
        /// </summary>
        private void richTextbox1_Enter_1(object sender, System.EventArgs e)
        {
			m_CheckText = richTextbox1.Text;
        }
        
        /// <summary>
        /// Skips saving when the text is unchanged or no record is shown. Unlike the short name, an
        /// empty long text is saved.
        /// </summary>
        private void richTextbox1_Leave_1(object sender, System.EventArgs e)
        {
            if(m_CheckText == richTextbox1.Text || txtID.Text == "")
            {
                m_CheckText = "";
                return;
            }

            TextOnDemand td = new TextOnDemand(Convert.ToInt32(txtID.Text));
			td.Bezeichnung = richTextbox1.Text;
            td.TextAutoUpdate(true);
            td = null;
            m_CheckText = "";
            dgrText.ActiveRow.Cells["BEZEICHNUNG"].Value = richTextbox1.Text;
        }


        #endregion

        #region Nicht benutzte Event Handlers
        /// <summary>
        /// F7 spell-checks a non-empty short name, replacing it with the result.
        /// </summary>
        private void txtKBZ_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if(e.KeyCode == System.Windows.Forms.Keys.F7)
            {
                if(txtKBZ.Text != "")
                {
                    Cursor.Current = Cursors.WaitCursor;
                    txtKBZ.Text = SpellCheck.SpellCheck.PerformSpellCheck(txtKBZ.Text);
                    Cursor.Current = Cursors.Default;
                }
            }
        }

	    /// <summary>
	    /// Closes a modal form with OK, the same result dgrText_DoubleClick sets.
	    /// </summary>
	    private void menuItem2_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.OK;
		}

		private void menuItem5_Click(object sender, System.EventArgs e)
		{
			frmSpellHelp spellHelp = new frmSpellHelp();
			spellHelp.ShowDialog();
		}

		private void menuItem6_Click(object sender, System.EventArgs e)
		{
			// Opens an HTML file from the application's startup folder with the system's default
			// program; any failure is shown in a message box.
			string strFile = Application.StartupPath+"\\info_todemand.html";
            try
            {
                System.Diagnostics.Process.Start(strFile);
            }
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message, "Text on demand", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
        #endregion

        #region Details Theme
		/// <summary>
		/// Sets table-qualified display and value members for a "Theme" table, then binds the combo
		/// to the DataSet created here. The combo and its label start out hidden.
		/// </summary>
		private void FillCmbTheme()
		{
			DataSet ds = new DataSet();
			try
			{
				cmbTheme.DataSource = null;
                cmbTheme.DisplayMember      = "Theme.TEXT_EN";
                cmbTheme.ValueMember = "Theme.ID";
				try
				{
					cmbTheme.DataSource        = ds;
                }
				catch{}
			}
			catch{}
		}
        #endregion

        #region Public Properites
		/// <summary>
		/// Editor ermitteln
		/// </summary>
		public string Editor
		{
			// Plain accessor over m_Editor.
			get { return m_Editor; }
			set { m_Editor = value; }
		}

		public string Sender
		{
			// Plain accessor over m_Sender.
			get { return m_Sender; }
			set { m_Sender = value; }
		}
        #endregion
    }
}
