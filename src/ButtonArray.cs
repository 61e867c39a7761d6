/*
 * Models a grid of game cells as a flat list of GameImageButton objects laid out row by row, where
 * each button's Tag is its list index and Tag2 is its content, with 0 meaning empty. A click in
 * form coordinates is mapped to a cell. It then either flood-selects the connected group of equal
 * cells, or, if the clicked cell is already in a selection of two or more, removes that group,
 * lets cells above fall into the gaps and shifts columns left into empty bottom cells. Cols must
 * be set before layout or clicks, since every index calculation divides or offsets by it. Results
 * go out through the ButtonClicked and RefreshMain events.
 */
using System;
using System.Drawing;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Reflection;

namespace EvleTro {
	public class ButtonArray : System.Collections.CollectionBase {
		public event MyClickEventHandler ButtonClicked;
		public event MyEventHandler RefreshMain;
		private readonly Form HostForm;
		private int iTop;
		private int iLeft;
		private int iCols;
		private int iRows;
		/// <summary>
		/// Counts the cells marked by SelectStuff; only DeselectAll resets it.
		/// </summary>
		private int iSelectedCount;
		private bool bSoundActive = true;
		private Image[] Images = new Image[5];
		private Sound sndPOP;

		/// <summary>
		/// Returns one of the five loaded bitmaps; any index outside 0 to 4 falls back to the blank
		/// image at index 0.
		/// </summary>
		public Image Image(int iIndex) {
			if (iIndex>=0 && iIndex<=4) {
				return Images[iIndex];			
			} else {
				return Images[0];
			}
		}
		protected virtual void OnRefreshMain(EventArgs e) {
			RefreshMain(this, e);
		}

		/// <summary>
		/// Raises ButtonClicked with the number of cells just removed, or 0 when a click only
		/// changed the selection.
		/// </summary>
		protected virtual void OnDataUpdated(EventArgs e, int iSelectedRemoved) {
			ButtonClicked(this, e, iSelectedRemoved);
		}

		public ButtonArray(Form host) {
			HostForm = host;
			Images[0] = CFDudeResource.ReadBitmapResource(GetType().Assembly, "Pics", "Blank");
			Images[1] = CFDudeResource.ReadBitmapResource(GetType().Assembly, "Pics", "Red");
			Images[2] = CFDudeResource.ReadBitmapResource(GetType().Assembly, "Pics", "Yellow");
			Images[3] = CFDudeResource.ReadBitmapResource(GetType().Assembly, "Pics", "Green");
			Images[4] = CFDudeResource.ReadBitmapResource(GetType().Assembly, "Pics", "Purple");
			// Pop.Wav is looked up beside the program's main module, not among the embedded
			// resources the bitmaps come from.
			string sPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);
		   	string sPopFile = sPath + @"\Pop.Wav";
			sndPOP = new Sound(sPopFile);
		}

		public GameImageButton this[int Index] {
			get {
				return ((GameImageButton) (List[Index]));
			}
		}

		public int Top {
			get {
				return iTop;
			}
			set {
				iTop = value;
			}
		}

		public bool SoundActive {
			get {
				return bSoundActive;
			}
			set {
				bSoundActive = value;
			}
		}
		
		public int Left {
			get {
				return iLeft;
			}
			set {
				iLeft = value;
			}
		}

		public int Rows {
			get {
				return iRows;
			}
			set {
				iRows = value;
			}
		}

		public int Cols {
			get {
				return iCols;
			}
			set {
				iCols = value;
			}
		}

		public void Refresh() {
			int iRow; int iCol;
			foreach (GameImageButton oObject in List) {
				// Converts the list position back to grid coordinates; with Cols 10, Tag 23 gives
				// row 2 and column 3, so the button sits two heights below Top and three widths
				// right of Left.
				iRow = oObject.Tag / iCols;
				iCol = oObject.Tag - (iRow * iCols);
				oObject.Top = Top + (iRow * oObject.Height);
				oObject.Left = Left + (iCol * oObject.Width);
			}		
		}

		public GameImageButton AddNewButton() {
			GameImageButton oNewButton = new GameImageButton();
			List.Add(oNewButton);
			// Tags equal list positions because buttons are only appended here; every grid routine
			// indexes List by Tag and depends on this.
			oNewButton.Tag = Count - 1;
			return oNewButton;
		}

