// Stand-in for the Infragistics Windows Forms suite (commercial, served by no registry):
// Infragistics.Win.UltraWinGrid. The grid shows a DataTable (or a DataSet's first table) in a
// DataGridView, with a group-by box and a filter bar above it. Row and cell objects are views on
// the DataGridView's rows; a cell's value is read from and written to the bound DataRow.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinGrid
{
	public enum Activation { AllowEdit, NoEdit }

	public enum CellClickAction { Default, RowSelect }

	public enum HeaderClickAction { Default, SortMulti }

	public enum RowFilterMode { Default, SiblingRowsOnly }

	public enum ViewStyleBand { Default, OutlookGroupBy }

	/// <summary>The row selector at the left of a row; its context is the UltraGridRow.</summary>
	public class RowSelectorUIElement : UIElement
	{
		internal RowSelectorUIElement( Control control, Rectangle rect, UltraGridRow row ) : base( control, rect, row ) { }
	}

	public class UltraGridCell
	{
		private readonly string key;

		internal UltraGridCell( UltraGridRow row, string key )
		{
			Row = row;
			this.key = key;
		}

		public UltraGridRow Row { get; }

		public object Value
		{
			get
			{
				DataRowView data = Row.Row.DataBoundItem as DataRowView;
				return data != null ? data[key] : Row.Row.Cells[key].Value;
			}
			set
			{
				DataRowView data = Row.Row.DataBoundItem as DataRowView;
				if ( data != null )
					data.Row[key] = value;
				else
					Row.Row.Cells[key].Value = value;
			}
		}
	}

	public class CellsCollection
	{
		private readonly UltraGridRow row;

		internal CellsCollection( UltraGridRow row )
		{
			this.row = row;
		}

		public UltraGridCell this[string key]
		{
			get { return new UltraGridCell( row, key ); }
		}
	}

	public class UltraGridRow
	{
		private readonly UltraGrid grid;
		internal readonly DataGridViewRow Row;

		internal UltraGridRow( UltraGrid grid, DataGridViewRow row )
		{
			this.grid = grid;
			Row = row;
		}

		public CellsCollection Cells
		{
			get { return new CellsCollection( this ); }
		}

		/// <summary>Whether this is the active row; set to true, it becomes the current row.</summary>
		public bool Activated
		{
			get { return grid.View.CurrentRow == Row; }
			set
			{
				if ( !value )
					return;
				foreach ( DataGridViewColumn column in grid.View.Columns )
				{
					if ( column.Visible )
					{
						grid.View.CurrentCell = Row.Cells[column.Index];
						return;
					}
				}
			}
		}

		public bool Selected
		{
			get { return Row.Selected; }
			set { Row.Selected = value; }
		}
	}

	public class RowsCollection : IEnumerable<UltraGridRow>
	{
		private readonly UltraGrid grid;
		private readonly List<DataGridViewRow> rows;

		internal RowsCollection( UltraGrid grid, List<DataGridViewRow> rows )
		{
			this.grid = grid;
			this.rows = rows;
		}

		public int Count
		{
			get { return rows.Count; }
		}

		public UltraGridRow this[int index]
		{
			get { return new UltraGridRow( grid, rows[index] ); }
		}

		public IEnumerator<UltraGridRow> GetEnumerator()
		{
			foreach ( DataGridViewRow row in rows )
				yield return new UltraGridRow( grid, row );
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	public class Selected
	{
		private readonly UltraGrid grid;

		internal Selected( UltraGrid grid )
		{
			this.grid = grid;
		}

		/// <summary>The selected rows, top to bottom.</summary>
		public RowsCollection Rows
		{
			get
			{
				return new RowsCollection( grid, ( (UltraGrid.GridView)grid.View ).SelectedRowsInOrder() );
			}
		}
	}

	public class GridColumnHeader
	{
		private readonly DataGridViewColumn column;

		internal GridColumnHeader( DataGridViewColumn column )
		{
			this.column = column;
		}

		public string Caption
		{
			get { return column.HeaderText; }
			set { column.HeaderText = value; }
		}
	}

	public class UltraGridColumn
	{
		private readonly DataGridViewColumn column;

		internal UltraGridColumn( DataGridViewColumn column )
		{
			this.column = column;
		}

		public bool Hidden
		{
			get { return !column.Visible; }
			set { column.Visible = !value; }
		}

		public int Width
		{
			get { return column.Width; }
			set { column.Width = value; }
		}

		public GridColumnHeader Header
		{
			get { return new GridColumnHeader( column ); }
		}

		public Activation CellActivation
		{
			get { return column.ReadOnly ? Activation.NoEdit : Activation.AllowEdit; }
			set { column.ReadOnly = value == Activation.NoEdit; }
		}

		/// <summary>The cells of this column show the item text of their value, and take a typed item text as its value.</summary>
		public ValueList ValueList
		{
			get { return column.Tag as ValueList; }
			set { column.Tag = value; column.DataGridView.InvalidateColumn( column.Index ); }
		}
	}

	/// <summary>A text cell; in a value list column a typed item text stands for its value (the grid's CellFormatting shows the text).</summary>
	internal class ValueListCell : DataGridViewTextBoxCell
	{
		public override object ParseFormattedValue( object formattedValue, DataGridViewCellStyle cellStyle, TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter )
		{
			ValueList list = OwningColumn == null ? null : OwningColumn.Tag as ValueList;
			ValueListItem item = list == null ? null : list.ByText( formattedValue as string );
			return item != null ? item.DataValue : base.ParseFormattedValue( formattedValue, cellStyle, formattedValueTypeConverter, valueTypeConverter );
		}
	}

	public class ColumnsCollection
	{
		private readonly UltraGrid grid;

		internal ColumnsCollection( UltraGrid grid )
		{
			this.grid = grid;
		}

		public UltraGridColumn this[string key]
		{
			get
			{
				DataGridViewColumn column = grid.Column( key );
				return column == null ? null : new UltraGridColumn( column );
			}
		}
	}

	public class UltraGridBand
	{
		internal UltraGridBand( UltraGrid grid )
		{
			Columns = new ColumnsCollection( grid );
		}

		public ColumnsCollection Columns { get; }
	}

	/// <summary>The grid has one band, the rows of its table.</summary>
	public class BandsCollection
	{
		private readonly UltraGridBand band;

		internal BandsCollection( UltraGrid grid )
		{
			band = new UltraGridBand( grid );
		}

		/// <summary>
		/// Only band 0 exists in this stub, and any other index throws. Infragistics adds a child
		/// band for each relation of a bound DataSet.
		/// </summary>
		public UltraGridBand this[int index]
		{
			get
			{
				if ( index != 0 )
					throw new ArgumentOutOfRangeException( "index" );
				return band;
			}
		}
	}

	public class UltraGridOverride
	{
		private readonly UltraGrid grid;
		private CellClickAction cellClickAction;
		private DefaultableBoolean allowRowFiltering;

		internal UltraGridOverride( UltraGrid grid )
		{
			this.grid = grid;
		}

		/// <summary>RowSelect: a click selects the whole row, and cells are not edited.</summary>
		public CellClickAction CellClickAction
		{
			get { return cellClickAction; }
			set
			{
				cellClickAction = value;
				grid.View.SelectionMode = value == CellClickAction.RowSelect ? DataGridViewSelectionMode.FullRowSelect : DataGridViewSelectionMode.RowHeaderSelect;
				grid.View.EditMode = value == CellClickAction.RowSelect ? DataGridViewEditMode.EditProgrammatically : DataGridViewEditMode.EditOnKeystrokeOrF2;
			}
		}

		/// <summary>SortMulti: a header click sorts by that column, with Shift it adds the column to the sort.</summary>
		public HeaderClickAction HeaderClickAction { get; set; }

		/// <summary>True shows the filter bar above the rows.</summary>
		public DefaultableBoolean AllowRowFiltering
		{
			get { return allowRowFiltering; }
			set { allowRowFiltering = value; grid.ShowFilterBar( value == DefaultableBoolean.True ); }
		}

		/// <summary>Which rows a filter applies to; the grid has one band, so always all rows.</summary>
		public RowFilterMode RowFilterMode { get; set; }
	}

	/// <summary>
	/// The box above the rows into which a column header is dragged to group the rows by that
	/// column. It is shown when the band's view style is OutlookGroupBy and it is not hidden.
	/// </summary>
	public class GroupByBox
	{
		private readonly UltraGrid grid;
		private bool hidden;

		internal GroupByBox( UltraGrid grid )
		{
			this.grid = grid;
		}

		public Appearance Appearance { get; set; } = new Appearance();
		public Appearance PromptAppearance { get; set; } = new Appearance();
		public string Prompt { get; set; } = "";

		public bool Hidden
		{
			get { return hidden; }
			set { hidden = value; grid.ShowGroupByBox(); }
		}
	}

	public class UltraGridLayout
	{
		private readonly UltraGrid grid;
		private ViewStyleBand viewStyleBand;

		internal UltraGridLayout( UltraGrid grid )
		{
			this.grid = grid;
			Bands = new BandsCollection( grid );
			Override = new UltraGridOverride( grid );
			GroupByBox = new GroupByBox( grid );
			UIElement = new UIElement( grid, Rectangle.Empty, grid );
		}

		public BandsCollection Bands { get; }
		public UltraGridOverride Override { get; }
		public GroupByBox GroupByBox { get; }
		public UIElement UIElement { get; }

		public ViewStyleBand ViewStyleBand
		{
			get { return viewStyleBand; }
			set { viewStyleBand = value; grid.ShowGroupByBox(); }
		}
	}

	public class InitializeLayoutEventArgs : EventArgs
	{
		public InitializeLayoutEventArgs( UltraGridLayout layout )
		{
			Layout = layout;
		}

		public UltraGridLayout Layout { get; }
	}

	public delegate void InitializeLayoutEventHandler( object sender, InitializeLayoutEventArgs e );

	public class AfterSelectChangeEventArgs : EventArgs { }

	public delegate void AfterSelectChangeEventHandler( object sender, AfterSelectChangeEventArgs e );

	public class CellEventArgs : EventArgs
	{
		public CellEventArgs( UltraGridCell cell )
		{
			Cell = cell;
		}

		public UltraGridCell Cell { get; }
	}

	public delegate void CellEventHandler( object sender, CellEventArgs e );

	/// <summary>
	/// A grid over a DataGridView. DataSource takes a DataTable or a DataSet (its first table);
	/// each new DataSource raises InitializeLayout once its columns exist. A cell the user edits is
	/// written to its DataRow, then AfterCellUpdate is raised.
	/// </summary>
	public class UltraGrid : Control, ISupportInitialize
	{
		internal readonly DataGridView View = new GridView();
		private readonly Panel groupByBox = new Panel();
		private readonly Panel filterBar = new Panel();
		private readonly ComboBox filterColumn = new ComboBox();
		private readonly TextBox filterText = new TextBox();
		private readonly List<string> sortColumns = new List<string>();
		private object dataSource;
		private DataView data;
		private string groupColumn;
		private bool editing;
		private object lastElement;
		private DataGridViewColumn dragColumn;

		public UltraGrid()
		{
			View.Dock = DockStyle.Fill;
			View.AllowUserToAddRows = false;
			View.AllowUserToDeleteRows = false;
			View.BindingContext = new BindingContext();
			View.MouseDown += ( s, e ) => OnMouseDown( new MouseEventArgs( e.Button, e.Clicks, e.X + View.Left, e.Y + View.Top, e.Delta ) );
			View.DoubleClick += ( s, e ) => OnDoubleClick( e );
			View.DragOver += ( s, e ) => OnDragOver( e );
			View.DragDrop += ( s, e ) => OnDragDrop( e );
			View.SelectionChanged += ( s, e ) => { if ( AfterSelectChange != null ) AfterSelectChange( this, new AfterSelectChangeEventArgs() ); };
			View.MouseMove += ( s, e ) => EnterElement( View.HitTest( e.X, e.Y ) );
			View.MouseLeave += ( s, e ) => lastElement = null;
			View.CellFormatting += ( s, e ) =>
			{
				ValueListItem item = e.ColumnIndex < 0 || !( View.Columns[e.ColumnIndex].Tag is ValueList ) ? null : ( (ValueList)View.Columns[e.ColumnIndex].Tag ).ByValue( e.Value );
				if ( item != null )
				{
					e.Value = item.DisplayText;
					e.FormattingApplied = true;
				}
				if ( groupColumn != null && e.RowIndex >= 0 && GroupNumber( e.RowIndex ) % 2 == 1 )
					e.CellStyle.BackColor = SystemColors.Control;
			};
			View.CellBeginEdit += ( s, e ) => editing = true;
			View.CellEndEdit += ( s, e ) => editing = false;
			View.CellValueChanged += CellEdited;
			View.ColumnHeaderMouseClick += SortByHeader;

			groupByBox.Dock = DockStyle.Top;
			groupByBox.Height = 30;
			groupByBox.Visible = false;
			groupByBox.AllowDrop = true;
			groupByBox.Paint += PaintGroupByBox;
			groupByBox.Click += ( s, e ) => Group( null );
			groupByBox.DragOver += ( s, e ) => e.Effect = e.Data.GetDataPresent( "UltraGridColumn" ) ? DragDropEffects.Move : DragDropEffects.None;
			groupByBox.DragDrop += ( s, e ) => Group( (string)e.Data.GetData( "UltraGridColumn" ) );
			View.MouseDown += ( s, e ) =>
			{
				DataGridView.HitTestInfo hit = View.HitTest( e.X, e.Y );
				dragColumn = hit.Type == DataGridViewHitTestType.ColumnHeader ? View.Columns[hit.ColumnIndex] : null;
			};
			View.MouseMove += DragHeader;

			filterBar.Dock = DockStyle.Top;
			filterBar.Height = filterText.Height + 6;
			filterBar.Visible = false;
			filterColumn.DropDownStyle = ComboBoxStyle.DropDownList;
			filterColumn.DisplayMember = "HeaderText";
			filterColumn.SetBounds( 3, 3, 150, filterText.Height );
			filterText.SetBounds( 156, 3, 200, filterText.Height );
			filterColumn.SelectedIndexChanged += ( s, e ) => Filter();
			filterText.TextChanged += ( s, e ) => Filter();
			filterBar.Controls.Add( filterColumn );
			filterBar.Controls.Add( filterText );

			Controls.Add( View );
			Controls.Add( filterBar );
			Controls.Add( groupByBox );
			DisplayLayout = new UltraGridLayout( this );
			Selected = new Selected( this );
		}

		public event InitializeLayoutEventHandler InitializeLayout;
		public event AfterSelectChangeEventHandler AfterSelectChange;
		public event UIElementEventHandler MouseEnterElement;
		public event CellEventHandler AfterCellUpdate;

		public UltraGridLayout DisplayLayout { get; }
		public Selected Selected { get; }

		/// <summary>
		/// This is always the flat list of data rows in display order. In Infragistics, while the
		/// rows are grouped, the top-level Rows hold group-by rows instead of data rows.
		/// </summary>
		public RowsCollection Rows
		{
			get
			{
				List<DataGridViewRow> rows = new List<DataGridViewRow>();
				foreach ( DataGridViewRow row in View.Rows )
					rows.Add( row );
				return new RowsCollection( this, rows );
			}
		}

		/// <summary>The current row, or null.</summary>
		public UltraGridRow ActiveRow
		{
			get { return View.CurrentRow == null ? null : new UltraGridRow( this, View.CurrentRow ); }
		}

		public object DataSource
		{
			get { return dataSource; }
			set
			{
				dataSource = value;
				DataTable table = value as DataTable;
				if ( value is DataSet && ( (DataSet)value ).Tables.Count > 0 )
					table = ( (DataSet)value ).Tables[0];
				data = table == null ? null : new DataView( table );
				groupColumn = null;
				sortColumns.Clear();
				// The grid makes its own columns: Mono makes new ones, without their settings, when
				// the grid is first shown.
				View.DataSource = null;
				View.Columns.Clear();
				View.AutoGenerateColumns = data == null;
				if ( data != null )
				{
					foreach ( DataColumn c in table.Columns )
					{
						DataGridViewColumn column = c.DataType == typeof( bool ) ? (DataGridViewColumn)new DataGridViewCheckBoxColumn() : new DataGridViewTextBoxColumn();
						if ( column is DataGridViewTextBoxColumn )
							column.CellTemplate = new ValueListCell();
						column.Name = column.DataPropertyName = column.HeaderText = c.ColumnName;
						column.ValueType = c.DataType;
						column.SortMode = DataGridViewColumnSortMode.Programmatic;
						View.Columns.Add( column );
					}
				}
				View.DataSource = data == null ? value : data;
				groupByBox.Invalidate();
				if ( value != null && InitializeLayout != null )
					InitializeLayout( this, new InitializeLayoutEventArgs( DisplayLayout ) );
				ShowFilterBar( filterBar.Visible );
			}
		}

		public override bool AllowDrop
		{
			get { return base.AllowDrop; }
			set { base.AllowDrop = View.AllowDrop = value; }
		}

		void ISupportInitialize.BeginInit() { }
		void ISupportInitialize.EndInit() { }

		internal DataGridViewColumn Column( string key )
		{
			foreach ( DataGridViewColumn column in View.Columns )
				if ( column.DataPropertyName == key || column.Name == key )
					return column;
			return null;
		}

		/// <summary>The filter bar offers the visible columns by caption.</summary>
		internal void ShowFilterBar( bool show )
		{
			filterBar.Visible = show;
			filterText.Text = "";
			filterColumn.Items.Clear();
			foreach ( DataGridViewColumn column in View.Columns )
				if ( column.Visible )
					filterColumn.Items.Add( column );
			if ( filterColumn.Items.Count > 0 )
				filterColumn.SelectedIndex = 0;
		}

		internal void ShowGroupByBox()
		{
			groupByBox.Visible = DisplayLayout != null && DisplayLayout.ViewStyleBand == ViewStyleBand.OutlookGroupBy && !DisplayLayout.GroupByBox.Hidden;
			if ( !groupByBox.Visible )
				Group( null );
		}

		/// <summary>Raises MouseEnterElement when the pointer comes onto another part of the grid.</summary>
		private void EnterElement( DataGridView.HitTestInfo hit )
		{
			object at = hit.Type + ":" + hit.RowIndex + ":" + hit.ColumnIndex;
			if ( Equals( at, lastElement ) )
				return;
			lastElement = at;
			UIElement element;
			if ( hit.Type == DataGridViewHitTestType.RowHeader )
			{
				Rectangle r = View.GetRowDisplayRectangle( hit.RowIndex, false );
				element = new RowSelectorUIElement( this, new Rectangle( r.X, r.Y, View.RowHeadersWidth, r.Height ), new UltraGridRow( this, View.Rows[hit.RowIndex] ) );
			}
			else
				element = new UIElement( this, Rectangle.Empty, null );
			if ( MouseEnterElement != null )
				MouseEnterElement( this, new UIElementEventArgs( element ) );
		}

		private void CellEdited( object sender, DataGridViewCellEventArgs e )
		{
			if ( !editing || e.RowIndex < 0 )
				return;
			DataGridViewRow row = View.Rows[e.RowIndex];
			DataRowView bound = row.DataBoundItem as DataRowView;
			if ( bound != null )
				bound.EndEdit();
			if ( AfterCellUpdate != null )
				AfterCellUpdate( this, new CellEventArgs( new UltraGridCell( new UltraGridRow( this, row ), View.Columns[e.ColumnIndex].DataPropertyName ) ) );
		}

		private void SortByHeader( object sender, DataGridViewCellMouseEventArgs e )
		{
			if ( data == null || e.Button != MouseButtons.Left )
				return;
			string name = View.Columns[e.ColumnIndex].DataPropertyName;
			string asc = "[" + name + "] ASC", desc = "[" + name + "] DESC";
			int at = sortColumns.IndexOf( asc ) >= 0 ? sortColumns.IndexOf( asc ) : sortColumns.IndexOf( desc );
			string next = at >= 0 && sortColumns[at] == asc ? desc : asc;
			if ( DisplayLayout.Override.HeaderClickAction != HeaderClickAction.SortMulti || ( ModifierKeys & Keys.Shift ) == 0 )
				sortColumns.Clear();
			else if ( at >= 0 )
				sortColumns.RemoveAt( at );
			sortColumns.Add( next );
			foreach ( DataGridViewColumn column in View.Columns )
				column.HeaderCell.SortGlyphDirection = sortColumns.Contains( "[" + column.DataPropertyName + "] ASC" ) ? SortOrder.Ascending : sortColumns.Contains( "[" + column.DataPropertyName + "] DESC" ) ? SortOrder.Descending : SortOrder.None;
			Sort();
		}

		private void Sort()
		{
			List<string> sort = new List<string>( sortColumns );
			if ( groupColumn != null )
				sort.Insert( 0, "[" + groupColumn + "] ASC" );
			data.Sort = string.Join( ", ", sort.ToArray() );
			View.Invalidate();
		}

		/// <summary>Groups the rows by the column: they are kept together and banded by value.</summary>
		private void Group( string column )
		{
			// This stub groups by one column at a time, so a new column replaces the last one.
			// Infragistics can group by several columns dragged into the box.
			groupColumn = column;
			if ( data != null )
				Sort();
			groupByBox.Invalidate();
		}

		private int GroupNumber( int rowIndex )
		{
			int group = 0;
			for ( int i = 1; i <= rowIndex; i++ )
				if ( !Equals( ( (DataRowView)View.Rows[i - 1].DataBoundItem )[groupColumn], ( (DataRowView)View.Rows[i].DataBoundItem )[groupColumn] ) )
					group++;
			return group;
		}

		/// <summary>A column header dragged up or down is handed to the group-by box.</summary>
		private void DragHeader( object sender, MouseEventArgs e )
		{
			if ( e.Button != MouseButtons.Left || !groupByBox.Visible || dragColumn == null || Math.Abs( e.Y - View.ColumnHeadersHeight / 2 ) < View.ColumnHeadersHeight )
				return;
			DataGridViewColumn column = dragColumn;
			dragColumn = null;
			View.DoDragDrop( new DataObject( "UltraGridColumn", column.DataPropertyName ), DragDropEffects.Move );
		}

		private void PaintGroupByBox( object sender, PaintEventArgs e )
		{
			GroupByBox box = DisplayLayout.GroupByBox;
			Rectangle r = groupByBox.ClientRectangle;
			box.Appearance.Fill( e.Graphics, r );
			DataGridViewColumn column = groupColumn == null ? null : Column( groupColumn );
			string text = column == null ? box.Prompt : column.HeaderText;
			Rectangle label = new Rectangle( 4, 4, TextRenderer.MeasureText( text, Font ).Width + 8, r.Height - 8 );
			if ( column != null )
				ControlPaint.DrawButton( e.Graphics, label, ButtonState.Normal );
			else
				box.PromptAppearance.Fill( e.Graphics, label );
			TextRenderer.DrawText( e.Graphics, text, Font, label, column == null ? SystemColors.GrayText : ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter );
		}

		/// <summary>
		/// The DataGridView with what Mono's lacks: a click on a row selector makes that row the
		/// active one, Ctrl+click adds a row to a row selection, and Enter ends a cell edit.
		/// </summary>
		internal class GridView : DataGridView
		{
			protected override void OnMouseDown( MouseEventArgs e )
			{
				HitTestInfo hit = HitTest( e.X, e.Y );
				List<DataGridViewRow> selected = SelectedRowsInOrder();
				base.OnMouseDown( e );
				if ( hit.RowIndex < 0 || e.Button != MouseButtons.Left )
					return;
				DataGridViewRow row = Rows[hit.RowIndex];
				if ( hit.Type == DataGridViewHitTestType.Cell && SelectionMode == DataGridViewSelectionMode.FullRowSelect && ( ModifierKeys & Keys.Control ) != 0 )
				{
					foreach ( DataGridViewRow r in selected )
						r.Selected = true;
					row.Selected = !selected.Contains( row );
				}
				else if ( hit.Type == DataGridViewHitTestType.RowHeader && CurrentRow != row )
				{
					selected = SelectedRowsInOrder();
					foreach ( DataGridViewColumn column in Columns )
					{
						if ( column.Visible )
						{
							CurrentCell = row.Cells[column.Index];
							break;
						}
					}
					foreach ( DataGridViewRow r in selected )
						r.Selected = true;
				}
			}

			protected override void OnEditingControlShowing( DataGridViewEditingControlShowingEventArgs e )
			{
				base.OnEditingControlShowing( e );
				e.Control.KeyDown -= EndEditOnEnter;
				e.Control.KeyDown += EndEditOnEnter;
			}

			private void EndEditOnEnter( object sender, KeyEventArgs e )
			{
				if ( e.KeyCode == Keys.Enter )
				{
					e.Handled = true;
					EndEdit();
				}
			}

			internal List<DataGridViewRow> SelectedRowsInOrder()
			{
				List<DataGridViewRow> rows = new List<DataGridViewRow>();
				foreach ( DataGridViewRow row in Rows )
					if ( row.Selected )
						rows.Add( row );
				return rows;
			}
		}

		private void Filter()
		{
			if ( data == null || filterColumn.SelectedItem == null )
				return;
			string text = filterText.Text.Replace( "'", "''" ).Replace( "[", "[[]" ).Replace( "*", "[*]" ).Replace( "%", "[%]" );
			data.RowFilter = text == "" ? "" : string.Format( "Convert([{0}], 'System.String') LIKE '*{1}*'", ( (DataGridViewColumn)filterColumn.SelectedItem ).DataPropertyName, text );
		}
	}
}
