using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace nsHorizontalThumbControl
{
	/// <summary>
	/// A horizontal track with a thumb resting at its centre. While the thumb is dragged it reports its
	/// signed distance from the centre (-DistanceLimit at the left end, DistanceLimit at the right end);
	/// on release it springs back and distance 0 is reported.
	/// </summary>
	public class HorizontalThumbControl : FrameworkElement
	{
		public class ThumbMoveEventArgs : EventArgs
		{
			public double Distance { get; private set; }

			public ThumbMoveEventArgs(double distance)
			{
				Distance = distance;
			}
		}

		/// <summary>
		/// Raised when the stepped distance changes.
		/// </summary>
		public event EventHandler<ThumbMoveEventArgs> Moved;

		public double DistanceLimit { get; set; } = 10;
		public double DistanceStep { get; set; } = 1;

		private double _Offset;
		private double _Distance;

		/// <summary>
		/// How far the thumb's centre can go either side of the track's centre.
		/// </summary>
		private double Travel { get { return Math.Max(ActualWidth - ActualHeight, 0) / 2; } }

		protected override void OnRender(DrawingContext dc)
		{
			dc.DrawRoundedRectangle(Brushes.LightGray, new Pen(Brushes.Gray, 1), new Rect(0, 0, ActualWidth, ActualHeight), ActualHeight / 2, ActualHeight / 2);
			dc.DrawEllipse(Brushes.DimGray, null, new Point(ActualWidth / 2 + _Offset, ActualHeight / 2), ActualHeight / 2, ActualHeight / 2);
		}

		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			CaptureMouse();
			Thumb_Move(e.GetPosition(this));
			e.Handled = true;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (IsMouseCaptured)
				Thumb_Move(e.GetPosition(this));
		}

		protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
		{
			ReleaseMouseCapture();
		}

		protected override void OnLostMouseCapture(MouseEventArgs e)
		{
			_Offset = 0;
			InvalidateVisual();
			Report(0);
		}

		private void Thumb_Move(Point position)
		{
			_Offset = Math.Max(-Travel, Math.Min(Travel, position.X - ActualWidth / 2));
			InvalidateVisual();

			if (Travel > 0)
				Report(Math.Round(_Offset / Travel * DistanceLimit / DistanceStep) * DistanceStep);
		}

		private void Report(double distance)
		{
			if (distance == _Distance)
				return;
			_Distance = distance;
			Moved?.Invoke(this, new ThumbMoveEventArgs(distance));
		}
	}
}
