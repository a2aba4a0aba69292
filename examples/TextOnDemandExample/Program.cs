using System;
using System.Windows.Forms;
using TextOnDemand;

/// <summary>
/// Opens the text-module picker over the CIS database (App.config, connection string "CIS") and
/// prints the text picked with a double-click on a row selector.
/// </summary>
static class Program
{
	[STAThread]
	static void Main()
	{
		using (frmText picker = new frmText())
		{
			picker.SendTextInfo += text => Console.WriteLine(text.KBZ + ": " + text.Bezeichnung);
			picker.ShowDialog();
		}
	}
}
