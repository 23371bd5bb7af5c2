// Stand-in for nVLC, the .NET wrapper of the libvlc media player: the factory and the objects it
// makes. Nothing is decoded or drawn. A player runs a clock while it plays and raises the events a
// player raises; a file's length is the one TagLibSharp reads from its container (MP4/MOV, Matroska,
// AVI, ASF/WMV, MPEG), else 0 (unknown, like a stream).
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Declarations;
using Declarations.Events;
using Declarations.Media;
using Declarations.Players;

namespace Implementation
{
	public class MediaPlayerFactory : IMediaPlayerFactory
	{
		/// <summary>
		/// The arguments and the two options are the library's settings; the stand-in has none to set.
		/// </summary>
		public MediaPlayerFactory(string[] args, bool option1, bool option2)
		{
		}

		public T CreatePlayer<T>()
		{
			return (T)(object)new VideoPlayer();
		}

		public T CreateMediaList<T>()
		{
			return (T)(object)new MediaList();
		}

		public T CreateMediaListPlayer<T>(IMediaList mediaList, IVideoPlayer player)
		{
			return (T)(object)new MediaListPlayer((MediaList)mediaList, (VideoPlayer)player);
		}

		public T CreateMedia<T>(string mrl)
		{
			return (T)(object)new MediaFromFile(mrl);
		}

		/// <summary>
		/// Nothing is heard, so the only output is the dummy one, which has no devices.
		/// </summary>
		public AudioOutputModuleInfo[] AudioOutputModules
		{
			get { return new[] { new AudioOutputModuleInfo("adummy") }; }
		}

		public string[] GetAudioOutputDevices(AudioOutputModuleInfo module)
		{
			return new string[0];
		}

		public void Dispose()
		{
		}
	}

	internal class MediaFromFile : IMediaFromFile
	{
		public MediaFromFile(string mrl)
		{
			Mrl = mrl;
			try
			{
				if (File.Exists(mrl))
				{
					// TagLibSharp knows a MOV file by its MP4 boxes, not by its extension.
					string mimeType = Path.GetExtension(mrl).Equals(".mov", StringComparison.OrdinalIgnoreCase) ? "taglib/mp4" : null;
					using (TagLib.File file = TagLib.File.Create(mrl, mimeType, TagLib.ReadStyle.Average))
					{
						Duration = (long)file.Properties.Duration.TotalMilliseconds;
					}
				}
			}
			catch (Exception e) when (e is IOException || e is TagLib.UnsupportedFormatException || e is TagLib.CorruptFileException)
			{
				// unreadable: length unknown
			}
		}

		public string Mrl { get; private set; }

		/// <summary>
		/// A stream address rather than a file path.
		/// </summary>
		public bool IsStream
		{
			get { return Mrl.Contains("://"); }
		}

		public long Duration { get; private set; }

		public void Dispose()
		{
		}
	}

	internal class MediaList : List<IMedia>, IMediaList
	{
		public void Dispose()
		{
			Clear();
		}
	}

	internal class VideoPlayer : IVideoPlayer, IMediaPlayerEvents
	{
		private enum State { Stopped, Playing, Paused, Ended }

		/// <summary>
		/// The clock ticks this often (milliseconds) while playing; each tick raises TimeChanged.
		/// </summary>
		private const int TickInterval = 250;

		private readonly object sync = new object();
		private readonly Timer clock;
		private MediaFromFile media;
		private State state = State.Stopped;
		private long time;

		public VideoPlayer()
		{
			clock = new Timer(Clock_Tick);
		}

		public IntPtr WindowHandle { get; set; }
		public bool KeyInputEnabled { get; set; }
		public bool MouseInputEnabled { get; set; }
		public int Volume { get; set; }
		public bool Mute { get; set; }
		public AudioOutputModuleInfo AudioOutputModule { get; private set; }
		public string AudioOutputDevice { get; private set; }

		public long Length
		{
			get { return media != null ? media.Duration : 0; }
		}

		/// <summary>
		/// Only a media of known length can be paused and sought.
		/// </summary>
		public bool IsSeekable
		{
			get { return Length > 0; }
		}

		public long Time
		{
			get { return time; }
		}

		public float Position
		{
			get { return Length > 0 ? (float)time / Length : 0; }
			set { lock (sync) { time = (long)(Math.Min(Math.Max(value, 0), 1) * Length); } }
		}

		public IMediaPlayerEvents Events
		{
			get { return this; }
		}

		public event EventHandler<MediaPlayerTimeChanged> TimeChanged;
		public event EventHandler<MediaPlayerPositionChanged> PlayerPositionChanged;
		public event EventHandler MediaEnded;
		public event EventHandler PlayerEncounteredError;
		public event EventHandler PlayerPlaying;
		public event EventHandler PlayerPaused;
		public event EventHandler PlayerStopped;

