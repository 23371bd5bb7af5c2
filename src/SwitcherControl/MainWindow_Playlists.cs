/*
 * Drives the playlist side of the main window: it loads and saves the playlist library as XML,
 * lets the user create, edit, clone, import, export and delete playlists, and loads one of them as
 * the active playlist whose clips are cued for playback. Player_OnInitialize sets up images,
 * timers, the clock face and the media player factory, then reads the library.
 * Player_CurrentTimeChanged runs the once-per-second work: the clock display, auto-import from a
 * folder and scheduled starts. UpdateStatus, UpdatePlayerControls, UpdatePlaylistInfo,
 * UpdateCurrentClipInfo and UpdateCurrentPlayTime repaint the UI from shared fields such as
 * activePlaylist, activeClip, isPlaying and isOutputActive. Remote control codes and button
 * handlers all go through PlaylistLoad and the playback methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Xml;
using System.IO;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Windows.Forms.Integration;
using WinForms = System.Windows.Forms;
using System.Runtime.CompilerServices;
using Xceed.Wpf.Toolkit;
using Declarations;
using Declarations.Players;
using Implementation;

namespace SwitcherControl
{
/// <summary>
/// Interaction logic for MainWindow.xaml
/// </summary>
	public partial class MainWindow : Window
	{
		/// <summary>
		/// The images, brushes and both timers must exist before UpdateStatus is called below,
		/// because UpdatePlayerControls reads them and checks the timers' IsEnabled.
		/// </summary>
		private void Player_OnInitialize()
		{
			imageOnAir = new BitmapImage(new Uri("pack://application:,,,/Images/on_air.png"));
			imageOffAir = new BitmapImage(new Uri("pack://application:,,,/Images/off_air.png"));
			imageBlack = new BitmapImage(new Uri("pack://application:,,,/Images/black.png"));

			imagePlayInactive = new BitmapImage(new Uri("pack://application:,,,/Images/player_play.png"));
			imagePlayActive = new BitmapImage(new Uri("pack://application:,,,/Images/player_play_play.png"));
			imagePauseActive = new BitmapImage(new Uri("pack://application:,,,/Images/player_play_pause.png"));

			imagePrevInactive = new BitmapImage(new Uri("pack://application:,,,/Images/player_previous.png"));
			imagePrevActive = new BitmapImage(new Uri("pack://application:,,,/Images/player_previous_active.png"));

			imageNextInactive = new BitmapImage(new Uri("pack://application:,,,/Images/player_next.png"));
			imageNextActive = new BitmapImage(new Uri("pack://application:,,,/Images/player_next_active.png"));

			imageStopInactive = new BitmapImage(new Uri("pack://application:,,,/Images/player_stop.png"));
			imageStopActive = new BitmapImage(new Uri("pack://application:,,,/Images/player_stop_active.png"));

			brushButtonOff = (System.Windows.Media.SolidColorBrush)new System.Windows.Media.BrushConverter().ConvertFrom("#FF595959");
			brushButtonOn = System.Windows.Media.Brushes.Gray;

			// While either 400 ms timer is enabled, UpdatePlayerControls leaves that button's
			// image and background as they are.
			dispatcherTimerImagePrev = new DispatcherTimer();
			dispatcherTimerImagePrev.Tick += new EventHandler(dispatcherTimerImagePrev_Tick);
			dispatcherTimerImagePrev.Interval = new TimeSpan(0, 0, 0, 0, 400);

			dispatcherTimerImageNext = new DispatcherTimer();
			dispatcherTimerImageNext.Tick += new EventHandler(dispatcherTimerImageNext_Tick);
			dispatcherTimerImageNext.Interval = new TimeSpan(0, 0, 0, 0, 400);

			isSingleClipMode = Properties.Settings.Default.SingleClipMode;
			CheckBoxPlaylistSingle.IsChecked = isSingleClipMode;

			// With no active playlist, the current-playlist list is empty and the Loop box is
			// disabled and set to its indeterminate state.
			ListBoxPlaylists.ItemsSource = Playlists;
			ListBoxCurrentPlaylist.ItemsSource = null;
			activePlaylist = null;
			CheckBoxPlaylistLoop.IsEnabled = false;
			CheckBoxPlaylistLoop.IsChecked = null;
			UpdateStatus();
			UpdatePlaylistInfo();
			UpdateCurrentClipInfo();

			// Hour dots go on the rim of an ellipse that fills the canvas, with hour 0 at the top
			// and angles running clockwise. The 3 subtracted is half the 6 px dot, so each dot is
			// centred on the rim. For example, hour 3 gives sin = 1 and cos = 0, so left =
			// 2·XRadius − 3 and top = YRadius − 3, the right edge.
			double XRadius = CanvasClock.Width / 2;
			double YRadius = CanvasClock.Height / 2;
			for (int HourMark = 0; HourMark < 12; HourMark++)
			{
				Ellipse hourDot = new Ellipse();
				hourDot.Stroke = System.Windows.Media.Brushes.LightSteelBlue;
				hourDot.Fill = System.Windows.Media.Brushes.LightSteelBlue;
				hourDot.Width = 6;
				hourDot.Height = 6;
				Canvas.SetLeft(hourDot, XRadius + Math.Sin(HourMark * 2 * Math.PI / 12) * XRadius - 3);
				Canvas.SetTop(hourDot, YRadius - Math.Cos(HourMark * 2 * Math.PI / 12) * YRadius - 3);
				CanvasClock.Children.Add(hourDot);
			}
			// The 60 second marks sit 6 px inside the rim, centred by subtracting half their 4 px
			// size. They start hidden and Player_CurrentTimeChanged reveals them as the minute
			// passes.
			for (int SecondMark = 0; SecondMark < 60; SecondMark++)
			{
				SecondTickMarks[SecondMark] = new Ellipse();
				SecondTickMarks[SecondMark].Stroke = System.Windows.Media.Brushes.Green;
				SecondTickMarks[SecondMark].Fill = System.Windows.Media.Brushes.LightGreen;
				SecondTickMarks[SecondMark].Width = 4;
				SecondTickMarks[SecondMark].Height = 4;
				SecondTickMarks[SecondMark].Visibility = System.Windows.Visibility.Hidden;
				Canvas.SetLeft(SecondTickMarks[SecondMark], XRadius + Math.Sin(SecondMark * 2 * Math.PI / 60) * (XRadius - 6) - 2);
				Canvas.SetTop(SecondTickMarks[SecondMark], YRadius - Math.Cos(SecondMark * 2 * Math.PI / 60) * (YRadius - 6) - 2);
				CanvasClock.Children.Add(SecondTickMarks[SecondMark]);
			}

			// Load runs after the clock is built and before the media player factory is created.
			Load();

			// The deinterlace setting picks which argument set the media player factory gets.
			string[] vlcArgs;
			if (Properties.Settings.Default.Deinterlace)
			{
				vlcArgs = new string[] {
					"--ignore-config",
					"--no-osd",
					"--high-priority",
					"--video-filter=deinterlace",
					"--deinterlace-mode=bob"
				};
			}
			else
			{
				vlcArgs = new string[] {
					"--ignore-config",
					"--no-osd",
					"--high-priority"
				};
			}
			mediaPlayerFactory = new MediaPlayerFactory(vlcArgs, false, false);

			isAutoImportPlaylists = Properties.Settings.Default.AutoImportPlaylists;
			autoImportFolder = Properties.Settings.Default.AutoImportFolder;
		}

		/// <summary>
		/// The old output mode and adapter are captured before the dialog opens so that a change
		/// can be detected afterwards.
		/// </summary>
		private void Player_OnChangeSettings()
		{
			int oldOutputMode = Properties.Settings.Default.OutputMode;
			string oldOutputAdapter = Properties.Settings.Default.OutputAdapter;

			SettingsWindow dialog = new SettingsWindow(this);
			if (dialog.ShowModalDialog())
			{
				// settings have been modified
				if (isOutputActive)
				{
					// Output is restarted only when it is already active and the mode or adapter
					// changed. The auto-import values below are re-read whenever the dialog
					// reports changes.
					if (oldOutputMode != Properties.Settings.Default.OutputMode ||
						oldOutputAdapter != Properties.Settings.Default.OutputAdapter)
					{
						Output_Off();
						Output_On();
					}
				}

				isAutoImportPlaylists = Properties.Settings.Default.AutoImportPlaylists;
				autoImportFolder = Properties.Settings.Default.AutoImportFolder;
			}
		}

		private void Player_OnWindowContentRendered()
		{
			// An empty library opens the add-playlist popup. StaysOpen false lets a click
			// elsewhere close it.
			if (Playlists.Count == 0)
			{
				PopupAddPlaylist.IsOpen = true;
				PopupAddPlaylist.StaysOpen = false;
			}
		}

		private string PlaylistDatabaseFileName
		{
			get
			{
				// Plain concatenation, so LocalApplicationDataFolder must already end with a path
				// separator.
				return LocalApplicationDataFolder + @"Playlists.xml";
			}
		}

		/// <summary>
		/// Rebuilds Playlists from the library file, adding each Playlist element in document order
		/// and feeding its clips to clipNameCache. Any exception ends the load quietly, keeping
		/// whatever playlists were added before it.
		/// </summary>
		private void Load()
		{
			try
			{
				XmlDocument doc = new XmlDocument();
				doc.Load(PlaylistDatabaseFileName);
				foreach (XmlNode playlistNode in doc.SelectSingleNode("Playlists").SelectNodes("Playlist"))
				{
					Playlist playlist = new Playlist(playlistNode);
					Playlists.Add(playlist);
					UpdateClipNameCache(playlist);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Rewrites the whole library from Playlists on every call. Any exception is swallowed, so
		/// callers are not told whether it succeeded.
		/// </summary>
		private void Save()
		{
			try
			{
				// The using closes the file on every path, so a failed save leaves it unlocked.
				using XmlTextWriter xmlWriter = new XmlTextWriter(PlaylistDatabaseFileName, Encoding.UTF8);
				xmlWriter.Formatting = Formatting.Indented;
				xmlWriter.Indentation = 2;

				xmlWriter.WriteStartDocument();
				xmlWriter.WriteStartElement("Playlists");

				foreach (Playlist playlist in Playlists)
				{
					playlist.ToXML(xmlWriter, false);
				}

				xmlWriter.WriteEndElement();
				xmlWriter.WriteEndDocument();

				xmlWriter.Close();
			}
			catch
			{
			}
		}

		/// <summary>
		/// Maps each non-stream clip's MRL to its name, so files added later can reuse the name. A
		/// later playlist overwrites an earlier entry for the same MRL.
		/// </summary>
		private void UpdateClipNameCache(Playlist playlist)
		{
			foreach (PlaylistItem item in playlist.Items)
			{
				if (!item.IsStream)
				{
					clipNameCache[item.MRL] = item.Name;
				}
			}
		}

		/// <summary>
		/// Returns true only on the first call within a new wall-clock second. All the clock,
		/// import and schedule work below runs at most once per second.
		/// </summary>
		private bool Player_CurrentTimeChanged()
		{
			bool refreshSeconds = false;

			DateTime timeNow = DateTime.Now;
			// Dropping the sub-second part lets oldTimeNow be compared for a change of second
			// only.
			DateTime secondTimeNow = new DateTime(timeNow.Year, timeNow.Month, timeNow.Day, timeNow.Hour, timeNow.Minute, timeNow.Second);

			if (oldTimeNow != secondTimeNow)
			{
				refreshSeconds = true;

				oldTimeNow = secondTimeNow;

				TextBlockCurrentTimeHr.Text = secondTimeNow.ToString("HH");
				TextBlockCurrentTimeMin.Text = secondTimeNow.ToString("mm");
				TextBlockCurrentTimeSec.Text = secondTimeNow.ToString("ss");

				for (int SecondMark = 0; SecondMark < 60; SecondMark++)
				{
					// Marks 0 through the current second are shown. For example, at second 14,
					// marks 0–14 (15 dots) are visible and marks 15–59 are hidden.
					SecondTickMarks[SecondMark].Visibility = (secondTimeNow.Second + 1) > SecondMark ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
				}

				if (isAutoImportPlaylists)
				{
					try
					{
						// Each *.playlist file in the folder is parsed, added, saved and cached,
						// then deleted. If any step throws, the file stays in place and is tried
						// again on the next new second.
						DirectoryInfo importFolder = new DirectoryInfo(autoImportFolder);
						if (importFolder.Exists)
						{
							foreach (FileInfo file in importFolder.GetFiles("*.playlist"))
							{
								try
								{
									XmlDocument doc = new XmlDocument();
									// With no resolver, the loaded document does not fetch
									// external resources such as DTDs or entities.
									doc.XmlResolver = null;
									doc.Load(file.FullName);
									Playlist playlist = new Playlist(doc.SelectSingleNode("Playlist"));
									Playlists.Add(playlist);
									Save();
									UpdateClipNameCache(playlist);

									File.Delete(file.FullName);
								}
								catch
								{
								}
							}
						}
					}
					catch
					{
					}
				}

				// Starts at most one scheduled playlist per second: the first whose CheckSchedule
				// matches. The break is also needed because Playlists may have been modified
				// inside the loop.
				foreach (Playlist playlist in Playlists)
				{
					if (playlist.CheckSchedule(secondTimeNow))
					{
						PlaylistLoad(playlist, true);
						if (playlist._IsDeleteAfterStart)
						{
							Playlists.Remove(playlist);
							Save();
							// The removed playlist's stored index no longer points at it, so
							// prev/next navigation restarts from the beginning.
							activePlaylistIndex = -1;
						}
						break;
					}
				}
			}
			return refreshSeconds;
		}

		/// <summary>
		/// Removes PNG files in the data folder that no item's ThumbnailFileName refers to. Files
		/// whose full path contains "media_" are kept, and a file that cannot be deleted is
		/// skipped.
		/// </summary>
		private void Player_OnWindowClosing()
		{
			HashSet<string> files = new HashSet<string>();
			foreach (Playlist playlist in Playlists)
			{
				foreach (PlaylistItem item in playlist.Items)
				{
					files.Add(item.ThumbnailFileName);
				}
			}
			foreach (string file in Directory.GetFiles(LocalApplicationDataFolder, @"*.png"))
			{
				if (!string.IsNullOrEmpty(file) && !files.Contains(file) && !file.Contains("media_"))
				{
					try
					{
						File.Delete(file);
					}
					catch
					{
					}
				}
			}
		}

		private void Player_OnWindowClosed()
		{
			Output_Off();
		}

		/// <summary>
		/// Picks the status text by priority. Output off overrides everything. Then, while playing:
		/// paused, ended, playing. When not playing: error or ready if a playlist is loaded,
		/// otherwise idle. It always ends by refreshing the controls and times.
		/// </summary>
		private void UpdateStatus()
		{
			if (isOutputActive)
			{
				if (isPlaying)
				{
					if (isPaused)
					{
						TextStatus.Text = Properties.Resources.String_StatusPaused;
						TextStatus.Foreground = System.Windows.Media.Brushes.Gold;
					}
					else
					if (isEnded)
					{
						TextStatus.Text = Properties.Resources.String_StatusEnded;
						TextStatus.Foreground = System.Windows.Media.Brushes.Goldenrod;
					}
					else
					{
						TextStatus.Text = Properties.Resources.String_StatusPlaying;
						TextStatus.Foreground = System.Windows.Media.Brushes.Lime;
					}
				}
				else if (activePlaylist != null)
				{
					if (isError)
					{
						TextStatus.Text = Properties.Resources.String_StatusError;
						TextStatus.Foreground = System.Windows.Media.Brushes.Red;
					}
					else
					{
						TextStatus.Text = Properties.Resources.String_StatusReady;
						TextStatus.Foreground = System.Windows.Media.Brushes.LimeGreen;
					}
				}
				else
				{
					TextStatus.Text = Properties.Resources.String_StatusIdle;
					TextStatus.Foreground = System.Windows.Media.Brushes.Goldenrod;
				}
				ToolTipService.SetToolTip(ImageOnAir, Properties.Resources.String_HDMIon);
			}
			else
			{
					TextStatus.Text = Properties.Resources.String_StatusHDMIoff;
					TextStatus.Foreground = System.Windows.Media.Brushes.Red;
				ToolTipService.SetToolTip(ImageOnAir, Properties.Resources.String_HDMIoff);
			}
			UpdatePlayerControls();
			UpdateCurrentPlayTime();
		}

		private void UpdatePlayerControls()
		{
			// Play is disabled only while a non-seekable stream is playing. Otherwise it needs
			// active output and a loaded playlist.
			ButtonPlay.IsEnabled = isOutputActive && activePlaylist != null && (!isPlaying || activeClip == null || !activeClip.IsStream || isStreamSeekable);
			ButtonPrev.IsEnabled = isOutputActive && activePlaylist != null && CanPlay_Prev();
			ButtonNext.IsEnabled = isOutputActive && activePlaylist != null && CanPlay_Next();
			ButtonStop.IsEnabled = isOutputActive && activePlaylist != null;

			// The play image shows pause-active or play-active while playing, and inactive
			// otherwise.
			ButtonPlayImage.Source = isPlaying ? (isPaused ? imagePauseActive : imagePlayActive) : imagePlayInactive;
			ButtonPlay.Background = isPlaying ? brushButtonOn : brushButtonOff;

			// Stop is highlighted when a playlist is loaded on active output but nothing is
			// playing.
			if (isOutputActive && activePlaylist != null && !isPlaying)
			{
				ButtonStopImage.Source = imageStopActive;
				ButtonStop.Background = brushButtonOn;
			}
			else
			{
				ButtonStopImage.Source = imageStopInactive;
				ButtonStop.Background = brushButtonOff;
			}

			if (!dispatcherTimerImagePrev.IsEnabled)
			{
				ButtonPrevImage.Source = imagePrevInactive;
				ButtonPrev.Background = brushButtonOff;
			}
			if (!dispatcherTimerImageNext.IsEnabled)
			{
				ButtonNextImage.Source = imageNextInactive;
				ButtonNext.Background = brushButtonOff;
			}

			// Output and settings stay locked while a clip is playing, unless it has ended.
			ButtonOutput.IsEnabled = !isPlaying || isEnded;
			ButtonSettings.IsEnabled = !isPlaying || isEnded;
		}

		/// <summary>
		/// Stops current playback without the caller's further handling, then makes a clone of the
		/// playlist the active one. Adding, moving or removing clips therefore changes only the
		/// active copy, never the library entry. The library index is kept for prev/next
		/// navigation.
		/// </summary>
		private void PlaylistLoad(Playlist playlist, bool forcePlay)
		{
			Playback_Stop(false);

			activePlaylistIndex = Playlists.IndexOf(playlist);
			activePlaylistSwitcherButton = playlist.SwitcherButton;
			activePlaylist = (Playlist)playlist.Clone();
			// CurrentClipIndex −1 marks that no clip has been played from this copy yet.
			activePlaylist.CurrentClipIndex = -1;
			activePlaylist.CanCue(isOutputActive);
			ListBoxCurrentPlaylist.ItemsSource = activePlaylist.Items;

			CheckBoxPlaylistLoop.IsEnabled = true;
			CheckBoxPlaylistLoop.IsChecked = activePlaylist.Loop;

			UpdatePlaylistInfo();
			UpdateStatus();

			// Only a non-empty playlist cues its first clip; forcePlay is passed through to Cue.
			if (activePlaylist.Items.Count > 0)
			{
				Cue(activePlaylist.Items[0], false, forcePlay);
			}
		}

		/// <summary>
		/// Loads the first non-skipped playlist after the active index, wrapping once. If the first
		/// pass finds nothing, the index is reset to −1 and the second pass starts from the top.
		/// For example, with three playlists and index 2, pass two loads index 0. If every playlist
		/// is skipped, nothing loads and the index stays −1.
		/// </summary>
		private void PlaylistLoadNext()
		{
			for (int pass = 0; pass < 2; pass++)
			{
				foreach (Playlist playlist in Playlists)
				{
					if (!playlist._IsSkippedOnPrevNext)
					{
						if (Playlists.IndexOf(playlist) > activePlaylistIndex)
						{
							PlaylistLoad(playlist, false);
							return;
						}
					}
				}
				activePlaylistIndex = -1;
			}
		}

		/// <summary>
		/// Mirror of PlaylistLoadNext, walking from the last playlist to the first. On the first
		/// pass's failure, the index is set to Count so the second pass can select the last
		/// non-skipped playlist.
		/// </summary>
		private void PlaylistLoadPrev()
		{
			for (int pass = 0; pass < 2; pass++)
			{
				foreach (Playlist playlist in Playlists.Reverse())
				{
					if (!playlist._IsSkippedOnPrevNext)
					{ 
						if (Playlists.IndexOf(playlist) < activePlaylistIndex)
						{
							PlaylistLoad(playlist, false);
							return;
						}
					}
				}
				activePlaylistIndex = Playlists.Count;
			}
		}

		/// <summary>
		/// Also resets the playlist position display to zero. UpdateCurrentPlayTime fills it in
		/// again during playback.
		/// </summary>
		private void UpdatePlaylistInfo()
		{
			if (activePlaylist == null)
			{
				TextCurrentPlaylistName.Text = Properties.Resources.String_Noplaylistloaded;
				TextCurrentPlaylistRemain.Text = PlaylistItem.EmptyDuration();
				ButtonAddFile.IsEnabled = false;
			}
			else
			{
				TextCurrentPlaylistName.Text = activePlaylist.Name;
				TextCurrentPlaylistRemain.Text = PlaylistItem.FormatDuration(activePlaylist.Duration);
				ProgressCurrentPlaylistPosition.Maximum = activePlaylist.Duration;
				ButtonAddFile.IsEnabled = true;
			}
			ProgressCurrentPlaylistPosition.Value = 0;
			TextCurrentPlaylistPosition.Text = PlaylistItem.EmptyDuration();
		}

		/// <summary>
		/// For a loaded clip only the name, URL, thumbnail and progress maximum are set. Position
		/// and remaining time come from UpdateCurrentPlayTime.
		/// </summary>
		private void UpdateCurrentClipInfo()
		{
			if (activeClip == null)
			{
				TextCurrentClipName.Text = Properties.Resources.String_Nocliploaded;
				TextCurrentClipURL.Text = "";
				ImageCurrentClipThumbnail.Source = imageBlack;
				TextCurrentClipPosition.Text = PlaylistItem.EmptyDuration();
				TextCurrentClipRemain.Text = PlaylistItem.EmptyDuration();
				ProgressCurrentClipPosition.Value = 0;
			}
			else
			{
				TextCurrentClipName.Text = activeClip.Name;
				TextCurrentClipURL.Text = activeClip.MRL;
				ImageCurrentClipThumbnail.Source = activeClip.Thumbnail;

				ProgressCurrentClipPosition.Maximum = activeClip.Duration;
			}
		}

		private void UpdateCurrentPlayTime()
		{
			// A non-seekable stream's position comes from wall-clock time since
			// activeClipStartTime. Other clips use the player's Time divided by 100. Both are
			// capped at the clip's Duration.
			if (videoPlayer != null && activeClip != null)
			{
				if (activeClip.IsStream && !isStreamSeekable)
				{
					// The cast applies before the multiplication, so this advances in whole
					// seconds. For example, 12.7 s elapsed gives 12 × 10 = 120.
					activePlaylist.CurrentClipPosition = Math.Min(activeClip.Duration, (int)(DateTime.Now - activeClipStartTime).TotalSeconds * 10);
				}
				else
				{
					// For example, a player Time of 12,700 gives 127.
					activePlaylist.CurrentClipPosition = Math.Min(activeClip.Duration, (int)(videoPlayer.Time / 100));
				}
				ProgressCurrentClipPosition.Value = activePlaylist.CurrentClipPosition;
				TextCurrentClipPosition.Text = PlaylistItem.FormatDuration(activePlaylist.CurrentClipPosition);
				TextCurrentClipRemain.Text = PlaylistItem.FormatDuration(activeClip.Duration - activePlaylist.CurrentClipPosition);

				ProgressCurrentPlaylistPosition.Value = activePlaylist.PlaylistPosition;
				TextCurrentPlaylistPosition.Text = PlaylistItem.FormatDuration(activePlaylist.PlaylistPosition);
				TextCurrentPlaylistRemain.Text = PlaylistItem.FormatDuration(activePlaylist.Duration - activePlaylist.PlaylistPosition);
			}
		}
		#region Playlist List

		private void Button_Playlist_Load_Click(object sender, RoutedEventArgs e)
		{
			Playlist playlist = (Playlist)((Button)sender).DataContext;
			PlaylistLoad(playlist, false);
		}

		/// <summary>
		/// The editor works on a clone. Only when it returns true does the clone replace the
		/// original at the same position, so cancelling leaves the library unchanged.
		/// </summary>
		private void Button_Playlist_Edit_Click(object sender, RoutedEventArgs e)
		{
			Playlist playlist = (Playlist)((Button)sender).DataContext;
			Playlist newPlaylist = (Playlist)playlist.Clone();
			if (PlaylistEditorWindow.Show(this, newPlaylist, clipNameCache))
			{
				Playlists[Playlists.IndexOf(playlist)] = newPlaylist;
				UpdateClipNameCache(newPlaylist);
				Save();
			}
		}

		/// <summary>
		/// The copy goes through the editor with a prefixed name and is appended only if the editor
		/// returns true.
		/// </summary>
		private void Button_Playlist_Clone_Click(object sender, RoutedEventArgs e)
		{
			Playlist playlist = (Playlist)((Button)sender).DataContext;
			Playlist newPlaylist = (Playlist)playlist.Clone();
			newPlaylist.Name = Properties.Resources.String_Copyof + playlist.Name;
			if (PlaylistEditorWindow.Show(this, newPlaylist, clipNameCache))
			{
				Playlists.Add(newPlaylist);
				UpdateClipNameCache(newPlaylist);
				Save();
			}
		}

		private void Button_Playlist_Export_Click(object sender, RoutedEventArgs e)
		{
			Playlist playlist = (Playlist)((Button)sender).DataContext;

			Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog();
			dialog.Filter = Properties.Resources.String_Playlistfiles +  "|*.playlist";
			if (dialog.ShowDialog() == true)
			{
				try
				{
					// The using closes the file on every path, so a failed export leaves it unlocked.
					using XmlTextWriter xmlWriter = new XmlTextWriter(dialog.FileName, Encoding.UTF8);
					xmlWriter.Formatting = Formatting.Indented;
					xmlWriter.Indentation = 2;

					xmlWriter.WriteStartDocument();
					// Written with true as the second argument, where Save passes false for
					// library entries.
					playlist.ToXML(xmlWriter, true);
					xmlWriter.WriteEndDocument();

					xmlWriter.Close();
				}
				catch
				{
					MessageBoxWarning.Show(this, Properties.Resources.String_ExportError);
				}
			}
		}

		/// <summary>
		/// The stored index is reset because removing a playlist shifts the positions of the ones
		/// after it.
		/// </summary>
		private void Button_Playlist_Delete_Click(object sender, RoutedEventArgs e)
		{
			Button button = (Button)sender;
			Playlist playlist = (Playlist)button.DataContext;
			// The playlist is removed only when the answer is Yes. The box is anchored at the
			// button's top-right corner.
			if (MessageBoxQuestion.Show(this, string.Format(Properties.Resources.String_Deleteplaylist, playlist.Name), false, button.PointToScreen(new Point(button.ActualWidth, 0))) == MessageBoxQuestionResult.Yes)
			{
				Playlists.Remove(playlist);
				Save();
				activePlaylistIndex = -1;
			}
		}
		#endregion
		#region Playlist Library

		/// <summary>
		/// New playlists are not passed to UpdateClipNameCache here, unlike the edit, clone and
		/// import paths.
		/// </summary>
		private void ButtonNewPlaylist_Click(object sender, RoutedEventArgs e)
		{
			Playlist playlist = new Playlist();
			if (PlaylistEditorWindow.Show(this, playlist, clipNameCache))
			{
				Playlists.Add(playlist);
				Save();
			}
		}

		private void ButtonImportPlaylist_Click(object sender, RoutedEventArgs e)
		{
			Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
			dialog.CheckFileExists = true;
			dialog.Filter = Properties.Resources.String_Playlistfiles + "|*.playlist";
			if (dialog.ShowDialog() == true)
			{
				try
				{
					XmlDocument doc = new XmlDocument();
					doc.XmlResolver = null;
					doc.Load(dialog.FileName);
					Playlist playlist = new Playlist(doc.SelectSingleNode("Playlist"));
					Playlists.Add(playlist);
					Save();
					UpdateClipNameCache(playlist);
				}
				catch
				{
					MessageBoxWarning.Show(this, Properties.Resources.String_ImportError);
				}
			}
		}

		/// <summary>
		/// DragOver and DragLeave reuse the flag computed in DragEnter. One playlist file among the
		/// dragged files is enough to allow the drop.
		/// </summary>
		private void ListBoxPlaylists_HandleAllowDrop(DragEventArgs e)
		{
			if (!isListBoxPlaylistsDropOK)
			{
				e.Effects = System.Windows.DragDropEffects.None;
			}
			e.Handled = true;
		}

		private void ListBoxPlaylists_DragEnter(object sender, DragEventArgs e)
		{
			isListBoxPlaylistsDropOK = false;
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				string[] fileNames = (string[])e.Data.GetData(DataFormats.FileDrop, false);
				foreach (string fileName in fileNames)
				{
					if (VideoFiles.isPlaylistFile(fileName))
					{
						isListBoxPlaylistsDropOK = true;
						break;
					}
				}
			}
			ListBoxPlaylists_HandleAllowDrop(e);
		}

		private void ListBoxPlaylists_DragOver(object sender, DragEventArgs e)
		{
			ListBoxPlaylists_HandleAllowDrop(e);
		}

		private void ListBoxPlaylists_DragLeave(object sender, DragEventArgs e)
		{
			ListBoxPlaylists_HandleAllowDrop(e);
		}

		/// <summary>
		/// Each dropped playlist file is imported and saved on its own. A file that fails to parse
		/// is skipped without a message.
		/// </summary>
		private void ListBoxPlaylists_Drop(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				string[] fileNames = (string[])e.Data.GetData(DataFormats.FileDrop, false);
				foreach (string fileName in fileNames)
				{
					if (VideoFiles.isPlaylistFile(fileName))
					{
						try
						{
							XmlDocument doc = new XmlDocument();
							doc.XmlResolver = null;
							doc.Load(fileName);
							Playlist playlist = new Playlist(doc.SelectSingleNode("Playlist"));
							Playlists.Add(playlist);
							Save();
							UpdateClipNameCache(playlist);
						}
						catch
						{
						}
					}
				}
			}
		}
		#endregion
		#region Playlist Contents

		/// <summary>
		/// The new item takes its cached name if its path is in clipNameCache, otherwise the file
		/// name without extension. It is added to whichever playlist is active when the dialog
		/// closes, and CanCue is rerun so the new clip's cue state reflects the current output
		/// state.
		/// </summary>
		private void ButtonAddFile_Click(object sender, RoutedEventArgs e)
		{
			if (activePlaylist != null)
			{
				Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
				dialog.CheckFileExists = true;
				dialog.Filter = Properties.Resources.String_Videofiles + "|*.m2v;*.m4v;*.mpg;*.mpeg2;*.divx;*.dv;*.m1v;*.m2ts;*.mkv;*.mov;*.mp4;*.ts;*.vob;*.avi;*.wmv;";
				if (dialog.ShowDialog().Value)
				{
					if (activePlaylist != null)
					{
						string fileName = dialog.FileName;
						PlaylistItem item = new PlaylistItem(clipNameCache.ContainsKey(fileName) ? clipNameCache[fileName] : System.IO.Path.GetFileNameWithoutExtension(fileName), fileName, 0);
						activePlaylist.AddItem(item);
						activePlaylist.CanCue(isOutputActive);
						UpdatePlaylistInfo();
					}
				}
			}
		}

		private void ListBoxCurrentPlaylist_HandleAllowDrop(DragEventArgs e)
		{
			if (!isListBoxCurrentPlaylistDropOK)
			{
				e.Effects = System.Windows.DragDropEffects.None;
			}
			e.Handled = true;
		}

		/// <summary>
		/// Accepts the drag only when a playlist is loaded and at least one dragged file counts as
		/// a video file.
		/// </summary>
		private void ListBoxCurrentPlaylist_DragEnter(object sender, DragEventArgs e)
		{
			isListBoxCurrentPlaylistDropOK = false;
			if (activePlaylist != null && e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				string[] fileNames = (string[])e.Data.GetData(DataFormats.FileDrop, false);
				foreach (string fileName in fileNames)
				{
					if (VideoFiles.isVideoFile(fileName))
					{
						isListBoxCurrentPlaylistDropOK = true;
						break;
					}
				}
			}
			ListBoxCurrentPlaylist_HandleAllowDrop(e);
		}

		private void ListBoxCurrentPlaylist_DragOver(object sender, DragEventArgs e)
		{
			ListBoxCurrentPlaylist_HandleAllowDrop(e);
		}

		private void ListBoxCurrentPlaylist_DragLeave(object sender, DragEventArgs e)
		{
			ListBoxCurrentPlaylist_HandleAllowDrop(e);
		}

		/// <summary>
		/// Non-video files in the drop are ignored. CanCue and the info refresh run once after all
		/// accepted files are added.
		/// </summary>
		private void ListBoxCurrentPlaylist_Drop(object sender, DragEventArgs e)
		{
			if (activePlaylist != null && e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				string[] fileNames = (string[])e.Data.GetData(DataFormats.FileDrop, false);
				foreach (string fileName in fileNames)
				{
					if (VideoFiles.isVideoFile(fileName))
					{
						PlaylistItem item = new PlaylistItem(clipNameCache.ContainsKey(fileName) ? clipNameCache[fileName] : System.IO.Path.GetFileNameWithoutExtension(fileName), fileName, 0);
						activePlaylist.AddItem(item);
					}
				}
				activePlaylist.CanCue(isOutputActive);
				UpdatePlaylistInfo();
			}
		}

		/// <summary>
		/// The Loop setting changes only the active copy, and the controls are refreshed so
		/// CanPlay_Prev and CanPlay_Next are recomputed.
		/// </summary>
		private void CheckBoxPlaylistLoop_Click(object sender, RoutedEventArgs e)
		{
			activePlaylist.Loop = CheckBoxPlaylistLoop.IsChecked == true;
			UpdatePlayerControls();
		}

		/// <summary>
		/// The setting applies to this session only; nothing here writes it back to the settings.
		/// </summary>
		private void CheckBoxPlaylistSingle_Click(object sender, RoutedEventArgs e)
		{
			isSingleClipMode = CheckBoxPlaylistSingle.IsChecked == true;
		}
		#endregion

		#region PlaylistItem

		private void Button_PlaylistItem_Cue_Click(object sender, RoutedEventArgs e)
		{
			PlaylistItem item = (PlaylistItem)((Button)sender).DataContext;
			Cue(item, true, false);
		}

		/// <summary>
		/// Items are addressed by their own Index inside the active copy.
		/// </summary>
		private void Button_PlaylistItem_MoveUp_Click(object sender, RoutedEventArgs e)
		{
			PlaylistItem item = (PlaylistItem)((Button)sender).DataContext;
			activePlaylist.MoveItemUp(item.Index);
		}

		private void Button_PlaylistItem_MoveDown_Click(object sender, RoutedEventArgs e)
		{
			PlaylistItem item = (PlaylistItem)((Button)sender).DataContext;

			activePlaylist.MoveItemDown(item.Index);
		}

		/// <summary>
		/// After removal the playlist totals change, so the position display is recomputed when a
		/// clip is active.
		/// </summary>
		private void Button_PlaylistItem_Remove_Click(object sender, RoutedEventArgs e)
		{
			PlaylistItem item = (PlaylistItem)((Button)sender).DataContext;

			activePlaylist.RemoveItem(item.Index);
			UpdatePlaylistInfo();
			if (activePlaylist != null && activeClip != null)
			{
				UpdateCurrentPlayTime();
			}
		}
		#endregion

		#region Remote Control Button Presses

		/// <summary>
		/// Codes 1–3 control playback and need active output and a loaded playlist. Codes 4 and 5
		/// step through playlists with no such check. Any other code maps to a switcher button by
		/// subtracting 6, so code 6 is button 0 and code 9 is button 3. The first playlist with
		/// that button is loaded, and if none matches nothing happens.
		/// </summary>
		private void Remote_ButtonPressed(int Action)
		{
			switch (Action)
			{
				case 1:
					if (isOutputActive && activePlaylist != null)
					{
						Playback_PlayPause();
					}
					break;
				case 2:
					if (isOutputActive && activePlaylist != null)
					{
						Playback_Prev();
					}
					break;
				case 3:
					if (isOutputActive && activePlaylist != null)
					{
						Playback_Next(false);
					}
					break;
				case 4:
					PlaylistLoadPrev();
					break;
				case 5:
					PlaylistLoadNext();
					break;
				default:
					int SwitcherButton = Action - 6;
					foreach (Playlist playlist in Playlists)
					{
						if (playlist.SwitcherButton == SwitcherButton)
						{
							PlaylistLoad(playlist, false);
							break;
						}
					}
					break;
			}

		}
		#endregion


	}
}
