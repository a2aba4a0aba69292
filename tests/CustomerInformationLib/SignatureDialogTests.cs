/*
 * Drives the signature editor for a freshly inserted member 1 through its toolbar. It checks that
 * the stored signature is loaded into txtSignature and that a text block from the drop-down is
 * inserted at the caret as its placeholder. It then checks that save-and-close hides the dialog
 * and writes the edited text to CIS_CUSTOMER_MEMBER.
 */
using System.Linq;
using System.Windows.Forms;
using CustomerInformationLib;
using PCDViewer.Tests.Support;
using Xunit;

namespace PCDViewer.Tests.CustomerInformation
{
    [Collection("CIS")]
    public class SignatureDialogTests : IClassFixture<CisDatabase>
    {
        static ToolStripItem Item(ToolStripItemCollection items, string text)
        {
            // Matches by visible caption. First throws when no item has that text, which fails the
            // test.
            return items.Cast<ToolStripItem>().First(i => i.Text == text);
        }

        [Fact]
        public void SaveOnTheToolbarWritesTheEditedSignature()
        {
            Cis.Exec("INSERT INTO CIS_CUSTOMER_MEMBER (ID, CUSTOMER_ID, FIRSTNAME, SURNAME, SIGNATURE) VALUES (1, 1, 'Anna', 'Berg', 'Gruß <name>')");
            CustomerMemberSignaturConfig dialog = new CustomerMemberSignaturConfig(new CustomerMember(1));
            dialog.Show();
            // Pumps pending window messages so the shown dialog is fully set up before its
            // controls are read.
            Application.DoEvents();
            TextBox text = dialog.Controls.Find("txtSignature", true).OfType<TextBox>().Single();
            Assert.Equal("Gruß <name>", text.Text);

            // The user types a line, then inserts the company from "Textbausteine einfügen".
            text.Text += "\r\nFirma: ";
            // Puts the caret at the end, so the inserted placeholder lands after the typed text.
            text.SelectionStart = text.TextLength;
            // The ToolStrip is a child of one of the dialog's top-level controls, not of the
            // dialog itself.
            ToolStrip toolbar = dialog.Controls.Cast<Control>().SelectMany(c => c.Controls.OfType<ToolStrip>()).Single();
            Item(((ToolStripDropDownItem)Item(toolbar.Items, "Textbausteine einfügen")).DropDownItems, "Firma").PerformClick();
            Assert.Equal("Gruß <name>\r\nFirma: <customer>", text.Text);
            Item(toolbar.Items, "Speichern u. Schließen").PerformClick();

            Assert.False(dialog.Visible);
            Assert.Equal("Gruß <name>\r\nFirma: <customer>", Cis.Value("SELECT SIGNATURE FROM CIS_CUSTOMER_MEMBER WHERE ID = 1"));
        }
    }
}
