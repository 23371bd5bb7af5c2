/*
 * Runs the playout main window: the constructor restores saved settings, builds every tab and
 * starts a UI timer, and the Output_On/Output_Off pair opens or closes an HDMI display with a
 * render window and nVLC player objects. The playlist commands (Cue, Playback_PlayPause,
 * Playback_Prev, Playback_Next, Playback_Stop) all return early unless isOutputActive is set, so
 * output must be switched on before anything can play. Player callbacks arrive on the libVLC
 * thread, set the shared isPlaying/isPaused/isEnded/isCueing flags there, and hand UI work to the
 * dispatcher. The playlist commands and callbacks share activeClip, activePlaylist, skipMediaEnd
 * and isStreamSeekable.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;

using SwitcherControl;
using SwitcherControl.Properties;
using SwitcherConnection;
using Declarations;
using Declarations.Events;
using Declarations.Media;
using Declarations.Players;
using nsTextValuePair;
using nsEventSaveLoad;


using System.Windows.Input;


namespace SwitcherControl
{
    public partial class MainWindow : Window
    {
        private ObservableCollection<TextValuePair> InputsListAudioSources = new ObservableCollection<TextValuePair>();
        private ObservableCollection<TextValuePair> InputsListAudioSourcesReplay = new ObservableCollection<TextValuePair>();
        private ObservableCollection<TextValuePair> InputsListVideoSources = new ObservableCollection<TextValuePair>();
        private ObservableCollection<TextValuePair> InputsList = new ObservableCollection<TextValuePair>();

        private ObservableCollection<TextValuePair> InputsListPiPBackgroundNames = new ObservableCollection<TextValuePair>();
        private ObservableCollection<ControlItemPiPBackground> InputsListPiPBackgroundItems = new ObservableCollection<ControlItemPiPBackground>();

        private ObservableCollection<TextValuePair> InputsListInternalReplaySources = new ObservableCollection<TextValuePair>();
        private ObservableCollection<TextValuePair> InputsListInternalReplaySources2 = new ObservableCollection<TextValuePair>();
        private ObservableCollection<TextValuePair> InputsListExternalReplaySources = new ObservableCollection<TextValuePair>();

        // SwitcherConnection objects
        private ConnectionError connectionError = ConnectionError.NoResponse;
        private List<EventSaveLoad> Events = new List<EventSaveLoad>();
        private List<AudioMixer> AudioMixers = new List<AudioMixer>();
        private byte[] AudioIndicatorLevels = new byte[96];
        private List<PanelButton> ControlPanelButtons = new List<PanelButton>();
        private List<PanelIndicator> ControlPanelIndicators = new List<PanelIndicator>();
        private ControlItemImageSlot[] MediaSlotsStills = new ControlItemImageSlot[24];
        private ControlItemImageSlot[] MediaSlotsLogo = new ControlItemImageSlot[8];
        private int TabMedia_SelectedIndex = -1;
        private bool MiscSettings_IsFactorySettingsLocked = true;

        /// <summary>
        /// Both this ID table and MultiViewLabels below hold 16 entries, so an index that is valid
        /// for one is valid for the other.
        /// </summary>
        private readonly int[] MultiViewLabelsID = new int[] { 401, 402, 403, 404, 405, 406, 407, 408, 409, 410, 411, 412, 423, 424, 491, 492 };
        private MultiViewLabel[] MultiViewLabels = new MultiViewLabel[16];

        List<LampIndicator> OutputMatrixIndicators = new List<LampIndicator>();
        List<LampIndicator> OutputMatrixAuxIndicators = new List<LampIndicator>();
        private List<Border> OutputMatrixAuxBorders = new List<Border>();

        private bool Palette_IsLocked = true;

        private List<PipWindow> PipWindows = new List<PipWindow>();
        /// <summary>
        /// BrushConverter.ConvertFrom returns object, so the result is cast to SolidColorBrush;
        /// this runs once, when the window is constructed.
        /// </summary>
        SolidColorBrush PipSelectedBoxBrush = (SolidColorBrush)new BrushConverter().ConvertFrom("#282828");

        List<PTZCameraControl> PTZCameraControls = new List<PTZCameraControl>();

        private bool Settings_IsLocked = true;

        private List<ComboBox> SourceMappingVideo = new List<ComboBox>();
        private List<ComboBox> SourceMappingAudio = new List<ComboBox>();
        private List<CheckBox> SourceStillsEnabled = new List<CheckBox>();
        private List<ComboBox> SourceStillsSlots = new List<ComboBox>();

        private bool Transitions_IsDefaultLocked = true;

        private double UI_scaleFactor = 1;

        private HDMIOutput HDMI = new HDMIOutput();

        private Ellipse[] SecondTickMarks = new Ellipse[60];

        private ObservableCollection<Playlist> Playlists = new ObservableCollection<Playlist>();
        private int activePlaylistIndex = -1;
        private Dictionary<string, string> clipNameCache = new Dictionary<string, string>();

        /// <summary>
        /// The order matters here: the XAML controls must exist (InitializeComponent) before
        /// scaling, settings and tab setup touch them, and the saved tab selections are applied
        /// only after every tab has been initialised.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            // loading images from resources
            ImageLockOpen = new BitmapImage(new Uri("pack://application:,,,/Images/lock-open.png"));
            ImageLockClosed = new BitmapImage(new Uri("pack://application:,,,/Images/lock-closed.png"));

            UI_SetupScaling();
            UI_SwitchMainWindow();

            // Makes sure the per-user data folder exists before any code that reads or writes
            // files inside it runs.
            if (!Directory.Exists(LocalApplicationDataFolder))
            {
                Directory.CreateDirectory(LocalApplicationDataFolder);
            }

            // ApplicationSettingsBase.Upgrade copies values saved by a previous build; clearing
            // UpgradeRequired and saving afterwards makes this run only on the first start after
            // such a change.
            if (Settings.Default.UpgradeRequired)
            {
                Settings.Default.Upgrade();
                Settings.Default.UpgradeRequired = false;
                Settings.Default.Save();
            }

            // An empty saved address leaves the IP field as it is; any other text goes through
            // IPAddress.Parse, which throws if the text is not a valid address.
            if (Settings.Default.SwitcherIPAddress != string.Empty)
            {
                ipAddressMain.SetIPAddress(IPAddress.Parse(Settings.Default.SwitcherIPAddress));
            }
            ConnectCheckboxAuto.IsChecked = Settings.Default.AutoConnect;

            // The player and each tab are initialised in this fixed sequence.
            Player_OnInitialize();
            Tab_MultiViewer_Init();
            Tab_PTZ_Init();
            Tab_Events_Init();
            Tab_ControlPanel_Init(PanelGrid);
            Tab_AudioMixer_Init();
            Tab_SourceMapping_Init();
            Tab_OutputMatrix_Init();
            Tab_Pip_Init();
            Tab_Logo_Init();
            Tab_Palette_Init();
            Tab_Media_Init();
            Tab_OutputSettings_Init();
            Tab_SourceSettings_Init();
            Tab_MiscSettings_Init();
            Tab_ReplaySettings_Init();
            Tab_MultiViewLabels_Init();
            Tab_Transitions_Init();
            Tab_Settings_Init();
            Tab_SourceStills_Init();

            // Restores the last selected tab of each tab control, now that all tabs have their
            // content.
            TabControlLeftTop.SelectedIndex = Settings.Default.SelectedTabLeftTop;
            TabControlRightTop.SelectedIndex = Settings.Default.SelectedTabRigthTop;
            TabControlRightBottom.SelectedIndex = Settings.Default.SelectedTabRigthBottom;

            MiscSettings_FactorySettingsLock();

            // A DispatcherTimer raises Tick on the UI thread, so Window_OnTimerElapsed can touch
            // controls directly; Render priority places its ticks alongside rendering work.
            DispatcherTimer windowTimer = new DispatcherTimer(DispatcherPriority.Render);
            // The stream playback timer in Cue uses the same interval.
            windowTimer.Interval = new TimeSpan(0, 0, 0, 0, TimerIntervalMilliseconds);
            windowTimer.Tick += new EventHandler(Window_OnTimerElapsed);
            windowTimer.Start();
        }

        /// <summary>
        /// The path is rebuilt on every access and ends with a backslash, so a file name can be
        /// appended directly.
        /// </summary>
        public static string LocalApplicationDataFolder
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\PlayoutHDMI\\";
            }
        }

        /// <summary>
        /// Depth-first, pre-order search: each child's Name is checked before its own subtree, so
        /// the first match in tree order wins. A child whose name matches but is not a T gives null
        /// through "as" and ends the search at once. When nothing matches the result is default(T),
        /// which is null because T is a reference type.
        /// </summary>
        private T FindVisualChildByName<T>(DependencyObject parent, string name) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (child.GetValue(FrameworkElement.NameProperty) as string == name)
                {
                    return child as T;
                }
                T found = FindVisualChildByName<T>(child, name);
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        /// <summary>
        /// Does nothing if output is already on; isOutputActive is set only after the HDMI display
        /// and the player objects are all in place.
        /// </summary>
        private void Output_On()
        {
            if (!isOutputActive)
            {
                int mode = Settings.Default.OutputMode;
                // OutputMode indexes three parallel tables; for example mode 4 gives 1280 x 720 at
                // 50 fps, and mode 1 gives 1920 x 1080 at 50. A mode outside 0 to 5 throws
                // IndexOutOfRangeException.
                int width = new int[]{ 1920, 1920, 1920, 1920, 1280, 1280 }[mode];
                int height = new int[]{ 1080, 1080, 1080, 1080, 720, 720 }[mode];
                int fps = new int[]{ 25, 50, 30, 60, 50, 60 }[mode];

                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

                // On failure the cursor is restored and a warning shown, and the method returns
                // with isOutputActive still false, so no player objects are created.
                if (HDMI.On(Settings.Default.OutputAdapter, width, height, fps) == false)
                {
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                    MessageBoxWarning.Show(this, Properties.Resources.String_FailedHDMI);
                    return;
                }

                // The render window is sized and placed exactly over the rectangle of the display
                // that HDMI.On switched on.
                renderForm = new RenderForm();
                renderForm.ShowInTaskbar = false;
                renderForm.Location = new System.Drawing.Point(HDMI.DisplayRect.Left, HDMI.DisplayRect.Top);
                renderForm.Size = new System.Drawing.Size(HDMI.DisplayRect.Width, HDMI.DisplayRect.Height);

                // initialize nVLC
                videoPlayer = mediaPlayerFactory.CreatePlayer<IVideoPlayer>();
                // The media list player wraps the same videoPlayer; Cue sends URL clips through
                // mediaList/mediaPlayer and opens everything else directly on videoPlayer.
                mediaList = mediaPlayerFactory.CreateMediaList<IMediaList>();
                mediaPlayer = mediaPlayerFactory.CreateMediaListPlayer<IMediaListPlayer>(mediaList, videoPlayer);
                // The window handle is assigned before the form is shown, so video renders into
                // the form from the first frame.
                videoPlayer.WindowHandle = renderForm.Handle;

                // actually to go full screen window needs to be visible for at least a certain short time
                renderForm.Show();

                // Keeps key presses and mouse clicks on the render window from reaching the
                // player.
                videoPlayer.KeyInputEnabled = false;
                videoPlayer.MouseInputEnabled = false;

                // These handlers are called on the libVLC thread, which is why each one marshals
                // its UI work through Dispatcher.BeginInvoke.
                videoPlayer.Events.TimeChanged += new EventHandler<MediaPlayerTimeChanged>(VideoPlayer_TimeChanged);
                videoPlayer.Events.MediaEnded += new EventHandler(VideoPlayer_MediaEnded);
                videoPlayer.Events.PlayerEncounteredError += new EventHandler(VideoPlayer_EncounteredError);

                videoPlayer.Events.PlayerPlaying += new EventHandler(VideoPlayer_PlayerPlaying);
                videoPlayer.Events.PlayerPaused += new EventHandler(VideoPlayer_PlayerPaused);
                videoPlayer.Events.PlayerStopped += new EventHandler(VideoPlayer_PlayerStopped);

                ImageOnAir.Source = imageOnAir;

                // From here on Cue and the playback commands stop returning early.
                isOutputActive = true;

                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;

                UpdateStatus();
                // Tells the active playlist that clips can now be cued.
                if (activePlaylist != null)
                {
                    activePlaylist.CanCue(isOutputActive);
                }
            }
        }

        /// <summary>
        /// Does nothing unless output is on. Playback is stopped first, while the player objects
        /// still exist, then they are released in the order player, list player, media list, and
        /// finally the window and the display.
        /// </summary>
        private void Output_Off()
        {
            if (isOutputActive)
            {
                Playback_Stop();

                if (videoPlayer != null)
                {
                    // Removing a freshly created delegate works because delegate equality compares
                    // target and method, not instance.
                    videoPlayer.Events.TimeChanged -= new EventHandler<MediaPlayerTimeChanged>(VideoPlayer_TimeChanged);
                    videoPlayer.Events.MediaEnded -= new EventHandler(VideoPlayer_MediaEnded);
                    videoPlayer.Events.PlayerEncounteredError -= new EventHandler(VideoPlayer_EncounteredError);

                    videoPlayer.Dispose();
                    videoPlayer = null;
                }

                if (mediaPlayer != null)
                {
                    mediaPlayer.Dispose();
                    mediaPlayer = null;
                }

                if (mediaList != null)
                {
                    mediaList.Dispose();
                    mediaList = null;
                }

                if (renderForm != null)
                {
                    renderForm.Close();
                    renderForm.Dispose();
                    renderForm = null;
                }

                // With NoRestoreDisplays set, the HDMI display is left in its current state
                // instead of being switched off.
                if (Settings.Default.NoRestoreDisplays == false)
                {
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                    HDMI.Off();
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                }

                ImageOnAir.Source = imageOffAir;

                // After this, Cue and the playback commands return early again until Output_On
                // succeeds.
                isOutputActive = false;
                UpdateStatus();
                if (activePlaylist != null)
                {
                    activePlaylist.CanCue(isOutputActive);
                }
            }
        }

        /// <summary>
        /// Fills in a clip duration still stored as 0 once the opened file reports its own length.
        /// Only file clips qualify, because Cue sets mediaFromFile for files alone. The player
        /// value is divided by 100: for example 123400 becomes 1234. The playlist is then
        /// re-arranged and its info and the current clip info redrawn, because both depend on the
        /// duration.
        /// </summary>
        private void CheckCurrentClipDuration()
        {
            if (activeClip != null && activeClip.Duration == 0 && mediaFromFile != null && mediaFromFile.Duration > 0) // check for 0 and set the actual value
            {
                activeClip.Duration = (int)(mediaFromFile.Duration / 100);
                activePlaylist.Arrange();
                UpdatePlaylistInfo();
                UpdateCurrentClipInfo();
            }
        }


        #region GUI EVENT CALLBACKS
        /// <summary>
        /// One button toggles the output on and off, based on isOutputActive.
        /// </summary>
        private void ButtonOutput_Click(object sender, RoutedEventArgs e)
        {
            if (!isOutputActive)
            {
                Output_On();
            }
            else
            {
                Output_Off();
            }
        }

        private void ButtonPlay_Click(object sender, RoutedEventArgs e)
        {
            Playback_PlayPause();
        }

        /// <summary>
        /// The button is lit at once and dispatcherTimerImagePrev puts it back after one interval,
        /// giving a short flash even when the cue does nothing.
        /// </summary>
        private void ButtonPrev_Click(object sender, RoutedEventArgs e)
        {
            ButtonPrevImage.Source = imagePrevActive;
            ButtonPrev.Background = brushButtonOn;
            dispatcherTimerImagePrev.Start();
            Playback_Prev();
        }

        /// <summary>
        /// Disabling the timer inside its own tick makes it fire only once per click.
        /// </summary>
        private void dispatcherTimerImagePrev_Tick(object sender, EventArgs e)
        {
            dispatcherTimerImagePrev.IsEnabled = false;
            ButtonPrevImage.Source = imagePrevInactive;
            ButtonPrev.Background = brushButtonOff;
        }

        private void ButtonNext_Click(object sender, RoutedEventArgs e)
        {
            ButtonNextImage.Source = imageNextActive;
            ButtonNext.Background = brushButtonOn;
            dispatcherTimerImageNext.Start();
            Playback_Next(false);
        }

        private void dispatcherTimerImageNext_Tick(object sender, EventArgs e)
        {
            dispatcherTimerImageNext.IsEnabled = false;
            ButtonNextImage.Source = imageNextInactive;
            ButtonNext.Background = brushButtonOff;
        }

        private void ButtonStop_Click(object sender, RoutedEventArgs e)
        {
            Playback_Stop();
        }
        #endregion

        #region VIDEO PLAYER EVENT CALLBACKS
        /// <summary>
        /// Flags are set directly on the libVLC thread. When a clip was opened only to be cued, the
        /// first Playing event pauses it straight away, so the first frame is shown without it
        /// running on. A source that is not seekable is not paused and simply keeps playing.
        /// </summary>
        void VideoPlayer_PlayerPlaying(object sender, EventArgs e)
        {
            #region STATE
            isPlaying = true;
            isPaused = false;
            isEnded = false;
            #endregion
            #region CUEING
            if (isCueing)
            {
                isCueing = false;
                if (videoPlayer.IsSeekable)
                {
                    videoPlayer.Pause();
                }
            }
            #endregion
            // "invoke" anything needed in GUI thread asynchronously (we are in libVLC(nvlc) thread here)
            Dispatcher.BeginInvoke(new Action(() =>
            {
                #region CHECK DURATION
                CheckCurrentClipDuration();
                #endregion
                UpdateStatus();
            }),
            System.Windows.Threading.DispatcherPriority.Render);
        }

        /// <summary>
        /// Only isPaused changes here; isPlaying stays true, so Playback_PlayPause still treats the
        /// clip as loaded.
        /// </summary>
        void VideoPlayer_PlayerPaused(object sender, EventArgs e)
        {
            #region STATE
            isPaused = true;
            #endregion
            // "invoke" anything needed in GUI thread asynchronously (we are in libVLC(nvlc) thread here)
            Dispatcher.BeginInvoke(new Action(() =>
            {
                UpdateStatus();
            }),
            System.Windows.Threading.DispatcherPriority.Render);
        }

        /// <summary>
        /// Marks playback as ended and not playing, which makes the next Play press cue a clip
        /// again.
        /// </summary>
        void VideoPlayer_PlayerStopped(object sender, EventArgs e)
        {
            #region STATE
            isPlaying = false;
            isPaused = false;
            isEnded = true;
            #endregion
            // "invoke" anything needed in GUI thread asynchronously (we are in libVLC(nvlc) thread here)
            Dispatcher.BeginInvoke(new Action(() =>
            {
                UpdateStatus();
            }),
            System.Windows.Threading.DispatcherPriority.Render);
        }

        /// <summary>
        /// Streams start out as not seekable; the first time position above 0 from a seekable
        /// player flips isStreamSeekable once and refreshes the controls. The event args are
        /// captured by the lambda and read later on the UI thread.
        /// </summary>
        private void VideoPlayer_TimeChanged(object sender, MediaPlayerTimeChanged e)
        {
            // "invoke" anything needed in GUI thread asynchronously (we are in libVLC(nvlc) thread here)
            Dispatcher.BeginInvoke(new Action(() =>
            {
                #region STREAM SEEKSTATE
                if (!isStreamSeekable && e.NewTime > 0 && videoPlayer != null && videoPlayer.IsSeekable)
                {
                    isStreamSeekable = true;
                    UpdatePlayerControls();
                }
                #endregion
                #region CHECK DURATION
                CheckCurrentClipDuration();
                #endregion
                UpdateCurrentPlayTime();
            }),
            System.Windows.Threading.DispatcherPriority.Render);
        }

        void VideoPlayer_MediaEnded(object sender, EventArgs e)
        {
            // The flag is read and cleared on the libVLC thread before any dispatching, so exactly
            // one MediaEnded is swallowed: the one the list player sends while a URL is being
            // loaded.
            if (skipMediaEnd)
            {
                skipMediaEnd = false;
                return;
            }
            // "invoke" anything needed in GUI thread asynchronously (we are in libVLC(nvlc) thread here)
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // A clip that ended naturally advances the playlist; passing true lets
                // Playback_Next stop playback after the last clip.
                Playback_Next(true);
            }),
            System.Windows.Threading.DispatcherPriority.Render);
        }

        void VideoPlayer_EncounteredError(object sender, EventArgs e)
        {
            // "invoke" anything needed in GUI thread asynchronously (we are in libVLC(nvlc) thread here)
            Dispatcher.BeginInvoke(new Action(() =>
            {
                #region ERROR STATE
                // The error is recorded on both the window and the clip, but only when a clip is
                // active; playback is stopped in both cases.
                if (activeClip != null)
                {
                    isError = true;
                    activeClip.IsError = true;
                }
                #endregion
                Playback_Stop();
            }),
            System.Windows.Threading.DispatcherPriority.Render);
        }
        #endregion

        /// <summary>
        /// For streams that never became seekable the player gives no usable end, so the elapsed
        /// position is compared with the clip's Duration on each tick and the playlist advances
        /// when it is reached.
        /// </summary>
        private void ActiveStreamPlaybackTimer_Tick(object sender, EventArgs e)
        {
            UpdateCurrentPlayTime();
            if (videoPlayer != null && activeClip != null && activeClip.IsStream && !isStreamSeekable && activePlaylist.CurrentClipPosition >= activeClip.Duration)
            {
                Playback_Next(true);
            }
        }

        /// <summary>
        /// Unhooks and drops the timer so a timer from an earlier clip cannot advance the playlist
        /// of a later one.
        /// </summary>
        private void ActiveStreamPlaybackTimer_Stop()
        {
            if (activeStreamPlaybackTimer != null)
            {
                activeStreamPlaybackTimer.Tick -= new EventHandler(ActiveStreamPlaybackTimer_Tick);
                activeStreamPlaybackTimer.Stop();
                activeStreamPlaybackTimer = null;
            }
        }

        /// <summary>
        /// Plays clip automatically only if forcePlay is set, or if playback is already running
        /// unpaused within the same playlist outside single clip mode. For example, pressing Next
        /// while a clip plays continues playing, but pressing it while paused only cues the next
        /// clip.
        /// </summary>
        void Cue(PlaylistItem clip, bool fromSamePlaylist, bool forcePlay)
        {
            if (!isOutputActive)
            {
                return;
            }

            bool doPlay = forcePlay || (isPlaying && !isPaused && fromSamePlaylist && !isSingleClipMode);

            // Passing true keeps activeClip and the playlist index, since they are replaced just
            // below.
            Playback_Stop(true);

            isCueing = false;
            isError = false;

            activeClip = clip;
            activeClip.IsError = false;
            // The clip must belong to activePlaylist; IndexOf returns -1 otherwise.
            activePlaylist.CurrentClipIndex = activePlaylist.Items.IndexOf(clip);
            ListBoxCurrentPlaylist.ScrollIntoView(activeClip);

            if (activeClip.IsStream) // but we check isStreamSeekable after playing started
            {
                // Stream clips use mediaStream and file clips use mediaFromFile, and Playback_Stop
                // disposes whichever one is set.
                mediaStream = mediaPlayerFactory.CreateMedia<IMedia>(activeClip.MRL);

                if (activeClip.IsURL) // process URL in media list player via temporary media list
                {
                    mediaList.Clear();
                    mediaList.Add(mediaStream);
                    skipMediaEnd = true; // descendants of IMediaList (including IMediaListPlayer) send MediaEnded synchronously on "stop" event
                }
                else // open directly
                {
                    videoPlayer.Open(mediaStream);
                }

                // The stream timer is created for every stream clip but started only when the clip
                // plays, so a cued stream does not run against its duration.
                activeStreamPlaybackTimer = new DispatcherTimer();
                activeStreamPlaybackTimer.Interval = new TimeSpan(0, 0, 0, 0, TimerIntervalMilliseconds);
                activeStreamPlaybackTimer.Tick += new EventHandler(ActiveStreamPlaybackTimer_Tick);

                // Records when the stream clip was cued.
                activeClipStartTime = DateTime.Now;

                if (doPlay)
                {
                    #region STATE
                    isPlaying = true;
                    isPaused = false;
                    isEnded = false;
                    #endregion

                    UpdateStatus();

                    activeStreamPlaybackTimer.Start();

                    if (activeClip.IsURL) // process URL in media list player
                    {
                        mediaPlayer.Play(); // this should immediately start "play"
                    }
                    else // process without media list player
                    {
                        videoPlayer.Play();
                    }
                    // Undoes any mute left over from cueing a file clip.
                    videoPlayer.Mute = false; // unmute if needed
                }
            }
            else
            {
                // A file clip is always started; when it should only be cued, isCueing makes the
                // Playing handler pause it, and muting until then keeps audio silent during that
                // short run.
                mediaFromFile = mediaPlayerFactory.CreateMedia<IMediaFromFile>(activeClip.MRL);

                videoPlayer.Open(mediaFromFile);
                if (!doPlay) // instantly (almost) pause if needed
                {
                    isCueing = true;
                }
                // it will perform "play" automatically
                videoPlayer.Play();
                videoPlayer.Mute = isCueing; // unmute if needed
            }

            UpdatePlayerControls();
            UpdateCurrentClipInfo();
            UpdateCurrentPlayTime();
        }

        /// <summary>
        /// When nothing is playing, a URL stream clip is reopened from the start, otherwise the
        /// first playlist item is cued and played; an empty playlist does nothing. While playing,
        /// the player is paused only if it is seekable, and the mute from cueing is lifted in every
        /// case.
        /// </summary>
        void Playback_PlayPause()
        {
            if (!isOutputActive)
            {
                return;
            }

            isCueing = false;

            if (!isPlaying)
            {
                if (activeClip != null && activeClip.IsStream && activeClip.IsURL) // resue URL streams (by reopening)
                {
                    Cue(activeClip, true, true);
                    return;
                }
                if (activePlaylist.Items.Count > 0)
                {
                    Cue(activePlaylist.Items[0], true, true);
                    return;
                }
            }
            else if (activeClip != null)
            {
                if (videoPlayer.IsSeekable)
                {
                    videoPlayer.Pause();
                }
                videoPlayer.Mute = false;
            }
        }

        /// <summary>
        /// True when some earlier clip exists: any clip but the first, or the first when the
        /// playlist loops. Returns false when no clip is active.
        /// </summary>
        bool CanPlay_Prev()
        {
            if (activeClip != null)
            {
                if (activeClip == activePlaylist.Items.First())
                {
                    if (activePlaylist.Loop)
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same rule toward the end of the playlist: any clip but the last, or the last when
        /// looping.
        /// </summary>
        bool CanPlay_Next()
        {
            if (activeClip != null)
            {
                if (activeClip == activePlaylist.Items.Last())
                {
                    if (activePlaylist.Loop)
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Moves back one clip, wrapping to the last when looping; for example with 3 items and the
        /// first active, the clip at index 2 is cued. The first clip without looping, or no active
        /// clip, does nothing.
        /// </summary>
        void Playback_Prev()
        {
            if (!isOutputActive)
            {
                return;
            }

            if (activeClip != null)
            {
                if (activeClip == activePlaylist.Items.First())
                {
                    if (activePlaylist.Loop)
                    {
                        Cue(activePlaylist.Items[activePlaylist.Items.Count - 1], true, false);
                    }
                }
                else
                {
                    Cue(activePlaylist.Items[activePlaylist.Items.IndexOf(activeClip) - 1], true, false);
                }
            }
        }

        /// <summary>
        /// Moves forward one clip, wrapping to item 0 when looping. When there is no next clip,
        /// only a natural end (bClipEnded) stops playback, so a manual Next on the last clip leaves
        /// it playing.
        /// </summary>
        void Playback_Next(bool bClipEnded)
        {
            if (!isOutputActive)
            {
                return;
            }

            if (activeClip != null)
            {
                if (activeClip == activePlaylist.Items.Last())
                {
                    if (activePlaylist.Loop)
                    {
                        Cue(activePlaylist.Items[0], true, false);
                        return;
                    }
                }
                else
                {
                    Cue(activePlaylist.Items[activePlaylist.Items.IndexOf(activeClip) + 1], true, false);
                    return;
                }
            }

            // stop the clip if it was the last clip
            if (bClipEnded)
            {
                Playback_Stop();
            }
        }

        /// <summary>
        /// With wantNextClip the active clip and playlist index are kept for the cue that follows;
        /// otherwise both are cleared and the playlist and clip info redrawn. Status is refreshed
        /// only when a video player exists.
        /// </summary>
        void Playback_Stop(bool wantNextClip = false)
        {
            ActiveStreamPlaybackTimer_Stop();

            if (mediaPlayer != null)
            {
                mediaPlayer.Stop();
                // Emptying the list means a file clip played later does not run through an old URL
                // entry.
                mediaList.Clear(); // clean after switching from URL to normal files
            }

            if (videoPlayer != null)
            {
                videoPlayer.Stop();

                if (mediaFromFile != null)
                {
                    mediaFromFile.Dispose();
                    mediaFromFile = null;
                }

                if (mediaStream != null)
                {
                    mediaStream.Dispose();
                    mediaStream = null;
                }

                if (!wantNextClip)
                {
                    if (activePlaylist != null)
                    {
                        activePlaylist.CurrentClipIndex = -1;   // reset playlist index
                    }
                    activeClip = null;
                    UpdatePlaylistInfo();
                    UpdateCurrentClipInfo();
                }

                UpdateStatus();
            }

            // These flags are reset even when no player exists, so every new cue starts with a
            // stream marked not seekable and no MediaEnded skipped.
            isStreamSeekable = false; // reset stream seekable flag
            skipMediaEnd = false; // reset skipping flag
        }
    }
}
