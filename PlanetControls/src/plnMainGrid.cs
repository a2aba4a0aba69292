using System;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;

namespace mainGrid
{
	public delegate void CellUpdateEventArgs(UltraGridCell UpdatedCell, UltraGridRow CellParentRow);

	/// <summary>
	/// A grid with its caption (ControlText). CellUpdated is raised after the user has edited a
	/// cell and the value is in the row. The other designer settings (toolbars, filter, grouping,
	/// query tree, internal query and update, card view, key handling, customer and member) belong
	/// to parts this grid does not offer, and are only kept; it has no context menu of its own.
	/// </summary>
	public class plnMainGrid : System.Windows.Forms.UserControl
	{
		public event CellUpdateEventArgs CellUpdated;
		public Infragistics.Win.UltraWinGrid.UltraGrid ultraGrid1;
		private System.Windows.Forms.Label lblControlText;

		public bool AllowDragging { get; set; }
		public bool CardView { get; set; }
		public bool Filter { get; set; }
		public bool FilterToolbarVisible { get; set; }
		public bool Group { get; set; }
		public bool InternalQuery { get; set; }
		public bool InternalUpdate { get; set; }
		public bool QueryTreeActivated { get; set; }
		public bool SearchToolbarVisible { get; set; }
		public bool StatusBarVisible { get; set; }
		public bool strgKeyActive { get; set; }
		public bool UserViewToolbarVisible { get; set; }
		public bool useInternalContextMenu { get; set; }
		public int CustomerID { get; set; }
		public int CustomerMemberID { get; set; }

		public plnMainGrid()
		{
			this.ultraGrid1 = new Infragistics.Win.UltraWinGrid.UltraGrid();
			this.lblControlText = new System.Windows.Forms.Label();
			this.SuspendLayout();
			this.ultraGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ultraGrid1.Name = "ultraGrid1";
			this.ultraGrid1.AfterCellUpdate += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.ultraGrid1_AfterCellUpdate);
			this.lblControlText.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblControlText.Height = 20;
			this.Controls.Add(this.ultraGrid1);
			this.Controls.Add(this.lblControlText);
			this.ResumeLayout(false);
		}

		public string ControlText
		{
			get { return lblControlText.Text; }
			set { lblControlText.Text = value; }
		}

		public object DataSource
		{
			get { return ultraGrid1.DataSource; }
			set { ultraGrid1.DataSource = value; }
		}

		public RowsCollection SelectedRows
		{
			get { return ultraGrid1.Selected.Rows; }
		}

		public UltraGridRow ActiveRow
		{
			get { return ultraGrid1.ActiveRow; }
		}

		private void ultraGrid1_AfterCellUpdate(object sender, Infragistics.Win.UltraWinGrid.CellEventArgs e)
		{
			if(CellUpdated != null)
				CellUpdated(e.Cell, e.Cell.Row);
		}
	}
}
