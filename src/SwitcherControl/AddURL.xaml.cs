/*
 * A modal dialog that takes a direct URL and an optional duration and, when confirmed, yields a
 * PlaylistItem of kind "URL". Show opens the window and, if ShowDialog returns true, builds the
 * item from the _directURL and _duration fields, which only ButtonOK_Click fills in before it
 * accepts. The OK handler keeps the dialog open while the URL is blank or a checked duration comes
 * to zero. When the checkbox is unchecked, the duration is 0.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SwitcherControl
{
    /// <summary>
    /// Interaction logic for AddURL.xaml
    /// </summary>
    public partial class AddURL : Window
    {
        public AddURL()
        {
            InitializeComponent();
            CheckBoxOverrideDuration.IsChecked = false;
            DateTime dtNow = DateTime.Now;
            // The picker starts at 01:00:00 on today's date, and only its hour, minute and second
            // are used, so keeping the default gives 3600 * 10 = 36000.
            TimePickerDuration.Value = new DateTime(dtNow.Year, dtNow.Month, dtNow.Day, 1, 0, 0);
            TextBoxDirectURL.Focus();
            EnableControls();
        }

        private int _duration;
        private string _directURL = string.Empty;

        public static PlaylistItem Show(Window Owner)
        {
            AddURL w = new AddURL();
            w.Owner = Owner;
            if (w.ShowDialog() == true)
            {
                // Both fields were set by ButtonOK_Click just before it set DialogResult to true.
                return new PlaylistItem("URL", w._duration, w._directURL);
            }
            else
            {
                // Closing through the image click or any other way besides OK returns null.
                return null;
            }
        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            _directURL = TextBoxDirectURL.Text.Trim();
            if (_directURL.Length == 0)
            {
                TextBoxDirectURL.Focus();
                return;
            }
            if (CheckBoxOverrideDuration.IsChecked == true)
            {
                // An empty picker gives DateTime.MinValue, which is midnight, so the duration is 0
                // and focus goes back to the picker.
                DateTime dt = TimePickerDuration.Value.GetValueOrDefault();
                // Duration is stored in tenths of a second: 00:01:30 gives (60 + 30) * 10 = 900.
                _duration = ((dt.Hour * 3600) + (dt.Minute * 60) + dt.Second) * 10;
                if (_duration <= 0)
                {
                    TimePickerDuration.Focus();
                    return;
                }
            }
            else
            {
                _duration = 0;
            }

            // Assigning DialogResult closes the modal window and makes ShowDialog return true.
            this.DialogResult = true;
        }

        private void EnableControls()
        {
            // Hidden keeps the picker's layout space, so the window does not resize when it is
            // toggled.
            this.TimePickerDuration.Visibility =
                (CheckBoxOverrideDuration.IsChecked == true) ? Visibility.Visible : Visibility.Hidden;
        }

        private void CheckBoxOverrideDuration_Click(object sender, RoutedEventArgs e)
        {
            EnableControls();
        }

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DialogResult = false;
        }

        private void DockPanel_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Lets the borderless window be dragged by this panel.
            this.DragMove();
        }
    }
}
