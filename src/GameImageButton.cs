/*
 * Holds the state of one grid cell: its position index, its content value, whether it is selected,
 * its size and placement, and a Dirty flag that marks it for redrawing.
 */
using System.Drawing;

namespace EvleTro
{
	public class GameImageButton
	{
		private int iTag;
		private int iTag2;
		private bool bSelected;
		private Size sSize;
		private int iTop;
		private int iLeft;
		private bool bDirty;
		private bool bVisible;

		public GameImageButton() {
			Size = new Size(21,21);
			bVisible = true;
		}

		public Size Size {
			get {return sSize;}
			set {sSize = value;}
		}
		public int Tag {
			get	{ return iTag; }
			set {iTag = value;}
		}
		public int Tag2 {
			get	{ return iTag2; }
			set {
				// Dirty is raised only when the content actually changes, while Selected and
				// Visible raise it on every set.
				if (value != iTag2) {
					iTag2 = value;
					Dirty = true;
				}
			}
		}
		public int Left {
			get	{ return iLeft; }
			set {
				iLeft = value;
			}
		}
		public int Top {
			get	{ return iTop; }
			set {
				iTop = value;
			}
		}
		public int Height {
			get	{ return sSize.Height; }
			set {
				// sSize is a struct field, so this writes its Height in place.
				sSize.Height = value;
			}
		}
		public int Width {
			get	{ return sSize.Width; }
			set {
				sSize.Width = value;
			}
		}
		public bool Selected {
			get	{ return bSelected; }
			set {
				bSelected = value;
				Dirty = true;
			}
		}
		public bool Visible {
			get	{ return bVisible; }
			set {
				bVisible = value;
				Dirty = true;
			}
		}
		public bool Dirty {
			get	{ return bDirty; }
			set {bDirty = value;}
		}
	}
}
