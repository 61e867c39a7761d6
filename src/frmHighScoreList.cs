/*
 * Shows up to six top scores from the shared MyData store as outlined text over the header image,
 * and offers a New Game button that calls StartNewGame on the store and closes the form. Painting
 * is double-buffered through one offscreen bitmap. Each paint also rewrites the score table so
 * that it keeps only the rows just shown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.Reflection;

namespace EvleTro {
	public class frmHighScoreList : System.Windows.Forms.Form {
		private System.Drawing.Bitmap MyBackImage;
		private MyData mdStore; 
		private int iScore;
		private Bitmap m_bmpOffscreen = null;
		private System.Windows.Forms.Button cmdNewGame;
		
		public frmHighScoreList(MyData mdPass, int iPassScore) {
			iScore = iPassScore;
			mdStore = mdPass;
			this.ControlBox = true;
			this.MinimizeBox = false;
			this.ForeColor = Color.Black;
			MyBackImage = new System.Drawing.Bitmap(CFDudeResource.ReadBitmapResource(GetType().Assembly, "Pics", "EvleTroHeader"));
			BackColor = MyBackImage.GetPixel(5,5);
			cmdNewGame = new Button();
			cmdNewGame.Location = new Point(30, 217);
			cmdNewGame.Size = new Size(81, 31);
			cmdNewGame.Visible = true;
			cmdNewGame.Text = "New Game";
			cmdNewGame.Click += new System.EventHandler(this.cmdNewGame_Click);
			Controls.Add(cmdNewGame);
		}
		/// <summary>
		/// Draws the text in black at four diagonal one-pixel offsets and then in the chosen colour
		/// on top, which gives an outline; the font and brush are disposed afterward.
		/// </summary>
		private void BigText(Graphics gxOff, Color color, String Text, int Size, int x, int y) {
			Font f = new Font("Verdana", Size, FontStyle.Bold);
			gxOff.DrawString(Text, f, Brushes.Black, x-1, y-1);
			gxOff.DrawString(Text, f, Brushes.Black, x+1, y+1);
			gxOff.DrawString(Text, f, Brushes.Black, x-1, y+1);
			gxOff.DrawString(Text, f, Brushes.Black, x+1, y-1);
			SolidBrush oBrush = new SolidBrush(color);
			gxOff.DrawString(Text, f, oBrush, x, y);
			oBrush.Dispose();
			f.Dispose();
		}
		/// <summary>
		/// Left empty so the default erase does not paint before the buffered image is copied and
		/// cause flicker.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e) {
		}
		protected override void OnPaint(PaintEventArgs e) {
			// The buffer is created on the first paint at the client size of that moment and is
			// reused afterward.
			if( m_bmpOffscreen == null )
				m_bmpOffscreen = new Bitmap(ClientSize.Width, ClientSize.Height);
			Graphics gxOff = Graphics.FromImage(m_bmpOffscreen);

			gxOff.Clear(this.BackColor);
			gxOff.DrawImage( MyBackImage,
				ClientRectangle,
				new Rectangle( 0, 1, Width, Height ),
				GraphicsUnit.Pixel );
			LoadScores(gxOff);
			e.Graphics.DrawImage(m_bmpOffscreen, 0, 0, ClientRectangle, GraphicsUnit.Pixel);
			gxOff.Dispose();
		}
		private void cmdNewGame_Click(object sender, System.EventArgs e) {
			mdStore.StartNewGame();
			Close();
		}
		
		private void LoadScores(Graphics gxOff) { 
			DataView dvSort;
			int iMaxPos = 6;
			
			dvSort = mdStore.DTHighScore.Tables[0].DefaultView;
			// Sorting the table's DefaultView by Score descending puts the best score at index 0.
			dvSort.Sort = "Score DESC";

			if (dvSort.Count < iMaxPos) {
				iMaxPos = dvSort.Count;
			}
			string[] sNames = new string[iMaxPos];
			int[] iScores = new int[iMaxPos];
			BigText(gxOff, Color.Red, "Name", 15, 30, 30);
			BigText(gxOff, Color.Red, "Score", 15, 150, 30);
			for (int i = 0; i<iMaxPos;i++) {
				// Names longer than 8 characters are cut; rows are 24 pixels apart, so the first
				// entry is drawn at y 54.
				int iLen = dvSort[i]["Name"].ToString().Length;
				if (iLen>8) {
					iLen = 8;
				}
				if (dvSort[i]["Name"].ToString() != "") {
					BigText(gxOff, Color.Yellow, dvSort[i]["Name"].ToString().Substring(0, iLen), 16, 30, 30+( (i+1) * 24));
					BigText(gxOff, Color.AntiqueWhite, dvSort[i]["Score"].ToString(), 16, 150, 30+( (i+1) * 24));
					sNames[i] = dvSort[i]["Name"].ToString();
					iScores[i] = int.Parse(dvSort[i]["Score"].ToString());
				}
			}    
			// Clearing the table and re-adding through AddItem trims it to the displayed top
			// entries; the arrays hold the values read before the clear.
			mdStore.DTHighScore.Tables[0].Clear();
			
			for (int i = 0; i<iMaxPos;i++) {
				mdStore.AddItem(sNames[i], iScores[i]);
			} 
		}
	}
}
