// Example: the PCD list (ucExportDocumentList) of the CIS database in a window, for the member
// whose ID is the first argument; its "Versenden" opens "PCD versenden" (frmSendAsEmail).
// Further arguments are documents to create if missing (new ExportDocument creates the file).
using System;
using System.Drawing;
using System.Windows.Forms;
using CompoundDocumentExport;
using CustomerInformationLib;

static class Program
{
	[STAThread]
	static void Main(string[] args)
	{
		CustomerMember editor = new CustomerMember(int.Parse(args[0]));
		for (int i = 1; i < args.Length; i++)
			new ExportDocument(args[i]).ReleaseDocument();

		ucExportDocumentList list = new ucExportDocumentList();
		list.Dock = DockStyle.Fill;
		list.RequestRefresh += () => list.Initialize(editor);
		Form form = new Form();
		form.Text = "PCD-Liste";
		form.Size = new Size(700, 480);
		form.Controls.Add(list);
		list.Initialize(editor);
		Application.Run(form);
	}
}
