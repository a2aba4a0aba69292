/*
 * A modal help window with a fixed text on the spell check dialog and one button that closes it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TextOnDemand
{
	/// <summary>
	/// Help on the spell check (menu Hilfe, "? - Rechtschreibprüfung").
	/// </summary>
	public class frmSpellHelp : System.Windows.Forms.Form
	{
		public frmSpellHelp()
		{
			Label lblHelp = new Label();
			lblHelp.Text = "Rechtschreibprüfung\n\n"
				+ "Die Kurzbezeichnung prüfen Sie mit der rechten Maustaste im Feld Kurzbezeichnung und \"Rechtschreibprüfung\".\n\n"
				+ "Für jedes Wort, das nicht im deutschen Wörterbuch steht, erscheint ein Dialog mit Vorschlägen:\n"
				+ "- \"Ändern\" ersetzt das Wort durch den Text unter \"Ändern in\" (ein gewählter Vorschlag oder Ihre Eingabe),\n"
				+ "- \"Ignorieren\" lässt das Wort stehen,\n"
				+ "- \"Abbrechen\" beendet die Prüfung.\n\n"
				+ "Die korrigierte Kurzbezeichnung übernehmen Sie mit \"Speichern\".";
			// Fixed bounds wrap the text within 400 by 190 pixels, so a longer text would need
			// larger bounds.
			lblHelp.SetBounds(10, 10, 400, 190);
			Button btnClose = new Button();
			btnClose.Text = "Schließen";
			// Its DialogResult closes the form on a click, and as both AcceptButton and
			// CancelButton it also answers Enter and Escape.
			btnClose.DialogResult = DialogResult.OK;
			btnClose.SetBounds(330, 205, 80, 23);
			this.Controls.Add(lblHelp);
			this.Controls.Add(btnClose);
			this.AcceptButton = btnClose;
			this.CancelButton = btnClose;
			this.ClientSize = new System.Drawing.Size(420, 238);
			// A fixed-size dialog with no maximize or minimize box.
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Hilfe - Rechtschreibprüfung";
		}
	}
}
