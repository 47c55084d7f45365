using System;
using System.Windows.Forms;

namespace _veltavo.org.util
{
    #region ListViewSorter Enum
    /// <summary>
    /// An enumeration representing the sorting type performed by the ListViewSorter
    /// </summary>
    public enum ListViewSortType { Text = 0, TextCaseInsensitive = 1, Date, Int32, Int64, DoubleSort, Unsorted, STRING = Text, DATETIME = Date }
    #endregion
}
