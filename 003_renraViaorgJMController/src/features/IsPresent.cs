using util = _veltavo.org.util;

namespace renraVia.org.JMController.features
{
    // ReSharper disable once InheritdocConsiderUsage
    /// <summary>
    /// <inheritdoc cref="Condition" />
    /// <br />
    /// <br />"IsPresent" is an internal condition, that matches a string != null.
    /// </summary>
    public class IsPresent : Condition
    {
        /// <summary>
        /// Create internal condition object.
        /// </summary>
        public IsPresent() : base("***IsPresent***")
        {
        }

        ///<inheritdoc />
        protected override bool doesMatchImp(string toMatch)
        {
            // Every non-null string matches, including an empty one.
            return toMatch != null;
        }

        ///<inheritdoc />
        public override Condition Clone(string conditionValue)
        {
            // The argument is ignored, so a clone keeps the fixed internal marker value.
            return base.Clone(_value);
        }
    }
}
