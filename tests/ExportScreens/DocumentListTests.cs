/*
 * Tests the PCD list control hosted in a plain form against the CIS database. Each test gets a
 * fresh temp directory holding an empty export document, and the constructor clears and reseeds
 * the PCD, member, state and type tables with one document row for member 1. Show hosts the
 * control, shows the form and initializes it for member 1. The grid and toolbar are found by type
 * through the Ui helpers, and edits are checked directly in the database. Dispose closes the form
 * and deletes the directory.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CompoundDocumentExport;
using CustomerInformationLib;
using PCDViewer.Tests.CustomerInformation;
using PCDViewer.Tests.Support;
using Xunit;

namespace PCDViewer.Tests.ExportScreens
{
    /// <summary>The PCD list (ucExportDocumentList) of member 1, in a window.</summary>
    [Collection("CIS")]
    public class DocumentListTests : IClassFixture<CisDatabase>, IDisposable
    {
        /// <summary>
        /// A GUID makes the directory unique per test instance, so the .pcs files of different
        /// tests never clash.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "list" + Guid.NewGuid().ToString("N"));
        readonly Form form = new Form { Size = new Size(800, 400) };
        readonly ucExportDocumentList list = new ucExportDocumentList { Dock = DockStyle.Fill };

        string Pcs => Path.Combine(dir, "a.pcs");

        public DocumentListTests()
        {
            Directory.CreateDirectory(dir);
            // Creates the document at the path the seeded row points to, then releases it so the
            // file is not held open.
            new ExportDocument(Pcs).ReleaseDocument();
            // Customer 1's SMTP server on loopback is used by the send dialog opened from
            // "Versenden".
            Cis.Exec("DELETE FROM CIS_PO_PCD", "DELETE FROM CIS_CUSTOMER_MEMBER", "DELETE FROM CIS_PO_PCD_STATE", "DELETE FROM CIS_PO_PCD_TYPE",
                "INSERT INTO CIS_CUSTOMER_MEMBER (ID, CUSTOMER_ID, SURNAME) VALUES (1, 1, 'Berg')",
                "INSERT INTO CIS_PO_PCD_STATE (ID, DISPLAY_TEXT) VALUES (1, 'Neu')",
                "INSERT INTO CIS_PO_PCD_STATE (ID, DISPLAY_TEXT) VALUES (2, 'Versandt')",
                "INSERT INTO CIS_PO_PCD_TYPE (ID, DISPLAY_TEXT) VALUES (1, 'Angebot')",
                "INSERT INTO CIS_PO_PCD (ID, PATH, DESCRIPTION, CREATOR_ID, STATE_ID, TYPE_ID, NOTE) VALUES (1, '" + Pcs + "', 'Halle 3', 1, 1, 1, 'Bitte prüfen')",
                "UPDATE CIS_CUSTOMER SET SMTP_SERVER = '127.0.0.1' WHERE ID = 1");
        }

        public void Dispose()
        {
            form.Dispose();
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Single throws if the control contains more or fewer than one grid.
        /// </summary>
        DataGridView View => Ui.All(list).OfType<DataGridView>().Single();

        ToolStripItem Tool(string text) => Ui.Item(Ui.All(list).OfType<ToolStrip>().Single(), text);

        void Show()
        {
            form.Controls.Add(list);
            form.Show();
            // The list is initialized only after the form is shown, then messages are pumped so
            // the grid is filled before it is read.
            list.Initialize(new CustomerMember(1));
            Application.DoEvents();
        }

        /// <summary>
        /// Selecting the cell, editing through the editing control and ending the edit commits the
        /// value the way a user would, which the test expects to write the row at once.
        /// </summary>
        void Edit(string column, string text)
        {
            View.CurrentCell = View.Rows[0].Cells[column];
            View.BeginEdit(true);
            View.EditingControl.Text = text;
            View.EndEdit();
        }

        [Fact]
        public void ListShowsStateAndTypeTextsEditsUpdateTheRowAndAktualisierenReloads()
        {
            Show();
            Assert.Equal(new object[] { "Halle 3", "Berg", "Neu", "Angebot", "Bitte prüfen" },
                new[] { "Bemerkung", "Bearbeiter", "Status", "Art", "Notiz" }.Select(c => View.Rows[0].Cells[c].FormattedValue));

            Edit("Bemerkung", "Halle 4");
            // The state is picked by its display text and stored as STATE_ID 2.
            Edit("Status", "Versandt");
            Assert.Equal("Halle 4", Cis.Value("SELECT DESCRIPTION FROM CIS_PO_PCD WHERE ID = 1"));
            Assert.Equal(2, Cis.Value("SELECT STATE_ID FROM CIS_PO_PCD WHERE ID = 1"));

            Cis.Exec("INSERT INTO CIS_PO_PCD (ID, PATH, CREATOR_ID) VALUES (2, 'b.pcs', 1)");
            // Row 2 was inserted behind the list's back, so only a reload can show it.
            Tool("Aktualisieren").PerformClick();
            Assert.Equal(2, View.Rows.Count);
        }

        [Fact]
        public void VersendenOpensTheSendDialogForTheSelectedDocumentAndBetrachtenOpensTheFile()
        {
            // Mono shell-opens a file by running it (its xdg-open fallback is never reached), so the
            // file to look at is a script that notes that it was opened.
            string view = Path.Combine(dir, "ansicht.pcs");
            // The script writes its own path into a file named after it with ".offen" appended.
            File.WriteAllText(view, "#!/bin/sh\necho \"$0\" > \"$0.offen\"\n");
            // Waits for chmod so the script is executable before the list tries to open it.
            Process.Start(new ProcessStartInfo("chmod", "+x " + view) { UseShellExecute = false }).WaitForExit();
            Cis.Exec("INSERT INTO CIS_PO_PCD (ID, PATH, DESCRIPTION, CREATOR_ID) VALUES (2, '" + view + "', 'Ansicht', 1)");
            bool refreshed = false;
            // Asserted after sending, so a successful send must ask the list to refresh.
            list.RequestRefresh += () => refreshed = true;
            Show();

            string title = null;
            // Registered before the click, because the dialog is modal and PerformClick does not
            // return until it closes.
            Ui.WhenShown("frmSendAsEmail", send =>
            {
                title = ((frmSendAsEmail)send).txtTitle.Text;
                Ui.Button(send, "OK").PerformClick();
            });
            // Row 0 is document 1. Its description is expected as the mail title.
            View.Rows[0].Selected = true;
            Tool("Versenden").PerformClick();
            Assert.Equal("Halle 3", title);
            Assert.True(refreshed);

            View.Rows[0].Selected = false;
            View.Rows[1].Selected = true;
            // "Betrachten" sits in the grid's context menu, not on the toolbar, and acts on the
            // selected second row, the script.
            Ui.Item(Ui.All(list).OfType<mainGrid.plnMainGrid>().Single().ContextMenuStrip, "Betrachten").PerformClick();
            // The opened process runs on its own, so the test polls up to 100 × 50 ms, five
            // seconds, for the marker file.
            for (int i = 0; i < 100 && !File.Exists(view + ".offen"); i++)
                Thread.Sleep(50);
            Assert.Equal(view, File.ReadAllText(view + ".offen").Trim());
        }
    }
}
