// Stand-in for the Xceed Extended WPF Toolkit (a WPF control library not served by the package
// registry): the time and date-time pickers and their spin buttons. A text box shows Value in the
// picker's pattern; typing, the spin buttons and the drop-down change Value. The parts carry the
// names the program looks up when a picker is loaded.
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
	/// <summary>
	/// Custom: the text follows FormatString.
	/// </summary>
	public enum DateTimeFormat
	{
		Custom
	}

	/// <summary>
	/// Up and down buttons beside its content; each click raises Spin with +1 (up) or -1 (down).
	/// The buttons take the spinner's Background.
	/// </summary>
	public class ButtonSpinner : Border
	{
		internal event Action<int> Spin;

		public ButtonSpinner(UIElement content)
		{
			Background = SystemColors.ControlBrush;
			UniformGrid buttons = new UniformGrid { Columns = 1 };
			foreach (int direction in new[] { 1, -1 })
			{
				RepeatButton button = new RepeatButton { Content = direction > 0 ? "\u25B2" : "\u25BC", FontSize = 6, Width = 16, Padding = new Thickness(0), Focusable = false };
				button.SetBinding(BackgroundProperty, new Binding("Background") { Source = this });
				button.Click += (sender, e) => Spin?.Invoke(direction);
				buttons.Children.Add(button);
			}
			DockPanel.SetDock(buttons, Dock.Right);
			Child = new DockPanel { Children = { buttons, content } };
		}
	}

	/// <summary>
	/// Text box in a ButtonSpinner (PART_Spinner), a drop-down button and its Popup (PART_Popup), whose
	/// Child is a Border around the StackPanel a derived picker fills. The text is read into Value on
	/// Enter or when the box loses focus; a spin steps the field under the caret.
	/// </summary>
	public class DateTimeUpDown : ContentControl
	{
		public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(DateTime?), typeof(DateTimeUpDown),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((DateTimeUpDown)d).OnValueChanged(e)));

		public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Direct,
			typeof(RoutedPropertyChangedEventHandler<object>), typeof(DateTimeUpDown));

		protected readonly Popup Popup;
		protected readonly StackPanel PopupPanel = new StackPanel();
		private readonly TextBox textBox = new TextBox { VerticalContentAlignment = VerticalAlignment.Center };
		private readonly string defaultPattern;
		private string formatString;

		protected DateTimeUpDown(string dropDownButtonName, string defaultPattern)
		{
			this.defaultPattern = defaultPattern;
			IsTabStop = false;
			ButtonSpinner spinner = new ButtonSpinner(textBox) { Name = "PART_Spinner" };
			spinner.Spin += Spinner_Spin;
			textBox.LostFocus += (sender, e) => ReadText();
			textBox.KeyDown += (sender, e) => { if (e.Key == Key.Enter) { ReadText(); } };
			Popup = new Popup { Name = "PART_Popup", PlacementTarget = this, StaysOpen = false };
			Popup.Child = new Border { BorderBrush = SystemColors.ActiveBorderBrush, BorderThickness = new Thickness(1), Background = SystemColors.WindowBrush, Child = PopupPanel };
			Content = new DockPanel { Children = { Popup, DropDownButton(Popup, dropDownButtonName, "\u25BE"), spinner } };
		}

		public DateTime? Value
		{
			get { return (DateTime?)GetValue(ValueProperty); }
			set { SetValue(ValueProperty, value); }
		}

		public event RoutedPropertyChangedEventHandler<object> ValueChanged
		{
			add { AddHandler(ValueChangedEvent, value); }
			remove { RemoveHandler(ValueChangedEvent, value); }
		}

		public DateTimeFormat Format { get; set; }

		/// <summary>
		/// Pattern of the text (as for DateTime.ToString); when empty the picker's own pattern is used.
		/// </summary>
		public string FormatString
		{
			get { return formatString; }
			set { formatString = value; ShowValue(); }
		}

		private string Pattern
		{
			get { return string.IsNullOrEmpty(formatString) ? defaultPattern : formatString; }
		}

		/// <summary>
		/// A toggle button, docked right, that opens and closes the popup.
		/// </summary>
		internal static ToggleButton DropDownButton(Popup popup, string name, object content)
		{
			ToggleButton button = new ToggleButton { Name = name, Content = content, MinWidth = 18, Focusable = false };
			button.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsOpen") { Source = popup, Mode = BindingMode.TwoWay });
			DockPanel.SetDock(button, Dock.Right);
			return button;
		}

		protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
		{
			base.OnGotKeyboardFocus(e);
			if (e.NewFocus == this) { textBox.Focus(); }
		}

		private void OnValueChanged(DependencyPropertyChangedEventArgs e)
		{
			ShowValue();
			RaiseEvent(new RoutedPropertyChangedEventArgs<object>(e.OldValue, e.NewValue, ValueChangedEvent));
		}

		private string FormatValue()
		{
			return Value.HasValue ? Value.Value.ToString(Pattern) : string.Empty;
		}

		private void ShowValue()
		{
			textBox.Text = FormatValue();
		}

		private void ReadText()
		{
			DateTime value;
			if (textBox.Text == FormatValue()) { return; }
			if (DateTime.TryParseExact(textBox.Text, Pattern, CultureInfo.CurrentCulture, DateTimeStyles.None, out value) || DateTime.TryParse(textBox.Text, out value))
			{
				Value = value;
			}
			ShowValue();
		}

		/// <summary>
		/// The n-th word of the text is the n-th field of the pattern: 01:30:00 in HH:mm:ss with the
		/// caret in 30 steps the minutes.
		/// </summary>
		private void Spinner_Spin(int direction)
		{
			ReadText();
			int caret = textBox.CaretIndex;
			MatchCollection fields = Regex.Matches(Pattern, "[a-zA-Z]+");
			MatchCollection words = Regex.Matches(textBox.Text, @"\w+");
			int index = 0;
			while (index + 1 < words.Count && words[index + 1].Index <= caret) { index++; }
			DateTime value = Value ?? DateTime.Today;
			switch (index < fields.Count ? fields[index].Value[0] : 's')
			{
				case 'y': value = value.AddYears(direction); break;
				case 'M': value = value.AddMonths(direction); break;
				case 'd': value = value.AddDays(direction); break;
				case 'H': case 'h': value = value.AddHours(direction); break;
				case 't': value = value.AddHours(12 * direction); break;
				case 'm': value = value.AddMinutes(direction); break;
				default: value = value.AddSeconds(direction); break;
			}
			Value = value;
			textBox.CaretIndex = Math.Min(caret, textBox.Text.Length);
		}
	}

	/// <summary>
	/// A time of day. The drop-down (_timePickerToggleButton) lists the day in half hours.
	/// </summary>
	public class TimePicker : DateTimeUpDown
	{
		public TimePicker() : base("_timePickerToggleButton", DateTimeFormatInfo.CurrentInfo.LongTimePattern)
		{
			ListBox times = new ListBox { Height = 200 };
			for (int i = 0; i < 48; i++) { times.Items.Add(TimeSpan.FromMinutes(30 * i)); }
			times.SelectionChanged += (sender, e) =>
			{
				if (times.SelectedItem == null) { return; }
				Value = (Value ?? DateTime.Today).Date + (TimeSpan)times.SelectedItem;
				times.SelectedItem = null;
				Popup.IsOpen = false;
			};
			PopupPanel.Children.Add(times);
		}
	}

	/// <summary>
	/// A date and time. The drop-down (_calendarToggleButton) holds a calendar for the date and a
	/// TimePicker (PART_TimeUpDown) for the time of day.
	/// </summary>
	public class DateTimePicker : DateTimeUpDown
	{
		public DateTimePicker() : base("_calendarToggleButton", DateTimeFormatInfo.CurrentInfo.ShortDatePattern + " " + DateTimeFormatInfo.CurrentInfo.LongTimePattern)
		{
			System.Windows.Controls.Calendar calendar = new System.Windows.Controls.Calendar();
			TimePicker timeUpDown = new TimePicker { Name = "PART_TimeUpDown" };
			Popup.Opened += (sender, e) =>
			{
				calendar.DisplayDate = (Value ?? DateTime.Today).Date;
				calendar.SelectedDate = Value?.Date;
				timeUpDown.Value = Value;
			};
			calendar.SelectedDatesChanged += (sender, e) =>
			{
				if (calendar.SelectedDate == null || calendar.SelectedDate == Value?.Date) { return; }
				Value = calendar.SelectedDate.Value + (Value ?? DateTime.Today).TimeOfDay;
				Popup.IsOpen = false;
			};
			timeUpDown.ValueChanged += (sender, e) =>
			{
				if (timeUpDown.Value.HasValue) { Value = (Value ?? DateTime.Today).Date + timeUpDown.Value.Value.TimeOfDay; }
			};
			PopupPanel.Children.Add(calendar);
			PopupPanel.Children.Add(timeUpDown);
		}
	}
}
