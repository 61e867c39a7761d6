/*
 * Column header that also records whether its column sorts ascending.
 */
using System.Windows.Forms;

namespace EvleTro
{
	public class ColHeader : System.Windows.Forms.ColumnHeader
	{
		public bool ascending;

		public ColHeader(string text,  int width, HorizontalAlignment align, bool asc)
		{
			this.Text = text;
			this.Width = width;
			TextAlign = align;
			ascending = asc;
		}
	}
}
