/*
 * Opens a designer-made blank document in the viewer control and edits it as a user would: through
 * the context menu, keys, and event handlers called by reflection, the properties form and the
 * structure dialogs. Each test then checks the ExportDocument model rather than only what the
 * control shows. Keys and menu items act on the current selection, so every step first sets it
 * with Ui.SelectNode or Ui.SelectFiles. Nodes added to the model directly become visible only
 * after the selection moves away and back, which is why several steps select Details and then
 * Pläne again.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AxPLMMVLib;
using CompoundDocumentExport;
using Xunit;

namespace PCDViewer.Tests.Program
{
    public class EditTests : ViewerTest
    {
        /// <summary>
        /// Starts a viewer on a fresh blank a.pcs and returns both the control and its document, so
        /// tests can act on the one and assert on the other.
        /// </summary>
        ucPCDViewer Open(out ExportDocument doc)
        {
            frmDocument fd = Ui.Active(Ui.Start(Ui.Document(Dir, "a.pcs", true)));
            doc = fd.Document;
            return fd.Viewer;
        }

        [Fact]
        public void BlankDocumentTakesFoldersRenamesDeletesDropsCommentsAndRedlining()
        {
            ucPCDViewer viewer = Open(out ExportDocument doc);
            TreeView tree = Ui.Get<TreeView>(viewer, "tvTree");
            Ui.Context(viewer, "tvTree", "Neuer Ordner (Einfg.)");
            // The context item and Insert each add a folder; the second gets the name Neuer
            // Ordner2 because Neuer Ordner is already taken.
            Ui.Key(viewer, Keys.Insert);
            Assert.NotNull(doc.Directories["Neuer Ordner2"]);
            Ui.SelectNode(viewer, "Neuer Ordner2");
            Ui.Key(viewer, Keys.F2);
            Assert.True(tree.LabelEdit);
            // The rename goes through the handler with the label Briefe, because the test does not
            // drive the tree's own label editor.
            Ui.Call(viewer, "tvTree_AfterLabelEdit", tree, new NodeLabelEditEventArgs(tree.SelectedNode, "Briefe"));
            tree.SelectedNode.Text = "Briefe";  // as the tree does after the edit
            Ui.SelectNode(viewer, "Neuer Ordner");
            // Deleting Neuer Ordner leaves Briefe and the template's Pläne; OrderBy makes the
            // check independent of collection order.
            Ui.Key(viewer, Keys.Delete);
            Assert.Equal(new[] { "Briefe", "Pläne" }, doc.Directories.Cast<ExportDirectory>().Select(d => d.DisplayText).OrderBy(n => n));

            // Explorer drops a file and a folder on "Briefe"; a second drop of the file is declined.
            File.WriteAllText(Path.Combine(Dir, "brief.txt"), "Brief");
            Directory.CreateDirectory(Path.Combine(Dir, "Anlagen"));
            File.WriteAllText(Path.Combine(Dir, "Anlagen", "anlage.txt"), "Anlage");
            Ui.SelectNode(viewer, "Briefe");
            DataObject drop = new DataObject(DataFormats.FileDrop, new[] { Path.Combine(Dir, "brief.txt"), Path.Combine(Dir, "Anlagen") });
            // The first drop copies brief.txt and the Anlagen folder with its file into Briefe.
            Ui.Call(viewer, "tvTree_DragDrop", tree, new DragEventArgs(drop, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
            // Both items now exist, so the repeated drop brings up two prompts; Ui.Answer fails
            // unless both come, and No to each adds nothing.
            Ui.Answer(() => Ui.Call(viewer, "tvTree_DragDrop", tree, new DragEventArgs(drop, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy)),
                Ui.Press(DialogResult.No), Ui.Press(DialogResult.No));
            Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f is frmImportProgress);
            Assert.NotNull(doc.Directories["Briefe"].Directories["Anlagen"].Files["anlage.txt"]);
            // The list of Briefe holds brief.txt once, with no duplicate from the second drop.
            Assert.Equal(new[] { "brief.txt" }, Ui.Files(viewer));

            // Several files selected: F2 edits the last one, and that one is renamed.
            Ui.SelectNode(viewer, "Pläne");
            // The file is added to the model directly; moving the selection away and back reloads
            // the list so b.txt appears.
            doc.Directories["Pläne"].AddFile(System.Text.Encoding.UTF8.GetBytes("B"), "b.txt", new PropertyCollection());
            Ui.SelectNode(viewer, "Details");
            Ui.SelectNode(viewer, "Pläne");
            Ui.SelectFiles(viewer, "plan.txt", "b.txt");
            Ui.Key(viewer, Keys.F2);
            // Index 1 is b.txt, the last of the two selected, so only it becomes c.txt while
            // plan.txt keeps its name.
            Ui.Call(viewer, "lvFiles_AfterLabelEdit", null, new LabelEditEventArgs(1, "c.txt"));
            Assert.NotNull(doc.Directories["Pläne"].Files["plan.txt"]);
            Assert.NotNull(doc.Directories["Pläne"].Files["c.txt"]);

            Ui.SelectFiles(viewer, "plan.txt");
            Ui.Get<TextBox>(viewer, "txtComment").Text = "Bitte prüfen";
            // The key-up handler is what stores the typed text as the comment of the selected
            // file.
            Ui.Call(viewer, "txtComment_KeyUp", null, new KeyEventArgs(Keys.N));
            string rml = Path.Combine(Dir, "plan.rml");
            File.WriteAllText(rml, "<rml/>");
            // The multicaster passes the control's event interface on to the viewer's handlers, so
            // this raises the redlining event with the rml path, and the viewer stores the file's
            // content on plan.txt.
            PLMMVLib._IPLMMVCtrlEvents control = new AxPLMMVCtrlEventMulticaster(Ui.Get<AxPLMMVCtrl>(viewer, "plmViewer"));
            control.OnPCDRedliningCreated("plan.txt", 0, 0, rml);
            Assert.Equal("Bitte prüfen", doc.Directories["Pläne"].Files["plan.txt"].Comment);
            Assert.Equal("<rml/>", doc.Directories["Pläne"].Files["plan.txt"].Redlining);
        }

        [Fact]
        public void DelAndInsertObeyTheRightsOfTheSelectedItems()
        {
            ucPCDViewer viewer = Open(out ExportDocument doc);
            ExportDirectory plans = doc.Directories["Pläne"];
            // Pläne forbids adding and deleting and plan.txt forbids deleting, so Insert and
            // Delete on the node and Delete on the file must all be ignored.
            plans.AllowDelete = false;
            plans.AllowAdd = false;
            plans.Files["plan.txt"].AllowDelete = false;
            Ui.SelectNode(viewer, "Pläne");
            Ui.Key(viewer, Keys.Insert);
            Ui.Key(viewer, Keys.Delete);
            Ui.SelectFiles(viewer, "plan.txt");
            Ui.Key(viewer, Keys.Delete);
            Assert.Equal(new[] { "Details" }, plans.Directories.Cast<ExportDirectory>().Select(d => d.DisplayText));
            Assert.NotNull(doc.Directories["Pläne"].Files["plan.txt"]);
        }

        [Fact]
        public void PropertiesAreEditedAddedDeletedAndPermitted()
        {
            ucPCDViewer viewer = Open(out ExportDocument doc);
            Ui.SelectNode(viewer, "Pläne");
            ExportDirectory plans = doc.Directories["Pläne"];
            plans.AddFile(System.Text.Encoding.UTF8.GetBytes("B"), "b.txt", new PropertyCollection()).AllowDelete = false;
            Ui.SelectNode(viewer, "Details");
            Ui.SelectNode(viewer, "Pläne");
            Ui.SelectFiles(viewer, "plan.txt", "b.txt");
            Ui.Context(viewer, "lvFiles", "Eigenschaften bearbeiten");
            frmProperties props = Global.EditProperties;
            Assert.True(props.Visible);
            // b.txt has AllowDelete false; loading both files into the form must not copy that
            // value onto plan.txt.
            Assert.True(plans.Files["plan.txt"].AllowDelete);  // loading the two files changes neither

            // "Wert" of the one property both files share, then a new property, which is deleted again.
            plans.Files["b.txt"].CustomProperties.Add("Projekt", "Projekt", "0815", true, "Allgemein");
            Ui.SelectFiles(viewer, "plan.txt", "b.txt");
            ListView list = Ui.Get<ListView>(props, "lvProps");
            list.Items[0].Selected = true;
            // MouseDown records the click position that DoubleClick then uses to pick the cell.
            foreach (int x in new[] { 500, 128 })  // right of the last column nothing is edited, on the border of Name and Wert the value
            {
                Ui.Call(props, "lvProps_MouseDown", list, new MouseEventArgs(MouseButtons.Left, 1, x, 5, 0));
                Ui.Call(props, "lvProps_DoubleClick", list, System.EventArgs.Empty);
                Assert.Equal(x == 128, Ui.Get<TextBox>(props, "m_txtInput").Visible);
            }
            // x 150 lies in the Wert column of the first row, Projekt, so the input box opens on
            // its value.
            Ui.Call(props, "lvProps_MouseDown", list, new MouseEventArgs(MouseButtons.Left, 1, 150, 5, 0));
            Ui.Call(props, "lvProps_DoubleClick", list, System.EventArgs.Empty);
            Ui.Get<TextBox>(props, "m_txtInput").Text = "4712";
            // Moving the focus away ends the edit, and 4712 is then expected on both selected
            // files.
            props.ActiveControl = list;  // the edit box loses the focus
            Assert.Equal(new object[] { "4712", "4712" }, new[] { "plan.txt", "b.txt" }.Select(f => plans.Files[f].CustomProperties["Projekt"].Value));
            Ui.Call(props, "lvProps_KeyDown", list, new KeyEventArgs(Keys.Insert));
            // The new property is the last in b.txt's collection; it must have been added to
            // plan.txt as well.
            string added = plans.Files["b.txt"].CustomProperties[plans.Files["b.txt"].CustomProperties.Count - 1].Name;
            Assert.StartsWith("UserCreatedProperty_", added);
            Assert.NotNull(plans.Files["plan.txt"].CustomProperties[added]);
            foreach (ListViewItem row in list.Items)
                row.Selected = row.Tag.ToString() == added;
            Ui.Call(props, "lvProps_KeyDown", list, new KeyEventArgs(Keys.Delete));
            Assert.Null(plans.Files["plan.txt"].CustomProperties[added]);

            // The check boxes write to the current selection: AllowDelete of both files, then,
            // after Details is selected, AllowAdd of that folder.
            Ui.Get<CheckBox>(props, "ckbDelete").Checked = true;
            Assert.True(plans.Files["b.txt"].AllowDelete);
            Ui.SelectNode(viewer, "Details");
            Ui.Get<CheckBox>(props, "ckbAdd").Checked = false;
            Assert.False(plans.Directories["Details"].AllowAdd);
            Ui.Call(props, "btnClose_Click", null, System.EventArgs.Empty);
            Assert.False(props.Visible);
        }

        [Fact]
        public void FilesAreAssignedToDccAndSsbNodesAndFilteredByThem()
        {
            ucPCDViewer viewer = Open(out ExportDocument doc);
            Ui.SelectFiles(viewer, "liesmich.txt");
            // Each answer double-clicks a node of the structure dialog; Elektro carries key 1 and
            // Bau key 5, which are stored as DCCKey and SSBKey together with the node texts.
            Ui.Answer(() => Ui.Context(viewer, "lvFiles", "In Struktur zuordnen", "DCC"), Ui.Tree("Elektro"));
            Ui.Answer(() => Ui.Context(viewer, "lvFiles", "In Struktur zuordnen", "SSB"), Ui.Tree("Bau"));
            PropertyCollection props = doc.Files["liesmich.txt"].CustomProperties;
            Assert.Equal(new object[] { 1, "Elektro", 5, "Bau" }, new[] { "DCCKey", "DCCText", "SSBKey", "SSBText" }.Select(p => props[p].Value));

            // motor.txt gets DCCKey 2, the key of Mechanik, so the Mechanik filter lists only it,
            // and liesmich.txt with key 1 drops out.
            doc.AddFile(System.Text.Encoding.UTF8.GetBytes("M"), "motor.txt", new PropertyCollection()).CustomProperties.Add("DCCKey", "", 2, false, "");
            Ui.Answer(() => Ui.Context(viewer, "tvTree", "Filtern nach", "DCC"), Ui.Tree("Mechanik"));
            Assert.Equal(new[] { "motor.txt" }, Ui.Files(viewer));
            // Only liesmich.txt with SSBKey 5 is listed; had the DCC filter still applied, neither
            // file would pass, so the SSB filter replaces it.
            Ui.Answer(() => Ui.Context(viewer, "tvTree", "Filtern nach", "SSB"), Ui.Tree("Bau"));
            Assert.Equal(new[] { "liesmich.txt" }, Ui.Files(viewer));
            Ui.Context(viewer, "tvTree", "Filtern nach", "aktive Filter aufheben");
            // Lifting the filters shows both root files again, in whatever order.
            Assert.Equal(new[] { "liesmich.txt", "motor.txt" }, Ui.Files(viewer).OrderBy(f => f));
        }
    }
}
