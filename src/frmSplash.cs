/*
 * Displays a loading screen made of the header image with outlined yellow text, painted through an
 * offscreen bitmap.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

namespace EvleTro {
    public class frmSplash : System.Windows.Forms.Form {
        private System.Drawing.Bitmap MyBackImage;
        
        private Bitmap m_bmpOffscreen = null;
    
        public frmSplash() {
            this.ControlBox = true;
            this.MinimizeBox = false;
            this.ForeColor = Color.Black;
            MyBackImage = new System.Drawing.Bitmap(CFDudeResource.ReadBitmapResource(GetType().Assembly, "Pics", "EvleTroHeader"));
            // Samples the header image's pixel at (5,5) for the form colour, which is used to
            // clear the buffer before the image is drawn.
            BackColor = MyBackImage.GetPixel(5,5);
        }

        /// <summary>
        /// Outlines the text by drawing it in black at four one-pixel diagonal offsets and then in
        /// the given colour on top.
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
        /// Empty so the system erase does not flash before OnPaint copies the buffer to the screen.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e) {
        }
        protected override void OnPaint(PaintEventArgs e) {
            // Created once on the first paint and reused; the Graphics made for it is disposed
            // after each paint.
            if( m_bmpOffscreen == null )
                m_bmpOffscreen = new Bitmap(ClientSize.Width, ClientSize.Height);
            Graphics gxOff = Graphics.FromImage(m_bmpOffscreen);
 
            gxOff.Clear(this.BackColor);
            gxOff.DrawImage( MyBackImage,
                ClientRectangle,
                new Rectangle( 0, 1, Width, Height ),
                GraphicsUnit.Pixel );
            BigText(gxOff, Color.Yellow, "LoliPOP Loading...", 13, 40, 80);
            e.Graphics.DrawImage(m_bmpOffscreen, 0, 0, ClientRectangle, GraphicsUnit.Pixel);
            gxOff.Dispose();
        }
    }
}
