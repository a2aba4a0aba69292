/*
 * Shows the document records of CIS_PO_PCD in a grid, lets the user edit their remark, note,
 * status and type in place, and opens or mails the files they point to. Initialize stores the
 * editor and loads the status and type lookups before the rows, and the grid's layout handler
 * attaches those lookups to two columns. The grid's CellUpdated event runs UpdateDB for the active
 * row. Toolbar and popup-menu clicks go through one handler that sends, views or reloads, and a
 * completed send raises RequestRefresh to the host.
 */
namespace CompoundDocumentExport
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Data;
	using System.Windows.Forms;
	using Infragistics.Win.UltraWinGrid;
	using Infragistics.Win.UltraWinToolbars;
	using Infragistics.Win;

	public class ucExportDocumentList : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Panel pnlGrid;
		/// <summary>
		/// Grid control whose inner ultraGrid1 raises the layout and double-click events hooked in
		/// the constructor.
		/// </summary>
		private mainGrid.plnMainGrid pmgPCD;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsManager ultraToolbarsManager1;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _ucExportDocumentList_Toolbars_Dock_Area_Left;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _ucExportDocumentList_Toolbars_Dock_Area_Right;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _ucExportDocumentList_Toolbars_Dock_Area_Top;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _ucExportDocumentList_Toolbars_Dock_Area_Bottom;
		public event PCDsSelectedDelegate PCDsSelected;
		/// <summary>
		/// Takes no arguments, so subscribers decide for themselves what to reload.
		/// </summary>
		public event RequestRefreshDelegate RequestRefresh;
		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		public delegate void PCDsSelectedDelegate( string[] PCDPaths );
		public delegate void RequestRefreshDelegate();


		/// <summary>
		/// Maps each status ID to its display text; FillValueLists fills it and the layout handler
		/// attaches it to the Status column.
		/// </summary>
		private Infragistics.Win.ValueList vlState = new Infragistics.Win.ValueList();
		private Infragistics.Win.ValueList vlType = new Infragistics.Win.ValueList();
		/// <summary>
		/// Set by Initialize and handed to every frmSendAsEmail that the send tool opens.
		/// </summary>
		private CustomerInformationLib.CustomerMember m_Editor;

		public ucExportDocumentList()
		{
			// Erforderlich für die Windows Form-Designerunterstützung
			InitializeComponent();
			// These handlers are attached after InitializeComponent, because pmgPCD is only
			// created inside it.
			pmgPCD.ultraGrid1.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(ultraGrid1_InitializeLayout);
			this.pmgPCD.ultraGrid1.DoubleClick += new System.EventHandler(this.pmgPCD_DoubleClick);
			// The context menu comes from the toolbar manager's popup menu, which
			// InitializeComponent attaches to pmgPCD.
			this.pmgPCD.useInternalContextMenu = false;
		}

		/// <summary> 
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Komponenten-Designer generierter Code
		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			Infragistics.Win.UltraWinToolbars.UltraToolbar ultraToolbar1 = new Infragistics.Win.UltraWinToolbars.UltraToolbar("UltraToolbar1");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool4 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Send");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool5 = new Infragistics.Win.UltraWinToolbars.ButtonTool("View");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool6 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Refresh");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool1 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Send");
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ucExportDocumentList));
			Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool1 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("PopupMenuTool1");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool2 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Send");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool3 = new Infragistics.Win.UltraWinToolbars.ButtonTool("View");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool7 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Refresh");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool8 = new Infragistics.Win.UltraWinToolbars.ButtonTool("View");
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool9 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Refresh");
			Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
			this.pnlGrid = new System.Windows.Forms.Panel();
			this.pmgPCD = new mainGrid.plnMainGrid();
			this.ultraToolbarsManager1 = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
			this._ucExportDocumentList_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this._ucExportDocumentList_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this._ucExportDocumentList_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this._ucExportDocumentList_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this.pnlGrid.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager1)).BeginInit();
			this.SuspendLayout();
			// 
			// pnlGrid
			// 
			this.pnlGrid.Controls.Add(this.pmgPCD);
			this.pnlGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlGrid.Location = new System.Drawing.Point(0, 49);
			this.pnlGrid.Name = "pnlGrid";
			this.pnlGrid.Size = new System.Drawing.Size(664, 387);
			this.pnlGrid.TabIndex = 0;
			// 
			// pmgPCD
			// 
			this.pmgPCD.AllowDragging = false;
			this.pmgPCD.CardView = false;
			this.ultraToolbarsManager1.SetContextMenuUltra(this.pmgPCD, "PopupMenuTool1");
			this.pmgPCD.ControlText = "PCD Dokumente";
			this.pmgPCD.CustomerID = 0;
			this.pmgPCD.CustomerMemberID = 0;
			this.pmgPCD.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pmgPCD.Filter = false;
			this.pmgPCD.FilterToolbarVisible = true;
			this.pmgPCD.Group = false;
			this.pmgPCD.InternalQuery = false;
			this.pmgPCD.InternalUpdate = false;
			this.pmgPCD.Location = new System.Drawing.Point(0, 0);
			this.pmgPCD.Name = "pmgPCD";
			this.pmgPCD.QueryTreeActivated = false;
			this.pmgPCD.SearchToolbarVisible = true;
			this.pmgPCD.Size = new System.Drawing.Size(664, 387);
			this.pmgPCD.StatusBarVisible = false;
			this.pmgPCD.strgKeyActive = false;
			this.pmgPCD.TabIndex = 0;
			this.pmgPCD.UserViewToolbarVisible = false;			
			this.pmgPCD.CellUpdated += new mainGrid.CellUpdateEventArgs(pmgPCD_CellUpdated);
			// 
			// ultraToolbarsManager1
			// 
			this.ultraToolbarsManager1.DesignerFlags = 1;
			this.ultraToolbarsManager1.DockWithinContainer = this;
			this.ultraToolbarsManager1.ShowFullMenusDelay = 500;
			ultraToolbar1.DockedColumn = 0;
			ultraToolbar1.DockedRow = 0;
			ultraToolbar1.Text = "UltraToolbar1";
			ultraToolbar1.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
																							  buttonTool4,
																							  buttonTool5,
																							  buttonTool6});
			this.ultraToolbarsManager1.Toolbars.AddRange(new Infragistics.Win.UltraWinToolbars.UltraToolbar[] {
																												  ultraToolbar1});
			appearance1.Image = ((object)(resources.GetObject("appearance1.Image")));
			buttonTool1.SharedProps.AppearancesSmall.Appearance = appearance1;
			buttonTool1.SharedProps.Caption = "Versenden";
			popupMenuTool1.SharedProps.Caption = "PopupMenuTool1";
			popupMenuTool1.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
																							   buttonTool2,
																							   buttonTool3,
																							   buttonTool7});
			appearance2.Image = ((object)(resources.GetObject("appearance2.Image")));
			buttonTool8.SharedProps.AppearancesSmall.Appearance = appearance2;
			buttonTool8.SharedProps.Caption = "Betrachten";
			appearance3.Image = ((object)(resources.GetObject("appearance3.Image")));
			buttonTool9.SharedProps.AppearancesSmall.Appearance = appearance3;
			buttonTool9.SharedProps.Caption = "Aktualisieren";
			this.ultraToolbarsManager1.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
																										   buttonTool1,
																										   popupMenuTool1,
																										   buttonTool8,
																										   buttonTool9});
			this.ultraToolbarsManager1.ToolClick += new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler(this.ultraToolbarsManager1_ToolClick);
			// 
			// _ucExportDocumentList_Toolbars_Dock_Area_Left
			// 
			this._ucExportDocumentList_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._ucExportDocumentList_Toolbars_Dock_Area_Left.BackColor = System.Drawing.SystemColors.Control;
			this._ucExportDocumentList_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
			this._ucExportDocumentList_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
			this._ucExportDocumentList_Toolbars_Dock_Area_Left.Location = new System.Drawing.Point(0, 49);
			this._ucExportDocumentList_Toolbars_Dock_Area_Left.Name = "_ucExportDocumentList_Toolbars_Dock_Area_Left";
			this._ucExportDocumentList_Toolbars_Dock_Area_Left.Size = new System.Drawing.Size(0, 387);
			this._ucExportDocumentList_Toolbars_Dock_Area_Left.ToolbarsManager = this.ultraToolbarsManager1;
			// 
			// _ucExportDocumentList_Toolbars_Dock_Area_Right
			// 
			this._ucExportDocumentList_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._ucExportDocumentList_Toolbars_Dock_Area_Right.BackColor = System.Drawing.SystemColors.Control;
			this._ucExportDocumentList_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
			this._ucExportDocumentList_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
			this._ucExportDocumentList_Toolbars_Dock_Area_Right.Location = new System.Drawing.Point(664, 49);
			this._ucExportDocumentList_Toolbars_Dock_Area_Right.Name = "_ucExportDocumentList_Toolbars_Dock_Area_Right";
			this._ucExportDocumentList_Toolbars_Dock_Area_Right.Size = new System.Drawing.Size(0, 387);
			this._ucExportDocumentList_Toolbars_Dock_Area_Right.ToolbarsManager = this.ultraToolbarsManager1;
			// 
			// _ucExportDocumentList_Toolbars_Dock_Area_Top
			// 
			this._ucExportDocumentList_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._ucExportDocumentList_Toolbars_Dock_Area_Top.BackColor = System.Drawing.SystemColors.Control;
			this._ucExportDocumentList_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
			this._ucExportDocumentList_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
			this._ucExportDocumentList_Toolbars_Dock_Area_Top.Location = new System.Drawing.Point(0, 0);
			this._ucExportDocumentList_Toolbars_Dock_Area_Top.Name = "_ucExportDocumentList_Toolbars_Dock_Area_Top";
			this._ucExportDocumentList_Toolbars_Dock_Area_Top.Size = new System.Drawing.Size(664, 24);
			this._ucExportDocumentList_Toolbars_Dock_Area_Top.ToolbarsManager = this.ultraToolbarsManager1;
			// 
			// _ucExportDocumentList_Toolbars_Dock_Area_Bottom
			// 
			this._ucExportDocumentList_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._ucExportDocumentList_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.SystemColors.Control;
			this._ucExportDocumentList_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
			this._ucExportDocumentList_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
			this._ucExportDocumentList_Toolbars_Dock_Area_Bottom.Location = new System.Drawing.Point(0, 436);
			this._ucExportDocumentList_Toolbars_Dock_Area_Bottom.Name = "_ucExportDocumentList_Toolbars_Dock_Area_Bottom";
			this._ucExportDocumentList_Toolbars_Dock_Area_Bottom.Size = new System.Drawing.Size(664, 0);
			this._ucExportDocumentList_Toolbars_Dock_Area_Bottom.ToolbarsManager = this.ultraToolbarsManager1;
			// 
			// ucExportDocumentList
			// 
			this.Controls.Add(this.pnlGrid);
			this.Controls.Add(this._ucExportDocumentList_Toolbars_Dock_Area_Left);
			this.Controls.Add(this._ucExportDocumentList_Toolbars_Dock_Area_Right);
			this.Controls.Add(this._ucExportDocumentList_Toolbars_Dock_Area_Top);
			this.Controls.Add(this._ucExportDocumentList_Toolbars_Dock_Area_Bottom);
			this.Name = "ucExportDocumentList";
			this.Size = new System.Drawing.Size(664, 436);
			this.pnlGrid.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Computed on every read from the current selection, so with no rows selected it returns
		/// an empty array.
		/// </summary>
		public string[] SelectedPCDs
		{
			get
			{
				return GetSelectedPaths();
			}
		}

		/// <summary>
		/// m_Editor stays null until this runs, and the send tool passes it to each mail dialog.
		/// </summary>
		public void Initialize( CustomerInformationLib.CustomerMember Editor )
		{
			m_Editor = Editor;
			// The value lists must be filled before the rows load, because the grid's layout
			// initialisation attaches vlState and vlType to the Status and Art columns.
			FillValueLists();
			LoadPCDs();
		}

		/// <summary>
		/// Reads both lookup tables over one connection and one command, changing only CommandText
		/// between them; the first reader is closed before the command runs again on the same
		/// connection.
		/// </summary>
		private void FillValueLists()
		{
			System.Data.SqlClient.SqlConnection myConn = new System.Data.SqlClient.SqlConnection( new PlanetTools.Connector().ConnStringSQL( "CIS" ) );
			System.Data.SqlClient.SqlCommand myCommand = new System.Data.SqlClient.SqlCommand("SELECT ID, DISPLAY_TEXT FROM CIS_PO_PCD_STATE", myConn);

			// New instances replace the old lists, so a reload must rebind the grid for the
			// columns to show fresh entries.
			vlState = new ValueList();
			vlType = new ValueList();

			myConn.Open();

			System.Data.SqlClient.SqlDataReader dr = myCommand.ExecuteReader();

			// An empty table leaves the value list empty.
			if ( dr.HasRows )
			{
				while ( dr.Read() )
				{
					// dr[0] is the ID kept as the cell's data value and dr[1] the text shown for
					// it; an ID of 3 with text X makes a cell holding 3 display X.
					vlState.ValueListItems.Add( dr[0], dr[1].ToString() );
				}
			}
			dr.Close();

			myCommand.CommandText = "SELECT ID, DISPLAY_TEXT FROM CIS_PO_PCD_TYPE";

			dr = myCommand.ExecuteReader();
			if ( dr.HasRows )
			{
				while ( dr.Read() )
				{
					vlType.ValueListItems.Add( dr[0], dr[1].ToString() );
				}
			}

			dr.Close();
			myConn.Close();
		}
		/// <summary>
		/// The array is as long as the selection, and entry i is the Dateipfad cell of
		/// SelectedRows[i], so the order follows the selection.
		/// </summary>
		private string[] GetSelectedPaths()
		{
			string[] Paths = new string[pmgPCD.SelectedRows.Count];
			for ( int i = 0; i < Paths.Length; i++ )
			{
				Paths[i] = pmgPCD.SelectedRows[i].Cells["Dateipfad"].Value.ToString();
			}
			return Paths;
		}

		/// <summary>
		/// Clearing DataSource first drops the old binding before a freshly filled table is bound.
		/// </summary>
		private void LoadPCDs()
		{
			pmgPCD.DataSource = null;

			System.Data.DataTable dtPCDs = new System.Data.DataTable("PCDs");
			System.Data.SqlClient.SqlConnection myConn = new System.Data.SqlClient.SqlConnection( new PlanetTools.Connector().ConnStringSQL( "CIS" ) );
			// The INNER JOIN lists only documents whose CREATOR_ID matches a member row.
			string sQuery = "SELECT CIS_PO_PCD.ID, " +
				"PATH as Dateipfad, " +
				"CIS_PO_PCD.DESCRIPTION as Bemerkung, " +
				"CIS_CUSTOMER_MEMBER.SURNAME as Bearbeiter, " +
				"CIS_PO_PCD.CREATE_DATE as Erzeugungsdatum, " +
				"CIS_PO_PCD.STATE_ID as Status, " +
				"CIS_PO_PCD.TYPE_ID as Art, " +
				"CIS_PO_PCD.NOTE as Notiz FROM " +
				"CIS_PO_PCD INNER JOIN CIS_CUSTOMER_MEMBER ON CIS_PO_PCD.CREATOR_ID = CIS_CUSTOMER_MEMBER.ID";
			System.Data.SqlClient.SqlDataAdapter myAdapter = new System.Data.SqlClient.SqlDataAdapter(sQuery, myConn);

			// The connection is opened here, so Fill leaves it open and the Close below is what
			// ends it.
			myConn.Open();

			try
			{
				// If Fill throws, the message goes only to the console, and the grid is bound to
				// whatever rows were read, possibly none.
				myAdapter.Fill( dtPCDs );
			}
			catch ( Exception ex )
			{
				System.Console.WriteLine( ex.Message );
			}

			myConn.Close();

			pmgPCD.DataSource = dtPCDs;
		}

		/// <summary>
		/// Each selected path that exists is started through the shell, which opens it in its
		/// associated program.
		/// </summary>
		private void pmgPCD_DoubleClick(object sender, System.EventArgs e)
		{
			// Öffnen der ausgewählten Dokumente
			if ( pmgPCD.SelectedRows.Count > 0 )
			{
				string[] Paths = GetSelectedPaths();
				for ( int i = 0; i < Paths.Length; i++ )
				{
					// Paths that do not exist as files are skipped without notice.
					if ( System.IO.File.Exists( Paths[i] ) )
					{
						System.Diagnostics.Process.Start( Paths[i] );
					}
				}
			}
		}

		
		/// <summary>
		/// The toolbar and the popup menu share this manager, so clicks from both arrive here.
		/// </summary>
		private void ultraToolbarsManager1_ToolClick(object sender, Infragistics.Win.UltraWinToolbars.ToolClickEventArgs e)
		{
			if ( pmgPCD.SelectedRows.Count > 0 )
			{
				// Dispatch goes by the tool's position, not its key. The toolbar and the popup
				// menu both list Send, View, Refresh in that order (0, 1, 2), so reordering either
				// one changes what a click does.
				if ( e.Tool.Index == 0 )
				{
					// Versenden

					bool Sent = false;

					// One modal mail dialog opens per existing file, one after another, and each
					// is prefilled from its row.
					string[] Paths = GetSelectedPaths();
					for ( int i = 0; i < Paths.Length; i++ )
					{
						// zuerst prüfen ob der Pfad existiert:
						if ( System.IO.File.Exists( Paths[i] ) )
						{
							// eingeben der E-Mail Daten
							frmSendAsEmail frmSE = new frmSendAsEmail( m_Editor, new ExportDocument( Paths[i] ) );
							// SelectedRows[i] is the same row as Paths[i], because
							// GetSelectedPaths fills the array in SelectedRows order.
							frmSE.txtTitle.Text = pmgPCD.SelectedRows[i].Cells["Bemerkung"].Value.ToString();
							frmSE.txtText.Text = pmgPCD.SelectedRows[i].Cells["Notiz"].Value.ToString();

							if ( frmSE.ShowDialog() == DialogResult.OK )
							{
								Sent = true;
							}
						}
					}					

					// The host is asked to refresh only if at least one mail dialog returned OK.
					if ( Sent && RequestRefresh != null )
					{
						RequestRefresh();
					}
				}
				else if ( e.Tool.Index == 1 )
				{
					// Betrachten

					string[] Paths = GetSelectedPaths();
					// Behaves like a double-click: every selected path that exists is opened.
					for ( int i = 0; i < Paths.Length; i++ )
					{
						// zuerst prüfen ob der Dateipfad existiert
						if ( System.IO.File.Exists( Paths[i] ) )
						{
							System.Diagnostics.Process.Start( Paths[i] );
						}
					}
				}
			}

			// Refresh sits outside the selection check, so it works with no rows selected.
			if ( e.Tool.Index == 2 )
			{
				// Reloads only the rows; the status and type lookups are not queried again here.
				LoadPCDs();
			}
		}


		#region Grid

		/// <summary>
		/// Column keys must match the aliases in the LoadPCDs query. The editable columns are
		/// exactly the four fields that UpdateDB writes back.
		/// </summary>
		private void ultraGrid1_InitializeLayout( object sender, Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e )
		{
			e.Layout.Bands[0].Columns["ID"].CellActivation = Activation.NoEdit;
			e.Layout.Bands[0].Columns["Bearbeiter"].CellActivation = Activation.NoEdit;
			e.Layout.Bands[0].Columns["Erzeugungsdatum"].CellActivation = Activation.NoEdit;
			e.Layout.Bands[0].Columns["Dateipfad"].CellActivation = Activation.NoEdit;

			// Status and Art hold IDs, and the value lists show DISPLAY_TEXT for each ID.
			e.Layout.Bands[0].Columns["Status"].ValueList = vlState;
			e.Layout.Bands[0].Columns["Art"].ValueList = vlType;
		}

		#endregion


		/// <summary>
		/// Writes the four values from the active row, not from any other row, and keys the UPDATE
		/// on that row's ID cell; with no active row it returns without touching the database.
		/// </summary>
		private void UpdateDB()
		{
			if ( pmgPCD.ActiveRow == null ) return;

			System.Data.SqlClient.SqlConnection myConn = new System.Data.SqlClient.SqlConnection( new PlanetTools.Connector().ConnStringSQL( "CIS" ) );

			// aktualisieren der geänderten Daten
			System.Data.SqlClient.SqlCommand myCommand = new System.Data.SqlClient.SqlCommand(
				"UPDATE CIS_PO_PCD SET " +
				"DESCRIPTION = @Description, " +
				"NOTE = @Note, " +
				"STATE_ID = @StateId, " +
				"TYPE_ID = @TypeId " +
				"WHERE ID = @Id", myConn );
			// A NULL remark or note reads as DBNull, which ToString turns into an empty string, so
			// it is saved back as "" rather than NULL.
			myCommand.Parameters.AddWithValue( "@Description", pmgPCD.ActiveRow.Cells["Bemerkung"].Value.ToString() );
			myCommand.Parameters.AddWithValue( "@Note", pmgPCD.ActiveRow.Cells["Notiz"].Value.ToString() );
			// Status and Art cells hold the IDs picked through the value lists, not their display
			// text, so they fit STATE_ID and TYPE_ID directly.
			myCommand.Parameters.AddWithValue( "@StateId", pmgPCD.ActiveRow.Cells["Status"].Value );
			myCommand.Parameters.AddWithValue( "@TypeId", pmgPCD.ActiveRow.Cells["Art"].Value );
			myCommand.Parameters.AddWithValue( "@Id", pmgPCD.ActiveRow.Cells["ID"].Value );


			// A new connection is opened for each update and closed right after the single
			// statement.
			myConn.Open();
			myCommand.ExecuteNonQuery();
			myConn.Close();
		}

		/// <summary>
		/// Each cell edit issues one UPDATE that writes all four editable fields of the active row.
		/// </summary>
		private void pmgPCD_CellUpdated( Infragistics.Win.UltraWinGrid.UltraGridCell UpdatedCell, UltraGridRow CellParentRow )
		{
			// The handler runs on the UI thread and ExecuteNonQuery is synchronous, so the edit
			// waits for the database round trip.
			UpdateDB();
		}
	}
}
