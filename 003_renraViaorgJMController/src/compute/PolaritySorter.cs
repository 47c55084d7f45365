/*
 * Orders classifyers by Polarity from highest to lowest. When polarity is equal, it orders them by
 * AppearesInMessages from most to least. ClassifyerMatrix uses it for its polarity-sorted
 * enumeration.
 */
using System.Collections;
using renraVia.org.JMController.classifying;

namespace renraVia.org.JMController.compute
{
	/// <summary>
	/// Summary for PolaritySorter.
	/// </summary>
	public class PolaritySorter : IComparer
	{
		public PolaritySorter()
		{			
		}

        #region IComparer Member

        public int Compare(object o1, object o2)
        {
            classifyer ob2 = (classifyer)o2;
            classifyer ob1 = (classifyer)o1;

            double dob2 = ob2.Polarity;
            double dob1 = ob1.Polarity;

            if (dob2 < dob1)
            {
                return -1;
            }
            if (dob2 > dob1)
            {
                return 1;
            }

            // Example: two tokens of polarity 0.9 that appear in 12 and 3 messages sort with the
            // 12 first; the result is 0 only when both values are equal.
            double appears2 = ob2.AppearesInMessages;
            double appears1 = ob1.AppearesInMessages;

            if (appears2 < appears1)
            {
                return -1;
            }
            if (appears2 > appears1)
            {
                return 1;
            }

            return 0;
        }

        #endregion
    }
}
