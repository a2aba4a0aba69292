/*
 * Copies the built example plug-in into a temporary plug-in folder and drives the viewer through
 * its reactions: a veto on opening a locked document, a protocol of opened and closed documents,
 * its answer on Beenden, and switching it off in the settings. Global.PluginDir and
 * PluginManager.Instance are process-wide, so the finally block restores the folder and reloads
 * the plug-ins for later tests. A second test checks that PluginCollection's lookup by name keeps
 * working when one of two equally named plug-ins is removed.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CompoundDocumentExport;
using PCSViewerPluginBase;
using Xunit;

namespace PCDViewer.Tests.Program
{
    public class PluginTests : ViewerTest
    {
        [Fact]
        public void ExamplePluginIsConnectedVetoesOpensProtocolsShowsItsMenuIsSwitchedOffAndAsksOnExit()
        {
            string root = System.AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test binaries until a folder holding examples is found.
            while (!Directory.Exists(Path.Combine(root, "examples")))
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            string plugins = Directory.CreateDirectory(Path.Combine(Dir, "Plugins")).FullName;
            // If several builds exist, the DLL with the newest write time is copied.
            File.Copy(Directory.GetFiles(Path.Combine(root, "examples", "ExamplePlugin", "bin"), "ExamplePlugin.dll", SearchOption.AllDirectories)
                .OrderByDescending(File.GetLastWriteTimeUtc).First(), Path.Combine(plugins, "ExamplePlugin.dll"));
            string folder = Global.PluginDir;
            Global.PluginDir = plugins;  // an absolute folder instead of Plugins\PCS beside the exe
            // Reloads the plug-ins from the new folder before any viewer starts.
            PluginManager.Instance.RefreshPlugins();
            try
            {
                string locked = Ui.Document(Dir, "gesperrt.pcs", false), open = Ui.Document(Dir, "a.pcs", false);
                ExportDocument doc = new ExportDocument(locked);
                // A Gesperrt property set to true is what the plug-in is expected to veto.
                doc.CustomProperties.Add("Gesperrt", "Gesperrt", true, true, "");
                doc.ReleaseDocument();

                frmMain main = Ui.Start(locked);
                Assert.Null(main.ActiveMdiChild);
                Assert.Equal(0, main.Documents.Count);
                new ExportDocument(locked).ReleaseDocument();  // the vetoed file is not kept open
                Ui.Answer(() => Ui.Menu(main, "Datei", "Öffnen"), Ui.File(open));
                Ui.Active(main).Close();
                // Single requires the protocol box to be the only message; its lines record the
                // veto, the open and the close, ending with zero open documents.
                string protocol = Ui.Answer(() => Ui.Menu(main, "Plugins", "Protokoll"), Ui.Press(DialogResult.OK)).Single();
                Assert.Equal("Verbunden mit Planet Compound Document Viewer\nGesperrt: " + locked + "\nGeöffnet: " + open + "\nGeschlossen: " + open + "\n0 Dokument(e) offen",
                    protocol.Replace("\r", ""));

                // Beenden closes every document window; the plug-in's "No" keeps the viewer without them.
                Ui.Answer(() => Ui.Menu(main, "Datei", "Öffnen"), Ui.File(open));
                Ui.Answer(() => Ui.Menu(main, "Datei", "Öffnen"), Ui.File(Ui.Document(Dir, "b.pcs", false)));
                // Assert.Single makes sure the plug-in asks exactly once on Beenden.
                Assert.Single(Ui.Answer(() => Ui.Menu(main, "Datei", "Beenden"), Ui.Press(DialogResult.No)));
                Assert.True(main.Visible);
                Assert.Empty(main.MdiChildren);
                Ui.Answer(() => Ui.Menu(main, "Datei", "Beenden"), Ui.Press(DialogResult.Yes));
                Assert.True(main.IsDisposed);

                main = Ui.Start();
                Ui.Answer(() => Ui.Menu(main, "Plugins", "Einstellungen"), f =>
                {
                    ListViewItem item = ((ListView)f.Controls["lvPlugins"]).Items.Cast<ListViewItem>().Single();
                    Assert.Equal(new[] { "Protokoll", "1.0", "Protokolliert geöffnete und geschlossene Dokumente." }, item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
                    item.Checked = false;
                    f.DialogResult = DialogResult.OK;
                });
                Assert.False(PluginManager.Instance.Plugins[0].IsActive);
                // With the plug-in off, Ui.Menu throws InvalidOperationException whether the
                // Protokoll item is missing (Single) or not selectable (its own check).
                Assert.Throws<System.InvalidOperationException>(() => Ui.Menu(main, "Plugins", "Protokoll"));
                Ui.Answer(() => Ui.Menu(main, "Datei", "Beenden"));  // a switched-off plug-in is not asked
                Assert.True(main.IsDisposed);
            }
            finally
            {
                Global.PluginDir = folder;
                PluginManager.Instance.RefreshPlugins();
            }
        }

        /// <summary>
        /// Two instances of this class share the name Protokoll, so the lookup can be tested by
        /// name against instance identity.
        /// </summary>
        class Named : PCSViewerPlugin
        {
            public override string Name { get { return "Protokoll"; } }
            public override string Description { get { return ""; } }
            public override string Version { get { return ""; } }
        }

        [Fact]
        public void ANameIsFoundWhileAPluginOfThatNameRemains()
        {
            PluginCollection plugins = new PluginCollection();
            Named first = new Named(), second = new Named();
            plugins.Add(first);
            plugins.Add(second);
            plugins.Remove(second);
            // Assert.Same checks the instance: after one of two equally named plug-ins is removed,
            // the name must still resolve to the one that remains, in either order.
            Assert.Same(first, plugins["Protokoll"]);
            plugins.Add(second);
            plugins.Remove(first);
            Assert.Same(second, plugins["Protokoll"]);
        }
    }
}
