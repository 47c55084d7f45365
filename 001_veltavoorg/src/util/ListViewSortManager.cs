/*
 * Sorts a ListView by one column at a time. Each column gets a comparer type whose constructor
 * takes (int column, bool ascending); columns without one sort as text. After init, a click on a
 * column header sorts by it ascending, and a second click on the same column flips the order.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace _veltavo.org.util
{
	public class ListViewSortManager
	{
		private ListView m_list;
		private Hashtable m_comparerTypes = new Hashtable();
		private int m_column = -1;
		private SortOrder m_order = SortOrder.None;

		public ListViewSortManager(ListView list)
		{
			m_list = list;
		}

		/// <summary>
		/// Forgets the comparer types and the sort column, and listens to header clicks.
		/// </summary>
		public void init()
		{
			m_comparerTypes.Clear();
			m_column = -1;
			m_order = SortOrder.None;
			m_list.ColumnClick -= new ColumnClickEventHandler(OnColumnClick);
			m_list.ColumnClick += new ColumnClickEventHandler(OnColumnClick);
		}

		public void SetColumnComparerType(int column, Type comparerType)
		{
			m_comparerTypes[column] = comparerType;
		}

		public void SetColumnComparerType(int column, ListViewSortType sortType)
		{
			switch(sortType)
			{
				case ListViewSortType.Text:
					SetColumnComparerType(column, typeof(ListViewTextSort));
					break;
				case ListViewSortType.Date:
					SetColumnComparerType(column, typeof(ListViewDateSort));
					break;
				default:
					throw new NotSupportedException("ListViewSortType " + sortType);
			}
		}

		/// <summary>
		/// Sorts again by the last column and order; does nothing before a column was chosen.
		/// </summary>
		public void Sort()
		{
			if(m_column >= 0 && m_order != SortOrder.None)
			{
				m_list.Sort();
			}
		}

		public void Sort(int column, SortOrder order)
		{
			m_column = column;
			m_order = order;
			if(column < 0 || order == SortOrder.None)
			{
				m_list.ListViewItemSorter = null;
				return;
			}
			Type type = (Type)m_comparerTypes[column];
			if(type == null)
			{
				type = typeof(ListViewTextSort);
			}
			m_list.ListViewItemSorter = (IComparer)Activator.CreateInstance(type, new object[] { column, order == SortOrder.Ascending });
			m_list.Sort();
		}

		private void OnColumnClick(object sender, ColumnClickEventArgs e)
		{
			SortOrder order = SortOrder.Ascending;
			if(e.Column == m_column && m_order == SortOrder.Ascending)
			{
				order = SortOrder.Descending;
			}
			Sort(e.Column, order);
		}
	}

	/// <summary>
	/// Compares the column as dates; a text that is no date compares as text.
	/// </summary>
	public class ListViewDateSort : ListViewTextSort
	{
		public ListViewDateSort(int sortColumn, bool ascending) : base(sortColumn, ascending)
		{
		}

		protected override int OnCompare(string lhs, string rhs)
		{
			DateTime a, b;
			if(DateTime.TryParse(lhs, out a) && DateTime.TryParse(rhs, out b))
			{
				return a.CompareTo(b);
			}
			return base.OnCompare(lhs, rhs);
		}
	}
}
