using System;
using System.Globalization;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SwitcherControl
{
    /// <summary>
    /// Interaction logic for AddStream.xaml: a network stream (protocol, multicast address, port)
    /// played for the duration entered.
    /// </summary>
    public partial class AddStream : Window
    {
        public AddStream()
        {
            InitializeComponent();
            TextBoxMulticastIP.Focus();
        }

        private int _duration;
        private string _streamMRL = string.Empty;

        public static PlaylistItem Show(Window Owner)
        {
            AddStream w = new AddStream();
            w.Owner = Owner;
            if (w.ShowDialog() == true)
            {
                return new PlaylistItem("Stream", w._streamMRL, w._duration);
            }
            else
            {
                return null;
            }
        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            // A field that does not read keeps the dialog open with the focus on it.
            IPAddress address;
            if (!IPAddress.TryParse(TextBoxMulticastIP.Text.Trim(), out address))
            {
                TextBoxMulticastIP.Focus();
                return;
            }
            ushort port;
            if (!ushort.TryParse(TextBoxPort.Text.Trim(), out port) || port == 0)
            {
                TextBoxPort.Focus();
                return;
            }
            // A stream has no end of its own: it plays for this duration, in tenths of a second.
            TimeSpan duration;
            if (!TimeSpan.TryParseExact(TextBoxDuration.Text.Trim(), @"hh\:mm\:ss", CultureInfo.InvariantCulture, out duration) || duration.TotalSeconds < 1)
            {
                TextBoxDuration.Focus();
                return;
            }
            _duration = (int)duration.TotalSeconds * 10;
            // e.g. udp://@239.0.0.1:1234, the "@" making the player listen on that group.
            _streamMRL = ((ComboBoxItem)ComboBoxProtocol.SelectedItem).Content + "://@" + address + ":" + port;
            this.DialogResult = true;
        }

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DialogResult = false;
        }

        private void DockPanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The window has no system title bar, so the blue strip is the drag handle.
            this.DragMove();
        }
    }
}