		/// <summary>
		/// Drops only the last-added button, which keeps the rule that tags equal list positions.
		/// </summary>
		public void Remove() {
			if (Count > 0) {
				List.RemoveAt(Count - 1);
			}
		}

		public void ClickButtonFromFormXY(int iX, int iY) {
			try {
				// Maps pixels to a 1-based column and row assuming 21-pixel cells; with Left 10
				// and iX 50, (50 - 10 + 21) / 21 gives column 2.
				int iCol = (iX - Left + 21) / 21;
				int iRow = (iY - Top + 21) / 21;
				if (iCol < 1 || iCol > Cols) {
					throw new ArgumentOutOfRangeException("iX");
				}
				// Equals (iRow - 1) * Cols + (iCol - 1); with Cols 10, row 3 and column 2 give
				// index 21. A row beyond the list makes List throw, and the empty catch absorbs
				// it.
				int iButtonIndex = (iRow * Cols) - Cols + iCol-1;
				GameImageButton oClick = (GameImageButton) List[iButtonIndex];
				if (oClick.Tag2 > 0) {
					// A second click on a selected group of at least two removes it; any other
					// click on an occupied cell starts a fresh selection from that cell.
					if (oClick.Selected && SelectedCount()>1) {
						if (bSoundActive) {
							sndPOP.Play();
						}
						// The count is read before RemoveSelected, because the event reports how
						// many cells went away.
						int iRem = SelectedCount();
						RemoveSelected();
						EventArgs e = new EventArgs();
						OnDataUpdated(e, iRem);
						Refresh();
					} else {
						DeselectAll();
						SelectStuff(oClick.Tag);
						EventArgs e = new EventArgs();
						OnDataUpdated(e, 0);
					}
				}
			}
			catch {
			}
			// RefreshMain fires after every click, including clicks on empty cells or outside the
			// grid.
			EventArgs ee = new EventArgs();
			OnRefreshMain(ee);
		}

		private void RemoveSelected() {
			try {
				// Clearing each selected cell and calling RemoveAbove pulls its column down by
				// one, so the cells stacked above fall into the gap.
				foreach (GameImageButton oButton in List) {
					if (oButton.Selected) {
						oButton.Selected = false;
						oButton.Tag2 = 0;
						RemoveAbove(oButton.Tag);
					}
				}

				// Repeats Cols times so several empty columns can be closed, one shift left per
				// pass; each pass looks along the bottom row for cells left empty after the fall.
				for (int iHMoveAttempts = 0; iHMoveAttempts<Cols; iHMoveAttempts++) {
					for (int iBottomIndex = List.Count - Cols; iBottomIndex < List.Count-1; iBottomIndex++) {
						GameImageButton oButton = (GameImageButton) List[iBottomIndex];
						if (oButton.Tag2 == 0 && oButton.Tag<List.Count) {
							MoveFromRight(oButton.Tag);
						}
					}
				}
			}
			catch (Exception e) {
				MessageBox.Show(e.Message);
			}
		}

		/// <summary>
		/// Shifts a column left by one: the cell takes its right neighbour's content, that
		/// neighbour is emptied, and the step repeats one row up until the top row.
		/// </summary>
		private void MoveFromRight(int iTagToShift) {
			GameImageButton oButtonToShift = (GameImageButton) List[iTagToShift];
			GameImageButton oButtonToShiftFrom = (GameImageButton) List[oButtonToShift.Tag + 1];
			oButtonToShift.Tag2 = oButtonToShiftFrom.Tag2;
			oButtonToShiftFrom.Tag2 = 0;
			if (oButtonToShiftFrom.Tag - Cols >= 0) {
				MoveFromRight(oButtonToShift.Tag - Cols);
			}
		}

		/// <summary>
		/// Copies the cell above into this one and recurses upward, stopping at the top row or at
		/// the first empty cell above; with Cols 10, clearing cell 25 pulls 15 into 25, then 5 into
		/// 15.
		/// </summary>
		private void RemoveAbove(int iTagToRemove) {
			GameImageButton oButtonToRemove = (GameImageButton) List[iTagToRemove];
			if ((oButtonToRemove.Tag - Cols) >= 0) {
				GameImageButton oButtonToRemoveFrom = (GameImageButton) List[oButtonToRemove.Tag - Cols];
				if (oButtonToRemoveFrom.Tag2!=0) {
					oButtonToRemove.Tag2 = oButtonToRemoveFrom.Tag2;
					oButtonToRemoveFrom.Tag2=0;
					RemoveAbove(oButtonToRemoveFrom.Tag);
				}
			}
		}

