using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace CalvoZo.CircularValue {
	/// <summary>
	/// Owns one Pen that holds all drawing state; dispose the indicator to release it.
	/// </summary>
	public sealed class ValueIndicator : IDisposable {
		private double		m_Value;
		private Pen			m_DrawingPen = new Pen(Color.Black, 1);

		/// <summary>
		/// Default constructor
		/// </summary>
		public ValueIndicator() {}

		/// <summary>
		/// Constructor
		/// </summary>
		public ValueIndicator(Color color, float width, LineCap endcap, DashStyle dashstyle, double value) {
			m_DrawingPen.Color		= color;
			m_DrawingPen.Width		= width;
			m_DrawingPen.EndCap		= endcap;
			m_DrawingPen.DashStyle	= dashstyle;			
			// The value is stored as given, with no range check against the gauge.
			m_Value					= value;
		}

		~ValueIndicator () {
			Dispose ();
		}

		/// <summary>
		/// Hands out the owned pen itself, not a copy, so callers must not dispose it.
		/// </summary>
		internal Pen DrawingPen {
			get {
				return m_DrawingPen;
			}
		}

		/// <summary>
		/// Gets or sets the drawing color of the indicator.
		/// </summary>
		public Color Color {
			get {
				return m_DrawingPen.Color;
			}
			set {
				m_DrawingPen.Color = value;
			}
		}

		/// <summary>
		/// Gets or sets the width of the indicator.
		/// </summary>
		public float Width {
			get {
				return m_DrawingPen.Width;
			}
			set {
				m_DrawingPen.Width = value;
			}
		}

		/// <summary>
		/// Gets or sets the end cap of the indicator.
		/// </summary>
		public LineCap EndCap {
			get {
				return m_DrawingPen.EndCap;
			}
			set {
				m_DrawingPen.EndCap = value;
			}
		}

		/// <summary>
		/// Gets or sets the dashstyle of the indicator.
		/// </summary>
		public DashStyle DashStyle {
			get {
				return m_DrawingPen.DashStyle;
			}
			set {
				m_DrawingPen.DashStyle  = value;
			}
		}

		/// <summary>
		/// Gets or sets the value of the indicator.
		/// </summary>
		public double Value {
			get {
				return m_Value;
			}
			set {
				m_Value = value;
			}
		}

		/// <summary>
		/// Also runs from the finalizer; SuppressFinalize keeps an explicit call from being
		/// followed by a second one.
		/// </summary>
		public void Dispose () {
			m_DrawingPen.Dispose ();			
			GC.SuppressFinalize (this);
		}
	}
}
