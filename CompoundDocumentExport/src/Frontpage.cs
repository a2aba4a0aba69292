/*
 * Describes a cover page whose Value is a string, an image or any other object, plus optional
 * overlay text and styling. Reading Value runs GetValue. When InterpretKeywords is on and m_Parent
 * is set, strings and overlay text pass through the parent's FillTemplate. An Image or Bitmap with
 * overlay text comes back as a new Bitmap with the text drawn on it, and reading never changes the
 * stored value. Serialize and Deserialize round-trip the object through BinaryFormatter; m_Parent
 * is not serialized, so a deserialized copy returns raw text until a parent is assigned again.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
namespace CompoundDocumentExport
{
	[Serializable()]
	public class Frontpage
	{
		[NonSerialized]
		internal IExportParentItem m_Parent = null;
		private object m_Value = null;
		private string m_Filename = null;
		private string m_Overlay = null;
		private bool m_Background = false;
		/// <summary>
		/// These defaults stay in place when a constructor or setter is given an empty point or a
		/// null font.
		/// </summary>
		private Point m_OverlayTopLeft = new Point(20,20);
		private Color m_OverlayColor = Color.White;
		private Font m_OverlayFont = new Font("Arial", 20);
		private Color m_OverlayBGColor = Color.Black;
		private bool m_Interpret = true;


		public Frontpage()
		{
		}

		public Frontpage(string Filename, object Value)
		{
			m_Value = Value;
			m_Filename = Filename;
		}

		public Frontpage(string Filename, object Value, string Overlay)
		{
			m_Value = Value;
			m_Filename = Filename;
			m_Overlay = Overlay;
		}

		public Frontpage(string Filename, object Value, string Overlay, Point OverlayTopLeft)
		{
			m_Value = Value;
			m_Filename = Filename;
			m_Overlay = Overlay;
			// Point.IsEmpty is true for (0,0), so that position can't be chosen here and the
			// default (20,20) stays.
			if(!OverlayTopLeft.IsEmpty)
			{
				m_OverlayTopLeft = OverlayTopLeft;
			}
		}

		public Frontpage(string Filename, object Value, string Overlay, Point OverlayTopLeft, Font OverlayFont)
		{
			m_Value = Value;
			m_Filename = Filename;
			m_Overlay = Overlay;
			if(!OverlayTopLeft.IsEmpty)
			{
				m_OverlayTopLeft = OverlayTopLeft;
			}
			if(OverlayFont!=null)
			{
				m_OverlayFont = OverlayFont;
			}
		}

		public Frontpage(string Filename, object Value, string Overlay, Point OverlayTopLeft, Font OverlayFont, Color OverlayColor)
		{
			m_Value = Value;
			m_Filename = Filename;
			m_Overlay = Overlay;
			if(!OverlayTopLeft.IsEmpty)
			{
				m_OverlayTopLeft = OverlayTopLeft;
			}
			if(OverlayFont!=null)
			{
				m_OverlayFont = OverlayFont;
			}
			m_OverlayColor = OverlayColor;
		}

		public Frontpage(string Filename, object Value, string Overlay, Point OverlayTopLeft, Font OverlayFont, Color OverlayColor, Color OverlayBGColor)
		{
			m_Value = Value;
			m_Filename = Filename;
			m_Overlay = Overlay;
			if(!OverlayTopLeft.IsEmpty)
			{
				m_OverlayTopLeft = OverlayTopLeft;
			}
			if(OverlayFont!=null)
			{
				m_OverlayFont = OverlayFont;
			}
			m_OverlayColor = OverlayColor;
			// Passing a background colour is what switches on the filled box behind the text; the
			// shorter constructors leave it off.
			m_Background = true;
			m_OverlayBGColor = OverlayBGColor;
		}



		public System.Type ValueType
		{
			get
			{
				if(m_Value == null)
					return null;
				else
					return m_Value.GetType();
			}
		}

		public object Value
		{
			get
			{
				return GetValue();
			}
			set
			{
				m_Value = value;
			}
		}

		public string Filename
		{
			set
			{
				m_Filename = value;
			}
			get
			{
				return m_Filename;
			}
		}

		public bool InterpretKeywords
		{
			set
			{
				m_Interpret = value;
			}
			get
			{
				return m_Interpret;
			}
		}

		public string Overlay
		{
			set
			{
				m_Overlay = value;
			}
			get
			{
				return m_Overlay;
			}
		}

		public Point OverlayTopLeft
		{
			set
			{
				// Same rule as the constructors: assigning (0,0) here, or a null font below, is
				// ignored and the old value stays.
				if(!value.IsEmpty)
					m_OverlayTopLeft = value;
			}
			get
			{
				return m_OverlayTopLeft;
			}
		}

		public System.Drawing.Font OverlayFont
		{
			set
			{
				if(value!=null)
					m_OverlayFont = value;
			}
			get
			{
				return m_OverlayFont;
			}
		}

		public System.Drawing.Color OverlayColor
		{
			set
			{
				m_OverlayColor = value;
			}
			get
			{
				return m_OverlayColor;
			}
		}

		public bool DrawOverlayBackground
		{
			set
			{
				m_Background = value;
			}
			get
			{
				return m_Background;
			}
		}

		public Color OverlayBackgroundColor
		{
			set
			{
				m_OverlayBGColor = value;
			}
			get
			{
				return m_OverlayBGColor;
			}
		}

		private object GetValue()
		{
			if(m_Value == null)
				return null;
			// Types are compared exactly, so an Image of another class such as a Metafile falls
			// through to the last branch and is returned as is.
			if(m_Value.GetType() == typeof(string))
			{
				if(m_Interpret && m_Parent!=null)
				{
					return m_Parent.FillTemplate(m_Value.ToString());
				}
				else
					return m_Value;
			}
			else if(m_Value.GetType() == typeof(Image) || m_Value.GetType() == typeof(Bitmap))
			{
				if(m_Overlay!=null && m_Overlay.Length>0)
				{
					Bitmap BMP;
					// Drawing happens on a copy, so the stored picture is untouched and each read
					// yields a fresh overlaid bitmap.
					if(m_Value.GetType() == typeof(Image))
						BMP = new Bitmap((Image)m_Value);
					else
						BMP = new Bitmap((Bitmap)m_Value);

					string TargetText;
					if(m_Interpret && m_Parent!=null)
					{
						TargetText = m_Parent.FillTemplate(m_Overlay);
					}
					else
						TargetText = m_Overlay;

					Graphics g;
					g = Graphics.FromImage(BMP);
					if(m_Background)
					{
						SizeF Measure = g.MeasureString(TargetText, m_OverlayFont);
						// The box extends 20 px past the text on each side. For example, text
						// measuring 100x30 drawn at (20,20) gives a rectangle at (0,0) sized
						// 140x70.
						g.FillRectangle(new SolidBrush(m_OverlayBGColor), m_OverlayTopLeft.X - 20, m_OverlayTopLeft.Y-20, Measure.Width + 40,Measure.Height+40);
					}

					// If the background colour equals the text colour the text would be invisible,
					// so a red warning line is drawn in its place.
					if(!m_Background || m_OverlayBGColor!=m_OverlayColor)
					{
						g.DrawString(TargetText, m_OverlayFont, new SolidBrush(m_OverlayColor), m_OverlayTopLeft);
					}
					else
					{
						g.DrawString("BackgroundColor is the same as ForegroundColor", m_OverlayFont, new SolidBrush(Color.Red), m_OverlayTopLeft);
					}

					return BMP;
				}
				else
					return m_Value;
			}
			else
				return m_Value;
		}

		
		public byte[] Serialize()
		{
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter BF = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			System.IO.MemoryStream MS = new System.IO.MemoryStream();

			BF.Serialize(MS, this);

			return MS.ToArray();
		}

		public static Frontpage Deserialize(byte[] Content)
		{	
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter BF = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			BF.Binder = new DocumentBinder();
			System.IO.MemoryStream MS = new System.IO.MemoryStream(Content);

			object DeSeriObj = BF.Deserialize(MS);
			// Anything other than an exact Frontpage comes back as null rather than an exception;
			// exceptions from BinaryFormatter itself still propagate to the caller.
			if(DeSeriObj.GetType() == typeof(Frontpage))
				return (Frontpage)DeSeriObj;
			else
				return null;
		}
	}
}
