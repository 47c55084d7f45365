using System;
using renraVia.org.JMController.database;

namespace renraVia.org.JMController.classifying
{
	/// <summary>
	/// This class stores the Token.
	/// And also the Probability for this token to be a spam..
	///
	/// Observe: We only store Tokens with one word here.
	/// </summary>
	[Serializable()]
	public class msgToken:classifyer
	{
		/// <summary>
		/// Always a single-word token. The overload with prob starts the token with a given
		/// probability.
		/// </summary>
		public msgToken(String token, messagePart part):base(TokenLevel.SingleToken, TokenType.Word,token,part)
		{
		}
		
		public msgToken(String token, messagePart part, double prob):base(TokenLevel.SingleToken, TokenType.Word,token, part,prob)
		{
		}
	}
}
