using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace SwitcherControl
{
    public partial class MainWindow
    {
        #region Control Panel

        /// <summary>
        /// Off while the T-bar is moved by code, so that only the user's moves are sent to the
        /// switcher (ValueChanged fires for both).
        /// </summary>
        private bool ControlPanel_TBar_ProcessEvents = true;

        /// <summary>
        /// Collects every panel button and indicator under the panel grid, at any depth, and
        /// hooks the buttons' press and release.
        /// </summary>
        private void Tab_ControlPanel_Init(Grid panelGrid)
        {
            ControlPanel_Collect(panelGrid);

            // The keys and lamps are numbered in panel order from 1: a key sends its number and
            // shows the lamp of the same number; the indicators' lamps follow the keys.
            int code = 0;
            foreach (PanelButton button in ControlPanelButtons)
            {
                button.KeyCode = ++code;
                button.LEDCode = (byte)code;
                button.Pressed += ControlPanel_Button_OnPressed;
                button.Released += ControlPanel_Button_OnReleased;
            }
            foreach (PanelIndicator indicator in ControlPanelIndicators)
            {
                indicator.LEDCode = (byte)++code;
            }

            // The transition group 5xx holds just the two transition keys.
            ControlPanelButtonCut = btn_xl501;
            ControlPanelButtonAuto = btn_xl502;

            ControlPanel_LockUpdate();
        }

        private void ControlPanel_Collect(DependencyObject parent)
        {
            foreach (object child in LogicalTreeHelper.GetChildren(parent))
            {
                if (child is PanelButton)
                    ControlPanelButtons.Add((PanelButton)child);
                else if (child is PanelIndicator)
                    ControlPanelIndicators.Add((PanelIndicator)child);
                else if (child is DependencyObject)
                    ControlPanel_Collect((DependencyObject)child);
            }
        }

        private void Tab_ControlPanel_Update()
        {
            ControlPanel_UpdateLEDs();
            ControlPanel_UpdateTBar();
        }

        private void ControlPanel_Button_OnPressed(object sender, EventArgs e)
        {
            if ((ControlPanel_IsLocked == false) && (Connection != null))
            {
                Connection.SendKeyCode(((PanelButton)sender).KeyCode);
            }
        }

        /// <summary>
        /// Keys without a release code send nothing when they come up.
        /// </summary>
        private void ControlPanel_Button_OnReleased(object sender, EventArgs e)
        {
            PanelButton button = (PanelButton)sender;
            if ((ControlPanel_IsLocked == false) && (Connection != null) && (button.ReleaseCode != 0))
            {
                Connection.SendKeyCode(button.ReleaseCode);
            }
        }

        private void ControlPanel_Button_Lock_OnClick(object sender, RoutedEventArgs e)
        {
            ControlPanel_IsLocked = !ControlPanel_IsLocked;
            ControlPanel_LockUpdate();
        }

        private void ControlPanel_LockUpdate()
        {
            controlPanelLockImage.Source = ControlPanel_IsLocked ? ImageLockClosed : ImageLockOpen;
            controlPanelLockText.Text = ControlPanel_IsLocked ? "Locked" : "Unlocked";
            TBarXL.IsEnabled = !ControlPanel_IsLocked;
        }

        private void ControlPanel_TBar_OnValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // ignore moves made by code
            if (ControlPanel_TBar_ProcessEvents == false)
                return;

            if (Connection != null)
            {
                Connection.HandlePos = (int)e.NewValue;
            }
        }

        /// <summary>
        /// Lamps: 0 off, 1 on, 2 blinking. An indicator shows red for any lit state.
        /// </summary>
        private void ControlPanel_UpdateLEDs()
        {
            if (Connection == null)
                return;

            foreach (PanelButton button in ControlPanelButtons)
                button.SetLampState((PanelButton.LampState)Connection.GetLEDState(button.LEDCode));

            foreach (PanelIndicator indicator in ControlPanelIndicators)
                indicator.SetColor(Connection.GetLEDState(indicator.LEDCode) != 0 ? PanelIndicator.IndicatorColor.Red : PanelIndicator.IndicatorColor.Grey);
        }

        private void ControlPanel_UpdateTBar()
        {
            if (Connection == null)
                return;

            ControlPanel_TBar_ProcessEvents = false;
            TBarXL.Value = Connection.HandlePos;
            ControlPanel_TBar_ProcessEvents = true;
        }

        private void SwitcherConnection_OnLEDsChanged(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(ControlPanel_UpdateLEDs), DispatcherPriority.Render);
        }

        private void SwitcherConnection_OnHandlePosChanged(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(ControlPanel_UpdateTBar), DispatcherPriority.Render);
        }
        #endregion
    }
}
