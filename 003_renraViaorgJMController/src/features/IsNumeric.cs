using System;
using util = _veltavo.org.util;

namespace renraVia.org.JMController.features
{
    // ReSharper disable once InheritdocConsiderUsage
    /// <summary>
    /// <inheritdoc cref="Condition" />
    /// <br />
    /// <br />"IsNumeric" is an internal condition, that matches all strings, that contain only numeric chars
    /// </summary>
    public class IsNumeric : Condition
    {
        /// <summary>
        /// Create internal condition object.
        /// </summary>
        public IsNumeric() : base("***IsNumeric***")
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

            // An empty string matches, because zero digits equals a length of zero. char.IsDigit
            // also accepts Unicode decimal digits.
            return toMatch.Length == numericChars;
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
            IsNumeric inc = new IsNumeric();
            Console.Out.WriteLine(inc.doesMatch("82s73"));
        }
    }
}
