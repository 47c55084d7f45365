using System;
using renraVia.org.JMController.database;

namespace renraVia.org.JMController.classifying
{
	/// <summary>
	/// Two following words joined by a blank.
	/// </summary>
	[Serializable]
	public class doubleToken : classifyer
	{
		public doubleToken(String token, messagePart part) : base(TokenLevel.DoubleToken, TokenType.Word, token, part)
		{
		}
	}
}
