/*
 * A classifyer token whose type is always DegeneratedToken, at SingleToken level unless a level is
 * given; every constructor only forwards to the base constructor.
 */
using System;
using renraVia.org.JMController.database;

namespace renraVia.org.JMController.classifying
{
	[Serializable]
	public class degeneratedToken:classifyer
	{
		public degeneratedToken(String token, messagePart part):base(TokenLevel.SingleToken, TokenType.DegeneratedToken, token, part)
		{
		}
		
		public degeneratedToken(String token, messagePart part, bool doubleToken):
			base(TokenLevel.SingleToken, TokenType.DegeneratedToken, token, part)
		{
		}

		public degeneratedToken(TokenLevel level, 
			String token, messagePart part):
			base(level, TokenType.DegeneratedToken, token, part)
		{
		}

		public degeneratedToken(TokenLevel level, 
			String token, messagePart part, bool doubleToken):
			base(level, TokenType.DegeneratedToken, token, part)
		{
		}

	}
}