		public int SelectedCount() {
			return iSelectedCount;
		}

		private void DeselectAll() {
			foreach (GameImageButton oButton in List) {
				if (oButton.Selected) {
					oButton.Selected = false;
				}
			}
			iSelectedCount = 0;
		}

		/// <summary>
		/// Recursive flood fill that marks this cell, then visits its left, right, upper and lower
		/// neighbours holding the same Tag2; the Selected check stops revisits, and the row
		/// comparison keeps left and right from wrapping across rows.
		/// </summary>
		private void SelectStuff(int iSelTag) {
			int iRow1, iRow2;
			GameImageButton oButton1 = (GameImageButton) List[iSelTag];
			oButton1.Selected = true;
			iSelectedCount++;
			if (iSelTag > 0) {
				GameImageButton oButton2 = (GameImageButton) List[iSelTag - 1];
				iRow1 = oButton1.Tag / iCols;
				iRow2 = oButton2.Tag / iCols;
				if (oButton2.Tag2 == oButton1.Tag2 && oButton2.Selected == false && iRow1 == iRow2) {
					SelectStuff(oButton2.Tag); 
				}
			}
			if (iSelTag < List.Count-1) {
				GameImageButton oButton2 = (GameImageButton) List[iSelTag + 1];
				iRow1 = oButton1.Tag / iCols;
				iRow2 = oButton2.Tag / iCols;
				if (oButton2.Tag2 == oButton1.Tag2 && oButton2.Selected == false && iRow1 == iRow2) {
					SelectStuff(oButton2.Tag);
				}
			}
			if (iSelTag - Cols >= 0) {
				GameImageButton oButton2 = (GameImageButton) List[iSelTag - Cols];
				if (oButton2.Tag2 == oButton1.Tag2 && oButton2.Selected == false) {
					SelectStuff(oButton2.Tag);
				}
			}
			if ((iSelTag + Cols) < List.Count) {
				GameImageButton oButton2 = (GameImageButton) List[iSelTag + Cols];
				if (oButton2.Tag2 == oButton1.Tag2 && oButton2.Selected == false) {
					SelectStuff(oButton2.Tag);
				}
			}
		}

		/// <summary>
		/// True when no cell holds a positive Tag2, and also when the list is empty.
		/// </summary>
		public bool DidClearScreen() {
			bool bFoundImageButton = false;
			foreach (GameImageButton oButton in List) {
				if (oButton.Tag2 > 0) {
					bFoundImageButton = true;
				}
			}
			return bFoundImageButton == false;
		}
		
		/// <summary>
		/// Returns true when no occupied cell has an orthogonal neighbour with the same Tag2, so no
		/// removable group of two or more is left; the loop breaks at the first matching pair.
		/// </summary>
		public bool IsGameOver() {
			int iRow1, iRow2;
			bool bGameNotOver = false;
			foreach (GameImageButton oButton1 in List) {
				if (oButton1.Tag2 > 0) {
					if (oButton1.Tag > 0) {
						GameImageButton oButton2 = (GameImageButton) List[oButton1.Tag - 1];
						iRow1 = oButton1.Tag / iCols;
						iRow2 = oButton2.Tag / iCols;
						if (oButton2.Tag2 == oButton1.Tag2 && iRow1==iRow2) {
							bGameNotOver = true;
							break;
						}
					}
					if (oButton1.Tag < List.Count-1 && bGameNotOver==false) {
						GameImageButton oButton2 = (GameImageButton) List[oButton1.Tag + 1];
						iRow1 = oButton1.Tag / iCols;
						iRow2 = oButton2.Tag / iCols;
						if (oButton2.Tag2 == oButton1.Tag2 && iRow1==iRow2) {
							bGameNotOver = true;
							break;
						}
					}
					if (oButton1.Tag - Cols>=0 && bGameNotOver==false) {
						GameImageButton oButton2 = (GameImageButton) List[oButton1.Tag - Cols];
						if (oButton2.Tag2 == oButton1.Tag2) {
							bGameNotOver = true;
							break;
						}
					}
					if (oButton1.Tag + Cols < List.Count && bGameNotOver == false) {
						GameImageButton oButton2 = (GameImageButton) List[oButton1.Tag + Cols];
						if (oButton2.Tag2 == oButton1.Tag2) {
							bGameNotOver = true;
							break;
						}
					}
				}				
			}			
			return bGameNotOver == false;
		}
	}
}
