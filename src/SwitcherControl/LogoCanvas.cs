/*
 * Shows a scaled preview of a 1920x1080 frame in which three logo boxes can be selected and
 * dragged with the mouse. Logo positions are kept in absolute frame pixels and converted to canvas
 * units through scale factors that Initialize computes, so Width and Height must be set and
 * Initialize called before the layout or a drag is meaningful. A press selects the topmost box
 * under the pointer, or starts a drag if it lands on the already selected box. Each move snaps the
 * box to the nearest valid 8-pixel step between the pointer and the drag's start. FromSettings and
 * ToSettings convert positions to and from step units.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using SwitcherConnection;
using System.Xml.XPath;

namespace SwitcherControl
{
    /// <summary>
    /// Every position here is a top-left corner in absolute frame pixels. Canvas coordinates only
    /// come from Absolute2ScreenX/Y.
    /// </summary>
    class LogoCanvas : Canvas
    {
        public const int TotalLogo = 3;
        public const int ScreenWidth = 1920;
        public const int ScreenHeight = 1080;
        /// <summary>
        /// The margins are negative, so a logo may reach 128 px past the left and right edges and
        /// 72 px past the bottom. With the 256x128 box used by PositionValid, X may range from -128
        /// to 1792 and Y from 0 to 1024.
        /// </summary>
        public const int ScreenMarginLeft = -128;
        public const int ScreenMarginRight = -128;
        public const int ScreenMarginTop = 0;
        public const int ScreenMarginBottom = -72;
        /// <summary>
        /// Positions must be multiples of these steps, and settings store positions counted in
        /// steps.
        /// </summary>
        public const int WindowPositionStepX = 8;
        public const int WindowPositionStepY = 8;
        public const int WindowWidth = 256;
        /// <summary>
        /// WindowHeight1 draws logos 1 and 2 and is used in every bounds check. WindowHeight2 only
        /// draws the third logo while it is not animated.
        /// </summary>
        public const int WindowHeight1 = 128;
        public const int WindowHeight2 = 64;
        /// <summary>
        /// An animated logo is drawn and hit-tested at this half-frame size instead of the window
        /// size.
        /// </summary>
        public const int WindowWidthAnimated = 960;
        public const int WindowHeightAnimated = 540;

        /// <summary>
        /// Indexed from 0 here, while each TrackableRect is given its 1-based number.
        /// </summary>
        private TrackableRect[] rectLogo = new TrackableRect[TotalLogo];

        public LogoCanvas()
            : base()
        {
            // A non-null background lets WPF route mouse input to empty areas of the canvas.
            // Clipping hides the parts of logos that sit in the negative margins.
            ClipToBounds = true;
            Background = Brushes.Transparent;

            for (int i = 0; i < TotalLogo; i++)
            {
                // Each TrackableRect adds its visuals to Children as it is built, so later logos
                // render above earlier ones.
                rectLogo[i] = new TrackableRect(this, i + 1);
            }

            // The scale fields are still zero here, so the boxes are laid out at zero size until
            // Initialize runs.
            SetDefaultPosition();
            UpdateActiveState();

            PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
            PreviewMouseLeftButtonUp += OnPreviewMouseLeftButtonUp;
            PreviewMouseMove += OnPreviewMouseMove;
            MouseLeave += OnMouseLeave;
        }

        /// <summary>
        /// Canvas units per absolute pixel. They are zero until Initialize sets them.
        /// </summary>
        double _scaleX;
        double _scaleY;

        /// <summary>
        /// With a Width of 480, for example, _scaleX is 480 / 1920 = 0.25. The guides are added
        /// after the logos, so they draw above them, and each call adds another set.
        /// </summary>
        public void Initialize()
        {
            _scaleX = Width / ScreenWidth;
            _scaleY = Height / ScreenHeight;

            for (int i = 0; i < TotalLogo; i++)
            {
                rectLogo[i].UpdatePosition();
            }

            // safe area
            Rectangle rect = new System.Windows.Shapes.Rectangle();
            // A 90% safe area, centered: 96 + 1728 + 96 = 1920 and 54 + 972 + 54 = 1080.
            rect.Width = Absolute2ScreenX(1728);
            rect.Height = Absolute2ScreenY(972);
            rect.Stroke = Brushes.Gray;
            rect.Opacity = 0.5;
            SetLeft(rect, Absolute2ScreenX(96));
            SetTop(rect, Absolute2ScreenY(54));
            Children.Add(rect);

            // title safe area
            rect = new System.Windows.Shapes.Rectangle();
            // Also centered: 67 + 1786 + 67 = 1920 and 38 + 1004 + 38 = 1080.
            rect.Width = Absolute2ScreenX(1786);
            rect.Height = Absolute2ScreenY(1004);
            rect.Stroke = Brushes.Gray;
            rect.Opacity = 0.5;
            SetLeft(rect, Absolute2ScreenX(67));
            SetTop(rect, Absolute2ScreenY(38));
            Children.Add(rect);

            // first quadrant divider
            Line line = new Line();
            line.X1 = 0;
            line.Y1 = 0;
            line.X2 = 0;
            // An 80 px vertical tick on the horizontal center, spanning Y 20 to 100. The next tick
            // spans Y 980 to 1060.
            line.Y2 = Absolute2ScreenY(80);
            line.Stroke = Brushes.Gray;
            line.Opacity = 0.5;
            SetLeft(line, Absolute2ScreenX(960));
            SetTop(line, Absolute2ScreenY(20));
            Children.Add(line);

            line = new Line();
            line.X1 = 0;
            line.Y1 = 0;
            line.X2 = 0;
            line.Y2 = Absolute2ScreenY(80);
            line.Stroke = Brushes.Gray;
            line.Opacity = 0.5;
            SetLeft(line, Absolute2ScreenX(960));
            SetTop(line, Absolute2ScreenY(980));
            Children.Add(line);

            // second quadrant divider
            line = new Line();
            line.X1 = 0;
            line.Y1 = 0;
            // 80 px horizontal ticks on the vertical center line Y 540, spanning X 60 to 140 here
            // and X 1780 to 1860 in the next one.
            line.X2 = Absolute2ScreenX(80);
            line.Y2 = 0;
            line.Stroke = Brushes.Gray;
            line.Opacity = 0.5;
            SetLeft(line, Absolute2ScreenX(60));
            SetTop(line, Absolute2ScreenY(540));
            Children.Add(line);

            line = new Line();
            line.X1 = 0;
            line.Y1 = 0;
            line.X2 = Absolute2ScreenX(80);
            line.Y2 = 0;
            line.Stroke = Brushes.Gray;
            line.Opacity = 0.5;
            SetLeft(line, Absolute2ScreenX(1780));
            SetTop(line, Absolute2ScreenY(540));
            Children.Add(line);
        }

        /// <summary>
        /// The defaults are multiples of 8, as PositionValid asks, so ToSettings stores them
        /// exactly and FromSettings puts them back where they were.
        /// </summary>
        private void SetDefaultPosition()
        {
            rectLogo[0].Position = new System.Drawing.Point(16, 16);
            rectLogo[1].Position = new System.Drawing.Point(1496, 16);
            // Checked against PositionValid: 1496 + 256 = 1752 ≤ 2048 and 896 + 128 = 1024 ≤ 1152.
            rectLogo[2].Position = new System.Drawing.Point(1496, 896);
        }

        /// <summary>
        /// -1 means no logo is selected.
        /// </summary>
        private int _ActiveIndex = -1;
        public int ActiveIndex
        {
            get
            {
                return _ActiveIndex;
            }

            set
            {
                // The setter only repaints. ActiveChanged is raised by the mouse handler, not
                // here, so setting ActiveIndex from code raises no event.
                if (_ActiveIndex != value)
                {
                    _ActiveIndex = value;
                    UpdateActiveState();
                }
            }
        }

        /// <summary>
        /// Any value outside 0..2, including -1, leaves every box inactive.
        /// </summary>
        private void UpdateActiveState()
        {
            for (int i = 0; i < TotalLogo; i++)
            {
                rectLogo[i].IsActive = i == _ActiveIndex;
            }
        }

        protected double Absolute2ScreenX(int X) { return X * _scaleX;}
        protected double Absolute2ScreenY(int Y) { return Y * _scaleY; }

        /// <summary>
        /// Divides by the scale, so Initialize must have run first. Convert.ToInt32 rounds to the
        /// nearest integer, with halves going to even. For example, 10.3 canvas units at a scale of
        /// 0.25 gives 41.2, which becomes 41.
        /// </summary>
        protected int Screen2AbsoluteX(double X) { return Convert.ToInt32(X / _scaleX); }
        protected int Screen2AbsoluteY(double Y) { return Convert.ToInt32(Y / _scaleY); }

        public void OnMouseLeave(object sender, MouseEventArgs e)
        {
            // Clears the SizeAll cursor set by SetCursor, so it does not linger outside the
            // canvas.
            Mouse.OverrideCursor = null;
        }

        public void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The point is in canvas coordinates, the same space HitTest uses.
            Point mousePosition = e.GetPosition(this);

            // A press on the selected box starts a drag. A press elsewhere deselects it and raises
            // ActiveChanged(-1), then the block below may select another box in the same press and
            // raise ActiveChanged a second time. A newly selected box only drags on a later press.
            if (_ActiveIndex != -1)
            {
                if (rectLogo[_ActiveIndex].HitTest(mousePosition))
                {
                    StartMove(mousePosition);
                }
                else
                {
                    // deselect
                    ActiveIndex = -1;
                    OnActiveChanged(new ActiveChangedEventArgs(_ActiveIndex));
                }
            }

            if (_ActiveIndex == -1)
            {
                // Counts down so the box drawn on top wins where boxes overlap.
                for (int i = TotalLogo - 1; i >= 0; i--)
                {
                    if (rectLogo[i].HitTest(mousePosition))
                    {
                        ActiveIndex = i;
                        OnActiveChanged(new ActiveChangedEventArgs(_ActiveIndex));
                        break;
                    }
                }
            }
            
            // The press is marked handled whether or not anything was hit.
            e.Handled = true;
        }

        /// <summary>
        /// Drag state shared by StartMove, the move handler and the button-up handler.
        /// </summary>
        private bool _isMove = false;
        private Point _MoveOrigin;
        private System.Drawing.Point _MoveOriginalPosition;

        /// <summary>
        /// Needs a valid _ActiveIndex. Every later move is measured from the press point and the
        /// starting position recorded here, not from the previous event, so rounding errors do not
        /// build up. Capturing the mouse keeps move and button-up events arriving after the pointer
        /// leaves the canvas.
        /// </summary>
        private void StartMove(Point mousePosition)
        {
            _MoveOrigin = mousePosition;
            _isMove = true;
            _IsChanged = false;

            _MoveOriginalPosition = rectLogo[_ActiveIndex].Position;
            rectLogo[_ActiveIndex].IsChanging = true;

            CaptureMouse();
            SetCursor(mousePosition);
        }

        public class MoveCompleteEventArgs : EventArgs
        {
            /// <summary>
            /// The 0-based index of the logo that was moved.
            /// </summary>
            public readonly int Index;
            public MoveCompleteEventArgs(int argIndex)
            {
                Index = argIndex;
            }
        }

        public event EventHandler<MoveCompleteEventArgs> MoveComplete;

        protected void OnMoveComplete(MoveCompleteEventArgs e)
        {
            if (MoveComplete != null)
            {
                MoveComplete(this, e);
            }
        }

        /// <summary>
        /// Needs _ActiveIndex to be a valid index, not -1.
        /// </summary>
        private void SetCursor(Point mousePosition)
        {
            if (rectLogo[_ActiveIndex].HitTest(mousePosition))
            {
                Mouse.OverrideCursor = Cursors.SizeAll;
            }
            else
            {
                Mouse.OverrideCursor = null;
            }
        }

        public class ActiveChangedEventArgs : EventArgs
        {
            /// <summary>
            /// Holds -1 when the selection was cleared.
            /// </summary>
            public readonly int ActiveIndex;

            public ActiveChangedEventArgs(
                int argActiveIndex)
            {
                ActiveIndex = argActiveIndex;
            }
        }

        public event EventHandler<ActiveChangedEventArgs> ActiveChanged;

        protected void OnActiveChanged(ActiveChangedEventArgs e)
        {
            if (ActiveChanged != null)
            {
                ActiveChanged(this, e);
            }
        }


        /// <summary>
        /// IsChanging returning to false turns the fill back to SteelBlue. MoveComplete fires only
        /// if the drag actually moved the box, so a press and release without movement raises
        /// nothing. A release outside a drag is left unhandled.
        /// </summary>
        public void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_isMove)
            {
                _isMove = false;

                rectLogo[_ActiveIndex].IsChanging = false;
                Mouse.Capture(null);

                if (_IsChanged)
                {
                    OnMoveComplete(new MoveCompleteEventArgs(_ActiveIndex));
                }

                e.Handled = true;
            }
        }

        /// <summary>
        /// The index is not read: every logo is checked against the fixed 256x128 box, even when
        /// animated or the shorter third logo. In C#, % keeps the sign of the dividend, so -5 % 8
        /// is -5 and is rejected, while -128 passes.
        /// </summary>
        private bool PositionValid(int index, System.Drawing.Point pos)
        {
            // check position in steps

            if (pos.X % WindowPositionStepX != 0)
            {
                return false;
            }

            if (pos.Y % WindowPositionStepY != 0)
            {
                return false;
            }

            // check bounds

            if (pos.X < ScreenMarginLeft)
            {
                return false;
            }

            if (pos.X + WindowWidth > ScreenWidth - ScreenMarginRight)
            {
                return false;
            }

            if (pos.Y < ScreenMarginTop)
            {
                return false;
            }

            if (pos.Y + WindowHeight1 > ScreenHeight - ScreenMarginBottom)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Scratch values reused on every move event. System.Drawing.Point is a struct, so
        /// assigning it copies the coordinates.
        /// </summary>
        System.Drawing.Point testPos;
        System.Drawing.Point deltaShift;

        System.Drawing.Point newPosition;

        /// <summary>
        /// Becomes true on the first real position change of a drag. StartMove resets it.
        /// </summary>
        private bool _IsChanged;

        public void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            Point mousePosition = e.GetPosition(this);

            if (_isMove)
            {
                // The pointer's displacement since the press, converted to absolute pixels.
                System.Drawing.Point absPosition = new System.Drawing.Point(Screen2AbsoluteX(mousePosition.X - _MoveOrigin.X),
                    Screen2AbsoluteY(mousePosition.Y - _MoveOrigin.Y));

                // Both components rounded to zero, so there is nothing to try.
                if (Math.Abs(absPosition.X) < 1 &&
                    Math.Abs(absPosition.Y) < 1)
                {
                    return;
                }

                // Starts from the current position, so if no candidate is valid the box stays
                // where it is.
                newPosition = rectLogo[_ActiveIndex].Position;

                bool positionFound = false;

                // Tries shifts from the full displacement toward zero, with Y outermost, and keeps
                // the first valid one. For example, starting at (16,16) with a displacement of
                // (21,-5), Y 11 through 15 are never multiples of 8, so Y shrinks to 0. X then
                // tries 37, 36 and so on until 32, giving (32,16). The box snaps toward its
                // starting point and never overshoots the pointer.
                for (int absDeltaY = Math.Abs(absPosition.Y); absDeltaY >= 0; absDeltaY--)
                {
                    for (int absDeltaX = Math.Abs(absPosition.X); absDeltaX >= 0; absDeltaX--)
                    {
                        deltaShift.X = absDeltaX * Math.Sign(absPosition.X);
                        deltaShift.Y = absDeltaY * Math.Sign(absPosition.Y);

                        // A zero shift would only reproduce the starting position.
                        if (deltaShift.X == 0 && deltaShift.Y == 0)
                        {
                            continue;
                        }

                        testPos.X = _MoveOriginalPosition.X + deltaShift.X;
                        testPos.Y = _MoveOriginalPosition.Y + deltaShift.Y;

                        if (PositionValid(_ActiveIndex, testPos))
                        {
                            newPosition = testPos;
                            positionFound = true;
                            break;
                        }
                    }

                    if (positionFound)
                    {
                        break;
                    }
                }

                // Moving the box back to an earlier spot still counts as a change.
                if (!newPosition.Equals(rectLogo[_ActiveIndex].Position))
                {
                    rectLogo[_ActiveIndex].Position = newPosition;
                    _IsChanged = true;
                }
            }
            else
            {
                // Outside a drag, shows SizeAll while the pointer is over the selected box and the
                // button is up.
                if (Cursor != Cursors.Wait)
                {
                    if (_ActiveIndex != -1)
                    {
                        if (_isMove || e.LeftButton == MouseButtonState.Released)
                        {
                            SetCursor(mousePosition);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Needs at least TotalLogo entries in Logos. For example, PosX 18 and PosY 2 give (18·8 −
        /// 128, 2·8) = (16,16). Validation is all-or-nothing: one invalid logo resets all three to
        /// the defaults, and the return value reports whether the stored positions were kept.
        /// </summary>
        public bool FromSettings(LogoSettings logoSettings)
        {
            // positions only
            // other settings are provided separately

            for (int i = 0; i < TotalLogo; i++)
            {
                int x = logoSettings.Logos[i].PosX * WindowPositionStepX + ScreenMarginLeft;
                int y = logoSettings.Logos[i].PosY * WindowPositionStepY;

                rectLogo[i].Position = new System.Drawing.Point(x, y);
            }

            bool isValidPosition = true;

            for (int i = 0; i < TotalLogo; i++)
            {
                if (!PositionValid(i, rectLogo[i].Position))
                {
                    isValidPosition = false;
                    break;
                }
            }

            if (!isValidPosition)
            {
                SetDefaultPosition();
            }

            // Clears the selection through the setter, which raises no ActiveChanged.
            ActiveIndex = -1;

            return isValidPosition;
        }

        public void ToSettings(LogoSettings logoSettings)
        {
            for (int i = 0; i < TotalLogo; i++)
            {
                // The inverse of FromSettings: (16 + 128) / 8 = 18. Valid X is at least -128 and a
                // multiple of 8, so the division is exact and never negative.
                logoSettings.Logos[i].PosX = (rectLogo[i].Position.X - ScreenMarginLeft) / WindowPositionStepX;
                logoSettings.Logos[i].PosY = rectLogo[i].Position.Y / WindowPositionStepY;
            }
        }

        /// <summary>
        /// The index is 0-based. Switching the mode redraws the box at its new size without
        /// changing its position.
        /// </summary>
        public void SetAnimated(int index, bool isAnimated)
        {
            rectLogo[index].IsAnimated = isAnimated;
        }

        /// <summary>
        /// One logo's box: a filled Rectangle with a Border holding a centered label at the same
        /// place. It also caches its canvas bounds for hit tests.
        /// </summary>
        public class TrackableRect
        {
            private System.Drawing.Point _position;
            public System.Drawing.Point Position
            {
                get
                {
                    return _position;
                }
                set
                {
                    // Redraws only on an actual change. The first assignment changes the default
                    // (0,0).
                    if (!_position.Equals(value))
                    {
                        _position = value;
                        UpdatePosition();
                    }
                }
            }

            private bool _IsActive;
            public bool IsActive
            {
                get
                {
                    return _IsActive;
                }
                set
                {
                    if (_IsActive != value)
                    {
                        _IsActive = value;
                        UpdateMode();
                    }
                }
            }

            private bool _IsAnimated;
            public bool IsAnimated
            {
                get { return _IsAnimated; }
                set
                {
                    if (_IsAnimated != value)
                    {
                        _IsAnimated = value;
                        // Resizes the box between the window and animated sizes.
                        UpdatePosition();
                    }
                }
            }

            private int ActiveWidth
            {
                get
                {
                    if (_IsAnimated)
                    {
                        return LogoCanvas.WindowWidthAnimated;
                    }
                    else
                    {
                        return LogoCanvas.WindowWidth;
                    }
                }
            }

            private int ActiveHeight
            {
                get
                {
                    if (_IsAnimated)
                    {
                        return LogoCanvas.WindowHeightAnimated;
                    }
                    else
                    {
                        // _Index is 1-based, so it equals TotalLogo only for the third logo.
                        if (_Index != TotalLogo)
                        {
                            return LogoCanvas.WindowHeight1;
                        }
                        else
                        {
                            return LogoCanvas.WindowHeight2;
                        }
                    }
                }
            }

            private bool _IsChanging; //  being moved around the canvas
            public bool IsChanging
            {
                get
                {
                    return _IsChanging;
                }
                set
                {
                    if (_IsChanging != value)
                    {
                        _IsChanging = value;
                        UpdateMode();
                    }
                }
            }

            LogoCanvas _canvas;
            Rectangle _rectangle;
            Border _border;
            TextBlock _text;
            int _Index;

            /// <summary>
            /// The border is added after the rectangle, so the label draws over the fill. The box
            /// is not laid out until a Position is assigned.
            /// </summary>
            public TrackableRect(LogoCanvas argCanvas, int argIndex)
            {
                _canvas = argCanvas;
                _Index = argIndex;

                _rectangle = new Rectangle();
                _rectangle.StrokeThickness = 1;
                _rectangle.Opacity = 0.7;

                _canvas.Children.Add(_rectangle);

                _border = new Border();

                _text = new TextBlock();
                if (_Index == TotalLogo) // logo 3 clock
                {
                    _text.FontFamily = new FontFamily("Courier New");
                    _text.FontSize = 20;
                    _text.FontWeight = FontWeights.Bold;
                    _text.Text = "12:00";
                }
                else
                {
                    _text.FontFamily = new FontFamily("Arial Black");
                    _text.FontSize = 32;
                    _text.Text = argIndex.ToString();
                }

                _text.HorizontalAlignment = HorizontalAlignment.Center;
                _text.VerticalAlignment = VerticalAlignment.Center;

                _border.Child = _text;

                _canvas.Children.Add(_border);

                UpdateMode();
            }

            /// <summary>
            /// Colors only. A selected box shows SteelBlue, or CornflowerBlue while being dragged.
            /// An unselected box is gray with black text.
            /// </summary>
            private void UpdateMode()
            {
                if (_IsActive)
                {
                    _text.Foreground = Brushes.Ivory;
                    if (_IsChanging)
                    {
                        _rectangle.Fill = Brushes.CornflowerBlue;
                    }
                    else
                    {
                        _rectangle.Fill = Brushes.SteelBlue;
                    }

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
            /// With a scale of 0.25, a logo at (1496,16) lands at (374,4) and measures 64 by 32.
            /// The cached origin and size are what HitTest reads.
            /// </summary>
            public void UpdatePosition()
            {
                _originOnCanvas = new Point(_canvas.Absolute2ScreenX(_position.X), _canvas.Absolute2ScreenY(_position.Y));

                _sizeOnCanvas = new Size(_canvas.Absolute2ScreenX(ActiveWidth), _canvas.Absolute2ScreenY(ActiveHeight));

                _rectangle.Width = _sizeOnCanvas.Width;
                _rectangle.Height = _sizeOnCanvas.Height;

                Canvas.SetLeft(_rectangle, _originOnCanvas.X);
                Canvas.SetTop(_rectangle, _originOnCanvas.Y);

                _border.Width = _rectangle.Width;
                _border.Height = _rectangle.Height;

                Canvas.SetLeft(_border, _originOnCanvas.X);
                Canvas.SetTop(_border, _originOnCanvas.Y);
            }

            /// <summary>
            /// Edges count as inside. The test runs in canvas coordinates against the last layout
            /// from UpdatePosition.
            /// </summary>
            public bool HitTest(Point cursor)
            {
                return ((cursor.X >= _originOnCanvas.X) &&
                        (cursor.X <= _originOnCanvas.X + _sizeOnCanvas.Width) &&
                        (cursor.Y >= _originOnCanvas.Y) &&
                        (cursor.Y <= _originOnCanvas.Y + _sizeOnCanvas.Height));
            }
        }
    }
}
