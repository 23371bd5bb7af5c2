using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace SwitcherControl
{
	/// <summary>
	/// The borderless window on the HDMI display that the player renders into. Its owner places it
	/// over the display (Location, Size); the mouse pointer is hidden over it.
	/// </summary>
	public class RenderForm : Form
	{
		public RenderForm()
		{
			FormBorderStyle = FormBorderStyle.None;
			StartPosition = FormStartPosition.Manual;
			BackColor = Color.Black;
			Cursor = new Cursor(new MemoryStream(Properties.Resources.NoCursor));
		}
	}
}
