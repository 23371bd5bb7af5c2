/*
 * A WPF button that holds a two-value lamp state in the CurrentState dependency property, starting
 * at Off, and also carries a Row and Col position kept in plain fields.
 */
using System.Windows;
using System.Windows.Media.Animation;

using System.Windows.Threading; // for DispatcherTimer

namespace SwitcherControl
{
	/// <summary>
	/// Interaction logic for LampIndicator.xaml
	/// </summary>
	public partial class LampIndicator : System.Windows.Controls.Button
	{
		#region "Custom Dependency Properties"

		// CurrentState
		public static readonly DependencyProperty CurrentStateProperty =
			DependencyProperty.Register("CurrentState", typeof(IndicatorState), typeof(LampIndicator),
			new PropertyMetadata(IndicatorState.Off));

		#endregion

		#region "Control Constructors"

		public LampIndicator()
		{
			InitializeComponent();
		}

		#endregion

		#region "Custom Dependency Properties Implementation"

		public IndicatorState CurrentState
		{
			get { return (IndicatorState)GetValue(CurrentStateProperty); }
			set { SetValue(CurrentStateProperty, value); }
		}

		#endregion

		#region Public Methods

		public void SetState(IndicatorState argState)
		{
			// Writes only when the state differs, so repeated calls with the same state leave the
			// property untouched.
			if (CurrentState != argState)
			{
				CurrentState = argState;
			}
		}

		#endregion

		#region

		int _Row;
		int _Col;

		/// <summary>
		/// Row and Col are ordinary properties over fields, so unlike CurrentState they raise no
		/// change notification.
		/// </summary>
		public int Row
		{
			get { return _Row; }
			set { _Row = value; }
		}

		public int Col
		{
			get { return _Col; }
			set { _Col = value; }
		}
		#endregion

		#region "Control Enums"

		public enum IndicatorState
		{
			/// <summary>
			/// Off is 0 and On follows as 1.
			/// </summary>
			Off = 0,
			On,
		}

		#endregion
	}
}
