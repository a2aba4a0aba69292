using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using CompoundDocumentExport;
using CustomerInformationLib;
using Infragistics.Win.UltraWinGrid;
using PCDViewer.Tests.CustomerInformation;
using PCDViewer.Tests.Support;
using Xunit;

namespace PCDViewer.Tests.ExportScreens
{
    /// <summary>"PCD versenden" (frmSendAsEmail) on a document, sent by member 1.</summary>
    [Collection("CIS")]
    public class SendDialogTests : IClassFixture<CisDatabase>, IDisposable
    {
        /// <summary>
        /// The GUID keeps each test instance's document path unique.
        /// </summary>
        readonly string pcs = Path.Combine(Path.GetTempPath(), "send" + Guid.NewGuid().ToString("N") + ".pcs");
        /// <summary>
        /// Field initializers run before the constructor body, so the listener is bound before
        /// anything is sent. Binding port 25 throws if it is already taken.
        /// </summary>
        readonly MailServer mails = new MailServer();

        public SendDialogTests()
        {
            Cis.Exec("DELETE FROM CIS_CUSTOMER_MEMBER", "DELETE FROM CIS_SITE_LOGIN", "DELETE FROM CIS_PO_EMAILS", "DELETE FROM CIS_PO_EMAILS_ALLOCATOR",
                "DELETE FROM CIS_PO_TODO", "DELETE FROM CIS_PO_TODO_MEMBER", "DELETE FROM ADM_PO_CONTAINER",
                "INSERT INTO CIS_CUSTOMER_MEMBER (ID, CUSTOMER_ID, FIRSTNAME, SURNAME, EMAIL) VALUES (1, 1, 'Anna', 'Berg', 'anna@x.de')",
                "INSERT INTO CIS_CUSTOMER_MEMBER (ID, CUSTOMER_ID, FIRSTNAME, SURNAME, EMAIL, UID, PWD) VALUES (2, 1, 'Bernd', 'Brandt', 'bernd@x.de', 'bb', 'alt')",
                "INSERT INTO CIS_CUSTOMER_MEMBER (ID, CUSTOMER_ID, FIRSTNAME, SURNAME) VALUES (3, 1, 'Clara', 'Busch')",
                "INSERT INTO CIS_CUSTOMER_MEMBER (ID, CUSTOMER_ID, FIRSTNAME, SURNAME, EMAIL) VALUES (4, 1, 'Dora', 'Ahrens', 'dora@x.de')",
                "INSERT INTO CIS_SITE_LOGIN (ID, CUSTOMER_MEMBER_ID, USERNAME, PASSWORD) VALUES (1, 2, 'bernd', 'pw2')",
                "UPDATE CIS_CUSTOMER SET SMTP_SERVER = '127.0.0.1' WHERE ID = 1");
            // Creates the document file the dialog opens and releases it.
            new ExportDocument(pcs).ReleaseDocument();
        }

        public void Dispose()
        {
            mails.Dispose();
            File.Delete(pcs);
            File.Delete(pcs + ".mail");
        }

        /// <summary>The PCD attached to a mail, opened as a document.</summary>
        ExportDocument Attached(string mail)
        {
            // "Base64\n\n" is 8 characters, so the data starts just after the blank line that ends
            // the attachment headers.
            string data = mail.Substring(mail.IndexOf("Base64\n\n") + 8);
            // The Base64 body runs up to the next "--" boundary. Dropping the "\n" line breaks the
            // listener added leaves one string to decode.
            File.WriteAllBytes(pcs + ".mail", Convert.FromBase64String(data.Remove(data.IndexOf("--")).Replace("\n", "")));
            return new ExportDocument(pcs + ".mail");
        }

        /// <summary>The customer's SMTP server on 127.0.0.1 (SmtpMail sends to port 25); notes each mail's recipient.</summary>
        sealed class MailServer : IDisposable
        {
            /// <summary>
            /// Loopback only, on the default SMTP port the sender uses.
            /// </summary>
            readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 25);
            public readonly List<string> To = new List<string>(), Mails = new List<string>();

