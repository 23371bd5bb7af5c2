/*
 * Handles the miscellaneous settings actions: a factory reset behind a two-click confirmation, and
 * a soft reset. The lock flag and the confirmation panel's visibility always change together; the
 * Yes handler resets only while unlocked, and each update, Yes or No click locks it again.
 */
using System.Windows;

namespace SwitcherControl
{
    public partial class MainWindow
    {
        #region Misc Settings

        /// <summary>
        /// The soft reset button stays hidden unless Tab_Settings_Init, which runs later, finds
        /// softreset.txt beside the program.
        /// </summary>
        private void Tab_MiscSettings_Init()
        {
            buttonSoftReset.Visibility = Visibility.Collapsed;
        }

        private void Tab_MiscSettings_Update()
        {
            // Each update locks the confirmation again, so a panel left open does not stay armed.
            MiscSettings_FactorySettingsLock();
        }

        /// <summary>
        /// Hides the factory settings confirmation, so a reset always takes two clicks.
        /// </summary>
        private void MiscSettings_FactorySettingsLock()
        {
            MiscSettings_IsFactorySettingsLocked = true;
            controlMiscFactorySettings.Visibility = Visibility.Collapsed;
        }

        private void MiscSettings_Button_FactorySettings_OnClick(object sender, RoutedEventArgs e)
        {
            // Only this click clears the lock that the Yes handler checks before resetting.
            MiscSettings_IsFactorySettingsLocked = false;
            controlMiscFactorySettings.Visibility = Visibility.Visible;
        }

        private void MiscSettings_Button_FactorySettingsYes_OnClick(object sender, RoutedEventArgs e)
        {
            if ((MiscSettings_IsFactorySettingsLocked == false) && (Connection != null))
            {
                Connection.FactoryReset();
            }
            // Locks again after the reset too, so another reset needs the confirmation opened
            // again.
            MiscSettings_FactorySettingsLock();
        }

        private void MiscSettings_Button_FactorySettingsNo_OnClick(object sender, RoutedEventArgs e)
        {
            MiscSettings_FactorySettingsLock();
        }

        private void MiscSettings_Button_SoftReset_OnClick(object sender, RoutedEventArgs e)
        {
            if (Connection != null)
            {
                Connection.SoftReset();
            }
        }
        #endregion
    }
}
