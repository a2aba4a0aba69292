/*
 * A list view that turns on owner drawing so that ColumnHeaderEx headers are painted from an
 * image. Items, subitems and all other headers use the default drawing.
 */
using System.Windows.Forms;
using System.Drawing;

namespace CalvoZo.ListViewEx
{
	/// <summary>
	/// Summary description for ListViewEx.
	/// </summary>
	public sealed class ListViewEx : ListView
	{
		public ListViewEx()
		{
			OwnerDraw=true;
		}

		new private bool OwnerDraw
		{
			get{return base.OwnerDraw;}
			set{base.OwnerDraw=value;}
		}

		protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
		{
			if(e.Header is ColumnHeaderEx)
			{
				ColumnHeaderEx header = e.Header as ColumnHeaderEx;
				if(header!=null)
				{
					// The image is drawn from the header's top-left corner and is not fitted to
					// the header bounds.
					e.Graphics.DrawImage(header.GetImage(), e.Bounds.X, e.Bounds.Y);
				}
			}
			else
				e.DrawDefault=true;
		}

		protected override void OnDrawItem(DrawListViewItemEventArgs e)
		{
			e.DrawDefault = true;
		}

		protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
		{
			e.DrawDefault=true;
		}
	}
}
