using System;
using util = _veltavo.org.util;

namespace renraVia.org.JMController.features
{
    /// <summary>
    /// The StartsWith condition object.
    /// </summary>
    public class StartsWith : Condition
    {
        /// <summary>
        /// Creates a instance of the <see cref="StartsWith"/> condition object set to a fiven value.
        /// </summary>
        /// <param name="conditionValue">The value for the new condition object.</param>
        public StartsWith(string conditionValue) : base(conditionValue)
        {
        }

        ///<inheritdoc/>
        protected override bool doesMatchImp(string toMatch)
        {
            // Matching is ordinal-or-culture as string.StartsWith decides. A null toMatch throws
            // here unless the base class filters it out.
            return toMatch.StartsWith(_value);
        }
    }
}
