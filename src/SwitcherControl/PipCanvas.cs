using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using SwitcherConnection;

namespace SwitcherControl
{
    /// <summary>
    /// Layout editor of the four windows of a picture-in-picture preset, drawn over the frame in
    /// the same frame space as LogoCanvas. A selected window is moved by dragging it and resized by
    /// dragging its bottom-right corner; the arrow keys move it one step, Shift+arrows resize it.
    /// A window that reaches past the frame is cropped there by the switcher.
    /// </summary>
    class PipCanvas : Canvas
    {
        /// <summary>
        /// Frame-space constants in full-HD pixels. Positions and sizes stay on the 8-pixel grid.
        /// </summary>
        public const int TotalWindows = 4;
        public const int ScreenWidth = 1920;
        public const int ScreenHeight = 1080;
        public const int WindowPositionStepX = 8;
        public const int WindowPositionStepY = 8;
        public const int WindowMinWidth = 128;
        public const int WindowMinHeight = 72;

        /// <summary>
        /// Size in canvas pixels of the corner that resizes a window instead of moving it.
        /// </summary>
        private const double ResizeCornerSize = 10;

        /// <summary>
        /// Element i holds the window labelled i+1; later windows draw on top of earlier ones.
        /// </summary>
        private TrackableRect[] rectWindow = new TrackableRect[TotalWindows];

        public PipCanvas()
            : base()
        {
            ClipToBounds = true;
            Background = Brushes.Transparent;
            Focusable = true;
            FocusVisualStyle = null;

            for (int i = 0; i < TotalWindows; i++)
            {
                rectWindow[i] = new TrackableRect(this, i + 1);
            }

            SetDefaultLayout();

            PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
            PreviewMouseLeftButtonUp += OnPreviewMouseLeftButtonUp;
            PreviewMouseMove += OnPreviewMouseMove;
            PreviewKeyDown += OnPreviewKeyDown;
            MouseLeave += OnMouseLeave;
        }

        double _scaleX;
        double _scaleY;

        /// <summary>
        /// Must run after Width and Height are set, as for LogoCanvas.
        /// </summary>
        public void Initialize()
        {
            _scaleX = Width / ScreenWidth;
            _scaleY = Height / ScreenHeight;

            for (int i = 0; i < TotalWindows; i++)
            {
                rectWindow[i].UpdatePosition();
            }
        }

        /// <summary>
        /// Four quarter-size windows near the corners; only the first one shown.
        /// </summary>
        private void SetDefaultLayout()
        {
            for (int i = 0; i < TotalWindows; i++)
            {
                rectWindow[i].Rect = new System.Drawing.Rectangle(i % 2 == 0 ? 64 : 1344, i < 2 ? 64 : 728, 512, 288);
                rectWindow[i].IsVisible = i == 0;
                rectWindow[i].IsCropped = false;
            }
        }

        #region Window state

        private int _ActiveIndex = -1;

        /// <summary>
        /// The selected window, -1 for none. Every change raises ActiveChanged.
        /// </summary>
        public int ActiveWindowIndex
        {
            get
            {
                return _ActiveIndex;
            }

            set
            {
                if (_ActiveIndex != value)
                {
                    _ActiveIndex = value;
                    for (int i = 0; i < TotalWindows; i++)
                    {
                        rectWindow[i].IsActive = i == _ActiveIndex;
                    }
                    OnActiveChanged(new PiPWindowEventArgs(_ActiveIndex));
                }
            }
        }

        public bool GetLocked(int index)
        {
            return rectWindow[index].IsLocked;
        }

        /// <summary>
        /// A locked window cannot be selected or changed with the mouse; locking the selected
        /// window clears the selection.
        /// </summary>
        public void SetLocked(int index, bool locked)
        {
            rectWindow[index].IsLocked = locked;
            if (locked && index == _ActiveIndex)
            {
                ActiveWindowIndex = -1;
            }
        }

        public bool GetVisible(int index)
        {
            return rectWindow[index].IsVisible;
        }

