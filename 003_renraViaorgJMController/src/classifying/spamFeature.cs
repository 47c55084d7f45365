using System;
using renraVia.org.JMController.database;

namespace renraVia.org.JMController.classifying
{
	/// <summary>
	/// A feature found in a message (a matching feature file entry, a link pattern, random text).
	/// Its negative BIAS weighs the junk counts in the Graham probability and marks it as a feature
	/// in analyseResult.Features.
	/// </summary>
	[Serializable]
	public class spamFeature : classifyer
	{
		public spamFeature(String name, messagePart part) : base(TokenLevel.SingleToken, TokenType.SpamFeature, name, part)
		{
		}

		public spamFeature(String name, messagePart part, double hapax) : base(TokenLevel.SingleToken, TokenType.SpamFeature, name, part, hapax)
		{
		}

		public spamFeature(String name, double hapax) : this(name, messagePart.FEATURES, hapax)
		{
		}

		public override int BIAS
		{
			get { return -2; }
		}
	}
}
