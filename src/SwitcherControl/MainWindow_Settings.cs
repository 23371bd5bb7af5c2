/*
 * Sets up the settings tab and its lock. A softreset.txt file beside the executable makes the soft
 * reset button visible. Settings_LockUpdate enables or disables six settings panels together from
 * Settings_IsLocked and swaps the lock icon. Locking also calls MiscSettings_FactorySettingsLock.
 */
using System.Windows;
using System.IO;
using System.Reflection;
using System.Windows.Controls;

namespace SwitcherControl
{
    public partial class MainWindow
    {
        #region Settings

        private void Tab_Settings_Init()
        {
            string softReset = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\\\softreset.txt";
            if (File.Exists(softReset) == true)
            {
                buttonSoftReset.Visibility = Visibility.Visible;
            }

            // Run once at init so the panels and icon match the starting lock state before any
            // click.
            Settings_LockUpdate();
        }

        private void Tab_Settings_Update()
        {
        }

        private void Settings_Button_Lock_OnClick(object sender, RoutedEventArgs e)
        {
            Settings_IsLocked = !Settings_IsLocked;
            Settings_LockUpdate();

            // Only the change to locked, not to unlocked, also locks the factory settings.
            if (Settings_IsLocked)
            {
                MiscSettings_FactorySettingsLock();
            }
        }

        private void Settings_LockUpdate()
        {
            ControlSettingsLock.Source = Settings_IsLocked ? ImageLockClosed : ImageLockOpen;
            controlInputSettings.IsEnabled = !Settings_IsLocked;
            controlOutputSettings.IsEnabled = !Settings_IsLocked;
            GridSettingsSources.IsEnabled = !Settings_IsLocked;
            GridSettingsMultiViewLabels.IsEnabled = !Settings_IsLocked;
            controlReplaySettings.IsEnabled = !Settings_IsLocked;
            controlMiscSettings.IsEnabled = !Settings_IsLocked;
        }

        #endregion
    }
}
