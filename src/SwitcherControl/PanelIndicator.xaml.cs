/*
 * A button that holds its indicator colour in the CurrentColor dependency property, which starts
 * as Grey, so XAML bindings and styles can follow it. LEDCode is a plain byte stored alongside and
 * is not used by the code here.
 */
using System.Windows;
using System.Windows.Controls;


namespace SwitcherControl
{
    public partial class PanelIndicator : Button
    {
        public enum IndicatorColor
        {
            Grey = 0,
            Red = 1
        }

        public static readonly DependencyProperty CurrentColorProperty =
            DependencyProperty.Register("CurrentColor", typeof(IndicatorColor), typeof(PanelIndicator), new PropertyMetadata(IndicatorColor.Grey));

        private byte _LEDCode;
        public byte LEDCode
        {
            get { return _LEDCode; }
            set { _LEDCode = value; }
        }

        public IndicatorColor CurrentColor
        {
            get { return (IndicatorColor)GetValue(CurrentColorProperty); }
            set { SetValue(CurrentColorProperty, value); }
        }

        public PanelIndicator()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets the property only when the colour actually changes, so the same colour passed twice
        /// leaves it untouched.
        /// </summary>
        public void SetColor(IndicatorColor argColor)
        {
            if (CurrentColor != argColor)
            {
                this.CurrentColor = argColor;
            }
        }
    }
}
