/*
 * Combines matchers so that a message matches only when every added matcher does. Evaluation stops
 * at the first matcher that fails, and a matcher with none added matches every message.
 */
using System;
using System.Collections;
using _veltavo.org.messaging;

namespace renraVia.org.JMController.features
{
	
	/// <summary>
	/// Implementing Matcher for and operation.
	/// </summary>	
	public class AndMatcher : Matcher
	{
		private IList _matchers;		
		
		public  AndMatcher () : base ("*AndMatcher*")
		{				
			_matchers = new ArrayList();			
		}		

		public  AndMatcher(Matcher match1,Matcher match2):base("*AndMatcher*")
		{
			_matchers = new ArrayList();
			_matchers.Add(match1);
			_matchers.Add(match2);
		}

		public virtual void add(Matcher matcher)
		{			
			_matchers.Add(matcher);
		}

		public  override bool doesMatch(Message aMessage)
		{
			bool matches = true;
			// Matchers are tried in the order they were added.
			foreach(Matcher m in _matchers)
			{
				if(! m.doesMatch(aMessage) )
				{
			      matches = false;
			      break;					
				}			
			}
			return matches;
		}

        [System.STAThread()]
        public static void Main(string[] args)
        {
            AndMatcher match = new AndMatcher();
        }
	}
}
