// Stand-in for the Xceed Extended WPF Toolkit (a WPF control library not served by the package
// registry): the colour canvas and colour picker. The canvas edits a colour with red, green and blue
// sliders and a hexadecimal box; the picker shows its colour on a button whose drop-down holds
// standard colours and a canvas. The parts carry the names the program looks up when they are loaded.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace Xceed.Wpf.Toolkit
{
	/// <summary>
	/// A Border RGBBorder around a Grid of rows R, G and B, each a label, a slider (PART_RSlider,
	/// PART_GSlider, PART_BSlider) and a text box with the slider's value, then the hexadecimal box
	/// PART_HexadecimalTextBox (#AARRGGBB, read on Enter or when it loses focus). SelectedColor follows
	/// them and they follow it.
	/// </summary>
	public class ColorCanvas : ContentControl
	{
		public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register("SelectedColor", typeof(Color?), typeof(ColorCanvas),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((ColorCanvas)d).ShowColor()));

		private readonly Slider[] sliders = new Slider[3];
		private readonly TextBox hexadecimalTextBox = new TextBox { Name = "PART_HexadecimalTextBox", Margin = new Thickness(0, 4, 0, 0) };
		private bool isShowingColor;

		public ColorCanvas()
		{
			Grid grid = new Grid();
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			for (int row = 0; row < 3; row++)
			{
				string name = "RGB".Substring(row, 1);
				Slider slider = sliders[row] = new Slider { Name = "PART_" + name + "Slider", Maximum = 255, TickFrequency = 1, IsSnapToTickEnabled = true, MinWidth = 120, VerticalAlignment = VerticalAlignment.Center };
				slider.ValueChanged += (sender, e) => ReadSliders();
				TextBox value = new TextBox { Width = 36 };
				value.SetBinding(TextBox.TextProperty, new Binding("Value") { Source = slider });
				grid.RowDefinitions.Add(new RowDefinition());
				grid.Children.Add(Cell(new TextBlock { Text = name, Margin = new Thickness(0, 0, 4, 0), VerticalAlignment = VerticalAlignment.Center }, row, 0));
				grid.Children.Add(Cell(slider, row, 1));
				grid.Children.Add(Cell(value, row, 2));
			}
			hexadecimalTextBox.LostFocus += (sender, e) => ReadHexadecimal();
			hexadecimalTextBox.KeyDown += (sender, e) => { if (e.Key == Key.Enter) { ReadHexadecimal(); } };
			Content = new StackPanel { Children = { new Border { Name = "RGBBorder", Child = grid }, hexadecimalTextBox } };
		}

		public Color? SelectedColor
		{
			get { return (Color?)GetValue(SelectedColorProperty); }
			set { SetValue(SelectedColorProperty, value); }
		}

		/// <summary>
		/// Places an element in a grid cell.
		/// </summary>
		internal static UIElement Cell(UIElement element, int row, int column)
		{
			Grid.SetRow(element, row);
			Grid.SetColumn(element, column);
			return element;
		}

		private void ShowColor()
		{
			Color color = SelectedColor ?? Colors.Black;
			isShowingColor = true;
			sliders[0].Value = color.R;
			sliders[1].Value = color.G;
			sliders[2].Value = color.B;
			isShowingColor = false;
			hexadecimalTextBox.Text = SelectedColor.HasValue ? color.ToString() : string.Empty;
		}

		private void ReadSliders()
		{
			if (isShowingColor) { return; }
			SelectedColor = Color.FromArgb((SelectedColor ?? Colors.Black).A, (byte)sliders[0].Value, (byte)sliders[1].Value, (byte)sliders[2].Value);
		}

		private void ReadHexadecimal()
		{
			try
			{
				SelectedColor = (Color)ColorConverter.ConvertFromString(hexadecimalTextBox.Text);
			}
			catch (FormatException)
			{
				// not a colour: the box shows the colour again
			}
			ShowColor();
		}
	}

	/// <summary>
	/// A button showing SelectedColor that opens PART_ColorPickerPalettePopup: a Border around a Grid
	/// of standard colours, a Separator, the Grid _colorCanvasHost holding a ColorCanvas, and
	/// PART_ColorModeButton, which shows or hides the canvas.
	/// </summary>
	public class ColorPicker : ContentControl
	{
		public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register("SelectedColor", typeof(Color?), typeof(ColorPicker),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((ColorPicker)d).ShowColor()));

		private readonly Border colorSwatch = new Border { MinWidth = 24, Height = 14, BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1) };

		public ColorPicker()
		{
			Popup popup = new Popup { Name = "PART_ColorPickerPalettePopup", PlacementTarget = this, StaysOpen = false };
			UniformGrid standardColors = new UniformGrid { Columns = 8 };
			foreach (Color color in new[] { Colors.White, Colors.Gray, Colors.Black, Colors.Red, Colors.Yellow, Colors.Lime, Colors.Cyan, Colors.Blue })
			{
				Button button = new Button { Background = new SolidColorBrush(color), Width = 18, Height = 18, Margin = new Thickness(1) };
				button.Click += (sender, e) => { SelectedColor = color; popup.IsOpen = false; };
				standardColors.Children.Add(button);
			}
			ColorCanvas colorCanvas = new ColorCanvas { Margin = new Thickness(4) };
			colorCanvas.SetBinding(ColorCanvas.SelectedColorProperty, new Binding("SelectedColor") { Source = this });
			Grid colorCanvasHost = new Grid { Name = "_colorCanvasHost", Children = { colorCanvas } };
			Button colorModeButton = new Button { Name = "PART_ColorModeButton", Content = "Advanced", Margin = new Thickness(4) };
			colorModeButton.Click += (sender, e) => colorCanvasHost.Visibility = colorCanvasHost.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
			Grid grid = new Grid();
			for (int row = 0; row < 4; row++) { grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto }); }
			grid.Children.Add(ColorCanvas.Cell(standardColors, 0, 0));
			grid.Children.Add(ColorCanvas.Cell(new Separator(), 1, 0));
			grid.Children.Add(ColorCanvas.Cell(colorCanvasHost, 2, 0));
			grid.Children.Add(ColorCanvas.Cell(colorModeButton, 3, 0));
			popup.Child = new Border { BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1), Background = SystemColors.WindowBrush, Child = grid };
			Content = new DockPanel { Children = { popup, DateTimeUpDown.DropDownButton(popup, "PART_DropDownButton", colorSwatch) } };
		}

		public Color? SelectedColor
		{
			get { return (Color?)GetValue(SelectedColorProperty); }
			set { SetValue(SelectedColorProperty, value); }
		}

		private void ShowColor()
		{
			colorSwatch.Background = SelectedColor.HasValue ? new SolidColorBrush(SelectedColor.Value) : null;
		}
	}
}
