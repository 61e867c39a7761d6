/*
 * Asks a player who has a new high score for a name, through either the OK button or the File
 * menu, and saves the name with the score to the shared MyData store before closing. However it
 * closes, including through Cancel, its Closing handler opens the high score list on the same
 * store.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;

namespace EvleTro {
	public class frmHighScore : System.Windows.Forms.Form {
		private System.Drawing.Bitmap MyBackImage;
		private System.Windows.Forms.Label lblHighScore;
		private ClipBoardTextBox txtName;
		private System.Windows.Forms.Button cmdSave;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem mnuFile;
		private System.Windows.Forms.MenuItem mnuSave;
		private System.Windows.Forms.MenuItem mnuCancel;
		private MyData mdStore; 
		private int iScore; 

		public frmHighScore(MyData mdPass, int iPassScore) {
			iScore = iPassScore;
			mdStore = mdPass;
			this.ForeColor = Color.Black;
			MyBackImage = new System.Drawing.Bitmap(CFDudeResource.ReadBitmapResource(GetType().Assembly, "Pics", "EvleTroHeader"));
			// The background colour is sampled from the header image so the label and the form
			// blend with the painted picture.
			BackColor = MyBackImage.GetPixel(5,5);
			Resize += new System.EventHandler(this.Form_Refresh);
			this.Closing += new CancelEventHandler(this.Form_Closing);

			lblHighScore = new Label();
			lblHighScore.Location = new Point(35, 45);
			lblHighScore.Size = new Size(180, 40);
			lblHighScore.Text = "You have achieved a new highscore with " + iScore.ToString() + ", enter your name:";
			lblHighScore.Font = new Font("Ariel", 8f, FontStyle.Bold);
			lblHighScore.ForeColor = Color.LightBlue;
			lblHighScore.Visible = true;
			lblHighScore.BackColor = this.BackColor;
			Controls.Add(lblHighScore);

			txtName = new ClipBoardTextBox();
			txtName.Location = new Point(50, 90);
			txtName.Size = new Size(100, 20);
			txtName.Visible = true;
			txtName.Enabled = true;
			Controls.Add(txtName);

			cmdSave = new Button();
			cmdSave.Location = new Point(50, 120);
			cmdSave.Size = new Size(80, 20);
			cmdSave.Visible = true;
			cmdSave.Text = "OK";
			cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
			Controls.Add(cmdSave);

			mainMenu1 = new MainMenu();
			mnuFile = new MenuItem();
			mnuSave = new MenuItem();
			mnuCancel = new MenuItem();

			mnuFile.Text = "File";
			mnuSave.Text = "Save";
			mnuSave.Click += new System.EventHandler(this.cmdSave_Click);
			mnuCancel.Text = "Cancel";
			mnuCancel.Click +=new System.EventHandler(this.cmdCancel_Click);
			mnuFile.MenuItems.Add(mnuSave);
			mnuFile.MenuItems.Add(mnuCancel);

			mainMenu1.MenuItems.Add(mnuFile);
			Menu = mainMenu1;
			txtName.Text = "";
		}

		protected override void OnPaintBackground(PaintEventArgs e) {
			// Stretches the header image over the client area, taking the source from pixel row 1
			// downward.
			e.Graphics.DrawImage( MyBackImage,
				ClientRectangle,
				new Rectangle( 0, 1, Width, Height ),
				GraphicsUnit.Pixel );
		}
		/// <summary>
		/// Runs on resize to put the cursor in the name box; any failure to focus is ignored.
		/// </summary>
		private void Form_Refresh(object sender, EventArgs e) {
			try {
				txtName.Focus();
			}
			catch {}
		}
		private void Form_Closing(object sender, CancelEventArgs e) { 
			// A score of 0 is passed; the list form keeps this value but draws only the scores
			// held in the store.
			Form f = new frmHighScoreList(mdStore, 0);
			f.Show();
		}
		private void cmdSave_Click(object sender, System.EventArgs e) {
			// Saves even an empty name; Close then triggers Form_Closing, which opens the list.
			mdStore.AddItem(txtName.Text, iScore);
			Close();
		}
		private void cmdCancel_Click(object sender, System.EventArgs e) {
			Close();
		}
	}
}
