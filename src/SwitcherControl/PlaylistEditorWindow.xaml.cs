/*
 * Edits one Playlist in a modal dialog. LoadData copies the schedule and switcher settings into
 * controls, and SaveData writes them back only when Show gets a true DialogResult, while
 * reordering, adding and removing items change the playlist at once. New files and URLs are first
 * played in the embedded VLC player, and VideoPlayer_TimeChanged turns them into PlaylistItems
 * only after a second of playback; a DispatcherTimer turns a stall into AddMediaError, and
 * isAddingMedia blocks most other handlers meanwhile. Preview playback runs through Cue,
 * Playback_Next/Prev and Playback_Stop, which share activeClip and the media fields. Clip
 * durations and positions are kept in tenths of a second.
 */
using Declarations;
using Declarations.Events;
using Declarations.Media;
using Declarations.Players;
using Implementation;
using Microsoft.Win32;
using SwitcherControl.Properties;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml;
using Xceed.Wpf.Toolkit;

namespace SwitcherControl
{
	/// <summary>
	/// Interaction logic for PlaylistEditorWindow.xaml
	/// </summary>
	public partial class PlaylistEditorWindow : Window
	{
		// vlc.net
		private IMediaPlayerFactory mediaPlayerFactory;

		// program
		private Playlist activePlaylist;
		/// <summary>
		/// Shared with the caller; when it holds an MRL, its name wins over the file name for a
		/// newly probed file.
		/// </summary>
		private Dictionary<string, string> clipNameCache; // key: MRL, value: FileName(without extension for video file) or default StreamName

		// process
		private IVideoPlayer videoPlayer;
		/// <summary>
		/// Holds at most the single URL or stream played by mediaPlayer; Playback_Stop clears it.
		/// </summary>
		private IMediaList mediaList;
		private IMediaListPlayer mediaPlayer; // only 1 media in mediaList
		/// <summary>
		/// Media for the file being probed or previewed; Playback_Stop disposes and nulls it, and a
		/// multi-file add swaps it for each file in turn.
		/// </summary>
		private IMediaFromFile mediaFromFile;
		/// <summary>
		/// Media for a URL or stream clip, disposed and nulled by Playback_Stop.
		/// </summary>
		private IMedia mediaStream;
		/// <summary>
		/// Gate checked at the top of most handlers; set when a file or URL probe starts, cleared
		/// when the last item is added or by AddMediaError.
		/// </summary>
		private volatile bool isAddingMedia;
		private bool isAddingMediaFile; // adding media file(otherwise url)
		private volatile int replaceFileIndex = -1; // -1:add new, other:replace
		private string addingMediaFileName = string.Empty; // MRL(= file name) currently adding
		/// <summary>
		/// Queue for one add: the head is the file being probed and is removed once its item
		/// exists.
		/// </summary>
		private List<string> addingMediaFilesList = new List<string>(); // MRLs(= file names) will be added
		private int addingMediaFilePosition = -1; // Adding position of the multiple files added
		/// <summary>
		/// A new timer for each probe step, 3000 ms for files and 10000 ms for URLs; its Tick
		/// reports failure, so StopTimeoutTimer must run as soon as playback is confirmed.
		/// </summary>
		private DispatcherTimer currentMediaAddTimeoutTimer;
		private PlaylistItem addingPlaylistItemURL; // have clip information after open(playing) video file
		/// <summary>
		/// While true, position events do not overwrite the value the user is dragging.
		/// </summary>
		private volatile bool isPositionSliderDragged;
		private PlaylistItem activeClip; // current playing clip
		private DispatcherTimer activeStreamPlaybackTimer; // for checking current clip position without video-events when stream clip played
		private DateTime activeClipStartTime; // for checking current clip position without video-events when stream clip played
		/// <summary>
		/// Reset by every Playback_Stop; set by VideoPlayer_TimeChanged once a playing stream
		/// reports time and IsSeekable, which moves UpdateCurrentPlayTime from wall-clock time to
		/// player time.
		/// </summary>
		private volatile bool isStreamSeekable; // video file is seekable
		/// <summary>
		/// Set each time the list player starts; VideoPlayer_MediaEnded then ignores one MediaEnded
		/// and clears it, and Playback_Stop also clears it.
		/// </summary>
		private volatile bool skipMediaEnd; // condition for play next clip when current clip ended

		/// <summary>
		/// Playback_Stop, called last, resets the time texts and buttons only when videoPlayer
		/// exists, so the players are built before it runs.
		/// </summary>
		public PlaylistEditorWindow(MainWindow argOwner, Playlist argactivePlaylist, Dictionary<string, string> argClipNameCache)
		{
			this.Owner = argOwner;
			this.activePlaylist = argactivePlaylist;
			this.clipNameCache = argClipNameCache;

			InitializeComponent();

			// vlc.net
			this.mediaPlayerFactory = new Implementation.MediaPlayerFactory(new string[] { "--ignore-config", "--no-osd", "--high-priority" }, false, false);
			// videoPlayer draws the picture; mediaPlayer wraps it with mediaList so URLs play
			// through a list, while files open on videoPlayer directly.
			this.videoPlayer = this.mediaPlayerFactory.CreatePlayer<IVideoPlayer>();
			this.mediaList = this.mediaPlayerFactory.CreateMediaList<IMediaList>();
			this.mediaPlayer = this.mediaPlayerFactory.CreateMediaListPlayer<IMediaListPlayer>(this.mediaList, this.videoPlayer);
			// Picks the output module named adummy with no device so previews stay silent; when no
			// such module exists, no module is set here and only Volume 0 mutes the player.
			foreach (AudioOutputModuleInfo module in this.mediaPlayerFactory.AudioOutputModules)
			{
				this.mediaPlayerFactory.GetAudioOutputDevices(module);
				if (module.Name == "adummy")
				{
					this.videoPlayer.SetAudioOutputModuleAndDevice(module, null); // disable audio
					break;
				}
			}
			// VLC renders into the native handle of a WinForms panel set as PlayerWindow's child,
			// with VLC's own key and mouse handling turned off.
			System.Windows.Forms.Panel vlcH = new System.Windows.Forms.Panel();
			vlcH.BackColor = System.Drawing.Color.Black;
			this.PlayerWindow.Child = vlcH;
			this.videoPlayer.WindowHandle = vlcH.Handle;
			this.videoPlayer.KeyInputEnabled = false;
			this.videoPlayer.MouseInputEnabled = false;
			this.videoPlayer.Volume = 0;
			// Each of these handlers queues its work with Dispatcher.BeginInvoke before touching
			// controls.
			this.videoPlayer.Events.PlayerPositionChanged += new EventHandler<MediaPlayerPositionChanged>(this.VideoPlayer_PlayerPositionChanged);
			this.videoPlayer.Events.TimeChanged += new EventHandler<MediaPlayerTimeChanged>(this.VideoPlayer_TimeChanged);
			this.videoPlayer.Events.MediaEnded += new EventHandler(this.VideoPlayer_MediaEnded);
			this.videoPlayer.Events.PlayerEncounteredError += new EventHandler(this.VideoPlayer_EncounteredError);

			// Bindings read the playlist through DataContext; the controls LoadData fills by hand
			// are the ones SaveData reads back.
			this.DataContext = this.activePlaylist;
			this.LoadData();
			this.EnableControls();
			this.Playback_Stop();
		}

