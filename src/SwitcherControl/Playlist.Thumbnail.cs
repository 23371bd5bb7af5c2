using System.Windows.Media;

namespace SwitcherControl
{
	public partial class Playlist
	{
		/// <summary>
		/// The playlist's picture, read as a clip's is (see PlaylistItem.Thumbnail); null while there
		/// is none.
		/// </summary>
		public ImageSource Thumbnail
		{
			get { return PlaylistItem.ReadThumbnail(ThumbnailFileName); }
		}
	}
}
