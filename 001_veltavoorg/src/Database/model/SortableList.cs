/*
 * A list ordered by the comparer given to the constructor. While KeepSorted is true (the
 * default) Add inserts at the sorted position; otherwise items are appended and Sort orders them.
 */
using System;
using System.Collections;

namespace _veltavo.org.database.model
{
	public class SortableList : ArrayList
	{
		private IComparer _comparer;
		private bool _keepSorted = true;

		public SortableList(IComparer comparer)
		{
			_comparer = comparer;
		}

		/// <summary>
		/// Switching it on sorts the items already held.
		/// </summary>
		public bool KeepSorted
		{
			get { return _keepSorted; }
			set
			{
				_keepSorted = value;
				if(value)
				{
					Sort();
				}
			}
		}

		public override int Add(object value)
		{
			if(!_keepSorted)
			{
				return base.Add(value);
			}
			int index = BinarySearch(value, _comparer);
			if(index < 0)
			{
				index = ~index;
			}
			Insert(index, value);
			return index;
		}

		public override void Sort()
		{
			Sort(_comparer);
		}
	}
}
