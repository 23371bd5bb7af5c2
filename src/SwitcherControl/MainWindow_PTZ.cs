/*
 * Wires five PTZ camera controls into the main window and sends their button and configure-panel
 * events to the matching control. Tab_PTZ_Init has to run before the other methods, because each
 * handler walks PTZCameraControls and finds its control by comparing the event sender with that
 * control's button or configure panel. Saving a configure panel ends the edit as accepted and then
 * writes every camera's PutCfg text, joined by '#', into the application settings.
 */
using System;
using System.Windows;

namespace SwitcherControl
{
    public partial class MainWindow
    {
        #region PTZ

        private void Tab_PTZ_Init()
        {
            // Each control gets its position 0 to 4, its display, its configure button and its
            // configure panel; this order is also the order of the parts in the saved string.
            PTZCameraControls.Add(new PTZCameraControl(this,
                0, PTZControl1, PTZConfigureButton1, PTZConfigure1));
            PTZCameraControls.Add(new PTZCameraControl(this,
                1, PTZControl2, PTZConfigureButton2, PTZConfigure2));
            PTZCameraControls.Add(new PTZCameraControl(this,
                2, PTZControl3, PTZConfigureButton3, PTZConfigure3));
            PTZCameraControls.Add(new PTZCameraControl(this,
                3, PTZControl4, PTZConfigureButton4, PTZConfigure4));
            PTZCameraControls.Add(new PTZCameraControl(this,
                4, PTZControl5, PTZConfigureButton5, PTZConfigure5));
        }

        private void PTZ_Start()
        {
            foreach (var ptzCamera in PTZCameraControls)
            {
                ptzCamera.Start();
            }
        }

        private void PTZ_Stop()
        {
            foreach (var ptzCamera in PTZCameraControls)
            {
                ptzCamera.Stop();
            }
        }

        private void PTZ_Save()
        {
            string cfg = "";
            foreach (var ptzCamera in PTZCameraControls)
            {
                // A '#' is added only once cfg is non-empty, so three cameras give "a#b#c" with no
                // leading separator.
                if (!string.IsNullOrEmpty(cfg))
                    cfg += "#";
                cfg += ptzCamera.PutCfg();
            }
            Properties.Settings.Default.PTZConfig = cfg;
            // Save persists the user settings; setting the property alone only changes the
            // in-memory value.
            Properties.Settings.Default.Save();
        }

        private void PTZ_Button_Configure_OnClick(object sender, RoutedEventArgs e)
        {
            foreach (var ptzCamera in PTZCameraControls)
            {
                if (sender == ptzCamera.ButtonConfigure)
                {
                    ptzCamera.ConfigureStart();
                    return;
                }
            }

        }

        private void PTZ_Configure_OnSave(object sender, EventArgs e)
        {
            foreach (var ptzCamera in PTZCameraControls)
            {
                if (sender == ptzCamera.Configure)
                {
                    // The edit is ended as accepted before PTZ_Save runs, and PTZ_Save then writes
                    // all five cameras, not only this one.
                    ptzCamera.ConfigureEnd(true);
                    PTZ_Save();
                    return;
                }
            }
        }

        private void PTZ_Configure_OnCancel(object sender, EventArgs e)
        {
            foreach (var ptzCamera in PTZCameraControls)
            {
                if (sender == ptzCamera.Configure)
                {
                    // Cancel ends the edit with false and writes nothing to the settings.
                    ptzCamera.ConfigureEnd(false);
                    return;
                }
            }
        }
        #endregion
    }
}
