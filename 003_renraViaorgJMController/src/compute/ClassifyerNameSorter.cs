/*
 * Orders classifyer objects by comparing their UniqeName values; any other object type fails the
 * cast and throws.
 */
using System;
using System.Collections;
using renraVia.org.JMController.classifying;

namespace renraVia.org.JMController.compute
{
	public class ClassifyerNameSorter : IComparer
	{
		public ClassifyerNameSorter()
		{			
		}
		
		public int Compare(object o1, object o2)
		{
			classifyer c1 = (classifyer)o1;
			classifyer c2 = (classifyer)o2;
			return c1.UniqeName.CompareTo(c2.UniqeName);
		}
	}
}
