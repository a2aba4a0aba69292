/*
 * Receives _DMViewEvents callbacks and forwards each one to the owning AxMView, wrapping its
 * arguments in an event object and raising the matching parent event.
 */
using System.Windows.Forms;
using Microsoft.Win32;
using PLMMultiView;
#pragma warning disable 1591
namespace AxPLMMultiView {
	public class AxMViewEventMulticaster : _DMViewEvents {
		/// <summary>
		/// Set only in the constructor, and every forwarded event is raised through it.
		/// </summary>
		private AxMView parent;

		public AxMViewEventMulticaster(AxMView parent) {
			this.parent = parent;
		}

		public virtual void NewHyperlinkClicked(int lRCID, int lBmkID, int lDrawingID, string bstrComplURL) {
			_DMViewEvents_NewHyperlinkClickedEvent e = new _DMViewEvents_NewHyperlinkClickedEvent(lRCID, lBmkID, lDrawingID, bstrComplURL); 
			// The parent is passed as sender, so handlers see the control rather than this
			// forwarder.
			parent.RaiseOnNewHyperlinkClicked(parent, e);
		}

		public virtual void HyperlinkClicked(int lRCID, string bstrURL) {
			_DMViewEvents_HyperlinkClickedEvent e = new _DMViewEvents_HyperlinkClickedEvent(lRCID, bstrURL); 
			parent.RaiseOnHyperlinkClicked(parent, e);
		}

	}
}
