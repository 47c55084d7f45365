/*
 * Matches messages whose Subject satisfies one Condition; the condition's text forms the matcher
 * name, and so its feature token and equality.
 */
using System;
using _veltavo.org.messaging;

namespace renraVia.org.JMController.features
{
	public class SubjectMatcher:Matcher
	{
		private Condition _condition;
		
		public SubjectMatcher(Condition condition):
		base("Subject " + condition)
		{
			this._condition = condition;
		}
		
		public override bool doesMatch(Message aMessage)
		{
			return _condition.doesMatch(aMessage.Subject);
		}
		
		public override String ToString()
		{
			return "Subject " + _condition;
		}
	}
}
