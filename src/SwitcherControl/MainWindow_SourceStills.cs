/*
 * Lets the user turn on a still image for each input and choose its media slot. Init collects 13
 * check boxes and 13 slot combos in matching order, so one index names the same input in both
 * lists and in Connection.SourceStillEnable and Connection.SourceStillSlot. Update copies those
 * arrays into the controls while SourceStill_ProcessEvents is cleared. The click and selection
 * handlers find the sender's index, write the value into the array, and call
 * Connection.UpdateSourceSettings for that index.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace SwitcherControl
{
    public partial class MainWindow
    {
        #region Source Stills

        private void Tab_SourceStills_Init()
        {
            // source stills tab
            SourceStillsEnabled.Add(SourceStillEnable1);
            // The names jump from 11 to 13, so SourceStillEnable13 is index 11 and
            // SourceStillEnable14 is index 12; the slot list below follows the same order.
            SourceStillsEnabled.Add(SourceStillEnable2);
            SourceStillsEnabled.Add(SourceStillEnable3);
            SourceStillsEnabled.Add(SourceStillEnable4);
            SourceStillsEnabled.Add(SourceStillEnable5);
            SourceStillsEnabled.Add(SourceStillEnable6);
            SourceStillsEnabled.Add(SourceStillEnable7);
            SourceStillsEnabled.Add(SourceStillEnable8);
            SourceStillsEnabled.Add(SourceStillEnable9);
            SourceStillsEnabled.Add(SourceStillEnable10);
            SourceStillsEnabled.Add(SourceStillEnable11);
            SourceStillsEnabled.Add(SourceStillEnable13);
            SourceStillsEnabled.Add(SourceStillEnable14);

            SourceStillsSlots.Add(SourceStillSlot1);
            SourceStillsSlots.Add(SourceStillSlot2);
            SourceStillsSlots.Add(SourceStillSlot3);
            SourceStillsSlots.Add(SourceStillSlot4);
            SourceStillsSlots.Add(SourceStillSlot5);
            SourceStillsSlots.Add(SourceStillSlot6);
            SourceStillsSlots.Add(SourceStillSlot7);
            SourceStillsSlots.Add(SourceStillSlot8);
            SourceStillsSlots.Add(SourceStillSlot9);
            SourceStillsSlots.Add(SourceStillSlot10);
            SourceStillsSlots.Add(SourceStillSlot11);
            SourceStillsSlots.Add(SourceStillSlot13);
            SourceStillsSlots.Add(SourceStillSlot14);

            // Every slot combo lists the same MediaSlotsStills items, so a slot's SelectedIndex is
            // its position in that list.
            for (int i = 0; i < SourceStillsSlots.Count; i++)
                SourceStillsSlots[i].ItemsSource = MediaSlotsStills;
        }

        private void Tab_SourceStills_Update()
        {
            SourceStill_ProcessEvents = false;

            for (int i = 0; i < SourceStillsEnabled.Count; i++)
                SourceStill_UpdateEnabled(i);

            for (int i = 0; i < SourceStillsSlots.Count; i++)
                SourceStill_UpdateSlot(i);

            SourceStill_ProcessEvents = true;
        }

        private void SourceStill_UpdateEnabled(int index)
        {
            if (Connection != null)
            {
                SourceStillsEnabled[index].IsChecked = Connection.SourceStillEnable[index];
            }
        }

        private void SourceStill_UpdateSlot(int index)
        {
            if (Connection != null)
            {
                // The stored slot number is used directly as the combo's selected index.
                SourceStillsSlots[index].SelectedIndex = Connection.SourceStillSlot[index];
            }
        }

        private void SourceStill_CheckBox_Enable_OnClick(object sender, RoutedEventArgs e)
        {
            // ignore settings modifyed when initializing UI
            if (SourceStill_ProcessEvents == false)
                return;

            SourceStill_ProcessEvents = false;

            // find the index
            var checkBox = (System.Windows.Controls.CheckBox)sender;
            for (int index = 0; index < SourceStillsEnabled.Count; index++)
            {
                if (SourceStillsEnabled[index] == checkBox)
                {
                    if (Connection != null)
                    {
                        // A null check state counts as off.
                        Connection.SourceStillEnable[index] = checkBox.IsChecked.GetValueOrDefault();
                        Connection.UpdateSourceSettings(index);
                    }
                }
            }

            SourceStill_ProcessEvents = true;
        }

        private void SourceStill_ComboBox_Slot_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // ignore settings modifyed when initializing UI
            if (SourceStill_ProcessEvents == false)
                return;

            SourceStill_ProcessEvents = false;

            // find the index
            var comboBox = (System.Windows.Controls.ComboBox)sender;
            for (int index = 0; index < SourceStillsSlots.Count; index++)
            {
                if (SourceStillsSlots[index] == comboBox)
                {
                    if (Connection != null)
                    {
                        int value = SourceStillsSlots[index].SelectedIndex;
                        // -1 means nothing is selected; it is not written, so the stored slot
                        // keeps its old value.
                        if (value != -1)
                        {
                            Connection.SourceStillSlot[index] = value;
                            Connection.UpdateSourceSettings(index);
                        }
                    }
                }
            }

            SourceStill_ProcessEvents = true;
        }

        #endregion
    }
}
