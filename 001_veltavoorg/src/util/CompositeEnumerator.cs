using System;
using System.Collections;

namespace _veltavo.org.util
{
	public class CompositeEnumerator : IEnumerator
	{
		private System.Collections.ArrayList iterators;
		private int iIterator;
		private IEnumerator _objIterator;
		private object _obj;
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
			if (iterators.Count == 0)
				return null;
			bool bOK = false;
			// Skips empty collections: MoveNext fails, so the loop fetches the next one until an
			// item is found or none remain.
			while(_objIterator == null || !(bOK = _objIterator.MoveNext()))
			{
				_obj = getNextList();
				if (_obj == null)
					return null;
				_objIterator = ((IEnumerable)_obj).GetEnumerator();
			}
			// A null element is returned as is; MoveNext ends only when no collection is left.
			if (bOK)
				return _objIterator.Current;

			return null;
		}

		public object CurrentEnumerable 
		{	
			get 
			{
				return _obj;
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

			if (_obj == null)
				return false;
			return true;
		}

		public void Reset()
		{
			// Leaves Current and CurrentEnumerable at their last values until the next MoveNext.
			_objIterator = null;
			iIterator = 0;
		}		
		#endregion
	}

}
