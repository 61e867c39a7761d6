using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Microsoft.WindowsCE.Forms;

namespace EvleTro
{
	/// <summary>
	/// TextBox with a Copy, Cut, Paste, Undo and Select All context menu. Clipboard actions are
	/// done by injecting Ctrl+key keystrokes instead of calling the clipboard directly.
	/// </summary>
	public class ClipBoardTextBox : System.Windows.Forms.TextBox  
	{
		private const byte KEYEVENTF_KEYUP = 0x02;
		private const byte KEYEVENTF_SILENT = 0x04;
		private const byte VK_CONTROL = 0x0011;
		private const byte VK_Z = 0x005A;
		private const byte VK_X = 0x0058;
		private const byte VK_C = 0x0043;
		private const byte VK_V = 0x0056;
		private Microsoft.WindowsCE.Forms.InputPanel InputPanel1;

		/// <summary>
		/// Synthesizes a keystroke. The system can use such a synthesized keystroke to generate a WM_KEYUP or WM_KEYDOWN message. 
		/// 	 Specifies a key code which identifies one of the 256 possible virtual keys. 
		/// </summary>
		/// <param name="bVk">
		/// A virtual-key code. The code must be a value in the range 1 to 254. 
		/// Type: BYTE
		/// </param>
		/// <param name="bScan">
		/// A scan code. This parameter is used for applications that provide scan codes in addition to virtual key codes. 
		/// Type: BYTE
		/// </param>
		/// <param name="dwFlags">
		/// Defines any the action that was taken as a result of the keyup or keydown.
		/// Type: DWORD
		/// </param>
		/// <param name="dwExtraInfo">
		/// Hooks information that must be passed through using the GetMessageExtraInfo function.
		/// </param>
		[DllImport(PlatformDefines.DLLNames.user32)]
		private static extern void keybd_event(byte bVk,
											  byte bScan,
											  uint dwFlags,
											  uint dwExtraInfo);
		
		/// <summary>
		/// Order matters. Ctrl goes down before the key and is released after it, so the focused
		/// window sees Ctrl+key. Releasing in any other order sends a plain key press.
		/// </summary>
		private void _SimulateKeystrokes(byte bVk) 
		{
			keybd_event( VK_CONTROL, 0, KEYEVENTF_SILENT, 0 );
			keybd_event( bVk, 0, KEYEVENTF_SILENT, 0 );
			keybd_event( bVk, 0, KEYEVENTF_SILENT|KEYEVENTF_KEYUP, 0 );
			keybd_event( VK_CONTROL, 0, KEYEVENTF_SILENT|KEYEVENTF_KEYUP, 0 );
		}

		ContextMenu fMenu = null;
		MenuItem fUndo = null;
		MenuItem fCopy = null;
		MenuItem fCut = null;
		MenuItem fPaste = null;
		MenuItem fSelectAll = null;
		public ClipBoardTextBox() :base()
		{
			fMenu = new ContextMenu();
			fCopy= new MenuItem();
			fCopy.Text = "Copy";
			fCopy.Click+=new EventHandler(CopyText_Click);
			fMenu.MenuItems.Add(fCopy);

			fCut= new MenuItem();
			fCut.Text = "Cut";
			fCut.Click+=new EventHandler(CutText_Click);
			fMenu.MenuItems.Add(fCut);

			fPaste= new MenuItem();
			fPaste.Text = "Paste";
			fPaste.Click+=new EventHandler(PasteText_Click);
			fMenu.MenuItems.Add(fPaste);

			fUndo= new MenuItem();
			fUndo.Text = "Undo";
			fUndo.Click+=new EventHandler(UndoText_Click);
			fMenu.MenuItems.Add(fUndo);

			fSelectAll= new MenuItem();
			fSelectAll.Text = "Select All";
			fSelectAll.Click+=new EventHandler(SelectAll_Click);
			fMenu.MenuItems.Add(fSelectAll);

			this.ContextMenu = fMenu;
			
			// One soft input panel per text box, shown and hidden in the focus handlers below.
			InputPanel1 = new InputPanel();
		}
		
		/// <summary>
		/// The injected keystrokes go to whichever window has focus, so the result lands in this
		/// box only while it is focused.
		/// </summary>
		public virtual void Undo()
		{
			_SimulateKeystrokes( VK_Z );
		}

		public virtual void Cut()
		{
			_SimulateKeystrokes( VK_X );
		}

		public virtual void Copy()
		{
			_SimulateKeystrokes( VK_C );
		}

		public virtual void Paste()
		{
			_SimulateKeystrokes( VK_V );
		}

		public System.Windows.Forms.MenuItem SelectAllItem
		{
			get
			{
				return fSelectAll;
			}
		}
		public System.Windows.Forms.MenuItem CopyItem
		{
			get
			{
				return fCopy;
			}
		}
		public System.Windows.Forms.MenuItem CutItem
		{
			get
			{
				return fCut;
			}
		}
		public System.Windows.Forms.MenuItem PasteItem
		{
			get
			{
				return fPaste;
			}
		}
		public System.Windows.Forms.MenuItem UndoItem
		{
			get
			{
				return fUndo;
			}
		}
		protected virtual void SelectAll_Click(object sender, System.EventArgs e)
		{
			base.SelectAll();
		}
		protected virtual void CutText_Click(object sender, System.EventArgs e)
		{
			Cut();
		}

		protected virtual void CopyText_Click(object sender, System.EventArgs e)
		{
			Copy();
		}

		protected virtual void PasteText_Click(object sender, System.EventArgs e)
		{
			Paste();
		}

		protected virtual void UndoText_Click(object sender, System.EventArgs e)
		{
			Undo();
		}

		protected virtual void SelectAllText_Click(object sender, System.EventArgs e)
		{
			base.SelectAll();
		}

		/// <summary>
		/// The input panel is enabled only when the parent is taller than wide. Lost focus disables
		/// it under the same check.
		/// </summary>
		protected override void OnGotFocus(System.EventArgs e)
		{
			base.OnGotFocus(e);
			if (this.Parent.Width < this.Parent.Height)
			{
				InputPanel1.Enabled = true;
			}
		}

		protected override void OnLostFocus(System.EventArgs e)
		{
			base.OnLostFocus(e);
			if (this.Parent.Width < this.Parent.Height)
			{
				InputPanel1.Enabled = false;
			}
		}
	}
}
