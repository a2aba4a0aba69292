using System.Windows.Forms;

namespace plmRichtextBox
{
	/// <summary>
	/// The rich text box of the maker's forms.
	/// </summary>
	public class richTextbox : RichTextBox
	{
		/// <summary>
		/// Switches the box's own way into the text-module picker (TextOnDemand) off (true) or on
		/// (false). This library cannot open the picker (TextOnDemand references it), so the box
		/// has no such way and there is nothing to switch.
		/// </summary>
		public void DisableTextOnDemand(bool disable)
		{
		}
	}
}
