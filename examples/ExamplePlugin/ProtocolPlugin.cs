using System;
using System.Windows.Forms;
using CompoundDocumentExport;
using PCSViewerPluginBase;

namespace ExamplePlugin
{
	/// <summary>
	/// Example plug-in: keeps a protocol of the documents opened and closed in the viewer and shows
	/// it from its menu entry, refuses documents whose property "Gesperrt" is true, and asks before
	/// the viewer is closed.
	/// </summary>
	public class ProtocolPlugin : PCSViewerPlugin
	{
		private string m_Protocol = "";

		public ProtocolPlugin()
		{
			MenuEntry.Text = "Protokoll";
			MenuEntry.Click += new EventHandler(MenuEntry_Click);
		}

		public override string Name { get { return "Protokoll"; } }

		public override string Description { get { return "Protokolliert geöffnete und geschlossene Dokumente."; } }

		public override string Version { get { return "1.0"; } }

		public override void OnConnect(IPCSViewer Parent)
		{
			base.OnConnect(Parent);
			m_Protocol += "Verbunden mit " + MDIContainer.Text + Environment.NewLine;
		}

		public override bool OnOpen(ExportDocument Document)
		{
			if (Document.CustomProperties["Gesperrt"] != null && Convert.ToBoolean(Document.CustomProperties["Gesperrt"].Value))
			{
				m_Protocol += "Gesperrt: " + Document.Filepath + Environment.NewLine;
				return false;
			}
			m_Protocol += "Geöffnet: " + Document.Filepath + Environment.NewLine;
			return true;
		}

		public override void OnClose(ExportDocument Document)
		{
			m_Protocol += "Geschlossen: " + Document.Filepath + Environment.NewLine;
		}

		public override bool OnExit()
		{
			return MessageBox.Show("Soll der Viewer beendet werden?", Name, MessageBoxButtons.YesNo) == DialogResult.Yes;
		}

		private void MenuEntry_Click(object sender, EventArgs e)
		{
			MessageBox.Show(m_Protocol + Parent.Documents.Count + " Dokument(e) offen", Name);
		}
	}
}
