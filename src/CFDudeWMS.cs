/*
 * Hosts a board game on a form. A ButtonArray of 8 by 10 image buttons is drawn by this form onto
 * an offscreen bitmap, and mouse presses are passed on to the array. The array reports back
 * through ButtonClicked, which updates the score, and RefreshMain, which repaints and checks for
 * the end of the game. MyData holds the high-score table, which is checked when a game ends and
 * written out when the form closes, and clsSettings keeps the sound toggle between runs. Painting
 * redraws only buttons marked Dirty, so the offscreen bitmap carries earlier frames from one paint
 * to the next.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

namespace EvleTro
{
	public class CFDudeWMS : System.Windows.Forms.Form
	{
		/// <summary>
		/// Created once, at the client size, on the first paint; later paints draw over the
		/// previous frame rather than starting from a blank one.
		/// </summary>
		Bitmap m_bmpOffscreen;
		ButtonArray MyControlArray;
		/// <summary>
		/// True while OnPaint runs; OnMouseDown ignores presses while it is set.
		/// </summary>
		bool bBusy = false;
		Bitmap MyBackImage;
		/// <summary>
		/// The header image is drawn only on the first paint, when this is true; after that only
		/// button cells and the score box are redrawn.
		/// </summary>
		bool bHeaderDirty = true;
		bool bGameOver = false;
		/// <summary>
		/// The loading text is drawn on the first paint only.
		/// </summary>
		bool bShowSplash = true;
		clsSettings MySettings;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem mnuFile;
		private System.Windows.Forms.MenuItem mnuNew;
		private System.Windows.Forms.MenuItem mnuHigh;
		private System.Windows.Forms.MenuItem mnuSounds;
		MyData mdStore;
		/// <summary>
		/// Running score: NewGame resets it to 0 and Event_ButtonClicked and Event_RefreshMain add
		/// to it.
		/// </summary>
		int iTotal = 0;
		/// <summary>
		/// Value of the current selection, worked out in Event_ButtonClicked with the same formula
		/// as a removal.
		/// </summary>
		int iSelected;
		clsRegistration MyReg;

		public static int Main(string[] args) 
		{ 
			// The splash screen shows while the game form is built, and closes before the game runs.
			frmSplash oSplash = new frmSplash();
			oSplash.Show();
			oSplash.Refresh();
			CFDudeWMS oGame = new CFDudeWMS();
			oSplash.Close();
			// An expired trial leaves the form without a board, and the program ends.
			if (oGame.MyReg.bRegistered || oGame.MyReg.bTrialActive)
			{
				System.Windows.Forms.Application.Run(oGame); 
			}
			return 0; 
		} 

		/// <summary>
		/// Raised by the registration object when the trial ends. That happens inside its
		/// constructor, before this form subscribes, so Main does not run a form whose trial is over.
		/// </summary>
		void Event_TrialOver(object sender, System.EventArgs e)
		{
			this.Close();
		}

		public CFDudeWMS()
		{
			try
			{
				MyReg = new clsRegistration(415315,"LoliPop");
				MyReg.TrialOver += new MyEventHandler(Event_TrialOver);
				if (MyReg.bRegistered || MyReg.bTrialActive)
				{
					mdStore = new MyData();
					mdStore.NewGame += new MyEventHandler(Event_NewGame);
					MySettings = new clsSettings();
					this.ControlBox = true;
					this.MinimizeBox=false;
					this.ForeColor = Color.Black;
					MyBackImage = new System.Drawing.Bitmap(CFDudeResource.ReadBitmapResource(this.GetType().Assembly,"Pics","EvleTroHeader"));
					// Taking the header's pixel at (5,5) as the form color lets the cells erased
					// in OnPaint blend into the header.
					this.BackColor = MyBackImage.GetPixel(5,5);
					this.Closing += new System.ComponentModel.CancelEventHandler(Form_Closing);

					// ClearButtons uses Rows and Cols, so the grid size has to be set before it is
					// called.
					MyControlArray = new ButtonArray(this);
					MyControlArray.Top = 37;
					MyControlArray.Left= 18;
					MyControlArray.Rows = 8;
					MyControlArray.Cols = 10;
					MyControlArray.ButtonClicked+=new MyClickEventHandler(Event_ButtonClicked);
					MyControlArray.RefreshMain +=new MyEventHandler(Event_RefreshMain);
					this.Visible = true;
					ClearButtons();
					this.Refresh();
					this.mainMenu1 = new System.Windows.Forms.MainMenu();
					this.mnuFile = new System.Windows.Forms.MenuItem();
					this.mnuNew = new System.Windows.Forms.MenuItem();
					this.mnuHigh = new System.Windows.Forms.MenuItem();
					this.mnuSounds = new System.Windows.Forms.MenuItem();
					this.mnuFile.Text = "File";
					this.mnuNew.Text = "New Game";
					this.mnuNew.Click +=new EventHandler(mnuNew_Click);
					this.mnuHigh.Text = "High Scores";
					this.mnuHigh.Click +=new EventHandler(mnuHigh_Click);
					this.mnuSounds.Text = "Sounds";
					this.mnuSounds.Click +=new EventHandler(mnuSounds_Click);
					// The stored flag defaults to "1", so sound starts on when no setting has been
					// saved.
					if (MySettings.GetItem("SoundActive","1")=="1")
					{
						this.mnuSounds.Checked = true;
					}
					else
					{
						this.mnuSounds.Checked = false;
					}
					MyControlArray.SoundActive = this.mnuSounds.Checked;
					this.mnuFile.MenuItems.Add(this.mnuNew);
					this.mnuFile.MenuItems.Add(this.mnuHigh);
					this.mnuFile.MenuItems.Add(this.mnuSounds);
					this.mainMenu1.MenuItems.Add(this.mnuFile);
					this.Menu = this.mainMenu1;
					// NewGame gives each button its picture, so the buttons must exist before it
					// runs.
					NewGame();
					this.BringToFront();
				}
			}
			catch
			{
			}
		}

		void Event_NewGame(object sender, System.EventArgs e)
		{
			NewGame();
		}

		void Event_RefreshMain(object sender, System.EventArgs e)
		{
			this.Refresh();
			
			// RefreshMain fires after every change, and bGameOver makes the bonus and the score
			// form happen only once per game.
			if (MyControlArray.IsGameOver() && !bGameOver)
			{
				bGameOver = true;
				if (MyControlArray.DidClearScreen())
				{
					// Clearing the whole board earns a flat 1000 extra points.
					iTotal = iTotal + 1000;
				}
				this.Refresh();
				// The refreshed frame, with GAME OVER and the final score, stays visible for one
				// second before a score form opens.
				System.Threading.Thread.Sleep(1000);
				if (mdStore.IsItHighScore(iTotal))
				{
					Form oForm = new frmHighScore(mdStore,iTotal);
					oForm.Show();
				}
				else
				{
					Form oForm = new frmHighScoreList(mdStore,0);
					oForm.Show();
				}
			}
		}

		private void Form_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Scores live only in the DataSet until the form closes, when they are written to the
			// XML file.
			mdStore.WriteScore();
		}



		/// <summary>
		/// A positive count is the number of buttons just removed: two or more score 20 times the
		/// square, so 5 removed adds 20*5*5 = 500, and a single button scores nothing. Zero or less
		/// means the selection changed, and the same formula sets iSelected from SelectedCount.
		/// </summary>
		void Event_ButtonClicked(object sender, System.EventArgs e, int iSelectedRemoved)
		{
			if (iSelectedRemoved >0)
			{
				if (iSelectedRemoved > 1)
				{
					iTotal = iTotal + ((iSelectedRemoved * 20) * iSelectedRemoved);
				}
			}
			else
			{
				int iSel = MyControlArray.SelectedCount();
				if (iSel > 1)
				{
					iSelected = (iSel * 20) * iSel;
				}
				else
				{
					iSelected = 0;
				}
			}
		}

		private void ClearButtons()
		{
			for (int iVar = 0; iVar <= MyControlArray.Count; iVar++)
			{
				MyControlArray.Remove();
			}
			// Adds Rows*Cols buttons, 80 for the 8 by 10 board.
			for (int iVar = 0; iVar <= (MyControlArray.Rows * MyControlArray.Cols)-1; iVar++)
			{
				MyControlArray.AddNewButton();
			}
		}

		private void NewGame()
		{
			// Clearing the flag lets Event_RefreshMain detect the next game over.
			bGameOver = false;
			// One Random for the whole board, as instances made within one tick share a seed.
			Random  rnd = new Random();
			foreach(GameImageButton  button in MyControlArray)
			{
				button.Selected = false;
				// Next(1,5) returns 1 to 4, so each button gets one of four pictures, looked up
				// later through MyControlArray.Image.
				button.Tag2 = rnd.Next(1,5);
			}
			iTotal = 0;
			iSelected = 0;
			MyControlArray.Refresh();
			this.Refresh();
		}

		private void mnuNew_Click(object sender, System.EventArgs e)
		{
			NewGame();
		}

		private void mnuSounds_Click(object sender, System.EventArgs e)
		{
			// The new state is saved as "1" or "0" and passed on to the array.
			mnuSounds.Checked = !mnuSounds.Checked;
			string sFlag = "";
			if (mnuSounds.Checked)
			{
				sFlag = "1";
			}
			else
			{
				sFlag="0";
			}
			MySettings.SetItem("SoundActive",sFlag);
			MyControlArray.SoundActive = mnuSounds.Checked;
		}

		private void mnuHigh_Click(object sender, System.EventArgs e)
		{
			Form oForm = new frmHighScoreList(mdStore,0);
			oForm.Show();
		}


		/// <summary>
		/// Draws the text four times in black at diagonal one-pixel offsets and then once in the
		/// given color on top, which gives it an outline.
		/// </summary>
		private void BigText(Graphics gxOff, Color color, string Text, int Size, int x, int y)
		{
			Font drawFont = new Font("Verdana", Size, FontStyle.Bold);
			gxOff.DrawString(Text, drawFont, Brushes.Black, x-1, y-1);
			gxOff.DrawString(Text, drawFont, Brushes.Black, x+1, y+1);
			gxOff.DrawString(Text, drawFont, Brushes.Black, x-1, y+1);
			gxOff.DrawString(Text, drawFont, Brushes.Black, x+1, y-1);
			SolidBrush oBrush = new SolidBrush(color);
			gxOff.DrawString(Text, drawFont, oBrush, x, y);
			oBrush.Dispose();
			drawFont.Dispose();
		}

		/// <summary>
		/// Left empty so the background is not erased before each paint; OnPaint covers the client
		/// area from its offscreen bitmap, which avoids flicker.
		/// </summary>
		protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
		{
		}

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			if (bBusy == false)
			{
				bBusy = true;
				if (m_bmpOffscreen == null ) 
				{
					// The bitmap is sized only here, so a later change to the client size does not
					// resize it.
					m_bmpOffscreen = new Bitmap(ClientSize.Width,  ClientSize.Height);
				}
				Graphics gxOff = Graphics.FromImage(m_bmpOffscreen); 
				SolidBrush oBackBrush = new SolidBrush(this.BackColor);
				if (bHeaderDirty)
				{
					gxOff.Clear(this.BackColor);
					gxOff.DrawImage(MyBackImage,ClientRectangle,new System.Drawing.Rectangle(0,1,Width,Height),GraphicsUnit.Pixel);
					bHeaderDirty = false;
				}
				if (bShowSplash)
				{
					BigText(gxOff, Color.Yellow, "LoliPOP Loading...",13, 40, 80);
					bShowSplash = false;
				}
				foreach(GameImageButton  button in MyControlArray)
				{
					if (button.Dirty == true)	// Draw only if we are told to update this button
					{
						Image ButtonPic = MyControlArray.Image(button.Tag2);
						button.Dirty = false;
						// Centers the picture in its button: a 30 pixel button holding a 24 pixel
						// picture puts the picture 3 pixels in.
						int iLeft = button.Left + (button.Width - ButtonPic.Width) /2;
						int iTop = button.Top + (button.Height - ButtonPic.Height) /2;
						Rectangle drawRect = new Rectangle(iLeft, iTop, ButtonPic.Width, ButtonPic.Height);
						System.Drawing.Imaging.ImageAttributes imageAttributes = new System.Drawing.Imaging.ImageAttributes();
						// The picture's top-left pixel color is keyed out, so that color becomes
						// transparent.
						imageAttributes.SetColorKey(BackgroundImageColor(ButtonPic),BackgroundImageColor(ButtonPic));
						Rectangle ghostRect = new Rectangle(button.Left, button.Top, button.Width, button.Height);
						// The cell is first filled with the background color so the old picture
						// does not show through the transparent parts.
						gxOff.FillRectangle(oBackBrush,ghostRect);
						gxOff.DrawImage(ButtonPic, drawRect, 0, 0, ButtonPic.Width, ButtonPic.Height, GraphicsUnit.Pixel, imageAttributes);
						imageAttributes.Dispose();
						if (button.Selected == true)
						{
							// The highlight is anchored at the button's corner and sized to the
							// picture plus 3 pixels.
							Rectangle highlight = new Rectangle(button.Left, button.Top, ButtonPic.Width+3, ButtonPic.Height+3);
							gxOff.DrawRectangle(Pens.Green,highlight);
						}
					}
				}
				// The score box is cleared and redrawn on every paint, because the score can
				// change when no button is dirty.
				Rectangle sRect = new Rectangle(30,217,80,32);
				gxOff.FillRectangle(oBackBrush,sRect);
				Font drawFont = new Font("Verdana", 8, FontStyle.Bold);
				gxOff.DrawString("Score", drawFont, Brushes.LightBlue, 30,217);
				gxOff.DrawString(iTotal.ToString(),drawFont,Brushes.LightBlue,30,230);
				drawFont.Dispose();
				if (bGameOver)
				{
					BigText(gxOff, Color.Red, "GAME OVER",17,40,80);
				}
				// The finished frame reaches the screen only here, in a single copy.
				e.Graphics.DrawImage( m_bmpOffscreen, 0, 0, ClientRectangle, GraphicsUnit.Pixel ); 
				gxOff.Dispose(); 
				oBackBrush.Dispose();
			} 
			bBusy = false;
		}

		private System.Drawing.Color BackgroundImageColor(System.Drawing.Image image)
		{
			// Image has no GetPixel, so the picture is copied into a Bitmap to read its corner,
			// and the copy is disposed at once.
			using (Bitmap bImage = new Bitmap(image))
			{
				return bImage.GetPixel(0,0);
			}
		}

		protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
		{
			if (!bBusy)
			{
				// A press in the square from 5 to 25 on both axes, at the top-left corner, starts
				// a new game; any other point goes to the button array.
				if (e.X >= 5 && e.X <=25 && e.Y >=5 && e.Y <=25)
				{
					NewGame();
				}
				else
				{
					MyControlArray.ClickButtonFromFormXY(e.X, e.Y);
				}
			}
		}

	}
}
