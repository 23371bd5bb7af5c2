/*
 * Drives the multiviewer preview, the output routing matrix, the per-output settings, the colour
 * palette and the picture-in-picture (PiP) editor of the main window. Decoded multiviewer frames
 * arrive on a background thread and are copied into a WriteableBitmap on the UI thread. Each tab
 * has an Init step that gathers its controls into lists and an Update step that reloads those
 * controls from Connection. While an Update step writes to controls, that tab's ProcessEvents flag
 * is false, so the handlers it triggers don't send the values back. User edits change Connection's
 * model objects and then call one of Connection's Update or Set methods with the index that
 * changed; the PiP handlers all locate the edited preset through the shared PipIndex and
 * PipPresetIndex.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using NLog;
using nsKernel32DLL;
using nsVideoStreamReceiver;
using Xceed.Wpf.Toolkit;

namespace SwitcherControl
{
    public partial class MainWindow : Window
    {
        #region MultiViewerTab Methods

        // Handle the FrameDecoded event, which is raised when a requested frame is decoded.
        // When we receive a notification, execute the event handler on the UI thread using the Dispatcher class
        // because we are currently on a background thread.
        // Frames must be processed (displayed or copied) and released when handling the event because it contains
        // a pointer to unmanaged memory.
        private void MultiViewerTab_OnFrameDecoded(object sender, VideoStreamReceiver.FrameDecodedEventArgs e)
        {
            // BeginInvoke returns at once, so the decoder thread is not blocked. The lambda reads
            // e later, on the UI thread, and the frame is released only after its pixels have been
            // copied out. Render priority queues the copy alongside the dispatcher's other
            // rendering work.
            this.Dispatcher.BeginInvoke(new Action(
                ()=>
                {
                    // Any exception is caught and discarded, so a frame that fails to copy is
                    // dropped without notice and the handler keeps running for later frames.
                    try
                    {
                        // Initialize decoded video frame
                        if (MultiViewerDecodedVideoFrame == null || MultiViewerDecodedVideoFrame.PixelWidth != e.Width || MultiViewerDecodedVideoFrame.PixelHeight != e.Height)
                        {
                            // The bitmap is sized from the frame and reused while later frames
                            // keep that size; a frame of another size gets a new bitmap, because
                            // the copy length comes from each frame.
                            MultiViewerDecodedVideoFrame = new WriteableBitmap(e.Width, e.Height, 96, 96,
                                System.Windows.Media.PixelFormats.Rgb24, null);
                            // The Image control is pointed at the new bitmap only when one is
                            // created; for frames of the same size, writing into the existing
                            // bitmap is enough to update what is shown.
                            imageMultiViewer.Source = MultiViewerDecodedVideoFrame;
                        }
                        // The back buffer is written only between Lock and Unlock, so the render
                        // thread never reads a half-written frame.
                        MultiViewerDecodedVideoFrame.Lock();
                        // The copy length counts three bytes per pixel for Rgb24 with no row
                        // padding, so a 1920 x 1080 frame copies 1920 * 1080 * 3 = 6,220,800 bytes
                        // into the back buffer.
                        Kernel32DLL.CopyMemory(MultiViewerDecodedVideoFrame.BackBuffer, e.Image, (uint)(e.Width * e.Height * 3));
                        // The dirty rectangle covers the whole bitmap, so WPF redraws the entire
                        // image after each frame rather than only part of it.
                        MultiViewerDecodedVideoFrame.AddDirtyRect(new Int32Rect(0, 0, MultiViewerDecodedVideoFrame.PixelWidth, MultiViewerDecodedVideoFrame.PixelHeight));
                        // Unlock publishes the dirty area; the change reaches the screen on the
                        // next render pass.
                        MultiViewerDecodedVideoFrame.Unlock();

                        // Return the decoded frame to the pool for reuse
                        MultiViewerStreamReceiver.ReleaseFrame();
                    }
                    catch (Exception) { }
                }), System.Windows.Threading.DispatcherPriority.Render);
        }

        #endregion

        #region Window_TabControlLeftTop Methods
        /// <summary>
        /// SelectionChanged is a routed event that bubbles up from nested selectors such as combo
        /// boxes inside the tabs, so events that did not come from TabControlLeftTop itself are
        /// ignored here.
        /// </summary>
        private void Window_TabControlLeftTop_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.OriginalSource != TabControlLeftTop)
                return;
            // If the multiviewer tab was just selected, it is started and the method returns, so
            // the removal loop below is not reached in that case.
            foreach (TabItem tabItem in e.AddedItems)
            {
                if (tabItem == controlTabMV)
                {
                    MultiViewer_Start();
                    return;
                }
            }
            // Leaving the multiviewer tab stops it, so frames are decoded only while that tab is
            // shown.
            foreach (TabItem tabItem in e.RemovedItems)
            {
                if (tabItem == controlTabMV)
                {
                    MultiViewer_Stop();
                    break;
                }
            }
        }
        #endregion

        #region TabOutputMatrix Methods
        /// <summary>
        /// Scans the direct visual children of OutputsGrid and sorts the LampIndicators by grid
        /// row: rows 0 to 2 become aux lamps, rows 10 to 15 become main output lamps, and lamps in
        /// any other row are ignored. The update and click handlers act only on these lists, so
        /// this must run before them.
        /// </summary>
        private void Tab_OutputMatrix_Init()
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(OutputsGrid); i++)
            {
                DependencyObject dependencyObject = VisualTreeHelper.GetChild(OutputsGrid, i);
                if (dependencyObject != null)
                {
                    if (dependencyObject is LampIndicator)
                    {
                        LampIndicator lampIndicator = dependencyObject as LampIndicator;
                        // Row 0 to 2 maps directly to aux output 0 to 2; row 10 to 15 maps to
                        // output row - 10, so row 12 is output 2.
                        if (lampIndicator.Row >= 0 && lampIndicator.Row <= 2)
                            OutputMatrixAuxIndicators.Add(lampIndicator);
                        else if (lampIndicator.Row >= 10 && lampIndicator.Row <= 15)
                            OutputMatrixIndicators.Add(lampIndicator);

                    }
                }
            }
            // These six borders are the hover areas tested in OutputMatrix_Grid_OnMouseMove; A and
            // B borders with the same number belong to the same aux row.
            OutputMatrixAuxBorders.Add(borderOutputsAuxA1);
            OutputMatrixAuxBorders.Add(borderOutputsAuxA2);
            OutputMatrixAuxBorders.Add(borderOutputsAuxA3);
            OutputMatrixAuxBorders.Add(borderOutputsAuxB1);
            OutputMatrixAuxBorders.Add(borderOutputsAuxB2);
            OutputMatrixAuxBorders.Add(borderOutputsAuxB3);
        }

        /// <summary>
        /// Lights, in each output row, only the lamp whose column equals the source that Connection
        /// reports for that output. For example, if output 2 reports source 5, the lamp at row 12,
        /// column 5 turns on and every other lamp in row 12 turns off.
        /// </summary>
        private void Tab_OutputMatrix_Update()
        {
            if (Connection == null) return;
            // The six main outputs map to rows 10 to 15.
            for (int i = 0; i < 6; i++)
            {
                var outputSrc = Connection.GetOuputSelection(i);
                foreach (var outputMatrixIndicator in OutputMatrixIndicators)
                {
                    if (outputMatrixIndicator.Row == i + 10)
                    {
                        outputMatrixIndicator.SetState((outputSrc == outputMatrixIndicator.Col)
                            ? LampIndicator.IndicatorState.On
                            : LampIndicator.IndicatorState.Off);
                    }
                }
            }
            // The three aux outputs use rows 0 to 2 with no offset.
            for (int i = 0; i < 3; i++)
            {
                var outputAuxSrc = Connection.GetOuputAuxSelection(i);
                foreach (var outputMatrixIndicator in OutputMatrixAuxIndicators)
                {
                    if (outputMatrixIndicator.Row == i)
                    {
                        outputMatrixIndicator.SetState((outputAuxSrc == outputMatrixIndicator.Col)
                            ? LampIndicator.IndicatorState.On
                            : LampIndicator.IndicatorState.Off);
                    }
                }
            }
        }

        /// <summary>
        /// Makes the clicked lamp the only lit one in its row straight away, like a radio button,
        /// and then sends the choice to Connection. For example, a click at row 11, column 4 sets
        /// output 1 to source 4.
        /// </summary>
        private void OutputMatrix_LampIndicator_OnClick(object sender, RoutedEventArgs e)
        {
            var btn = (LampIndicator) sender;
            if (btn.CurrentState == LampIndicator.IndicatorState.Off)
            {
                foreach (var outputMatrixIndicator in OutputMatrixIndicators)
                {
                    if (btn.Row == outputMatrixIndicator.Row)
                    {
                        if (btn == outputMatrixIndicator)
                            outputMatrixIndicator.SetState(LampIndicator.IndicatorState.On);
                        else
                            outputMatrixIndicator.SetState(LampIndicator.IndicatorState.Off);
                    }
                }
            }
            // The selection is sent whether or not the lamp was already on, so clicking a lit lamp
            // sends the same selection again.
            if (Connection != null)
            {
                Connection.SetOutputSelection(btn.Row - 10, btn.Col);
            }
        }

        /// <summary>
        /// Aux version of the matrix click handler; the lamp's row is already the aux output
        /// number, so it is passed unchanged.
        /// </summary>
        private void OutputMatrix_LampIndicator_Aux_OnClick(object sender, RoutedEventArgs e)
        {
            var btn = (LampIndicator)sender;

            if (btn.CurrentState == LampIndicator.IndicatorState.Off)
            {
                foreach (var outputMatrixIndicator in OutputMatrixAuxIndicators)
                {
                    if (btn.Row == outputMatrixIndicator.Row)
                    {
                        if (btn == outputMatrixIndicator)
                            outputMatrixIndicator.SetState(LampIndicator.IndicatorState.On);
                        else
                            outputMatrixIndicator.SetState(LampIndicator.IndicatorState.Off);
                    }
                }
            }
            if (Connection != null)
            {
                Connection.SetOutputAuxSelection(btn.Row, btn.Col);
            }
        }

        /// <summary>
        /// Finds the first aux border that contains the pointer, measured in each border's own
        /// coordinates. Borders that are Hidden keep their layout size in WPF, so this test still
        /// works while they are invisible.
        /// </summary>
        private void OutputMatrix_Grid_OnMouseMove(object sender, MouseEventArgs e)
        {
            UIElement mouseOverAux = null;
            foreach (var border in OutputMatrixAuxBorders)
            {
                var point = e.GetPosition(border);
                if (point.X >= 0 && point.X <= border.ActualWidth)
                {
                    if (point.Y >= 0 && point.Y <= border.ActualHeight)
                    {
                        mouseOverAux = border;
                        break;
                    }
                }
            }

            // Visibility is rewritten only when the hovered border changes, not on every mouse
            // move.
            if (OutputMatrix_MouseIsOverAux != mouseOverAux)
            {
                OutputMatrix_MouseIsOverAux = mouseOverAux;
                // A and B borders of the same number are shown together: hovering over B2 shows A2
                // and B2 and hides the other four, and a pointer outside all of them leaves
                // mouseOverAux null and hides all six.
                borderOutputsAuxA1.Visibility = (OutputMatrix_MouseIsOverAux == borderOutputsAuxA1) || (OutputMatrix_MouseIsOverAux == borderOutputsAuxB1) ? Visibility.Visible : Visibility.Hidden;
                borderOutputsAuxA2.Visibility = (OutputMatrix_MouseIsOverAux == borderOutputsAuxA2) || (OutputMatrix_MouseIsOverAux == borderOutputsAuxB2) ? Visibility.Visible : Visibility.Hidden;
                borderOutputsAuxA3.Visibility = (OutputMatrix_MouseIsOverAux == borderOutputsAuxA3) || (OutputMatrix_MouseIsOverAux == borderOutputsAuxB3) ? Visibility.Visible : Visibility.Hidden;
                borderOutputsAuxB1.Visibility = (OutputMatrix_MouseIsOverAux == borderOutputsAuxA1) || (OutputMatrix_MouseIsOverAux == borderOutputsAuxB1) ? Visibility.Visible : Visibility.Hidden;
                borderOutputsAuxB2.Visibility = (OutputMatrix_MouseIsOverAux == borderOutputsAuxA2) || (OutputMatrix_MouseIsOverAux == borderOutputsAuxB2) ? Visibility.Visible : Visibility.Hidden;
                borderOutputsAuxB3.Visibility = (OutputMatrix_MouseIsOverAux == borderOutputsAuxA3) || (OutputMatrix_MouseIsOverAux == borderOutputsAuxB3) ? Visibility.Visible : Visibility.Hidden;

            }
        }
        #endregion

        #region TabOutputSettings Methods
        private void Tab_OutputSettings_Init()
        {

        }

        /// <summary>
        /// Copies Connection.Outputs into a new array of NumberOfOutputs entries and binds it, so
        /// the settings list is regenerated from the current output objects. Event forwarding is
        /// off while this runs, so values written during the rebuild are not sent back to
        /// Connection.
        /// </summary>
        private void Tab_OutputSettings_Update()
        {
            OutputSettings_ProcessEvents = false;
            var settings = new ControlItemOutputSettings[Connection.NumberOfOutputs];
            for (int i = 0; i < Connection.NumberOfOutputs; i++)
            {
                settings[i] = Connection.Outputs[i];
            }

            foreach (ControlItemOutputSettings setting in settings)
            {
                // Handlers are removed before they are added, so when the same output objects come
                // back on a later update each edit still fires the handler once.
                setting.Modified -= OutputSettings_OnModified;
                setting.Modified += OutputSettings_OnModified;
                setting.HDMIVideoModeChanged -= OutputSettings_HDMI4KVideoMode_OnChanged;
                setting.HDMIVideoModeChanged += OutputSettings_HDMI4KVideoMode_OnChanged;
            }

            controlOutputSettings.ItemsSource = settings;
            // The 4K state of output 3, the HDMI output, sets which of its lamps are shown.
            OutputSettings_Update4KMode(3, settings[3].VideoFormat == ControlItemOutputSettings.VideoFormatHDMI4K);
            OutputSettings_ProcessEvents = true;
        }

        /// <summary>
        /// Forwards an edit by passing only the edited output's index to
        /// Connection.UpdateOutputSettings; it is ignored while Tab_OutputSettings_Update is
        /// rebuilding the list.
        /// </summary>
        private void OutputSettings_OnModified(object sender, SettingModifiedEventArgs e)
        {
            if (!OutputSettings_ProcessEvents) return;
            if (Connection != null)
            {
                Connection.UpdateOutputSettings(e.Index);
            }
        }

        private void OutputSettings_Update4KMode(int index, bool b4K)
        {
            // Only index 3 has 4K handling. Its lamps sit on grid row index + 10.
            if (index == 3)
            {
                foreach (var outputMatrixIndicator in OutputMatrixIndicators)
                {
                    // In 4K mode every lamp in row 13 except the one in column 28 is hidden, and
                    // leaving 4K shows them all again; column 28 stays visible in both modes.
                    if (outputMatrixIndicator.Row == index + 10 && outputMatrixIndicator.Col != 28)
                        outputMatrixIndicator.Visibility = b4K ? Visibility.Hidden : Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Applies a change of HDMI video mode to the output matrix lamps, except while
        /// Tab_OutputSettings_Update is filling the controls.
        /// </summary>
        private void OutputSettings_HDMI4KVideoMode_OnChanged(object sender, ControlItemOutputSettings.HDMIVideoModeChangedEventArgs e)
        {
            if (!OutputSettings_ProcessEvents) return;

            OutputSettings_Update4KMode(e.Index, e.Set4K);
        }
        #endregion

        #region TabPalette Methods
        private void Tab_Palette_Init()
        {

        }

        /// <summary>
        /// Binds the palette editor to Connection.Palette and subscribes to its entries' Modified
        /// events, with forwarding switched off during the rebinding.
        /// </summary>
        private void Tab_Palette_Update()
        {
            Palette_ProcessEvents = false;
            controlPalette.ItemsSource = Connection.Palette;
            // This assumes the palette has at least 16 entries. Handlers are removed before they
            // are added, so repeated updates keep one an entry.
            for (int i = 0; i < 16; i++)
            {
                Connection.Palette[i].Modified -= Palette_OnModified;
                Connection.Palette[i].Modified += Palette_OnModified;
            }
            Palette_ProcessEvents = true;
        }

        /// <summary>
        /// Restyles a Xceed ColorCanvas after its template has loaded by finding its parts by name.
        /// The event is marked handled so it does not bubble further. If the hex text box cannot be
        /// found, the template is taken as not ready and nothing is changed.
        /// </summary>
        private void Palette_ColorCanvas_OnLoaded(object sender, RoutedEventArgs e)
        {
            e.Handled = true;

            var hexTextBox = FindVisualChildByName<TextBox>(sender as DependencyObject, "PART_HexadecimalTextBox");
            if (hexTextBox == null) return;

            hexTextBox.Foreground = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFEFEFEF");
            // The hex box is shown in a light colour but disabled, so colours can be read there
            // but not typed.
            hexTextBox.IsEnabled = false;

            var colorBorder = FindVisualChildByName<Border>(sender as DependencyObject, "RGBBorder");
            Grid colorChildren = colorBorder.Child as Grid;
            // Hides every TextBox directly inside the grid of the RGB border, leaving the sliders
            // as the only way to set the channels.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(colorChildren); i++)
            {
                var Child = VisualTreeHelper.GetChild(colorChildren, i) as TextBox;
                if (Child != null)
                {
                    Child.Visibility = Visibility.Collapsed;
                }
            }

            // The style is read from the application resources, and all three channel sliders get
            // it.
            var sliderStyle = (Style)System.Windows.Application.Current.Resources["HorizontalSliderWithTextThumb"];
            var rSlider = FindVisualChildByName<Slider>(sender as DependencyObject, "PART_RSlider");
            var gSlider = FindVisualChildByName<Slider>(sender as DependencyObject, "PART_GSlider");
            var bSlider = FindVisualChildByName<Slider>(sender as DependencyObject, "PART_BSlider");
            rSlider.Style = sliderStyle;
            gSlider.Style = sliderStyle;
            bSlider.Style = sliderStyle;
        }
        /// <summary>
        /// Restyles the drop-down popup of a Xceed ColorPicker: it recolours the popup border,
        /// hides the colour mode button and the separators, and hooks the embedded ColorCanvas so
        /// that Palette_ColorCanvas_OnLoaded can style it after its own template loads.
        /// </summary>
        private void Palette_ColorPicker_OnLoaded(object sender, RoutedEventArgs e)
        {
            e.Handled = true;

            var colorPopUp = FindVisualChildByName<Popup>(sender as DependencyObject, "PART_ColorPickerPalettePopup");
            if (colorPopUp == null) return;

            var popupBorder = colorPopUp.Child as Border;
            popupBorder.BorderBrush = Brushes.Black;
            popupBorder.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF4C4C4C");
            var colorPopUpInnerGrid = popupBorder.Child as Grid;

            var colorModeButton = FindVisualChildByName<Button>(colorPopUpInnerGrid, "PART_ColorModeButton");
            colorModeButton.Visibility = Visibility.Collapsed;
            // Only the direct children of the popup's inner grid are checked for separators.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(colorPopUpInnerGrid); i++)
            {
                var Child = VisualTreeHelper.GetChild(colorPopUpInnerGrid, i) as Separator;
                if (Child != null)
                {
                    Child.Visibility = Visibility.Collapsed;
                }
            }

            var canvasHost = FindVisualChildByName<Grid>(colorPopUpInnerGrid, "_colorCanvasHost");
            // The first child of the canvas host grid is taken to be the ColorCanvas.
            var colorPickerColorCanvas = canvasHost.Children[0] as ColorCanvas;
            colorPickerColorCanvas.Loaded += Palette_ColorCanvas_OnLoaded;
        }

        /// <summary>
        /// Sends only the index of the edited palette entry to Connection.UpdatePalette; it is
        /// ignored while the palette is being rebound.
        /// </summary>
        private void Palette_OnModified(object sender, SettingModifiedEventArgs e)
        {
            if (!Palette_ProcessEvents) return;
            if (Connection != null)
            {
                Connection.UpdatePalette(e.Index);
            }
        }

        private void Palette_Button_Lock_OnClick(object sender, RoutedEventArgs e)
        {
            Palette_LockChange();
        }

        /// <summary>
        /// Toggles the lock, swaps the lock image, and enables the Default button only while the
        /// palette is unlocked.
        /// </summary>
        private void Palette_LockChange()
        {
            Palette_IsLocked = !Palette_IsLocked;
            TabPalettePresetsDefaultLock.Source = Palette_IsLocked ? ImageLockClosed : ImageLockOpen;
            TabPalettePresetsDefaultButton.IsEnabled = !Palette_IsLocked;
        }

        /// <summary>
        /// Because the Default button is enabled only while the palette is unlocked, the first call
        /// here locks it again. The reset then runs with palette forwarding off, so any Modified
        /// events raised during PaletteSetDefaut are ignored by Palette_OnModified.
        /// </summary>
        private void Palette_Button_Default_OnClick(object sender, RoutedEventArgs e)
        {
            Palette_LockChange();

            if (!Palette_ProcessEvents) return;
            if (Connection != null)
            {
                Palette_ProcessEvents = false;
                Connection.PaletteSetDefaut();
                Palette_ProcessEvents = true;
            }
        }
        #endregion

        #region TabPip Methods
        /// <summary>
        /// Groups the controls of each PiP window into a PipWindow, one per window number, so the
        /// handlers can find a window's index by comparing the sender with the entries of
        /// PipWindows. The loops below read PipWindows up to PipCanvas.TotalWindows, so the list
        /// must have at least that many entries.
        /// </summary>
        private void Tab_Pip_Init()
        {
            PipWindows.Add(new PipWindow(
                    PipEnabled1,
                    PipInputLabel1,
                    PipInput1,
                    PipBorder1,
                    PipBorderWidth1,
                    PipColorLabel1,
                    PipBorderColor1,
                    PipLocked1,
                    PipGrid1,
                    PipTitle1,
                    PipCrop1
                    ));
            PipWindows.Add(new PipWindow(
                    PipEnabled2,
                    PipInputLabel2,
                    PipInput2,
                    PipBorder2,
                    PipBorderWidth2,
                    PipColorLabel2,
                    PipBorderColor2,
                    PipLocked2,
                    PipGrid2,
                    PipTitle2,
                    PipCrop2
                    ));
            PipWindows.Add(new PipWindow(
                    PipEnabled3,
                    PipInputLabel3,
                    PipInput3,
                    PipBorder3,
                    PipBorderWidth3,
                    PipColorLabel3,
                    PipBorderColor3,
                    PipLocked3,
                    PipGrid3,
                    PipTitle3,
                    PipCrop3
                    ));
            PipWindows.Add(new PipWindow(
                    PipEnabled4,
                    PipInputLabel4,
                    PipInput4,
                    PipBorder4,
                    PipBorderWidth4,
                    PipColorLabel4,
                    PipBorderColor4,
                    PipLocked4,
                    PipGrid4,
                    PipTitle4,
                    PipCrop4
                    ));

            // The background combo box uses the item list, whose entries
            // Pip_EnableBackgroundSelection enables and disables one by one; the window input
            // boxes use the plain list of names.
            ComboBoxPipBackground.ItemsSource = InputsListPiPBackgroundItems;
            for (int i = 0; i < PipCanvas.TotalWindows; i++)
            {
                PipWindows[i].Input.ItemsSource = InputsListPiPBackgroundNames;
            }

            // The canvas is initialised before its events are subscribed.
            CanvasPiP.Initialize();
            CanvasPiP.ResizeMoveComplete += Pip_OnResizeMoveCompleted;
            CanvasPiP.ActiveChanged += Pip_OnActiveChanged;
            CanvasPiP.Unlocked += Pip_OnUnlocked;
        }

        /// <summary>
        /// Refreshes the visibility of each window's controls and binds its border colour list to
        /// the palette, then loads the selected PiP through Pip_SelectNo once forwarding is back
        /// on.
        /// </summary>
        private void Tab_Pip_Update()
        {
            if (Connection == null) return;

            Pip_ProcessEvents = false;
            for (int i = 0; i < PipCanvas.TotalWindows; i++)
            {
                Pip_ShowWindowControls(i);
                PipWindows[i].BorderColor.ItemsSource = Connection.Palette;
            }
            Pip_ProcessEvents = true;
            Pip_SelectNo();
        }

        /// <summary>
        /// Controls are shown only when the window is enabled; border width and colour also need
        /// the border checkbox, and crop also needs the window to be unlocked. Hidden is used
        /// instead of Collapsed, so the controls keep their layout space.
        /// </summary>
        private void Pip_ShowWindowControls(int index)
        {
            bool visible = PipWindows[index].Enabled.IsChecked == true;
            PipWindows[index].InputLabel.Visibility = visible ? Visibility.Visible : Visibility.Hidden;
            PipWindows[index].Input.Visibility = visible ? Visibility.Visible : Visibility.Hidden;
            PipWindows[index].Border.Visibility = visible ? Visibility.Visible : Visibility.Hidden;
            bool borderVisible = visible && PipWindows[index].Border.IsChecked == true;
            PipWindows[index].BorderWidth.Visibility = borderVisible ? Visibility.Visible : Visibility.Hidden;
            PipWindows[index].BorderColorLabel.Visibility = borderVisible ? Visibility.Visible : Visibility.Hidden;
            PipWindows[index].BorderColor.Visibility = borderVisible ? Visibility.Visible : Visibility.Hidden;
            PipWindows[index].Locked.Visibility = visible ? Visibility.Visible : Visibility.Hidden;
            PipWindows[index].Locked.Source = CanvasPiP.GetLocked(index) ? ImageLockClosed : ImageLockOpen;
            PipWindows[index].Crop.Visibility = visible && !CanvasPiP.GetLocked(index) ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        /// Loads the PiP chosen in ComboBoxPipNo: its preset number, enabled state and background.
        /// Then it refreshes which backgrounds may be picked and loads the preset's layout.
        /// PipIndex is set first because the two calls at the end read it.
        /// </summary>
        private void Pip_SelectNo()
        {
            if (Connection == null) return;
            Pip_ProcessEvents = false;
            PipIndex = ComboBoxPipNo.SelectedIndex;
            PipPresetIndex = Connection.PipControls[PipIndex].PresetNo;
            ComboBoxPipPreset.SelectedIndex = PipPresetIndex;
            PipEnableCheckBox.IsChecked = Connection.PipControls[PipIndex].Enabled;
            ComboBoxPipBackground.SelectedValue = Connection.PipControls[PipIndex].Background;
            Pip_ProcessEvents = true;
            Pip_EnableBackgroundSelection();
            // Pip_SelectPreset runs after forwarding is turned back on here, and then switches it
            // off again for its own work.
            Pip_SelectPreset();
        }

        /// <summary>
        /// Lays out the canvas from the current preset and copies each window's visibility, input,
        /// border width, border colour and crop state into its controls. Every window is locked
        /// after loading, so nothing can be dragged until the user unlocks it.
        /// </summary>
        private void Pip_SelectPreset()
        {
            if (Connection == null) return;
            Pip_ProcessEvents = false;

            bool presetExist = CanvasPiP.LayoutFromPreset(Connection.PipControls[PipIndex].Presets[PipPresetIndex]);
            for (int i = 0; i < PipCanvas.TotalWindows; i++)
            {
                PipWindows[i].Enabled.IsChecked = CanvasPiP.GetVisible(i);
                PipWindows[i].Input.SelectedValue = Connection.PipControls[PipIndex].Presets[PipPresetIndex].Windows[i].Input;
                // A border width of 0 means no border. The slider keeps its last value when the
                // width is 0, so turning the border on again shows a non-zero value.
                PipWindows[i].Border.IsChecked = Connection.PipControls[PipIndex].Presets[PipPresetIndex].Windows[i].BorderWidth > 0;
                if (Connection.PipControls[PipIndex].Presets[PipPresetIndex].Windows[i].BorderWidth > 0)
                {
                    PipWindows[i].BorderWidth.Value = Connection.PipControls[PipIndex].Presets[PipPresetIndex].Windows[i].BorderWidth;
                }
                PipWindows[i].BorderColor.SelectedIndex = Connection.PipControls[PipIndex].Presets[PipPresetIndex].Windows[i].BorderPaletteIndex;
                PipWindows[i].Crop.IsChecked = CanvasPiP.IsCropped(i);
                CanvasPiP.SetLocked(i, true);
                Pip_ShowWindowControls(i);
            }

            TextPipPreciseControlInfo.Visibility = Visibility.Hidden;
            Pip_ProcessEvents = true;
            // When LayoutFromPreset returns false, the preset is sent to Connection once the
            // controls have been filled.
            if (!presetExist)
                Connection.UpdatePipPreset(PipIndex, PipPresetIndex);
        }

        /// <summary>
        /// With PiP 0 and 1, a background item is disabled only when the other PiP is enabled and
        /// already uses that background. For example, if PiP 1 is enabled with background 2, item 2
        /// is greyed out while PiP 0 is being edited. The item's position is taken as the
        /// background value.
        /// </summary>
        private void Pip_EnableBackgroundSelection()
        {
            int otherPipNo = (PipIndex == 0) ? 1 : 0;
            for (int i = 0; i < InputsListPiPBackgroundItems.Count; i++)
            {
                InputsListPiPBackgroundItems[i].IsEnabled = !Connection.PipControls[otherPipNo].Enabled || !(Connection.PipControls[otherPipNo].Background == i);
            }
        }

        private void Pip_ComboBox_PipNo_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Pip_SelectNo();
        }

        /// <summary>
        /// A null check state counts as false.
        /// </summary>
        private void Pip_CheckBox_ControlsEnable_OnClick(object sender, RoutedEventArgs e)
        {
            if (Connection == null || !Pip_ProcessEvents) return;
            Connection.PipControls[PipIndex].Enabled = PipEnableCheckBox.IsChecked.GetValueOrDefault();
            Connection.UpdatePipControls(PipIndex);
        }

        /// <summary>
        /// Chooses the selected PiP's background. A background held by the other PiP is refused
        /// while that PiP is enabled, and the selection goes back to the current value. If the
        /// other PiP is disabled, the two swap: with this PiP on 1 and the other on 3, choosing 3
        /// gives this PiP 3 and the other 1, and both are sent.
        /// </summary>
        private void Pip_ComboBox_Background_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Connection == null || !Pip_ProcessEvents) return;

            int backgroundValue = System.Convert.ToInt32(ComboBoxPipBackground.SelectedValue);
            int otherPipNo = (PipIndex == 0) ? 1 : 0;
            if (backgroundValue == Connection.PipControls[otherPipNo].Background)
            {
                if (Connection.PipControls[otherPipNo].Enabled)
                {
                    ComboBoxPipBackground.SelectedValue = Connection.PipControls[PipIndex].Background;
                    return;
                }
                else
                {
                    Connection.PipControls[otherPipNo].Background = Connection.PipControls[PipIndex].Background;
                    Connection.PipControls[PipIndex].Background = backgroundValue;
                    Connection.UpdatePipControls(PipIndex);
                    Connection.UpdatePipControls(otherPipNo);
                }
            }
            else
            {
                Connection.PipControls[PipIndex].Background = backgroundValue;
                Connection.UpdatePipControls(PipIndex);
            }
        }

        /// <summary>
        /// Stores and sends the new preset number, then reloads the canvas and window controls from
        /// that preset.
        /// </summary>
        private void Pip_ComboBox_Preset_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Connection == null || !Pip_ProcessEvents) return;
            PipPresetIndex = ComboBoxPipPreset.SelectedIndex;
            Connection.PipControls[PipIndex].PresetNo = PipPresetIndex;
            Connection.UpdatePipControls(PipIndex);
            Pip_SelectPreset();
        }

        /// <summary>
        /// Shows or hides the window whose checkbox was clicked. The canvas may refuse a change; if
        /// its visibility does not match the box afterwards, the box is unchecked and nothing is
        /// sent. Otherwise the canvas layout is written back into the preset, a newly shown window
        /// becomes active, and the preset is sent.
        /// </summary>
        private void Pip_CheckBox_WindowEnable_OnClick(object sender, RoutedEventArgs e)
        {
            if (Connection == null || !Pip_ProcessEvents) return;
            var btn = (CheckBox)sender;
            for (int i = 0; i < PipCanvas.TotalWindows; i++)
            {
                if (btn == PipWindows[i].Enabled)
                {
                    var check = btn.IsChecked == true;
                    CanvasPiP.SetVisible(i, check);
                    if (CanvasPiP.GetVisible(i) != btn.IsChecked)
                    {
                        btn.IsChecked = false;
                        return;
                    }
                    CanvasPiP.LayoutToPreset(Connection.PipControls[PipIndex].Presets[PipPresetIndex]);
                    Pip_ShowWindowControls(i);
                    PipWindows[i].Crop.IsChecked = CanvasPiP.IsCropped(i);
                    if (check)
                        CanvasPiP.ActiveWindowIndex = i;
                    Connection.UpdatePipPreset(PipIndex, PipPresetIndex);
                    break;
                }
            }
        }

        /// <summary>
        /// Locking a window also clears the active window (-1), so no window stays selected for
        /// dragging.
        /// </summary>
        private void Pip_Button_LockedChanged(int index, bool locked)
        {
            CanvasPiP.SetLocked(index, locked);
            if (locked) CanvasPiP.ActiveWindowIndex = -1;
            Pip_ShowWindowControls(index);
        }

        /// <summary>
        /// The lock control is an Image, so the sender is matched against each window's Locked
        /// image and the lock state of that window is toggled.
        /// </summary>
        private void Pip_Button_Locked_OnClick(object sender, RoutedEventArgs e)
        {
            if (Connection == null || !Pip_ProcessEvents) return;
            var btn = (Image)sender;
            for (int i = 0; i < PipCanvas.TotalWindows; i++)
            {
                if (btn == PipWindows[i].Locked)
                {
                    Pip_Button_LockedChanged(i, !CanvasPiP.GetLocked(i));
                    break;
                }
            }
        }

        /// <summary>
        /// Keeps the lock image and the crop control in step when the canvas itself unlocks a
        /// window.
        /// </summary>
        private void Pip_OnUnlocked(object sender, PipCanvas.PiPWindowEventArgs e)
        {
            if (Connection == null || !Pip_ProcessEvents) return;
            Pip_Button_LockedChanged(e.Index, false);
        }

        /// <summary>
        /// Turning the border on restores BorderWidthPrev when it is above 0, otherwise a width of
        /// 3; turning it off saves the width into BorderWidthPrev and sets it to 0. For example,
        /// width 5 off gives Prev 5 and width 0, and on again gives width 5.
        /// </summary>
        private void Pip_CheckBox_Border_OnClick(object sender, RoutedEventArgs e)
        {
            if (Connection == null || !Pip_ProcessEvents) return;
            var btn = (CheckBox)sender;
            for (int i = 0; i < PipCanvas.TotalWindows; i++)
            {
                if (btn == PipWindows[i].Border)
                {
                    if (btn.IsChecked == true)
                    {
                        if (Connection.PipControls[PipIndex].Presets[PipPresetIndex].Windows[i].BorderWidthPrev > 0)
                            Connection.PipControls[PipIndex].Presets[PipPresetIndex].Windows[i].BorderWidth = Connection.PipControls[PipIndex].Presets[PipPresetIndex].Windows[i].BorderWidthPrev;
                        else
                            Connection.PipControls[PipIndex].Presets[PipPresetIndex].Windows[i].BorderWidth = 3;
                        // If this changes the slider's value,
                        // Pip_Slider_BorderWidth_OnValueChanged also runs and writes the same
                        // width into the preset.
                        PipWindows[i].BorderWidth.Value = Connection.PipControls[PipIndex].Presets[PipPresetIndex].Windows[i].BorderWidth;
                    }
                    else
                    {
                        Connection.PipControls[PipIndex].Presets[PipPresetIndex].Windows[i].BorderWidthPrev = Connection.PipControls[PipIndex].Presets[PipPresetIndex].Windows[i].BorderWidth;
                        Connection.PipControls[PipIndex].Presets[PipPresetIndex].Windows[i].BorderWidth = 0;
                    }
                    Connection.UpdatePipPreset(PipIndex, PipPresetIndex);
                    Pip_ShowWindowControls(i);
                    break;
                }
            }
        }

        /// <summary>
        /// Passes the crop state of the clicked window's checkbox to the canvas, with a null state
        /// counting as false.
        /// </summary>
        private void Pip_CheckBox_Crop_OnClick(object sender, RoutedEventArgs e)
        {
            if (Connection == null || !Pip_ProcessEvents) return;
            var btn = (CheckBox)sender;
            for (int i = 0; i < PipCanvas.TotalWindows; i++)
            {
                if (btn == PipWindows[i].Crop)
                {
                    CanvasPiP.SetCrop(i, btn.IsChecked ?? false);
                    break;
                }
            }
        }

        /// <summary>
        /// The selected value of the input box is converted to an int and stored as the window's
        /// input in the current preset, which is then sent.
        /// </summary>
        private void Pip_ComboBox_Input_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Connection == null || !Pip_ProcessEvents) return;
            var comboBox = (ComboBox)sender;
            for (int i = 0; i < PipCanvas.TotalWindows; i++)
            {
                if (comboBox == PipWindows[i].Input)
                {
                    Connection.PipControls[PipIndex].Presets[PipPresetIndex].Windows[i].Input = System.Convert.ToInt32(comboBox.SelectedValue);
                    Connection.UpdatePipPreset(PipIndex, PipPresetIndex);
                    break;
                }
            }
        }


        /// <summary>
        /// Convert.ToInt32 rounds a double to the nearest integer, with halves going to the even
        /// number, so 2.5 becomes 2 and 3.5 becomes 4.
        /// </summary>
        private void Pip_Slider_BorderWidth_OnValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (Connection == null || !Pip_ProcessEvents) return;
            var slider = (Slider)sender;
            for (int i = 0; i < PipCanvas.TotalWindows; i++)
            {
                if (slider == PipWindows[i].BorderWidth)
                {
                    Connection.PipControls[PipIndex].Presets[PipPresetIndex].Windows[i].BorderWidth = Convert.ToInt32(e.NewValue);
                    Connection.UpdatePipPreset(PipIndex, PipPresetIndex);
                    break;
                }
            }
        }

        private void Pip_ComboBox_BorderColor_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Connection == null || !Pip_ProcessEvents) return;
            var comboBox = (ComboBox)sender;
            for (int i = 0; i < PipCanvas.TotalWindows; i++)
            {
                if (comboBox == PipWindows[i].BorderColor)
                {
                    // The colour is stored as a position in the palette, which works because this
                    // combo box is bound to Connection.Palette.
                    Connection.PipControls[PipIndex].Presets[PipPresetIndex].Windows[i].BorderPaletteIndex = comboBox.SelectedIndex;
                    Connection.UpdatePipPreset(PipIndex, PipPresetIndex);
                    break;
                }
            }
        }

        /// <summary>
        /// After a drag or resize, the canvas layout is copied into the current preset and sent. If
        /// the canvas now reports the window as cropped while its checkbox is unchecked, crop is
        /// switched on and the box is checked to match.
        /// </summary>
        private void Pip_OnResizeMoveCompleted(object sender, PipCanvas.PiPWindowEventArgs e)
        {
            if (Connection == null || !Pip_ProcessEvents) return;
            CanvasPiP.LayoutToPreset(Connection.PipControls[PipIndex].Presets[PipPresetIndex]);
            Connection.UpdatePipPreset(PipIndex, PipPresetIndex);
            if (PipWindows[e.Index].Crop.IsChecked == false && CanvasPiP.IsCropped(e.Index))
            {
                CanvasPiP.SetCrop(e.Index, true);
                PipWindows[e.Index].Crop.IsChecked = true;
            }
        }

        /// <summary>
        /// Highlights the box and title of the active window and resets the others to black; an
        /// index of -1 means no window is active and hides the precise control hint.
        /// </summary>
        private void Pip_OnActiveChanged(object sender, PipCanvas.PiPWindowEventArgs e)
        {
            if (Connection == null) return;
            for (int i = 0; i < PipCanvas.TotalWindows; i++)
            {
                PipWindows[i].Box.Background = (e.Index == i) ? PipSelectedBoxBrush : Brushes.Black;
                PipWindows[i].Title.Background = (e.Index == i) ? Brushes.DimGray : Brushes.Black;
            }

            TextPipPreciseControlInfo.Visibility = (e.Index != -1) ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        /// Export runs only while PiP forwarding is on.
        /// </summary>
        private void Pip_Button_Export_OnClick(object sender, RoutedEventArgs e)
        {
            if (Connection == null || !Pip_ProcessEvents) return;
            Connection.ExportPip();
        }
        #endregion

    }
}
