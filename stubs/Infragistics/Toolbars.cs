// Stand-in for the Infragistics Windows Forms suite (commercial, served by no registry):
// Infragistics.Win.UltraWinToolbars. A toolbars manager shows its toolbars as tool strips in the
// top dock area of its container and popup tools as context menus. A tool placed in a toolbar or
// popup shares its settings (SharedProps) with the manager's root tool of the same key.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Shared;

namespace Infragistics.Win.UltraWinToolbars
{
	public enum ToolbarStyle { Default, Office2003, WindowsXPCommandBar }

	public enum ToolDisplayStyle { Default, ImageAndText, TextOnlyAlways }

	public enum GrabHandleStyle { Default, None }

	public enum DockedPosition { Top, Left, Right, Bottom }

	public class ToolbarSettings
	{
		public DefaultableBoolean AllowCustomize { get; set; }
		public DefaultableBoolean AllowDockBottom { get; set; }
		public DefaultableBoolean AllowDockLeft { get; set; }
		public DefaultableBoolean AllowDockRight { get; set; }
		public DefaultableBoolean AllowDockTop { get; set; }
		public DefaultableBoolean AllowFloating { get; set; }
		public DefaultableBoolean AllowHiding { get; set; }
		public DefaultableBoolean FillEntireRow { get; set; }
		public GrabHandleStyle GrabHandleStyle { get; set; }
	}

	public class AppearancesSmall
	{
		private readonly SharedProps owner;
		private Appearance appearance;

		internal AppearancesSmall( SharedProps owner )
		{
			this.owner = owner;
		}

		public Appearance Appearance
		{
			get { return appearance; }
			set { appearance = value; owner.OnChanged(); }
		}
	}

	/// <summary>
	/// Settings that every instance of a tool shares; a change shows on all of them at once.
	/// </summary>
	public class SharedProps
	{
		private string caption = "";
		private ToolDisplayStyle displayStyle;
		private bool enabled = true, visible = true;
		private int width;

		internal event EventHandler Changed;

		public SharedProps()
		{
			AppearancesSmall = new AppearancesSmall( this );
		}

		public AppearancesSmall AppearancesSmall { get; }
		public string Caption { get { return caption; } set { caption = value; OnChanged(); } }
		public ToolDisplayStyle DisplayStyle { get { return displayStyle; } set { displayStyle = value; OnChanged(); } }
		public bool Enabled { get { return enabled; } set { enabled = value; OnChanged(); } }
		public bool Visible { get { return visible; } set { visible = value; OnChanged(); } }
		public int Width { get { return width; } set { width = value; OnChanged(); } }

		internal void OnChanged()
		{
			if ( Changed != null )
				Changed( this, EventArgs.Empty );
		}
	}

	/// <summary>Settings of one placement of a tool.</summary>
	public class InstanceProps
	{
		public bool IsFirstInGroup { get; set; }
	}

	public abstract class ToolBase
	{
		private readonly SharedProps sharedProps = new SharedProps();
		internal ToolsCollection Collection;

		protected ToolBase( string key )
		{
			Key = key;
		}

		public string Key { get; }
		public InstanceProps InstanceProps { get; } = new InstanceProps();

		/// <summary>The settings of the manager's root tool with this key.</summary>
		public SharedProps SharedProps
		{
			get { return Root.sharedProps; }
		}

		/// <summary>The position of this tool in its toolbar, popup or the manager's tools.</summary>
		public int Index
		{
			get { return Collection == null ? -1 : Collection.IndexOf( this ); }
		}

		internal UltraToolbarsManager Manager
		{
			get { return Collection == null ? null : Collection.Manager; }
		}

		internal ToolBase Root
		{
			get
			{
				ToolBase root = Manager == null ? null : Manager.Tools[Key];
				return root ?? this;
			}
		}

		internal abstract ToolStripItem CreateItem( bool inMenu );

		internal void Click()
		{
			if ( Manager != null )
				Manager.OnToolClick( this );
		}

		/// <summary>Shows the shared settings on the item, now and whenever they change.</summary>
		protected ToolStripItem Bind( ToolStripItem item, bool inMenu )
		{
			SharedProps p = SharedProps;
			EventHandler apply = delegate
			{
				Image image = p.AppearancesSmall.Appearance == null ? null : p.AppearancesSmall.Appearance.Image as Image;
				if ( !( item is ToolStripTextBox ) )
					item.Text = p.Caption;
				item.Image = image;
				if ( p.DisplayStyle == ToolDisplayStyle.TextOnlyAlways || image == null )
					item.DisplayStyle = ToolStripItemDisplayStyle.Text;
				else if ( p.DisplayStyle == ToolDisplayStyle.ImageAndText || inMenu )
					item.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
				else
					item.DisplayStyle = ToolStripItemDisplayStyle.Image;
				item.ToolTipText = p.Caption;
				item.Enabled = p.Enabled;
				item.Visible = p.Visible;
				if ( p.Width > 0 )
				{
					item.AutoSize = false;
					item.Width = p.Width;
				}
			};
			apply( p, EventArgs.Empty );
			p.Changed += apply;
			return item;
		}
	}

