using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace nsJoystickControl
{
	/// <summary>
	/// A round joystick. While its knob is dragged it reports the angle (degrees from the right, growing
	/// clockwise as the screen y axis grows downward, 0 to 359) and the distance from the centre (0 at the
	/// centre, DistanceLimit at the rim); on release the knob springs back and distance 0 is reported.
	/// </summary>
	public class JoystickControl : FrameworkElement
	{
		public class JoystickMoveEventArgs : EventArgs
		{
			public double Angle { get; private set; }
			public double Distance { get; private set; }

			public JoystickMoveEventArgs(double angle, double distance)
			{
				Angle = angle;
				Distance = distance;
			}
		}

		/// <summary>
		/// Raised when the stepped angle or distance changes.
		/// </summary>
		public event EventHandler<JoystickMoveEventArgs> Moved;

		public double DistanceLimit { get; set; } = 10;
		public double DistanceStep { get; set; } = 1;
		public double AngleStep { get; set; } = 1;

		private Vector _Knob;
		private double _Angle;
		private double _Distance;

		private double Radius { get { return Math.Min(ActualWidth, ActualHeight) / 2; } }

		protected override void OnRender(DrawingContext dc)
		{
			Point centre = new Point(ActualWidth / 2, ActualHeight / 2);
			dc.DrawEllipse(Brushes.LightGray, new Pen(Brushes.Gray, 1), centre, Radius, Radius);
			dc.DrawEllipse(Brushes.DimGray, null, centre + _Knob, Radius / 4, Radius / 4);
		}

		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			CaptureMouse();
			Knob_Move(e.GetPosition(this));
			e.Handled = true;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (IsMouseCaptured)
				Knob_Move(e.GetPosition(this));
		}

		protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
		{
			ReleaseMouseCapture();
		}

		protected override void OnLostMouseCapture(MouseEventArgs e)
		{
			_Knob = new Vector();
			InvalidateVisual();
			Report(_Angle, 0);
		}

		private void Knob_Move(Point position)
		{
			_Knob = position - new Point(ActualWidth / 2, ActualHeight / 2);
			// The knob stays inside the rim; its distance is snapped to DistanceStep and its angle to AngleStep.
			double limit = Radius * 3 / 4;
			if (_Knob.Length > limit)
				_Knob *= limit / _Knob.Length;
			InvalidateVisual();

			if (limit > 0)
			{
				double distance = Math.Round(_Knob.Length / limit * DistanceLimit / DistanceStep) * DistanceStep;
				double angle = Math.Round(Math.Atan2(_Knob.Y, _Knob.X) * 180 / Math.PI / AngleStep) * AngleStep;
				Report((angle + 360) % 360, distance);
			}
		}

		private void Report(double angle, double distance)
		{
			if (angle == _Angle && distance == _Distance)
				return;
			_Angle = angle;
			_Distance = distance;
			Moved?.Invoke(this, new JoystickMoveEventArgs(angle, distance));
		}
	}
}
