/*
 * A ListView that draws with double buffering and skips background erasing to reduce flicker. It
 * hands all column sorting to a ListViewSortManager bound to it. The overloads that take a
 * ColumnHeader turn it into an index with Columns.IndexOf before passing it on.
 */
using System;
using System.Windows.Forms;

namespace _veltavo.org.util
{
	/// <summary>
	/// Summary description for ListViewEx.
	/// </summary>
	public class ListViewEx : ListView
	{
		private ListViewSortManager	  m_sortMgr;

		public ListViewEx()
			: base()
		{
			// Force double buffering (supposedly this improves repaint performance)
			SetStyle(ControlStyles.ResizeRedraw |
				ControlStyles.AllPaintingInWmPaint |
				ControlStyles.DoubleBuffer,
				true);

			// Without this style OnNotifyMessage is not called, so the filter below would never
			// run.
			SetStyle(ControlStyles.EnableNotifyMessage, true);

			m_sortMgr = new ListViewSortManager(this);
		}

		public void SetColumnComparerType(int column, Type comparerType)
		{
			m_sortMgr.SetColumnComparerType(column, comparerType);
		}
		public void InitializeColumnSorting() {
			m_sortMgr.init();
		}
		public void SetColumnComparerType(ColumnHeader column, ListViewSortType comparerType)
		{
			// IndexOf gives -1 for a header not in this list, and that value is passed on
			// unchanged.
			int columnIndex = Columns.IndexOf(column);
			m_sortMgr.SetColumnComparerType(columnIndex, comparerType);
		}

		public void Sort()
		{
			m_sortMgr.Sort();
		}

		public void Sort(int column, SortOrder order)
		{
			m_sortMgr.Sort(column, order);
		}
		

		public void Sort(ColumnHeader column, SortOrder order)
		{
			int columnIndex = Columns.IndexOf(column);
			m_sortMgr.Sort(columnIndex, order);
		}

		protected override void OnNotifyMessage(Message m)
		{//Filter out the WM_ERASEBKGND message
			if(m.Msg != 0x14)
				base.OnNotifyMessage(m);
		}

		/// <summary>
		/// Left empty so no background is painted, leaving the double-buffered paint to cover the
		/// whole area.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs pea)
		{
		}

		protected override void OnPaint(PaintEventArgs pea)
		{
			base.OnPaint(pea);
		}
	}
}