	public class ButtonTool : ToolBase
	{
		public ButtonTool( string key ) : base( key ) { }

		internal override ToolStripItem CreateItem( bool inMenu )
		{
			ToolStripItem item = inMenu ? (ToolStripItem)new ToolStripMenuItem() : new ToolStripButton();
			item.Click += delegate { Click(); };
			return Bind( item, inMenu );
		}
	}

	public class LabelTool : ToolBase
	{
		public LabelTool( string key ) : base( key ) { }

		internal override ToolStripItem CreateItem( bool inMenu )
		{
			return Bind( new ToolStripLabel(), inMenu );
		}
	}

	/// <summary>A text box; Enter in it raises ToolClick, and Text is what the user typed.</summary>
	public class TextBoxTool : ToolBase
	{
		private ToolStripTextBox box;

		public TextBoxTool( string key ) : base( key ) { }

		public string Text
		{
			get { return box == null ? "" : box.Text; }
		}

		internal override ToolStripItem CreateItem( bool inMenu )
		{
			box = new Box();
			box.Click += delegate { box.Focus(); };
			box.KeyDown += delegate( object sender, KeyEventArgs e )
			{
				if ( e.KeyCode == Keys.Enter )
				{
					e.SuppressKeyPress = true;
					Click();
				}
			};
			return Bind( box, inMenu );
		}

		/// <summary>Keeps its width, where Mono's fits it to the text, and takes the focus on a click.</summary>
		private class Box : ToolStripTextBox
		{
			public override Size GetPreferredSize( Size constrainingSize )
			{
				return new Size( Width, base.GetPreferredSize( constrainingSize ).Height );
			}
		}
	}

	/// <summary>A menu of tools; placed in a toolbar it is a drop-down button.</summary>
	public class PopupMenuTool : ToolBase
	{
		public PopupMenuTool( string key ) : base( key )
		{
			Tools = new ToolsCollection( this );
		}

		public ToolsCollection Tools { get; }

		internal override ToolStripItem CreateItem( bool inMenu )
		{
			ToolStripDropDownItem item = inMenu ? (ToolStripDropDownItem)new ToolStripMenuItem() : new ToolStripDropDownButton();
			UltraToolbarsManager.AddItems( ( (PopupMenuTool)Root ).Tools, item.DropDownItems, true );
			return Bind( item, inMenu );
		}
	}

	public class ToolsCollection : KeyedList<ToolBase>
	{
		private readonly object owner;

		internal ToolsCollection( object owner ) : base( t => t.Key )
		{
			this.owner = owner;
		}

		internal UltraToolbarsManager Manager
		{
			get
			{
				if ( owner is UltraToolbar )
					return ( (UltraToolbar)owner ).Manager;
				if ( owner is ToolBase )
					return ( (ToolBase)owner ).Manager;
				return owner as UltraToolbarsManager;
			}
		}

		public void AddRange( ToolBase[] tools )
		{
			foreach ( ToolBase tool in tools )
			{
				tool.Collection = this;
				Add( tool );
			}
		}
	}

	public class UltraToolbar
	{
		internal UltraToolbarsManager Manager;

		public UltraToolbar( string key )
		{
			Key = key;
			Tools = new ToolsCollection( this );
		}

		public string Key { get; }
		public int DockedColumn { get; set; }
		public int DockedRow { get; set; }
		public string Text { get; set; }
		public ToolsCollection Tools { get; }
	}

	public class UltraToolbarsCollection : List<UltraToolbar>
	{
		private readonly UltraToolbarsManager manager;

		internal UltraToolbarsCollection( UltraToolbarsManager manager )
		{
			this.manager = manager;
		}

		public void AddRange( UltraToolbar[] toolbars )
		{
			foreach ( UltraToolbar toolbar in toolbars )
			{
				toolbar.Manager = manager;
				Add( toolbar );
			}
		}
	}

	public class ToolClickEventArgs : EventArgs
	{
		public ToolClickEventArgs( ToolBase tool )
		{
			Tool = tool;
		}

		/// <summary>The tool that was clicked, as placed in its toolbar or popup.</summary>
		public ToolBase Tool { get; }
	}

	public delegate void ToolClickEventHandler( object sender, ToolClickEventArgs e );

