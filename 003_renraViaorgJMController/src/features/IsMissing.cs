/*
 * Condition that matches null, empty or whitespace-only input; its placeholder value is never
 * compared, and Clone keeps that placeholder instead of the value it is given.
 */
using System;

namespace renraVia.org.JMController.features
{
	public class IsMissing:Condition
	{
		public IsMissing():base("***IsMissing***")
		{
		}

		protected override bool doesMatchImp(String toMatch)
		{
			if (toMatch == null)
			{
				return true;
			}

			if (toMatch.Trim() == "")
			{
				return true;
			}
			
			return false;
		}

		public override Condition Clone(String conditionValue)
		{
			return base.Clone(this._value);
		}
	}
}
