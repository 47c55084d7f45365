using System;
using _veltavo.org.messaging;

namespace renraVia.org.JMController.features	
{

	/// <summary>
	/// Summary for Condition.
	/// </summary>	
	public class EndsWith : Condition
	{
		
		public EndsWith	(string conditionValue) : base (conditionValue)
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
			return toMatch.EndsWith(_value);
		}
	}
}