	/// <summary>
	/// Holds the tools and toolbars of a container. At EndInit its toolbars become tool strips in the
	/// top dock area of DockWithinContainer, and the controls given to SetContextMenuUltra get their
	/// popup tool as context menu.
	/// </summary>
	public class UltraToolbarsManager : Component, ISupportInitialize
	{
		private readonly Dictionary<Control, string> contextMenus = new Dictionary<Control, string>();
		private bool initializing;

		public UltraToolbarsManager( IContainer container )
		{
			if ( container != null )
				container.Add( this );
			Toolbars = new UltraToolbarsCollection( this );
			Tools = new ToolsCollection( this );
		}

		public event ToolClickEventHandler ToolClick;

		public int DesignerFlags { get; set; }
		public Control DockWithinContainer { get; set; }
		public int ShowFullMenusDelay { get; set; }
		public ToolbarStyle Style { get; set; }
		public ToolbarSettings ToolbarSettings { get; } = new ToolbarSettings();
		public UltraToolbarsCollection Toolbars { get; }
		public ToolsCollection Tools { get; }

		/// <summary>Gives the control the popup tool with this key as its context menu.</summary>
		public void SetContextMenuUltra( Control control, string popupKey )
		{
			contextMenus[control] = popupKey;
			if ( !initializing )
				ShowContextMenu( control, popupKey );
		}

		void ISupportInitialize.BeginInit()
		{
			initializing = true;
		}

		void ISupportInitialize.EndInit()
		{
			initializing = false;
			ShowToolbars();
			foreach ( KeyValuePair<Control, string> pair in contextMenus )
				ShowContextMenu( pair.Key, pair.Value );
		}

		internal void OnToolClick( ToolBase tool )
		{
			if ( ToolClick != null )
				ToolClick( this, new ToolClickEventArgs( tool ) );
		}

		internal static void AddItems( ToolsCollection tools, ToolStripItemCollection items, bool inMenu )
		{
			foreach ( ToolBase tool in tools )
			{
				if ( tool.InstanceProps.IsFirstInGroup && items.Count > 0 )
					items.Add( new ToolStripSeparator() );
				items.Add( tool.CreateItem( inMenu ) );
			}
		}

		private void ShowContextMenu( Control control, string popupKey )
		{
			PopupMenuTool popup = Tools[popupKey] as PopupMenuTool;
			if ( popup == null )
				return;
			ContextMenuStrip menu = new ContextMenuStrip();
			AddItems( popup.Tools, menu.Items, true );
			// Mono shows a control's own ContextMenu (a TextBox has one) before its ContextMenuStrip.
			control.ContextMenu = null;
			control.ContextMenuStrip = menu;
		}

		private void ShowToolbars()
		{
			if ( DockWithinContainer == null )
				return;
			foreach ( Control c in DockWithinContainer.Controls )
			{
				UltraToolbarsDockArea area = c as UltraToolbarsDockArea;
				if ( area == null || area.ToolbarsManager != this || area.DockedPosition != DockedPosition.Top )
					continue;
				List<UltraToolbar> ordered = new List<UltraToolbar>( Toolbars );
				ordered.Sort( ( a, b ) => a.DockedRow != b.DockedRow ? a.DockedRow - b.DockedRow : a.DockedColumn - b.DockedColumn );
				int height = 0;
				// Top-docked controls stack from the last added down, so the first row is added last.
				for ( int i = ordered.Count - 1; i >= 0; i-- )
				{
					ToolStrip strip = new ToolStrip();
					strip.Text = ordered[i].Text;
					strip.Dock = DockStyle.Top;
					strip.GripStyle = ToolbarSettings.GrabHandleStyle == GrabHandleStyle.None ? ToolStripGripStyle.Hidden : ToolStripGripStyle.Visible;
					strip.RenderMode = Style == ToolbarStyle.WindowsXPCommandBar ? ToolStripRenderMode.System : ToolStripRenderMode.Professional;
					AddItems( ordered[i].Tools, strip.Items, false );
					area.Controls.Add( strip );
					height += strip.Height;
				}
				area.Height = height;
			}
		}
	}

	/// <summary>An edge of the container that holds docked toolbars.</summary>
	public class UltraToolbarsDockArea : Control
	{
		private DockedPosition position;

		public UltraToolbarsManager ToolbarsManager { get; set; }

		public DockedPosition DockedPosition
		{
			get { return position; }
			set
			{
				position = value;
				Dock = value == DockedPosition.Top ? DockStyle.Top : value == DockedPosition.Bottom ? DockStyle.Bottom : value == DockedPosition.Left ? DockStyle.Left : DockStyle.Right;
			}
		}
	}
}