		/// <summary>
		/// Stops the probe timer and playback first, so Playback_Stop disposes the media while the
		/// players still exist; then events are detached and the players, list and factory
		/// disposed.
		/// </summary>
		private void Window_Closed(object sender, EventArgs e)
		{
			this.StopTimeoutTimer();
			this.Playback_Stop();
			if (this.videoPlayer != null)
			{
				// remove events
				this.videoPlayer.Events.PlayerPositionChanged -= new EventHandler<MediaPlayerPositionChanged>(this.VideoPlayer_PlayerPositionChanged);
				this.videoPlayer.Events.TimeChanged -= new EventHandler<MediaPlayerTimeChanged>(this.VideoPlayer_TimeChanged);
				this.videoPlayer.Events.MediaEnded -= new EventHandler(this.VideoPlayer_MediaEnded);
				this.videoPlayer.Events.PlayerEncounteredError -= new EventHandler(this.VideoPlayer_EncounteredError);

				// release vlc.net
				this.videoPlayer.Dispose();
				this.videoPlayer = null;
			}
			if (this.mediaPlayer != null)
			{
				this.mediaPlayer.Dispose();
				this.mediaPlayer = null;
			}
			if (this.mediaList != null)
			{
				this.mediaList.Dispose();
				this.mediaList = null;
			}
			this.mediaPlayerFactory.Dispose();
		}

		private void Window_ContentRendered(object sender, EventArgs e)
		{
			// An empty playlist opens the add-file popup at once; with StaysOpen false, a click
			// elsewhere closes it.
			if (this.activePlaylist != null && this.activePlaylist.Items.Count == 0) // empty playlist
			{
				// Open file add popup
				this.PopupAddFile.IsOpen = true;
				this.PopupAddFile.StaysOpen = false;
			}
		}

		private void LoadData()
		{
			// Items are bound by reference, so edits made in this window show in the list right
			// away.
			this.ListBoxCurrentPlaylist.ItemsSource = this.activePlaylist.Items;

			this.CheckBoxStartOn.IsChecked = activePlaylist.IsScheduledTime;
			this.DateTimePickerStartDate.Value = activePlaylist.ScheduleStartTime;

			this.CheckBoxRepeatEvery.IsChecked = activePlaylist._IsScheduledRepeat;
			// The repeat interval is stored in whole seconds and shown as a time on the start
			// date: 5400 becomes hour 1, minute 30, second 0.
			this.TimePickerRepeat.Value = new DateTime(activePlaylist.ScheduleStartTime.Year, activePlaylist.ScheduleStartTime.Month, activePlaylist.ScheduleStartTime.Day,
				activePlaylist._ScheduleRepeatTimeSec / 3600, activePlaylist._ScheduleRepeatTimeSec % 3600 / 60, activePlaylist._ScheduleRepeatTimeSec % 60);

			this.CheckBoxRepeatDaily.IsChecked = activePlaylist._IsScheduledDaily;
			// Weekday bits run from Monday at 0x1 to Sunday at 0x40; a mask of 0x41 checks only
			// Monday and Sunday. SaveData builds the mask with the same bits.
			this.CheckBoxRepeatMonday.IsChecked = (activePlaylist._ScheduleDaysMask & 0x1) != 0;
			this.CheckBoxRepeatTuesday.IsChecked = (activePlaylist._ScheduleDaysMask & 0x2) != 0;
			this.CheckBoxRepeatWednesday.IsChecked = (activePlaylist._ScheduleDaysMask & 0x4) != 0;
			this.CheckBoxRepeatThursday.IsChecked = (activePlaylist._ScheduleDaysMask & 0x8) != 0;
			this.CheckBoxRepeatFriday.IsChecked = (activePlaylist._ScheduleDaysMask & 0x10) != 0;
			this.CheckBoxRepeatSaturday.IsChecked = (activePlaylist._ScheduleDaysMask & 0x20) != 0;
			this.CheckBoxRepeatSunday.IsChecked = (activePlaylist._ScheduleDaysMask & 0x40) != 0;

			this.CheckBoxDeleteAfterStart.IsChecked = this.activePlaylist._IsDeleteAfterStart;

			// SwitcherButton is an index into the combo box items, and SaveData stores
			// SelectedIndex back into it.
			this.ComboBoxSwitcherButton.SelectedItem = this.ComboBoxSwitcherButton.Items[this.activePlaylist.SwitcherButton];

			this.CheckBoxSkipOnPrevNext.IsChecked = activePlaylist._IsSkippedOnPrevNext;
		}

		/// <summary>
		/// Called by Show after ShowDialog returned true, so it reads the controls of the closed
		/// window.
		/// </summary>
		private void SaveData() // save data that cannot database-bind
		{
			this.activePlaylist._IsScheduledRepeat = (bool)this.CheckBoxRepeatEvery.IsChecked;
			if (this.TimePickerRepeat.Value != null)
			{
				DateTime dt = (DateTime)this.TimePickerRepeat.Value;
				// Only hour, minute and second count: 01:30:00 gives 3600 + 1800 + 0 = 5400. An
				// interval of 0 turns interval repeat off.
				this.activePlaylist._ScheduleRepeatTimeSec = dt.Hour * 3600 + dt.Minute * 60 + dt.Second;
				if (this.activePlaylist._ScheduleRepeatTimeSec == 0) { this.activePlaylist._IsScheduledRepeat = false; }
			}

			this.activePlaylist._IsScheduledDaily = (bool)this.CheckBoxRepeatDaily.IsChecked;

			// All weekdays unchecked gives mask 0, which turns daily scheduling off below.
			int weekDaysMask = 0;
			if (this.CheckBoxRepeatMonday.IsChecked.GetValueOrDefault()) { weekDaysMask |= 0x1; }
			if (this.CheckBoxRepeatTuesday.IsChecked.GetValueOrDefault()) { weekDaysMask |= 0x2; }
			if (this.CheckBoxRepeatWednesday.IsChecked.GetValueOrDefault()) { weekDaysMask |= 0x4; }
			if (this.CheckBoxRepeatThursday.IsChecked.GetValueOrDefault()) { weekDaysMask |= 0x8; }
			if (this.CheckBoxRepeatFriday.IsChecked.GetValueOrDefault()) { weekDaysMask |= 0x10; }
			if (this.CheckBoxRepeatSaturday.IsChecked.GetValueOrDefault()) { weekDaysMask |= 0x20; }
			if (this.CheckBoxRepeatSunday.IsChecked.GetValueOrDefault()) { weekDaysMask |= 0x40; }
			this.activePlaylist._ScheduleDaysMask = weekDaysMask;
			if (this.activePlaylist._ScheduleDaysMask == 0) { this.activePlaylist._IsScheduledDaily = false; }

			this.activePlaylist._IsDeleteAfterStart = (bool)this.CheckBoxDeleteAfterStart.IsChecked;
			// Delete-after-start is kept only for a playlist that repeats neither daily nor at an
			// interval, matching EnableControls, which hides the box in those cases.
			if (this.activePlaylist._IsScheduledDaily || this.activePlaylist._IsScheduledRepeat) { this.activePlaylist._IsDeleteAfterStart = false; }

			this.activePlaylist.SwitcherButton = this.ComboBoxSwitcherButton.SelectedIndex;

			this.activePlaylist._IsSkippedOnPrevNext = (bool)this.CheckBoxSkipOnPrevNext.IsChecked;
		}

