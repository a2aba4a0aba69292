using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CalvoZo
{
    /// <summary>
    /// Performs sorting when the user clicks on a column header of a ListView.
    /// </summary>
    public class ListViewColumnSorter : IComparer, IComparer<ListViewItem>
    {
        private ColumnClickEventHandler ColumnClickHandler;
        private int m_CurrentColumn;

        // Determines direction to sort by
        private SortOrder m_Order = SortOrder.Descending;
        private ListView m_ListView;
        
        public SortOrder Order
        {
            get { return m_Order; }
            set { m_Order = value; }
        }

        public int CurrentColumn
        {
            get { return m_CurrentColumn; }
            set
            {
                // Selecting the same column again toggles the direction; a new column starts
                // Descending.
                if (m_CurrentColumn == value)
                {
                    if (m_Order == SortOrder.Ascending)
                    {
                        m_Order = SortOrder.Descending;
                    }
                    else
                    {
                        m_Order = SortOrder.Ascending;
                    }
                }
                else
                {
                    m_Order = SortOrder.Descending;
                }

                m_CurrentColumn = value;
            }
        }

        public ListView ListView
        {
            get { return m_ListView; }
            set { HookListViewEvents(value); }
        }

        public ListViewColumnSorter(ListView parent)
        {
            ColumnClickHandler = new ColumnClickEventHandler(ColumnClicked);
            ListView = parent;
        }

        public int Compare(ListViewItem x, ListViewItem y)
        {
            // A current column index beyond an item's subitems throws here.
            string X_Text = x.SubItems[this.CurrentColumn].Text;
            string Y_Text = y.SubItems[this.CurrentColumn].Text;

            int CompareValue = 0;
            int X_Int, Y_Int;
            DateTime X_Date, Y_Date;
            double X_Double, Y_Double;

            // Integers are tried before doubles and dates; a mixed pair such as "5" and "abc"
            // falls through to text comparison, so ordering can be inconsistent across mixed
            // columns.
            if ((int.TryParse(X_Text, out X_Int) && int.TryParse(Y_Text, out Y_Int)))
            {
                // If both sides are integers, do a numeric sort
                CompareValue = (X_Int > Y_Int) ? 1 : ((X_Int == Y_Int /*EQUALITY OK in int*/) ? 0 : -1);
            }
            else if (double.TryParse(X_Text, System.Globalization.NumberStyles.Float, null, out X_Double) && double.TryParse(Y_Text, System.Globalization.NumberStyles.Float, null, out Y_Double))
            {
                // If both sides are doubles, do a numeric sort
                CompareValue = (X_Double > Y_Double) ? 1 : ((X_Double == Y_Double) ? 0 : -1);
            }
            else if ((DateTime.TryParse(X_Text, out X_Date) && DateTime.TryParse(Y_Text, out Y_Date)))
            {
                // If they are dates, do a date sort
                CompareValue = (X_Date > Y_Date) ? 1 : ((X_Date == Y_Date) ? 0 : -1);
            }
            else
            {
                // If they don't fit any of the above categories, sort them alphabetically
                CompareValue = String.Compare(X_Text, Y_Text);
            }
            
            // Descending is applied by negating the result, so any order other than Ascending
            // sorts in reverse.
            return CompareValue * ((Order == SortOrder.Ascending) ? 1 : -1);
        }

        private void HookListViewEvents(ListView parent)
        {
            // If we've already created the ListView, detach events
            if (m_ListView != null)
            {
                m_ListView.ColumnClick -= this.ColumnClickHandler;
            }

            m_ListView = parent;
            // Attaching a list view resets the column to 0 without touching the sort order.
            m_CurrentColumn = 0;

            if (m_ListView != null)
            {
                m_ListView.ColumnClick += this.ColumnClickHandler;
            }
        }

        private void ColumnClicked(object sender, ColumnClickEventArgs e)
        {
            this.CurrentColumn = e.Column;
            // Sort only uses this comparer if it has been assigned as the list view's
            // ListViewItemSorter.
            m_ListView.Sort();
        }

        /// <summary>
        /// This method is inherited from the IComparer interface.  It compares the two objects passed by the text of the current column.
        /// </summary>
        /// <param name="x">First object to be compared</param>
        /// <param name="y">Second object to be compared</param>
        /// <returns>The result of the comparison. "0" if equal, negative if 'x' is less than 'y' and positive if 'x' is greater than 'y'</returns>
        public int Compare(object x, object y) {
            ListViewItem X = (ListViewItem)x;
            ListViewItem Y = (ListViewItem)y;

            string X_Text = X.SubItems[this.CurrentColumn].Text;
            string Y_Text = Y.SubItems[this.CurrentColumn].Text;

            int CompareValue = 0; 
            int X_Int, Y_Int;
            DateTime X_Date, Y_Date;
            double X_Double, Y_Double;

            if ((int.TryParse(X_Text, out X_Int) && int.TryParse(Y_Text, out Y_Int)))
            {
                // If both sides are integers, do a numeric sort
                CompareValue = (X_Int > Y_Int) ? 1 : ((X_Int == Y_Int /*EQUALITY OK in int*/) ? 0 : -1);
            }
            else if (double.TryParse(X_Text, System.Globalization.NumberStyles.Float, null, out X_Double) && double.TryParse(Y_Text, System.Globalization.NumberStyles.Float, null, out Y_Double))
            {
                // If both sides are doubles, do a numeric sort
                CompareValue = (X_Double > Y_Double) ? 1 : ((X_Double == Y_Double) ? 0 : -1);
            }
            else if ((DateTime.TryParse(X_Text, out X_Date) && DateTime.TryParse(Y_Text, out Y_Date)))
            {
                // If they are dates, do a date sort
                CompareValue = (X_Date > Y_Date) ? 1 : ((X_Date == Y_Date) ? 0 : -1);
            }
            else
            {
                // If they don't fit any of the above categories, sort them alphabetically
                CompareValue = String.Compare(X_Text, Y_Text);
            }

            return CompareValue * ((Order == SortOrder.Ascending) ? 1 : -1);
        }
   }
}
