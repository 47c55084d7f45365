/*
 * Enumerates several collections in turn as one sequence. Add queues IEnumerables, and MoveNext
 * drains each one's enumerator before taking the next from the list. CurrentEnumerable tells which
 * collection the current element came from.
 */
using System;
using System.Collections;

namespace _veltavo.org.util
{
	public class CompositeEnumerator : IEnumerator
	{
		private System.Collections.ArrayList iterators;
		private int iIterator;
		private IEnumerator _currentEnumerator;
		private object _currentEnumerable;
		private object _current;
        
		public CompositeEnumerator()
		{
			iterators = new ArrayList();
		}
		public void  Add(IEnumerable en)
		{
			iterators.Add(en);
		}

		private IEnumerable getNextList()
		{
			if (iIterator == iterators.Count)
			{
				return null;
			}
			return (IEnumerable) iterators[iIterator++];
		}

		private Object getNext()
		{
			// With nothing added, _currentEnumerable stays null and MoveNext reports false.
			if (iterators.Count == 0)
				return null;
			bool bOK = false;
			// The loop moves to the next list whenever the enumerator is missing or exhausted, so
			// empty lists are skipped.
			while(_currentEnumerator == null || !(bOK = _currentEnumerator.MoveNext()))
			{
				_currentEnumerable = getNextList();
				if (_currentEnumerable == null)
					return null;
				_currentEnumerator = ((IEnumerable)_currentEnumerable).GetEnumerator();
			}
			// A null element is returned as is; MoveNext ends only when no collection is left.
			if (bOK)
				return _currentEnumerator.Current;

			return null;
		}

		public object CurrentEnumerable 
		{	
			get 
			{
				return _currentEnumerable;
			}
		}

		#region IEnumerator Members
		public object Current 
		{
			get 
			{
				return _current;
			}
		}

		public bool MoveNext()
		{
			_current = getNext();

			if (_currentEnumerable == null)
				return false;
			return true;
		}

		public void Reset()
		{
			// The next MoveNext starts again from the first list with a fresh enumerator.
			_currentEnumerator = null;
			iIterator = 0;
		}		
		#endregion
	}

}
