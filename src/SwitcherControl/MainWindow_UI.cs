/*
 * Scales the window for small screens and switches between the connect view and the main view.
 * UI_SetupScaling sets UI_IsScaling and UI_scaleFactor once, and UI_ScalePopup reuses them so
 * popups shrink by the same factor. UI_SwitchMainWindow uses the connection check,
 * connectionState, WasConnected and connectionError to choose which connect-screen parts and
 * messages to show.
 */
using System.Linq;
using System.Windows;

namespace SwitcherControl
{
    public partial class MainWindow
    {
        private void UI_SetupScaling()
        {
            double screenWidth = SystemParameters.PrimaryScreenWidth;

            // Screens narrower than 1920 get a shrink factor. For example, a 1366-pixel screen
            // with a window Width of 1920 gives 1366 / 1920, about 0.711.
            if (screenWidth < 1920)
            {
                UI_IsScaling = true;
                // Width is read for the factor before it is overwritten below.
                UI_scaleFactor = screenWidth / Width;

                // The transform shrinks the content, and the window size and minimum height are
                // then reduced by the same factor.
                WindowRoot.LayoutTransform = new System.Windows.Media.ScaleTransform(UI_scaleFactor, UI_scaleFactor);

                Width = screenWidth;
                MinWidth = screenWidth;
                Height = Height * UI_scaleFactor;
                MinHeight = MinHeight * UI_scaleFactor;

                ScalingWaring.Visibility = System.Windows.Visibility.Visible;
            }
        }

        public void UI_ScalePopup(Window popup, FrameworkElement rootElement)
        {
            // Without scaling the popup is left unchanged, so callers can call this in every case.
            if(UI_IsScaling)
            {
                rootElement.LayoutTransform = new System.Windows.Media.ScaleTransform(UI_scaleFactor, UI_scaleFactor);
                popup.Width = popup.Width * UI_scaleFactor;
                popup.MinWidth = popup.MinWidth * UI_scaleFactor;
                popup.Height = popup.Height * UI_scaleFactor;
                popup.MinHeight = popup.MinHeight * UI_scaleFactor;
            }
        }

        private void UI_SwitchMainWindow()
        {
            if (!SwitcherConnection_IsConnected())
            {
                // Outside the Connecting state the connect group shows; while Connecting, the
                // connecting group shows in its place.
                GroupConnect.Visibility = (connectionState != ConnectionState.Connecting) ? Visibility.Visible : Visibility.Hidden;
                GroupConnecting.Visibility = (connectionState == ConnectionState.Connecting) ? Visibility.Visible : Visibility.Hidden;
                ControlConnectMessage.Visibility = (connectionState == ConnectionState.Error) ? Visibility.Visible : Visibility.Hidden;
                // The extra reason is shown only when a first connection fails, not when an
                // existing connection is lost.
                ControlConnectMessageExtra.Visibility = ((connectionState == ConnectionState.Error) && (!WasConnected)) ? Visibility.Visible : Visibility.Hidden;

                if (connectionState == ConnectionState.Error)
                {
                    ControlConnectMessage.Foreground = System.Windows.Media.Brushes.Red;
                    ControlConnectMessage.FontSize = 18;
                    ControlConnectMessage.Text = WasConnected ? "Connection lost!" : "Connection failed!";

                    if (!WasConnected)
                    {
                        switch (connectionError)
                        {
                            case SwitcherConnection.ConnectionError.NoResponse:
                                ControlConnectMessageExtra.Text = "No response from the switcher";
                                break;

                            case SwitcherConnection.ConnectionError.WrongModel:
                                ControlConnectMessageExtra.Text = "This software is intended for other switcher model";
                                break;

                            case SwitcherConnection.ConnectionError.ChecksumError:
                                ControlConnectMessageExtra.Text = "Invalid settings checksum";
                                break;

                            default:
                                ControlConnectMessageExtra.Text = "";
                                break;
                        }
                    }
                }

                // The IP config controls are hidden whenever there is no connection.
                ControlTextBlockIPConfigConfigure.Visibility = Visibility.Hidden;
                ControlButtonSetIPConfigConfigure.Visibility = Visibility.Hidden;
                GroupSetIPConfig.Visibility = System.Windows.Visibility.Hidden;
            }

            // These three are set in both states, after the connect-screen parts above.
            WindowConnecting.Visibility = (!SwitcherConnection_IsConnected()) ? Visibility.Visible : Visibility.Hidden;
            WindowMain.Visibility = (SwitcherConnection_IsConnected()) ? Visibility.Visible : Visibility.Hidden;
            ControlDisconnect.Visibility = (SwitcherConnection_IsConnected()) ? Visibility.Visible : Visibility.Hidden;
        }
    }
}
