using System;
using System.Collections;
using System.Text.RegularExpressions;
using renraVia.org.JMController.classifying;
using renraVia.org.JMController.database;

namespace renraVia.org.JMController.analysing
{
	/// <summary>
	/// Splits a text into word tokens in Paul Graham's manner: letters, digits, dashes, apostrophes
	/// and dollar signs make up a word, everything else separates words.
	/// </summary>
	public class grahamParser
	{
		private static Regex WORD = new Regex(@"[\p{L}\p{N}$'-]+");
		private static Regex NUMBER = new Regex(@"^[\p{N}$'-]+$");
		private static Regex NOT_LETTER = new Regex(@"\P{L}+");

		public grahamParser(featureEarlyPropabState aState)
		{
		}

		/// <summary>
		/// Returns a msgToken for every word of three or more characters that holds a letter, in text
		/// order and with repeats. With supportDegenerated each word whose letters alone, lower-cased,
		/// differ from it also gives a degeneratedToken of those letters. A null text gives an empty list.
		/// </summary>
		public IList parse(string text, messagePart part, bool doubleToken, bool supportDegenerated)
		{
			ArrayList tokens = new ArrayList();
			if (text == null)
			{
				return tokens;
			}
			foreach (Match m in WORD.Matches(text))
			{
				string word = m.Value.Trim('-', '\'');
				if (word.Length < 3 || NUMBER.IsMatch(word))
				{
					continue;
				}
				tokens.Add(new msgToken(word, part));
				if (supportDegenerated)
				{
					string degenerated = NOT_LETTER.Replace(word, "").ToLower();
					if (degenerated.Length > 2 && degenerated != word)
					{
						tokens.Add(new degeneratedToken(degenerated, part, doubleToken));
					}
				}
			}
			return tokens;
		}
	}
}
