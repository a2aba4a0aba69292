/*
 * Runs the viewer in designer mode through one long scenario: registering the folder command,
 * creating a blank document, creating documents from a template file and from an open window,
 * editing properties, optimizing the file size, and building a document from files and folders
 * given as arguments. Each Ui.Answer call feeds its dialogs in the order the viewer shows them, so
 * the order of the answers must follow the order of the prompts. Designer mode and the registry
 * folder key outlive the test, so the finally block resets both even when an assertion fails.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CompoundDocumentExport;
using Microsoft.Win32;
using Xunit;

namespace PCDViewer.Tests.Program
{
    public class DesignerTests : ViewerTest
    {
        [Fact]
        public void WithTheLicenceNewFilesTemplatesPropertiesDefragAndCreateFromFolders()
        {
            Global.DesignerMode = true;
            try
            {
                Registry.CurrentUser.CreateSubKey(@"Software\classes").Close();  // present on every Windows
                // Passing false makes the delete succeed whether or not the key exists.
                Registry.CurrentUser.DeleteSubKeyTree(@"Software\classes\folder", false);  // a profile without the folder key
                frmMain main = Ui.Start();
                Assert.Equal("Planet Compound Document Designer", main.Text);
                // OpenSubKey returns null if the start did not write the command, so a missing key
                // fails here too.
                Assert.Contains("-create", (string)Registry.CurrentUser.OpenSubKey(@"Software\classes\folder\shell\Createpcs\command").GetValue(""));

                string empty = Path.Combine(Dir, "leer.pcs");
                File.WriteAllText(empty, "alt");
                // The target already exists, so the file dialog is followed by a prompt that OK
                // confirms; Ui.Answer fails if that prompt never comes.
                Ui.Answer(() => Ui.Menu(main, "Datei", "Neu...", "Leer"), Ui.File(empty), Ui.Press(DialogResult.OK));
                ExportDocument doc = Ui.Active(main).Document;
                Assert.Equal(new object[] { "UserCreatedFile", true, true }, new object[] { doc.Topic, doc.IsBlankFile, doc.CustomProperties["UserCreated"].Value });

                string template = Ui.Document(Dir, "vorlage.pcs", true), fromFile = Path.Combine(Dir, "datei.pcs"), fromWindow = Path.Combine(Dir, "fenster.pcs");
                foreach (string target in new[] { fromFile, fromWindow })
                    File.WriteAllText(target, "alt");  // replaced after the prompt
                // Three answers in order: the template to copy, the target file, then OK on the
                // prompt about replacing it.
                Ui.Answer(() => Ui.Menu(main, "Datei", "Neu...", "Aus Vorlage...", "Datei"), Ui.File(template), Ui.File(fromFile), Ui.Press(DialogResult.OK));
                Assert.Equal(fromFile, Ui.Active(main).Text);
                // No template dialog appears here; the content comes from the active fromFile
                // window, which the Pläne check below confirms.
                Ui.Answer(() => Ui.Menu(main, "Datei", "Neu...", "Aus Vorlage...", "Fenster"), Ui.File(fromWindow), Ui.Press(DialogResult.OK));
                Assert.Equal(fromWindow, Ui.Active(main).Text);
                Assert.NotNull(Ui.Active(main).Document.Directories["Pläne"].Files["plan.txt"]);
                Assert.Contains(main.MdiChildren, f => f.Text == fromFile);

                // Fenster lists the windows by path, so this makes fromWindow the active one
                // before its properties are edited.
                Ui.Menu(main, "Fenster", fromWindow);
                Ui.Menu(main, "Designer", "Eigenschaften editieren");
                Assert.True(Global.EditProperties.Visible);
                Assert.Equal(fromWindow, Ui.Get<TextBox>(Global.EditProperties, "txtName").Text);
                Ui.Answer(() => Ui.Menu(main, "Designer", "Dateigrösse optimieren"), Ui.Press(DialogResult.Yes));
                Assert.Equal(fromWindow, Ui.Active(main).Text);
                Assert.NotNull(Ui.Active(main).Document.Directories["Pläne"].Directories["Details"].Files["detail.txt"]);

                Directory.CreateDirectory(Path.Combine(Dir, "Projekt", "Unterlagen"));
                File.WriteAllText(Path.Combine(Dir, "Projekt", "a.txt"), "A");
                File.WriteAllText(Path.Combine(Dir, "Projekt", "Unterlagen", "b.txt"), "B");
                // The expected result is Projekt.pcs beside the Projekt folder, with the file at
                // the root and the folder as a subdirectory.
                main = Ui.Start("-create", Path.Combine(Dir, "Projekt", "a.txt"), Path.Combine(Dir, "Projekt", "Unterlagen"));
                doc = Ui.Active(main).Document;
                Assert.Equal(Path.Combine(Dir, "Projekt.pcs"), doc.Filepath);
                Assert.NotNull(doc.Files["a.txt"]);
                Assert.NotNull(doc.Directories["Unterlagen"].Files["b.txt"]);
                Assert.True(Ui.Get<Form>(main, "fIP").IsDisposed);
            }
            finally
            {
                // Switched off here so that a failed assertion does not leave later tests in
                // designer mode.
                Global.DesignerMode = false;
                Registry.CurrentUser.DeleteSubKeyTree(@"Software\classes\folder", false);
            }
        }
    }
}
