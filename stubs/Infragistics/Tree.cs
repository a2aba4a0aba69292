// Stand-in for the Infragistics Windows Forms suite (commercial, served by no registry):
// Infragistics.Win.UltraWinTree. The tree is a TreeView that draws its node texts itself, keeps
// its own (extended) selection, raises BeforeExpand before a node opens, also when code sets
// Expanded, and hands each node it draws to its DrawFilter.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTree
{
	public enum SelectType { Single, Extended }

	public enum ShowExpansionIndicator { Default, Always, Never }

	public enum NodePosition { Next, Previous }

	public class UltraTreeOverride
	{
		/// <summary>Extended: Ctrl+click adds or removes a node, Shift+click selects a range.</summary>
		public SelectType SelectionType { get; set; }
	}

	public class UltraTreeNodeOverride
	{
		private readonly UltraTreeNode node;
		private ShowExpansionIndicator showExpansionIndicator;

		internal UltraTreeNodeOverride( UltraTreeNode node )
		{
			this.node = node;
		}

		/// <summary>Image: the index of the node's image in the tree's ImageList.</summary>
		public Appearance NodeAppearance { get; } = new Appearance();

		/// <summary>Image: the index of the image shown while the node is expanded.</summary>
		public Appearance ExpandedNodeAppearance { get; } = new Appearance();

		/// <summary>Always shows an expander also on a node without children, to load them on BeforeExpand.</summary>
		public ShowExpansionIndicator ShowExpansionIndicator
		{
			get { return showExpansionIndicator; }
			set { showExpansionIndicator = value; node.ShowExpander(); }
		}
	}

	public class CancelableNodeEventArgs : CancelEventArgs
	{
		public CancelableNodeEventArgs( UltraTreeNode node )
		{
			TreeNode = node;
		}

		public UltraTreeNode TreeNode { get; }
	}

	public class NodeEventArgs : EventArgs
	{
		public NodeEventArgs( UltraTreeNode node )
		{
			TreeNode = node;
		}

		public UltraTreeNode TreeNode { get; }
	}

	public class SelectEventArgs : EventArgs { }

	public delegate void BeforeNodeChangedEventHandler( object sender, CancelableNodeEventArgs e );

	public delegate void AfterNodeChangedEventHandler( object sender, NodeEventArgs e );

	public delegate void AfterNodeSelectEventHandler( object sender, SelectEventArgs e );

	/// <summary>The child nodes of a node or the root nodes of a tree.</summary>
	public class TreeNodesCollection
	{
		internal readonly TreeNodeCollection Inner;
		private readonly UltraTreeNode owner;

		internal TreeNodesCollection( TreeNodeCollection inner, UltraTreeNode owner )
		{
			Inner = inner;
			this.owner = owner;
		}

		private List<UltraTreeNode> Nodes
		{
			get
			{
				List<UltraTreeNode> nodes = new List<UltraTreeNode>();
				foreach ( TreeNode node in Inner )
					if ( node is UltraTreeNode )
						nodes.Add( (UltraTreeNode)node );
				return nodes;
			}
		}

		public int Count
		{
			get { return Nodes.Count; }
		}

		public UltraTreeNode this[int index]
		{
			get { return Nodes[index]; }
		}

		public UltraTreeNode Add( UltraTreeNode node )
		{
			if ( owner != null )
				owner.RemoveExpander();
			Inner.Add( node );
			node.ShowImage();
			return node;
		}

		public void Clear()
		{
			Inner.Clear();
		}
	}

	/// <summary>The selected nodes; the drag payload of a tree.</summary>
	public class SelectedNodesCollection
	{
		private readonly List<UltraTreeNode> nodes;

		internal SelectedNodesCollection( List<UltraTreeNode> nodes )
		{
			this.nodes = nodes;
		}

		public int Count
		{
			get { return nodes.Count; }
		}

		public UltraTreeNode this[int index]
		{
			get { return nodes[index]; }
		}

		internal bool Contains( UltraTreeNode node )
		{
			return nodes.Contains( node );
		}

		public object Clone()
		{
			return new SelectedNodesCollection( new List<UltraTreeNode>( nodes ) );
		}

		/// <summary>Orders the nodes as the tree shows them, top to bottom.</summary>
		public void SortByPosition()
		{
			nodes.Sort( ( a, b ) =>
			{
				List<int> pa = a.Path(), pb = b.Path();
				for ( int i = 0; i < Math.Min( pa.Count, pb.Count ); i++ )
					if ( pa[i] != pb[i] )
						return pa[i] - pb[i];
				return pa.Count - pb.Count;
			} );
		}
	}

	public class UltraTreeNode : TreeNode
	{
		/// <summary>Stands for children not loaded yet, so that the tree shows an expander.</summary>
		private class Unloaded : TreeNode { }

		public UltraTreeNode()
		{
			Override = new UltraTreeNodeOverride( this );
		}

		public string Key
		{
			get { return Name; }
			set { Name = value; }
		}

		public UltraTreeNodeOverride Override { get; }

		public new TreeNodesCollection Nodes
		{
			get { return new TreeNodesCollection( base.Nodes, this ); }
		}

		public new UltraTreeNode Parent
		{
			get { return base.Parent as UltraTreeNode; }
		}

		public bool IsRootLevelNode
		{
			get { return Parent == null; }
		}

		private UltraTree Tree
		{
			get { return TreeView as UltraTree; }
		}

		/// <summary>Set to true, it raises the tree's BeforeExpand first, as a click on the expander does.</summary>
		public bool Expanded
		{
			get { return IsExpanded; }
			set
			{
				if ( !value )
					Collapse();
				else if ( !IsExpanded && Tree != null )
					Tree.ExpandNode( this );
				else
					Expand();
			}
		}

		public bool Selected
		{
			get { return Tree != null && Tree.Selection.Contains( this ); }
			set
			{
				if ( Tree != null )
					Tree.Select( this, value );
			}
		}

		/// <summary>Starts editing the node's text; the tree raises AfterLabelEdit when it ends.</summary>
		public new void BeginEdit()
		{
			TreeView.LabelEdit = true;
			base.BeginEdit();
		}

		/// <summary>Moves the node to the end of the collection.</summary>
		public void Reposition( TreeNodesCollection nodes )
		{
			Move( () => nodes.Add( this ) );
		}

		/// <summary>Moves the node next to (after or before) the given node.</summary>
		public void Reposition( UltraTreeNode node, NodePosition position )
		{
			if ( node == this )
				return;
			Move( () =>
			{
				TreeNodeCollection nodes = node.Parent != null ? ( (TreeNode)node.Parent ).Nodes : node.TreeView.Nodes;
				nodes.Insert( node.Index + ( position == NodePosition.Next ? 1 : 0 ), this );
				ShowImage();
			} );
		}

		private void Move( Action insert )
		{
			TreeView tree = TreeView;
			bool active = tree != null && tree.SelectedNode == this;
			Remove();
			insert();
			// Mono cannot select a node under a collapsed parent.
			if ( active && ( Parent == null || Parent.IsExpanded ) )
				tree.SelectedNode = this;
		}

		internal List<int> Path()
		{
			List<int> path = new List<int>();
			for ( TreeNode node = this; node != null; node = node.Parent )
				path.Insert( 0, node.Index );
			return path;
		}

		internal void ShowImage()
		{
			object image = IsExpanded && Override.ExpandedNodeAppearance.Image is int ? Override.ExpandedNodeAppearance.Image : Override.NodeAppearance.Image;
			if ( image is int )
				ImageIndex = SelectedImageIndex = (int)image;
		}

		internal void ShowExpander()
		{
			if ( Override.ShowExpansionIndicator != ShowExpansionIndicator.Always )
				RemoveExpander();
			else if ( base.Nodes.Count == 0 )
				base.Nodes.Add( new Unloaded() );
		}

		internal void RemoveExpander()
		{
			for ( int i = base.Nodes.Count - 1; i >= 0; i-- )
				if ( base.Nodes[i] is Unloaded )
					base.Nodes.RemoveAt( i );
		}
	}

	/// <summary>
	/// A tree over a TreeView. Nodes are UltraTreeNodes; the tree draws their texts itself, with
	/// its own selection, and lets its DrawFilter draw before and after each node.
	/// </summary>
	public class UltraTree : TreeView, ISupportInitialize
	{
		internal readonly List<UltraTreeNode> Selection = new List<UltraTreeNode>();
		private UltraTreeNode anchor;
		private Appearance appearance = new Appearance();
		private UIElementBorderStyle borderStyle;
		private bool expanding, selecting, keying;

		public UltraTree()
		{
			DrawMode = TreeViewDrawMode.OwnerDrawText;
		}

		public new event BeforeNodeChangedEventHandler BeforeExpand;
		public new event AfterNodeChangedEventHandler AfterLabelEdit;
		public new event AfterNodeSelectEventHandler AfterSelect;
		/// <summary>Raised when the user starts dragging the selected nodes.</summary>
		public event EventHandler SelectionDragStart;

		public UltraTreeOverride Override { get; } = new UltraTreeOverride();
		public IUIElementDrawFilter DrawFilter { get; set; }

		public new TreeNodesCollection Nodes
		{
			get { return new TreeNodesCollection( base.Nodes, null ); }
		}

		/// <summary>The node that has the focus; with extended selection, the one clicked last.</summary>
		public UltraTreeNode ActiveNode
		{
			get { return SelectedNode as UltraTreeNode; }
		}

		public SelectedNodesCollection SelectedNodes
		{
			get
			{
				Selection.RemoveAll( n => n.TreeView != this );
				return new SelectedNodesCollection( Selection );
			}
		}

		public Appearance Appearance
		{
			get { return appearance; }
			set
			{
				appearance = value;
				if ( !value.BackColor.IsEmpty )
					BackColor = value.BackColor;
			}
		}

		public new UIElementBorderStyle BorderStyle
		{
			get { return borderStyle; }
			set
			{
				borderStyle = value;
				base.BorderStyle = value == UIElementBorderStyle.Etched ? System.Windows.Forms.BorderStyle.Fixed3D : System.Windows.Forms.BorderStyle.FixedSingle;
			}
		}

		public UltraTreeNode GetNodeFromPoint( Point point )
		{
			return GetNodeAt( point ) as UltraTreeNode;
		}

		void ISupportInitialize.BeginInit() { }
		void ISupportInitialize.EndInit() { }

		internal void ExpandNode( UltraTreeNode node )
		{
			if ( !OnBeforeExpand( node ) )
				return;
			expanding = true;
			node.Expand();
			expanding = false;
		}

		private bool OnBeforeExpand( UltraTreeNode node )
		{
			CancelableNodeEventArgs e = new CancelableNodeEventArgs( node );
			if ( BeforeExpand != null )
				BeforeExpand( this, e );
			node.RemoveExpander();
			return !e.Cancel;
		}

		protected override void OnBeforeExpand( TreeViewCancelEventArgs e )
		{
			if ( !expanding && e.Node is UltraTreeNode )
				e.Cancel = !OnBeforeExpand( (UltraTreeNode)e.Node );
		}

		protected override void OnAfterExpand( TreeViewEventArgs e )
		{
			base.OnAfterExpand( e );
			if ( e.Node is UltraTreeNode )
				( (UltraTreeNode)e.Node ).ShowImage();
		}

		protected override void OnAfterCollapse( TreeViewEventArgs e )
		{
			base.OnAfterCollapse( e );
			if ( e.Node is UltraTreeNode )
				( (UltraTreeNode)e.Node ).ShowImage();
		}

		internal void Select( UltraTreeNode node, bool selected )
		{
			if ( selected == Selection.Contains( node ) )
				return;
			if ( selected && Override.SelectionType != SelectType.Extended )
				Selection.Clear();
			if ( selected )
				Selection.Add( node );
			else
				Selection.Remove( node );
			Invalidate();
			if ( AfterSelect != null )
				AfterSelect( this, new SelectEventArgs() );
		}

		/// <summary>
		/// Selects the clicked node (Ctrl and Shift extend an extended selection; a right click keeps
		/// a selection that holds the node) and makes it active.
		/// </summary>
		private void ClickNode( UltraTreeNode node, bool right )
		{
			bool extended = Override.SelectionType == SelectType.Extended;
			if ( extended && !right && ( ModifierKeys & Keys.Control ) != 0 )
			{
				if ( !Selection.Remove( node ) )
					Selection.Add( node );
			}
			else if ( extended && !right && ( ModifierKeys & Keys.Shift ) != 0 && anchor != null && anchor.TreeView == this )
			{
				Selection.Clear();
				int from = Math.Min( anchor.Bounds.Y, node.Bounds.Y ), to = Math.Max( anchor.Bounds.Y, node.Bounds.Y );
				for ( TreeNode n = base.Nodes.Count > 0 ? base.Nodes[0] : null; n != null; n = n.NextVisibleNode )
					if ( n is UltraTreeNode && n.Bounds.Y >= from && n.Bounds.Y <= to )
						Selection.Add( (UltraTreeNode)n );
			}
			else if ( !right || !Selection.Contains( node ) )
			{
				Selection.Clear();
				Selection.Add( node );
			}
			if ( ( ModifierKeys & Keys.Shift ) == 0 )
				anchor = node;
			selecting = true;
			SelectedNode = node;
			selecting = false;
			Invalidate();
			if ( AfterSelect != null )
				AfterSelect( this, new SelectEventArgs() );
		}

		protected override void OnMouseDown( MouseEventArgs e )
		{
			UltraTreeNode node = GetNodeAt( e.X, e.Y ) as UltraTreeNode;
			if ( node != null && ( e.Button == MouseButtons.Left || e.Button == MouseButtons.Right ) && HitTest( e.X, e.Y ).Location != TreeViewHitTestLocations.PlusMinus )
				ClickNode( node, e.Button == MouseButtons.Right );
			base.OnMouseDown( e );
		}

		/// <summary>A move by key selects the node reached.</summary>
		protected override void OnAfterSelect( TreeViewEventArgs e )
		{
			if ( selecting || !keying || !( e.Node is UltraTreeNode ) || Selection.Contains( (UltraTreeNode)e.Node ) )
				return;
			Selection.Clear();
			Selection.Add( (UltraTreeNode)e.Node );
			anchor = (UltraTreeNode)e.Node;
			Invalidate();
			if ( AfterSelect != null )
				AfterSelect( this, new SelectEventArgs() );
		}

		protected override void OnKeyDown( KeyEventArgs e )
		{
			keying = true;
			base.OnKeyDown( e );
			keying = false;
		}

		protected override void OnItemDrag( ItemDragEventArgs e )
		{
			if ( e.Button == MouseButtons.Left && SelectionDragStart != null )
				SelectionDragStart( this, EventArgs.Empty );
		}

		/// <summary>The new text is the node's before AfterLabelEdit is raised.</summary>
		protected override void OnAfterLabelEdit( NodeLabelEditEventArgs e )
		{
			LabelEdit = false;
			if ( e.Label == null || e.CancelEdit || !( e.Node is UltraTreeNode ) )
				return;
			e.Node.Text = e.Label;
			if ( AfterLabelEdit != null )
				AfterLabelEdit( this, new NodeEventArgs( (UltraTreeNode)e.Node ) );
		}

		protected override void OnDrawNode( DrawTreeNodeEventArgs e )
		{
			UltraTreeNode node = e.Node as UltraTreeNode;
			if ( node == null || e.Bounds.IsEmpty )
				return;
			UIElementDrawParams drawParams = new UIElementDrawParams( new UIElement( this, e.Bounds, node ), e.Graphics );
			DrawPhase phases = DrawFilter == null ? DrawPhase.None : DrawFilter.GetPhasesToFilter( ref drawParams );
			if ( ( phases & DrawPhase.BeforeDrawElement ) == 0 || !DrawFilter.DrawElement( DrawPhase.BeforeDrawElement, ref drawParams ) )
			{
				bool highlight = Selection.Contains( node ) && ( Focused || !HideSelection );
				using ( Brush back = new SolidBrush( highlight ? SystemColors.Highlight : BackColor ) )
					e.Graphics.FillRectangle( back, e.Bounds );
				TextRenderer.DrawText( e.Graphics, node.Text, Font, e.Bounds, highlight ? SystemColors.HighlightText : ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix );
				if ( Focused && node == SelectedNode )
					ControlPaint.DrawFocusRectangle( e.Graphics, e.Bounds );
			}
			if ( ( phases & DrawPhase.AfterDrawElement ) != 0 )
				DrawFilter.DrawElement( DrawPhase.AfterDrawElement, ref drawParams );
		}
	}
}
