using System.Windows.Media.Imaging;

namespace SwitcherControl
{
	/// <summary>
	/// One media slot of the switcher (a still or a logo), with the progress of a transfer to it.
	/// </summary>
	public class ControlItemImageSlot : ControlItem
	{
		public int Index { get; private set; }
		public string Label { get; private set; }
		public bool IsLogo { get; private set; }
		public bool IsEmpty { get; private set; }

		private bool _isLoading;
		private int _loadPercent;
		private BitmapSource _thumbnail;

		public ControlItemImageSlot(int index, string label, bool isLogo, bool isEmpty)
		{
			Index = index;
			Label = label;
			IsLogo = isLogo;
			IsEmpty = isEmpty;
		}

		public bool IsLoading
		{
			get { return _isLoading; }
			set { Set(ref _isLoading, value); }
		}

		public int LoadPercent
		{
			get { return _loadPercent; }
			set { Set(ref _loadPercent, value); }
		}

		/// <summary>
		/// The slot's image as last written or read back; null while unknown.
		/// </summary>
		public BitmapSource Thumbnail
		{
			get { return _thumbnail; }
			set { Set(ref _thumbnail, value); }
		}
	}
}