		/// <summary>
		/// Runs the editor modally; only a true result copies the control values into the playlist,
		/// and that result is returned to the caller.
		/// </summary>
		public static bool Show(MainWindow argOwner, Playlist argactivePlaylist, Dictionary<string, string> argClipNameCache)
		{
			PlaylistEditorWindow thisWindow = new PlaylistEditorWindow(argOwner, argactivePlaylist, argClipNameCache);
			bool bModalResult = thisWindow.ShowDialog().GetValueOrDefault();
			if (bModalResult) { thisWindow.SaveData(); }
			return bModalResult;
		}

		/// <summary>
		/// With items present, asks whether to save: Yes closes with true, No with false, and any
		/// other answer leaves the dialog open. An empty playlist closes as discarded without
		/// asking.
		/// </summary>
		private void AskSave()
		{
			if (activePlaylist.Items.Count > 0)
			{
				MessageBoxQuestionResult messageBoxResult = MessageBoxQuestion.Show(this, Properties.Resources.String_Playlistnotsaved, true);
				if (messageBoxResult == MessageBoxQuestionResult.Yes)
				{
					this.DialogResult = true; // Save
					return;
				}
				else if (messageBoxResult == MessageBoxQuestionResult.No)
				{
					this.DialogResult = false; // Discard
					return;
				}
			}
			else
			{
				this.DialogResult = false; // Discard
			}
		}

		private void WindowTitle_Close_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Closing is refused while media is being added.
			if (this.isAddingMedia) { return; }
			this.AskSave();
			e.Handled = true;
		}

