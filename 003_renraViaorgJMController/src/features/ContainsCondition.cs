/*
 * Met when the text contains the configured value anywhere, as a substring.
 */
using _veltavo.org.messaging;

namespace renraVia.org.JMController.features	
{

	/// <summary>
	/// Summary for Condition.
	/// </summary>	
	public class ContainsCondition : Condition
	{				
		public ContainsCondition	(string conditionValue) : base (conditionValue)
		{			
		}

		/// <summary>
		/// does the message match this condition 
		/// </summary>
		protected override bool doesMatchImp(string toMatch)
		{	
			if(toMatch == null)
			{
				return false;
			}			
			// IndexOf(string) compares using the current culture; null text never matches.
			return (toMatch.IndexOf(_value) > -1);
		}

        [System.STAThread()]
        public static void Main(string[] args)
        {
            ContainsCondition a = new ContainsCondition(" in");
            System.Console.Out.WriteLine(a.doesMatch("in diesem test is hallo gesagt"));
            Condition cond =  a.Clone("new");
            System.Console.Out.WriteLine(cond.GetType());
            System.Console.Out.WriteLine(cond);        
        }
	}
}
