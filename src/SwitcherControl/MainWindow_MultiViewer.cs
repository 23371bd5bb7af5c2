using System;
using nsVideoStreamReceiver;
using SwitcherControl.Properties;

namespace SwitcherControl
{
    public partial class MainWindow
    {
        #region MultiViewer

        private void Tab_MultiViewer_Init()
        {
            MultiViewerStarted = false;
            imageMultiViewer.Source = null;
        }

        private void Tab_MultiViewer_Done()
        {
            MultiViewer_Stop();
        }

        /// <summary>
        /// Receives the multiviewer stream that the switcher sends to this PC (replay stream 2,
        /// source "Multiviewer") on the saved port. Does nothing while not connected or already
        /// started; if the port cannot be opened the viewer stays stopped.
        /// </summary>
        private void MultiViewer_Start()
        {
            if (MultiViewerStarted || !SwitcherConnection_IsConnected() || (Connection == null))
                return;

            try
            {
                MultiViewerStreamReceiver = new VideoStreamReceiver(Connection.LocalIPAddress(), Settings.Default.MultiViewerPort);
                MultiViewerStreamReceiver.FrameDecoded += MultiViewerTab_OnFrameDecoded;
                MultiViewerStarted = true;
            }
            catch (Exception)
            {
                MultiViewerStreamReceiver = null;
            }
        }

        private void MultiViewer_Stop()
        {
            if (MultiViewerStreamReceiver != null)
            {
                MultiViewerStreamReceiver.FrameDecoded -= MultiViewerTab_OnFrameDecoded;
                MultiViewerStreamReceiver.Dispose();
                MultiViewerStreamReceiver = null;
            }
            MultiViewerStarted = false;
        }
        #endregion
    }
}