		private void WindowTitle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			this.DragMove();
		}

		private void ButtonSave_Click(object sender, RoutedEventArgs e)
		{
			if (isAddingMedia) { return; }

			// An empty playlist can't be saved; the user is warned and the dialog stays open.
			if (activePlaylist.Items.Count == 0)
			{
				MessageBoxWarning.Show(this, Properties.Resources.String_Playlistisempty);
				return;
			}

			this.DialogResult = true; // Save
		}

		private void ButtonDiscard_Click(object sender, RoutedEventArgs e)
		{
			if (isAddingMedia) { return; }

			this.AskSave();
		}

		private void Button_PlaylistItem_Cue_Click(object sender, RoutedEventArgs e)
		{
			if (isAddingMedia) { return; }

			// Each row's button carries its PlaylistItem as DataContext.
			PlaylistItem clip = (PlaylistItem)((Button)sender).DataContext;
			this.Cue(clip);
		}

		private void Button_PlaylistItem_MoveUp_Click(object sender, RoutedEventArgs e)
		{
			if (isAddingMedia) { return; }

			// Stopping first sets activeClip to null and CurrentClipIndex to -1 before the indexes
			// change.
			this.Playback_Stop();

			PlaylistItem thisItem = (PlaylistItem)((Button)sender).DataContext;
			this.activePlaylist.MoveItemUp(thisItem.Index);
		}

		private void Button_PlaylistItem_MoveDown_Click(object sender, RoutedEventArgs e)
		{
			if (isAddingMedia) { return; }

			this.Playback_Stop();

			PlaylistItem thisItem = (PlaylistItem)((Button)sender).DataContext;
			this.activePlaylist.MoveItemDown(thisItem.Index);
		}

		private void Button_PlaylistItem_Remove_Click(object sender, RoutedEventArgs e)
		{
			if (isAddingMedia) { return; }

			this.Playback_Stop();

			PlaylistItem thisItem = (PlaylistItem)((Button)sender).DataContext;
			this.activePlaylist.RemoveItem(thisItem.Index);
		}

		private void Button_PlaylistItem_Replace_Click(object sender, RoutedEventArgs e)
		{
			// No gate is needed here because AddFile returns early while media is being added.
			PlaylistItem thisItem = (PlaylistItem)((Button)sender).DataContext;
			this.AddFile(thisItem.Index);
		}

		private void PlaylistItem_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Marked handled before the gate, so PlaylistItemBorder_MouseLeftButtonDown, which
			// skips handled events, does not start a row drag from this click.
			e.Handled = true;

			if (isAddingMedia) { return; }

			PlaylistItem thisItem = (PlaylistItem)((System.Windows.Controls.Image)sender).DataContext;
			this.activePlaylist.SetPlaylistThumbnail(thisItem);
		}

		/// <summary>
		/// Copies the clicked row's MRL; any exception from Clipboard.SetText is swallowed and
		/// nothing is copied.
		/// </summary>
		private void PlaylistItem_MRL_MouseButtonDown(object sender, MouseButtonEventArgs e)
		{
			e.Handled = true;

			if (isAddingMedia) { return; }

			// Copy to the clipboard
			try { Clipboard.SetText(((PlaylistItem)((TextBlock)sender).DataContext).MRL); }
			catch { }
		}

		// Append new file
		private void Button_AddFile_Click(object sender, RoutedEventArgs e)
		{
			this.AddFile(-1);
		}

		// Append new file(-1), Replace(other)
		private void AddFile(int replaceIndex)
		{
			// Starts a probe chain: the first selected file is opened and played, and
			// VideoPlayer_TimeChanged adds it and opens the next; nothing is added to the playlist
			// here.
			if (isAddingMedia) { return; }

			this.Playback_Stop();

			OpenFileDialog objDialog = new OpenFileDialog();
			objDialog.CheckFileExists = true;
			objDialog.Filter = Properties.Resources.String_Videofiles + "|*.m2v;*.m4v;*.mpg;*.mpeg2;*.divx;*.dv;*.m1v;*.m2ts;*.mkv;*.mov;*.mp4;*.ts;*.vob;*.avi;*.wmv;";
			// Multiple selection only when appending, so a replace always has exactly one file.
			objDialog.Multiselect = (replaceIndex == -1);
			if ((bool)objDialog.ShowDialog())
			{
				// Get all selected file names
				this.addingMediaFilesList.Clear();
				foreach (string mrl in objDialog.FileNames) { this.addingMediaFilesList.Add(mrl); }
				if (this.addingMediaFilesList.Count > 0)
				{
					this.isAddingMedia = true;
					this.isAddingMediaFile = true;
					// -1 appends; any other value is the index ReplaceItem overwrites in
					// VideoPlayer_TimeChanged.
					this.replaceFileIndex = replaceIndex;
					Mouse.OverrideCursor = Cursors.Wait;

					// Play
					this.addingMediaFileName = this.addingMediaFilesList[0];
					// -1 appends at the end rather than inserting at a drop position.
					this.addingMediaFilePosition = -1;
					this.mediaFromFile = this.mediaPlayerFactory.CreateMedia<IMediaFromFile>(this.addingMediaFileName);
					this.videoPlayer.Open(this.mediaFromFile);
					this.videoPlayer.Play();

					// Begin wait for play video
					this.currentMediaAddTimeoutTimer = new DispatcherTimer();
					// The file has three seconds to reach one second of playback, otherwise the
					// Tick reports it as unreadable.
					this.currentMediaAddTimeoutTimer.Interval = new TimeSpan(0, 0, 0, 0, 3000);
					this.currentMediaAddTimeoutTimer.Tick += new EventHandler(this.CurrentMediaAddTimeoutTimer_Tick);
					this.currentMediaAddTimeoutTimer.Start();
				}
			}
		}

		// Check if point belongs to visual
		private static bool IsMouseOverTarget(Visual target, Point point)
		{
			// The point is relative to target, and GetDescendantBounds covers the target and all
			// it draws, so a hit anywhere on the row counts.
			return VisualTreeHelper.GetDescendantBounds(target).Contains(point);
		}

		/// <summary>
		/// Decided once per drag in DragEnter and applied again on every drag event through
		/// ListBoxCurrentPlaylist_HandleAllowDrop.
		/// </summary>
		bool isListBoxCurrentPlaylistDropOK;
		private void ListBoxCurrentPlaylist_HandleAllowDrop(DragEventArgs e)
		{
			if (!this.isListBoxCurrentPlaylistDropOK)
			{
				e.Effects = DragDropEffects.None;
			}
			e.Handled = true;
		}

		private void ListBoxCurrentPlaylist_DragEnter(object sender, DragEventArgs e)
		{
			// A drop is allowed for a PlaylistItem dragged from a row, or for dropped files when
			// at least one passes VideoFiles.isVideoFile; during a probe nothing is allowed.
			this.isListBoxCurrentPlaylistDropOK = false;

			if (!this.isAddingMedia)
			{
				if (e.Data.GetDataPresent(typeof(PlaylistItem)))
				{
					// Drag item
					this.isListBoxCurrentPlaylistDropOK = true;
				}
				else if (e.Data.GetDataPresent(DataFormats.FileDrop))
				{
					// Drag files from Explorer
					var dropFiles = (string[])e.Data.GetData(DataFormats.FileDrop);
					foreach (var name in dropFiles)
					{
						if (VideoFiles.isVideoFile(name))
						{
							this.isListBoxCurrentPlaylistDropOK = true;
							break;
						}
					}
				}
			}

			this.ListBoxCurrentPlaylist_HandleAllowDrop(e);
		}

		private void ListBoxCurrentPlaylist_DragOver(object sender, DragEventArgs e)
		{
			this.ListBoxCurrentPlaylist_HandleAllowDrop(e);
		}

		private void ListBoxCurrentPlaylist_DragLeave(object sender, DragEventArgs e)
		{
			this.ListBoxCurrentPlaylist_HandleAllowDrop(e);
		}

		private void ListBoxCurrentPlaylist_Drop(object sender, DragEventArgs e)
		{
			if (isAddingMedia) { return; }

			this.Playback_Stop();

			// Row drags carry the PlaylistItem itself; the target row is found by hit-testing each
			// container against the mouse position.
			if (e.Data.GetDataPresent(typeof(PlaylistItem)))
			{
				PlaylistItem itemDrag = e.Data.GetData(typeof(PlaylistItem)) as PlaylistItem;
				PlaylistItem itemDrop = null;
				for (int i = 0; i < this.ListBoxCurrentPlaylist.Items.Count; ++i)
				{
					// ContainerFromIndex gives null for rows that have no generated container;
					// those rows are skipped.
					ListBoxItem listBoxItem = this.ListBoxCurrentPlaylist.ItemContainerGenerator.ContainerFromIndex(i) as ListBoxItem;
					if (listBoxItem != null)
					{
						if (IsMouseOverTarget(listBoxItem, e.GetPosition(listBoxItem)))
						{
							itemDrop = listBoxItem.DataContext as PlaylistItem;
							break;
						}
					}
				}
				// Dropping on a row swaps the two items by list index; dropping on empty space
				// moves the dragged item to the end.
				if (itemDrop != null)
				{
					// swap between clips
					activePlaylist.SwapItems(ListBoxCurrentPlaylist.Items.IndexOf(itemDrag), ListBoxCurrentPlaylist.Items.IndexOf(itemDrop));
					return;
				}
				else
				{
					// move to last
					activePlaylist.MoveItemToEnd(ListBoxCurrentPlaylist.Items.IndexOf(itemDrag));
					return;
				}
			}

			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				// Drag files from Explorer

				var dropFiles = (string[])e.Data.GetData(DataFormats.FileDrop);
				// Only names passing VideoFiles.isVideoFile are queued; other dropped files are
				// ignored without a message.
				this.addingMediaFilesList.Clear(); // Get video file names only
				foreach (var name in dropFiles)
				{
					if (VideoFiles.isVideoFile(name)) { this.addingMediaFilesList.Add(name); }
				}

				if (this.addingMediaFilesList.Count > 0)
				{
					// The row under the mouse becomes the insert index; dropping below every row
					// leaves -1, which appends.
					this.addingMediaFilePosition = -1; // Get position to be added (list item it is dropped on)
					for (int i = 0; i < this.ListBoxCurrentPlaylist.Items.Count; ++i)
					{
						ListBoxItem listBoxItem = this.ListBoxCurrentPlaylist.ItemContainerGenerator.ContainerFromIndex(i) as ListBoxItem;
						if (listBoxItem != null)
						{
							if (IsMouseOverTarget(listBoxItem, e.GetPosition(listBoxItem)))
							{
								this.addingMediaFilePosition = i;
								break;
							}
						}
					}

					this.isAddingMedia = true;
					this.isAddingMediaFile = true;
					// Dropped files are always inserted or appended, never used to replace.
					this.replaceFileIndex = -1;
					Mouse.OverrideCursor = Cursors.Wait;

					// Play
					this.addingMediaFileName = this.addingMediaFilesList[0];
					this.mediaFromFile = this.mediaPlayerFactory.CreateMedia<IMediaFromFile>(this.addingMediaFileName);
					this.videoPlayer.Open(this.mediaFromFile);
					this.videoPlayer.Play();

					// Begin wait for play video
					this.currentMediaAddTimeoutTimer = new DispatcherTimer();
					this.currentMediaAddTimeoutTimer.Interval = new TimeSpan(0, 0, 0, 0, 3000);
					this.currentMediaAddTimeoutTimer.Tick += new EventHandler(this.CurrentMediaAddTimeoutTimer_Tick);
					this.currentMediaAddTimeoutTimer.Start();
				}
			}
		}

		// Add Stream
		private void Button_AddStream_Click(object sender, RoutedEventArgs e)
		{
			// Items from the AddStream dialog are added without a probe, unlike files and URLs.
			if (isAddingMedia) { return; }

			this.Playback_Stop();

			// Show dialog that can input stream options
			PlaylistItem clipitem = AddStream.Show(this);
			if (clipitem != null)
			{
				activePlaylist.AddItem(clipitem);
				this.ListBoxCurrentPlaylist.ScrollIntoView(clipitem);
			}
		}

		// Add URL
		private void Button_AddURL_Click(object sender, RoutedEventArgs e)
		{
			if (isAddingMedia) { return; }

			this.Playback_Stop();

			// The dialog returns an item that has not been probed; it is kept here until
			// VideoPlayer_TimeChanged fills a missing duration and appends it.
			this.addingPlaylistItemURL = AddURL.Show(this);

			if (addingPlaylistItemURL != null)
			{
				this.isAddingMedia = true;
				this.isAddingMediaFile = false;
				Mouse.OverrideCursor = Cursors.Wait;
				// URLs play through the list player, and skipMediaEnd is set with it so that the
				// next MediaEnded is ignored once.
				this.mediaStream = this.mediaPlayerFactory.CreateMedia<IMedia>(this.addingPlaylistItemURL.MRL);
				this.mediaList.Clear(); // Play 1 URL
				this.mediaList.Add(this.mediaStream);
				this.skipMediaEnd = true;
				this.mediaPlayer.Play();

				// Begin wait for play
				this.currentMediaAddTimeoutTimer = new DispatcherTimer();
				this.currentMediaAddTimeoutTimer.Interval = new TimeSpan(0, 0, 0, 0, 10000); // Wait a moment for URL
				this.currentMediaAddTimeoutTimer.Tick += new EventHandler(this.CurrentMediaAddTimeoutTimer_Tick);
				this.currentMediaAddTimeoutTimer.Start();

				// Added current play item on VideoPlayer_TimeChanged event
			}
		}

		// Add Playlist file
		private void Button_AddPlaylist_Click(object sender, RoutedEventArgs e)
		{
			if (isAddingMedia) { return; }

			this.Playback_Stop();

			OpenFileDialog objDialog = new OpenFileDialog();
			objDialog.CheckFileExists = true;
			objDialog.Filter = Properties.Resources.String_Playlistfiles + "|*.playlist";
			if ((bool)objDialog.ShowDialog())
			{
				try
				{
					// The file is read as XML with a root Playlist element and its items are
					// appended one by one, so an exception midway leaves the earlier items added;
					// any exception shows the import warning.
					XmlDocument xmldoc = new XmlDocument();
					xmldoc.Load(objDialog.FileName);
					Playlist thisPlaylist = new Playlist(xmldoc.SelectSingleNode("Playlist"));
					foreach (PlaylistItem thisClip in thisPlaylist.Items)
					{
						activePlaylist.AddItem(thisClip);
						this.ListBoxCurrentPlaylist.ScrollIntoView(thisClip);
					}
				}
				catch
				{
					MessageBoxWarning.Show(this, Properties.Resources.String_ImportError);
				}
			}
		}

		// Play/Pause current clip
		private void ButtonPlay_Click(object sender, RoutedEventArgs e)
		{
			this.Playback_PlayPause();
		}

		// Cue previous clip
		private void ButtonPrev_Click(object sender, RoutedEventArgs e)
		{
			this.Playback_Prev();
		}

		// Cue next clip
		private void ButtonNext_Click(object sender, RoutedEventArgs e)
		{
			this.Playback_Next(false);
		}

		// Reset playback
		private void ButtonStop_Click(object sender, RoutedEventArgs e)
		{
			this.Playback_Stop();
		}

		/// <summary>
		/// Visibility cascades from Start on: the repeat options appear only under it, their
		/// editors only when checked, and delete-after-start only for a start with no repeat.
		/// Hidden still reserves layout space.
		/// </summary>
		private void EnableControls()
		{
			bool bStartOn = CheckBoxStartOn.IsChecked.GetValueOrDefault();
			DateTimePickerStartDate.Visibility = bStartOn ? Visibility.Visible : Visibility.Hidden;

			bool bRepeatEvery = bStartOn && CheckBoxRepeatEvery.IsChecked.GetValueOrDefault();
			CheckBoxRepeatEvery.Visibility = bStartOn ? Visibility.Visible : Visibility.Hidden;
			TimePickerRepeat.Visibility = bRepeatEvery ? Visibility.Visible : Visibility.Hidden;

			bool bRepeatDaily = bStartOn && CheckBoxRepeatDaily.IsChecked.GetValueOrDefault();
			CheckBoxRepeatDaily.Visibility = bStartOn ? Visibility.Visible : Visibility.Hidden;
			CheckBoxRepeatMonday.Visibility = bRepeatDaily ? Visibility.Visible : Visibility.Hidden;
			CheckBoxRepeatTuesday.Visibility = bRepeatDaily ? Visibility.Visible : Visibility.Hidden;
			CheckBoxRepeatWednesday.Visibility = bRepeatDaily ? Visibility.Visible : Visibility.Hidden;
			CheckBoxRepeatThursday.Visibility = bRepeatDaily ? Visibility.Visible : Visibility.Hidden;
			CheckBoxRepeatFriday.Visibility = bRepeatDaily ? Visibility.Visible : Visibility.Hidden;
			CheckBoxRepeatSaturday.Visibility = bRepeatDaily ? Visibility.Visible : Visibility.Hidden;
			CheckBoxRepeatSunday.Visibility = bRepeatDaily ? Visibility.Visible : Visibility.Hidden;

			CheckBoxDeleteAfterStart.Visibility = bStartOn && !bRepeatEvery && !bRepeatDaily ? Visibility.Visible : Visibility.Hidden;
		}

		private void CheckBoxStartOn_Click(object sender, RoutedEventArgs e)
		{
			// Unlike most schedule fields, IsScheduledTime is written to the playlist at once, not
			// in SaveData.
			activePlaylist.IsScheduledTime = (bool)CheckBoxStartOn.IsChecked;
			this.EnableControls();
		}

		private void DateTimePickerStartDate_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			if (this.DateTimePickerStartDate.Value != null)
			{
				// Dates before year 2014 are ignored and the previous start time stays in the
				// playlist.
				if (DateTimePickerStartDate.Value.Value.Year >= 2014)
				{
					activePlaylist.ScheduleStartTime = DateTimePickerStartDate.Value.Value;
				}
			}
		}

		private void CheckBoxRepeatEvery_Click(object sender, RoutedEventArgs e)
		{
			// Exclusive
			CheckBoxRepeatDaily.IsChecked = false;

			this.EnableControls();
		}

		private void CheckBoxRepeatDaily_Click(object sender, RoutedEventArgs e)
		{
			// Exclusive
			CheckBoxRepeatEvery.IsChecked = false;

			this.EnableControls();
		}

		private void CheckBoxDeleteAfterStart_Click(object sender, RoutedEventArgs e)
		{
			this.EnableControls();
		}

		private void SaveThumbnailFromCurrentFrame(string ThumbnailFileName)
		{
			// Writes the frame now shown to the given path; callers decide whether an existing
			// file may be overwritten.
			this.videoPlayer.TakeSnapShot(0, ThumbnailFileName); // 0:current window
		}

		// Set thumbnail clip
		private void Button_SetThumbnail_Click(object sender, RoutedEventArgs e)
		{
			// Needs an active clip; the snapshot overwrites that clip's thumbnail file and
			// UpdateThumbnails refreshes the images.
			if (this.videoPlayer != null && this.activeClip != null)
			{
				// Save current frame image to Thumbnail
				this.SaveThumbnailFromCurrentFrame(this.activeClip.ThumbnailFileName);

				// Update thumbnail images
				this.activePlaylist.UpdateThumbnails(this.activeClip);
			}
		}

		// Play(Pause) with space key(needs focus on the window)
		private void Window_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Space)
			{
				this.Playback_PlayPause();
				// Handled stays false, so the key still routes on to other handlers.
				e.Handled = false;
			}
		}

		// Update current clip position
		private void VideoPlayer_PlayerPositionChanged(object sender, MediaPlayerPositionChanged e)
		{
			this.Dispatcher.BeginInvoke(new Action(() =>
			{
				// update play position on slider when playing clip -- unstarted until played
				if (!this.isAddingMedia && !this.isPositionSliderDragged)
				{
					// NewPosition is the player's fractional position, the same scale
					// SliderCurrentClipPosition_DragCompleted writes back to videoPlayer.Position.
					this.SliderCurrentClipPosition.Value = e.NewPosition;
				}
			}));
		}

		// Update current clip position
		private void VideoPlayer_TimeChanged(object sender, MediaPlayerTimeChanged e)
		{
			// Serves both the add probe and the time display: during a probe it waits for a second
			// of playback, pauses, builds and adds the item and moves on through the queue;
			// otherwise it refreshes the times.
			this.Dispatcher.BeginInvoke(new Action(() =>
			{
				// during video file added
				if (this.isAddingMedia)
				{
					// Earlier time events are ignored, so the timeout keeps running until the
					// media has really played for one second.
					if (e.NewTime >= 1000) // played at least 1 second
					{
						// video file is readable
						this.StopTimeoutTimer();

						this.videoPlayer.Pause();

						if (this.isAddingMediaFile)
						{
							// file
							if (this.mediaFromFile.Duration > 0)
							{
								string thumbnailFileName = PlaylistItem.GetThumbnailFileNameFromMRL(this.addingMediaFileName);
								// An existing thumbnail for this MRL is kept, not overwritten.
								if (!File.Exists(thumbnailFileName))
								{
									// Save current frame image to Thumbnail
									this.SaveThumbnailFromCurrentFrame(thumbnailFileName);
								}

								// Divided by 100 like player time in UpdateCurrentPlayTime, giving
								// tenths of a second: a Duration of 95000 becomes 950, which is 95
								// seconds.
								int duration = (int)(this.mediaFromFile.Duration / 100.0);
								// The name comes from clipNameCache when it holds this MRL,
								// otherwise from the file name without extension.
								PlaylistItem addingItem = new PlaylistItem(this.clipNameCache.ContainsKey(this.addingMediaFileName) ? this.clipNameCache[this.addingMediaFileName] : Path.GetFileNameWithoutExtension(this.addingMediaFileName), this.addingMediaFileName, duration);

								if (this.replaceFileIndex == -1)
								{
									if (this.addingMediaFilePosition == -1)
									{
										// append file
										this.activePlaylist.AddItem(addingItem);
									}
									else
									{
										// insert file(dropped)
										this.activePlaylist.InsertItem(addingItem, this.addingMediaFilePosition);
									}
								}
								else
								{
									// replace file
									this.activePlaylist.ReplaceItem(this.replaceFileIndex, addingItem);
								}

								// With files left, the finished head is dropped, the next file
								// opened and a fresh 3000 ms timeout started. The insert position
								// moves down one each time, so a drop at index 2 puts three files
								// at 2, 3 and 4 in their selected order.
								if (this.addingMediaFilesList.Count > 1)
								{
									// Adding for next file
									this.replaceFileIndex = -1; // add mode
									this.addingMediaFilesList.RemoveAt(0); // remove first file
									this.addingMediaFileName = this.addingMediaFilesList[0]; // adding file name: next item of the file list
									if (this.addingMediaFilePosition != -1)
									{
										this.addingMediaFilePosition++; // next adding position
									}
									// The previous file's media is released once the player has
									// the next one open.
									IMediaFromFile previousMedia = this.mediaFromFile;
									this.mediaFromFile = this.mediaPlayerFactory.CreateMedia<IMediaFromFile>(this.addingMediaFileName);
									this.videoPlayer.Open(this.mediaFromFile);
									previousMedia.Dispose();
									this.videoPlayer.Play();

									// Begin wait for play video
									this.currentMediaAddTimeoutTimer = new DispatcherTimer();
									this.currentMediaAddTimeoutTimer.Interval = new TimeSpan(0, 0, 0, 0, 3000);
									this.currentMediaAddTimeoutTimer.Tick += new EventHandler(this.CurrentMediaAddTimeoutTimer_Tick);
									this.currentMediaAddTimeoutTimer.Start();
								}
								else
								{
									// added all files
									this.isAddingMedia = false;
									this.addingMediaFilesList.Clear();
									Mouse.OverrideCursor = null;
									// The last added clip becomes the active clip, left paused,
									// with the player controls enabled for it.
									this.activeClip = addingItem;
									this.UpdatePlayerControls();
								}
							}
							else
							{
								// can not read
								this.AddMediaError();
							}
						}
						else
						{
							// url
							if (this.addingPlaylistItemURL.Duration == 0)
							{
								// duration unknown(e.g. stream)
								if (this.addingPlaylistItemURL.Duration == 0)
								{
									this.addingPlaylistItemURL.Duration = (int)(this.videoPlayer.Length / 100.0);
								}
								if (this.addingPlaylistItemURL.Duration == 0)
								{
									this.addingPlaylistItemURL.Duration = 36000; // 1hour
								}
							}

							// save current frame as thumbnail if none exists yet
							string thumbnailFileName = this.addingPlaylistItemURL.ThumbnailFileName;
							if (!File.Exists(thumbnailFileName))
							{
								this.SaveThumbnailFromCurrentFrame(thumbnailFileName);
							}

							// stop media to play
							this.Playback_Stop();

							// append to current playlist
							this.activePlaylist.AddItem(this.addingPlaylistItemURL);

							this.isAddingMedia = false;
							Mouse.OverrideCursor = null;
						}
					}
				}
				else
				{
					// Outside a probe, a stream that reports time and turns out seekable gets the
					// slider and play button that UpdatePlayerControls disabled for streams.
					if (!this.isStreamSeekable && e.NewTime > 0 && this.videoPlayer.IsSeekable)
					{
						// enable seekbar when stream is seekable
						this.isStreamSeekable = true;
						this.SliderCurrentClipPosition.IsEnabled = true;
						this.ButtonPlay.IsEnabled = true;
					}

					// Update current clip position
					this.UpdateCurrentPlayTime();
				}
			}), DispatcherPriority.Render);
		}

		// Current video file has reached end, start next clip
		private void VideoPlayer_MediaEnded(object sender, EventArgs e)
		{
			// The skip flag is read and cleared on the thread that raised the event; only the move
			// to the next clip is queued on the dispatcher.
			if (this.skipMediaEnd)
			{
				this.skipMediaEnd = false;
				return;
			}

			this.Dispatcher.BeginInvoke(new Action(() =>
			{
				// true means that reaching the end of a playlist without Loop stops playback.
				this.Playback_Next(true); // cue next clip
			}), DispatcherPriority.Render);
		}

		// Video file has failed to display, mark clip and stop playback
		private void VideoPlayer_EncounteredError(object sender, EventArgs e)
		{
			this.Dispatcher.BeginInvoke(new Action(() =>
			{
				// The failed clip is flagged and playback stops instead of advancing.
				if (this.activeClip != null)
				{
					this.activeClip.IsError = true;
				}
				this.Playback_Stop();
			}), DispatcherPriority.Render);
		}

		// Media has failed to start in time, report error
		private void CurrentMediaAddTimeoutTimer_Tick(object sender, EventArgs e)
		{
			// Stopped first, since a DispatcherTimer keeps ticking until stopped.
			this.StopTimeoutTimer();
			this.AddMediaError();
		}

		// Update current play time, when stream clip played
		private void ActiveStreamPlaybackTimer_Tick(object sender, EventArgs e)
		{
			// Update current clip position
			this.UpdateCurrentPlayTime();
		}

		// Stop update current play time, when stream clip played
		private void ActiveStreamPlaybackTimer_Stop()
		{
			// Detaching and nulling makes later calls do nothing until Cue starts a new timer.
			if (this.activeStreamPlaybackTimer != null)
			{
				this.activeStreamPlaybackTimer.Tick -= new EventHandler(this.ActiveStreamPlaybackTimer_Tick);
				this.activeStreamPlaybackTimer.Stop();
				this.activeStreamPlaybackTimer = null;
			}
		}

		// Update current clip and playlist position
		private void UpdateCurrentPlayTime()
		{
			if (this.videoPlayer != null)
			{
				if (this.activeClip != null)
				{
					// Unseekable streams use wall-clock time since Cue, in whole seconds times 10:
					// 12.7 s gives 120. Reaching the clip's Duration moves on to the next clip.
					if (this.activeClip.IsStream && !this.isStreamSeekable)
					{
						// stream clip (that unknown length and unseek)
						this.activePlaylist.CurrentClipPosition = Math.Min(this.activeClip.Duration, ((int)(DateTime.Now - this.activeClipStartTime).TotalSeconds * 10));
						if (this.activePlaylist.CurrentClipPosition >= this.activeClip.Duration)
						{
							this.Playback_Next(true); // play ended(when input duration while timeout play)
							return;
						}
					}
					else
					{
						// Files and seekable streams use the player time divided by 100, capped at
						// the clip's Duration: a Time of 4567 gives 45.
						this.activePlaylist.CurrentClipPosition = Math.Min(this.activeClip.Duration, ((int)(this.videoPlayer.Time / 100.0)));
					}
					this.TextCurrentClipPosition.Text = PlaylistItem.FormatDuration(this.activePlaylist.CurrentClipPosition);
					this.TextCurrentClipRemain.Text = PlaylistItem.FormatDuration(this.activeClip.Duration - this.activePlaylist.CurrentClipPosition);
					this.TextCurrentPlaylistPosition.Text = PlaylistItem.FormatDuration(this.activePlaylist.PlaylistPosition);
					this.TextCurrentPlaylistRemain.Text = PlaylistItem.FormatDuration(this.activePlaylist.Duration - this.activePlaylist.PlaylistPosition);
				}
			}
		}

		// Update player controls for the active clip
		private void UpdatePlayerControls()
		{
			// activeClip must be set here; both callers, Cue and VideoPlayer_TimeChanged, assign
			// it before calling.
			this.activePlaylist.CurrentClipIndex = this.activePlaylist.Items.IndexOf(this.activeClip);

			this.ListBoxCurrentPlaylist.ScrollIntoView(this.activeClip);

			this.SliderCurrentClipPosition.Value = (this.activeClip.IsStream && !this.isStreamSeekable) ? 0 : this.videoPlayer.Position;
			// Streams start with the slider and play disabled; VideoPlayer_TimeChanged turns them
			// on once the stream proves seekable.
			this.SliderCurrentClipPosition.IsEnabled = !this.activeClip.IsStream;
			this.SetThumbnail.IsEnabled = true;
			this.ButtonPlay.IsEnabled = !this.activeClip.IsStream;
			this.ButtonPrev.IsEnabled = true;
			this.ButtonNext.IsEnabled = true;
			this.ButtonStop.IsEnabled = true;

			this.UpdateCurrentPlayTime();
		}

		// ready to adding clips error
		private void AddMediaError()
		{
			// Ends the whole add: queued files are dropped, items already added in this chain
			// stay, and the warning names the file or URL that failed.
			this.isAddingMedia = false;
			this.addingMediaFilesList.Clear();
			Mouse.OverrideCursor = null;
			this.Playback_Stop();

			if (this.isAddingMediaFile)
			{
				MessageBoxWarning.Show(this, string.Format(Properties.Resources.String_Cantaddvideo, this.addingMediaFileName));
			}
			else
			{
				MessageBoxWarning.Show(this, string.Format(Properties.Resources.String_CantaddURL, this.addingPlaylistItemURL.MRL));
			}
		}

		// Remove ready to adding clips event
		private void StopTimeoutTimer()
		{
			// Detaching and nulling lets repeated calls do nothing and leaves room for a new timer
			// on the next probe.
			if (this.currentMediaAddTimeoutTimer != null)
			{
				this.currentMediaAddTimeoutTimer.Tick -= new EventHandler(this.CurrentMediaAddTimeoutTimer_Tick);
				this.currentMediaAddTimeoutTimer.Stop();
				this.currentMediaAddTimeoutTimer = null;
			}
		}

		// Start playing a clip
		private void Cue(PlaylistItem clip)
		{
			// With prepareForNextClip true the old media is disposed, but the texts and buttons
			// stay as they are until UpdatePlayerControls refreshes them below.
			this.Playback_Stop(true); // stop a current clip

			this.activeClip = clip;
			this.activeClip.IsError = false;
			if (this.activeClip.IsStream)
			{
				// play URL
				this.mediaStream = this.mediaPlayerFactory.CreateMedia<IMedia>(this.activeClip.MRL);
				// URL clips use the list player, other streams open on videoPlayer directly; both
				// get a 500 ms timer that feeds UpdateCurrentPlayTime from activeClipStartTime.
				if (this.activeClip.IsURL)
				{
					// via MediaList - play simply
					this.mediaList.Clear();
					this.mediaList.Add(this.mediaStream);
					// Set after Playback_Stop, which clears it.
					this.skipMediaEnd = true;
					this.mediaPlayer.Play();
				}
				else
				{
					this.videoPlayer.Open(this.mediaStream);
					this.videoPlayer.Play();
				}

				// Begin check current clip position
				this.activeStreamPlaybackTimer = new DispatcherTimer();
				this.activeStreamPlaybackTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
				this.activeStreamPlaybackTimer.Tick += new EventHandler(this.ActiveStreamPlaybackTimer_Tick);
				this.activeStreamPlaybackTimer.Start();
				this.activeClipStartTime = DateTime.Now;
			}
			else
			{
				// play video file
				this.mediaFromFile = this.mediaPlayerFactory.CreateMedia<IMediaFromFile>(this.activeClip.MRL);
				this.videoPlayer.Open(this.mediaFromFile);
				this.videoPlayer.Play();
			}

			this.UpdatePlayerControls();
		}

		private void Playback_PlayPause()
		{
			// With no active clip the first item is cued; otherwise Pause is called only when the
			// media is seekable.
			if (!this.isAddingMedia)
			{
				if (this.activeClip == null)
				{
					// Start first clip
					if (this.activePlaylist.Items.Count > 0)
					{
						this.Cue(this.activePlaylist.Items[0]);
					}
				}
				else
				{
					// Pause current clip
					if (this.videoPlayer.IsSeekable)
					{
						this.videoPlayer.Pause();
					}
				}
			}
		}

		private void Playback_Prev()
		{
			if (this.activeClip != null)
			{
				// At the first clip, Prev wraps to the last only when Loop is on and otherwise
				// does nothing; elsewhere the clip before activeClip is cued.
				if (this.activeClip == this.activePlaylist.Items.First())
				{
					// Start last clip(only if loop is on)
					if (this.activePlaylist.Loop)
					{
						this.Cue(this.activePlaylist.Items.Last());
					}
				}
				else
				{
					// Previous clip
					this.Cue(this.activePlaylist.Items[this.activePlaylist.Items.IndexOf(this.activeClip) - 1]);
				}
			}
		}

		/// <summary>
		/// bClipEnded tells a finished clip from a button press: at the last clip without Loop, a
		/// finished clip stops playback while a press does nothing.
		/// </summary>
		private void Playback_Next(bool bClipEnded)
		{
			if (this.activeClip != null)
			{
				if (this.activeClip == this.activePlaylist.Items.Last())
				{
					// Start first clip(only if loop is on)
					if (this.activePlaylist.Loop)
					{
						this.Cue(this.activePlaylist.Items[0]);
						return;
					}
				}
				else
				{
					// Next clip
					this.Cue(this.activePlaylist.Items[this.activePlaylist.Items.IndexOf(this.activeClip) + 1]);
					return;
				}
			}

			if (bClipEnded)
			{
				this.Playback_Stop();
			}
		}

		private void Playback_Stop(bool prepareForNextClip = false)
		{
			// Stops both players and disposes their media whether or not a clip is active, so it
			// also serves as the reset before adds, edits and closing.
			this.ActiveStreamPlaybackTimer_Stop();

			// Stop player
			if (this.mediaPlayer != null)
			{
				this.mediaPlayer.Stop();
				// Clearing the list does not dispose mediaStream; that is done below.
				this.mediaList.Clear();
			}
			if (this.videoPlayer != null)
			{
				this.videoPlayer.Stop();
				if (this.mediaFromFile != null)
				{
					this.mediaFromFile.Dispose();
					this.mediaFromFile = null;
				}
				if (mediaStream != null)
				{
					mediaStream.Dispose();
					mediaStream = null;
				}

				// Only a full stop forgets the active clip and returns the texts, slider and
				// buttons to idle; Play stays enabled so it can start the first clip.
				if (!prepareForNextClip)
				{
					// Reset player position
					this.activePlaylist.CurrentClipIndex = -1;
					this.activeClip = null;
					this.TextCurrentPlaylistPosition.Text = PlaylistItem.EmptyDuration();
					this.TextCurrentPlaylistRemain.Text = PlaylistItem.EmptyDuration();
					this.TextCurrentClipPosition.Text = PlaylistItem.EmptyDuration();
					this.TextCurrentClipRemain.Text = PlaylistItem.EmptyDuration();
					this.SliderCurrentClipPosition.IsEnabled = false;
					this.SliderCurrentClipPosition.Value = 0;
					this.SetThumbnail.IsEnabled = false;
					this.ButtonPlay.IsEnabled = true;
					this.ButtonPrev.IsEnabled = false;
					this.ButtonNext.IsEnabled = false;
					this.ButtonStop.IsEnabled = false;
				}
			}
			// Both flags reset even when changing clips; Cue sets skipMediaEnd again afterwards
			// when it needs it.
			this.isStreamSeekable = false;
			this.skipMediaEnd = false;
		}

		private void SliderCurrentClipPosition_DragStarted(object sender, DragStartedEventArgs e)
		{
			this.isPositionSliderDragged = true;
		}

		private void SliderCurrentClipPosition_DragCompleted(object sender, DragCompletedEventArgs e)
		{
			this.isPositionSliderDragged = false;
			// Seeks once, on release, using the slider's fractional value.
			this.videoPlayer.Position = (float)this.SliderCurrentClipPosition.Value;
			this.UpdateCurrentPlayTime();
		}

		private void PlaylistItemBorder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Starts a Move drag with the row's container as source and the PlaylistItem as data,
			// the type DragEnter and Drop look for; clicks already handled, such as on the
			// thumbnail or MRL text, start no drag.
			if (!e.Handled)
			{
				Border item = sender as Border;
				object itemData = item.DataContext;
				System.Windows.DragDrop.DoDragDrop(this.ListBoxCurrentPlaylist.ItemContainerGenerator.ContainerFromItem(itemData) as ListBoxItem, itemData, System.Windows.DragDropEffects.Move);
			}
		}

		// Get child object
		private T FindVisualChildByName<T>(DependencyObject parent, string name) where T : DependencyObject
		{
			// Depth-first search by element Name: the first element with that name is returned
			// cast to T, which is null if it is not a T; null as well when nothing matches.
			for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
			{
				var child = VisualTreeHelper.GetChild(parent, i);
				if (child.GetValue(NameProperty) as string == name) return child as T;
				T result = FindVisualChildByName<T>(child, name);
				if (result != null) return result;
			}
			return null;
		}

		private void DateTimePickerStartDate_Loaded(object sender, RoutedEventArgs e)
		{
			e.Handled = true;

			// The template parts below are looked up by name once the picker has loaded.
			Style buttonStyle = (Style)Application.Current.Resources["ComboBoxReadonlyToggleButton"];

			// Gray spin buttons
			var spin = FindVisualChildByName<ButtonSpinner>(sender as DependencyObject, "PART_Spinner");
			spin.Background = Brushes.Gray;

			// Calendar button
			var popupCalendar = FindVisualChildByName<ToggleButton>(sender as DependencyObject, "_calendarToggleButton");
			popupCalendar.Style = buttonStyle;
			// The calendar button opens on release.
			popupCalendar.ClickMode = ClickMode.Release;

			// Hide time-edit in calendar popup control
			var popup = FindVisualChildByName<Popup>(sender as DependencyObject, "PART_Popup");
			// The time editor inside the calendar popup sits in a Border and StackPanel and is
			// hidden, so only the date is edited there.
			Border border = (popup.Child as Border);
			StackPanel stackpanel = (border.Child as StackPanel);
			var timeUpDown = FindVisualChildByName<TimePicker>(stackpanel, "PART_TimeUpDown");
			timeUpDown.Visibility = System.Windows.Visibility.Hidden;
		}

		private void TimePickerRepeat_Loaded(object sender, RoutedEventArgs e)
		{
			e.Handled = true;

			// Gray spin buttons
			var spin = FindVisualChildByName<ButtonSpinner>(sender as DependencyObject, "PART_Spinner");
			// Same spinner styling as the start date picker; the clock popup button is hidden, so
			// the interval is edited only by typing and spinning.
			spin.Background = Brushes.Gray;

			// Hide clock button
			var popupTime = FindVisualChildByName<ToggleButton>(sender as DependencyObject, "_timePickerToggleButton");
			popupTime.Visibility = Visibility.Hidden;
		}
	}
}
