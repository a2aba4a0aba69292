// Stand-in for the Infragistics Windows Forms suite (commercial, served by no registry):
// Infragistics.Win (appearances, value lists, UI elements, draw filters) and Infragistics.Shared.
// Only what this product's forms call, built on plain Windows Forms.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Infragistics.Shared
{
	/// <summary>
	/// Finds an item by its key, as the toolbars' tools and the grid's columns are found.
	/// </summary>
	public class KeyedList<T> : List<T> where T : class
	{
		private readonly Func<T, string> key;

		public KeyedList( Func<T, string> key )
		{
			this.key = key;
		}

		public T this[string itemKey]
		{
			get { return Find( x => key( x ) == itemKey ); }
		}
	}
}

namespace Infragistics.Win
{
	public enum DefaultableBoolean { Default, True, False }

	public enum GradientStyle { None, Vertical, Horizontal }

	public enum UIElementBorderStyle { Default, Etched }

	/// <summary>
	/// Colours and image of an element. Image is an Image, or an index into the owner's image list.
	/// </summary>
	public class Appearance
	{
		public object Image { get; set; }
		public Color BackColor { get; set; }
		public Color BackColor2 { get; set; }
		public GradientStyle BackGradientStyle { get; set; }

		internal void Fill( Graphics g, Rectangle r )
		{
			if ( r.Width <= 0 || r.Height <= 0 || BackColor.IsEmpty )
				return;
			if ( BackColor2.IsEmpty || BackGradientStyle == GradientStyle.None )
			{
				using ( Brush b = new SolidBrush( BackColor ) )
					g.FillRectangle( b, r );
				return;
			}
			LinearGradientMode mode = BackGradientStyle == GradientStyle.Horizontal ? LinearGradientMode.Horizontal : LinearGradientMode.Vertical;
			using ( Brush b = new LinearGradientBrush( r, BackColor, BackColor2, mode ) )
				g.FillRectangle( b, r );
		}
	}

	public class ValueListItem
	{
		public ValueListItem( object dataValue, string displayText )
		{
			DataValue = dataValue;
			DisplayText = displayText;
		}

		public object DataValue { get; }
		public string DisplayText { get; }
	}

	public class ValueListItemsCollection : List<ValueListItem>
	{
		public ValueListItem Add( object dataValue, string displayText )
		{
			ValueListItem item = new ValueListItem( dataValue, displayText );
			Add( item );
			return item;
		}
	}

	/// <summary>
	/// Pairs of stored value and display text; a grid column with a value list shows the text.
	/// </summary>
	public class ValueList
	{
		public ValueListItemsCollection ValueListItems { get; } = new ValueListItemsCollection();

		internal ValueListItem ByValue( object value )
		{
			return ValueListItems.Find( i => Equals( i.DataValue, value ) || ( i.DataValue != null && value != null && i.DataValue.ToString() == value.ToString() ) );
		}

		internal ValueListItem ByText( string text )
		{
			return ValueListItems.Find( i => i.DisplayText == text );
		}
	}

	/// <summary>
	/// A part of a control on screen: its rectangle and the object it shows (a tree node, a grid row).
	/// </summary>
	public class UIElement
	{
		private readonly object context;

		internal UIElement( Control control, Rectangle rect, object context )
		{
			Control = control;
			Rect = rect;
			this.context = context;
		}

		public Control Control { get; }
		public Rectangle Rect { get; }

		/// <summary>The object this element shows, if it is of the given type, else null.</summary>
		public object GetContext( Type type )
		{
			return type.IsInstanceOfType( context ) ? context : null;
		}

		/// <summary>Marks the element's children for redrawing.</summary>
		public void DirtyChildElements()
		{
			if ( Control != null )
				Control.Invalidate( true );
		}
	}

	public class UIElementEventArgs : EventArgs
	{
		public UIElementEventArgs( UIElement element )
		{
			Element = element;
		}

		public UIElement Element { get; }
	}

	public delegate void UIElementEventHandler( object sender, UIElementEventArgs e );

	[Flags]
	public enum DrawPhase { None = 0, BeforeDrawElement = 1, AfterDrawElement = 2 }

	/// <summary>What a draw filter gets for one element: the element (Rect, GetContext) and where to draw.</summary>
	public struct UIElementDrawParams
	{
		public UIElementDrawParams( UIElement element, Graphics graphics )
		{
			Element = element;
			Graphics = graphics;
		}

		public UIElement Element { get; }
		public Graphics Graphics { get; }
	}

	/// <summary>
	/// Takes part in drawing a control's elements. GetPhasesToFilter says in which phases DrawElement
	/// is to be called for an element; DrawElement returning true in BeforeDrawElement skips the
	/// default drawing.
	/// </summary>
	public interface IUIElementDrawFilter
	{
		DrawPhase GetPhasesToFilter( ref UIElementDrawParams drawParams );
		bool DrawElement( DrawPhase drawPhase, ref UIElementDrawParams drawParams );
	}
}
