using System;

namespace renraVia.org.JMController.features
{
	/// <summary>
	/// Matches anything, null included; SenderMatcher uses it for a part it does not test.
	/// </summary>
	public class TrueCondition : Condition
	{
		public TrueCondition() : base("***True***")
		{
		}

		public override bool doesMatch(string toMatch)
		{
			return true;
		}

		protected override bool doesMatchImp(string toMatch)
		{
			return true;
		}
	}
}