            public MailServer()
            {
                // Started in the constructor so the port is listening before any test sends.
                listener.Start();
                // One background thread serves connections one at a time. Being a background
                // thread, it does not keep the test process alive.
                new Thread(() =>
                {
                    try
                    {
                        // Stop in Dispose makes AcceptTcpClient throw. The two catches below end
                        // the thread quietly.
                        while (true)
                            using (TcpClient client = listener.AcceptTcpClient())
                            using (StreamReader reader = new StreamReader(client.GetStream()))
                            using (StreamWriter writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\r\n" })
                            {
                                // 220 is the greeting an SMTP client waits for before sending
                                // commands.
                                writer.WriteLine("220 bereit");
                                // Every command except QUIT is answered "250 ok" by the loop's
                                // increment step, including the end of DATA.
                                for (string line; (line = reader.ReadLine()) != null && line != "QUIT"; writer.WriteLine("250 ok"))
                                {
                                    // "RCPT TO:" is 8 characters. The rest, trimmed of angle
                                    // brackets and spaces, is the recipient address.
                                    if (line.StartsWith("RCPT TO:"))
                                        To.Add(line.Substring(8).Trim('<', '>', ' '));
                                    string mail = "";
                                    // After "354", body lines are collected with "\n" until the
                                    // lone "." that ends SMTP data, or until the stream closes.
                                    if (line == "DATA")
                                        for (writer.WriteLine("354 weiter"); (line = reader.ReadLine()) != "." && line != null; mail += line + "\n") ;
                                    // Only a DATA command with a non-empty body records a mail.
                                    if (mail != "")
                                        Mails.Add(mail);
                                }
                                writer.WriteLine("221 tschuess");
                            }
                    }
                    catch (SocketException) { }
                    catch (ObjectDisposedException) { }
                }) { IsBackground = true }.Start();
            }

            /// <summary>
            /// Stopping the listener unblocks the pending accept, which ends the server thread.
            /// </summary>
            public void Dispose() => listener.Stop();
        }

        /// <summary>Shows the dialog as its callers do (ShowDialog) and lets the user work in it.</summary>
        DialogResult Run(Action<frmSendAsEmail> user) =>
            Ui.Modal(new frmSendAsEmail(new CustomerMember(1), new ExportDocument(pcs)), form => user((frmSendAsEmail)form));

        /// <summary>Types a name into the search, then takes over all hits with "Übernehmen".</summary>
        static void SearchAndTakeAll(Form form, string surname)
        {
            // Sets the surname filter, then runs the search.
            Ui.Find<TextBox>(form, "txtSurname").Text = surname;
            Ui.Button(form, "Suchen").PerformClick();
            // Every hit is selected, so "Übernehmen" takes over the whole result.
            foreach (UltraGridRow row in Ui.Find<UltraGrid>(form, "grdMembers").Rows)
                row.Selected = true;
            Ui.Button(form, "Übernehmen").PerformClick();
        }

        /// <summary>
        /// The dialog stores receivers in the document as a CustomerMemberCollection under
        /// "Receivers".
        /// </summary>
        static CustomerMemberCollection Receivers(ExportDocument doc) =>
            (CustomerMemberCollection)doc.CustomProperties["Receivers"].Value;

        [Fact]
        public void FoundMembersWithMailBecomeReceiversOnceAndOkWritesDocumentAndOffice()
        {
            string[] found = null, kept = null;
            Assert.Equal(DialogResult.OK, Run(form =>
            {
                // "B" finds three members, but only those with an e-mail enter the list. "Br" then
                // finds member 2 again, and the test expects no second entry.
                SearchAndTakeAll(form, "B");
                SearchAndTakeAll(form, "Br");
                ListBox rec = Ui.Find<ListBox>(form, "lbRec");
                found = rec.Items.Cast<string>().ToArray();
                SearchAndTakeAll(form, "Ahr");
                // Deleting the first entry removes the first receiver found, leaving members 2 and
                // 4.
                rec.SetSelected(0, true);
                Ui.Find<Button>(form, "btnDelete").PerformClick();
                kept = rec.Items.Cast<string>().ToArray();
                form.txtTitle.Text = "Angebot";
                Ui.Button(form, "OK").PerformClick();
            }));
            Assert.Equal(new[] { "anna@x.de", "bernd@x.de" }, found);   // Clara has no e-mail
            Assert.Equal(new[] { "bernd@x.de", "dora@x.de" }, kept);
            // The mail server saw exactly the receivers left in the list, in the same order.
            Assert.Equal(kept, mails.To);
            // Each captured mail has exactly one attachment header: the document.
            Assert.All(mails.Mails, mail => Assert.Single(mail.Split('\n'), line => line.StartsWith("Content-Disposition: attachment")));

            ExportDocument doc = new ExportDocument(pcs);
            // The sender and receivers are stored in the document as member objects.
            Assert.Equal(1, ((CustomerMember)doc.CustomProperties["Sender"].Value).ID);
            Assert.Equal(new[] { 2, 4 }, Receivers(doc).Cast<CustomerMember>().Select(m => m.ID));
            // The username comes from member 2's CIS_SITE_LOGIN row, not from its UID column.
            Assert.Equal("bernd", Receivers(doc)[0].Username);
            doc.ReleaseDocument();
            // The mail subject is the text typed into txtTitle.
            Assert.Equal("Angebot", Cis.Value("SELECT SUBJECT FROM CIS_PO_EMAILS WHERE SENDER_ID = 1 AND RECIPIENT_ID = 2"));
            // The allocator table holds four rows in total for members 2 and 4.
            Assert.Equal(4L, Convert.ToInt64(Cis.Value("SELECT COUNT(*) FROM CIS_PO_EMAILS_ALLOCATOR WHERE CUSTOMER_MEMBER_ID IN (2, 4)")));
            // The container row links the document's path to the mail table.
            Assert.Equal(pcs, Cis.Value("SELECT FILE_PATH FROM ADM_PO_CONTAINER WHERE LINK_TABLE = 'CIS_PO_EMAILS'"));
            Assert.Equal(1, Cis.Value("SELECT ENTRY_BY FROM CIS_PO_TODO WHERE SUBJECT = 'Ein PCD wurde an Sie versandt'"));
            Assert.Equal(2L, Convert.ToInt64(Cis.Value("SELECT COUNT(*) FROM CIS_PO_TODO_MEMBER WHERE CUSTOMER_MEMBER_ID IN (2, 4)")));
        }

