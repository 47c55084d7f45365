using System;
using util = _veltavo.org.util;

namespace renraVia.org.JMController.features
{
    // ReSharper disable once InheritdocConsiderUsage
    /// <summary>
    /// <inheritdoc cref="Condition" />
    /// <br />
    /// <br />"IsMostlyNumbers" is an internal condition, that matches all strings that the numeric ratio is >49%
    /// </summary>
    public class IsMostlyNumbers : Condition
    {
        /// <summary>
        /// Create the internal condition object.
        /// </summary>
        public IsMostlyNumbers() : base("***mostlyNumbers***")
        {
        }

        ///<inheritdoc />
        protected override bool doesMatchImp(string toMatch)
        {
            if (toMatch == null)
            {
                return false;
            }

            var numericChars = 0;
            for (var i = 0; i < toMatch.Length; i++)
            {
                var ch = toMatch[i];
                if (char.IsDigit(ch))
                {
                    numericChars++;
                }
            }

            // Digit percentage, e.g. "12a" gives 66.7 and matches. For an empty string this is 0
            // divided by 0, which is NaN, so it does not match.
            var p = (double) 100 / toMatch.Length * numericChars;
            return p > 49;
        }

        ///<inheritdoc />
        public override Condition Clone(string conditionValue)
        {
            // The argument is ignored; the marker value is kept.
            return base.Clone(_value);
        }

        [STAThread]
        public static void Main(string[] args)
        {
            Condition inc = new InvertCondition(new IsMostlyNumbers());
            inc.CaseSensitive = false;
            Console.Out.WriteLine(inc.doesMatch("aaa"));
        }
    }
}