        /// <summary>
        /// A window that is shown is unlocked, so it can be placed straight away; a hidden window
        /// loses the selection.
        /// </summary>
        public void SetVisible(int index, bool visible)
        {
            rectWindow[index].IsVisible = visible;
            if (visible)
            {
                rectWindow[index].IsLocked = false;
            }
            else if (index == _ActiveIndex)
            {
                ActiveWindowIndex = -1;
            }
        }

        public bool IsCropped(int index)
        {
            return rectWindow[index].IsCropped;
        }

        /// <summary>
        /// Turning crop off brings the window back inside the frame. A change raises
        /// ResizeMoveComplete, so the layout is sent to the switcher.
        /// </summary>
        public void SetCrop(int index, bool crop)
        {
            if (rectWindow[index].IsCropped == crop) return;

            rectWindow[index].IsCropped = crop;
            if (!crop)
            {
                System.Drawing.Rectangle rect = rectWindow[index].Rect;
                rect.X = Math.Max(0, Math.Min(rect.X, ScreenWidth - rect.Width));
                rect.Y = Math.Max(0, Math.Min(rect.Y, ScreenHeight - rect.Height));
                rectWindow[index].Rect = rect;
            }
            OnResizeMoveComplete(new PiPWindowEventArgs(index));
        }

        /// <summary>
        /// Checks a frame-space window against the grid, the size limits and the frame: at least the
        /// minimum window size of it stays inside the frame.
        /// </summary>
        private static bool RectValid(System.Drawing.Rectangle rect)
        {
            return rect.X % WindowPositionStepX == 0 && rect.Y % WindowPositionStepY == 0 &&
                   rect.Width % WindowPositionStepX == 0 && rect.Height % WindowPositionStepY == 0 &&
                   rect.Width >= WindowMinWidth && rect.Width <= ScreenWidth &&
                   rect.Height >= WindowMinHeight && rect.Height <= ScreenHeight &&
                   rect.Right >= WindowMinWidth && rect.X <= ScreenWidth - WindowMinWidth &&
                   rect.Bottom >= WindowMinHeight && rect.Y <= ScreenHeight - WindowMinHeight;
        }

        private static bool RectInsideFrame(System.Drawing.Rectangle rect)
        {
            return rect.X >= 0 && rect.Y >= 0 && rect.Right <= ScreenWidth && rect.Bottom <= ScreenHeight;
        }

        #endregion

        #region Presets

        /// <summary>
        /// Takes the window layout of a preset. A preset with no valid layout (a fresh one holds
        /// zero sizes) gets the default layout written into it and false is returned. The
        /// selection is cleared in either case.
        /// </summary>
        public bool LayoutFromPreset(PipPreset preset)
        {
            bool isValidLayout = true;

            for (int i = 0; i < TotalWindows; i++)
            {
                PipPresetWindow window = preset.Windows[i];
                rectWindow[i].Rect = new System.Drawing.Rectangle(window.PosX, window.PosY, window.Width, window.Height);
                rectWindow[i].IsVisible = window.Visible;
                rectWindow[i].IsCropped = window.Crop;
                isValidLayout &= RectValid(rectWindow[i].Rect);
            }

            if (!isValidLayout)
            {
                SetDefaultLayout();
                LayoutToPreset(preset);
            }

            ActiveWindowIndex = -1;

            return isValidLayout;
        }

        public void LayoutToPreset(PipPreset preset)
        {
            for (int i = 0; i < TotalWindows; i++)
            {
                PipPresetWindow window = preset.Windows[i];
                window.Visible = rectWindow[i].IsVisible;
                window.PosX = rectWindow[i].Rect.X;
                window.PosY = rectWindow[i].Rect.Y;
                window.Width = rectWindow[i].Rect.Width;
                window.Height = rectWindow[i].Rect.Height;
                window.Crop = rectWindow[i].IsCropped;
            }
        }

        #endregion

        #region Events

        public class PiPWindowEventArgs : EventArgs
        {
            public readonly int Index;
            public PiPWindowEventArgs(int argIndex)
            {
                Index = argIndex;
            }
        }