        [Fact]
        public void ReceiverWithoutLoginGetsTheOneTypedIntoCreateLogin()
        {
            ExportDocument doc = new ExportDocument(pcs);
            // Adds the "CheckDone" property before sending. The receiver is later expected to have
            // CanCheck set.
            doc.CustomProperties.Add("CheckDone", "Geprüft", true, true, "Prüfung");
            doc.ReleaseDocument();
            Run(form =>
            {
                // "Fehlendes Login": Yes, then the login is typed into frmCreateLogin.
                Ui.WhenShown("MessageBoxForm", box =>
                {
                    // Registered inside the message box handler, before the box is answered,
                    // because answering Yes is what opens frmCreateLogin.
                    Ui.WhenShown("frmCreateLogin", login =>
                    {
                        ((frmCreateLogin)login).txtUsername.Text = "dora";
                        ((frmCreateLogin)login).txtPassword.Text = "neu";
                        Ui.Button(login, "OK").PerformClick();
                    });
                    // Setting DialogResult closes the message box with Yes.
                    box.DialogResult = DialogResult.Yes;
                });
                // Member 4 has no CIS_SITE_LOGIN row, which leads to the "Fehlendes Login"
                // question.
                SearchAndTakeAll(form, "Ahr");
                Ui.Button(form, "OK").PerformClick();
            });

            doc = new ExportDocument(pcs);
            Assert.True(Receivers(doc)[0].CanCheck);
            // The typed login is stored on the receiver in the saved document.
            Assert.Equal(new[] { "dora", "neu" }, new[] { Receivers(doc)[0].Username, Receivers(doc)[0].password });
            doc.ReleaseDocument();
            // The copy attached to the mail carries the same login.
            doc = Attached(mails.Mails.Single());
            Assert.Equal(new[] { "dora", "neu" }, new[] { Receivers(doc)[0].Username, Receivers(doc)[0].password });
            doc.ReleaseDocument();
        }

        [Fact]
        public void CancelReleasesTheDocument()
        {
            Assert.Equal(DialogResult.Cancel, Run(form => Ui.Button(form, "Abbrechen").PerformClick()));
            // Opening and releasing the document again succeeds only because the cancelled dialog
            // left the file free.
            new ExportDocument(pcs).ReleaseDocument();
        }

        [Fact]
        public void OkWithoutReceiversWritesTheMailWithoutRecipient()
        {
            Assert.Equal(DialogResult.OK, Run(form => Ui.Button(form, "OK").PerformClick()));
            // With no receivers, the mail row is still written, with a NULL RECIPIENT_ID.
            Assert.Equal(DBNull.Value, Cis.Value("SELECT RECIPIENT_ID FROM CIS_PO_EMAILS WHERE SENDER_ID = 1"));
        }

        [Fact]
        public void WithoutDocumentTheDialogSaysSoAndDoesNotOpen()
        {
            // With no document, a message box appears before the dialog. It is answered OK, and
            // ShowDialog then returns Cancel.
            Ui.WhenShown("MessageBoxForm", box => box.DialogResult = DialogResult.OK);
            Assert.Equal(DialogResult.Cancel, new frmSendAsEmail(new CustomerMember(1), null).ShowDialog());
        }
    }
}
