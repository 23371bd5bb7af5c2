/*
 * Handles the save, load, default and copy buttons for the selected picture-in-picture preset,
 * which is the one at PipIndex and PipPresetIndex in Connection.PipControls. Every handler that
 * changes a preset then calls Connection.UpdatePipPreset with the same indexes and
 * Pip_SelectPreset. Handlers return early when there is no connection or when Pip_ProcessEvents is
 * false. Copying is split into two steps: the button opens a context menu with the current preset
 * disabled, and the chosen item's Tag gives a flat source number that is split into control and
 * preset by 4.
 */
using System;
using System.Windows;
using System.IO;
using System.Reflection;

namespace SwitcherControl
{
    public partial class MainWindow
    {
        #region PiP

        private void Pip_Button_Save_OnClick(object sender, RoutedEventArgs e)
        {
            if ((Connection == null) || (Pip_ProcessEvents == false))
                return;

            // Only files with the pip_preset extension are offered in the dialog.
            var saveFileDialog = new System.Windows.Forms.SaveFileDialog { Filter = @"PiP presets |*.pip_preset" };

            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The dialog is modal, so the connection and the event flag are checked again
                // after it closes.
                if ((Connection == null) || (Pip_ProcessEvents == false))
                    return;
                Connection.PipControls[PipIndex].Presets[PipPresetIndex].SaveToFile(saveFileDialog.FileName);
            }
        }

        private void Pip_Button_Load_OnClick(object sender, RoutedEventArgs e)
        {
            // Unlike Save, the state is checked only after the user has picked a file.
            var openFileDialog = new System.Windows.Forms.OpenFileDialog { CheckFileExists = true, Filter = @"PiP presets |*.pip_preset" };

            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if ((Connection == null) || (Pip_ProcessEvents == false))
                    return;
                // The file is loaded into the selected preset, then sent to the switcher, and the
                // view is refreshed.
                Connection.PipControls[PipIndex].Presets[PipPresetIndex].LoadFromFile(openFileDialog.FileName);
                Connection.UpdatePipPreset(PipIndex, PipPresetIndex);
                Pip_SelectPreset();
            }
        }

        private void Pip_Button_Default_OnClick(object sender, RoutedEventArgs e)
        {
            // The default file is read from beside the executable and is named by 1-based indexes,
            // so PipIndex 0 and PipPresetIndex 2 read default_1_3.pip_preset.
            if ((Connection == null) || (Pip_ProcessEvents == false))
                return;

            // Load Default
            Connection.PipControls[PipIndex].Presets[PipPresetIndex].LoadFromFile(
                Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) +
                String.Format("\\default_{0}_{1}.pip_preset", PipIndex + 1, PipPresetIndex + 1));


            Connection.UpdatePipPreset(PipIndex, PipPresetIndex);
            Pip_SelectPreset();
        }

        private void Pip_Button_Copy_OnClick(object sender, RoutedEventArgs e)
        {
            var frameworkElement = sender as FrameworkElement;
            if (frameworkElement != null)
            {
                // Menu items are taken in flat order with four presets per control, so control 1,
                // preset 2 is item 6. That item is disabled so a preset cannot be copied onto
                // itself. i counts every item, including ones that are not MenuItems.
                int currentIndex = PipIndex * 4 + PipPresetIndex;

                int i = 0;
                foreach (var item in frameworkElement.ContextMenu.Items)
                {
                    var menuItem = item as System.Windows.Controls.MenuItem;
                    if (menuItem != null)
                    {
                        menuItem.IsEnabled = (i != currentIndex);
                    }
                    i++;
                }

                frameworkElement.ContextMenu.IsOpen = true;
            }
        }

        private void menuItem_PipCopyPreset_Click(object sender, RoutedEventArgs e)
        {
            if ((Connection == null) || (Pip_ProcessEvents == false))
                return;

            var menuItem = sender as FrameworkElement;
            int sourceIndex;
            if (menuItem != null && int.TryParse(menuItem.Tag as string, out sourceIndex))
            {
                // Tag "6" splits into control 1 and preset 2, the reverse of the currentIndex
                // formula in the copy button handler.
                int index = sourceIndex / 4;
                int presetIndex = sourceIndex % 4;

                // A copy onto itself is refused here as well as by the disabled menu item.
                if ((index == PipIndex) && (presetIndex == PipPresetIndex))
                    return;

                Connection.PipControls[PipIndex].Presets[PipPresetIndex].CopyFrom(Connection.PipControls[index].Presets[presetIndex]);
                Connection.UpdatePipPreset(PipIndex, PipPresetIndex);
                Pip_SelectPreset();
            }
        }
        #endregion
    }
}
