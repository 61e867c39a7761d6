// Stand-in for Microsoft.WindowsCE.Forms.InputPanel, the handheld's soft keyboard, a device this
// machine has not: it only keeps the Enabled flag that the text boxes set.
namespace Microsoft.WindowsCE.Forms
{
	public class InputPanel
	{
		public bool Enabled
		{
			get { return bEnabled; }
			set { bEnabled = value; }
		}

		private bool bEnabled;
	}
}
