using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using WeCantSpell.Hunspell;

namespace SpellCheck
{
	/// <summary>
	/// Spell check of a text against the German Hunspell dictionary (package WeCantSpell.Hunspell,
	/// dictionary of Debian's hunspell-de-de). Each word that the dictionary does not know is shown
	/// in frmSpellCheck, where the user changes or ignores it, or ends the check.
	/// </summary>
	public class SpellCheck
	{
		/// <summary>The dictionary; its affix file de_DE.aff lies beside it.</summary>
		public const string Dictionary = "/usr/share/hunspell/de_DE.dic";

		private static WordList words;

		/// <summary>The text with the user's corrections.</summary>
		public static string PerformSpellCheck(string text)
		{
			if (words == null)
			{
				words = WordList.CreateFromFiles(Dictionary);
			}
			StringBuilder result = new StringBuilder();
			List<string> ignored = new List<string>();
			int done = 0;
			foreach (Match word in Regex.Matches(text, @"\p{L}+"))
			{
				if (ignored.Contains(word.Value) || words.Check(word.Value))
				{
					continue;
				}
				using (frmSpellCheck dialog = new frmSpellCheck(word.Value, words.Suggest(word.Value)))
				{
					DialogResult answer = dialog.ShowDialog();
					if (answer == DialogResult.Ignore)
					{
						ignored.Add(word.Value);
						continue;
					}
					if (answer != DialogResult.OK)
					{
						break;
					}
					result.Append(text, done, word.Index - done).Append(dialog.Replacement);
					done = word.Index + word.Length;
				}
			}
			return result.Append(text, done, text.Length - done).ToString();
		}
	}
}