		public void Open(IMedia media)
		{
			Stop();
			this.media = (MediaFromFile)media;
		}

		/// <summary>
		/// Starts the clock from the beginning, or from where it was paused. A file that is not there
		/// raises PlayerEncounteredError instead.
		/// </summary>
		public void Play()
		{
			if (media == null) { return; }
			if (!media.IsStream && !File.Exists(media.Mrl))
			{
				Post(() => PlayerEncounteredError?.Invoke(this, EventArgs.Empty));
				return;
			}
			lock (sync)
			{
				if (state == State.Playing) { return; }
				if (state != State.Paused) { time = 0; }
				state = State.Playing;
				clock.Change(TickInterval, TickInterval);
			}
			Post(() => { if (state == State.Playing) { PlayerPlaying?.Invoke(this, EventArgs.Empty); } });
		}

		public void Pause()
		{
			lock (sync)
			{
				if (state == State.Paused) { Play(); return; }
				if (state != State.Playing) { return; }
				state = State.Paused;
				clock.Change(Timeout.Infinite, Timeout.Infinite);
			}
			Post(() => { if (state == State.Paused) { PlayerPaused?.Invoke(this, EventArgs.Empty); } });
		}

		/// <summary>
		/// Stops the clock and goes back to the start; PlayerStopped is raised before Stop returns.
		/// </summary>
		public void Stop()
		{
			lock (sync)
			{
				clock.Change(Timeout.Infinite, Timeout.Infinite);
				time = 0;
				if (state == State.Stopped) { return; }
				state = State.Stopped;
			}
			PlayerStopped?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Nothing is drawn, so the picture is a blank (black) 16:9 frame.
		/// </summary>
		public void TakeSnapShot(uint num, string fileName)
		{
			const int width = 160, height = 90;
			PngBitmapEncoder encoder = new PngBitmapEncoder();
			encoder.Frames.Add(BitmapFrame.Create(BitmapSource.Create(width, height, 96, 96, PixelFormats.Bgr24, null, new byte[width * height * 3], width * 3)));
			try
			{
				using (FileStream stream = File.Create(fileName))
				{
					encoder.Save(stream);
				}
			}
			catch (IOException)
			{
				// as the player does, a snapshot that cannot be written is left out
			}
		}

		public void SetAudioOutputModuleAndDevice(AudioOutputModuleInfo module, string device)
		{
			AudioOutputModule = module;
			AudioOutputDevice = device;
		}

		public void Dispose()
		{
			Stop();
			clock.Dispose();
		}

		/// <summary>
		/// Raised by the media list player when it stops playing its list.
		/// </summary>
		internal void RaiseMediaEnded()
		{
			MediaEnded?.Invoke(this, EventArgs.Empty);
		}

		private void Clock_Tick(object timerState)
		{
			bool ended;
			lock (sync)
			{
				if (this.state != State.Playing) { return; }
				time += TickInterval;
				ended = Length > 0 && time >= Length;
				if (ended)
				{
					time = Length;
					this.state = State.Ended;
					clock.Change(Timeout.Infinite, Timeout.Infinite);
				}
			}
			TimeChanged?.Invoke(this, new MediaPlayerTimeChanged(time));
			PlayerPositionChanged?.Invoke(this, new MediaPlayerPositionChanged(Position));
			if (ended) { MediaEnded?.Invoke(this, EventArgs.Empty); }
		}

		/// <summary>
		/// State changes are reported on another thread, after the call that made them has returned.
		/// </summary>
		private static void Post(Action raise)
		{
			ThreadPool.QueueUserWorkItem(_ => raise());
		}
	}

	internal class MediaListPlayer : IMediaListPlayer
	{
		private readonly MediaList mediaList;
		private readonly VideoPlayer player;
		private int index = -1;

		public MediaListPlayer(MediaList mediaList, VideoPlayer player)
		{
			this.mediaList = mediaList;
			this.player = player;
			this.player.MediaEnded += Player_MediaEnded;
		}

		/// <summary>
		/// Plays the list from its first media.
		/// </summary>
		public void Play()
		{
			if (mediaList.Count == 0) { return; }
			index = 0;
			player.Open(mediaList[0]);
			player.Play();
		}

		/// <summary>
		/// Stops a list that is playing; its player then raises MediaEnded before Stop returns.
		/// </summary>
		public void Stop()
		{
			if (index < 0) { return; }
			index = -1;
			player.Stop();
			player.RaiseMediaEnded();
		}

		public void Dispose()
		{
			player.MediaEnded -= Player_MediaEnded;
		}

		private void Player_MediaEnded(object sender, EventArgs e)
		{
			if (index >= 0 && index + 1 < mediaList.Count)
			{
				player.Open(mediaList[++index]);
				player.Play();
			}
			else
			{
				index = -1;
			}
		}
	}
}