        /// <summary>
        /// A window was moved or resized by the user, or its crop changed.
        /// </summary>
        public event EventHandler<PiPWindowEventArgs> ResizeMoveComplete;

        /// <summary>
        /// The selection changed; Index is -1 when no window is selected.
        /// </summary>
        public event EventHandler<PiPWindowEventArgs> ActiveChanged;

        /// <summary>
        /// The user asked to unlock a window by double-clicking it; the handler decides with
        /// SetLocked.
        /// </summary>
        public event EventHandler<PiPWindowEventArgs> Unlocked;

        protected void OnResizeMoveComplete(PiPWindowEventArgs e)
        {
            if (ResizeMoveComplete != null)
            {
                ResizeMoveComplete(this, e);
            }
        }

        protected void OnActiveChanged(PiPWindowEventArgs e)
        {
            if (ActiveChanged != null)
            {
                ActiveChanged(this, e);
            }
        }

        protected void OnUnlocked(PiPWindowEventArgs e)
        {
            if (Unlocked != null)
            {
                Unlocked(this, e);
            }
        }

        #endregion

        #region Mouse and keys

        /// <summary>
        /// Frame-to-canvas scale conversion; frame space is fixed at 1920x1080.
        /// </summary>
        protected double Absolute2ScreenX(int X) { return X * _scaleX; }
        protected double Absolute2ScreenY(int Y) { return Y * _scaleY; }

        protected int Screen2AbsoluteX(double X) { return Convert.ToInt32(X / _scaleX); }
        protected int Screen2AbsoluteY(double Y) { return Convert.ToInt32(Y / _scaleY); }

        public void OnMouseLeave(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// A click inside the selected window starts a move, or a resize at its corner. Elsewhere
        /// the topmost shown window under the mouse is selected, or none; a locked window is only
        /// offered for unlocking, by a double click.
        /// </summary>
        public void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Point mousePosition = e.GetPosition(this);
            Focus();

            if (_ActiveIndex != -1 && rectWindow[_ActiveIndex].HitTest(mousePosition))
            {
                StartMove(mousePosition);
            }
            else
            {
                int index = -1;
                for (int i = TotalWindows - 1; i >= 0; i--)
                {
                    if (rectWindow[i].IsVisible && rectWindow[i].HitTest(mousePosition))
                    {
                        index = i;
                        break;
                    }
                }

                if (index != -1 && rectWindow[index].IsLocked)
                {
                    if (e.ClickCount == 2)
                    {
                        OnUnlocked(new PiPWindowEventArgs(index));
                    }
                    if (rectWindow[index].IsLocked)
                    {
                        index = -1;
                    }
                }

                ActiveWindowIndex = index;
            }

            e.Handled = true;
        }

        private bool _isMove = false;
        private bool _isResize = false;
        private bool _IsChanged;
        private Point _MoveOrigin;
        private System.Drawing.Rectangle _MoveOriginalRect;

        private void StartMove(Point mousePosition)
        {
            _MoveOrigin = mousePosition;
            _isMove = true;
            _isResize = rectWindow[_ActiveIndex].HitTestCorner(mousePosition);
            _IsChanged = false;

            _MoveOriginalRect = rectWindow[_ActiveIndex].Rect;
            rectWindow[_ActiveIndex].IsChanging = true;

            CaptureMouse();
            SetCursor(mousePosition);
        }

        private void SetCursor(Point mousePosition)
        {
            if (rectWindow[_ActiveIndex].HitTestCorner(mousePosition))
            {
                Mouse.OverrideCursor = Cursors.SizeNWSE;
            }
            else if (rectWindow[_ActiveIndex].HitTest(mousePosition))
            {
                Mouse.OverrideCursor = Cursors.SizeAll;
            }
            else
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// A window that now reaches past the frame is marked cropped before ResizeMoveComplete.
        /// </summary>
        private void CompleteChange()
        {
            if (!RectInsideFrame(rectWindow[_ActiveIndex].Rect))
            {
                rectWindow[_ActiveIndex].IsCropped = true;
            }
            OnResizeMoveComplete(new PiPWindowEventArgs(_ActiveIndex));
        }

        public void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_isMove)
            {
                _isMove = false;

                rectWindow[_ActiveIndex].IsChanging = false;
                Mouse.Capture(null);

                if (_IsChanged)
                {
                    CompleteChange();
                }

                e.Handled = true;
            }
        }

