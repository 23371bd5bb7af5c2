// Stand-in for the switcher's picture-in-picture windows (see Pip.cs): the geometry of a preset
// window, in full-HD frame pixels, as the PiP layout editor (PipCanvas) reads and writes it.
namespace SwitcherConnection
{
	public partial class PipPresetWindow
	{
		public bool Visible { get; set; }
		public int PosX { get; set; }
		public int PosY { get; set; }
		public int Width { get; set; }
		public int Height { get; set; }
		/// <summary>
		/// The window may reach past the frame, where its picture is cut.
		/// </summary>
		public bool Crop { get; set; }
	}
}
