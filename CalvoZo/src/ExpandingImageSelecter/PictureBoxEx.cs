/*
 * A picture box that carries a name and a selected state alongside its image.
 */
using System.Windows.Forms;
using System.Drawing;

namespace CalvoZo.ExpandingImageSelecter
{
	/// <summary>
	/// Zusammenfassung für PictureBoxEx.
	/// </summary>
	internal class PictureBoxEx : PictureBox
	{
		private string m_Name;
		private bool m_Selected;

		internal PictureBoxEx(string Name, Image Picture)
		{
			m_Name = Name;
			m_Selected = false;
			Image = Picture;
		}

		/// <summary>
		/// Returns the name given to the constructor; the base control's Name is not set here.
		/// </summary>
		internal string Name
		{
			get{return m_Name;}
		}

		internal bool Selected
		{
			get{return m_Selected;}
			set{m_Selected = value;}
		}
	}
}
