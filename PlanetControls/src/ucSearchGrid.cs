/*
 * Runs the member search against the CIS database and shows the hits in an Infragistics grid,
 * whose hidden ID column later identifies the chosen members. init_Search takes a SearchObject,
 * such as the one ucSearch raises, and builds its WHERE clause only from the non-empty criteria.
 * The rows are filled into a DataTable that becomes the grid's DataSource. init_Grid empties the
 * grid, and btnClear_Click calls it before asking the host to clear the search fields.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using CustomerInformationLib;
using Infragistics.Win.UltraWinGrid;
using PlanetTools;

namespace plnMembersearch
{
	/// <summary>
	/// The hits of the member search (CIS_CUSTOMER_MEMBER with the name of its customer).
	/// "Übernehmen" raises sg_membersSelected with the selected members, "Neue Suche"
	/// sg_ClearSearchFields and "Fertig" sg_memDone. set_Member is the editor; set_ProjectID,
	/// set_SystemID, set_TaskForceLaunch and set_CustomerCreateVisible are designer settings of
	/// parts this search does not offer, and are only kept.
	/// </summary>
	public class ucSearchGrid : System.Windows.Forms.UserControl
	{
		public delegate void sg_memDoneDelegate();
		public delegate void sg_ClearSearchFieldsDelegate();
		public delegate void sg_membersSelectedDelegate(CustomerMemberCollection cilMembersColl);
		public event sg_memDoneDelegate sg_memDone;
		public event sg_ClearSearchFieldsDelegate sg_ClearSearchFields;
		public event sg_membersSelectedDelegate sg_membersSelected;

		private System.Windows.Forms.Label lblGridText;
		private Infragistics.Win.UltraWinGrid.UltraGrid grdMembers;
		private System.Windows.Forms.Panel pnlButtons;
		private System.Windows.Forms.Button btnSelect;
		private System.Windows.Forms.Button btnClear;
		private System.Windows.Forms.Button btnDone;

		public bool set_CustomerCreateVisible { get; set; }
		public int set_ProjectID { get; set; }
		public int set_SystemID { get; set; }
		public int set_TaskForceLaunch { get; set; }
		public CustomerMember set_Member { get; set; }

		/// <summary>
		/// Reads and writes the button's Visible directly instead of a stored field.
		/// </summary>
		public bool set_CustomerSelectVisible
		{
			get { return btnSelect.Visible; }
			set { btnSelect.Visible = value; }
		}

		public bool set_GridTextVisible
		{
			get { return lblGridText.Visible; }
			set { lblGridText.Visible = value; }
		}

		public ucSearchGrid()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.lblGridText = new System.Windows.Forms.Label();
			this.grdMembers = new Infragistics.Win.UltraWinGrid.UltraGrid();
			this.pnlButtons = new System.Windows.Forms.Panel();
			this.btnSelect = new System.Windows.Forms.Button();
			this.btnClear = new System.Windows.Forms.Button();
			this.btnDone = new System.Windows.Forms.Button();
			this.pnlButtons.SuspendLayout();
			this.SuspendLayout();
			this.lblGridText.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblGridText.Height = 20;
			this.lblGridText.Name = "lblGridText";
			this.grdMembers.Dock = System.Windows.Forms.DockStyle.Fill;
			this.grdMembers.Name = "grdMembers";
			this.grdMembers.DisplayLayout.Override.CellClickAction = CellClickAction.RowSelect;
			this.grdMembers.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.grdMembers_InitializeLayout);
			this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlButtons.Height = 30;
			this.btnSelect.Name = "btnSelect";
			this.btnSelect.Text = "Übernehmen";
			this.btnSelect.SetBounds(4, 4, 90, 23);
			this.btnSelect.Click += new System.EventHandler(this.btnSelect_Click);
			this.btnClear.Name = "btnClear";
			this.btnClear.Text = "Neue Suche";
			this.btnClear.SetBounds(98, 4, 90, 23);
			this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
			this.btnDone.Name = "btnDone";
			this.btnDone.Text = "Fertig";
			this.btnDone.SetBounds(192, 4, 90, 23);
			this.btnDone.Click += new System.EventHandler(this.btnDone_Click);
			this.pnlButtons.Controls.AddRange(new System.Windows.Forms.Control[] {this.btnSelect, this.btnClear, this.btnDone});
			this.Controls.Add(this.grdMembers);
			this.Controls.Add(this.lblGridText);
			this.Controls.Add(this.pnlButtons);
			this.Name = "ucSearchGrid";
			this.Size = new System.Drawing.Size(500, 484);
			this.pnlButtons.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		// Leere Trefferliste
		public void init_Grid()
		{
			// Setting DataSource to null empties the grid, and the label goes back to its prompt.
			grdMembers.DataSource = null;
			lblGridText.Text = "Mitarbeiter suchen";
		}

		// Mitarbeiter suchen, deren Felder mit den Suchbegriffen beginnen
		public void init_Search(SearchObject _Search)
		{
			SqlConnection Con = new SqlConnection(new Connector().ConnStringSQL("CIS"));
			// WHERE 1 = 1 lets AddCondition append every criterion with " AND " without tracking
			// whether it is the first. The LEFT JOIN keeps members whose CUSTOMER_ID matches no
			// customer, and their Firma value is then null.
			SqlCommand Com = new SqlCommand("SELECT CIS_CUSTOMER_MEMBER.ID, CIS_CUSTOMER_MEMBER.SURNAME AS Name, " +
				"CIS_CUSTOMER_MEMBER.FIRSTNAME AS Vorname, CIS_CUSTOMER.NAME AS Firma, CIS_CUSTOMER_MEMBER.EMAIL AS [E-Mail] " +
				"FROM CIS_CUSTOMER_MEMBER LEFT JOIN CIS_CUSTOMER ON CIS_CUSTOMER_MEMBER.CUSTOMER_ID = CIS_CUSTOMER.ID WHERE 1 = 1", Con);
			// With all four criteria empty no condition is added, and every member is listed.
			AddCondition(Com, "CIS_CUSTOMER_MEMBER.SURNAME", "@Surname", _Search.Surname);
			AddCondition(Com, "CIS_CUSTOMER_MEMBER.FIRSTNAME", "@FirstName", _Search.FirstName);
			AddCondition(Com, "CIS_CUSTOMER.NAME", "@Company", _Search.Company);
			AddCondition(Com, "CIS_CUSTOMER_MEMBER.EMAIL", "@Email", _Search.Email);
			Com.CommandText += " ORDER BY CIS_CUSTOMER_MEMBER.SURNAME, CIS_CUSTOMER_MEMBER.FIRSTNAME";

			DataTable Members = new DataTable("Members");
			// SqlDataAdapter.Fill opens a closed connection itself and closes it again, so no
			// explicit Open is needed.
			new SqlDataAdapter(Com).Fill(Members);
			grdMembers.DataSource = Members;
			// For example, 3 rows give "3 Mitarbeiter gefunden".
			lblGridText.Text = Members.Rows.Count + " Mitarbeiter gefunden";
		}

		private static void AddCondition(SqlCommand Com, string Field, string Parameter, string Value)
		{
			// Null or empty values add neither a condition nor a parameter, so the placeholders in
			// the text and the parameter list stay in step.
			if(Value == null || Value.Length == 0)
				return;
			Com.CommandText += " AND " + Field + " LIKE " + Parameter;
			// The trailing % makes this a prefix match, so "Mei" finds both "Meier" and
			// "Meissner".
			Com.Parameters.AddWithValue(Parameter, Value + "%");
		}

		private void grdMembers_InitializeLayout(object sender, Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e)
		{
			// The ID stays in the data for btnSelect_Click but is hidden from the user. Bands[0]
			// is the only band because the source is one flat table.
			e.Layout.Bands[0].Columns["ID"].Hidden = true;
		}

		private void btnSelect_Click(object sender, System.EventArgs e)
		{
			CustomerMemberCollection Selected = new CustomerMemberCollection();
			// Only the selected rows count, and CellClickAction.RowSelect makes a click on a cell
			// select its whole row. Each row's ID becomes a CustomerMember built from that ID.
			foreach(UltraGridRow Row in grdMembers.Selected.Rows)
				Selected.Add(new CustomerMember(Convert.ToInt32(Row.Cells["ID"].Value)));
			// With nothing selected no event is raised, so handlers never receive an empty
			// collection.
			if(Selected.Count > 0 && sg_membersSelected != null)
				sg_membersSelected(Selected);
		}

		private void btnClear_Click(object sender, System.EventArgs e)
		{
			// The grid is cleared before the event is raised, so the results are already gone when
			// the fields are emptied.
			init_Grid();
			if(sg_ClearSearchFields != null)
				sg_ClearSearchFields();
		}

		private void btnDone_Click(object sender, System.EventArgs e)
		{
			if(sg_memDone != null)
				sg_memDone();
		}
	}
}
