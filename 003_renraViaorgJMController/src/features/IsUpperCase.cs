/*
 * Condition that matches non-empty strings in which more than 90 percent of the characters are
 * upper-case letters.
 */
using System;

namespace renraVia.org.JMController.features
{
	public class IsUpperCase:Condition
	{
		public IsUpperCase() : base("***IsUpperCase***")
		{
		}
		protected override bool doesMatchImp(String toMatch)
		{
			if (toMatch == null || toMatch.Length == 0)
			{
				return false;
			}
			
			int countUpper = 0;
			
			for(int i=0; i<toMatch.Length; i++)
			{
				char c = toMatch[i];
				if (Char.IsUpper(c))
				{
					countUpper++;
				}
			}
			
			if (countUpper == toMatch.Length)
			{
				return true;
			}
			
			// Example: 9 upper of 10 gives 90, which does not match; 10 upper of 11 gives about
			// 90.9, which matches.
			double upperPercent = ((double)100/toMatch.Length)*countUpper;
			
			return upperPercent > 90;
		}
		public override Condition Clone(String conditionValue)
		{
			return base.Clone(this._value);
		}
	}
}
