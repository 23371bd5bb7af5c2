/*
 * Holds the state of the main switcher window. It covers the switcher connection and the device
 * found by discovery, the audio level marks, the control panel buttons and lock, media browsing
 * and thumbnail loading, the multiviewer stream receiver and its decoded frame, and the media
 * player, playlist and transport state with its button images and brushes. Most ProcessEvents
 * flags start true. Only three flags are volatile: the secondary interface stop flag and the two
 * stream flags.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Runtime.InteropServices;
using System.Threading;
using nsVideoStreamReceiver;
using System.Windows.Interop;
using Xceed.Wpf.Toolkit;
using Declarations;
using Media = Declarations.Media;
using Players = Declarations.Players;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;


namespace SwitcherControl
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {


        private SwitcherConnection.SwitcherConnection Connection;
        private bool WasConnected = false;
        /// <summary>
        /// Coarse state of the connection: ready, connecting, connected or failed.
        /// </summary>
        ConnectionState connectionState = ConnectionState.ReadyToConnect;
        /// <summary>
        /// Declared volatile so that a write made on one thread is seen by another thread reading
        /// it, with no lock needed.
        /// </summary>
        private volatile bool SecondaryInterface_ShouldStop = false;
        private Thread SecondaryInterface_Thread = null;

        private DeviceIPConfig SwitcherDeviceIPConfig = null;
        DeviceIPConfig.DeviceFoundEventArgs SwitcherFoundDevice = null;

        private bool AudioMixer_ProcessEvents = true;
        /// <summary>
        /// The yellow mark lies below the red mark, at about 0.78 against 0.94 on the same level
        /// scale.
        /// </summary>
        const double AudioLevelYellowMark = 0.7777777777777778;
        const double AudioLevelRedMark = 0.9365079365079365;

        private PanelButton ControlPanelButtonCut = null;
        private PanelButton ControlPanelButtonAuto = null;
        private bool ControlPanel_IsLocked = false;

        private SwitcherConnection.LogoSettings CurrentLogoSettings = null;

        private bool Tab_Logo_ProcessEvents = true;

        bool ListFilesCanBringIntoView = false;
        /// <summary>
        /// The extension list holds only ".mp4".
        /// </summary>
        private string[] _TabMedia_FilterExt = new string[] { ".mp4" };

        private string _TabMedia_SelectedPath = null;

        /// <summary>
        /// Win32 SHGetFileInfo fills the SHFILEINFO structure for the given path. cbFileInfo must
        /// carry the size of that structure, and the flags choose which members get filled.
        /// </summary>
        [DllImport("shell32")]
        private static extern int SHGetFileInfo(string pszPath, uint dwFileAttributes, out SHFILEINFO psfi, uint cbFileInfo, uint flags);
        /// <summary>
        /// With this flag, SHGetFileInfo writes the shell's display name for the path into the
        /// structure.
        /// </summary>
        private const uint SHGFI_DISPLAYNAME = 0x00000200;

        private object TabMedia_TreeFolders_DummyNode = null;
        private ListViewItemFile TabMedia_SelectedItem = null;
        /// <summary>
        /// MediaTypeStills, MediaTypeLogo, MediaTypeMultiViewLabels and MediaTypeReadThumbnail
        /// share one numbering, taking the distinct codes 0, 1, 3 and 4.
        /// </summary>
        const int MediaTypeStills = 0;
        const int MediaTypeLogo = 1;
        /// <summary>
        /// Tick interval of the window timer and of the stream playback timer.
        /// </summary>
        const int TimerIntervalMilliseconds = 100;
        private bool TabMedia_HaveMissingThumbnails = false;
        private bool TabMedia_IsLoadingThumbnails = false;
        /// <summary>
        /// The step counter and the buffer below hold the progress of a thumbnail load while
        /// TabMedia_IsLoadingThumbnails is true.
        /// </summary>
        private int TabMedia_LoadingThumbnailsStep;
        private byte[] TabMedia_LoadingThumbnailsBuf;
        const int MediaTypeReadThumbnail = 4;

        private bool MiscSettings_ProcessEvents = true;

        const int MediaTypeMultiViewLabels = 3;
        private bool MultiViewLabels_IsXMLParsed = false;
        private VideoStreamReceiver MultiViewerStreamReceiver;
        private WriteableBitmap MultiViewerDecodedVideoFrame;
        private bool MultiViewerStarted = false;
        private IInputElement OutputMatrix_MouseIsOverAux;


        private bool OutputSettings_ProcessEvents = true;
        private bool Palette_ProcessEvents = true;


        private int PipIndex;
        private int PipPresetIndex;
        private bool Pip_ProcessEvents = true;
        private bool TabReplaySettings_ProcessEvents = true;
        private bool SourceMapping_ProcessEvents = true;
        private bool SourceSettings_ProcessEvents = true;
        private bool SourceStill_ProcessEvents = true;
        private bool Transitions_ProcessEvents = true;


        #region Static UI Resources
        // :: UI selections ::
        private bool UI_IsScaling = false;


        #endregion
        #region GUI Clock Usage
        /// <summary>
        /// Set to the local time when the window object is constructed.
        /// </summary>
        DateTime oldTimeNow = DateTime.Now;
        #endregion
        #region MediaPlayer usage
        /// <summary>
        /// Rendering Viewport
        /// </summary>
        RenderForm renderForm;

        /// <summary>
        /// Media Player Factory
        /// </summary>
        Declarations.IMediaPlayerFactory mediaPlayerFactory;

        /// <summary>
        /// Media Player to render video/image
        /// </summary>
        Players.IVideoPlayer videoPlayer;

        Media.IMediaList mediaList;

        Players.IMediaListPlayer mediaPlayer;

        /// <summary>
        /// Backing file media
        /// </summary>
        Media.IMediaFromFile mediaFromFile;

        Media.IMedia mediaStream;

        PlaylistItem activeClip = null;


        /// <summary>
        /// Driven at the TimerIntervalMilliseconds interval of 100 ms, so it ticks about ten times
        /// a second.
        /// </summary>
        DispatcherTimer activeStreamPlaybackTimer;
        DateTime activeClipStartTime;
        /// <summary>
        /// Volatile like the stop flag above, so a value written on one thread is visible to a
        /// reader on another thread.
        /// </summary>
        volatile bool isStreamSeekable = false;
        volatile bool skipMediaEnd = false;

        Playlist activePlaylist = null;
        int activePlaylistSwitcherButton = 0;

        /// <summary>
        /// These transport flags all start false, so no clip counts as playing, paused, ended,
        /// cueing or failed until one of them is set.
        /// </summary>
        bool isOutputActive = false;
        bool isPlaying = false;
        bool isPaused = false;
        bool isEnded = false;
        bool isCueing = false;
        bool isError = false;
        bool isSingleClipMode = false;
        /// <summary>
        /// The add-playlist hint opens once per run, when the main view is first shown.
        /// </summary>
        bool isAddPlaylistHintShown = false;

        BitmapImage imageOnAir;
        BitmapImage imageOffAir;
        BitmapImage imageBlack;
        BitmapImage imagePlayInactive;
        BitmapImage imagePlayActive;
        BitmapImage imagePauseActive;
        BitmapImage imagePrevInactive;
        BitmapImage imagePrevActive;
        BitmapImage imageNextInactive;
        BitmapImage imageNextActive;
        BitmapImage imageStopInactive;
        BitmapImage imageStopActive;
        Brush brushButtonOff;
        Brush brushButtonOn;

        /// <summary>
        /// The prev and next buttons each have their own timer, so each can be timed apart from the
        /// other.
        /// </summary>
        private DispatcherTimer dispatcherTimerImagePrev;
        private DispatcherTimer dispatcherTimerImageNext;

        bool isAutoImportPlaylists = false;
        string autoImportFolder;
        bool isListBoxPlaylistsDropOK = false;
        bool isListBoxCurrentPlaylistDropOK = false;

        private BitmapImage ImageLockOpen;
        private BitmapImage ImageLockClosed;

        #endregion
    }
}
