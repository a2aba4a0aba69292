/*
 * Checks the receivers' workflow and the window handling of the viewer on designer-made documents.
 * The first test logs receivers in for Geprüft and Genehmigt, follows the per-receiver flags and
 * the document's status properties, then finalizes the file and expects editing to be locked. The
 * second opens two documents, switches between them through the Fenster menu and expects closing a
 * window and Beenden to release their files.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CompoundDocumentExport;
using CustomerInformationLib;
using Xunit;

namespace PCDViewer.Tests.Program
{
    public class ReviewTests : ViewerTest
    {
        [Fact]
        public void ReceiversCheckAndPermitWithTheirPasswordThenTheFileIsFinalized()
        {
            frmMain main = Ui.Start(Ui.Document(Dir, "a.pcs", true, true));
            ExportDocument doc = Ui.Active(main).Document;
            CustomerMemberCollection receivers = (CustomerMemberCollection)doc.CustomProperties["Receivers"].Value;
            receivers[1].password = "geheim";  // two receivers share a password
            Assert.Equal(new[] { "Das eingegebene Passwort ist falsch." },
                Ui.Answer(() => Ui.Menu(main, "Optionen", "Geprüft"), Ui.Login("aberg", "pass"), Ui.Press(DialogResult.OK), Ui.Login("aberg", "geheim")));
            Assert.True(receivers[0].HasChecked);
            Assert.False((bool)doc.CustomProperties["CheckDone"].Value);
            Ui.Answer(() => Ui.Menu(main, "Optionen", "Geprüft"), Ui.Login("mmuster", "geheim"));
            // CheckDone turns true only once both receivers have checked.
            Assert.True((bool)doc.CustomProperties["CheckDone"].Value);
            Ui.Answer(() => Ui.Menu(main, "Optionen", "Genehmigt"), Ui.Login("mmuster", "geheim"));
            // One permission out of two receivers leaves PermissionDone false.
            Assert.Equal(new[] { false, true }, new[] { receivers[0].HasPermited, receivers[1].HasPermited });
            Assert.False((bool)doc.CustomProperties["PermissionDone"].Value);

            ucPCDViewer viewer = Ui.Active(main).Viewer;
            // Finalizing asks Yes/No and then for a login; afterwards Delete, Insert, drop and
            // structure assignment are expected to change nothing.
            Ui.Answer(() => Ui.Menu(main, "Optionen", "Datei abschliessen"), Ui.Press(DialogResult.Yes), Ui.Login("aberg", "geheim"));
            Assert.False(doc.IsBlankFile);
            Ui.SelectFiles(viewer, "liesmich.txt");
            Ui.Key(viewer, Keys.Delete);
            Ui.SelectNode(viewer, "Pläne");
            Ui.Key(viewer, Keys.Delete);
            Ui.Key(viewer, Keys.Insert);
            Assert.NotNull(doc.Files["liesmich.txt"]);
            Assert.Equal(new[] { "Pläne" }, doc.Directories.Cast<ExportDirectory>().Select(d => d.DisplayText));
            Assert.False(Ui.Get<TreeView>(viewer, "tvTree").AllowDrop);
            // The assignment item is not selectable on a finalized file, so Ui.Context throws.
            Assert.Throws<System.InvalidOperationException>(() => Ui.Context(viewer, "lvFiles", "In Struktur zuordnen", "DCC"));
        }

        [Fact]
        public void WindowMenuSwitchesDocumentsClosingReleasesThemAndBeendenEnds()
        {
            string a = Ui.Document(Dir, "a.pcs", false), b = Ui.Document(Dir, "b.pcs", false);
            frmMain main = Ui.Start(a);
            Ui.Answer(() => Ui.Menu(main, "Datei", "Öffnen"), Ui.File(b));
            Ui.Menu(main, "Fenster", b);
            Assert.Equal(b, main.ActiveMdiChild.Text);
            Ui.Menu(main, "Fenster", a);
            Assert.Equal(a, main.ActiveMdiChild.Text);
            main.ActiveMdiChild.Close();
            // MenuItems[1] is the Fenster menu, which after a is closed lists only b.
            Assert.Equal(new[] { b }, main.Menu.MenuItems[1].MenuItems.Cast<MenuItem>().Select(m => m.Text));
            Assert.Equal(1, main.Documents.Count);
            new ExportDocument(a).ReleaseDocument();  // no longer locked

            Ui.Menu(main, "Datei", "Beenden");
            Assert.True(main.IsDisposed);
            // Beenden is expected to have released b as well, so it can be opened and released
            // here.
            new ExportDocument(b).ReleaseDocument();
        }
    }
}
