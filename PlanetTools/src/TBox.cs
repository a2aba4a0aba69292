using System.ComponentModel;
using System.Windows.Forms;

namespace plmTextBox
{
	/// <summary>
	/// The maker's text box: a Windows Forms text box that a designer initializes
	/// (ISupportInitialize) and whose scroll bars are set through Scrollbars.
	/// </summary>
	public class TBox : TextBox, ISupportInitialize
	{
		public ScrollBars Scrollbars
		{
			get { return ScrollBars; }
			set { ScrollBars = value; }
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}
	}
}
