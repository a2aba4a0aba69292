using System.IO;
using System.Linq;
using System.Windows.Forms;
using CompoundDocumentExport;
using Xunit;

namespace PCDViewer.Tests.Program
{
    public class ViewerTests : ViewerTest
    {
        [Fact]
        public void StartOpensFilesFromTheMenuTheCommandLineAndPcsLinks()
        {
            // The temp folder is removed before startup, so the assert after the start shows that
            // starting creates it again.
            string pcs = Ui.Document(Dir, "a.pcs", false);
            if (Directory.Exists(Global.TempPath))
                Directory.Delete(Global.TempPath, true);

            frmMain main = Ui.Start();
            Assert.True(Directory.Exists(Global.TempPath));
            // Only visible top-level menu items count, and their captions are compared in order.
            Assert.Equal(new[] { "Datei", "Fenster", "Optionen", "Plugins" }, main.Menu.MenuItems.Cast<MenuItem>().Where(m => m.Visible).Select(m => m.Text));
            Ui.Answer(() => Ui.Menu(main, "Datei", "Öffnen"), Ui.File(pcs));
            Assert.Equal(pcs, Ui.Active(main).Text);
            // Assert.Same requires the active child's document to be the very instance main
            // reports as ActiveDocument, not an equal copy.
            Assert.Same(Ui.Active(main).Document, main.ActiveDocument);
            main.Close();

            // A missing command-line file must produce exactly one message box with this text,
            // which is answered with OK.
            Assert.Equal(new[] { "Die angegebene Datei wurde nicht gefunden." }, Ui.Answer(() => Ui.Start(Path.Combine(Dir, "fehlt.pcs")), Ui.Press(DialogResult.OK)));

            main = Ui.Start("pcs://" + pcs + "@Pläne/plan.txt");
            ucPCDViewer viewer = Ui.Active(main).Viewer;
            Assert.Equal("Pläne", Ui.Get<TreeView>(viewer, "tvTree").SelectedNode.Text);
            Assert.Equal("plan.txt", Ui.Get<ListView>(viewer, "lvFiles").SelectedItems[0].Text);
            Assert.Equal("Plan A", Ui.Shown(viewer));
        }

        [Fact]
        public void BrowsingShowsFrontPageFilesDetailsAndExtractsFilesAndFolders()
        {
            frmMain main = Ui.Start(Ui.Document(Dir, "a.pcs", false));
            ucPCDViewer viewer = Ui.Active(main).Viewer;
            ListView details = Ui.Get<ListView>(viewer, "lvDetails");
            Assert.Equal("Bild", Ui.Shown(viewer));
            Assert.Equal(new[] { "liesmich.txt" }, Ui.Files(viewer));

            Ui.SelectNode(viewer, "Pläne");
            Assert.Equal(new[] { "plan.txt" }, Ui.Files(viewer));
            Assert.Equal("Verzeichnis", details.Items[details.Items.Count - 1].Text);
            Ui.SelectFiles(viewer, "plan.txt");
            Assert.Equal("Plan A", Ui.Shown(viewer));
            // Selecting a file must also leave a copy of it in Global.TempPath under its own name.
            Assert.Equal("Plan A", File.ReadAllText(Global.TempPath + "plan.txt"));
            Assert.Contains(details.Items.Cast<ListViewItem>(), i => i.Text == "Projekt" && i.SubItems[1].Text == "4711");

            string output = Path.Combine(Dir, "aus");
            Directory.CreateDirectory(output);
            Ui.Get<FolderBrowserDialog>(viewer, "fbd").SelectedPath = output;
            // Extraction goes to the folder preset in the fbd dialog: from the file list it writes
            // the selected file, and from the tree the selected folder with its subfolders, as the
            // two reads below check.
            Ui.Answer(() => Ui.Context(viewer, "lvFiles", "Extrahieren"), Ui.Press(DialogResult.OK));
            Ui.Answer(() => Ui.Context(viewer, "tvTree", "Extrahieren"), Ui.Press(DialogResult.OK));
            Assert.Equal("Plan A", File.ReadAllText(Path.Combine(output, "plan.txt")));
            Assert.Equal("Detail", File.ReadAllText(Path.Combine(output, "Pläne", "Details", "detail.txt")));

            // A mailed document's receivers are listed where the customer database cannot be reached.
            string mailed = Ui.Document(Dir, "b.pcs", false, true);
            // The Receivers property is made visible and saved with ReleaseDocument before the
            // document is opened, so the viewer reads it from the file.
            ExportDocument doc = new ExportDocument(mailed);
            doc.CustomProperties["Receivers"].Visible = true;
            doc.ReleaseDocument();
            Ui.Answer(() => Ui.Menu(main, "Datei", "Öffnen"), Ui.File(mailed));
            details = Ui.Get<ListView>(Ui.Active(main).Viewer, "lvDetails");
            // Skip(1) passes the first details row; the next six must be the receiver's name
            // followed by five labels whose values are not compared.
            Assert.Equal(new[] { "Anna Berg", "Firma:", "Abteilung:", "Email:", "Telefon:", "Fax:" }, details.Items.Cast<ListViewItem>().Skip(1).Take(6).Select(i => i.Text));
        }
    }
}
