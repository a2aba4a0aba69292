/*
 * A dialog for one word the dictionary does not know. SpellCheck.PerformSpellCheck opens it for
 * each such word and reads Replacement after ShowDialog returns. The three buttons end the dialog
 * only through their DialogResult values (OK, Ignore and Cancel), which the caller turns into
 * change, keep and stop.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SpellCheck
{
	/// <summary>
	/// One unknown word: "Ändern" takes the text of "Ändern in" (a suggestion picked from the list
	/// or typed), "Ignorieren" keeps the word, "Abbrechen" ends the check.
	/// </summary>
	public class frmSpellCheck : Form
	{
		private TextBox txtReplacement = new TextBox();
		private ListBox lstSuggestions = new ListBox();

		public frmSpellCheck(string word, IEnumerable<string> suggestions)
		{
			Text = "Rechtschreibprüfung";
			ClientSize = new Size(360, 220);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;

			Label lblWord = new Label();
			lblWord.Text = "Nicht im Wörterbuch: " + word;
			lblWord.SetBounds(10, 10, 340, 20);
			Label lblReplacement = new Label();
			lblReplacement.Text = "Ändern in:";
			lblReplacement.SetBounds(10, 38, 80, 20);
			txtReplacement.SetBounds(90, 35, 160, 20);
			lstSuggestions.SetBounds(90, 62, 160, 145);
			foreach (string suggestion in suggestions)
			{
				lstSuggestions.Items.Add(suggestion);
			}
			// Picking a suggestion copies it into the box, where the user can still edit it.
			// Replacement reads the box and not the list, so typed text wins.
			lstSuggestions.SelectedIndexChanged += delegate { txtReplacement.Text = (string)lstSuggestions.SelectedItem; };
			// Prefills the first suggestion, or the word itself when there are none. In that case,
			// pressing Enter at once changes the word into itself.
			txtReplacement.Text = lstSuggestions.Items.Count > 0 ? (string)lstSuggestions.Items[0] : word;

			Button btnChange = new Button();
			btnChange.Text = "Ändern";
			btnChange.DialogResult = DialogResult.OK;
			btnChange.SetBounds(265, 35, 85, 23);
			Button btnIgnore = new Button();
			btnIgnore.Text = "Ignorieren";
			btnIgnore.DialogResult = DialogResult.Ignore;
			btnIgnore.SetBounds(265, 64, 85, 23);
			Button btnCancel = new Button();
			btnCancel.Text = "Abbrechen";
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.SetBounds(265, 93, 85, 23);
			// Enter answers with OK (Ändern) and Escape with Cancel (Abbrechen).
			AcceptButton = btnChange;
			CancelButton = btnCancel;

			Controls.AddRange(new Control[] { lblWord, lblReplacement, txtReplacement, lstSuggestions, btnChange, btnIgnore, btnCancel });
		}

		/// <summary>What the word is changed into.</summary>
		public string Replacement
		{
			// The value is taken from the text box, so it holds whatever the box shows when the
			// dialog closes.
			get { return txtReplacement.Text; }
		}
	}
}
