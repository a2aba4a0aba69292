/*
 * Lets a form see each message of the application's message loop before it is dispatched, and
 * builds on that a form that raises events when keys go down or up. The filter is registered in
 * the constructor and removed when the form is disposed. If OnMessage returns true, the message is
 * swallowed.
 */
using System.Windows.Forms;

namespace CalvoZo.Forms
{
	/// <summary>
	/// Zusammenfassung für MessageHandlerForm.
	/// </summary>
	public abstract class MessageHandlerForm : Form, IMessageFilter
	{
		public abstract bool OnMessage(ref Message m);
		
		public MessageHandlerForm()
		{
			Application.AddMessageFilter(this);
			Disposed += delegate { Application.RemoveMessageFilter(this); };
		}

		#region IMessageFilter Members

		public bool PreFilterMessage(ref Message m)
		{
			return OnMessage(ref m);
		}

		#endregion
	}

	public struct ShortcutKeyEventArgs
	{
		public Keys KeyCode;

		public ShortcutKeyEventArgs(Keys KeyCode)
		{
			this.KeyCode = KeyCode;
		}
	}
	/// <summary>
	/// Zusammenfassung für ShortcutForm.
	/// </summary>
	public class ShortcutForm : MessageHandlerForm
	{
		private const int WM_KEYDOWN=0x100,WM_KEYUP=0x101;
		public delegate bool ShortcutKeyEventDelegate(object sender, ShortcutKeyEventArgs e);
		public event ShortcutKeyEventDelegate ShortcutKeyUp;
		public event ShortcutKeyEventDelegate ShortcutKeyDown;

		public override bool OnMessage(ref Message m)
		{
			// The mask keeps only the key code bits of WParam.
			Keys keyCode=(Keys)((int)m.WParam)&Keys.KeyCode;

			// A handler that returns true keeps the key message from being dispatched.
			if(m.Msg==WM_KEYDOWN)
				return OnShortcutKeyDown(keyCode);
			else if(m.Msg==WM_KEYUP)
				return OnShortcutKeyUp(keyCode);

			// Any other message is passed on to normal dispatch.
			return false;
		}

		protected virtual bool OnShortcutKeyDown(Keys keyCode)
		{
			// With no subscriber the key is never swallowed.
			if(ShortcutKeyDown != null)
				return ShortcutKeyDown(this, new ShortcutKeyEventArgs(keyCode));
			return false;
		}

		protected virtual bool OnShortcutKeyUp(Keys keyCode)
		{
			if(ShortcutKeyUp != null)
				return ShortcutKeyUp(this, new ShortcutKeyEventArgs(keyCode));
			return false;
		}
	}
}
