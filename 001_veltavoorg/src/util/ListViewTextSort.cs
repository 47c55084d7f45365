using System;
using System.Collections;
using System.Windows.Forms;

namespace _veltavo.org.util
{
    public class ListViewTextSort : IComparer
    {
        private int m_column;
        private bool m_ascending;

        /// <remarks>
        /// Keep track of the column that we're sorting by and the sort order (asc/desc)
        /// </remarks>
        public ListViewTextSort(int sortColumn, bool ascending)
        {
            m_column = sortColumn;
            m_ascending = ascending;
        }

        /// <remarks>
        /// Compare the values to the store results. Calls the virtual method OnCompare
        /// to do the actual comparison of values. Override the method to change the way the
        /// comparison logic works.
        /// </remarks>
        public int Compare(object lhs, object rhs)
        {
            var lvi_a = lhs as ListViewItem;
            var lvi_b = rhs as ListViewItem;

            // Non-ListViewItem arguments compare as equal.
            if (lvi_a == null || lvi_b == null)
                return 0;

            ListViewItem.ListViewSubItemCollection content_a = lvi_a.SubItems;
            ListViewItem.ListViewSubItemCollection content_b = lvi_b.SubItems;

            // Items with fewer subitems than the column are treated as empty text.
            string sValueA = content_a.Count > m_column ? content_a[m_column].Text : string.Empty;
            string sValueB = content_b.Count > m_column ? content_b[m_column].Text : string.Empty;

            int result = 0;

            // An empty side is compared ordinally-by-CompareTo instead of OnCompare, so overrides
            // never see empty strings and empties sort first when ascending.
            if (sValueA.Length == 0 || sValueB.Length == 0)
            {
                result = sValueA.CompareTo(sValueB);
            }
            else
            {
                result = OnCompare(sValueA, sValueB);
            }

            if (!m_ascending)
            {
                // Descending order only negates the result, so equal items stay equal.
                result = -result;
            }

            return result;
        }

        protected virtual int OnCompare(string lhs, string rhs)
        {
            return string.Compare(lhs, rhs, false);
        }
    }
}
