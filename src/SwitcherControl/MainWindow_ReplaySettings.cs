/*
 * Binds the replay settings panel to Connection.ReplaySettings and sends edits back to the
 * switcher. Tab_ReplaySettings_Update fills the source combos and the address fields while
 * TabReplaySettings_ProcessEvents is cleared, so ReplaySettings_OnModified drops the Modified
 * events raised during loading; later edits call Connection.UpdateReplaySettings. The three stream
 * addresses and the external address are set through button handlers. Each one checks the text
 * fields, focuses the first bad field and stops, or passes the values to ReplaySettings and moves
 * focus to the board mode combo. Stream 2 also drives the multiviewer port when its source combo
 * has index 7.
 */
using System;
using System.Windows;

namespace SwitcherControl
{
    public partial class MainWindow
    {
        #region Replay

        private void Tab_ReplaySettings_Init()
        {
        }

        private void Tab_ReplaySettings_Update()
        {
            TabReplaySettings_ProcessEvents = false;

            // Internal sources 2 and 3 share one list, and the four channel combos share the
            // external list.
            comboReplayInternalSource.ItemsSource = InputsListInternalReplaySources;
            comboReplayInternalSource2.ItemsSource = InputsListInternalReplaySources2;
            comboReplayInternalSource3.ItemsSource = InputsListInternalReplaySources2;
            comboReplayChannelSource1.ItemsSource = InputsListExternalReplaySources;
            comboReplayChannelSource2.ItemsSource = InputsListExternalReplaySources;
            comboReplayChannelSource3.ItemsSource = InputsListExternalReplaySources;
            comboReplayChannelSource4.ItemsSource = InputsListExternalReplaySources;

            // Update reads Connection without a null check, so it may only run while a connection
            // exists.
            controlReplaySettings.DataContext = Connection.ReplaySettings;

            // The handler is removed before it is added, so however often Update runs each change
            // is sent once.
            Connection.ReplaySettings.Modified -= ReplaySettings_OnModified;
            Connection.ReplaySettings.Modified += ReplaySettings_OnModified;

            replayStreamingIPAddress.SetIPAddress(Connection.ReplaySettings.Stream1IPAddress);
            replayStreamingPort.Text = Connection.ReplaySettings.Stream1UDPPort.ToString();
            replayStreamingIPAddress2.SetIPAddress(Connection.ReplaySettings.Stream2IPAddress);
            replayStreamingPort2.Text = Connection.ReplaySettings.Stream2UDPPort.ToString();
            replayStreamingIPAddress3.SetIPAddress(Connection.ReplaySettings.Stream3IPAddress);
            replayStreamingPort3.Text = Connection.ReplaySettings.Stream3UDPPort.ToString();

            replayExternalIPAddress.SetIPAddress(Connection.ReplaySettings.ExternalReplaysIPAddress);

            TabReplaySettings_ProcessEvents = true;
        }

        private void ReplaySettings_OnModified(object sender, EventArgs e)
        {
            // ignore settings modifyed when initializing UI
            if (TabReplaySettings_ProcessEvents == false)
                return;

            // update 
            if (Connection != null)
            {
                // UpdateReplaySettings takes no field or index, so every change sends through the
                // same call.
                Connection.UpdateReplaySettings();
            }
        }

        private void ReplaySettings_SetInternalAddress()
        {
            // validate entries
            string ipAddressStr;
            ipAddressStr = replayStreamingIPAddress.GetIPAddress();
            // An empty string from GetIPAddress stops the set and puts focus back on the address
            // control.
            if (String.IsNullOrEmpty(ipAddressStr))
            {
                replayStreamingIPAddress.FocusOnEmpty();
                return;
            }
            int udpPort;
            if ((int.TryParse(replayStreamingPort.Text, out udpPort) == false))
            {
                replayStreamingPort.Focus();
                return;
            }
            // Only ports 2 to 65534 pass. For example, "8000" is accepted, while "1", "65535" and
            // non-numbers leave focus on the port box.
            if ((udpPort <= 1) || (udpPort >= 65535))
            {
                replayStreamingPort.Focus();
                return;
            }

            // set ip address
            Connection.ReplaySettings.SetStream1Settings(ipAddressStr, udpPort);

            // Focus moves off the edited fields once the value has been set.
            comboReplayInternalBoardMode.Focus();
        }

