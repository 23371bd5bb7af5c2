/*
 * Loads the current user settings into the dialog's controls when it is built, and writes them
 * back only when OK is clicked. The output adapter list holds an automatic entry, then each
 * secondary display found now, and a saved display that is not connected is added so it stays
 * selected. ButtonOK_Click saves the settings and sets DialogResult to true, which closes the
 * window and makes ShowModalDialog return true; the close image sets it to false, and nothing is
 * saved.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SwitcherControl.Properties;

namespace SwitcherControl
{
    /// <summary>
    /// Interaction logic for SettingsWindow.xaml: the HDMI output and playlist import settings.
    /// </summary>
    public partial class SettingsWindow : Window
    {
        public SettingsWindow(MainWindow Owner)
        {
            InitializeComponent();
            this.Owner = Owner;
            Owner.UI_ScalePopup(this, OuterGrid);

            // OutputMode is the index of the modes in the list: 0..5.
            ComboBoxOutputMode.SelectedIndex = Settings.Default.OutputMode;
            // An empty adapter name plays on the first secondary display there is.
            ComboBoxOutputAdapter.Items.Add(new ComboBoxItem { Content = Properties.Resources.String_Auto, Tag = string.Empty });
            // Each display's tag is its device name, the value compared with the saved
            // OutputAdapter below.
            foreach (HDMIOutput.DisplayConfiguration.DisplayDevice device in new HDMIOutput.DisplayConfiguration().SecondaryDevices)
            {
                ComboBoxOutputAdapter.Items.Add(new ComboBoxItem { Content = device.DeviceName + " " + device.MonitorDescription, Tag = device.DeviceName });
            }
            // FirstOrDefault gives null when no tag equals the saved name; a saved "" matches the
            // automatic entry, whose tag is string.Empty.
            ComboBoxOutputAdapter.SelectedItem = ComboBoxOutputAdapter.Items.Cast<ComboBoxItem>().FirstOrDefault(item => (string)item.Tag == Settings.Default.OutputAdapter);
            // Items.Add returns the new entry's index, so the saved name, used as both label and
            // tag, is added and selected in one step.
            if (ComboBoxOutputAdapter.SelectedItem == null)
            {
                // A display not connected now stays chosen.
                ComboBoxOutputAdapter.SelectedIndex = ComboBoxOutputAdapter.Items.Add(new ComboBoxItem { Content = Settings.Default.OutputAdapter, Tag = Settings.Default.OutputAdapter });
            }
            CheckBoxNoRestoreDisplays.IsChecked = Settings.Default.NoRestoreDisplays;
            CheckBoxDeinterlace.IsChecked = Settings.Default.Deinterlace;
            CheckBoxAutoImportPlaylists.IsChecked = Settings.Default.AutoImportPlaylists;
            TextBoxAutoImportFolder.Text = Settings.Default.AutoImportFolder;
        }

        /// <summary>
        /// True when the settings were changed and saved.
        /// </summary>
        public bool ShowModalDialog()
        {
            // ShowDialog returns a nullable bool, so both false and null give false here.
            return ShowDialog() == true;
        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            Settings.Default.OutputMode = ComboBoxOutputMode.SelectedIndex;
            // The tag is saved, not the label, so the automatic entry stores an empty name.
            Settings.Default.OutputAdapter = (string)((ComboBoxItem)ComboBoxOutputAdapter.SelectedItem).Tag;
            Settings.Default.NoRestoreDisplays = CheckBoxNoRestoreDisplays.IsChecked == true;
            Settings.Default.Deinterlace = CheckBoxDeinterlace.IsChecked == true;
            Settings.Default.AutoImportPlaylists = CheckBoxAutoImportPlaylists.IsChecked == true;
            Settings.Default.AutoImportFolder = TextBoxAutoImportFolder.Text.Trim();
            // Save runs before DialogResult is set, because setting it closes the window.
            Settings.Default.Save();
            DialogResult = true;
        }

        private void ButtonAutoImportFolder_Click(object sender, RoutedEventArgs e)
        {
            using (System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                dialog.SelectedPath = TextBoxAutoImportFolder.Text;
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    TextBoxAutoImportFolder.Text = dialog.SelectedPath;
                }
            }
        }

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Closing this way skips ButtonOK_Click, so changes made in the controls are not
            // written back.
            DialogResult = false;
        }

        private void DockPanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The window has no system title bar, so the title strip is the drag handle.
            DragMove();
        }
    }
}
