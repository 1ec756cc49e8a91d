using System;
using System.Windows.Forms;
using CommonUtils;

namespace ZaldeDex.Common
{
	/// <summary>
	/// This class is an implementation of the 'IComparer' interface.
	/// </summary>
	public class ListViewColumnSorter : System.Collections.IComparer
	{
		/// <summary>
		/// Specifies the column to be sorted
		/// </summary>
		private int columnToSort;
		/// <summary>
		/// Specifies the order in which to sort (i.e. 'Ascending').
		/// </summary>
		private SortOrder orderOfSort;
		/// <summary>
		/// Case insensitive comparer object
		/// </summary>
		private System.Collections.CaseInsensitiveComparer objectCompare;

		
		/// <summary>
		/// Class constructor.  Initializes various elements
		/// </summary>
		public ListViewColumnSorter()
		{
			// Initialize the column to '0'
			columnToSort = 0;
			
			// Initialize the sort order to 'none'
			orderOfSort = SortOrder.None;
			
			// Initialize the CaseInsensitiveComparer object
			objectCompare = new System.Collections.CaseInsensitiveComparer();
		}
		
		/// <summary>
		/// This method is inherited from the IComparer interface.  It compares the two objects passed using a case insensitive comparison.
		/// </summary>
		/// <param name="x">First object to be compared</param>
		/// <param name="y">Second object to be compared</param>
		/// <returns>The result of the comparison. "0" if equal, negative if 'x' is less than 'y' and positive if 'x' is greater than 'y'</returns>
		public int Compare(object x, object y)
		{
			int compareResult;
			ListViewItem listviewX, listviewY;
			
			// Cast the objects to be compared to ListViewItem objects
			listviewX = (ListViewItem) x;
			listviewY = (ListViewItem) y;
			
			// A row with fewer subitems than the sort column counts as equal to any other row.
			if (listviewX.SubItems.Count <= columnToSort || listviewY.SubItems.Count <= columnToSort)
				return 0;
			
			// Compare the two items
			compareResult = objectCompare.Compare(listviewX.SubItems[columnToSort].Text, listviewY.SubItems[columnToSort].Text);
			
			// Calculate correct return value based on object comparison
			if (orderOfSort == SortOrder.Ascending)
			{
				// Ascending sort is selected, return normal result of compare operation
				return compareResult;
			}
			else if (orderOfSort == SortOrder.Descending)
			{
				// Descending sort is selected, return negative result of compare operation
				return (-compareResult);
			}
			else
			{
				// Return '0' to indicate they are equal
				return 0;
			}
		}
		
		/// <summary>
		/// Gets or sets the number of the column to which to apply the sorting operation (Defaults to '0').
		/// </summary>
		public int SortColumn
		{
			set
			{
				columnToSort = value;
			}
			get
			{
				return columnToSort;
			}
		}
		
		/// <summary>
		/// Gets or sets the order of sorting to apply (for example, 'Ascending' or 'Descending').
		/// </summary>
		public SortOrder Order
		{
			set
			{
				orderOfSort = value;
			}
			get
			{
				return orderOfSort;
			}
		}

        /// <summary>
        /// This method acts as an example of how to set ListViewColumnSorter into sorting mode.
        /// </summary>
        public void ColumnClickHook(object sender, ColumnClickEventArgs e)
        {
            ListView clickedListView = sender as ListView;
            // The assert only fires in debug builds. Release builds return without sorting.
            System.Diagnostics.Debug.Assert(clickedListView != null);
            if (clickedListView == null)
                return;

            // Perform the sort with these new sort options.
            if (e.Column == SortColumn)
            {
                // Reverse the current sort direction for this column.
                if (Order == SortOrder.Ascending)
                {
                    Order = SortOrder.Descending;
                }
                else
                {
                    Order = SortOrder.Ascending;
                }
            }
            else
            {
                // Set the column number that is to be sorted; default to ascending.
                SortColumn = e.Column;
                Order = SortOrder.Ascending;
            }

            // Header arrows are updated before the items are re-sorted.
            SetListViewHeaderTexts(clickedListView);

            // Perform the sort with these new sort options.
            clickedListView.Sort();
        }

        private void SetListViewHeaderTexts(ListView listView)
        {
            SetListViewHeaderTexts(listView, columnToSort, orderOfSort);
        }

        public static void SetListViewHeaderTexts(ListView listView, int sortColumn, SortOrder sortOrder)
        {
            string delimiter = " ";
            // Indexed by SortOrder: None 0, Ascending 1, Descending 2 map to no prefix, up arrow,
            // down arrow. Each arrow prefix is two characters long, arrow plus space.
            string[] arrows = new string[] { string.Empty, '\u2191' + delimiter, '\u2193' + delimiter
            }; //up, down

            String currentColumnText;
            for (int i = 0; i < listView.Columns.Count; i++)
            {
                currentColumnText = listView.Columns[i].Text;
                // Removes the two-character prefix added earlier. A column title that itself
                // starts with an arrow would lose its first two characters too.
                if (currentColumnText.Length >= 2 && (currentColumnText[0] == '\u2191' || currentColumnText[0] == '\u2193'))
                {
                    currentColumnText = currentColumnText.Remove(0, 2);
                    listView.Columns[i].Text = currentColumnText;
                }
            }

            // sortColumn must be a valid column index, or this throws ArgumentOutOfRangeException.
            listView.Columns[sortColumn].Text = arrows[(int)sortOrder] + listView.Columns[sortColumn].Text;
        }

        /// <summary>
        /// Shortcut to link a ListView control with this class.
        /// </summary>
        /// <param name="listView"></param>
        /// <returns></returns>
        public static ListViewColumnSorter CreateAndLinkTo(ListView listView)
        {
            // A null list throws ArgumentNullException with no parameter name.
            if (listView != null)
            {
                ListViewColumnSorter columnSorter = new ListViewColumnSorter();
                // The new sorter starts with Order None, so Compare returns 0 until a column is
                // clicked.
                listView.ListViewItemSorter = columnSorter;

                listView.ColumnClick += new ColumnClickEventHandler(columnSorter.ColumnClickHook);

                return columnSorter;
            }
            else
                throw new ArgumentNullException();
        }
	}
}
