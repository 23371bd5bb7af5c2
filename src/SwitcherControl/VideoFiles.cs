using System;
using System.IO;
using System.Linq;

namespace SwitcherControl
{
	/// <summary>
	/// The kinds of file the player takes, by extension: the video files of the add-file dialog and
	/// exported playlists.
	/// </summary>
	public static class VideoFiles
	{
		private static readonly string[] VideoExtensions = { ".m2v", ".m4v", ".mpg", ".mpeg2", ".divx", ".dv", ".m1v", ".m2ts", ".mkv", ".mov", ".mp4", ".ts", ".vob", ".avi", ".wmv" };

		public static bool isVideoFile(string fileName)
		{
			return VideoExtensions.Contains(Path.GetExtension(fileName), StringComparer.OrdinalIgnoreCase);
		}

		public static bool isPlaylistFile(string fileName)
		{
			return string.Equals(Path.GetExtension(fileName), ".playlist", StringComparison.OrdinalIgnoreCase);
		}
	}
}