        private void ReplaySettings_SetInternalAddress2()
        {
            // validate entries
            string ipAddressStr;
            ipAddressStr = replayStreamingIPAddress2.GetIPAddress();
            if (String.IsNullOrEmpty(ipAddressStr))
            {
                replayStreamingIPAddress2.FocusOnEmpty();
                return;
            }
            int udpPort;
            if ((int.TryParse(replayStreamingPort2.Text, out udpPort) == false))
            {
                replayStreamingPort2.Focus();
                return;
            }
            if ((udpPort <= 1) || (udpPort >= 65535))
            {
                replayStreamingPort2.Focus();
                return;
            }

            // set ip address
            Connection.ReplaySettings.SetStream2Settings(ipAddressStr, udpPort);

            comboReplayInternalBoardMode.Focus();

            // When the second internal source combo is at index 7, the stream 2 port is also saved
            // as MultiViewerPort. If the multiviewer tab is showing, the viewer is stopped and
            // started again after that setting changes.
            if (comboReplayInternalSource2.SelectedIndex == 7)
            {
                Properties.Settings.Default.MultiViewerPort = udpPort;
                Properties.Settings.Default.Save();

                if (TabControlLeftTop.SelectedItem == controlTabMV)
                {
                    MultiViewer_Stop();
                    MultiViewer_Start();
                }
            }
        }


        private void ReplaySettings_Button_SetInternalAddress_OnClick(object sender, RoutedEventArgs e)
        {
            ReplaySettings_SetInternalAddress();
        }

        private void ReplaySettings_Button_SetInternalAddress2_OnClick(object sender, RoutedEventArgs e)
        {
            ReplaySettings_SetInternalAddress2();
        }

        private void ReplaySettings_Button_MultiViewerInternalAddress_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Fills stream 2 with this machine's address and the saved multiviewer port,
                // selects index 7, then runs the same checks and set as the stream 2 button. Any
                // exception, including one from a null Connection, is swallowed, and the fields
                // keep whatever was written before it.
                replayStreamingIPAddress2.SetIPAddress(Connection.LocalIPAddress());
                replayStreamingPort2.Text = Properties.Settings.Default.MultiViewerPort.ToString();
                comboReplayInternalSource2.SelectedIndex = 7;

                ReplaySettings_SetInternalAddress2();
            }
            catch { }
        }


        /// <summary>
        /// Same checks and set as stream 1, but for stream 3 and without the multiviewer step.
        /// </summary>
        private void ReplaySettings_SetInternalAddress3()
        {
            // validate entries
            string ipAddressStr;
            ipAddressStr = replayStreamingIPAddress3.GetIPAddress();
            if (String.IsNullOrEmpty(ipAddressStr))
            {
                replayStreamingIPAddress3.FocusOnEmpty();
                return;
            }
            int udpPort;
            if ((int.TryParse(replayStreamingPort3.Text, out udpPort) == false))
            {
                replayStreamingPort3.Focus();
                return;
            }
            if ((udpPort <= 1) || (udpPort >= 65535))
            {
                replayStreamingPort3.Focus();
                return;
            }

            // set ip address
            Connection.ReplaySettings.SetStream3Settings(ipAddressStr, udpPort);

            comboReplayInternalBoardMode.Focus();
        }

        private void ReplaySettings_Button_SetInternalAddress3_OnClick(object sender, RoutedEventArgs e)
        {
            ReplaySettings_SetInternalAddress3();
        }

        private void ReplaySettings_SetExternalAddress()
        {
            // validate entries
            string ipAddressStr;
            ipAddressStr = replayExternalIPAddress.GetIPAddress();
            // The external address has no port, so only the empty-address check applies.
            if (String.IsNullOrEmpty(ipAddressStr))
            {
                replayExternalIPAddress.FocusOnEmpty();
                return;
            }

            // set ip address
            Connection.ReplaySettings.SetExternalReplaysIPAddress(ipAddressStr);

            comboReplayInternalBoardMode.Focus();
        }

        private void ReplaySettings_Button_SetExternalAddress_OnClick(object sender, RoutedEventArgs e)
        {
            ReplaySettings_SetExternalAddress();
        }

        #endregion
    }
}
