using System.Drawing;
using System.Windows.Forms;

namespace CalvoZo.RichTextBoxEx
{
    /// <summary>
    /// A RichTextBox that can mark the selection as a link, shown as blue underlined text.
    /// </summary>
    public class RichTextBoxEx : RichTextBox
    {
        public void SetSelectionLink(bool link)
        {
            SelectionColor = link ? Color.Blue : ForeColor;
            SelectionFont = new Font(Font, link ? FontStyle.Underline : FontStyle.Regular);
        }

        /// <summary>
        /// 1 if the whole selection is marked as a link, else 0.
        /// </summary>
        public int GetSelectionLink()
        {
            return SelectionFont != null && SelectionFont.Underline && SelectionColor.ToArgb() == Color.Blue.ToArgb() ? 1 : 0;
        }
    }
}
