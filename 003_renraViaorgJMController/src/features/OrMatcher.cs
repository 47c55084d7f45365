/*
 * Combines Matcher instances so that a message matches when any one of them does.
 */
using System;
using System.Collections;
using _veltavo.org.messaging;
namespace renraVia.org.JMController.features
{
	/// <summary>
	/// Summary description for OrMatcher.
	/// </summary>
	public class OrMatcher:Matcher
	{	
		private IList _matchers;

		public OrMatcher():base("*OrMatcher*")
		{
			 _matchers= new ArrayList();
		}

		public OrMatcher(Matcher match1, Matcher match2):base("*OrMatcher*")
		{
			_matchers= new ArrayList();
			_matchers.Add(match1);
			_matchers.Add(match2);
		}

		public int Count
		{
			get
			{
				return _matchers.Count;
			}
		}
			
		/// <summary>
		/// Stops at the first matching child in insertion order, so later matchers are not run; an
		/// empty list never matches.
		/// </summary>
		public override bool doesMatch(Message aMessage)
		{
			bool retVal = false;
			foreach (Matcher matcher in _matchers)
			{
				if(matcher.doesMatch(aMessage))
				{
					retVal = true;
					break;
				}
			}
			return retVal;
		}

		public virtual void add(Matcher matcher)
		{
			_matchers.Add(matcher);
		}
		/// <summary>
		/// This entry point only constructs an empty matcher.
		/// </summary>
		[STAThread]
		public static void Main(string[] args)
		{
			new OrMatcher();
		}
	}
}
