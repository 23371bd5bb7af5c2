/*
 * Builds the main window's controls in code rather than from markup. There is one internal field
 * per named control, a helper that sets an element's Name, and ConnectLayout, which creates every
 * element, names it after its field and attaches its event handlers. ConnectLayout has to run
 * before anything reads these fields, because each field stays null until it is assigned there. It
 * also has to run before the window is shown, or the first Loaded and ContentRendered events are
 * missed. Controls that get no field are kept in LayoutLocals under their local variable's name.
 * Many controls of one kind share a single handler, which must tell them apart by sender.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Shapes;

namespace SwitcherControl
{
    /// <summary>
    ///     Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Layout elements

        // The elements ConnectLayout creates, one field each, as a layout file would declare them
        internal Grid WindowRoot;
        /// <summary>
        /// Title-bar fields. The panel and the disconnect image get handlers in ConnectLayout. The
        /// minimize, restore and close targets have no field; they are locals stored in
        /// LayoutLocals.
        /// </summary>
        internal Grid GridWindowTitle;
        internal StackPanel SizeMovePanel;
        internal TextBlock controlWindowTitle;
        /// <summary>
        /// This is an Image, not a Button. It reacts on mouse press through MouseLeftButtonDown and
        /// has no Click event and no keyboard activation, so focus plus Enter or Space will not
        /// trigger it.
        /// </summary>
        internal Image ControlDisconnect;
        /// <summary>
        /// Root of the connection screen. The fields from here through GroupConnecting are created
        /// together in the connection and IP configuration sections of ConnectLayout.
        /// </summary>
        internal Grid WindowConnecting;
        /// <summary>
        /// The field keeps the spelling shown, and the string passed to Named uses the same
        /// spelling. A rename must change the field, its Named string and every reference by name
        /// together.
        /// </summary>
        internal StackPanel ScalingWaring;
        internal Grid GroupConnect;
        /// <summary>
        /// IPAddressEdit comes from the nsIPAddressEdit namespace. Like every type passed to Named,
        /// it must derive from FrameworkElement, or the generic constraint rejects the call at
        /// compile time.
        /// </summary>
        internal nsIPAddressEdit.IPAddressEdit ipAddressMain;
        /// <summary>
        /// Its handler is attached to Click. In WPF, Click is raised when the user toggles the box,
        /// but not when code assigns IsChecked, so restoring a saved state in code does not run
        /// SwitcherConnection_Checkbox_Auto_OnClick.
        /// </summary>
        internal CheckBox ConnectCheckboxAuto;
        internal TextBlock ControlConnectMessage;
        internal TextBlock ControlConnectMessageExtra;
        /// <summary>
        /// These two connection-screen controls are fields. The search button is a local, so it can
        /// be reached only through LayoutLocals under the key "buttonSearch".
        /// </summary>
        internal TextBlock ControlTextBlockIPConfigConfigure;
        internal Button ControlButtonSetIPConfigConfigure;
        /// <summary>
        /// These are two sets of address, mask and gateway editors, told apart only by the suffixes
        /// 1 and 2. Nothing in ConnectLayout ties a set to anything else, so code that reads them
        /// must pair fields by suffix.
        /// </summary>
        internal Grid GroupSetIPConfig;
        internal nsIPAddressEdit.IPAddressEdit ipAddressChangeIPAddress1;
        internal nsIPAddressEdit.IPAddressEdit ipAddressChangeMask1;
        internal nsIPAddressEdit.IPAddressEdit ipAddressChangeGateway1;
        internal nsIPAddressEdit.IPAddressEdit ipAddressChangeIPAddress2;
        internal nsIPAddressEdit.IPAddressEdit ipAddressChangeMask2;
        internal nsIPAddressEdit.IPAddressEdit ipAddressChangeGateway2;
        /// <summary>
        /// A Viewbox that gets a name but no handler. Unlike the Grid fields, it scales a single
        /// child to fit the space it is given.
        /// </summary>
        internal Viewbox GroupConnecting;
        internal Grid WindowMain;
        /// <summary>
        /// Selector.SelectionChanged is a bubbling routed event. Any ComboBox, ListBox or ListView
        /// placed inside this control's tabs raises SelectionChanged that also reaches the
        /// TabControl's handler, so the handler has to check the event's source before acting.
        /// </summary>
        internal TabControl TabControlLeftTop;
        internal DockPanel LeftPane;
        /// <summary>
        /// ConnectLayout sets no content, placement target or IsOpen on this Popup. ImageArrow and
        /// myPopupText are created right after it, but nothing here places them inside it.
        /// </summary>
        internal Popup PopupAddPlaylist;
        internal Image ImageArrow;
        internal TextBlock myPopupText;
        /// <summary>
        /// A Drop handler is attached here, but WPF raises Drop only on elements whose AllowDrop is
        /// true. ConnectLayout does not set AllowDrop, so it must be enabled before anything
        /// dropped here reaches ListBoxPlaylists_Drop.
        /// </summary>
        internal ListBox ListBoxPlaylists;
        internal DockPanel CenterPane;
        internal Image ImageOnAir;
        internal Button ButtonOutput;
        internal TextBlock TextStatus;
        /// <summary>
        /// A Canvas for the clock, with three separate TextBlocks for hours, minutes and seconds.
        /// Each part of the time is written to its own element, not to one formatted string.
        /// </summary>
        internal Canvas CanvasClock;
        internal TextBlock TextBlockCurrentTimeHr;
        internal TextBlock TextBlockCurrentTimeMin;
        internal TextBlock TextBlockCurrentTimeSec;
        internal Button ButtonSync;
        internal Button ButtonSettings;
        internal DockPanel RightPane;
        /// <summary>
        /// Each transport button is paired with an Image field of the same stem, for example
        /// ButtonPlay with ButtonPlayImage. That lets code swap a button's picture through the
        /// Image field without touching the Button.
        /// </summary>
        internal Grid PlayControls;
        internal Button ButtonPlay;
        internal Image ButtonPlayImage;
        internal Button ButtonPrev;
        internal Image ButtonPrevImage;
        internal Button ButtonNext;
        internal Image ButtonNextImage;
        internal Button ButtonStop;
        internal Image ButtonStopImage;
        /// <summary>
        /// The current-playlist block: two checkboxes wired to Click, three texts and a progress
        /// bar. The clip block below follows the same pattern with a thumbnail Image in front.
        /// </summary>
        internal Border CurrentPlaylist;
        internal CheckBox CheckBoxPlaylistLoop;
        internal CheckBox CheckBoxPlaylistSingle;
        internal TextBlock TextCurrentPlaylistName;
        internal TextBlock TextCurrentPlaylistPosition;
        internal TextBlock TextCurrentPlaylistRemain;
        /// <summary>
        /// ConnectLayout sets no Minimum or Maximum on either progress bar. A Value written later
        /// is coerced into whatever range the bar holds at that time, so position and range must be
        /// set in matching units.
        /// </summary>
        internal ProgressBar ProgressCurrentPlaylistPosition;
        internal Border CurrentClip;
        internal Image ImageCurrentClipThumbnail;
        internal TextBlock TextCurrentClipName;
        internal TextBlock TextCurrentClipURL;
        internal TextBlock TextCurrentClipPosition;
        internal TextBlock TextCurrentClipRemain;
        internal ProgressBar ProgressCurrentClipPosition;
        internal Button ButtonAddFile;
        internal ListBox ListBoxCurrentPlaylist;
        /// <summary>
        /// Five camera sets, each made of a control, a configure view and a configure button.
        /// ConnectLayout attaches no handler to any of these fifteen elements, including the five
        /// configure buttons.
        /// </summary>
        internal nsPTZControl.PTZControl PTZControl1;
        internal nsPTZConfigure.PTZConfigure PTZConfigure1;
        internal Button PTZConfigureButton1;
        internal nsPTZControl.PTZControl PTZControl2;
        internal nsPTZConfigure.PTZConfigure PTZConfigure2;
        internal Button PTZConfigureButton2;
        internal nsPTZControl.PTZControl PTZControl3;
        internal nsPTZConfigure.PTZConfigure PTZConfigure3;
        internal Button PTZConfigureButton3;
        internal nsPTZControl.PTZControl PTZControl4;
        internal nsPTZConfigure.PTZConfigure PTZConfigure4;
        internal Button PTZConfigureButton4;
        internal nsPTZControl.PTZControl PTZControl5;
        internal nsPTZConfigure.PTZConfigure PTZConfigure5;
        internal Button PTZConfigureButton5;
        /// <summary>
        /// Both file lists share one SelectionChanged handler,
        /// TabMedia_ListFiles_OnSelectionChanged. The handler can tell the stills list from the
        /// logo list only by the sender.
        /// </summary>
        internal TreeView treeFolders;
        internal ListView listFilesStills;
        internal ListView listFilesLogo;
        /// <summary>
        /// Like the other TabControls with handlers, its SelectionChanged also receives the
        /// bubbling SelectionChanged of every list nested in its tabs, including the media lists
        /// named below.
        /// </summary>
        internal TabControl TabControlMedia;
        /// <summary>
        /// MouseDoubleClick is a Control event raised for a double click anywhere on the ListView,
        /// including empty space and scroll bars. The handler must look up the clicked item itself,
        /// because the event carries no item.
        /// </summary>
        internal ListView controlMediaStills;
        internal Button buttonMediaThumbnailsLoad;
        internal Button buttonMediaThumbnailsCancel;
        internal Viewbox animationMediaThumbnailsLoad;
        internal ListView controlMediaLogo;
        /// <summary>
        /// A lone TabItem is created and named here. ConnectLayout does not add it to any
        /// TabControl's Items, so it appears only once some code inserts it.
        /// </summary>
        internal TabItem controlTabMV;
        internal Image imageMultiViewer;
        internal Border WindowPanel;
        internal Grid PanelGrid;
        /// <summary>
        /// First of the 16 buttons in the 1xx group: 101 to 113, then 119, 118 and 120, in that
        /// order both here and in ConnectLayout. ConnectLayout attaches no event to any of the 74
        /// PanelButton fields.
        /// </summary>
        internal PanelButton btn_xl101;
        internal PanelButton btn_xl102;
        internal PanelButton btn_xl103;
        internal PanelButton btn_xl104;
        internal PanelButton btn_xl105;
        internal PanelButton btn_xl106;
        internal PanelButton btn_xl107;
        internal PanelButton btn_xl108;
        internal PanelButton btn_xl109;
        internal PanelButton btn_xl110;
        internal PanelButton btn_xl111;
        internal PanelButton btn_xl112;
        internal PanelButton btn_xl113;
        internal PanelButton btn_xl119;
        internal PanelButton btn_xl118;
        internal PanelButton btn_xl120;
        /// <summary>
        /// The 2xx group has the same shape as the 1xx group: 201 to 213, then 218, 219 and 220,
        /// making 16 buttons.
        /// </summary>
        internal PanelButton btn_xl201;
        internal PanelButton btn_xl202;
        internal PanelButton btn_xl203;
        internal PanelButton btn_xl204;
        internal PanelButton btn_xl205;
        internal PanelButton btn_xl206;
        internal PanelButton btn_xl207;
        internal PanelButton btn_xl208;
        internal PanelButton btn_xl209;
        internal PanelButton btn_xl210;
        internal PanelButton btn_xl211;
        internal PanelButton btn_xl212;
        internal PanelButton btn_xl213;
        internal PanelButton btn_xl218;
        internal PanelButton btn_xl219;
        internal PanelButton btn_xl220;
        /// <summary>
        /// Lock text and image. The click target for the lock is the local grid gridPanelLock, not
        /// either of these two fields.
        /// </summary>
        internal TextBlock controlPanelLockText;
        internal Image controlPanelLockImage;
        /// <summary>
        /// This name has the prefix btn_x, not btn_xl like its neighbours. Its Named string uses
        /// the same spelling, so code that builds names from the btn_xl prefix will not find it.
        /// </summary>
        internal PanelButton btn_x301;
        /// <summary>
        /// The 4xx group runs 401 to 420 here. btn_xl459 and btn_xl460 belong to the same hundreds
        /// but are declared after the 6xx group, giving 22 buttons in the 4xx range.
        /// </summary>
        internal PanelButton btn_xl401;
        internal PanelButton btn_xl402;
        internal PanelButton btn_xl403;
        internal PanelButton btn_xl404;
        internal PanelButton btn_xl405;
        internal PanelButton btn_xl406;
        internal PanelButton btn_xl407;
        internal PanelButton btn_xl408;
        internal PanelButton btn_xl409;
        internal PanelButton btn_xl410;
        internal PanelButton btn_xl411;
        internal PanelButton btn_xl412;
        internal PanelButton btn_xl413;
        internal PanelButton btn_xl414;
        internal PanelButton btn_xl415;
        internal PanelButton btn_xl416;
        internal PanelButton btn_xl417;
        internal PanelButton btn_xl418;
        internal PanelButton btn_xl419;
        internal PanelButton btn_xl420;
        /// <summary>
        /// Only two buttons carry 5xx numbers; the 6xx group that follows runs 601 to 617, which is
        /// 17 buttons.
        /// </summary>
        internal PanelButton btn_xl501;
        internal PanelButton btn_xl502;
        internal PanelButton btn_xl601;
        internal PanelButton btn_xl602;
        internal PanelButton btn_xl603;
        internal PanelButton btn_xl604;
        internal PanelButton btn_xl605;
        internal PanelButton btn_xl606;
        internal PanelButton btn_xl607;
        internal PanelButton btn_xl608;
        internal PanelButton btn_xl609;
        internal PanelButton btn_xl610;
        internal PanelButton btn_xl611;
        internal PanelButton btn_xl612;
        internal PanelButton btn_xl613;
        internal PanelButton btn_xl614;
        internal PanelButton btn_xl615;
        internal PanelButton btn_xl616;
        internal PanelButton btn_xl617;
        internal PanelButton btn_xl459;
        internal PanelButton btn_xl460;
        /// <summary>
        /// The only control-panel element with a handler. RangeBase.ValueChanged fires both when
        /// the user drags the slider and when code assigns Value, so writing Value from code also
        /// runs ControlPanel_TBar_OnValueChanged.
        /// </summary>
        internal Slider TBarXL;
        /// <summary>
        /// Two PanelIndicator fields and the tBarPos Rectangle are created with names only; no
        /// events are attached to them.
        /// </summary>
        internal PanelIndicator ind_xl01;
        internal PanelIndicator ind_xl02;
        internal Rectangle tBarPos;
        /// <summary>
        /// Its SelectionChanged handler also receives SelectionChanged bubbling up from lists or
        /// combos placed in its tabs, so the source must be checked.
        /// </summary>
        internal TabControl TabControlRightBottom;
        /// <summary>
        /// MouseMove fires on a Grid only over parts that are hit-testable. A Grid whose Background
        /// is null is not hit-testable in its empty cells, so moves over blank areas may not reach
        /// OutputMatrix_Grid_OnMouseMove.
        /// </summary>
        internal Grid OutputsGrid;
        /// <summary>
        /// The field name is spelled as shown, and its Named string matches it exactly.
        /// </summary>
        internal TextBlock OutpuMatrixIn11;
        /// <summary>
        /// Six output Borders, A1 to A3 and B1 to B3, named in ConnectLayout with no handlers
        /// attached.
        /// </summary>
        internal Border borderOutputsAuxA1;
        internal Border borderOutputsAuxA2;
        internal Border borderOutputsAuxA3;
        internal Border borderOutputsAuxB1;
        internal Border borderOutputsAuxB2;
        internal Border borderOutputsAuxB3;
        /// <summary>
        /// Each audio strip has seven fields: a container, a source text, a label grid, a fader,
        /// left and right level rectangles and a value text. Audio1 and Audio2 are Borders, while
        /// Audio3 to Audio15 are ListViewItems, so code that treats all fifteen containers alike
        /// can only use their shared base FrameworkElement.
        /// </summary>
        internal Border Audio1;
        internal TextBlock TextAudioSource1;
        internal Grid LabelAudio1;
        /// <summary>
        /// All fifteen faders, SliderAudio1 to SliderAudio15, share AudioMixer_OnFaderValueChanged.
        /// The handler has to work out the channel from the sender, and it runs when code sets a
        /// fader's Value as well as when the user drags it.
        /// </summary>
        internal Slider SliderAudio1;
        /// <summary>
        /// The level bars are Rectangles. ConnectLayout gives them no size, so their Width or
        /// Height must be set from a level before anything is visible.
        /// </summary>
        internal Rectangle LevelAudioL1;
        internal Rectangle LevelAudioR1;
        internal TextBlock ValueAudio1;
        internal Border Audio2;
        internal TextBlock TextAudioSource2;
        internal Grid LabelAudio2;
        internal Slider SliderAudio2;
        internal Rectangle LevelAudioL2;
        internal Rectangle LevelAudioR2;
        internal TextBlock ValueAudio2;
        /// <summary>
        /// From Audio3 on, the container is a ListViewItem created directly, not generated by a
        /// ListView from its items.
        /// </summary>
        internal ListViewItem Audio3;
        internal TextBlock TextAudioSource3;
        internal Grid LabelAudio3;
        internal Slider SliderAudio3;
        internal Rectangle LevelAudioL3;
        internal Rectangle LevelAudioR3;
        internal TextBlock ValueAudio3;
        internal ListViewItem Audio4;
        internal TextBlock TextAudioSource4;
        internal Grid LabelAudio4;
        internal Slider SliderAudio4;
        internal Rectangle LevelAudioL4;
        internal Rectangle LevelAudioR4;
        internal TextBlock ValueAudio4;
        internal ListViewItem Audio5;
        internal TextBlock TextAudioSource5;
        internal Grid LabelAudio5;
        internal Slider SliderAudio5;
        internal Rectangle LevelAudioL5;
        internal Rectangle LevelAudioR5;
        internal TextBlock ValueAudio5;
        internal ListViewItem Audio6;
        internal TextBlock TextAudioSource6;
        internal Grid LabelAudio6;
        internal Slider SliderAudio6;
        internal Rectangle LevelAudioL6;
        internal Rectangle LevelAudioR6;
        internal TextBlock ValueAudio6;
        internal ListViewItem Audio7;
        internal TextBlock TextAudioSource7;
        internal Grid LabelAudio7;
        internal Slider SliderAudio7;
        internal Rectangle LevelAudioL7;
        internal Rectangle LevelAudioR7;
        internal TextBlock ValueAudio7;
        internal ListViewItem Audio8;
        internal TextBlock TextAudioSource8;
        internal Grid LabelAudio8;
        internal Slider SliderAudio8;
        internal Rectangle LevelAudioL8;
        internal Rectangle LevelAudioR8;
        internal TextBlock ValueAudio8;
        internal ListViewItem Audio9;
        internal TextBlock TextAudioSource9;
        internal Grid LabelAudio9;
        internal Slider SliderAudio9;
        internal Rectangle LevelAudioL9;
        internal Rectangle LevelAudioR9;
        internal TextBlock ValueAudio9;
        internal ListViewItem Audio10;
        internal TextBlock TextAudioSource10;
        internal Grid LabelAudio10;
        internal Slider SliderAudio10;
        internal Rectangle LevelAudioL10;
        internal Rectangle LevelAudioR10;
        internal TextBlock ValueAudio10;
        internal ListViewItem Audio11;
        internal TextBlock TextAudioSource11;
        internal Grid LabelAudio11;
        internal Slider SliderAudio11;
        internal Rectangle LevelAudioL11;
        internal Rectangle LevelAudioR11;
        internal TextBlock ValueAudio11;
        internal ListViewItem Audio12;
        internal TextBlock TextAudioSource12;
        internal Grid LabelAudio12;
        internal Slider SliderAudio12;
        internal Rectangle LevelAudioL12;
        internal Rectangle LevelAudioR12;
        internal TextBlock ValueAudio12;
        internal ListViewItem Audio13;
        internal TextBlock TextAudioSource13;
        internal Grid LabelAudio13;
        internal Slider SliderAudio13;
        internal Rectangle LevelAudioL13;
        internal Rectangle LevelAudioR13;
        internal TextBlock ValueAudio13;
        internal ListViewItem Audio14;
        internal TextBlock TextAudioSource14;
        internal Grid LabelAudio14;
        internal Slider SliderAudio14;
        internal Rectangle LevelAudioL14;
        internal Rectangle LevelAudioR14;
        internal TextBlock ValueAudio14;
        internal ListViewItem Audio15;
        internal TextBlock TextAudioSource15;
        internal Grid LabelAudio15;
        internal Slider SliderAudio15;
        internal Rectangle LevelAudioL15;
        internal Rectangle LevelAudioR15;
        internal TextBlock ValueAudio15;
        /// <summary>
        /// Settings lock image. Like the other lock images, it responds to MouseLeftButtonDown
        /// instead of a Button's Click.
        /// </summary>
        internal Image ControlSettingsLock;
        /// <summary>
        /// Unlike the other named TabControls with handlers, the settings TabControl gets no
        /// SelectionChanged handler in ConnectLayout.
        /// </summary>
        internal TabControl TabControlSettings;
        /// <summary>
        /// Input and output settings lists, named in ConnectLayout with no handlers attached.
        /// </summary>
        internal ListView controlInputSettings;
        internal ListView controlOutputSettings;
        /// <summary>
        /// The source-mapping grid has two header blocks, LabelBlock11 to 13 and LabelBlock21 to
        /// 23, each followed by rows made of a label, a video combo and an audio combo.
        /// </summary>
        internal Grid GridSettingsSources;
        internal TextBlock SourceMappingLabelBlock11;
        internal TextBlock SourceMappingLabelBlock12;
        internal TextBlock SourceMappingLabelBlock13;
        internal TextBlock SourceMappingLabel1;
        /// <summary>
        /// All 13 video combos share SourceMapping_ComboBox_Video_OnSelectionChanged, and all 16
        /// audio combos share SourceMapping_ComboBox_Audio_OnSelectionChanged. SelectionChanged
        /// also fires when code changes SelectedIndex or SelectedItem, so filling the combos from
        /// stored settings runs these handlers too.
        /// </summary>
        internal ComboBox SourceMappingVideo1;
        internal ComboBox SourceMappingAudio1;
        internal TextBlock SourceMappingLabel2;
        internal ComboBox SourceMappingVideo2;
        internal ComboBox SourceMappingAudio2;
        internal TextBlock SourceMappingLabel3;
        internal ComboBox SourceMappingVideo3;
        internal ComboBox SourceMappingAudio3;
        internal TextBlock SourceMappingLabel4;
        internal ComboBox SourceMappingVideo4;
        internal ComboBox SourceMappingAudio4;
        internal TextBlock SourceMappingLabel5;
        internal ComboBox SourceMappingVideo5;
        internal ComboBox SourceMappingAudio5;
        internal TextBlock SourceMappingLabel6;
        internal ComboBox SourceMappingVideo6;
        internal ComboBox SourceMappingAudio6;
        internal TextBlock SourceMappingLabel7;
        internal ComboBox SourceMappingVideo7;
        internal ComboBox SourceMappingAudio7;
        internal TextBlock SourceMappingLabel8;
        internal ComboBox SourceMappingVideo8;
        internal ComboBox SourceMappingAudio8;
        internal TextBlock SourceMappingLabelBlock21;
        internal TextBlock SourceMappingLabelBlock22;
        internal TextBlock SourceMappingLabelBlock23;
        internal TextBlock SourceMappingLabel9;
        internal ComboBox SourceMappingVideo9;
        internal ComboBox SourceMappingAudio9;
        internal TextBlock SourceMappingLabel10;
        internal ComboBox SourceMappingVideo10;
        internal ComboBox SourceMappingAudio10;
        internal TextBlock SourceMappingLabel11;
        internal ComboBox SourceMappingVideo11;
        internal ComboBox SourceMappingAudio11;
        /// <summary>
        /// Row numbers jump from 11 to 15; rows 12, 13 and 14 have no fields. Code that loops over
        /// row numbers must skip the missing ones or map a number to a field explicitly.
        /// </summary>
        internal TextBlock SourceMappingLabel15;
        internal ComboBox SourceMappingVideo15;
        internal ComboBox SourceMappingAudio15;
        internal TextBlock SourceMappingLabel16;
        internal ComboBox SourceMappingVideo16;
        internal ComboBox SourceMappingAudio16;
        /// <summary>
        /// Rows 17, 18 and 19 have a label and an audio combo but no video combo.
        /// </summary>
        internal TextBlock SourceMappingLabel17;
        internal ComboBox SourceMappingAudio17;
        internal TextBlock SourceMappingLabel18;
        internal ComboBox SourceMappingAudio18;
        internal TextBlock SourceMappingLabel19;
        internal ComboBox SourceMappingAudio19;
        internal Button SourceMappingDefaultButton;
        /// <summary>
        /// Fourteen label boxes, 1 to 14, with 13 and 14 declared before 12. ConnectLayout attaches
        /// no TextChanged handler to them; in this group it wires only the default and save
        /// buttons.
        /// </summary>
        internal Grid GridSettingsMultiViewLabels;
        internal TextBox textBoxMultiViewLabel1;
        internal TextBox textBoxMultiViewLabel2;
        internal TextBox textBoxMultiViewLabel3;
        internal TextBox textBoxMultiViewLabel4;
        internal TextBox textBoxMultiViewLabel5;
        internal TextBox textBoxMultiViewLabel6;
        internal TextBox textBoxMultiViewLabel7;
        internal TextBox textBoxMultiViewLabel8;
        internal TextBox textBoxMultiViewLabel9;
        internal TextBox textBoxMultiViewLabel10;
        internal TextBox textBoxMultiViewLabel11;
        internal TextBox textBoxMultiViewLabel13;
        internal TextBox textBoxMultiViewLabel14;
        internal TextBox textBoxMultiViewLabel12;
        internal Button buttonMultiViewDefault;
        internal Button buttonMultiViewSave;
        /// <summary>
        /// A Viewbox named like the media thumbnail one, with no handler attached.
        /// </summary>
        internal Viewbox animationMultiViewSaving;
        internal Grid controlReplaySettings;
        /// <summary>
        /// The first of three internal sets, each with a board-mode combo, a source combo, an
        /// address editor and a port TextBox. The port is a plain TextBox, so its Text is not
        /// limited to digits.
        /// </summary>
        internal ComboBox comboReplayInternalBoardMode;
        internal ComboBox comboReplayInternalSource;
        internal nsIPAddressEdit.IPAddressEdit replayStreamingIPAddress;
        internal TextBox replayStreamingPort;
        internal ComboBox comboReplayInternalBoardMode2;
        internal ComboBox comboReplayInternalSource2;
        internal nsIPAddressEdit.IPAddressEdit replayStreamingIPAddress2;
        internal TextBox replayStreamingPort2;
        internal ComboBox comboReplayInternalBoardMode3;
        internal ComboBox comboReplayInternalSource3;
        internal nsIPAddressEdit.IPAddressEdit replayStreamingIPAddress3;
        internal TextBox replayStreamingPort3;
        /// <summary>
        /// The external set has a board-mode combo and an address editor, but no port box.
        /// </summary>
        internal ComboBox comboReplayExternalBoardMode;
        internal nsIPAddressEdit.IPAddressEdit replayExternalIPAddress;
        /// <summary>
        /// Four channel-source combos and the auto-return combo. ConnectLayout attaches no
        /// SelectionChanged handler to any combo in the replay settings.
        /// </summary>
        internal ComboBox comboReplayChannelSource1;
        internal ComboBox comboReplayChannelSource2;
        internal ComboBox comboReplayChannelSource3;
        internal ComboBox comboReplayChannelSource4;
        internal ComboBox comboReplayAutoReturnTransition;
        /// <summary>
        /// Background colour and mode combos are named without handlers. The factory-settings
        /// button and its yes/no buttons are locals in LayoutLocals, and controlMiscFactorySettings
        /// is the grid created between them.
        /// </summary>
        internal Grid controlMiscSettings;
        internal ComboBox controlMiscSettingBackgroundColor;
        internal ComboBox controlMiscSettingBackgroundMode;
        internal Grid controlMiscFactorySettings;
        internal Button buttonSoftReset;
        /// <summary>
        /// Eight EventSaveLoad fields from the nsEventSaveLoad namespace, named Event1 to Event8.
        /// No handlers are attached to them in ConnectLayout.
        /// </summary>
        internal nsEventSaveLoad.EventSaveLoad Event1;
        internal nsEventSaveLoad.EventSaveLoad Event2;
        internal nsEventSaveLoad.EventSaveLoad Event3;
        internal nsEventSaveLoad.EventSaveLoad Event4;
        internal nsEventSaveLoad.EventSaveLoad Event5;
        internal nsEventSaveLoad.EventSaveLoad Event6;
        internal nsEventSaveLoad.EventSaveLoad Event7;
        internal nsEventSaveLoad.EventSaveLoad Event8;
        /// <summary>
        /// TabControlRightTop gets a name but no SelectionChanged handler.
        /// </summary>
        internal TabControl TabControlRightTop;
        /// <summary>
        /// Four combos or checkboxes act on the picture-in-picture controls as a whole. The
        /// ComboBox handlers here fire on selections made from code as well as by the user.
        /// </summary>
        internal ComboBox ComboBoxPipNo;
        internal CheckBox PipEnableCheckBox;
        internal ComboBox ComboBoxPipPreset;
        internal ComboBox ComboBoxPipBackground;
        /// <summary>
        /// Each of the four picture-in-picture windows has eleven fields: grid, title, enable
        /// checkbox, lock image, input label, input combo, border checkbox, border width slider,
        /// colour label, colour combo and crop checkbox. Each kind of control shares one handler
        /// across all four windows.
        /// </summary>
        internal Grid PipGrid1;
        internal Grid PipTitle1;
        internal CheckBox PipEnabled1;
        /// <summary>
        /// A lock Image handled on MouseLeftButtonDown. Pip_Button_Locked_OnClick must therefore
        /// accept mouse button arguments, even though its name ends in OnClick.
        /// </summary>
        internal Image PipLocked1;
        internal TextBlock PipInputLabel1;
        internal ComboBox PipInput1;
        internal CheckBox PipBorder1;
        /// <summary>
        /// The four width sliders share Pip_Slider_BorderWidth_OnValueChanged. The handler also
        /// runs when code sets their Value, for example while loading a preset.
        /// </summary>
        internal Slider PipBorderWidth1;
        internal TextBlock PipColorLabel1;
        internal ComboBox PipBorderColor1;
        internal CheckBox PipCrop1;
        internal Grid PipGrid2;
        internal Grid PipTitle2;
        internal CheckBox PipEnabled2;
        internal Image PipLocked2;
        internal TextBlock PipInputLabel2;
        internal ComboBox PipInput2;
        internal CheckBox PipBorder2;
        internal Slider PipBorderWidth2;
        internal TextBlock PipColorLabel2;
        internal ComboBox PipBorderColor2;
        internal CheckBox PipCrop2;
        internal Grid PipGrid3;
        internal Grid PipTitle3;
        internal CheckBox PipEnabled3;
        internal Image PipLocked3;
        internal TextBlock PipInputLabel3;
        internal ComboBox PipInput3;
        internal CheckBox PipBorder3;
        internal Slider PipBorderWidth3;
        internal TextBlock PipColorLabel3;
        internal ComboBox PipBorderColor3;
        internal CheckBox PipCrop3;
        internal Grid PipGrid4;
        internal Grid PipTitle4;
        internal CheckBox PipEnabled4;
        internal Image PipLocked4;
        internal TextBlock PipInputLabel4;
        internal ComboBox PipInput4;
        internal CheckBox PipBorder4;
        internal Slider PipBorderWidth4;
        internal TextBlock PipColorLabel4;
        internal ComboBox PipBorderColor4;
        internal CheckBox PipCrop4;
        internal TextBlock TextPipPreciseControlInfo;
        /// <summary>
        /// PipCanvas and, below, LogoCanvas are named but get no events in ConnectLayout.
        /// </summary>
        internal PipCanvas CanvasPiP;
        /// <summary>
        /// Both logo combos share one handler, which can tell logo 1 from logo 2 only by the
        /// sender.
        /// </summary>
        internal ComboBox ComboBoxLogo1Selection;
        internal ComboBox ComboBoxLogo2Selection;
        internal LogoCanvas CanvasLogo;
        /// <summary>
        /// Both ItemsControls, palette and transitions, are paired with a lock Image handled on
        /// mouse press and a default Button handled on Click.
        /// </summary>
        internal ItemsControl controlPalette;
        internal Image TabPalettePresetsDefaultLock;
        internal Button TabPalettePresetsDefaultButton;
        internal ItemsControl controlTransitions;
        internal Image TabTransitionsDefaultLock;
        internal Button TabTransitionsDefaultButton;
        /// <summary>
        /// Thirteen still rows, 1 to 11 plus 13 and 14, with no row 12. Each row has a label, an
        /// enable checkbox wired to Click and a slot combo wired to SelectionChanged, and each kind
        /// shares one handler across all rows.
        /// </summary>
        internal TextBlock SourceStillLabel1;
        internal CheckBox SourceStillEnable1;
        internal ComboBox SourceStillSlot1;
        internal TextBlock SourceStillLabel2;
        internal CheckBox SourceStillEnable2;
        internal ComboBox SourceStillSlot2;
        internal TextBlock SourceStillLabel3;
        internal CheckBox SourceStillEnable3;
        internal ComboBox SourceStillSlot3;
        internal TextBlock SourceStillLabel4;
        internal CheckBox SourceStillEnable4;
        internal ComboBox SourceStillSlot4;
        internal TextBlock SourceStillLabel5;
        internal CheckBox SourceStillEnable5;
        internal ComboBox SourceStillSlot5;
        internal TextBlock SourceStillLabel6;
        internal CheckBox SourceStillEnable6;
        internal ComboBox SourceStillSlot6;
        internal TextBlock SourceStillLabel7;
        internal CheckBox SourceStillEnable7;
        internal ComboBox SourceStillSlot7;
        internal TextBlock SourceStillLabel8;
        internal CheckBox SourceStillEnable8;
        internal ComboBox SourceStillSlot8;
        internal TextBlock SourceStillLabel9;
        internal CheckBox SourceStillEnable9;
        internal ComboBox SourceStillSlot9;
        internal TextBlock SourceStillLabel10;
        internal CheckBox SourceStillEnable10;
        internal ComboBox SourceStillSlot10;
        internal TextBlock SourceStillLabel11;
        internal CheckBox SourceStillEnable11;
        internal ComboBox SourceStillSlot11;
        /// <summary>
        /// The numbering skips 12. Loops over still rows cannot map a row number directly to a
        /// field.
        /// </summary>
        internal TextBlock SourceStillLabel13;
        internal CheckBox SourceStillEnable13;
        internal ComboBox SourceStillSlot13;
        internal TextBlock SourceStillLabel14;
        internal CheckBox SourceStillEnable14;
        internal ComboBox SourceStillSlot14;
        /// <summary>
        /// The last element ConnectLayout creates. It is a Canvas named for the drag-and-drop layer
        /// and gets no handlers here.
        /// </summary>
        internal Canvas adornerLayerDragAndDropMedia;

        #endregion

        // Gives a layout element the name it is looked up by
        private static T Named<T>(T element, string name) where T : FrameworkElement
        {
            // Name is set on the element passed in, and that same reference is returned typed as
            // T. For example, Named(new Grid(), "WindowRoot") gives back the Grid with Name
            // "WindowRoot", so it can go straight into the Grid field without a cast. In every
            // call in ConnectLayout, the string matches the field the result is stored in.
            element.Name = name;
            // Returning the argument lets each line in ConnectLayout create, name and store an
            // element in one expression.
            return element;
        }

        // Creates the named layout elements and wires their events
        private void ConnectLayout()
        {
            // Window
            ContentRendered += Window_OnContentRendered;
            // The window subscribes to its own events here, in addition to ContentRendered above.
            // Calling ConnectLayout a second time would subscribe each handler again, so every
            // window event would reach it twice, while all element fields would be replaced by new
            // elements.
            KeyDown += Window_OnKeyDown;
            // KeyDown bubbles up to the window from the focused element. A key that a child such
            // as a TextBox marks handled never reaches Window_OnKeyDown.
            Closing += Window_OnClosing;
            // Closing comes first and can cancel the close through its CancelEventArgs. Closed
            // follows only if the close went ahead, and by then the window can no longer be kept
            // open.
            Closed += Window_OnClosed;
            // Loaded is raised before ContentRendered. Both are raised when the window first
            // appears, so subscriptions made after that point would miss them.
            Loaded += Window_OnLoaded;
            // This preview event tunnels from the window downward. The window therefore sees every
            // right-button release before the element under the pointer, and setting Handled here
            // stops the matching bubbling event from reaching ordinary handlers below.
            PreviewMouseRightButtonUp += Window_OnPreviewMouseRightButtonUp;
            // LocationChanged is raised each time the window's position changes, which can be many
            // times during one drag. The handler should be cheap.
            LocationChanged += Window_OnLocationChanged;

            // Title bar
            WindowRoot = Named(new Grid(), "WindowRoot");
            GridWindowTitle = Named(new Grid(), "GridWindowTitle");
            SizeMovePanel = Named(new StackPanel(), "SizeMovePanel");
            // The title-bar panel handles the left button on press.
            // WindowTitle_OnMouseLeftButtonDown receives mouse button arguments, not a Click.
            SizeMovePanel.MouseLeftButtonDown += WindowTitle_OnMouseLeftButtonDown;
            controlWindowTitle = Named(new TextBlock(), "controlWindowTitle");
            ControlDisconnect = Named(new Image(), "ControlDisconnect");
            // A disconnect action on an Image. It fires on press, not on release as a Button's
            // Click would.
            ControlDisconnect.MouseLeftButtonDown += WindowTitle_Button_Disconnect_OnMouseLeftButtonDown;
            var imageMinimize = new Image();
            imageMinimize.MouseLeftButtonDown += WindowTitle_Button_Minimize_OnMouseLeftButtonDown;
            // nameof(imageMinimize) evaluates to the string "imageMinimize", so the key always
            // matches the local's name. Renaming the local changes the key, and any lookup that
            // uses a string literal would then miss the entry.
            LayoutLocals[nameof(imageMinimize)] = imageMinimize;
            var imageRestore = new Image();
            imageRestore.MouseLeftButtonDown += WindowTitle_Button_Restore_OnMouseLeftButtonDown;
            LayoutLocals[nameof(imageRestore)] = imageRestore;
            var panelClose = new DockPanel();
            panelClose.MouseLeftButtonDown += WindowTitle_Button_Close_OnMouseLeftButtonDown;
            // Close is handled on a DockPanel. Its left-button handler fires only over parts of
            // the panel that are hit-testable, meaning parts with a non-null Background or with
            // children.
            LayoutLocals[nameof(panelClose)] = panelClose;

            // Connection window
            WindowConnecting = Named(new Grid(), "WindowConnecting");
            ScalingWaring = Named(new StackPanel(), "ScalingWaring");
            var imageHyperlink = new Image();
            imageHyperlink.MouseLeftButtonDown += Window_Hyperlink_OnMouseLeftButtonDown;
            // Like the other locals, this Image never gets a Name. Its only route back is the
            // LayoutLocals entry stored under "imageHyperlink".
            LayoutLocals[nameof(imageHyperlink)] = imageHyperlink;
            GroupConnect = Named(new Grid(), "GroupConnect");
            ipAddressMain = Named(new nsIPAddressEdit.IPAddressEdit(), "ipAddressMain");
            var buttonConnect = new Button();
            // Button.Click fires when the mouse button is released over the button, and also on
            // keyboard activation when the button has focus.
            buttonConnect.Click += SwitcherConnection_Button_Connect_OnClick;
            LayoutLocals[nameof(buttonConnect)] = buttonConnect;
            ConnectCheckboxAuto = Named(new CheckBox(), "ConnectCheckboxAuto");
            // The auto-connect checkbox is wired to Click, so only user toggles reach the handler;
            // setting IsChecked in code does not.
            ConnectCheckboxAuto.Click += SwitcherConnection_Checkbox_Auto_OnClick;
            ControlConnectMessage = Named(new TextBlock(), "ControlConnectMessage");
            ControlConnectMessageExtra = Named(new TextBlock(), "ControlConnectMessageExtra");
            var buttonSearch = new Button();
            // The search button is a local stored as "buttonSearch", while the configure button
            // beside it is a field with its own Click handler.
            buttonSearch.Click += DeviceIPConfig_Button_Search_OnClick;
            LayoutLocals[nameof(buttonSearch)] = buttonSearch;
            ControlTextBlockIPConfigConfigure = Named(new TextBlock(), "ControlTextBlockIPConfigConfigure");
            ControlButtonSetIPConfigConfigure = Named(new Button(), "ControlButtonSetIPConfigConfigure");
            ControlButtonSetIPConfigConfigure.Click += DeviceIPConfig_Button_Configure_OnClick;

            // IP configuration
            GroupSetIPConfig = Named(new Grid(), "GroupSetIPConfig");
            // The six editors are named but get no change events here. Their values are read only
            // when some handler reads them.
            ipAddressChangeIPAddress1 = Named(new nsIPAddressEdit.IPAddressEdit(), "ipAddressChangeIPAddress1");
            ipAddressChangeMask1 = Named(new nsIPAddressEdit.IPAddressEdit(), "ipAddressChangeMask1");
            ipAddressChangeGateway1 = Named(new nsIPAddressEdit.IPAddressEdit(), "ipAddressChangeGateway1");
            ipAddressChangeIPAddress2 = Named(new nsIPAddressEdit.IPAddressEdit(), "ipAddressChangeIPAddress2");
            ipAddressChangeMask2 = Named(new nsIPAddressEdit.IPAddressEdit(), "ipAddressChangeMask2");
            ipAddressChangeGateway2 = Named(new nsIPAddressEdit.IPAddressEdit(), "ipAddressChangeGateway2");
            var buttonConfigureSave = new Button();
            buttonConfigureSave.Click += DeviceIPConfig_Button_Configure_Save_OnClick;
            // Save and cancel for the IP configuration are locals. They are reachable only through
            // LayoutLocals under "buttonConfigureSave" and "buttonConfigureCancel".
            LayoutLocals[nameof(buttonConfigureSave)] = buttonConfigureSave;
            var buttonConfigureCancel = new Button();
            buttonConfigureCancel.Click += DeviceIPConfig_Button_Configure_Cancel_OnClick;
            LayoutLocals[nameof(buttonConfigureCancel)] = buttonConfigureCancel;
            GroupConnecting = Named(new Viewbox(), "GroupConnecting");

            // Main window and playlists
            WindowMain = Named(new Grid(), "WindowMain");
            TabControlLeftTop = Named(new TabControl(), "TabControlLeftTop");
            // Window_TabControlLeftTop_OnSelectionChanged also receives SelectionChanged bubbling
            // up from ListBoxPlaylists and ListBoxCurrentPlaylist if they sit inside this
            // TabControl's tabs.
            TabControlLeftTop.SelectionChanged += Window_TabControlLeftTop_OnSelectionChanged;
            LeftPane = Named(new DockPanel(), "LeftPane");
            var buttonImportPlaylist = new Button();
            buttonImportPlaylist.Click += ButtonImportPlaylist_Click;
            // Import and new-playlist buttons are locals, keyed "buttonImportPlaylist" and
            // "buttonNewPlaylist" in LayoutLocals.
            LayoutLocals[nameof(buttonImportPlaylist)] = buttonImportPlaylist;
            var buttonNewPlaylist = new Button();
            buttonNewPlaylist.Click += ButtonNewPlaylist_Click;
            LayoutLocals[nameof(buttonNewPlaylist)] = buttonNewPlaylist;
            PopupAddPlaylist = Named(new Popup(), "PopupAddPlaylist");
            ImageArrow = Named(new Image(), "ImageArrow");
            myPopupText = Named(new TextBlock(), "myPopupText");
            ListBoxPlaylists = Named(new ListBox(), "ListBoxPlaylists");
            // Drop reaches ListBoxPlaylists_Drop only once AllowDrop is true on the ListBox, which
            // ConnectLayout does not set.
            ListBoxPlaylists.Drop += ListBoxPlaylists_Drop;

            // Playout
            CenterPane = Named(new DockPanel(), "CenterPane");
            ImageOnAir = Named(new Image(), "ImageOnAir");
            ButtonOutput = Named(new Button(), "ButtonOutput");
            // The output button, sync and settings buttons are fields as well as having Click
            // handlers, so their content or state can be changed through the field.
            ButtonOutput.Click += ButtonOutput_Click;
            TextStatus = Named(new TextBlock(), "TextStatus");
            CanvasClock = Named(new Canvas(), "CanvasClock");
            TextBlockCurrentTimeHr = Named(new TextBlock(), "TextBlockCurrentTimeHr");
            TextBlockCurrentTimeMin = Named(new TextBlock(), "TextBlockCurrentTimeMin");
            TextBlockCurrentTimeSec = Named(new TextBlock(), "TextBlockCurrentTimeSec");
            ButtonSync = Named(new Button(), "ButtonSync");
            ButtonSync.Click += Playout_Button_Sync_OnClick;
            ButtonSettings = Named(new Button(), "ButtonSettings");
            ButtonSettings.Click += Playout_Button_Settings_Click;
            RightPane = Named(new DockPanel(), "RightPane");
            PlayControls = Named(new Grid(), "PlayControls");
            ButtonPlay = Named(new Button(), "ButtonPlay");
            // Play, previous, next and stop each get their own handler; no handler is shared among
            // the transport buttons.
            ButtonPlay.Click += ButtonPlay_Click;
            ButtonPlayImage = Named(new Image(), "ButtonPlayImage");
            ButtonPrev = Named(new Button(), "ButtonPrev");
            ButtonPrev.Click += ButtonPrev_Click;
            ButtonPrevImage = Named(new Image(), "ButtonPrevImage");
            ButtonNext = Named(new Button(), "ButtonNext");
            ButtonNext.Click += ButtonNext_Click;
            ButtonNextImage = Named(new Image(), "ButtonNextImage");
            ButtonStop = Named(new Button(), "ButtonStop");
            ButtonStop.Click += ButtonStop_Click;
            ButtonStopImage = Named(new Image(), "ButtonStopImage");

            // Current playlist and clip
            CurrentPlaylist = Named(new Border(), "CurrentPlaylist");
            CheckBoxPlaylistLoop = Named(new CheckBox(), "CheckBoxPlaylistLoop");
            // Loop and single are wired to Click. Restoring their IsChecked from code does not run
            // CheckBoxPlaylistLoop_Click or CheckBoxPlaylistSingle_Click.
            CheckBoxPlaylistLoop.Click += CheckBoxPlaylistLoop_Click;
            CheckBoxPlaylistSingle = Named(new CheckBox(), "CheckBoxPlaylistSingle");
            CheckBoxPlaylistSingle.Click += CheckBoxPlaylistSingle_Click;
            TextCurrentPlaylistName = Named(new TextBlock(), "TextCurrentPlaylistName");
            TextCurrentPlaylistPosition = Named(new TextBlock(), "TextCurrentPlaylistPosition");
            TextCurrentPlaylistRemain = Named(new TextBlock(), "TextCurrentPlaylistRemain");
            // Playlist and clip progress each have a position text, a remaining text and a
            // ProgressBar, all named without handlers.
            ProgressCurrentPlaylistPosition = Named(new ProgressBar(), "ProgressCurrentPlaylistPosition");
            CurrentClip = Named(new Border(), "CurrentClip");
            ImageCurrentClipThumbnail = Named(new Image(), "ImageCurrentClipThumbnail");
            TextCurrentClipName = Named(new TextBlock(), "TextCurrentClipName");
            TextCurrentClipURL = Named(new TextBlock(), "TextCurrentClipURL");
            TextCurrentClipPosition = Named(new TextBlock(), "TextCurrentClipPosition");
            TextCurrentClipRemain = Named(new TextBlock(), "TextCurrentClipRemain");
            ProgressCurrentClipPosition = Named(new ProgressBar(), "ProgressCurrentClipPosition");
            ButtonAddFile = Named(new Button(), "ButtonAddFile");
            // The add-file button and the drop target below are the only wired elements in the
            // current-clip block.
            ButtonAddFile.Click += ButtonAddFile_Click;
            ListBoxCurrentPlaylist = Named(new ListBox(), "ListBoxCurrentPlaylist");
            // As with the playlists list, ListBoxCurrentPlaylist_Drop fires only once AllowDrop is
            // set to true on this ListBox.
            ListBoxCurrentPlaylist.Drop += ListBoxCurrentPlaylist_Drop;

            // PTZ cameras
            PTZControl1 = Named(new nsPTZControl.PTZControl(), "PTZControl1");
            // Each camera set is created in the order control, configure view, configure button,
            // and none of the three gets a handler here.
            PTZConfigure1 = Named(new nsPTZConfigure.PTZConfigure(), "PTZConfigure1");
            PTZConfigureButton1 = Named(new Button(), "PTZConfigureButton1");
            PTZControl2 = Named(new nsPTZControl.PTZControl(), "PTZControl2");
            PTZConfigure2 = Named(new nsPTZConfigure.PTZConfigure(), "PTZConfigure2");
            PTZConfigureButton2 = Named(new Button(), "PTZConfigureButton2");
            PTZControl3 = Named(new nsPTZControl.PTZControl(), "PTZControl3");
            PTZConfigure3 = Named(new nsPTZConfigure.PTZConfigure(), "PTZConfigure3");
            PTZConfigureButton3 = Named(new Button(), "PTZConfigureButton3");
            PTZControl4 = Named(new nsPTZControl.PTZControl(), "PTZControl4");
            PTZConfigure4 = Named(new nsPTZConfigure.PTZConfigure(), "PTZConfigure4");
            PTZConfigureButton4 = Named(new Button(), "PTZConfigureButton4");
            PTZControl5 = Named(new nsPTZControl.PTZControl(), "PTZControl5");
            PTZConfigure5 = Named(new nsPTZConfigure.PTZConfigure(), "PTZConfigure5");
            PTZConfigureButton5 = Named(new Button(), "PTZConfigureButton5");

            // Media
            treeFolders = Named(new TreeView(), "treeFolders");
            // SelectedItemChanged gives the handler both the previous and the new selected item
            // through RoutedPropertyChangedEventArgs, and it bubbles like other routed events.
            treeFolders.SelectedItemChanged += TabMedia_TreeFolders_OnSelectedItemChanged;
            listFilesStills = Named(new ListView(), "listFilesStills");
            listFilesStills.SelectionChanged += TabMedia_ListFiles_OnSelectionChanged;
            listFilesLogo = Named(new ListView(), "listFilesLogo");
            // The logo list and the stills list share this SelectionChanged handler.
            listFilesLogo.SelectionChanged += TabMedia_ListFiles_OnSelectionChanged;
            TabControlMedia = Named(new TabControl(), "TabControlMedia");
            // TabMedia_TabControlMedia_OnSelectionChanged also receives SelectionChanged bubbling
            // up from media lists nested in its tabs.
            TabControlMedia.SelectionChanged += TabMedia_TabControlMedia_OnSelectionChanged;
            controlMediaStills = Named(new ListView(), "controlMediaStills");
            // Stills and logos each have their own double-click handler, so those handlers do not
            // need to tell the two lists apart.
            controlMediaStills.MouseDoubleClick += TabMedia_ListMediaStills_OnMouseDoubleClick;
            buttonMediaThumbnailsLoad = Named(new Button(), "buttonMediaThumbnailsLoad");
            buttonMediaThumbnailsLoad.Click += TabMedia_Button_Thumbnails_Load_OnClick;
            buttonMediaThumbnailsCancel = Named(new Button(), "buttonMediaThumbnailsCancel");
            // Load and cancel for thumbnails are separate buttons with separate handlers; which of
            // them is enabled is not set here.
            buttonMediaThumbnailsCancel.Click += TabMedia_Button_Thumbnails_Cancel_OnClick;
            animationMediaThumbnailsLoad = Named(new Viewbox(), "animationMediaThumbnailsLoad");
            controlMediaLogo = Named(new ListView(), "controlMediaLogo");
            controlMediaLogo.MouseDoubleClick += TabMedia_ListMediaLogo_OnMouseDoubleClick;

            // Multiviewer
            controlTabMV = Named(new TabItem(), "controlTabMV");
            // The multiviewer image is named without a handler, and it sits beside the detached
            // TabItem created just above.
            imageMultiViewer = Named(new Image(), "imageMultiViewer");

            // Control panel
            WindowPanel = Named(new Border(), "WindowPanel");
            PanelGrid = Named(new Grid(), "PanelGrid");
            // Creation follows the declaration order, including 119 before 118. None of these
            // buttons gets an event in ConnectLayout.
            btn_xl101 = Named(new PanelButton(), "btn_xl101");
            btn_xl102 = Named(new PanelButton(), "btn_xl102");
            btn_xl103 = Named(new PanelButton(), "btn_xl103");
            btn_xl104 = Named(new PanelButton(), "btn_xl104");
            btn_xl105 = Named(new PanelButton(), "btn_xl105");
            btn_xl106 = Named(new PanelButton(), "btn_xl106");
            btn_xl107 = Named(new PanelButton(), "btn_xl107");
            btn_xl108 = Named(new PanelButton(), "btn_xl108");
            btn_xl109 = Named(new PanelButton(), "btn_xl109");
            btn_xl110 = Named(new PanelButton(), "btn_xl110");
            btn_xl111 = Named(new PanelButton(), "btn_xl111");
            btn_xl112 = Named(new PanelButton(), "btn_xl112");
            btn_xl113 = Named(new PanelButton(), "btn_xl113");
            btn_xl119 = Named(new PanelButton(), "btn_xl119");
            btn_xl118 = Named(new PanelButton(), "btn_xl118");
            btn_xl120 = Named(new PanelButton(), "btn_xl120");
            btn_xl201 = Named(new PanelButton(), "btn_xl201");
            btn_xl202 = Named(new PanelButton(), "btn_xl202");
            btn_xl203 = Named(new PanelButton(), "btn_xl203");
            btn_xl204 = Named(new PanelButton(), "btn_xl204");
            btn_xl205 = Named(new PanelButton(), "btn_xl205");
            btn_xl206 = Named(new PanelButton(), "btn_xl206");
            btn_xl207 = Named(new PanelButton(), "btn_xl207");
            btn_xl208 = Named(new PanelButton(), "btn_xl208");
            btn_xl209 = Named(new PanelButton(), "btn_xl209");
            btn_xl210 = Named(new PanelButton(), "btn_xl210");
            btn_xl211 = Named(new PanelButton(), "btn_xl211");
            btn_xl212 = Named(new PanelButton(), "btn_xl212");
            btn_xl213 = Named(new PanelButton(), "btn_xl213");
            btn_xl218 = Named(new PanelButton(), "btn_xl218");
            btn_xl219 = Named(new PanelButton(), "btn_xl219");
            btn_xl220 = Named(new PanelButton(), "btn_xl220");
            // The panel lock is a Grid handled on MouseLeftButtonDown. A Grid with a null
            // Background does not register presses on its empty areas, so clicks reach the handler
            // only over its children or once a Background is set.
            var gridPanelLock = new Grid();
            gridPanelLock.MouseLeftButtonDown += ControlPanel_Button_Lock_OnClick;
            LayoutLocals[nameof(gridPanelLock)] = gridPanelLock;
            controlPanelLockText = Named(new TextBlock(), "controlPanelLockText");
            controlPanelLockImage = Named(new Image(), "controlPanelLockImage");
            // The one control-panel button whose Name begins with btn_x and not btn_xl.
            btn_x301 = Named(new PanelButton(), "btn_x301");
            btn_xl401 = Named(new PanelButton(), "btn_xl401");
            btn_xl402 = Named(new PanelButton(), "btn_xl402");
            btn_xl403 = Named(new PanelButton(), "btn_xl403");
            btn_xl404 = Named(new PanelButton(), "btn_xl404");
            btn_xl405 = Named(new PanelButton(), "btn_xl405");
            btn_xl406 = Named(new PanelButton(), "btn_xl406");
            btn_xl407 = Named(new PanelButton(), "btn_xl407");
            btn_xl408 = Named(new PanelButton(), "btn_xl408");
            btn_xl409 = Named(new PanelButton(), "btn_xl409");
            btn_xl410 = Named(new PanelButton(), "btn_xl410");
            btn_xl411 = Named(new PanelButton(), "btn_xl411");
            btn_xl412 = Named(new PanelButton(), "btn_xl412");
            btn_xl413 = Named(new PanelButton(), "btn_xl413");
            btn_xl414 = Named(new PanelButton(), "btn_xl414");
            btn_xl415 = Named(new PanelButton(), "btn_xl415");
            btn_xl416 = Named(new PanelButton(), "btn_xl416");
            btn_xl417 = Named(new PanelButton(), "btn_xl417");
            btn_xl418 = Named(new PanelButton(), "btn_xl418");
            btn_xl419 = Named(new PanelButton(), "btn_xl419");
            btn_xl420 = Named(new PanelButton(), "btn_xl420");
            btn_xl501 = Named(new PanelButton(), "btn_xl501");
            btn_xl502 = Named(new PanelButton(), "btn_xl502");
            btn_xl601 = Named(new PanelButton(), "btn_xl601");
            btn_xl602 = Named(new PanelButton(), "btn_xl602");
            btn_xl603 = Named(new PanelButton(), "btn_xl603");
            btn_xl604 = Named(new PanelButton(), "btn_xl604");
            btn_xl605 = Named(new PanelButton(), "btn_xl605");
            btn_xl606 = Named(new PanelButton(), "btn_xl606");
            btn_xl607 = Named(new PanelButton(), "btn_xl607");
            btn_xl608 = Named(new PanelButton(), "btn_xl608");
            btn_xl609 = Named(new PanelButton(), "btn_xl609");
            btn_xl610 = Named(new PanelButton(), "btn_xl610");
            btn_xl611 = Named(new PanelButton(), "btn_xl611");
            btn_xl612 = Named(new PanelButton(), "btn_xl612");
            btn_xl613 = Named(new PanelButton(), "btn_xl613");
            btn_xl614 = Named(new PanelButton(), "btn_xl614");
            btn_xl615 = Named(new PanelButton(), "btn_xl615");
            btn_xl616 = Named(new PanelButton(), "btn_xl616");
            btn_xl617 = Named(new PanelButton(), "btn_xl617");
            // These two 4xx buttons are created after the 6xx group, matching their declaration
            // order.
            btn_xl459 = Named(new PanelButton(), "btn_xl459");
            btn_xl460 = Named(new PanelButton(), "btn_xl460");
            TBarXL = Named(new Slider(), "TBarXL");
            // The T-bar handler runs on every change of Value, from a drag or from code alike.
            // Code that moves the slider to mirror an outside state will therefore run the handler
            // as well.
            TBarXL.ValueChanged += ControlPanel_TBar_OnValueChanged;
            ind_xl01 = Named(new PanelIndicator(), "ind_xl01");
            ind_xl02 = Named(new PanelIndicator(), "ind_xl02");
            tBarPos = Named(new Rectangle(), "tBarPos");

            // Outputs
            TabControlRightBottom = Named(new TabControl(), "TabControlRightBottom");
            // TabControl_RightBottom_OnSelectionChanged also receives SelectionChanged from lists
            // or combos nested in its tabs.
            TabControlRightBottom.SelectionChanged += TabControl_RightBottom_OnSelectionChanged;
            OutputsGrid = Named(new Grid(), "OutputsGrid");
            // MouseMove reaches OutputMatrix_Grid_OnMouseMove only over the hit-testable parts of
            // the grid.
            OutputsGrid.MouseMove += OutputMatrix_Grid_OnMouseMove;
            OutpuMatrixIn11 = Named(new TextBlock(), "OutpuMatrixIn11");
            // The six aux Borders are named in A then B order, 1 to 3 each, with no events
            // attached.
            borderOutputsAuxA1 = Named(new Border(), "borderOutputsAuxA1");
            borderOutputsAuxA2 = Named(new Border(), "borderOutputsAuxA2");
            borderOutputsAuxA3 = Named(new Border(), "borderOutputsAuxA3");
            borderOutputsAuxB1 = Named(new Border(), "borderOutputsAuxB1");
            borderOutputsAuxB2 = Named(new Border(), "borderOutputsAuxB2");
            borderOutputsAuxB3 = Named(new Border(), "borderOutputsAuxB3");

            // Audio mixer
            Audio1 = Named(new Border(), "Audio1");
            TextAudioSource1 = Named(new TextBlock(), "TextAudioSource1");
            LabelAudio1 = Named(new Grid(), "LabelAudio1");
            SliderAudio1 = Named(new Slider(), "SliderAudio1");
            // This handler is shared by all fifteen faders, so a change on SliderAudio7 and one on
            // SliderAudio1 arrive at the same method. The sender is the only thing that tells them
            // apart.
            SliderAudio1.ValueChanged += AudioMixer_OnFaderValueChanged;
            LevelAudioL1 = Named(new Rectangle(), "LevelAudioL1");
            LevelAudioR1 = Named(new Rectangle(), "LevelAudioR1");
            ValueAudio1 = Named(new TextBlock(), "ValueAudio1");

            Audio2 = Named(new Border(), "Audio2");
            TextAudioSource2 = Named(new TextBlock(), "TextAudioSource2");
            LabelAudio2 = Named(new Grid(), "LabelAudio2");
            SliderAudio2 = Named(new Slider(), "SliderAudio2");
            SliderAudio2.ValueChanged += AudioMixer_OnFaderValueChanged;
            LevelAudioL2 = Named(new Rectangle(), "LevelAudioL2");
            LevelAudioR2 = Named(new Rectangle(), "LevelAudioR2");
            ValueAudio2 = Named(new TextBlock(), "ValueAudio2");

            // From strip 3 on, the container is a ListViewItem instead of a Border; the other six
            // elements of the strip are built the same way.
            Audio3 = Named(new ListViewItem(), "Audio3");
            TextAudioSource3 = Named(new TextBlock(), "TextAudioSource3");
            LabelAudio3 = Named(new Grid(), "LabelAudio3");
            SliderAudio3 = Named(new Slider(), "SliderAudio3");
            SliderAudio3.ValueChanged += AudioMixer_OnFaderValueChanged;
            LevelAudioL3 = Named(new Rectangle(), "LevelAudioL3");
            LevelAudioR3 = Named(new Rectangle(), "LevelAudioR3");
            ValueAudio3 = Named(new TextBlock(), "ValueAudio3");

            Audio4 = Named(new ListViewItem(), "Audio4");
            TextAudioSource4 = Named(new TextBlock(), "TextAudioSource4");
            LabelAudio4 = Named(new Grid(), "LabelAudio4");
            SliderAudio4 = Named(new Slider(), "SliderAudio4");
            SliderAudio4.ValueChanged += AudioMixer_OnFaderValueChanged;
            LevelAudioL4 = Named(new Rectangle(), "LevelAudioL4");
            LevelAudioR4 = Named(new Rectangle(), "LevelAudioR4");
            ValueAudio4 = Named(new TextBlock(), "ValueAudio4");

            Audio5 = Named(new ListViewItem(), "Audio5");
            TextAudioSource5 = Named(new TextBlock(), "TextAudioSource5");
            LabelAudio5 = Named(new Grid(), "LabelAudio5");
            SliderAudio5 = Named(new Slider(), "SliderAudio5");
            SliderAudio5.ValueChanged += AudioMixer_OnFaderValueChanged;
            LevelAudioL5 = Named(new Rectangle(), "LevelAudioL5");
            LevelAudioR5 = Named(new Rectangle(), "LevelAudioR5");
            ValueAudio5 = Named(new TextBlock(), "ValueAudio5");

            Audio6 = Named(new ListViewItem(), "Audio6");
            TextAudioSource6 = Named(new TextBlock(), "TextAudioSource6");
            LabelAudio6 = Named(new Grid(), "LabelAudio6");
            SliderAudio6 = Named(new Slider(), "SliderAudio6");
            SliderAudio6.ValueChanged += AudioMixer_OnFaderValueChanged;
            LevelAudioL6 = Named(new Rectangle(), "LevelAudioL6");
            LevelAudioR6 = Named(new Rectangle(), "LevelAudioR6");
            ValueAudio6 = Named(new TextBlock(), "ValueAudio6");

            Audio7 = Named(new ListViewItem(), "Audio7");
            TextAudioSource7 = Named(new TextBlock(), "TextAudioSource7");
            LabelAudio7 = Named(new Grid(), "LabelAudio7");
            SliderAudio7 = Named(new Slider(), "SliderAudio7");
            SliderAudio7.ValueChanged += AudioMixer_OnFaderValueChanged;
            LevelAudioL7 = Named(new Rectangle(), "LevelAudioL7");
            LevelAudioR7 = Named(new Rectangle(), "LevelAudioR7");
            ValueAudio7 = Named(new TextBlock(), "ValueAudio7");

            Audio8 = Named(new ListViewItem(), "Audio8");
            TextAudioSource8 = Named(new TextBlock(), "TextAudioSource8");
            LabelAudio8 = Named(new Grid(), "LabelAudio8");
            SliderAudio8 = Named(new Slider(), "SliderAudio8");
            SliderAudio8.ValueChanged += AudioMixer_OnFaderValueChanged;
            LevelAudioL8 = Named(new Rectangle(), "LevelAudioL8");
            LevelAudioR8 = Named(new Rectangle(), "LevelAudioR8");
            ValueAudio8 = Named(new TextBlock(), "ValueAudio8");

            Audio9 = Named(new ListViewItem(), "Audio9");
            TextAudioSource9 = Named(new TextBlock(), "TextAudioSource9");
            LabelAudio9 = Named(new Grid(), "LabelAudio9");
            SliderAudio9 = Named(new Slider(), "SliderAudio9");
            SliderAudio9.ValueChanged += AudioMixer_OnFaderValueChanged;
            LevelAudioL9 = Named(new Rectangle(), "LevelAudioL9");
            LevelAudioR9 = Named(new Rectangle(), "LevelAudioR9");
            ValueAudio9 = Named(new TextBlock(), "ValueAudio9");

            Audio10 = Named(new ListViewItem(), "Audio10");
            TextAudioSource10 = Named(new TextBlock(), "TextAudioSource10");
            LabelAudio10 = Named(new Grid(), "LabelAudio10");
            SliderAudio10 = Named(new Slider(), "SliderAudio10");
            SliderAudio10.ValueChanged += AudioMixer_OnFaderValueChanged;
            LevelAudioL10 = Named(new Rectangle(), "LevelAudioL10");
            LevelAudioR10 = Named(new Rectangle(), "LevelAudioR10");
            ValueAudio10 = Named(new TextBlock(), "ValueAudio10");

            Audio11 = Named(new ListViewItem(), "Audio11");
            TextAudioSource11 = Named(new TextBlock(), "TextAudioSource11");
            LabelAudio11 = Named(new Grid(), "LabelAudio11");
            SliderAudio11 = Named(new Slider(), "SliderAudio11");
            SliderAudio11.ValueChanged += AudioMixer_OnFaderValueChanged;
            LevelAudioL11 = Named(new Rectangle(), "LevelAudioL11");
            LevelAudioR11 = Named(new Rectangle(), "LevelAudioR11");
            ValueAudio11 = Named(new TextBlock(), "ValueAudio11");

            Audio12 = Named(new ListViewItem(), "Audio12");
            TextAudioSource12 = Named(new TextBlock(), "TextAudioSource12");
            LabelAudio12 = Named(new Grid(), "LabelAudio12");
            SliderAudio12 = Named(new Slider(), "SliderAudio12");
            SliderAudio12.ValueChanged += AudioMixer_OnFaderValueChanged;
            LevelAudioL12 = Named(new Rectangle(), "LevelAudioL12");
            LevelAudioR12 = Named(new Rectangle(), "LevelAudioR12");
            ValueAudio12 = Named(new TextBlock(), "ValueAudio12");

            Audio13 = Named(new ListViewItem(), "Audio13");
            TextAudioSource13 = Named(new TextBlock(), "TextAudioSource13");
            LabelAudio13 = Named(new Grid(), "LabelAudio13");
            SliderAudio13 = Named(new Slider(), "SliderAudio13");
            SliderAudio13.ValueChanged += AudioMixer_OnFaderValueChanged;
            LevelAudioL13 = Named(new Rectangle(), "LevelAudioL13");
            LevelAudioR13 = Named(new Rectangle(), "LevelAudioR13");
            ValueAudio13 = Named(new TextBlock(), "ValueAudio13");

            Audio14 = Named(new ListViewItem(), "Audio14");
            TextAudioSource14 = Named(new TextBlock(), "TextAudioSource14");
            LabelAudio14 = Named(new Grid(), "LabelAudio14");
            SliderAudio14 = Named(new Slider(), "SliderAudio14");
            SliderAudio14.ValueChanged += AudioMixer_OnFaderValueChanged;
            LevelAudioL14 = Named(new Rectangle(), "LevelAudioL14");
            LevelAudioR14 = Named(new Rectangle(), "LevelAudioR14");
            ValueAudio14 = Named(new TextBlock(), "ValueAudio14");

            Audio15 = Named(new ListViewItem(), "Audio15");
            TextAudioSource15 = Named(new TextBlock(), "TextAudioSource15");
            LabelAudio15 = Named(new Grid(), "LabelAudio15");
            SliderAudio15 = Named(new Slider(), "SliderAudio15");
            SliderAudio15.ValueChanged += AudioMixer_OnFaderValueChanged;
            LevelAudioL15 = Named(new Rectangle(), "LevelAudioL15");
            LevelAudioR15 = Named(new Rectangle(), "LevelAudioR15");
            ValueAudio15 = Named(new TextBlock(), "ValueAudio15");

            // Settings
            ControlSettingsLock = Named(new Image(), "ControlSettingsLock");
            // Settings lock on an Image handled on mouse press. Settings_Button_Lock_OnClick
            // therefore takes mouse button arguments.
            ControlSettingsLock.MouseLeftButtonDown += Settings_Button_Lock_OnClick;
            // No handler is attached to the settings TabControl, unlike the other named
            // TabControls with handlers.
            TabControlSettings = Named(new TabControl(), "TabControlSettings");
            controlInputSettings = Named(new ListView(), "controlInputSettings");
            controlOutputSettings = Named(new ListView(), "controlOutputSettings");

            // Source mapping
            GridSettingsSources = Named(new Grid(), "GridSettingsSources");
            // The three header TextBlocks of the first source-mapping block are named but carry no
            // events.
            SourceMappingLabelBlock11 = Named(new TextBlock(), "SourceMappingLabelBlock11");
            SourceMappingLabelBlock12 = Named(new TextBlock(), "SourceMappingLabelBlock12");
            SourceMappingLabelBlock13 = Named(new TextBlock(), "SourceMappingLabelBlock13");
            SourceMappingLabel1 = Named(new TextBlock(), "SourceMappingLabel1");
            SourceMappingVideo1 = Named(new ComboBox(), "SourceMappingVideo1");
            // Every video combo is wired to the same handler. Because SelectionChanged fires on
            // changes made from code too, filling these combos from stored mappings runs it.
            SourceMappingVideo1.SelectionChanged += SourceMapping_ComboBox_Video_OnSelectionChanged;
            SourceMappingAudio1 = Named(new ComboBox(), "SourceMappingAudio1");
            SourceMappingAudio1.SelectionChanged += SourceMapping_ComboBox_Audio_OnSelectionChanged;
            SourceMappingLabel2 = Named(new TextBlock(), "SourceMappingLabel2");
            SourceMappingVideo2 = Named(new ComboBox(), "SourceMappingVideo2");
            SourceMappingVideo2.SelectionChanged += SourceMapping_ComboBox_Video_OnSelectionChanged;
            SourceMappingAudio2 = Named(new ComboBox(), "SourceMappingAudio2");
            SourceMappingAudio2.SelectionChanged += SourceMapping_ComboBox_Audio_OnSelectionChanged;
            SourceMappingLabel3 = Named(new TextBlock(), "SourceMappingLabel3");
            SourceMappingVideo3 = Named(new ComboBox(), "SourceMappingVideo3");
            SourceMappingVideo3.SelectionChanged += SourceMapping_ComboBox_Video_OnSelectionChanged;
            SourceMappingAudio3 = Named(new ComboBox(), "SourceMappingAudio3");
            SourceMappingAudio3.SelectionChanged += SourceMapping_ComboBox_Audio_OnSelectionChanged;
            SourceMappingLabel4 = Named(new TextBlock(), "SourceMappingLabel4");
            SourceMappingVideo4 = Named(new ComboBox(), "SourceMappingVideo4");
            SourceMappingVideo4.SelectionChanged += SourceMapping_ComboBox_Video_OnSelectionChanged;
            SourceMappingAudio4 = Named(new ComboBox(), "SourceMappingAudio4");
            SourceMappingAudio4.SelectionChanged += SourceMapping_ComboBox_Audio_OnSelectionChanged;
            SourceMappingLabel5 = Named(new TextBlock(), "SourceMappingLabel5");
            SourceMappingVideo5 = Named(new ComboBox(), "SourceMappingVideo5");
            SourceMappingVideo5.SelectionChanged += SourceMapping_ComboBox_Video_OnSelectionChanged;
            SourceMappingAudio5 = Named(new ComboBox(), "SourceMappingAudio5");
            SourceMappingAudio5.SelectionChanged += SourceMapping_ComboBox_Audio_OnSelectionChanged;
            SourceMappingLabel6 = Named(new TextBlock(), "SourceMappingLabel6");
            SourceMappingVideo6 = Named(new ComboBox(), "SourceMappingVideo6");
            SourceMappingVideo6.SelectionChanged += SourceMapping_ComboBox_Video_OnSelectionChanged;
            SourceMappingAudio6 = Named(new ComboBox(), "SourceMappingAudio6");
            SourceMappingAudio6.SelectionChanged += SourceMapping_ComboBox_Audio_OnSelectionChanged;
            SourceMappingLabel7 = Named(new TextBlock(), "SourceMappingLabel7");
            SourceMappingVideo7 = Named(new ComboBox(), "SourceMappingVideo7");
            SourceMappingVideo7.SelectionChanged += SourceMapping_ComboBox_Video_OnSelectionChanged;
            SourceMappingAudio7 = Named(new ComboBox(), "SourceMappingAudio7");
            SourceMappingAudio7.SelectionChanged += SourceMapping_ComboBox_Audio_OnSelectionChanged;
            SourceMappingLabel8 = Named(new TextBlock(), "SourceMappingLabel8");
            SourceMappingVideo8 = Named(new ComboBox(), "SourceMappingVideo8");
            SourceMappingVideo8.SelectionChanged += SourceMapping_ComboBox_Video_OnSelectionChanged;
            SourceMappingAudio8 = Named(new ComboBox(), "SourceMappingAudio8");
            SourceMappingAudio8.SelectionChanged += SourceMapping_ComboBox_Audio_OnSelectionChanged;
            SourceMappingLabelBlock21 = Named(new TextBlock(), "SourceMappingLabelBlock21");
            SourceMappingLabelBlock22 = Named(new TextBlock(), "SourceMappingLabelBlock22");
            SourceMappingLabelBlock23 = Named(new TextBlock(), "SourceMappingLabelBlock23");
            SourceMappingLabel9 = Named(new TextBlock(), "SourceMappingLabel9");
            SourceMappingVideo9 = Named(new ComboBox(), "SourceMappingVideo9");
            SourceMappingVideo9.SelectionChanged += SourceMapping_ComboBox_Video_OnSelectionChanged;
            SourceMappingAudio9 = Named(new ComboBox(), "SourceMappingAudio9");
            SourceMappingAudio9.SelectionChanged += SourceMapping_ComboBox_Audio_OnSelectionChanged;
            SourceMappingLabel10 = Named(new TextBlock(), "SourceMappingLabel10");
            SourceMappingVideo10 = Named(new ComboBox(), "SourceMappingVideo10");
            SourceMappingVideo10.SelectionChanged += SourceMapping_ComboBox_Video_OnSelectionChanged;
            SourceMappingAudio10 = Named(new ComboBox(), "SourceMappingAudio10");
            SourceMappingAudio10.SelectionChanged += SourceMapping_ComboBox_Audio_OnSelectionChanged;
            SourceMappingLabel11 = Named(new TextBlock(), "SourceMappingLabel11");
            SourceMappingVideo11 = Named(new ComboBox(), "SourceMappingVideo11");
            SourceMappingVideo11.SelectionChanged += SourceMapping_ComboBox_Video_OnSelectionChanged;
            SourceMappingAudio11 = Named(new ComboBox(), "SourceMappingAudio11");
            SourceMappingAudio11.SelectionChanged += SourceMapping_ComboBox_Audio_OnSelectionChanged;
            // Rows 12 to 14 are skipped; row 15 follows row 11 directly.
            SourceMappingLabel15 = Named(new TextBlock(), "SourceMappingLabel15");
            SourceMappingVideo15 = Named(new ComboBox(), "SourceMappingVideo15");
            SourceMappingVideo15.SelectionChanged += SourceMapping_ComboBox_Video_OnSelectionChanged;
            SourceMappingAudio15 = Named(new ComboBox(), "SourceMappingAudio15");
            SourceMappingAudio15.SelectionChanged += SourceMapping_ComboBox_Audio_OnSelectionChanged;
            SourceMappingLabel16 = Named(new TextBlock(), "SourceMappingLabel16");
            SourceMappingVideo16 = Named(new ComboBox(), "SourceMappingVideo16");
            SourceMappingVideo16.SelectionChanged += SourceMapping_ComboBox_Video_OnSelectionChanged;
            SourceMappingAudio16 = Named(new ComboBox(), "SourceMappingAudio16");
            SourceMappingAudio16.SelectionChanged += SourceMapping_ComboBox_Audio_OnSelectionChanged;
            // From row 17 on, only an audio combo is created for each row.
            SourceMappingLabel17 = Named(new TextBlock(), "SourceMappingLabel17");
            SourceMappingAudio17 = Named(new ComboBox(), "SourceMappingAudio17");
            SourceMappingAudio17.SelectionChanged += SourceMapping_ComboBox_Audio_OnSelectionChanged;
            SourceMappingLabel18 = Named(new TextBlock(), "SourceMappingLabel18");
            SourceMappingAudio18 = Named(new ComboBox(), "SourceMappingAudio18");
            SourceMappingAudio18.SelectionChanged += SourceMapping_ComboBox_Audio_OnSelectionChanged;
            SourceMappingLabel19 = Named(new TextBlock(), "SourceMappingLabel19");
            SourceMappingAudio19 = Named(new ComboBox(), "SourceMappingAudio19");
            SourceMappingAudio19.SelectionChanged += SourceMapping_ComboBox_Audio_OnSelectionChanged;
            SourceMappingDefaultButton = Named(new Button(), "SourceMappingDefaultButton");
            // SourceMapping_Button_Default_OnClick is the only Click handler in the source-mapping
            // section.
            SourceMappingDefaultButton.Click += SourceMapping_Button_Default_OnClick;

            // Multiviewer labels
            GridSettingsMultiViewLabels = Named(new Grid(), "GridSettingsMultiViewLabels");
            textBoxMultiViewLabel1 = Named(new TextBox(), "textBoxMultiViewLabel1");
            textBoxMultiViewLabel2 = Named(new TextBox(), "textBoxMultiViewLabel2");
            textBoxMultiViewLabel3 = Named(new TextBox(), "textBoxMultiViewLabel3");
            textBoxMultiViewLabel4 = Named(new TextBox(), "textBoxMultiViewLabel4");
            textBoxMultiViewLabel5 = Named(new TextBox(), "textBoxMultiViewLabel5");
            textBoxMultiViewLabel6 = Named(new TextBox(), "textBoxMultiViewLabel6");
            textBoxMultiViewLabel7 = Named(new TextBox(), "textBoxMultiViewLabel7");
            textBoxMultiViewLabel8 = Named(new TextBox(), "textBoxMultiViewLabel8");
            textBoxMultiViewLabel9 = Named(new TextBox(), "textBoxMultiViewLabel9");
            textBoxMultiViewLabel10 = Named(new TextBox(), "textBoxMultiViewLabel10");
            textBoxMultiViewLabel11 = Named(new TextBox(), "textBoxMultiViewLabel11");
            // Boxes 13 and 14 are created before box 12, matching their declaration order.
            textBoxMultiViewLabel13 = Named(new TextBox(), "textBoxMultiViewLabel13");
            textBoxMultiViewLabel14 = Named(new TextBox(), "textBoxMultiViewLabel14");
            textBoxMultiViewLabel12 = Named(new TextBox(), "textBoxMultiViewLabel12");
            buttonMultiViewDefault = Named(new Button(), "buttonMultiViewDefault");
            buttonMultiViewDefault.Click += MultiViewLabels_Button_Default_OnClick;
            buttonMultiViewSave = Named(new Button(), "buttonMultiViewSave");
            // Default and save have separate handlers; the boxes themselves raise nothing
            // ConnectLayout listens to.
            buttonMultiViewSave.Click += MultiViewLabels_Button_Save_OnClick;
            animationMultiViewSaving = Named(new Viewbox(), "animationMultiViewSaving");

            // Replay settings
            controlReplaySettings = Named(new Grid(), "controlReplaySettings");
            // The first internal set. Its controls are named without handlers, and only the local
            // set button below is wired.
            comboReplayInternalBoardMode = Named(new ComboBox(), "comboReplayInternalBoardMode");
            comboReplayInternalSource = Named(new ComboBox(), "comboReplayInternalSource");
            replayStreamingIPAddress = Named(new nsIPAddressEdit.IPAddressEdit(), "replayStreamingIPAddress");
            replayStreamingPort = Named(new TextBox(), "replayStreamingPort");
            var buttonSetInternalAddress = new Button();
            buttonSetInternalAddress.Click += ReplaySettings_Button_SetInternalAddress_OnClick;
            // Stored under "buttonSetInternalAddress"; sets 2 and 3 add the suffixes 2 and 3 to
            // that key.
            LayoutLocals[nameof(buttonSetInternalAddress)] = buttonSetInternalAddress;
            comboReplayInternalBoardMode2 = Named(new ComboBox(), "comboReplayInternalBoardMode2");
            comboReplayInternalSource2 = Named(new ComboBox(), "comboReplayInternalSource2");
            replayStreamingIPAddress2 = Named(new nsIPAddressEdit.IPAddressEdit(), "replayStreamingIPAddress2");
            replayStreamingPort2 = Named(new TextBox(), "replayStreamingPort2");
            var buttonSetInternalAddress2 = new Button();
            buttonSetInternalAddress2.Click += ReplaySettings_Button_SetInternalAddress2_OnClick;
            LayoutLocals[nameof(buttonSetInternalAddress2)] = buttonSetInternalAddress2;
            // This multiviewer button is created between the second and third internal sets. Its
            // key in LayoutLocals is "buttonMultiViewerInternalAddress".
            var buttonMultiViewerInternalAddress = new Button();
            buttonMultiViewerInternalAddress.Click += ReplaySettings_Button_MultiViewerInternalAddress_OnClick;
            LayoutLocals[nameof(buttonMultiViewerInternalAddress)] = buttonMultiViewerInternalAddress;
            comboReplayInternalBoardMode3 = Named(new ComboBox(), "comboReplayInternalBoardMode3");
            comboReplayInternalSource3 = Named(new ComboBox(), "comboReplayInternalSource3");
            replayStreamingIPAddress3 = Named(new nsIPAddressEdit.IPAddressEdit(), "replayStreamingIPAddress3");
            replayStreamingPort3 = Named(new TextBox(), "replayStreamingPort3");
            var buttonSetInternalAddress3 = new Button();
            buttonSetInternalAddress3.Click += ReplaySettings_Button_SetInternalAddress3_OnClick;
            LayoutLocals[nameof(buttonSetInternalAddress3)] = buttonSetInternalAddress3;
            comboReplayExternalBoardMode = Named(new ComboBox(), "comboReplayExternalBoardMode");
            replayExternalIPAddress = Named(new nsIPAddressEdit.IPAddressEdit(), "replayExternalIPAddress");
            var buttonSetExternalAddress = new Button();
            // The external set button is a local stored as "buttonSetExternalAddress".
            buttonSetExternalAddress.Click += ReplaySettings_Button_SetExternalAddress_OnClick;
            LayoutLocals[nameof(buttonSetExternalAddress)] = buttonSetExternalAddress;
            // None of the four channel-source combos or the auto-return combo has a
            // SelectionChanged handler attached here.
            comboReplayChannelSource1 = Named(new ComboBox(), "comboReplayChannelSource1");
            comboReplayChannelSource2 = Named(new ComboBox(), "comboReplayChannelSource2");
            comboReplayChannelSource3 = Named(new ComboBox(), "comboReplayChannelSource3");
            comboReplayChannelSource4 = Named(new ComboBox(), "comboReplayChannelSource4");
            comboReplayAutoReturnTransition = Named(new ComboBox(), "comboReplayAutoReturnTransition");

            // Misc settings
            controlMiscSettings = Named(new Grid(), "controlMiscSettings");
            controlMiscSettingBackgroundColor = Named(new ComboBox(), "controlMiscSettingBackgroundColor");
            controlMiscSettingBackgroundMode = Named(new ComboBox(), "controlMiscSettingBackgroundMode");
            var buttonFactorySettings = new Button();
            // The factory-settings button, its yes and no buttons and the grid between them come
            // in that order. The three buttons are locals with their own handlers.
            buttonFactorySettings.Click += MiscSettings_Button_FactorySettings_OnClick;
            LayoutLocals[nameof(buttonFactorySettings)] = buttonFactorySettings;
            controlMiscFactorySettings = Named(new Grid(), "controlMiscFactorySettings");
            var buttonFactorySettingsYes = new Button();
            buttonFactorySettingsYes.Click += MiscSettings_Button_FactorySettingsYes_OnClick;
            LayoutLocals[nameof(buttonFactorySettingsYes)] = buttonFactorySettingsYes;
            var buttonFactorySettingsNo = new Button();
            buttonFactorySettingsNo.Click += MiscSettings_Button_FactorySettingsNo_OnClick;
            LayoutLocals[nameof(buttonFactorySettingsNo)] = buttonFactorySettingsNo;
            buttonSoftReset = Named(new Button(), "buttonSoftReset");
            // The soft reset button is a field as well as having a Click handler, unlike the
            // factory-settings buttons.
            buttonSoftReset.Click += MiscSettings_Button_SoftReset_OnClick;

            // Events
            Event1 = Named(new nsEventSaveLoad.EventSaveLoad(), "Event1");
            // The eight event controls are created in order and named Event1 to Event8, with no
            // handlers.
            Event2 = Named(new nsEventSaveLoad.EventSaveLoad(), "Event2");
            Event3 = Named(new nsEventSaveLoad.EventSaveLoad(), "Event3");
            Event4 = Named(new nsEventSaveLoad.EventSaveLoad(), "Event4");
            Event5 = Named(new nsEventSaveLoad.EventSaveLoad(), "Event5");
            Event6 = Named(new nsEventSaveLoad.EventSaveLoad(), "Event6");
            Event7 = Named(new nsEventSaveLoad.EventSaveLoad(), "Event7");
            Event8 = Named(new nsEventSaveLoad.EventSaveLoad(), "Event8");

            // Picture in picture
            TabControlRightTop = Named(new TabControl(), "TabControlRightTop");
            ComboBoxPipNo = Named(new ComboBox(), "ComboBoxPipNo");
            // The picture-in-picture number combo runs its handler when code changes its
            // selection, not only when the user does.
            ComboBoxPipNo.SelectionChanged += Pip_ComboBox_PipNo_OnSelectionChanged;
            PipEnableCheckBox = Named(new CheckBox(), "PipEnableCheckBox");
            // Pip_CheckBox_ControlsEnable_OnClick is wired to Click, so assigning IsChecked from
            // code does not reach it.
            PipEnableCheckBox.Click += Pip_CheckBox_ControlsEnable_OnClick;
            ComboBoxPipPreset = Named(new ComboBox(), "ComboBoxPipPreset");
            ComboBoxPipPreset.SelectionChanged += Pip_ComboBox_Preset_OnSelectionChanged;
            ComboBoxPipBackground = Named(new ComboBox(), "ComboBoxPipBackground");
            ComboBoxPipBackground.SelectionChanged += Pip_ComboBox_Background_OnSelectionChanged;

            PipGrid1 = Named(new Grid(), "PipGrid1");
            PipTitle1 = Named(new Grid(), "PipTitle1");
            PipEnabled1 = Named(new CheckBox(), "PipEnabled1");
            // The enable checkboxes of all four windows share Pip_CheckBox_WindowEnable_OnClick,
            // which must use the sender to find which window was toggled.
            PipEnabled1.Click += Pip_CheckBox_WindowEnable_OnClick;
            PipLocked1 = Named(new Image(), "PipLocked1");
            PipLocked1.MouseLeftButtonDown += Pip_Button_Locked_OnClick;
            PipInputLabel1 = Named(new TextBlock(), "PipInputLabel1");
            PipInput1 = Named(new ComboBox(), "PipInput1");
            // The input combos of the four windows share one SelectionChanged handler. Setting
            // SelectedIndex from code on any of them also runs it.
            PipInput1.SelectionChanged += Pip_ComboBox_Input_OnSelectionChanged;
            PipBorder1 = Named(new CheckBox(), "PipBorder1");
            PipBorder1.Click += Pip_CheckBox_Border_OnClick;
            PipBorderWidth1 = Named(new Slider(), "PipBorderWidth1");
            PipBorderWidth1.ValueChanged += Pip_Slider_BorderWidth_OnValueChanged;
            PipColorLabel1 = Named(new TextBlock(), "PipColorLabel1");
            PipBorderColor1 = Named(new ComboBox(), "PipBorderColor1");
            // The border colour combos share one handler. The border and crop checkboxes share
            // theirs through Click, which code-set IsChecked does not raise.
            PipBorderColor1.SelectionChanged += Pip_ComboBox_BorderColor_OnSelectionChanged;
            PipCrop1 = Named(new CheckBox(), "PipCrop1");
            PipCrop1.Click += Pip_CheckBox_Crop_OnClick;

            // The second to fourth windows repeat the first window's eleven fields and its
            // handlers, in the same order.
            PipGrid2 = Named(new Grid(), "PipGrid2");
            PipTitle2 = Named(new Grid(), "PipTitle2");
            PipEnabled2 = Named(new CheckBox(), "PipEnabled2");
            PipEnabled2.Click += Pip_CheckBox_WindowEnable_OnClick;
            PipLocked2 = Named(new Image(), "PipLocked2");
            PipLocked2.MouseLeftButtonDown += Pip_Button_Locked_OnClick;
            PipInputLabel2 = Named(new TextBlock(), "PipInputLabel2");
            PipInput2 = Named(new ComboBox(), "PipInput2");
            PipInput2.SelectionChanged += Pip_ComboBox_Input_OnSelectionChanged;
            PipBorder2 = Named(new CheckBox(), "PipBorder2");
            PipBorder2.Click += Pip_CheckBox_Border_OnClick;
            PipBorderWidth2 = Named(new Slider(), "PipBorderWidth2");
            PipBorderWidth2.ValueChanged += Pip_Slider_BorderWidth_OnValueChanged;
            PipColorLabel2 = Named(new TextBlock(), "PipColorLabel2");
            PipBorderColor2 = Named(new ComboBox(), "PipBorderColor2");
            PipBorderColor2.SelectionChanged += Pip_ComboBox_BorderColor_OnSelectionChanged;
            PipCrop2 = Named(new CheckBox(), "PipCrop2");
            PipCrop2.Click += Pip_CheckBox_Crop_OnClick;

            PipGrid3 = Named(new Grid(), "PipGrid3");
            PipTitle3 = Named(new Grid(), "PipTitle3");
            PipEnabled3 = Named(new CheckBox(), "PipEnabled3");
            PipEnabled3.Click += Pip_CheckBox_WindowEnable_OnClick;
            PipLocked3 = Named(new Image(), "PipLocked3");
            PipLocked3.MouseLeftButtonDown += Pip_Button_Locked_OnClick;
            PipInputLabel3 = Named(new TextBlock(), "PipInputLabel3");
            PipInput3 = Named(new ComboBox(), "PipInput3");
            PipInput3.SelectionChanged += Pip_ComboBox_Input_OnSelectionChanged;
            PipBorder3 = Named(new CheckBox(), "PipBorder3");
            PipBorder3.Click += Pip_CheckBox_Border_OnClick;
            PipBorderWidth3 = Named(new Slider(), "PipBorderWidth3");
            PipBorderWidth3.ValueChanged += Pip_Slider_BorderWidth_OnValueChanged;
            PipColorLabel3 = Named(new TextBlock(), "PipColorLabel3");
            PipBorderColor3 = Named(new ComboBox(), "PipBorderColor3");
            PipBorderColor3.SelectionChanged += Pip_ComboBox_BorderColor_OnSelectionChanged;
            PipCrop3 = Named(new CheckBox(), "PipCrop3");
            PipCrop3.Click += Pip_CheckBox_Crop_OnClick;

            PipGrid4 = Named(new Grid(), "PipGrid4");
            PipTitle4 = Named(new Grid(), "PipTitle4");
            PipEnabled4 = Named(new CheckBox(), "PipEnabled4");
            PipEnabled4.Click += Pip_CheckBox_WindowEnable_OnClick;
            PipLocked4 = Named(new Image(), "PipLocked4");
            PipLocked4.MouseLeftButtonDown += Pip_Button_Locked_OnClick;
            PipInputLabel4 = Named(new TextBlock(), "PipInputLabel4");
            PipInput4 = Named(new ComboBox(), "PipInput4");
            PipInput4.SelectionChanged += Pip_ComboBox_Input_OnSelectionChanged;
            PipBorder4 = Named(new CheckBox(), "PipBorder4");
            PipBorder4.Click += Pip_CheckBox_Border_OnClick;
            PipBorderWidth4 = Named(new Slider(), "PipBorderWidth4");
            PipBorderWidth4.ValueChanged += Pip_Slider_BorderWidth_OnValueChanged;
            PipColorLabel4 = Named(new TextBlock(), "PipColorLabel4");
            PipBorderColor4 = Named(new ComboBox(), "PipBorderColor4");
            PipBorderColor4.SelectionChanged += Pip_ComboBox_BorderColor_OnSelectionChanged;
            PipCrop4 = Named(new CheckBox(), "PipCrop4");
            PipCrop4.Click += Pip_CheckBox_Crop_OnClick;

            var buttonPipSave = new Button();
            buttonPipSave.Click += Pip_Button_Save_OnClick;
            // The five picture-in-picture action buttons (save, load, default, export, copy) are
            // locals. Each is stored under its variable name and has its own handler.
            LayoutLocals[nameof(buttonPipSave)] = buttonPipSave;
            var buttonPipLoad = new Button();
            buttonPipLoad.Click += Pip_Button_Load_OnClick;
            LayoutLocals[nameof(buttonPipLoad)] = buttonPipLoad;
            var buttonPipDefault = new Button();
            buttonPipDefault.Click += Pip_Button_Default_OnClick;
            LayoutLocals[nameof(buttonPipDefault)] = buttonPipDefault;
            var buttonPipExport = new Button();
            buttonPipExport.Click += Pip_Button_Export_OnClick;
            LayoutLocals[nameof(buttonPipExport)] = buttonPipExport;
            var buttonPipCopy = new Button();
            buttonPipCopy.Click += Pip_Button_Copy_OnClick;
            LayoutLocals[nameof(buttonPipCopy)] = buttonPipCopy;

            // Copy preset menu, one item per preset
            for (var i = 0; i < 8; i++)
            {
                // A new MenuItem is created on each pass, so the eight entries are separate
                // objects. All of them share menuItem_PipCopyPreset_Click, so the handler has to
                // identify the preset from the sender.
                var menuItemCopyPreset = new MenuItem();
                menuItemCopyPreset.Click += menuItem_PipCopyPreset_Click;
                // The key is the local's name with the loop index appended. For i = 0 it is
                // "menuItemCopyPreset0", and for i = 7 it is "menuItemCopyPreset7".
                LayoutLocals[nameof(menuItemCopyPreset) + i] = menuItemCopyPreset;
            }

            // The info text and the PipCanvas are named with no events attached.
            TextPipPreciseControlInfo = Named(new TextBlock(), "TextPipPreciseControlInfo");
            CanvasPiP = Named(new PipCanvas(), "CanvasPiP");

            // Logos
            ComboBoxLogo1Selection = Named(new ComboBox(), "ComboBoxLogo1Selection");
            // Both logo combos share Logo_ComboBox_LogoSelection_OnSelectionChanged, which fires
            // for selections made from code as well as by the user.
            ComboBoxLogo1Selection.SelectionChanged += Logo_ComboBox_LogoSelection_OnSelectionChanged;
            ComboBoxLogo2Selection = Named(new ComboBox(), "ComboBoxLogo2Selection");
            ComboBoxLogo2Selection.SelectionChanged += Logo_ComboBox_LogoSelection_OnSelectionChanged;
            CanvasLogo = Named(new LogoCanvas(), "CanvasLogo");

            // Palette
            controlPalette = Named(new ItemsControl(), "controlPalette");
            TabPalettePresetsDefaultLock = Named(new Image(), "TabPalettePresetsDefaultLock");
            // Palette lock on an Image handled on mouse press, and the default button on Click, so
            // the two handlers take different argument types.
            TabPalettePresetsDefaultLock.MouseLeftButtonDown += Palette_Button_Lock_OnClick;
            TabPalettePresetsDefaultButton = Named(new Button(), "TabPalettePresetsDefaultButton");
            TabPalettePresetsDefaultButton.Click += Palette_Button_Default_OnClick;

            // Transitions
            controlTransitions = Named(new ItemsControl(), "controlTransitions");
            TabTransitionsDefaultLock = Named(new Image(), "TabTransitionsDefaultLock");
            // The transitions lock and default button follow the palette pattern: mouse press on
            // the Image, Click on the Button.
            TabTransitionsDefaultLock.MouseLeftButtonDown += Transitions_Buttons_DefaultLock_OnClick;
            TabTransitionsDefaultButton = Named(new Button(), "TabTransitionsDefaultButton");
            TabTransitionsDefaultButton.Click += Transitions_Button_Default_OnClick;

            // Source stills
            SourceStillLabel1 = Named(new TextBlock(), "SourceStillLabel1");
            SourceStillEnable1 = Named(new CheckBox(), "SourceStillEnable1");
            // Every still row shares the enable handler through Click and the slot handler through
            // SelectionChanged. Only the slot handler also runs when code changes the combo.
            SourceStillEnable1.Click += SourceStill_CheckBox_Enable_OnClick;
            SourceStillSlot1 = Named(new ComboBox(), "SourceStillSlot1");
            SourceStillSlot1.SelectionChanged += SourceStill_ComboBox_Slot_OnSelectionChanged;
            SourceStillLabel2 = Named(new TextBlock(), "SourceStillLabel2");
            SourceStillEnable2 = Named(new CheckBox(), "SourceStillEnable2");
            SourceStillEnable2.Click += SourceStill_CheckBox_Enable_OnClick;
            SourceStillSlot2 = Named(new ComboBox(), "SourceStillSlot2");
            SourceStillSlot2.SelectionChanged += SourceStill_ComboBox_Slot_OnSelectionChanged;
            SourceStillLabel3 = Named(new TextBlock(), "SourceStillLabel3");
            SourceStillEnable3 = Named(new CheckBox(), "SourceStillEnable3");
            SourceStillEnable3.Click += SourceStill_CheckBox_Enable_OnClick;
            SourceStillSlot3 = Named(new ComboBox(), "SourceStillSlot3");
            SourceStillSlot3.SelectionChanged += SourceStill_ComboBox_Slot_OnSelectionChanged;
            SourceStillLabel4 = Named(new TextBlock(), "SourceStillLabel4");
            SourceStillEnable4 = Named(new CheckBox(), "SourceStillEnable4");
            SourceStillEnable4.Click += SourceStill_CheckBox_Enable_OnClick;
            SourceStillSlot4 = Named(new ComboBox(), "SourceStillSlot4");
            SourceStillSlot4.SelectionChanged += SourceStill_ComboBox_Slot_OnSelectionChanged;
            SourceStillLabel5 = Named(new TextBlock(), "SourceStillLabel5");
            SourceStillEnable5 = Named(new CheckBox(), "SourceStillEnable5");
            SourceStillEnable5.Click += SourceStill_CheckBox_Enable_OnClick;
            SourceStillSlot5 = Named(new ComboBox(), "SourceStillSlot5");
            SourceStillSlot5.SelectionChanged += SourceStill_ComboBox_Slot_OnSelectionChanged;
            SourceStillLabel6 = Named(new TextBlock(), "SourceStillLabel6");
            SourceStillEnable6 = Named(new CheckBox(), "SourceStillEnable6");
            SourceStillEnable6.Click += SourceStill_CheckBox_Enable_OnClick;
            SourceStillSlot6 = Named(new ComboBox(), "SourceStillSlot6");
            SourceStillSlot6.SelectionChanged += SourceStill_ComboBox_Slot_OnSelectionChanged;
            SourceStillLabel7 = Named(new TextBlock(), "SourceStillLabel7");
            SourceStillEnable7 = Named(new CheckBox(), "SourceStillEnable7");
            SourceStillEnable7.Click += SourceStill_CheckBox_Enable_OnClick;
            SourceStillSlot7 = Named(new ComboBox(), "SourceStillSlot7");
            SourceStillSlot7.SelectionChanged += SourceStill_ComboBox_Slot_OnSelectionChanged;
            SourceStillLabel8 = Named(new TextBlock(), "SourceStillLabel8");
            SourceStillEnable8 = Named(new CheckBox(), "SourceStillEnable8");
            SourceStillEnable8.Click += SourceStill_CheckBox_Enable_OnClick;
            SourceStillSlot8 = Named(new ComboBox(), "SourceStillSlot8");
            SourceStillSlot8.SelectionChanged += SourceStill_ComboBox_Slot_OnSelectionChanged;
            SourceStillLabel9 = Named(new TextBlock(), "SourceStillLabel9");
            SourceStillEnable9 = Named(new CheckBox(), "SourceStillEnable9");
            SourceStillEnable9.Click += SourceStill_CheckBox_Enable_OnClick;
            SourceStillSlot9 = Named(new ComboBox(), "SourceStillSlot9");
            SourceStillSlot9.SelectionChanged += SourceStill_ComboBox_Slot_OnSelectionChanged;
            SourceStillLabel10 = Named(new TextBlock(), "SourceStillLabel10");
            SourceStillEnable10 = Named(new CheckBox(), "SourceStillEnable10");
            SourceStillEnable10.Click += SourceStill_CheckBox_Enable_OnClick;
            SourceStillSlot10 = Named(new ComboBox(), "SourceStillSlot10");
            SourceStillSlot10.SelectionChanged += SourceStill_ComboBox_Slot_OnSelectionChanged;
            SourceStillLabel11 = Named(new TextBlock(), "SourceStillLabel11");
            SourceStillEnable11 = Named(new CheckBox(), "SourceStillEnable11");
            SourceStillEnable11.Click += SourceStill_CheckBox_Enable_OnClick;
            SourceStillSlot11 = Named(new ComboBox(), "SourceStillSlot11");
            SourceStillSlot11.SelectionChanged += SourceStill_ComboBox_Slot_OnSelectionChanged;
            // Row 12 has no elements, so creation goes from row 11 straight to row 13.
            SourceStillLabel13 = Named(new TextBlock(), "SourceStillLabel13");
            SourceStillEnable13 = Named(new CheckBox(), "SourceStillEnable13");
            SourceStillEnable13.Click += SourceStill_CheckBox_Enable_OnClick;
            SourceStillSlot13 = Named(new ComboBox(), "SourceStillSlot13");
            SourceStillSlot13.SelectionChanged += SourceStill_ComboBox_Slot_OnSelectionChanged;
            SourceStillLabel14 = Named(new TextBlock(), "SourceStillLabel14");
            SourceStillEnable14 = Named(new CheckBox(), "SourceStillEnable14");
            SourceStillEnable14.Click += SourceStill_CheckBox_Enable_OnClick;
            SourceStillSlot14 = Named(new ComboBox(), "SourceStillSlot14");
            SourceStillSlot14.SelectionChanged += SourceStill_ComboBox_Slot_OnSelectionChanged;

            // Drag and drop layer
            adornerLayerDragAndDropMedia = Named(new Canvas(), "adornerLayerDragAndDropMedia");
        }
    }
}
