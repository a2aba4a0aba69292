using System;
using System.Drawing;
using Infragistics.Win;
using Infragistics.Win.UltraWinTree;

namespace TextOnDemand
{
	/// <summary>
	/// Draw filter of the structure tree while nodes are dragged: it marks the node under the
	/// pointer (OnNode) or draws a line above or below it (AboveNode, BelowNode). The form tells it
	/// the node and point (SetDropHighlightNode) and reads back where the drop goes.
	/// </summary>
	public class UltraTree_DropHightLight_DrawFilter_Class : IUIElementDrawFilter
	{
		public delegate void QueryStateAllowedForNodeEventHandler(object sender, QueryStateAllowedForNodeEventArgs e);

		/// <summary>
		/// Asks which drop positions a node allows; StatesAllowed starts as All.
		/// </summary>
		public class QueryStateAllowedForNodeEventArgs : EventArgs
		{
			public UltraTreeNode Node;
			public DropLinePositionEnum StatesAllowed = DropLinePositionEnum.All;
		}

		/// <summary>Raised when the marked node or position changes, so the tree is drawn again.</summary>
		public event EventHandler Invalidate;
		public event QueryStateAllowedForNodeEventHandler QueryStateAllowedForNode;

		private UltraTreeNode _DropHightLightNode;
		public UltraTreeNode DropHightLightNode
		{
			get{return _DropHightLightNode;}
		}

		private DropLinePositionEnum _DropLinePosition = DropLinePositionEnum.None;
		public DropLinePositionEnum DropLinePosition
		{
			get{return _DropLinePosition;}
		}

		public void ClearDropHighlight()
		{
			SetDropHighlight(null, DropLinePositionEnum.None);
		}

		/// <summary>
		/// The upper quarter of the node's row means above it, the lower quarter below it, the
		/// rest on it; where the node does not allow that, above or below it, by the nearer half.
		/// </summary>
		public void SetDropHighlightNode(UltraTreeNode node, Point pointInTree)
		{
			Rectangle bounds = node.Bounds;
			int offset = pointInTree.Y - bounds.Top;
			DropLinePositionEnum position = DropLinePositionEnum.OnNode;
			if (offset < bounds.Height / 4)
				position = DropLinePositionEnum.AboveNode;
			else if (offset >= bounds.Height - bounds.Height / 4)
				position = DropLinePositionEnum.BelowNode;

			QueryStateAllowedForNodeEventArgs args = new QueryStateAllowedForNodeEventArgs();
			args.Node = node;
			if (QueryStateAllowedForNode != null)
				QueryStateAllowedForNode(this, args);
			if ((args.StatesAllowed & position) == DropLinePositionEnum.None)
				position = args.StatesAllowed & (offset < bounds.Height / 2 ? DropLinePositionEnum.AboveNode : DropLinePositionEnum.BelowNode);
			SetDropHighlight(position == DropLinePositionEnum.None ? null : node, position);
		}

		private void SetDropHighlight(UltraTreeNode node, DropLinePositionEnum position)
		{
			if (node == _DropHightLightNode && position == _DropLinePosition)
				return;
			_DropHightLightNode = node;
			_DropLinePosition = position;
			if (Invalidate != null)
				Invalidate(this, EventArgs.Empty);
		}

		public DrawPhase GetPhasesToFilter(ref UIElementDrawParams drawParams)
		{
			if (_DropHightLightNode != null && drawParams.Element.GetContext(typeof(UltraTreeNode)) == _DropHightLightNode)
				return DrawPhase.BeforeDrawElement | DrawPhase.AfterDrawElement;
			return DrawPhase.None;
		}

		/// <summary>
		/// Before the node is drawn, OnNode fills its row; after it, a line is drawn along its top
		/// or bottom edge.
		/// </summary>
		public bool DrawElement(DrawPhase drawPhase, ref UIElementDrawParams drawParams)
		{
			Rectangle rect = drawParams.Element.Rect;
			if (_DropLinePosition == DropLinePositionEnum.OnNode)
			{
				if (drawPhase != DrawPhase.BeforeDrawElement)
					return false;
				using (Brush back = new SolidBrush(SystemColors.Highlight))
					drawParams.Graphics.FillRectangle(back, rect);
				using (Brush fore = new SolidBrush(SystemColors.HighlightText))
					drawParams.Graphics.DrawString(_DropHightLightNode.Text, _DropHightLightNode.TreeView.Font, fore, rect.Location);
				return true;
			}
			if (drawPhase == DrawPhase.AfterDrawElement)
			{
				int y = _DropLinePosition == DropLinePositionEnum.AboveNode ? rect.Top + 1 : rect.Bottom - 1;
				using (Pen pen = new Pen(SystemColors.ControlText, 2))
					drawParams.Graphics.DrawLine(pen, rect.Left, y, rect.Right, y);
			}
			return false;
		}
	}
}
