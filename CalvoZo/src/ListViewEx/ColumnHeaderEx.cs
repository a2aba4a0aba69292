using System.Windows.Forms;
using System.Drawing;

namespace CalvoZo.ListViewEx
{
	/// <summary>
	/// A column header that ListViewEx draws as an image.
	/// </summary>
	public class ColumnHeaderEx : ColumnHeader
	{
		private Image m_Image;

		public ColumnHeaderEx(Image image)
		{
			m_Image=image;
		}

		public Image GetImage()
		{
			return m_Image;
		}
	}
}
