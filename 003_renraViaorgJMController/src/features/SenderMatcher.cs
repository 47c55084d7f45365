/*
 * Matches messages by sender. The From address is split at '@' into user and domain, and each part
 * is tested by its own Condition. A missing condition becomes a TrueCondition.
 */
using System;
using _veltavo.org.messaging;
using renraVia.org.JMController.analysing;

namespace renraVia.org.JMController.features
{
	public class SenderMatcher:Matcher
	{
		private Condition _user;
		private Condition _domain;
		
		public SenderMatcher(Condition user, Condition domain):base("Sender " + user + "  " + domain)
		{
			if (user != null)
			{
				this._user = user;
			}
			else
			{
				_user = new TrueCondition();
			}
			
			if (domain != null)
			{
				this._domain = domain;
			}
			else
			{
				this._domain = new TrueCondition();
			}
		}
		
		public override bool doesMatch(Message aMessage)
		{
			if (aMessage.From != null)
			{
				String theAdress = AdressParser.extractAdress(aMessage.From);
				
				String theUSER = null;
				String theDOMAIN = null;
				
				String[] parts = theAdress.Split(new Char[]{'@'});
				
				if (parts.Length > 0)
				{
					theUSER = parts[0];
				}
				
				// An address with no '@' or with several gives no domain. Example: "a@b@c" gives
				// user "a" and a null domain.
				if (parts.Length == 2)
				{
					theDOMAIN = parts[1];
				}
				
				// The domain condition is also tried on the Received, Return-Path and Reply-To
				// header values, so a match in any one of them is enough.
				bool isMatching = _user.doesMatch(theUSER) && (_domain.doesMatch(theDOMAIN)|| _domain.doesMatch(aMessage["Received"]) || _domain.doesMatch(aMessage["Return-Path"]) || _domain.doesMatch(aMessage["Reply-To"]));

				return isMatching;
			}

			// A message without From never matches.
			return false;
		}
		
		public override String ToString()
		{
			return "Sender " + _user + "  " + _domain;
		}
	}
}
