/*
 * Edits the string-valued custom properties shared by one or more export items in a three-column
 * list (display text, value, category) and toggles their add, delete and modify permissions.
 * LoadItems stores the items, narrows the permission checkboxes across all of them, then
 * LoadProperties fills the list and ends it with a "<Neu>" placeholder row. Editing uses a
 * borderless textbox laid over the clicked cell: MouseDown records the pointer, EditSelected picks
 * the column from it, and losing focus writes the text to the same-named property of every item.
 * IsInitializing keeps the checkbox handlers from writing back while LoadItems sets them.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using CompoundDocumentExport;

namespace PCDViewer
{
	public class frmProperties : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListView lvProps;
		private System.Windows.Forms.ColumnHeader chName;
		private System.Windows.Forms.ColumnHeader chValue;
		private System.Windows.Forms.ColumnHeader chCategory;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.TextBox txtName;
		private System.Windows.Forms.CheckBox ckbModify;
		private System.Windows.Forms.CheckBox ckbDelete;
		private System.Windows.Forms.CheckBox ckbAdd;
		private System.Windows.Forms.GroupBox grpPermissions;
		private System.Windows.Forms.ContextMenu ctmProps;
		private System.Windows.Forms.MenuItem miAdd;
		private System.Windows.Forms.MenuItem miDelete;
		private System.Windows.Forms.MenuItem miEdit;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Every property change and permission toggle is applied to each item here; null until
		/// LoadItems runs.
		/// </summary>
		private IExportBaseItem[] m_Items = null;
		/// <summary>
		/// Last mouse-down point in list client coordinates; EditSelected uses its X to find which
		/// column was clicked.
		/// </summary>
		private System.Drawing.Point MousePos = new System.Drawing.Point();

		/// <summary>
		/// Helper attributes for editing items directly in the listview control
		/// </summary>
		private TextBox m_txtInput;
		/// <summary>
		/// Row and column of the cell being edited, set by EditSelected and read when the textbox
		/// loses focus; -1 means no edit has started.
		/// </summary>
		private int m_ActiveColumn = -1;
		private int m_ActiveItem = -1;
		private bool m_AllowEdit = true;
		private bool IsInitializing = false;

		/// <summary>
		/// constructor
		/// </summary>
		public frmProperties()
		{
			//
			// Required for Windows Form Designer support
			//
			this.InitializeComponent();

			// setup the helper textbox used for editing item names and values
			this.m_txtInput = new TextBox();
			// The edit is committed on focus loss, so clicking anywhere else saves the typed text.
			this.m_txtInput.LostFocus += new EventHandler(this.m_txtInput_LostFocus);
			this.m_txtInput.BorderStyle = BorderStyle.None;
			this.m_txtInput.Visible = false;
			this.m_txtInput.Left = 0;
			this.m_txtInput.Top = 0;
			this.lvProps.SuspendLayout();
			// As a child of the list view, the textbox's Left and Top are in the same coordinates
			// as the items' Bounds.
			this.lvProps.Controls.Add(this.m_txtInput);
			this.lvProps.ResumeLayout(false);

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

	#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lvProps = new System.Windows.Forms.ListView();
			this.chName = new System.Windows.Forms.ColumnHeader();
			this.chValue = new System.Windows.Forms.ColumnHeader();
			this.chCategory = new System.Windows.Forms.ColumnHeader();
			this.btnClose = new System.Windows.Forms.Button();
			this.txtName = new System.Windows.Forms.TextBox();
			this.ckbModify = new System.Windows.Forms.CheckBox();
			this.ckbDelete = new System.Windows.Forms.CheckBox();
			this.ckbAdd = new System.Windows.Forms.CheckBox();
			this.grpPermissions = new System.Windows.Forms.GroupBox();
			this.ctmProps = new System.Windows.Forms.ContextMenu();
			this.miAdd = new System.Windows.Forms.MenuItem();
			this.miDelete = new System.Windows.Forms.MenuItem();
			this.miEdit = new System.Windows.Forms.MenuItem();
			this.grpPermissions.SuspendLayout();
			this.SuspendLayout();
			// 
			// lvProps
			// 
			this.lvProps.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.lvProps.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					  this.chName,
																					  this.chValue,
																					  this.chCategory});
			this.lvProps.ContextMenu = this.ctmProps;
			this.lvProps.FullRowSelect = true;
			this.lvProps.GridLines = true;
			this.lvProps.Location = new System.Drawing.Point(4, 28);
			this.lvProps.Name = "lvProps";
			this.lvProps.Size = new System.Drawing.Size(440, 348);
			this.lvProps.TabIndex = 0;
			this.lvProps.View = System.Windows.Forms.View.Details;
			this.lvProps.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lvProps_KeyDown);
			this.lvProps.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lvProps_MouseDown);
			this.lvProps.DoubleClick += new System.EventHandler(this.lvProps_DoubleClick);
			this.lvProps.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lvProps_MouseUp);
			// 
			// chName
			// 
			this.chName.Text = "Name";
			this.chName.Width = 128;
			// 
			// chValue
			// 
			this.chValue.Text = "Wert";
			this.chValue.Width = 206;
			// 
			// chCategory
			// 
			this.chCategory.Text = "Kategorie";
			this.chCategory.Width = 100;
			// 
			// btnClose
			// 
			this.btnClose.Location = new System.Drawing.Point(368, 412);
			this.btnClose.Name = "btnClose";
			this.btnClose.TabIndex = 1;
			this.btnClose.Text = "Schliessen";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// txtName
			// 
			this.txtName.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.txtName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtName.Location = new System.Drawing.Point(4, 4);
			this.txtName.Name = "txtName";
			this.txtName.ReadOnly = true;
			this.txtName.Size = new System.Drawing.Size(440, 20);
			this.txtName.TabIndex = 2;
			this.txtName.Text = "";
			// 
			// ckbModify
			// 
			this.ckbModify.Checked = true;
			this.ckbModify.CheckState = System.Windows.Forms.CheckState.Checked;
			this.ckbModify.Location = new System.Drawing.Point(12, 20);
			this.ckbModify.Name = "ckbModify";
			this.ckbModify.Size = new System.Drawing.Size(80, 24);
			this.ckbModify.TabIndex = 3;
			this.ckbModify.Text = "Bearbeiten";
			this.ckbModify.CheckedChanged += new System.EventHandler(this.ckbModify_CheckedChanged);
			// 
			// ckbDelete
			// 
			this.ckbDelete.Location = new System.Drawing.Point(100, 20);
			this.ckbDelete.Name = "ckbDelete";
			this.ckbDelete.Size = new System.Drawing.Size(80, 24);
			this.ckbDelete.TabIndex = 3;
			this.ckbDelete.Text = "Löschen";
			this.ckbDelete.CheckedChanged += new System.EventHandler(this.ckbDelete_CheckedChanged);
			// 
			// ckbAdd
			// 
			this.ckbAdd.Location = new System.Drawing.Point(188, 20);
			this.ckbAdd.Name = "ckbAdd";
			this.ckbAdd.Size = new System.Drawing.Size(84, 24);
			this.ckbAdd.TabIndex = 3;
			this.ckbAdd.Text = "Hinzufügen";
			this.ckbAdd.CheckedChanged += new System.EventHandler(this.ckbAdd_CheckedChanged);
			// 
			// grpPermissions
			// 
			this.grpPermissions.Controls.AddRange(new System.Windows.Forms.Control[] {
																						 this.ckbAdd,
																						 this.ckbModify,
																						 this.ckbDelete});
			this.grpPermissions.Location = new System.Drawing.Point(4, 384);
			this.grpPermissions.Name = "grpPermissions";
			this.grpPermissions.Size = new System.Drawing.Size(280, 52);
			this.grpPermissions.TabIndex = 4;
			this.grpPermissions.TabStop = false;
			this.grpPermissions.Text = "Zulässige Aktionen";
			// 
			// ctmProps
			// 
			this.ctmProps.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.miEdit,
																					 this.miAdd,
																					 this.miDelete});
			this.ctmProps.Popup += new System.EventHandler(this.ctmProps_Popup);
			// 
			// miAdd
			// 
			this.miAdd.Index = 1;
			this.miAdd.Text = "Hinzufügen (Einfg.)";
			this.miAdd.Click += new System.EventHandler(this.miAdd_Click);
			// 
			// miDelete
			// 
			this.miDelete.Index = 2;
			this.miDelete.Text = "Löschen (Entf.)";
			this.miDelete.Click += new System.EventHandler(this.miDelete_Click);
			// 
			// miEdit
			// 
			this.miEdit.Index = 0;
			this.miEdit.Text = "Bearbeiten (Doppelclick)";
			this.miEdit.Click += new System.EventHandler(this.miEdit_Click);
			// 
			// frmProperties
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(446, 442);
			this.ControlBox = false;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.grpPermissions,
																		  this.txtName,
																		  this.btnClose,
																		  this.lvProps});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "frmProperties";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Eigenschaften editieren";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.frmProperties_Load);
			this.grpPermissions.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Gets/Sets the collection of IExportBaseItems to define the properties for
		/// </summary>
		public CompoundDocumentExport.IExportBaseItem[] Items 
		{
			get {return this.m_Items;}
			// The setter rebuilds the permission boxes and the list through LoadItems; the getter
			// returns the array as stored.
			set {this.LoadItems(value);}
		}

		/// <summary>
		/// Gets/Sets whether editing the properties is allowed. Default: true.
		/// </summary>
		public bool AllowEdit 
		{
			get 
			{
				return this.m_AllowEdit;
			}
			set 
			{
				// Disabling the list and permission group blocks in-place editing and permission
				// toggles while the close button stays usable.
				this.lvProps.Enabled = value;
				this.grpPermissions.Enabled = value;
				this.m_AllowEdit = value;
			}
		}

		private void frmProperties_Load(object sender, System.EventArgs e)
		{

		}

		/// <summary>
		/// Loads a single ExportItem into the frmProperties window
		/// </summary>
		/// <param name="Item">the item to load</param>
		public void LoadItem(IExportBaseItem Item) 
		{
			// A null item ends up in the empty branch of LoadItems.
			this.LoadItems( new IExportBaseItem[] {Item} );
		}

		/// <summary>
		/// Loads the specified items into the properties window.
		/// </summary>
		/// <param name="Items">the items to load.</param>
		public void LoadItems(IExportBaseItem[] Items) 
		{
			this.m_Items = Items;
			this.txtName.Text = "";

			// toggle flag that the form is initializing to avoid committing property value changes 
			// to the items properties by firing the CheckChangedEvent of the permission checkboxes
			this.IsInitializing = true;

			// report default permissions on empty or null parameter
			if (this.m_Items==null || this.m_Items.Length==0 || ( this.m_Items.Length==1 && this.m_Items[0]==null ) ) 
			{
				// For null, empty or a single null item, all permissions are cleared, editing is
				// disabled and the list emptied without calling LoadProperties.
				this.ckbAdd.Checked = false;
				this.ckbDelete.Checked = false;
				this.ckbModify.Checked = false;
				this.AllowEdit = false;
				this.lvProps.Items.Clear();
				return;
			}
			else 
			{
				// All boxes start checked so the loop can only narrow them: a permission stays
				// checked only if every item grants it. Example: AllowDelete true, false, true
				// leaves the box true, then false, and the third item is not read.
				this.ckbAdd.Checked = true;
				this.ckbAdd.Enabled = true;
				this.ckbDelete.Checked = true;
				this.ckbModify.Checked = true;
				this.AllowEdit = true;
			}

			System.Text.StringBuilder sb = new System.Text.StringBuilder();

			// add names of selected items to name textbox
			for (int i=0;i<Items.Length;i++) 
			{
				// if item is a document add file path to name textbox
				if (this.m_Items[i].GetType() == typeof(CompoundDocumentExport.ExportDocument) ) 
				{
					// get item name
					sb.Append(((CompoundDocumentExport.ExportDocument)this.m_Items[i]).Filepath + ", ");

					// check parent permissions
					if (this.ckbAdd.Checked == true ) 
					{
						// Documents and directories are read through IExportParentItem for
						// AllowAdd.
						this.ckbAdd.Checked = ((CompoundDocumentExport.IExportParentItem)this.m_Items[i]).AllowAdd;
					}
				}
				// if item is a container add path to name textbox
				else if (this.m_Items[i].GetType() == typeof(CompoundDocumentExport.ExportDirectory)) 
				{
					// get item name
					sb.Append(((CompoundDocumentExport.ExportDirectory)this.m_Items[i]).DisplayText + ", ");

					// check parent permissions
					if (this.ckbAdd.Checked == true ) 
					{
						this.ckbAdd.Checked = ((CompoundDocumentExport.IExportParentItem)this.m_Items[i]).AllowAdd;
					}
				}
				// if item is a document file add filename to name textbox
				else if (this.m_Items[i].GetType() == typeof(CompoundDocumentExport.ExportFile)) 
				{
					// get item name
					sb.Append(((CompoundDocumentExport.ExportFile)this.m_Items[i]).Filename + ", ");

					// Files can't have the add permission
					this.ckbAdd.Checked = false;
					// One file in the selection disables the add box for all of it; Enabled is
					// only restored by the next LoadItems.
					this.ckbAdd.Enabled = false;
				}

				// if delete is still active check item for delete permission
				if (this.ckbDelete.Checked == true ) 
				{
					this.ckbDelete.Checked = this.m_Items[i].AllowDelete;
				}

				// if any object forbids editing propertie permission is false
				if (this.m_Items[i].AllowModify==false ) 
				{
					// One item forbidding modification disables editing for the whole selection.
					this.AllowEdit = false;
				}
			}

			// From here on checkbox changes are written to the items again.
			this.IsInitializing = false;

			// remove last ", " from textbox
			sb = sb.Remove(sb.Length-2,2);

			// set name
			this.txtName.Text = sb.ToString();

			// Rebuilds the list for the items just stored.
			this.LoadProperties();

		}

		/// <summary>
		/// private method for loading the items properties into the properties listview
		/// </summary>
		private void LoadProperties() 
		{
			// clear all items in property listview
			this.lvProps.Items.Clear();

			// return if printitems array is empty or null
			if (this.m_Items==null || this.m_Items.Length==0) return;

			ListViewItem NewLVI;
			// Counts only rows actually added, so the alternating colours follow shown rows, not
			// skipped properties.
			int LVIIndex = 0;
			bool Ignore;

			// get visible common properties
			for (int i=0;i<this.m_Items[0].CustomProperties.Count;i++) 
			{
				// check if property is visible and displayable and common to all items
				if ( 
					this.m_Items[0].CustomProperties[i].Visible &&
					( this.m_Items[0].CustomProperties[i].Value.GetType() == typeof(System.String) )
					)
				{
					// compare properties of this object with any other objects properties
					Ignore = false;
					// Starts at 0, so the first item is compared with itself; a property is shown
					// only if every item has one with that name, visible and with the same
					// DisplayText. Values are not compared and the shown value is the first
					// item's.
					for (int j=0;j<this.m_Items.Length;j++) 
					{
						if (
							this.m_Items[j].CustomProperties[this.m_Items[0].CustomProperties[i].Name]==null ||
							!this.m_Items[j].CustomProperties[this.m_Items[0].CustomProperties[i].Name].Visible ||
							this.m_Items[j].CustomProperties[this.m_Items[0].CustomProperties[i].Name].DisplayText != this.m_Items[0].CustomProperties[i].DisplayText 
							) 
						{
							// current propertie is absent or has other config than in 
							// compared obj., so stop comparing for this propertie
							Ignore = true;
							break;
						}
					}

					if (Ignore==false) 
					{
						NewLVI = new ListViewItem( new string[] { 
																	this.m_Items[0].CustomProperties[i].DisplayText,
																	this.m_Items[0].CustomProperties[i].Value.ToString(),
																	this.m_Items[0].CustomProperties[i].Category
																});
						NewLVI.UseItemStyleForSubItems = true;
						// Even shown rows are white, odd ones light blue: rows 0 and 2 white, 1
						// and 3 light blue.
						NewLVI.BackColor = (LVIIndex % 2==0) ? Color.White : Color.LightBlue;
						// The property name in Tag is the key that deleting and committing edits
						// use to find the same property in each item.
						NewLVI.Tag = this.m_Items[0].CustomProperties[i].Name;
						this.lvProps.Items.Add(NewLVI);

						LVIIndex++;
					}
				}
			}
			
			// The placeholder is always the last row; its "<Neu>" Tag makes EditSelected and
			// DeleteSelected ignore it, and AddNew inserts before it.
			NewLVI = new ListViewItem( new string[] {"<Neu>", "", ""} );
			NewLVI.Tag = "<Neu>";
			this.lvProps.Items.Add(NewLVI);
		}

		private void lvProps_DoubleClick(object sender, System.EventArgs e)
		{
			if (this.lvProps.SelectedItems.Count == 0) return;
			ListViewItem SelectedItem = this.lvProps.SelectedItems[0];

			// Double-clicking the placeholder first creates a property row, then edits the
			// selection.
			if (SelectedItem.Text == "<Neu>") AddNew();

			EditSelected();
		}

		private void EditSelected()
		{
			if (this.lvProps.SelectedItems.Count == 0) return;

			ListViewItem SelectedItem = this.lvProps.SelectedItems[0];
			// The placeholder row is not editable.
			if (SelectedItem.Tag.GetType() == typeof(string) && SelectedItem.Tag.ToString() == "<Neu>") return;

			this.m_ActiveItem = SelectedItem.Index;

			int LeftAccumulator = 0;
			int TopPosition = SelectedItem.Bounds.Top;

			int i = 0;
			// Sums column widths from the left until the mouse X falls inside one. Example with
			// widths 128, 206, 100: X = 150 passes column 0 (0 to 127) and stops at column 1 with
			// LeftAccumulator = 128.
			for (i=0;i<this.lvProps.Columns.Count;i++) 
			{
				if ( 
					this.MousePos.X >= LeftAccumulator &&
					this.MousePos.X < LeftAccumulator + this.lvProps.Columns[i].Width
					) break;
				LeftAccumulator += this.lvProps.Columns[i].Width;
			}

			// no column under the mouse
			if (i == this.lvProps.Columns.Count) return;

			this.m_ActiveColumn = i;

			this.m_txtInput.Text = SelectedItem.SubItems[i].Text;
			// The textbox is placed exactly over the cell and takes its row colour.
			this.m_txtInput.Left = LeftAccumulator;
			this.m_txtInput.Top = TopPosition;
			this.m_txtInput.Width = this.lvProps.Columns[i].Width;
			this.m_txtInput.BackColor = SelectedItem.BackColor;
			this.m_txtInput.Visible = true;
			// Focus is needed so that LostFocus later commits the edit.
			this.m_txtInput.Focus();
		}

		private void DeleteSelected()
		{
			if (this.lvProps.SelectedItems.Count == 0) return;;

			ListViewItem SelectedItem = this.lvProps.SelectedItems[0];

			if (SelectedItem.Tag.GetType() == typeof(string) && SelectedItem.Tag.ToString() == "<Neu>" ) return;

			for (int i=0;i<this.m_Items.Length;i++) 
			{
                // Each item's property is looked up by the row's Tag name and removed.
                this.m_Items[i].CustomProperties.Remove(this.m_Items[i].CustomProperties[SelectedItem.Tag.ToString()]);
			}

			this.lvProps.SelectedItems[0].Remove();
		}

		private ListViewItem AddNew()
		{
			ListViewItem NewLVI = new ListViewItem( new string[] {"Name", "Wert", "Kategorie" } );
			// Count includes the placeholder, and the new row lands at index Count - 1; odd Count
			// means an even index and white. Example: three rows plus placeholder gives Count 4,
			// index 3, light blue.
			NewLVI.BackColor = (this.lvProps.Items.Count % 2 == 1) ? Color.White : Color.LightBlue;
			this.lvProps.Items.Insert( this.lvProps.Items.Count - 1, NewLVI );
			NewLVI.Selected=true;

			// One tick-based name is used for all items so the row's Tag finds the new property in
			// each of them.
			string name = "UserCreatedProperty_" + DateTime.Now.Ticks;
			for (int i=0;i<this.m_Items.Length;i++) 
			{
				// The values passed match the texts shown in the new row.
				this.m_Items[i].CustomProperties.Add(name, "Name", "Wert", true, "Kategorie");
			}
			NewLVI.Tag = name;

			return NewLVI;
		}

		private void lvProps_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// MouseDown comes before DoubleClick, so EditSelected sees this click's position.
			this.MousePos = new Point(e.X, e.Y);
		}

		/// <summary>
		/// Helper method to commit changes from helper textbox to the listview item
		/// </summary>
		private void m_txtInput_LostFocus(object sender, System.EventArgs e)
		{
			this.m_txtInput.Visible = false;
			// A -1 column means EditSelected never started an edit, so nothing is written.
			if (this.m_ActiveColumn == -1 ) return;

			// The row text is updated first, then the same text goes into every item's property.
			this.lvProps.Items[this.m_ActiveItem].SubItems[this.m_ActiveColumn].Text = this.m_txtInput.Text;
			
			Property tProp;

			for (int i=0;i<this.m_Items.Length;i++) 
			{
				tProp = this.m_Items[i].CustomProperties[this.lvProps.Items[this.m_ActiveItem].Tag.ToString()];

				// Column 0 maps to DisplayText, 1 to Value and 2 to Category, matching the order
				// of the list's columns.
				switch (this.m_ActiveColumn) 
				{
					case 0:
						tProp.DisplayText = this.m_txtInput.Text;
						break;
					case 1:
						tProp.Value = this.m_txtInput.Text;
						break;
					case 2:
						tProp.Category = this.m_txtInput.Text;
						break;
				}
			}
		}

		private void btnClose_Click(object sender, System.EventArgs e)
		{
			// Only hidden, so the form can be reused with another LoadItems call.
			this.Visible = false;
		}

		private void lvProps_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{

		}

		private void ckbDelete_CheckedChanged(object sender, System.EventArgs e)
		{
			// Skipped while LoadItems is setting the boxes.
			if (this.IsInitializing==true) return;

			for (int i=0;i<this.m_Items.Length;i++) 
			{
				this.m_Items[i].AllowDelete = this.ckbDelete.Checked;
			}
		}

		private void ckbAdd_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this.IsInitializing==true) return;

			// Only items implementing IExportParentItem get the add permission.
			for (int i=0;i<this.m_Items.Length;i++) 
			{
				// set only parent item permissions
				if (this.m_Items[i] is IExportParentItem) 
				{
					((IExportParentItem)this.m_Items[i]).AllowAdd = this.ckbAdd.Checked;
				}
			}
		}

		private void ckbModify_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this.IsInitializing==true) return;

			if (this.ckbModify.Checked==false) 
			{
				// Removing the modify permission must be confirmed, since afterwards the
				// properties can no longer be changed.
				if (MessageBox.Show("Nach dem Entfernen der Bearbeitungsberechtigung wird es nicht mehr möglich sein die Eigenschaften des Elements zu ändern." 
					+ System.Environment.NewLine + "Sind Sie sicher das Sie dies tun wollen?","Element schützen",MessageBoxButtons.YesNo)
					== DialogResult.Yes) 
				{
					for (int i=0;i<this.m_Items.Length;i++) 
					{
						// Confirmed: every item loses the modify permission and the form is
						// hidden.
						this.m_Items[i].AllowModify = false;
					}

					// close window because no editing is allowed anymore
					this.Hide();
				}
				else 
				{
					// Declined: the box is checked again; the handler fires again but skips the
					// checked case.
					this.ckbModify.Checked = true;
				}
			}
		}

		/// <summary>
		/// Handles the popup event of the contextmenu. used for showing/hiding the edit propertie command
		/// </summary>
		private void ctmProps_Popup(object sender, System.EventArgs e)
		{
			// Edit and delete need a selected row; add stays enabled.
			this.miDelete.Enabled = false;
			this.miEdit.Enabled = false;
			
			if (this.lvProps.SelectedItems.Count > 0) 
			{
				this.miDelete.Enabled = true;
				this.miEdit.Enabled = true;
			}
		}

		private void miEdit_Click(object sender, System.EventArgs e)
		{
			this.EditSelected();
		}

		private void miAdd_Click(object sender, System.EventArgs e)
		{
			this.AddNew();
		}

		private void miDelete_Click(object sender, System.EventArgs e)
		{
			this.DeleteSelected();
		}

		private void lvProps_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Delete and insert keys come from Global and mirror the context menu's delete and add
			// commands.
			if (e.KeyCode == Global.DelKey) 
			{
				this.DeleteSelected();
				return;
			}

			if (e.KeyCode == Global.InsKey) 
			{
				this.AddNew();
			}
		}


	}
}