        /// <summary>
        /// The window at the start of the drag, moved (or grown at its bottom-right corner) by the
        /// given frame-space offset.
        /// </summary>
        private System.Drawing.Rectangle ShiftedRect(System.Drawing.Rectangle rect, bool resize, int deltaX, int deltaY)
        {
            if (resize)
            {
                rect.Width += deltaX;
                rect.Height += deltaY;
            }
            else
            {
                rect.Offset(deltaX, deltaY);
            }
            return rect;
        }

        /// <summary>
        /// As in LogoCanvas, the offsets are searched from the full drag distance toward zero, Y
        /// outer and X inner, so only grid offsets pass and the window snaps to the grid while
        /// keeping as much of the travel as it can.
        /// </summary>
        public void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            Point mousePosition = e.GetPosition(this);

            if (_isMove)
            {
                int absX = Screen2AbsoluteX(mousePosition.X - _MoveOrigin.X);
                int absY = Screen2AbsoluteY(mousePosition.Y - _MoveOrigin.Y);

                if (absX == 0 && absY == 0)
                {
                    return;
                }

                System.Drawing.Rectangle newRect = rectWindow[_ActiveIndex].Rect;
                bool rectFound = false;

                for (int absDeltaY = Math.Abs(absY); absDeltaY >= 0 && !rectFound; absDeltaY--)
                {
                    for (int absDeltaX = Math.Abs(absX); absDeltaX >= 0; absDeltaX--)
                    {
                        if (absDeltaX == 0 && absDeltaY == 0)
                        {
                            continue;
                        }

                        System.Drawing.Rectangle testRect = ShiftedRect(_MoveOriginalRect, _isResize,
                            absDeltaX * Math.Sign(absX), absDeltaY * Math.Sign(absY));

                        if (RectValid(testRect))
                        {
                            newRect = testRect;
                            rectFound = true;
                            break;
                        }
                    }
                }

                if (!newRect.Equals(rectWindow[_ActiveIndex].Rect))
                {
                    rectWindow[_ActiveIndex].Rect = newRect;
                    _IsChanged = true;
                }
            }
            else if (Cursor != Cursors.Wait && _ActiveIndex != -1 && e.LeftButton == MouseButtonState.Released)
            {
                SetCursor(mousePosition);
            }
        }

        /// <summary>
        /// Precise control of the selected window: an arrow key moves it one grid step, with Shift
        /// it resizes it by one step.
        /// </summary>
        public void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (_ActiveIndex == -1 || _isMove) return;

            int deltaX = e.Key == Key.Left ? -WindowPositionStepX : e.Key == Key.Right ? WindowPositionStepX : 0;
            int deltaY = e.Key == Key.Up ? -WindowPositionStepY : e.Key == Key.Down ? WindowPositionStepY : 0;
            if (deltaX == 0 && deltaY == 0) return;

            System.Drawing.Rectangle testRect = ShiftedRect(rectWindow[_ActiveIndex].Rect,
                (Keyboard.Modifiers & ModifierKeys.Shift) != 0, deltaX, deltaY);
            if (RectValid(testRect))
            {
                rectWindow[_ActiveIndex].Rect = testRect;
                CompleteChange();
            }

            e.Handled = true;
        }

        #endregion

        /// <summary>
        /// One window as drawn on the canvas: a rectangle with its number over it.
        /// </summary>
        private class TrackableRect
        {
            private System.Drawing.Rectangle _rect;
            public System.Drawing.Rectangle Rect
            {
                get
                {
                    return _rect;
                }
                set
                {
                    if (!_rect.Equals(value))
                    {
                        _rect = value;
                        UpdatePosition();
                    }
                }
            }

            private bool _IsActive;
            public bool IsActive
            {
                get { return _IsActive; }
                set { _IsActive = value; UpdateMode(); }
            }

            private bool _IsChanging; // being moved or resized
            public bool IsChanging
            {
                get { return _IsChanging; }
                set { _IsChanging = value; UpdateMode(); }
            }

            private bool _IsLocked;
            public bool IsLocked
            {
                get { return _IsLocked; }
                set { _IsLocked = value; UpdateMode(); }
            }

            private bool _IsVisible;
            public bool IsVisible
            {
                get { return _IsVisible; }
                set { _IsVisible = value; UpdateMode(); }
            }

            public bool IsCropped;

            PipCanvas _canvas;
            Rectangle _rectangle;
            Border _border;
            TextBlock _text;

            public TrackableRect(PipCanvas argCanvas, int argIndex)
            {
                _canvas = argCanvas;

                _rectangle = new Rectangle();
                _rectangle.StrokeThickness = 1;
                _rectangle.Opacity = 0.7;
                _canvas.Children.Add(_rectangle);

                _text = new TextBlock();
                _text.FontFamily = new FontFamily("Arial Black");
                _text.FontSize = 32;
                _text.Text = argIndex.ToString();
                _text.HorizontalAlignment = HorizontalAlignment.Center;
                _text.VerticalAlignment = VerticalAlignment.Center;

                _border = new Border();
                _border.Child = _text;
                _canvas.Children.Add(_border);

                UpdateMode();
            }

            /// <summary>
            /// Colours as in LogoCanvas; a locked window has a dashed outline.
            /// </summary>
            private void UpdateMode()
            {
                _rectangle.Visibility = _IsVisible ? Visibility.Visible : Visibility.Hidden;
                _border.Visibility = _rectangle.Visibility;
                _rectangle.StrokeDashArray = _IsLocked ? new DoubleCollection { 4, 2 } : null;

                if (_IsActive)
                {
                    _text.Foreground = Brushes.Ivory;
                    _rectangle.Fill = _IsChanging ? Brushes.CornflowerBlue : Brushes.SteelBlue;
                    _rectangle.Stroke = Brushes.LightSteelBlue;
                }
                else
                {
                    _rectangle.Stroke = Brushes.LightGray;
                    _rectangle.Fill = Brushes.Gray;
                    _text.Foreground = Brushes.Black;
                }
            }

            private Point _originOnCanvas;
            private Size _sizeOnCanvas;

            /// <summary>
            /// Caches the canvas-space origin and size the hit tests use; runs again when the
            /// window or the canvas scale changes.
            /// </summary>
            public void UpdatePosition()
            {
                _originOnCanvas = new Point(_canvas.Absolute2ScreenX(_rect.X), _canvas.Absolute2ScreenY(_rect.Y));
                _sizeOnCanvas = new Size(_canvas.Absolute2ScreenX(_rect.Width), _canvas.Absolute2ScreenY(_rect.Height));

                _rectangle.Width = _border.Width = _sizeOnCanvas.Width;
                _rectangle.Height = _border.Height = _sizeOnCanvas.Height;

                Canvas.SetLeft(_rectangle, _originOnCanvas.X);
                Canvas.SetTop(_rectangle, _originOnCanvas.Y);
                Canvas.SetLeft(_border, _originOnCanvas.X);
                Canvas.SetTop(_border, _originOnCanvas.Y);
            }

            public bool HitTest(Point cursor)
            {
                return ((cursor.X >= _originOnCanvas.X) &&
                        (cursor.X <= _originOnCanvas.X + _sizeOnCanvas.Width) &&
                        (cursor.Y >= _originOnCanvas.Y) &&
                        (cursor.Y <= _originOnCanvas.Y + _sizeOnCanvas.Height));
            }

            /// <summary>
            /// True inside the bottom-right corner that resizes the window.
            /// </summary>
            public bool HitTestCorner(Point cursor)
            {
                return HitTest(cursor) &&
                       cursor.X >= _originOnCanvas.X + _sizeOnCanvas.Width - ResizeCornerSize &&
                       cursor.Y >= _originOnCanvas.Y + _sizeOnCanvas.Height - ResizeCornerSize;
            }
        }
    }
}
