	/*
	 * Condition that matches only input exactly equal to the stored value after the shared case
	 * handling; null input never matches.
	 */
	using System;

	namespace renraVia.org.JMController.features
	{
		public class Equals:Condition
		{
			public Equals(String conditionValue):base(conditionValue)
			{
			}

			protected override bool doesMatchImp(String toMatch)
			{
				if (toMatch == null)
				{
					return false;
				}
				
				return toMatch.Equals(this._value);
			}
		}
	}
