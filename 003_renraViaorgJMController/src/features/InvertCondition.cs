using System;
using util = _veltavo.org.util;

namespace renraVia.org.JMController.features
{
    /// <summary>
    /// The InvertCondition object.
    /// <br/>
    /// <br/>"InvertCondition" is a <see cref="Condition"/> that inverts any given <see cref="Condition"/> to a new one.
    /// </summary>
	public class InvertCondition : Condition
	{
        private Condition _condition;

        /// <summary>
        /// Instantiate a condition with a given condition instance to be inverted.
        /// </summary>
        /// <param name="condition">the condition instance to invert.</param>
		public InvertCondition(Condition condition)
            : base("***Invert***")
		{
            _condition = condition;
		}

        ///<inheritdoc />
        public override bool doesMatch(string toMatch)
		{
            // A null input never matches, even though the inverse of IsPresent would suggest it
            // should.
            if (toMatch == null)
            {
                return false;
            }
            // Calls doesMatch on the wrapped condition, so its own null and case handling still
            // apply before the result is negated.
            return !_condition.doesMatch(toMatch);
		}

        ///<inheritdoc />
		protected override bool doesMatchImp(string toMatch)
		{
			throw new System.SystemException("Method doesMatchImp() not yet implemented.");
		}

        ///<inheritdoc />
        public override string ToString()
        {
            return "does not " + _condition.ToString();
        }
	}
}
