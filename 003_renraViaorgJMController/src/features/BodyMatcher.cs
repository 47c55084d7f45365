/*
 * Matches a message when it has a body and the wrapped Condition accepts that body; a null body
 * never matches.
 */
using _veltavo.org.messaging;

namespace renraVia.org.JMController.features
{
	public class BodyMatcher : Matcher
	{	
		private Condition _condition;
		public BodyMatcher(Condition condition):base("Body "+condition)
		{
			this._condition = condition;
		}

		public override bool doesMatch(Message aMessage)
		{
			if(aMessage.Body!=null && _condition.doesMatch(aMessage.Body))
			{
				return true;
			}
			return false;
		}

		public override string ToString()
		{
			return "Body "+_condition;
		}
	}
}
