/*
 * Pairs a ListViewItem with a column index so items can be sorted by that column's text.
 * SortComparer compares two wrappers as numbers when both texts are numeric once the KB, MB and
 * Bytes suffixes and commas are removed, and as strings otherwise, reversing the order when the
 * sort is not ascending.
 */
using System;
using System.Windows.Forms;
using System.Collections;

namespace EvleTro
{
	public class SortWrapper
	{
		/// <summary>
		/// Index into SubItems; index 0 is the item's own text.
		/// </summary>
		internal ListViewItem sortItem;
		internal int sortColumn;

		public SortWrapper(ListViewItem Item, int iColumn)
		{
			sortItem = Item;
			sortColumn = iColumn;
		}

		public string Text
		{
			get
			{
				return sortItem.SubItems[sortColumn].Text;
			}
		}

		public class SortComparer : IComparer
		{

			private bool ascending;

			public SortComparer(bool asc)
			{
				ascending = asc;
			}

			public int Compare(Object x, Object y)
			{
				SortWrapper xItem = (SortWrapper)x;
				SortWrapper yItem = (SortWrapper)y;
				string s1 = xItem.sortItem.SubItems[xItem.sortColumn].Text;
				string s2 = yItem.sortItem.SubItems[yItem.sortColumn].Text;
				// The suffixes and commas are removed in the items themselves, so "1,024 KB"
				// becomes "1024"; the original texts saved in s1 and s2 are written back before
				// either return.
				xItem.sortItem.SubItems[xItem.sortColumn].Text = xItem.sortItem.SubItems[xItem.sortColumn].Text.Replace(" KB","");
				xItem.sortItem.SubItems[xItem.sortColumn].Text = xItem.sortItem.SubItems[xItem.sortColumn].Text.Replace(" MB","");
				xItem.sortItem.SubItems[xItem.sortColumn].Text = xItem.sortItem.SubItems[xItem.sortColumn].Text.Replace(" Bytes","");
				xItem.sortItem.SubItems[xItem.sortColumn].Text = xItem.sortItem.SubItems[xItem.sortColumn].Text.Replace(",","");
				yItem.sortItem.SubItems[yItem.sortColumn].Text = yItem.sortItem.SubItems[yItem.sortColumn].Text.Replace(" KB","");
				yItem.sortItem.SubItems[yItem.sortColumn].Text = yItem.sortItem.SubItems[yItem.sortColumn].Text.Replace(" MB","");
				yItem.sortItem.SubItems[yItem.sortColumn].Text = yItem.sortItem.SubItems[yItem.sortColumn].Text.Replace(" Bytes","");
				yItem.sortItem.SubItems[yItem.sortColumn].Text = yItem.sortItem.SubItems[yItem.sortColumn].Text.Replace(",","");
			
	
				// Both texts are parsed as double only when both are numeric.
				if (Microsoft.VisualBasic.Information.IsNumeric(xItem.sortItem.SubItems[xItem.sortColumn].Text) && Microsoft.VisualBasic.Information.IsNumeric(yItem.sortItem.SubItems[yItem.sortColumn].Text)) 
				{
					double d1 = Double.Parse(xItem.sortItem.SubItems[xItem.sortColumn].Text);
					double d2 = Double.Parse(yItem.sortItem.SubItems[yItem.sortColumn].Text);
					yItem.sortItem.SubItems[yItem.sortColumn].Text = s2;
					xItem.sortItem.SubItems[xItem.sortColumn].Text = s1;

					// Multiplying by -1 reverses the order for a descending sort.
					return d1.CompareTo(d2) * ((ascending)? 1: -1);
				}
				else
				{
				    //Else, sort alphabetically
				    //Do an ascending sort based on the column text.
					string s3 = xItem.sortItem.SubItems[xItem.sortColumn].Text;
					string s4 = yItem.sortItem.SubItems[yItem.sortColumn].Text;
					yItem.sortItem.SubItems[yItem.sortColumn].Text = s2;
					xItem.sortItem.SubItems[xItem.sortColumn].Text = s1;

					// s3 and s4 hold the stripped texts, so strings are compared without their
					// suffixes and commas.
					return s3.CompareTo(s4) * ((ascending)? 1: -1); 
				}

			} // end Compare

		} // end SortComparer

	} // End SortWrapper

}
