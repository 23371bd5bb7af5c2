using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace SwitcherControl
{
    public partial class MainWindow
    {
        #region Window

        /// <summary>
        /// Space plays or pauses the playout, as in the playlist editor, unless it is typed into a
        /// text box. A focused button takes the space key itself.
        /// </summary>
        private void Window_OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space && !(e.OriginalSource is TextBoxBase) && isOutputActive && activePlaylist != null)
            {
                Playback_PlayPause();
            }
        }

        /// <summary>
        /// A handled right button release opens no context menu. The only menu of the window, the
        /// PiP preset copy, is opened by its button's left click, which first disables the current
        /// preset.
        /// </summary>
        private void Window_OnPreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        #endregion

        #region Device IP Configuration

        private void DeviceIPConfig_Button_Configure_OnClick(object sender, RoutedEventArgs e)
        {
            ControlButtonSetIPConfigConfigure.Visibility = Visibility.Collapsed;
            ControlTextBlockIPConfigConfigure.Visibility = Visibility.Visible;
            GroupSetIPConfig.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Drops the edits: the six editors show the found device's settings again, as the search
        /// left them.
        /// </summary>
        private void DeviceIPConfig_Button_Configure_Cancel_OnClick(object sender, RoutedEventArgs e)
        {
            if (SwitcherFoundDevice != null)
            {
                ipAddressChangeIPAddress1.SetIPAddress(SwitcherFoundDevice.Device.address);
                ipAddressChangeMask1.SetIPAddress(SwitcherFoundDevice.Device.mask);
                ipAddressChangeGateway1.SetIPAddress(SwitcherFoundDevice.Device.gateway);
                ipAddressChangeIPAddress2.SetIPAddress(SwitcherFoundDevice.Device.address2);
                ipAddressChangeMask2.SetIPAddress(SwitcherFoundDevice.Device.mask2);
                ipAddressChangeGateway2.SetIPAddress(SwitcherFoundDevice.Device.gateway2);
            }

            ControlButtonSetIPConfigConfigure.Visibility = Visibility.Visible;
            ControlTextBlockIPConfigConfigure.Visibility = Visibility.Collapsed;
            GroupSetIPConfig.Visibility = Visibility.Collapsed;
        }

        #endregion
    }
}
