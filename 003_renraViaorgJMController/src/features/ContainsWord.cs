/*
 * Narrows ContainsCondition to whole words. An occurrence counts only when the characters on both
 * sides are not letters, so digits, punctuation, whitespace and the ends of the text all act as
 * boundaries. The search stops at the first occurrence that qualifies.
 */
using System;
using _veltavo.org.messaging;
using _veltavo.org.util;

namespace renraVia.org.JMController.features
{
	
	/// <summary>
	/// Summary for Condition.
	/// </summary>
    public class ContainsWord : ContainsCondition
    {

        public ContainsWord(string conditionValue)
            : base(conditionValue)
        {
        }

        /// <summary>
        /// does the message match this condition 
        /// </summary>
        protected override bool doesMatchImp(string toMatch)
        {
            bool result = false;
            if (toMatch == null)
            {
                return false;
            }

            int left = toMatch.IndexOf(_value);
            while (left > -1 && !result)
            {
                bool leftIsLetter = true;
                bool rightIsLetter = true;

                // The start of the text counts as a non-letter boundary, and so does the end
                // below.
                if (left == 0)
                {
                    leftIsLetter = false;
                }
                else
                {
                    char leftC = toMatch[left - 1];
                    leftIsLetter = Char.IsLetter(leftC);
                }

                if (left + _value.Length == toMatch.Length)
                {
                    rightIsLetter = false;
                }
                else
                {
                    char rightC = toMatch[left + _value.Length];
                    rightIsLetter = Char.IsLetter(rightC);
                }

                // Example: value "in" in "inx in" is first found at 0 and rejected because 'x' is
                // a letter. The next hit, at 4, has a space before it and the text's end after it,
                // so the result is true.
                if (leftIsLetter == false && rightIsLetter == false)
                {
                    result = true;
                }
                else
                {
                    // Resumes after the rejected hit (an empty value one character on, ending after
                    // the text's end), so overlapping occurrences beginning inside it are not checked.
                    left = left == toMatch.Length ? -1 : toMatch.IndexOf(_value, left + Math.Max(_value.Length, 1));
                }
            }
            return result;
        }

        [System.STAThread]
        public static void Main(string[] args)
        {
            ContainsWord w = new ContainsWord("in");
            w.CaseSensitive = false;
            System.Console.Out.WriteLine(w.doesMatch(" In d door diesem testhallo is hallo gesagt is inx"));
        }
    }

}
