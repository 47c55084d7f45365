/*
 * Collects classifyer tokens and keeps three views of them. _tokensMap maps each distinct
 * classifyer to how often it was added, with ClassifyerNameSorter deciding which classifyers are
 * the same. _polaritySortedTokens holds each distinct one once and is sorted by PolaritySorter
 * only when enumerated. _listOrdered records every addition in order, repeats included. Add and
 * RemoveClassifyer keep the three in step. Example: adding A, B, A gives counts A=2 and B=1, a
 * polarity list of A and B, and an ordered list A, B, A.
 */
using System;
using System.Collections;
using System.Text;
using _veltavo.org.database.model;
using _veltavo.org.util;

namespace renraVia.org.JMController.classifying
{
	/// <summary>
	/// Summary for ClassifyerMatrix.
	/// </summary>
	public class ClassifyerMatrix
	{
		private ArrayList _listOrdered;
		private SortedList _tokensMap;
		private SortableList _polaritySortedTokens;
				
        public ClassifyerMatrix()
		{
			_listOrdered = new ArrayList();
			_tokensMap = new SortedList(new renraVia.org.JMController.compute.ClassifyerNameSorter());
            _polaritySortedTokens = new SortableList(new renraVia.org.JMController.compute.PolaritySorter());
			// Sorting is put off until enumeration, so adding many tokens does not re-sort the
			// list each time.
			_polaritySortedTokens.KeepSorted = false;
		}


        	public int this[classifyer  cf]
		{
			get {return getClassifyerCount(cf);}
		}
		public classifyer this[int index]
		{
			// Index counts distinct classifyers in the name comparer's order, not insertion order;
			// it must lie between 0 and Count-1.
			get {return (classifyer)_tokensMap.GetKeyList()[index];}
		}
				

		#region get Classifyer Count
		private int getClassifyerCount(classifyer  cf)
		{
			object o = _tokensMap[cf];
			if(o == null)
			{
				// A classifyer that was never added, or was removed, has a count of 0.
				return 0;
			}
			return (int)o;
		}

		public int Count
		{
			// Counts distinct tokens, not additions.
			get { return _tokensMap.Count; }
		}

		/// <param name="classifyers"></param>
		public void AddRange(IList   classifyers)
		{
			foreach(classifyer cf in classifyers)
			{				
				Add(cf);
			}			
		}

		/// <param name="cf"></param>
		public void Add(classifyer cf)
		{			
			int initCount = 1;			
			object oCount = _tokensMap[cf];
			
			
			if(oCount == null)
			{				
				_tokensMap[cf]      =  initCount;
				_polaritySortedTokens.Add(cf);
				_listOrdered.Add(cf);
			}
			else
			{				
				_tokensMap[cf]      = initCount+(int)oCount;	
				int index = _tokensMap.IndexOfKey(cf);
	            // For a repeat, the instance first stored in the map is appended to _listOrdered
	            // instead of cf, so every entry for one token is the same object.
	            classifyer key = (classifyer)_tokensMap.GetKey(index);
				_listOrdered.Add(key);
			}			
		}

		/// <summary>
		/// the given token do not count anymore.
		/// </summary>
		/// <param name="cf"></param>
		public void RemoveClassifyer(classifyer cf)
		{
			_tokensMap.Remove(cf);
            _polaritySortedTokens.Remove(cf);	
			// ArrayList.Remove drops only the first occurrence, so it repeats until no repeat stays
			// in the ordered list.
			while (_listOrdered.Contains(cf))
				_listOrdered.Remove(cf);
		}

		public System.Collections.IEnumerator GetEnumerator()
		{
			// Sorted on every call, because additions since the last enumeration left the list
			// unsorted.
			_polaritySortedTokens.Sort();
			return _polaritySortedTokens.GetEnumerator();
		}


		public System.Collections.IEnumerator GetPolaritySortedClassifyers()
		{
			_polaritySortedTokens.Sort();
			return _polaritySortedTokens.GetEnumerator();
		}

		public System.Collections.IDictionaryEnumerator GetClassifyerCountEnumerator()
		{	
			return _tokensMap.GetEnumerator();
		}

		public System.Collections.IList GetListOrderedClassifyers()
		{
			// Returns the live internal list, so changes made by a caller alter the matrix.
			return _listOrdered;
		}

		/// <summary>
		/// printable summary
		/// </summary>
		/// <returns></returns>
        public override string ToString()
        {
            StringBuilder b = new StringBuilder();
            System.Collections.IDictionaryEnumerator enumer = GetClassifyerCountEnumerator();
            while (enumer.MoveNext())
            {
                renraVia.org.JMController.classifying.classifyer cf = (renraVia.org.JMController.classifying.classifyer)enumer.Key;
                int count = (int)(enumer.Value);
                b.Append("[");
                b.Append(count);
                b.Append("]");
                // Each token gives "[count]" followed by its double conversion, in name-comparer
                // order with no separator between tokens.
                b.Append((double)cf);
            }
            return b.ToString();
        }

		#endregion		
	}
}
