/*
 * Checks the ButtonArray game grid through its public members. NewBoard builds an 8-by-10 board in
 * which no two side-by-side or stacked tiles share a Tag2 colour, and each test then edits single
 * tiles to make groups. Tap turns a row and column into form coordinates for
 * ClickButtonFromFormXY. Parallel runs are switched off for the assembly, so tests that open forms
 * or touch the registry and files never overlap.
 */
using System;
using System.Windows.Forms;
using EvleTro;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EvleTro.Tests
{
	public class ButtonArrayTests
	{
		/// <summary>
		/// Stays -1 until the first ButtonClicked event, and each event overwrites it with the
		/// count the board reports.
		/// </summary>
		private int iRemoved = -1;

		/// <summary>
		/// The 8x10 grid as CFDudeWMS lays it out, coloured so that no two neighbours match.
		/// </summary>
		private ButtonArray NewBoard()
		{
			ButtonArray oBoard = new ButtonArray(new Form());
			oBoard.Top = 37;
			oBoard.Left = 18;
			oBoard.Rows = 8;
			oBoard.Cols = 10;
			oBoard.ButtonClicked += delegate(object sender, EventArgs e, int iSelectedRemoved) { iRemoved = iSelectedRemoved; };
			oBoard.RefreshMain += delegate(object sender, EventArgs e) { };
			for (int i = 0; i < 80; i++)
			{
				// Tile i sits at row i/10, column i%10 and gets 1 + (column + 2*row) % 4, so a
				// step sideways shifts the value by 1 and a step down by 2, never back to the same
				// value; for example tile 0 gets 1, tile 1 gets 2 and tile 10 gets 3.
				oBoard.AddNewButton().Tag2 = 1 + (i % 10 + 2 * (i / 10)) % 4;
			}
			return oBoard;
		}

		private static void Tap(ButtonArray oBoard, int iRow, int iCol)
		{
			// Cells are taken as 21 pixels apart from Left and Top, and the extra 10 aims at a
			// cell's centre; row 7, column 0 gives (28, 194).
			oBoard.ClickButtonFromFormXY(oBoard.Left + iCol * 21 + 10, oBoard.Top + iRow * 21 + 10);
		}

		[Fact]
		public void TapSelectsGroupAndSecondTapPopsIt()
		{
			ButtonArray oBoard = NewBoard();
			// Tiles 60 and 70 are the bottom two of column 0, so this makes the board's only
			// group.
			oBoard[70].Tag2 = oBoard[60].Tag2;
			// Column 0 is recorded before the pop so the fall can be checked afterwards.
			int[] iColumn = new int[8];
			for (int iRow = 0; iRow < 8; iRow++)
			{
				iColumn[iRow] = oBoard[iRow * 10].Tag2;
			}

			// Taps in the margins left and right of the grid select nothing.
			Tap(oBoard, 1, -1);
			Tap(oBoard, 0, 10);
			Assert.Equal(0, oBoard.SelectedCount());

			Tap(oBoard, 7, 0);
			Assert.Equal(0, iRemoved);
			Assert.Equal(2, oBoard.SelectedCount());
			Assert.True(oBoard[60].Selected && oBoard[70].Selected);

			// A tap on an already selected group removes it, and the two emptied top cells read 0.
			Tap(oBoard, 7, 0);
			Assert.Equal(2, iRemoved);
			Assert.Equal(0, oBoard[0].Tag2);
			Assert.Equal(0, oBoard[10].Tag2);
			for (int iRow = 2; iRow < 8; iRow++)
			{
				Assert.Equal(iColumn[iRow - 2], oBoard[iRow * 10].Tag2);
			}
		}

		[Fact]
		public void GameIsOverWithoutMatchingNeighboursAndClearedOnlyWhenEmpty()
		{
			ButtonArray oBoard = NewBoard();
			Assert.True(oBoard.IsGameOver());
			Assert.False(oBoard.DidClearScreen());

			// Tile 9 ends row 0 and tile 10 starts row 1, so equal values across that wrap are not
			// neighbours.
			oBoard[10].Tag2 = oBoard[9].Tag2;
			Assert.True(oBoard.IsGameOver());
			oBoard[11].Tag2 = oBoard[12].Tag2;
			Assert.False(oBoard.IsGameOver());

			foreach (GameImageButton oButton in oBoard)
			{
				oButton.Tag2 = 0;
			}
			Assert.True(oBoard.DidClearScreen());
		}
	}
}
