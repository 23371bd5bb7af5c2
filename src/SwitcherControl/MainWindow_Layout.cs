/*
 * Builds the whole window in code rather than markup. InitializeComponent runs ConnectLayout
 * first, which creates the elements and fills LayoutLocals. It then arranges them: the title
 * strip, the connect view, and the main view's four areas with their tabs, each Layout_ method
 * filling one tab. The helpers in the second region (Place, Row, Column, Sized, At, Docked, Lines,
 * Caption) each return what they were given, so a whole panel nests into a single expression. Grid
 * positions are set with At before Place adds the element. Item templates are built from
 * FrameworkElementFactory parts by RowTemplate, Bound and ItemButton, and tabs appear in each
 * TabControl in the order Tab is called.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Xceed.Wpf.Toolkit;

namespace SwitcherControl
{
    public partial class MainWindow
    {
        #region Layout

        /// <summary>
        /// The elements ConnectLayout keeps only in locals, by the local's name (the copy preset
        /// menu items by name and preset number), so that the tree can place them.
        /// </summary>
        private readonly Dictionary<string, FrameworkElement> LayoutLocals = new Dictionary<string, FrameworkElement>();

        /// <summary>
        /// Creates the window's elements and puts each into its place: the title strip above the
        /// connect view and the main view, which UI_SwitchMainWindow shows in turn.
        /// </summary>
        private void InitializeComponent()
        {
            ConnectLayout();

            Title = "Switcher Control";
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.CanMinimize;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Width = 1920;
            Height = MinHeight = 1040;
            Content = WindowRoot;

            // Title strip: the strip drags the window, the images beside it disconnect, minimize
            // and close
            controlWindowTitle.Text = Title;
            SizeMovePanel.Background = Brushes.Transparent;
            SizeMovePanel.Cursor = Cursors.SizeAll;
            ControlDisconnect.Source = Picture(Properties.Resources.Form_Disconnect);
            ((Image)LayoutLocals["imageMinimize"]).Source = Picture(Properties.Resources.Form_Minimize);
            ((Image)LayoutLocals["imageRestore"]).Source = Picture("Maximize");
            var panelClose = Place((DockPanel)LayoutLocals["panelClose"], new TextBlock { Text = Properties.Resources.Form_Close });
            panelClose.Background = Brushes.Transparent;
            var titleButtons = Row(ControlDisconnect, LayoutLocals["imageMinimize"], LayoutLocals["imageRestore"], panelClose);
            titleButtons.HorizontalAlignment = HorizontalAlignment.Right;
            Place(GridWindowTitle, Place(SizeMovePanel, controlWindowTitle), titleButtons);

            // The connect view and the main view share the space below the title strip; the drag
            // and drop layer lies over all of it
            WindowRoot.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Lines(WindowRoot, 1, 0, new GridLength(1, GridUnitType.Star));
            Grid.SetRowSpan(adornerLayerDragAndDropMedia, 2);
            adornerLayerDragAndDropMedia.IsHitTestVisible = false;
            Place(WindowRoot, GridWindowTitle, At(WindowConnecting, 1, 0), At(WindowMain, 1, 0), adornerLayerDragAndDropMedia);

            Layout_ConnectView();
            Place(Lines(WindowMain, 2, 2, new GridLength(1, GridUnitType.Star)),
                At(TabControlLeftTop, 0, 0), At(WindowPanel, 1, 0), At(TabControlRightTop, 0, 1), At(TabControlRightBottom, 1, 1));
            Layout_Playout();
            Tab(TabControlLeftTop, "Multiviewer", imageMultiViewer, controlTabMV);
            Tab(TabControlLeftTop, "PTZ", Scrolled(Row(
                Layout_Camera(PTZControl1, PTZConfigure1, PTZConfigureButton1),
                Layout_Camera(PTZControl2, PTZConfigure2, PTZConfigureButton2),
                Layout_Camera(PTZControl3, PTZConfigure3, PTZConfigureButton3),
                Layout_Camera(PTZControl4, PTZConfigure4, PTZConfigureButton4),
                Layout_Camera(PTZControl5, PTZConfigure5, PTZConfigureButton5))));
            Layout_Media();
            Tab(TabControlLeftTop, "Events", Column(Event1, Event2, Event3, Event4, Event5, Event6, Event7, Event8));
            Layout_ControlPanel();
            Layout_Pip();
            ComboBoxLogo1Selection.DisplayMemberPath = ComboBoxLogo2Selection.DisplayMemberPath = "Label";
            Tab(TabControlRightTop, "Logo", Column(Labeled("Logo 1", ComboBoxLogo1Selection), Labeled("Logo 2", ComboBoxLogo2Selection), Sized(CanvasLogo, 480, 270)));
            Layout_PaletteTransitions();
            Tab(TabControlRightTop, "Source stills", Column(
                Layout_SourceStill(SourceStillLabel1, "IN 1", SourceStillEnable1, SourceStillSlot1),
                Layout_SourceStill(SourceStillLabel2, "IN 2", SourceStillEnable2, SourceStillSlot2),
                Layout_SourceStill(SourceStillLabel3, "IN 3", SourceStillEnable3, SourceStillSlot3),
                Layout_SourceStill(SourceStillLabel4, "IN 4", SourceStillEnable4, SourceStillSlot4),
                Layout_SourceStill(SourceStillLabel5, "IN 5", SourceStillEnable5, SourceStillSlot5),
                Layout_SourceStill(SourceStillLabel6, "IN 6", SourceStillEnable6, SourceStillSlot6),
                Layout_SourceStill(SourceStillLabel7, "IN 7", SourceStillEnable7, SourceStillSlot7),
                Layout_SourceStill(SourceStillLabel8, "IN 8", SourceStillEnable8, SourceStillSlot8),
                Layout_SourceStill(SourceStillLabel9, "IN 9", SourceStillEnable9, SourceStillSlot9),
                Layout_SourceStill(SourceStillLabel10, "IN 10", SourceStillEnable10, SourceStillSlot10),
                Layout_SourceStill(SourceStillLabel11, "IN 11", SourceStillEnable11, SourceStillSlot11),
                Layout_SourceStill(SourceStillLabel13, "MP 1", SourceStillEnable13, SourceStillSlot13),
                Layout_SourceStill(SourceStillLabel14, "MP 2", SourceStillEnable14, SourceStillSlot14)));
            Layout_OutputMatrix();
            Tab(TabControlRightBottom, "Audio mixer", Row(
                Layout_AudioStrip(Audio1, TextAudioSource1, LabelAudio1, SliderAudio1, LevelAudioL1, LevelAudioR1, ValueAudio1),
                Layout_AudioStrip(Audio2, TextAudioSource2, LabelAudio2, SliderAudio2, LevelAudioL2, LevelAudioR2, ValueAudio2),
                Layout_AudioStrip(Audio3, TextAudioSource3, LabelAudio3, SliderAudio3, LevelAudioL3, LevelAudioR3, ValueAudio3),
                Layout_AudioStrip(Audio4, TextAudioSource4, LabelAudio4, SliderAudio4, LevelAudioL4, LevelAudioR4, ValueAudio4),
                Layout_AudioStrip(Audio5, TextAudioSource5, LabelAudio5, SliderAudio5, LevelAudioL5, LevelAudioR5, ValueAudio5),
                Layout_AudioStrip(Audio6, TextAudioSource6, LabelAudio6, SliderAudio6, LevelAudioL6, LevelAudioR6, ValueAudio6),
                Layout_AudioStrip(Audio7, TextAudioSource7, LabelAudio7, SliderAudio7, LevelAudioL7, LevelAudioR7, ValueAudio7),
                Layout_AudioStrip(Audio8, TextAudioSource8, LabelAudio8, SliderAudio8, LevelAudioL8, LevelAudioR8, ValueAudio8),
                Layout_AudioStrip(Audio9, TextAudioSource9, LabelAudio9, SliderAudio9, LevelAudioL9, LevelAudioR9, ValueAudio9),
                Layout_AudioStrip(Audio10, TextAudioSource10, LabelAudio10, SliderAudio10, LevelAudioL10, LevelAudioR10, ValueAudio10),
                Layout_AudioStrip(Audio11, TextAudioSource11, LabelAudio11, SliderAudio11, LevelAudioL11, LevelAudioR11, ValueAudio11),
                Layout_AudioStrip(Audio12, TextAudioSource12, LabelAudio12, SliderAudio12, LevelAudioL12, LevelAudioR12, ValueAudio12),
                Layout_AudioStrip(Audio13, TextAudioSource13, LabelAudio13, SliderAudio13, LevelAudioL13, LevelAudioR13, ValueAudio13),
                Layout_AudioStrip(Audio14, TextAudioSource14, LabelAudio14, SliderAudio14, LevelAudioL14, LevelAudioR14, ValueAudio14),
                Layout_AudioStrip(Audio15, TextAudioSource15, LabelAudio15, SliderAudio15, LevelAudioL15, LevelAudioR15, ValueAudio15)));
            Layout_Settings();
        }

        /// <summary>
        /// The address to connect to, the device search and the IP configuration of a found device.
        /// </summary>
        private void Layout_ConnectView()
        {
            // Collapsed rather than Hidden, so the warning takes no room in the centred column
            // until it is made visible.
            ScalingWaring.Visibility = Visibility.Collapsed;
            Place(ScalingWaring, new TextBlock { Text = "The screen is narrower than 1920 pixels: the window is scaled down to fit it." });
            // The link and "Connecting..." keep a small height: stretched, they would fill the
            // window's width.
            Sized((Image)LayoutLocals["imageHyperlink"], double.NaN, 24).Source = Picture("www.vendor.example");
            // GroupConnect must be a Panel, because Place only takes panels. Its first row holds a
            // 120-wide label, the address field and Connect; its second row holds the auto-connect
            // check box and Search.
            Place(GroupConnect, Column(
                Row(Label(Properties.Resources.Form_Switcher, 120), ipAddressMain, Caption(LayoutLocals["buttonConnect"], "Connect")),
                Row(Caption(ConnectCheckboxAuto, "Connect at start"), Caption(LayoutLocals["buttonSearch"], "Search"))));
            // A NaN width leaves the width automatic, so only the height is fixed. Sized returns
            // the element's own type, which is why Child can be set straight on its result.
            Sized(GroupConnecting, double.NaN, 40).Child = new TextBlock { Text = "Connecting..." };
            ControlTextBlockIPConfigConfigure.Text = "The switcher's IP settings:";
            Caption(ControlButtonSetIPConfigConfigure, "Configure IP");
            // Two sets of address, mask and gateway, one per line, then the save and cancel
            // buttons on one row.
            Place(GroupSetIPConfig, Column(
                Labeled("IP address 1", ipAddressChangeIPAddress1), Labeled("Mask 1", ipAddressChangeMask1), Labeled("Gateway 1", ipAddressChangeGateway1),
                Labeled("IP address 2", ipAddressChangeIPAddress2), Labeled("Mask 2", ipAddressChangeMask2), Labeled("Gateway 2", ipAddressChangeGateway2),
                Row(Caption(LayoutLocals["buttonConfigureSave"], Properties.Resources.Form_Save), Caption(LayoutLocals["buttonConfigureCancel"], Properties.Resources.Form_Cancel))));
            // The connect view's parts stack top to bottom in this order, whether they are visible
            // or not.
            var connectView = Column(ScalingWaring, LayoutLocals["imageHyperlink"], GroupConnect, GroupConnecting, ControlConnectMessage, ControlConnectMessageExtra,
                ControlTextBlockIPConfigConfigure, ControlButtonSetIPConfigConfigure, GroupSetIPConfig);
            // Centring both ways places the column in the middle of the area below the title strip
            // instead of stretching it.
            connectView.HorizontalAlignment = HorizontalAlignment.Center;
            connectView.VerticalAlignment = VerticalAlignment.Center;
            Place(WindowConnecting, connectView);
        }

        /// <summary>
        /// The playout tab: the playlist library, the output and clock, the player and the active
        /// playlist.
        /// </summary>
        private void Layout_Playout()
        {
            // The hint popup opens to the right of the New playlist button, with the arrow
            // pointing back at it.
            PopupAddPlaylist.PlacementTarget = LayoutLocals["buttonNewPlaylist"];
            PopupAddPlaylist.Placement = PlacementMode.Right;
            // There is no arrow image file, so Picture draws the arrow character as an image.
            ImageArrow.Source = Picture("\u2190");
            myPopupText.Text = Properties.Resources.Form_PopupAddPlaylist;
            PopupAddPlaylist.Child = Row(ImageArrow, myPopupText);
            ((Panel)PopupAddPlaylist.Child).Background = SystemColors.InfoBrush;
            // Each playlist row shows the item's Thumbnail (64 wide) and Name (200 wide), followed
            // by five buttons. A button's handler finds its playlist in the button's DataContext.
            // An item without one of these properties only gives a binding error, not an
            // exception.
            ListBoxPlaylists.ItemTemplate = RowTemplate(Bound(typeof(Image), Image.SourceProperty, "Thumbnail", 64), Bound(typeof(TextBlock), TextBlock.TextProperty, "Name", 200),
                ItemButton(Properties.Resources.Form_Load, Button_Playlist_Load_Click), ItemButton(Properties.Resources.Form_Edit, Button_Playlist_Edit_Click),
                ItemButton(Properties.Resources.Form_Clone, Button_Playlist_Clone_Click), ItemButton(Properties.Resources.Form_Export, Button_Playlist_Export_Click),
                ItemButton(Properties.Resources.Form_Delete, Button_Playlist_Delete_Click));
            // WPF raises the drag events below only on an element with AllowDrop set.
            ListBoxPlaylists.AllowDrop = true;
            ListBoxPlaylists.DragEnter += ListBoxPlaylists_DragEnter;
            ListBoxPlaylists.DragOver += ListBoxPlaylists_DragOver;
            ListBoxPlaylists.DragLeave += ListBoxPlaylists_DragLeave;
            // The header row is docked to the top. The list, as the DockPanel's last child, fills
            // the rest, since LastChildFill is on by default.
            Place(LeftPane, Docked(Row(Label(Properties.Resources.Form_Playlists),
                Caption(LayoutLocals["buttonImportPlaylist"], Properties.Resources.Form_Importplaylist), Caption(LayoutLocals["buttonNewPlaylist"], Properties.Resources.Form_Newplaylist),
                PopupAddPlaylist), Dock.Top), ListBoxPlaylists);

            // Starts as off air; the image is loaded from the Images folder of the application's
            // resources.
            ImageOnAir.Source = Png("off_air");
            ImageOnAir.Height = 48;
            // Hours, minutes and seconds are three text blocks separated by literal colons.
            var time = Row(TextBlockCurrentTimeHr, new TextBlock { Text = ":" }, TextBlockCurrentTimeMin, new TextBlock { Text = ":" }, TextBlockCurrentTimeSec);
            time.HorizontalAlignment = HorizontalAlignment.Center;
            time.VerticalAlignment = VerticalAlignment.Center;
            // The centre pane keeps the on-air image, output button and status at the top and Sync
            // time and Settings at the bottom. The clock canvas and the time text share the single
            // cell of a new Grid, so the time is drawn centred over the clock.
            Place(CenterPane, Docked(Column(ImageOnAir, Caption(ButtonOutput, Properties.Resources.Form_HDMI), TextStatus), Dock.Top),
                Docked(Row(Caption(ButtonSync, "Sync time"), Caption(ButtonSettings, Properties.Resources.Form_Settings)), Dock.Bottom),
                Place(new Grid(), Sized(CanvasClock, 160, 160), time));

            // The four transport buttons each show a 32×32 image as their content.
            Place(PlayControls, Row(Caption(ButtonPrev, Sized(ButtonPrevImage, 32, 32)), Caption(ButtonPlay, Sized(ButtonPlayImage, 32, 32)),
                Caption(ButtonNext, Sized(ButtonNextImage, 32, 32)), Caption(ButtonStop, Sized(ButtonStopImage, 32, 32))));
            // CurrentPlaylist and CurrentClip are decorators, so they take a single Child: a
            // column holding everything else.
            CurrentPlaylist.Child = Column(Label(Properties.Resources.Form_Activeplaylist), TextCurrentPlaylistName,
                Row(Caption(CheckBoxPlaylistLoop, Properties.Resources.Form_Loop), Caption(CheckBoxPlaylistSingle, Properties.Resources.Form_Single)),
                Row(TextCurrentPlaylistPosition, TextCurrentPlaylistRemain), Sized(ProgressCurrentPlaylistPosition, double.NaN, 10));
            CurrentClip.Child = Column(Label(Properties.Resources.Form_Currentclip),
                Row(Sized(ImageCurrentClipThumbnail, 160, 90), Column(TextCurrentClipName, TextCurrentClipURL, Row(TextCurrentClipPosition, TextCurrentClipRemain))),
                Sized(ProgressCurrentClipPosition, double.NaN, 10));
            // The Cue button is enabled per item through the item's CanCue, so it greys out for
            // items that cannot be cued.
            var cue = ItemButton(Properties.Resources.Form_Cue, Button_PlaylistItem_Cue_Click);
            cue.SetBinding(IsEnabledProperty, new Binding("CanCue"));
            // Same row pattern as the library list: the Name, then Cue, move up, move down and
            // remove, each acting on its row's item.
            ListBoxCurrentPlaylist.ItemTemplate = RowTemplate(Bound(typeof(TextBlock), TextBlock.TextProperty, "Name", 200), cue,
                ItemButton(Properties.Resources.Form_MoveUp, Button_PlaylistItem_MoveUp_Click), ItemButton(Properties.Resources.Form_MoveDown, Button_PlaylistItem_MoveDown_Click),
                ItemButton(Properties.Resources.Form_Remove, Button_PlaylistItem_Remove_Click));
            // As for the library list, the active playlist takes drops only with AllowDrop set.
            ListBoxCurrentPlaylist.AllowDrop = true;
            ListBoxCurrentPlaylist.DragEnter += ListBoxCurrentPlaylist_DragEnter;
            ListBoxCurrentPlaylist.DragOver += ListBoxCurrentPlaylist_DragOver;
            ListBoxCurrentPlaylist.DragLeave += ListBoxCurrentPlaylist_DragLeave;
            // Transport, active playlist, current clip and Add file are docked to the top; the
            // active playlist's items fill the rest.
            Place(RightPane, Docked(Column(PlayControls, CurrentPlaylist, CurrentClip, Caption(ButtonAddFile, Properties.Resources.Form_Addfile)), Dock.Top), ListBoxCurrentPlaylist);

            // One row and three equal star columns give the library, the output and clock, and the
            // player a third of the tab's width each.
            Tab(TabControlLeftTop, "Playout", Place(Lines(new Grid(), 1, 3, new GridLength(1, GridUnitType.Star)), At(LeftPane, 0, 0), At(CenterPane, 0, 1), At(RightPane, 0, 2)));
        }

        /// <summary>
        /// One PTZ camera: its control with its configure panel (hidden until opened) over it, and
        /// the button that opens the panel.
        /// </summary>
        private static UIElement Layout_Camera(nsPTZControl.PTZControl control, nsPTZConfigure.PTZConfigure configure, Button button)
        {
            // Hidden rather than Collapsed, and in the same Grid cell as the control, so that when
            // shown the panel lies over the control at its size.
            configure.Visibility = Visibility.Hidden;
            // The configure button sits below the control and its panel.
            return Column(Place(new Grid(), control, configure), Caption(button, "Configure"));
        }

        /// <summary>
        /// The media tab: the folders and their image files beside the switcher's still and logo
        /// slots.
        /// </summary>
        private void Layout_Media()
        {
            // One template serves both file lists: a 96-wide thumbnail and the file's Label.
            listFilesStills.ItemTemplate = listFilesLogo.ItemTemplate = RowTemplate(Bound(typeof(Image), Image.SourceProperty, "Thumbnail", 96),
                Bound(typeof(TextBlock), TextBlock.TextProperty, "Label"));
            // The progress bar shows a slot's LoadPercent. BooleanToVisibilityConverter turns
            // IsLoading false into Collapsed, so the bar takes no room outside a transfer.
            var loading = Bound(typeof(ProgressBar), RangeBase.ValueProperty, "LoadPercent", 60);
            loading.SetBinding(VisibilityProperty, new Binding("IsLoading") { Converter = new BooleanToVisibilityConverter() });
            // The slot lists show ControlItemImageSlot items: a 40-wide Label, the slot's
            // Thumbnail and the progress bar while loading.
            controlMediaStills.ItemTemplate = controlMediaLogo.ItemTemplate = RowTemplate(Bound(typeof(TextBlock), TextBlock.TextProperty, "Label", 40),
                Bound(typeof(Image), Image.SourceProperty, "Thumbnail", 96), loading);
            // Files on the left and the switcher's slots on the right, in two equal columns.
            Tab(TabControlMedia, "Stills", Place(Lines(new Grid(), 1, 2, new GridLength(1, GridUnitType.Star)), At(listFilesStills, 0, 0), At(controlMediaStills, 0, 1)));
            Tab(TabControlMedia, "Logo", Place(Lines(new Grid(), 1, 2, new GridLength(1, GridUnitType.Star)), At(listFilesLogo, 0, 0), At(controlMediaLogo, 0, 1)));
            // The loading text is hidden but keeps its 20-pixel row, so the buttons do not move
            // when it appears.
            animationMediaThumbnailsLoad.Child = new TextBlock { Text = "Loading..." };
            animationMediaThumbnailsLoad.Visibility = Visibility.Hidden;
            var thumbnails = Row(Caption(buttonMediaThumbnailsLoad, "Load thumbnails"), Caption(buttonMediaThumbnailsCancel, Properties.Resources.Form_Cancel), Sized(animationMediaThumbnailsLoad, double.NaN, 20));
            // One star row. Columns are added by hand here: a fixed 250 for the folder tree and a
            // default star column for the rest.
            var media = Lines(new Grid(), 1, 0, new GridLength(1, GridUnitType.Star));
            media.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(250) });
            media.ColumnDefinitions.Add(new ColumnDefinition());
            // The thumbnail buttons are docked to the bottom; the stills and logo tabs fill the
            // space above them.
            Tab(TabControlLeftTop, "Media", Place(media, At(treeFolders, 0, 0), At(Place(new DockPanel(), Docked(thumbnails, Dock.Bottom), TabControlMedia), 0, 1)));
        }

        /// <summary>
        /// The control panel: its keys in rows by their hundreds and in columns by number, as on
        /// the panel, directly under PanelGrid with its indicators; the T-bar beside them.
        /// </summary>
        private void Layout_ControlPanel()
        {
            // Seven auto-sized rows: six for the key groups and a last one for the indicators and
            // the lock. The 24 auto columns have room for the longest key row plus the T-bar
            // columns.
            WindowPanel.Child = Lines(PanelGrid, 7, 24, GridLength.Auto);
            // columns[r] is the next free column of row r, so keys fill each row left to right in
            // the order of the array below.
            var columns = new int[6];
            foreach (var key in new[] {
                btn_xl101, btn_xl102, btn_xl103, btn_xl104, btn_xl105, btn_xl106, btn_xl107, btn_xl108, btn_xl109, btn_xl110, btn_xl111, btn_xl112, btn_xl113,
                btn_xl118, btn_xl119, btn_xl120, btn_xl201, btn_xl202, btn_xl203, btn_xl204, btn_xl205, btn_xl206, btn_xl207, btn_xl208, btn_xl209, btn_xl210,
                btn_xl211, btn_xl212, btn_xl213, btn_xl218, btn_xl219, btn_xl220, btn_x301, btn_xl401, btn_xl402, btn_xl403, btn_xl404, btn_xl405, btn_xl406,
                btn_xl407, btn_xl408, btn_xl409, btn_xl410, btn_xl411, btn_xl412, btn_xl413, btn_xl414, btn_xl415, btn_xl416, btn_xl417, btn_xl418, btn_xl419,
                btn_xl420, btn_xl459, btn_xl460, btn_xl501, btn_xl502, btn_xl601, btn_xl602, btn_xl603, btn_xl604, btn_xl605, btn_xl606, btn_xl607, btn_xl608,
                btn_xl609, btn_xl610, btn_xl611, btn_xl612, btn_xl613, btn_xl614, btn_xl615, btn_xl616, btn_xl617 })
            {
                // The hundreds digit of the name picks the row: btn_xl418 has '4' and goes to row
                // 3, btn_x301 has '3' and goes to row 2. Every name must end in three digits whose
                // hundreds digit is 1 to 6, matching the six counters.
                int row = key.Name[key.Name.Length - 3] - '1';
                // Row 3 takes 22 keys (401–420, 459, 460) in columns 0–21. The T-bar therefore
                // gets columns 22 and 23.
                Place(PanelGrid, At(Sized(key, 36, 28), row, columns[row]++));
            }
            // The lock is a Grid with a background, so that it takes the clicks
            var gridPanelLock = Place((Grid)LayoutLocals["gridPanelLock"], Row(Sized(controlPanelLockImage, 24, 24), controlPanelLockText));
            gridPanelLock.Background = Brushes.Transparent;
            // In row 6 the two indicators take columns 0 and 1; the lock starts at column 2 and
            // spans six columns.
            Grid.SetColumnSpan(gridPanelLock, 6);
            // The T-bar and its position mark span rows 0–5, the full height of the key rows.
            Grid.SetRowSpan(TBarXL, 6);
            Grid.SetRowSpan(tBarPos, 6);
            TBarXL.Orientation = Orientation.Vertical;
            tBarPos.Fill = Brushes.Red;
            // The mark is an 8×4 red bar at the bottom of its span, beside the T-bar.
            Sized(tBarPos, 8, 4).VerticalAlignment = VerticalAlignment.Bottom;
            Place(PanelGrid, At(Sized(ind_xl01, 24, 24), 6, 0), At(Sized(ind_xl02, 24, 24), 6, 1), At(gridPanelLock, 6, 2), At(TBarXL, 0, 22), At(tBarPos, 0, 23));
        }

        /// <summary>
        /// The picture-in-picture tab: the PiP and preset choice, the four window boxes, the preset
        /// files and the layout canvas.
        /// </summary>
        private void Layout_Pip()
        {
            // The PiP choice starts on PiP 1. The preset combo has no selection until one is set.
            ComboBoxPipNo.ItemsSource = new[] { "PiP 1", "PiP 2" };
            ComboBoxPipNo.SelectedIndex = 0;
            ComboBoxPipPreset.ItemsSource = new[] { "Preset 1", "Preset 2", "Preset 3", "Preset 4" };
            // The background list holds ControlItemPiPBackground items, so it shows Text and
            // selects by Value.
            TextValue(ComboBoxPipBackground);
            // Each generated ComboBoxItem has its item as DataContext. Binding its IsEnabled to
            // the item's IsEnabled greys out, and blocks, a source the other PiP is using.
            ComboBoxPipBackground.ItemContainerStyle = new Style(typeof(ComboBoxItem)) { Setters = { new Setter(IsEnabledProperty, new Binding("IsEnabled")) } };
            // The copy button's eight menu entries cover both PiPs × four presets and need the
            // LayoutLocals keys menuItemCopyPreset0 to menuItemCopyPreset7.
            var copy = (Button)LayoutLocals["buttonPipCopy"];
            copy.ContextMenu = new ContextMenu();
            for (int i = 0; i < 8; i++)
            {
                var menuItem = (MenuItem)LayoutLocals["menuItemCopyPreset" + i];
                // The Tag holds the entry's number as a string, 0–7, for whoever handles the menu.
                menuItem.Tag = i.ToString();
                // i / 4 picks the PiP and i % 4 the preset: i = 5 reads "PiP 2, preset 2".
                copy.ContextMenu.Items.Add(Caption(menuItem, "PiP " + (i / 4 + 1) + ", preset " + (i % 4 + 1)));
            }
            TextPipPreciseControlInfo.Text = "The arrow keys move the selected window step by step.";
            // Hidden, not Collapsed, so showing the hint does not shift the layout.
            TextPipPreciseControlInfo.Visibility = Visibility.Hidden;
            // At 540 wide, the wrap panel puts the four window boxes into rows as far as their
            // widths allow.
            var windows = Place(new WrapPanel { Width = 540 },
                    Layout_PipWindow(1, PipGrid1, PipTitle1, PipEnabled1, PipLocked1, PipInputLabel1, PipInput1, PipBorder1, PipBorderWidth1, PipColorLabel1, PipBorderColor1, PipCrop1),
                    Layout_PipWindow(2, PipGrid2, PipTitle2, PipEnabled2, PipLocked2, PipInputLabel2, PipInput2, PipBorder2, PipBorderWidth2, PipColorLabel2, PipBorderColor2, PipCrop2),
                    Layout_PipWindow(3, PipGrid3, PipTitle3, PipEnabled3, PipLocked3, PipInputLabel3, PipInput3, PipBorder3, PipBorderWidth3, PipColorLabel3, PipBorderColor3, PipCrop3),
                    Layout_PipWindow(4, PipGrid4, PipTitle4, PipEnabled4, PipLocked4, PipInputLabel4, PipInput4, PipBorder4, PipBorderWidth4, PipColorLabel4, PipBorderColor4, PipCrop4));
            // The controls column and the 384×216 layout canvas sit side by side, scrolling when
            // the tab is too small.
            Tab(TabControlRightTop, "PiP", Scrolled(Row(Column(
                Row(ComboBoxPipNo, Caption(PipEnableCheckBox, "Enabled"), ComboBoxPipPreset, Label("Background"), ComboBoxPipBackground), windows,
                Row(Caption(LayoutLocals["buttonPipSave"], Properties.Resources.Form_Save), Caption(LayoutLocals["buttonPipLoad"], Properties.Resources.Form_Load),
                    Caption(LayoutLocals["buttonPipDefault"], "Default"), Caption(copy, "Copy from..."), Caption(LayoutLocals["buttonPipExport"], Properties.Resources.Form_Export)),
                TextPipPreciseControlInfo), Sized(CanvasPiP, 384, 216))));
        }

        /// <summary>
        /// One PiP window box. The code paints the boxes black or dark grey, so their text is white.
        /// </summary>
        private static UIElement Layout_PipWindow(int number, Grid box, Grid title, CheckBox enabled, Image locked, TextBlock inputLabel, ComboBox input,
            CheckBox border, Slider borderWidth, TextBlock colorLabel, ComboBox borderColor, CheckBox crop)
        {
            box.Background = title.Background = Brushes.Black;
            // TextElement.Foreground is inherited, so the text blocks inside the box, such as
            // Input and Colour, draw white. The check boxes get it set directly.
            TextElement.SetForeground(box, Brushes.White);
            enabled.Foreground = border.Foreground = crop.Foreground = Brushes.White;
            inputLabel.Text = "Input";
            colorLabel.Text = "Colour";
            TextValue(input);
            borderColor.DisplayMemberPath = "Color";
            // With the default tick frequency of 1, snapping keeps the border width to whole
            // values from 1 to 10.
            borderWidth.Minimum = 1;
            borderWidth.Maximum = 10;
            borderWidth.IsSnapToTickEnabled = true;
            // The window's enable box carries the "Window n" caption, with the 16×16 lock image
            // beside it in the title strip.
            Place(title, Row(Caption(enabled, "Window " + number), Sized(locked, 16, 16)));
            // Inside the box, top to bottom: the title, the input, the border with its width, the
            // colour, and crop.
            return Place(box, Column(title, Row(inputLabel, input), Row(Caption(border, "Border"), Sized(borderWidth, 100, double.NaN)), Row(colorLabel, borderColor), Caption(crop, "Crop")));
        }

        /// <summary>
        /// The palette (a colour picker per entry) and the transitions (a duration per transition),
        /// each with its default button behind a lock.
        /// </summary>
        private void Layout_PaletteTransitions()
        {
            // A ColorPicker from the toolkit, bound to each entry's Color. The Loaded handler is
            // added through the factory, so every generated picker runs
            // Palette_ColorPicker_OnLoaded.
            var colorPicker = Bound(typeof(ColorPicker), ColorPicker.SelectedColorProperty, "Color", 120);
            colorPicker.AddHandler(LoadedEvent, new RoutedEventHandler(Palette_ColorPicker_OnLoaded));
            controlPalette.ItemTemplate = RowTemplate(colorPicker);
            // Both default buttons start disabled, shown with a closed lock.
            TabPalettePresetsDefaultLock.Source = TabTransitionsDefaultLock.Source = Png("lock-closed");
            TabPalettePresetsDefaultButton.IsEnabled = TabTransitionsDefaultButton.IsEnabled = false;
            Tab(TabControlRightTop, "Palette", Column(Row(Sized(TabPalettePresetsDefaultLock, 24, 24), Caption(TabPalettePresetsDefaultButton, "Default")), controlPalette));
            // TextBox.Text binds two-way by default and writes back when focus leaves the box, so
            // a duration is stored once the user moves on.
            controlTransitions.ItemTemplate = RowTemplate(Bound(typeof(TextBlock), TextBlock.TextProperty, "Name", 120), Bound(typeof(TextBox), TextBox.TextProperty, "Duration", 60));
            Tab(TabControlRightTop, "Transitions", Column(Row(Sized(TabTransitionsDefaultLock, 24, 24), Caption(TabTransitionsDefaultButton, "Default")), controlTransitions));
        }

        /// <summary>
        /// One source that can show a still instead: its name, the switch and the still slot.
        /// </summary>
        private static UIElement Layout_SourceStill(TextBlock label, string text, CheckBox enable, ComboBox slot)
        {
            // A fixed 60-wide label keeps the check boxes in one column across all the rows.
            label.Text = text;
            label.Width = 60;
            // Slot choices show their Label, as ControlItemImageSlot items do.
            slot.DisplayMemberPath = "Label";
            return Row(label, Caption(enable, "Still"), slot);
        }

        /// <summary>
        /// The output matrix: a row per aux (rows 0 to 2) and per output (rows 10 to 15), a lamp
        /// per source in the column of its number, directly under OutputsGrid; the HDMI output
        /// (output 4) also has the 4K column 28. The aux borders frame an aux row's name (A) and
        /// its lamps (B).
        /// </summary>
        private void Layout_OutputMatrix()
        {
            // 16 rows × 30 auto columns: column 0 holds the row names, columns 1–18 the 18
            // sources, and column 29 the 4K lamp.
            Lines(OutputsGrid, 16, 30, GridLength.Auto);
            var auxBorders = new[] { borderOutputsAuxA1, borderOutputsAuxA2, borderOutputsAuxA3, borderOutputsAuxB1, borderOutputsAuxB2, borderOutputsAuxB3 };
            for (int i = 0; i < auxBorders.Length; i++)
            {
                auxBorders[i].BorderBrush = Brushes.Gray;
                auxBorders[i].BorderThickness = new Thickness(1);
                auxBorders[i].Visibility = Visibility.Hidden;
                // The first three borders frame a name in column 0. The other three span the 18
                // source columns from column 1. Example: i = 4 puts borderOutputsAuxB2 in row 1,
                // columns 1 to 18.
                Grid.SetColumnSpan(auxBorders[i], (i < 3) ? 1 : 18);
                Place(OutputsGrid, At(auxBorders[i], i % 3, (i < 3) ? 0 : 1));
            }
            string[] sources = { "1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "11", "MP 1", "MP 2", "PGM", "CLN+CG", "CLN", "PVW", "MV" };
            for (int source = 0; source < sources.Length; source++)
            {
                // Source column n is grid column n + 1. Input 11 (index 10) has its own control as
                // the header; the others get plain labels. Every header goes in row 3.
                Place(OutputsGrid, At((source == 10) ? Caption(OutpuMatrixIn11, sources[source]) : Label(sources[source]), 3, source + 1));
            }
            // Column 29 is where OutputMatrix_AddLamp puts the lamp it is given column 28 for.
            Place(OutputsGrid, At(Label("4K"), 3, 29));
            for (int row = 0; row < 16; row++)
            {
                // Rows 3 to 9 are skipped: row 3 carries the headers, and rows 4 to 9 stay empty
                // to space the aux block from the outputs.
                if (row >= 3 && row < 10) continue;
                // Rows 0–2 read AUX 1–3 and rows 10–15 read OUT 1–6; row 13 is OUT 4.
                Place(OutputsGrid, At(Label((row < 3) ? "AUX " + (row + 1) : "OUT " + (row - 9)), row, 0));
                for (int source = 0; source < sources.Length; source++)
                {
                    OutputMatrix_AddLamp(row, source);
                }
                // Only OUT 4 gets the 4K lamp.
                if (row == 13) OutputMatrix_AddLamp(row, 28);
            }
            Tab(TabControlRightBottom, "Outputs", OutputsGrid);
        }

        private void OutputMatrix_AddLamp(int row, int source)
        {
            // The lamp keeps its row and the source index, not the grid column, for the click
            // handlers.
            var lamp = new LampIndicator { Row = row, Col = source };
            // The explicit delegate type gives both branches of the conditional one type. Aux rows
            // have their own handler.
            lamp.Click += (row < 3) ? new RoutedEventHandler(OutputMatrix_LampIndicator_Aux_OnClick) : OutputMatrix_LampIndicator_OnClick;
            Place(OutputsGrid, At(Sized(lamp, 20, 20), row, source + 1));
        }

        /// <summary>
        /// One channel of the audio mixer: its name above its fader, the two level bars and its
        /// value.
        /// </summary>
        private static UIElement Layout_AudioStrip(FrameworkElement container, TextBlock source, Grid label, Slider slider, Rectangle levelL, Rectangle levelR, TextBlock value)
        {
            slider.Orientation = Orientation.Vertical;
            foreach (var level in new[] { levelL, levelR })
            {
                // Each level bar is 6×200 and pinned to the bottom, so a fill drawn bottom-up
                // lines up with the fader's travel.
                Sized(level, 6, 200).VerticalAlignment = VerticalAlignment.Bottom;
            }
            // The source name goes into the strip's label grid. The fader and both bars stand side
            // by side at one height, with the value text beneath.
            var strip = Column(Place(label, source), Row(Sized(slider, double.NaN, 200), levelL, levelR), value);
            // The container must be a Border or a ContentControl. Any other type leaves the
            // as-cast null and the assignment throws.
            if (container is Border)
                (container as Border).Child = strip;
            else
                (container as ContentControl).Content = strip;
            return container;
        }

        /// <summary>
        /// The settings tab: the lock over the inputs, outputs, source mapping, multiviewer labels,
        /// replay and other settings.
        /// </summary>
        private void Layout_Settings()
        {
            Sized(ControlSettingsLock, 24, 24).HorizontalAlignment = HorizontalAlignment.Left;
            // Type and HDMI mode are enabled only for rows whose IsSwitchable is true.
            var type = Bound(typeof(TextBox), TextBox.TextProperty, "Type", 100);
            var hdmiMode = Bound(typeof(TextBox), TextBox.TextProperty, "HDMIMode", 100);
            type.SetBinding(IsEnabledProperty, new Binding("IsSwitchable"));
            hdmiMode.SetBinding(IsEnabledProperty, new Binding("IsSwitchable"));
            // The text boxes edit int properties: text that does not convert leaves the setting
            // unchanged and shows a validation error.
            controlInputSettings.ItemTemplate = RowTemplate(Bound(typeof(TextBlock), TextBlock.TextProperty, "Name", 100), Bound(typeof(TextBox), TextBox.TextProperty, "VideoFormat", 100), type, hdmiMode);
            // The headers are 104 wide to match each column's 100-wide part plus its 2-pixel
            // margin on either side.
            Tab(TabControlSettings, "Inputs", Column(Row(Label("Input", 104), Label("Video format", 104), Label("Type", 104), Label("HDMI mode", 104)), controlInputSettings));
            controlOutputSettings.ItemTemplate = RowTemplate(Bound(typeof(TextBlock), TextBlock.TextProperty, "Name", 100), Bound(typeof(TextBox), TextBox.TextProperty, "VideoFormat", 100),
                Bound(typeof(TextBox), TextBox.TextProperty, "AudioGroupPair", 100), Bound(typeof(TextBox), TextBox.TextProperty, "AudioDynamicRange", 100));
            // Same layout as the inputs: headers of 104 over 100-wide parts.
            Tab(TabControlSettings, "Outputs", Column(Row(Label("Output", 104), Label("Video format", 104), Label("Audio pair", 104), Label("Audio range", 104)), controlOutputSettings));

            foreach (var header in new[] { SourceMappingLabelBlock11, SourceMappingLabelBlock21 }) header.Text = "Source";
            foreach (var header in new[] { SourceMappingLabelBlock12, SourceMappingLabelBlock22 }) header.Text = "Video";
            foreach (var header in new[] { SourceMappingLabelBlock13, SourceMappingLabelBlock23 }) header.Text = "Audio";
            // Two columns of mapping rows with the Default button below. The header widths of 80
            // and 154 follow a row's 80-wide label and its 150-wide video combo with margins.
            Place(GridSettingsSources, Column(Row(
                Column(Row(Sized(SourceMappingLabelBlock11, 80, double.NaN), Sized(SourceMappingLabelBlock12, 154, double.NaN), SourceMappingLabelBlock13),
                    Layout_SourceMapping(SourceMappingLabel1, "IN 1", SourceMappingVideo1, SourceMappingAudio1),
                    Layout_SourceMapping(SourceMappingLabel2, "IN 2", SourceMappingVideo2, SourceMappingAudio2),
                    Layout_SourceMapping(SourceMappingLabel3, "IN 3", SourceMappingVideo3, SourceMappingAudio3),
                    Layout_SourceMapping(SourceMappingLabel4, "IN 4", SourceMappingVideo4, SourceMappingAudio4),
                    Layout_SourceMapping(SourceMappingLabel5, "IN 5", SourceMappingVideo5, SourceMappingAudio5),
                    Layout_SourceMapping(SourceMappingLabel6, "IN 6", SourceMappingVideo6, SourceMappingAudio6),
                    Layout_SourceMapping(SourceMappingLabel7, "IN 7", SourceMappingVideo7, SourceMappingAudio7),
                    Layout_SourceMapping(SourceMappingLabel8, "IN 8", SourceMappingVideo8, SourceMappingAudio8)),
                Column(Row(Sized(SourceMappingLabelBlock21, 80, double.NaN), Sized(SourceMappingLabelBlock22, 154, double.NaN), SourceMappingLabelBlock23),
                    Layout_SourceMapping(SourceMappingLabel9, "IN 9", SourceMappingVideo9, SourceMappingAudio9),
                    Layout_SourceMapping(SourceMappingLabel10, "IN 10", SourceMappingVideo10, SourceMappingAudio10),
                    Layout_SourceMapping(SourceMappingLabel11, "IN 11", SourceMappingVideo11, SourceMappingAudio11),
                    Layout_SourceMapping(SourceMappingLabel15, "MP 1", SourceMappingVideo15, SourceMappingAudio15),
                    Layout_SourceMapping(SourceMappingLabel16, "MP 2", SourceMappingVideo16, SourceMappingAudio16),
                    Layout_SourceMapping(SourceMappingLabel17, "REPLAY", null, SourceMappingAudio17),
                    Layout_SourceMapping(SourceMappingLabel18, "AUDIO 18", null, SourceMappingAudio18),
                    Layout_SourceMapping(SourceMappingLabel19, "AUDIO 19", null, SourceMappingAudio19))),
                Caption(SourceMappingDefaultButton, "Default")));
            // The source mapping grid becomes the settings tab's content as it is.
            Tab(TabControlSettings, "Source mapping", GridSettingsSources);

            var labels = new[] { textBoxMultiViewLabel1, textBoxMultiViewLabel2, textBoxMultiViewLabel3, textBoxMultiViewLabel4, textBoxMultiViewLabel5, textBoxMultiViewLabel6,
                textBoxMultiViewLabel7, textBoxMultiViewLabel8, textBoxMultiViewLabel9, textBoxMultiViewLabel10, textBoxMultiViewLabel11, textBoxMultiViewLabel12,
                textBoxMultiViewLabel13, textBoxMultiViewLabel14 };
            animationMultiViewSaving.Child = new TextBlock { Text = "Saving..." };
            animationMultiViewSaving.Visibility = Visibility.Hidden;
            // Each box gets a numbered caption, from "Label 1" to "Label 14", and a width of 200.
            var labelRows = labels.Select((label, i) => Labeled("Label " + (i + 1), Sized(label, 200, double.NaN))).ToArray();
            // Labels 1–7 go in the left column and 8–14 in the right.
            Place(GridSettingsMultiViewLabels, Column(Row(Column(labelRows.Take(7).ToArray()), Column(labelRows.Skip(7).ToArray())),
                Row(Caption(buttonMultiViewDefault, "Default"), Caption(buttonMultiViewSave, Properties.Resources.Form_Save), Sized(animationMultiViewSaving, double.NaN, 20))));
            Tab(TabControlSettings, "Multiviewer labels", GridSettingsMultiViewLabels);

            // Board modes and auto return select by index, so Off is 0 and On is 1 in the bound
            // property. The source combos bind SelectedValue to a TextValuePair list instead.
            Place(controlReplaySettings, Column(
                Label("Internal replay 1"), Labeled("Board mode", Bind(comboReplayInternalBoardMode, "InternalBoardMode", "Off", "On")),
                Labeled("Source", Bind(comboReplayInternalSource, "InternalSource")), Labeled("Stream address", replayStreamingIPAddress),
                Labeled(Properties.Resources.Form_Port, replayStreamingPort), Caption(LayoutLocals["buttonSetInternalAddress"], "Set"),
                Label("Internal replay 2"), Labeled("Board mode", Bind(comboReplayInternalBoardMode2, "InternalBoardMode2", "Off", "On")),
                Labeled("Source", Bind(comboReplayInternalSource2, "InternalSource2")), Labeled("Stream address", replayStreamingIPAddress2),
                Labeled(Properties.Resources.Form_Port, replayStreamingPort2),
                Row(Caption(LayoutLocals["buttonSetInternalAddress2"], "Set"), Caption(LayoutLocals["buttonMultiViewerInternalAddress"], "Multiviewer to this computer")),
                Label("Internal replay 3"), Labeled("Board mode", Bind(comboReplayInternalBoardMode3, "InternalBoardMode3", "Off", "On")),
                Labeled("Source", Bind(comboReplayInternalSource3, "InternalSource3")), Labeled("Stream address", replayStreamingIPAddress3),
                Labeled(Properties.Resources.Form_Port, replayStreamingPort3), Caption(LayoutLocals["buttonSetInternalAddress3"], "Set"),
                Label("External replays"), Labeled("Board mode", Bind(comboReplayExternalBoardMode, "ExternalBoardMode", "Off", "On")),
                Labeled("Address", replayExternalIPAddress), Caption(LayoutLocals["buttonSetExternalAddress"], "Set"),
                Labeled("Channel 1 source", Bind(comboReplayChannelSource1, "ChannelSource1")), Labeled("Channel 2 source", Bind(comboReplayChannelSource2, "ChannelSource2")),
                Labeled("Channel 3 source", Bind(comboReplayChannelSource3, "ChannelSource3")), Labeled("Channel 4 source", Bind(comboReplayChannelSource4, "ChannelSource4")),
                Labeled("Auto return", Bind(comboReplayAutoReturnTransition, "AutoReturnTransition", "Off", "On"))));
            Tab(TabControlSettings, "Replay", Scrolled(controlReplaySettings));

            // The factory reset confirmation row: a question with Yes and No.
            Place(controlMiscFactorySettings, Row(Label("Restore the factory settings?"),
                Caption(LayoutLocals["buttonFactorySettingsYes"], Properties.Resources.Form_Yes), Caption(LayoutLocals["buttonFactorySettingsNo"], Properties.Resources.Form_No)));
            // Collapsed, so the soft reset button takes no space until it is shown.
            buttonSoftReset.Visibility = Visibility.Collapsed;
            Place(controlMiscSettings, Column(Labeled("Background colour", controlMiscSettingBackgroundColor), Labeled("Background mode", controlMiscSettingBackgroundMode),
                Caption(LayoutLocals["buttonFactorySettings"], "Factory settings"), controlMiscFactorySettings, Caption(buttonSoftReset, "Soft reset")));
            Tab(TabControlSettings, "Other", controlMiscSettings);

            // The settings lock is docked above the settings tabs, which fill the rest.
            Tab(TabControlRightBottom, Properties.Resources.Form_Settings, Place(new DockPanel(), Docked(ControlSettingsLock, Dock.Top), TabControlSettings));
        }

        /// <summary>
        /// The video and audio source of one input; an audio-only input has no video choice.
        /// </summary>
        private static UIElement Layout_SourceMapping(TextBlock label, string text, ComboBox video, ComboBox audio)
        {
            label.Text = text;
            label.Width = 80;
            // The audio combo is 150 wide and shows Text, selecting by Value.
            TextValue(Sized(audio, 150, double.NaN));
            // An audio-only input gets a blank 154-wide element in place of the video combo, so
            // its audio combo lines up with the others.
            if (video == null) return Row(label, new FrameworkElement { Width = 154 }, audio);
            return Row(label, TextValue(Sized(video, 150, double.NaN)), audio);
        }

        #endregion

        #region Layout helpers

        /// <summary>
        /// Puts the elements into the panel in order. An element without a margin gets a small one,
        /// a combo or text box a width to show its text in.
        /// </summary>
        private static T Place<T>(T panel, params UIElement[] elements) where T : Panel
        {
            foreach (var element in elements)
            {
                // A margin left at zero becomes 2 on every side, whether zero was the default or
                // set on purpose.
                var frameworkElement = element as FrameworkElement;
                if (frameworkElement != null && frameworkElement.Margin == new Thickness())
                    frameworkElement.Margin = new Thickness(2);
                // A combo or text box with no set width gets a minimum of 100, so an empty one
                // does not shrink to nothing.
                if ((element is ComboBox || element is TextBox) && double.IsNaN(frameworkElement.Width))
                    frameworkElement.MinWidth = 100;
                // Children are added in argument order, which sets both stacking order and drawing
                // order.
                panel.Children.Add(element);
            }
            return panel;
        }

        private static StackPanel Row(params UIElement[] elements)
        {
            // Stacks its elements left to right.
            return Place(new StackPanel { Orientation = Orientation.Horizontal }, elements);
        }

        private static StackPanel Column(params UIElement[] elements)
        {
            // Stacks its elements top to bottom, since a StackPanel is vertical by default.
            return Place(new StackPanel(), elements);
        }

        private static TextBlock Label(string text, double width = double.NaN)
        {
            // A NaN width leaves the label's width automatic.
            return new TextBlock { Text = text, Width = width, VerticalAlignment = VerticalAlignment.Center };
        }

        private static StackPanel Labeled(string text, UIElement element)
        {
            // Every labelled field uses a 120-wide label, so their fields line up in one column.
            return Row(Label(text, 120), element);
        }

        /// <summary>
        /// Sets what an element shows: the text of a TextBlock, the header of a menu item, else
        /// the content.
        /// </summary>
        private static T Caption<T>(T element, object content) where T : FrameworkElement
        {
            // A TextBlock needs content that is a string, or the cast throws. A menu item, as a
            // HeaderedItemsControl, takes it as Header. Anything else must be a ContentControl.
            if (element is TextBlock)
                (element as TextBlock).Text = (string)content;
            else if (element is HeaderedItemsControl)
                (element as HeaderedItemsControl).Header = content;
            else
                (element as ContentControl).Content = content;
            return element;
        }

        private static ScrollViewer Scrolled(UIElement content)
        {
            // Scroll bars appear in either direction only when the content is larger than the
            // view.
            return new ScrollViewer { Content = content, HorizontalScrollBarVisibility = ScrollBarVisibility.Auto, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
        }

        private static T Sized<T>(T element, double width, double height) where T : FrameworkElement
        {
            // Passing NaN for either value leaves that dimension automatic.
            element.Width = width;
            element.Height = height;
            return element;
        }

        private static T At<T>(T element, int row, int column) where T : UIElement
        {
            // These attached values take effect only once the element sits in a Grid.
            Grid.SetRow(element, row);
            Grid.SetColumn(element, column);
            return element;
        }

        private static T Docked<T>(T element, Dock dock) where T : UIElement
        {
            DockPanel.SetDock(element, dock);
            return element;
        }

        /// <summary>
        /// Adds rows and columns of one size to a grid.
        /// </summary>
        private static Grid Lines(Grid grid, int rows, int columns, GridLength size)
        {
            // Definitions are appended to those already in the grid: WindowRoot has its Auto row,
            // and Lines adds the star row below it.
            for (int i = 0; i < rows; i++)
                grid.RowDefinitions.Add(new RowDefinition { Height = size });
            for (int i = 0; i < columns; i++)
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = size });
            return grid;
        }

        private static void Tab(TabControl tabs, string header, UIElement content, TabItem tab = null)
        {
            // A TabItem that is passed in is reused, as for the multiviewer tab; otherwise a new
            // one is made. Tabs appear in the order of the calls.
            tab = tab ?? new TabItem();
            tab.Header = header;
            tab.Content = content;
            tabs.Items.Add(tab);
        }

        /// <summary>
        /// A combo filled with TextValuePair (or ControlItemPiPBackground) items: it shows Text and
        /// selects by Value.
        /// </summary>
        private static ComboBox TextValue(ComboBox comboBox)
        {
            // The combo shows each item's Text and reports the item's Value as SelectedValue.
            comboBox.DisplayMemberPath = "Text";
            comboBox.SelectedValuePath = "Value";
            return comboBox;
        }

        /// <summary>
        /// Binds a combo to a property of its DataContext: by index into the given choices, or
        /// without choices by the Value of the TextValuePair list the code gives it.
        /// </summary>
        private static ComboBox Bind(ComboBox comboBox, string path, params string[] choices)
        {
            // With choices, the property holds an index: for "Off" and "On", a value of 1 selects
            // "On".
            if (choices.Length > 0)
            {
                comboBox.ItemsSource = choices;
                comboBox.SetBinding(Selector.SelectedIndexProperty, new Binding(path));
            }
            else
            {
                // Without choices, the property holds a Value of the combo's TextValuePair items.
                TextValue(comboBox).SetBinding(Selector.SelectedValueProperty, new Binding(path));
            }
            return comboBox;
        }

        /// <summary>
        /// An item template: the parts in a row.
        /// </summary>
        private static DataTemplate RowTemplate(params FrameworkElementFactory[] parts)
        {
            // The factory describes a horizontal row; every item gets its own instance of it,
            // built from these parts.
            var row = new FrameworkElementFactory(typeof(StackPanel));
            row.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            foreach (var part in parts)
                row.AppendChild(part);
            // Every part is appended in order, so the parts appear left to right.
            return new DataTemplate { VisualTree = row };
        }

        /// <summary>
        /// A part of an item template that shows a property of the item.
        /// </summary>
        private static FrameworkElementFactory Bound(Type type, DependencyProperty property, string path, double width = double.NaN)
        {
            // The binding path is resolved against each item, so every row shows that item's own
            // value.
            var part = new FrameworkElementFactory(type);
            part.SetBinding(property, new Binding(path));
            // A NaN width lets the part size to its content; the 2-pixel margin matches what Place
            // gives.
            part.SetValue(WidthProperty, width);
            part.SetValue(MarginProperty, new Thickness(2));
            return part;
        }

        /// <summary>
        /// A button of an item template; its handler finds the item in the button's DataContext.
        /// </summary>
        private static FrameworkElementFactory ItemButton(string text, RoutedEventHandler handler)
        {
            var button = new FrameworkElementFactory(typeof(Button));
            button.SetValue(ContentControl.ContentProperty, text);
            button.SetValue(MarginProperty, new Thickness(2));
            // The handler is attached to every generated button, and the sender's DataContext is
            // that row's item.
            button.AddHandler(ButtonBase.ClickEvent, handler);
            return button;
        }

        private static BitmapImage Png(string name)
        {
            // Loads the named PNG from the application's Images resources.
            return new BitmapImage(new Uri("pack://application:,,,/Images/" + name + ".png"));
        }

        /// <summary>
        /// A text drawn as an image, for the images that have no picture file.
        /// </summary>
        private static ImageSource Picture(string text)
        {
            // The text is laid out at 14 pixels in Segoe UI and turned into a geometry from its
            // origin point (0,0).
            var formattedText = new FormattedText(text, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, new Typeface("Segoe UI"), 14, Brushes.Gray, 1.0);
            // The geometry is filled gray with no outline; as a DrawingImage it scales with the
            // Image showing it.
            return new DrawingImage(new GeometryDrawing(Brushes.Gray, null, formattedText.BuildGeometry(new Point())));
        }

        #endregion
    }
}
