/*
 * Dialog that lists the plugins of PluginManager.Instance and lets the user switch each one on or
 * off. Load fills one row per plugin and keeps the plugin in the row's Tag. Ticking a box writes
 * IsActive on that plugin at once. Closing the dialog therefore undoes nothing, and the close
 * button only returns OK.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using PCSViewerPluginBase;

namespace PCDViewer
{
	/// <summary>
	/// Lists the loaded plugins; the checkbox of a plugin sets whether it is active.
	/// </summary>
	public class frmPluginConfig : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListView lvPlugins;
		private System.Windows.Forms.ColumnHeader chName;
		private System.Windows.Forms.ColumnHeader chVersion;
		private System.Windows.Forms.ColumnHeader chDescription;
		private System.Windows.Forms.Button btnClose;
		private System.ComponentModel.Container components = null;

		public frmPluginConfig()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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
			this.lvPlugins = new System.Windows.Forms.ListView();
			this.chName = new System.Windows.Forms.ColumnHeader();
			this.chVersion = new System.Windows.Forms.ColumnHeader();
			this.chDescription = new System.Windows.Forms.ColumnHeader();
			this.btnClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lvPlugins
			// 
			this.lvPlugins.CheckBoxes = true;
			this.lvPlugins.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						this.chName,
																						this.chVersion,
																						this.chDescription});
			this.lvPlugins.FullRowSelect = true;
			this.lvPlugins.Location = new System.Drawing.Point(4, 4);
			this.lvPlugins.Name = "lvPlugins";
			this.lvPlugins.Size = new System.Drawing.Size(440, 200);
			this.lvPlugins.TabIndex = 0;
			this.lvPlugins.View = System.Windows.Forms.View.Details;
			this.lvPlugins.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lvPlugins_ItemCheck);
			// 
			// chName
			// 
			this.chName.Text = "Name";
			this.chName.Width = 128;
			// 
			// chVersion
			// 
			this.chVersion.Text = "Version";
			this.chVersion.Width = 64;
			// 
			// chDescription
			// 
			this.chDescription.Text = "Beschreibung";
			this.chDescription.Width = 240;
			// 
			// btnClose
			// 
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnClose.Location = new System.Drawing.Point(368, 212);
			this.btnClose.Name = "btnClose";
			this.btnClose.TabIndex = 1;
			this.btnClose.Text = "Schliessen";
			// 
			// frmPluginConfig
			// 
			this.AcceptButton = this.btnClose;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(448, 242);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.lvPlugins);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmPluginConfig";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Plugins";
			this.Load += new System.EventHandler(this.frmPluginConfig_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void frmPluginConfig_Load(object sender, System.EventArgs e)
		{
			// Fills the list from the plugins PluginManager holds at that moment.
			this.lvPlugins.Items.Clear();
			foreach(IPCSViewerPlugin plugin in PluginManager.Instance.Plugins)
			{
				ListViewItem lvItem = new ListViewItem(new string[] {plugin.Name, plugin.Version, plugin.Description});
				// The checked state is set before the item joins the list.
				lvItem.Checked = plugin.IsActive;
				lvItem.Tag = plugin;
				this.lvPlugins.Items.Add(lvItem);
			}
		}

		/// <summary>
		/// ItemCheck fires before the box changes, so e.NewValue, not the item's Checked property,
		/// holds the state being set.
		/// </summary>
		private void lvPlugins_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			((IPCSViewerPlugin)this.lvPlugins.Items[e.Index].Tag).IsActive = (e.NewValue == CheckState.Checked);
		}
	}
}
