/*
 * Scans a token list for single-word tokens whose characters keep switching between character
 * classes (digit, upper, lower, symbol), treating such tokens as random text. For these tokens it
 * may raise the token's early probability and emit spamFeature entries whose probabilities come
 * from the shared featureEarlyPropabState. It then caps long names at 48 characters. The state
 * object is held by reference, so values copied into it by applyNewState affect later analyse
 * calls.
 */
using System;
using System.Collections;
using _veltavo.org.util;
using renraVia.org.JMController.classifying;
using renraVia.org.JMController.database;

namespace renraVia.org.JMController.analysing
{
	/// <summary>
	/// Analyses tokens from Body looking for Features.
	/// </summary>
	public class BodyTokenFeatureAnalyser
	{
		private featureEarlyPropabState _state;
		public static String VERSION = "1.2";
		
		public BodyTokenFeatureAnalyser(featureEarlyPropabState aState)
		{
			this._state = aState;
		}

		/// <summary>
		/// Analyses tokens from Body looking for Features.
		/// </summary>
		public IList analyse(IList tokens, messagePart part)
		{
			ArrayList featuresFound = new ArrayList();

			foreach (classifyer cl in tokens)
			{
				if (cl.Level == TokenLevel.SingleToken && cl.Type == TokenType.Word)
				{
					String val = cl.Name;
					
					// A token containing '.' or '-' gets -1 here, so it fails every threshold
					// below.
					int changesAlphaNumeric = countAlphaNumericChanges(val);
					if (changesAlphaNumeric > 3)
					{
						/*
						 *  Random text with alternating characters and numbers.
						 */
						cl.setHapaxProbability(_state.PROB80);
					}
					
					if (val.Length > 10)
					{
						if (changesAlphaNumeric > 4 && changesAlphaNumeric <= 9)
						{
							/*
							 *  rky048064008016132 : : 
							 */
							int idx = (changesAlphaNumeric - 4);
							// Example: 6 changes gives idx 2, probability PROB85 + 0.04 (0.89 with
							// the default values) and the feature name tf(RANDOMTEXT_6).
							Double probab = _state.PROB85 + idx * 0.02;
							featuresFound.Add(new spamFeature("tf(RANDOMTEXT_" + (idx + 4) + ")", part, probab));
						}
						else if (changesAlphaNumeric > 9)
						{
							/*
							* ABCDEFGHIJKLMNOPQRSTUVWX : :
							*/
							featuresFound.Add(new spamFeature("tf(RANDOMTEXT_LARGE)", part, _state.PROB95));
						}
					}
					
					if (val.Length > 48 /* ugly but determined */)
					{
						// Truncation comes after the length checks, so features are judged on the
						// full name.
						cl.trancateNameTo48();
					}
				}
			}
			
			return featuresFound;
		}

		/// <summary>
		/// Returns char type:
		/// -1 undefined
		/// 1 Digit
		/// 2 UpperLetter
		/// 3 LowerLetter
		/// 4 Symbol
		/// </summary>
		private int getRandomType(char c)
		{
			if (char.IsDigit(c))
			{
				return 1;
			}
			
			if (char.IsUpper(c))
			{
				return 2;
			}
			
			if (char.IsLower(c))
			{
				return 3;
			}
			
			if (char.IsSymbol(c))
			{
				return 4;
			}
			
			return - 1;
		}
		
		private int countAlphaNumericChanges(String val)
		{
			int change = 0;
			// Starting last at the first character's type means the first loop pass counts no
			// change. Example: "ab12cd" is lower, digit, lower, which counts 2 changes. Characters
			// of none of the four classes all share type -1, so a run of them counts as one class.
			int last = getRandomType(val[0]);
			int current = last;
			
			foreach(char c in val)
			{
				if (c == '.' || c == '-')
				{
					// A single dot or hyphen anywhere stops counting at once.
					return - 1;
				}
				current = getRandomType(c);
				if (current != last)
				{
					last = current;
					change++;
				}
			}
			return change;
		}
	}
}
