using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace SwitcherControl
{
	public partial class PlaylistItem
	{
		/// <summary>
		/// The thumbnail file's picture, read anew each time and not held open, so a new snapshot
		/// can replace it; null while there is none.
		/// </summary>
		public ImageSource Thumbnail
		{
			get { return ReadThumbnail(ThumbnailFileName); }
		}

		internal static ImageSource ReadThumbnail(string fileName)
		{
			try
			{
				BitmapImage image = new BitmapImage();
				image.BeginInit();
				image.CacheOption = BitmapCacheOption.OnLoad;
				image.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
				image.UriSource = new Uri(fileName);
				image.EndInit();
				return image;
			}
			catch
			{
				return null;
			}
		}
	}
}
