// Stand-in for nVLC, the .NET wrapper of the libvlc media player (not served by any package registry
// for Windows with its native library): the interfaces and event arguments the program uses. The
// implementation (Implementation.cs) decodes and draws nothing; it keeps time as a player would.
using System;

namespace Declarations
{
	/// <summary>
	/// Makes the players, media lists and media; lists the audio outputs.
	/// </summary>
	public interface IMediaPlayerFactory : IDisposable
	{
		T CreatePlayer<T>();
		T CreateMediaList<T>();
		T CreateMediaListPlayer<T>(Media.IMediaList mediaList, Players.IVideoPlayer player);
		/// <summary>
		/// A media for a file path or a stream address (mrl).
		/// </summary>
		T CreateMedia<T>(string mrl);
		AudioOutputModuleInfo[] AudioOutputModules { get; }
		string[] GetAudioOutputDevices(AudioOutputModuleInfo module);
	}

	/// <summary>
	/// An audio output module, by name.
	/// </summary>
	public class AudioOutputModuleInfo
	{
		public AudioOutputModuleInfo(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
	}
}

namespace Declarations.Media
{
	public interface IMedia : IDisposable
	{
	}

	public interface IMediaFromFile : IMedia
	{
		/// <summary>
		/// Length of the file in milliseconds as its container states it, 0 when unknown.
		/// </summary>
		long Duration { get; }
	}

	public interface IMediaList : IDisposable
	{
		void Add(IMedia media);
		void Clear();
	}
}

namespace Declarations.Players
{
	public interface IVideoPlayer : IDisposable
	{
		IntPtr WindowHandle { get; set; }
		bool KeyInputEnabled { get; set; }
		bool MouseInputEnabled { get; set; }
		int Volume { get; set; }
		bool Mute { get; set; }
		bool IsSeekable { get; }
		/// <summary>
		/// Play time and length of the open media in milliseconds.
		/// </summary>
		long Time { get; }
		long Length { get; }
		/// <summary>
		/// Time as a part of the length, 0 to 1.
		/// </summary>
		float Position { get; set; }
		Events.IMediaPlayerEvents Events { get; }

		void Open(Media.IMedia media);
		void Play();
		/// <summary>
		/// Pauses a playing media, resumes a paused one.
		/// </summary>
		void Pause();
		void Stop();
		/// <summary>
		/// Writes the picture of video output number num to a PNG file.
		/// </summary>
		void TakeSnapShot(uint num, string fileName);
		void SetAudioOutputModuleAndDevice(AudioOutputModuleInfo module, string device);
	}

	/// <summary>
	/// Plays the media of its list one after another through its video player.
	/// </summary>
	public interface IMediaListPlayer : IDisposable
	{
		void Play();
		void Stop();
	}
}

namespace Declarations.Events
{
	/// <summary>
	/// Raised on the player's own thread, as libvlc does.
	/// </summary>
	public interface IMediaPlayerEvents
	{
		event EventHandler<MediaPlayerTimeChanged> TimeChanged;
		event EventHandler<MediaPlayerPositionChanged> PlayerPositionChanged;
		event EventHandler MediaEnded;
		event EventHandler PlayerEncounteredError;
		event EventHandler PlayerPlaying;
		event EventHandler PlayerPaused;
		event EventHandler PlayerStopped;
	}

	public class MediaPlayerTimeChanged : EventArgs
	{
		public MediaPlayerTimeChanged(long newTime)
		{
			NewTime = newTime;
		}

		/// <summary>
		/// Play time in milliseconds.
		/// </summary>
		public long NewTime { get; private set; }
	}

	public class MediaPlayerPositionChanged : EventArgs
	{
		public MediaPlayerPositionChanged(float newPosition)
		{
			NewPosition = newPosition;
		}

		/// <summary>
		/// Play time as a part of the length, 0 to 1.
		/// </summary>
		public float NewPosition { get; private set; }
	}
}
