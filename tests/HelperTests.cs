/*
 * Covers three helpers: the ClipBoardTextBox context menu, SortWrapper ordering for ListView
 * columns and the CFDudeResource lookups. The clipboard test shows a real form and pumps messages,
 * because cut and paste only land after keystrokes are handled. Sorted performs a column sort
 * without a ListView by wrapping each item with the column index and sorting with that column's
 * ascending flag.
 */
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using EvleTro;
using Xunit;

namespace EvleTro.Tests
{
	public class HelperTests
	{
		[Fact]
		public void MenuCutAndPasteMoveTheText()
		{
			Form oForm = new Form();
			ClipBoardTextBox oBox = new ClipBoardTextBox();
			Button oOther = new Button();
			oForm.Controls.Add(oBox);
			oForm.Controls.Add(oOther);
			bool bGotFocus = false;
			bool bLostFocus = false;
			oBox.GotFocus += delegate { bGotFocus = true; };
			oBox.LostFocus += delegate { bLostFocus = true; };
			oForm.Show();
			oForm.Activate();
			oBox.Text = "LoliPop";
			oBox.Focus();
			// Selecting everything makes Cut take the whole text.
			oBox.SelectAll();
			// The menu is opened with the pointer on the box, where X sends the keystrokes.
			Cursor.Position = oBox.PointToScreen(new Point(5, 5));
			oBox.CutItem.PerformClick();
			GameTests.Pump(delegate { return oBox.Text == ""; });
			Assert.Equal("", oBox.Text);

			oBox.PasteItem.PerformClick();
			GameTests.Pump(delegate { return oBox.Text == "LoliPop"; });
			// Moving focus away before closing is what raises LostFocus on the box.
			oOther.Focus();
			oForm.Close();
			Assert.Equal("LoliPop", oBox.Text);
			Assert.True(bGotFocus && bLostFocus);
		}

		private static string[] Sorted(ListView oList, int iColumn)
		{
			ArrayList oRows = new ArrayList();
			foreach (ListViewItem oItem in oList.Items)
			{
				oRows.Add(new SortWrapper(oItem, iColumn));
			}
			// The direction comes from the ColHeader, so changing ascending on the header reverses
			// the next sort.
			oRows.Sort(new SortWrapper.SortComparer(((ColHeader) oList.Columns[iColumn]).ascending));
			string[] sTexts = new string[oRows.Count];
			for (int i = 0; i < sTexts.Length; i++)
			{
				// Text is read back to show the wrapped values come out unchanged.
				sTexts[i] = ((SortWrapper) oRows[i]).Text;
			}
			return sTexts;
		}

		[Fact]
		public void SortComparerOrdersByNumberOrTextAndKeepsTheTexts()
		{
			ListView oList = new ListView();
			ColHeader oName = new ColHeader("Name", 80, HorizontalAlignment.Left, true);
			ColHeader oSize = new ColHeader("Size", 60, HorizontalAlignment.Right, true);
			oList.Columns.Add(oName);
			oList.Columns.Add(oSize);
			oList.Items.Add(new ListViewItem(new string[] { "pear", "1,024 KB" }));
			oList.Items.Add(new ListViewItem(new string[] { "apple", "3 MB" }));
			oList.Items.Add(new ListViewItem(new string[] { "fig", "512 Bytes" }));

			// Size texts order by their number with units ignored: 3, 512 and 1,024 read as 1024.
			Assert.Equal(new string[] { "3 MB", "512 Bytes", "1,024 KB" }, Sorted(oList, 1));
			oSize.ascending = false;
			Assert.Equal(new string[] { "1,024 KB", "512 Bytes", "3 MB" }, Sorted(oList, 1));
			Assert.Equal(new string[] { "apple", "fig", "pear" }, Sorted(oList, 0));

			// A text that is no number is compared as text, and every text stays as it was.
			oList.Items.Insert(0, new ListViewItem(new string[] { "kiwi", "n/a" }));
			// In this descending sort the non-numeric "n/a" comes ahead of all the numeric texts.
			Assert.Equal(new string[] { "n/a", "1,024 KB", "512 Bytes", "3 MB" }, Sorted(oList, 1));
		}

		[Fact]
		public void ResourcesGiveBitmapsByExactType()
		{
			Assembly oGame = typeof(CFDudeWMS).Assembly;
			Bitmap oTile = CFDudeResource.ReadBitmapResource(oGame, "Pics", "Red");
			Assert.Equal(17, oTile.Width);
			Assert.Null(CFDudeResource.ReadBitmapResource(oGame, "Pics", "Orange"));
			// Both lookups give null, one for a missing name and one for an icon asked under a
			// bitmap's name, so a match needs the right name and type.
			Assert.Null(CFDudeResource.ReadIconResource(oGame, "Pics", "Red"));
		}
	}
}
