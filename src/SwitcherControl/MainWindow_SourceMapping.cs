/*
 * Maps each switcher input to a video source and an audio source through two lists of combo boxes.
 * Tab_SourceMapping_Init fills SourceMappingVideo with 13 combos and SourceMappingAudio with 16,
 * in a fixed order, and a combo's position in its list is the input index passed to Connection.
 * Update reads every mapping from Connection while SourceMapping_ProcessEvents is cleared, so the
 * selection events it triggers are ignored. The handlers clear the same flag while they write, so
 * their own changes are not handled again. Audio changes for indexes below 13 also refresh audio
 * mixer channel index + 2.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace SwitcherControl
{
    public partial class MainWindow
    {
        #region Source Mapping

        private void Tab_SourceMapping_Init()
        {
            // The names skip 12 to 14, so SourceMappingVideo15 sits at index 11 and
            // SourceMappingVideo16 at index 12; Connection gets the index, not the number in the
            // name.
            SourceMappingVideo.Add(SourceMappingVideo1);
            SourceMappingVideo.Add(SourceMappingVideo2);
            SourceMappingVideo.Add(SourceMappingVideo3);
            SourceMappingVideo.Add(SourceMappingVideo4);
            SourceMappingVideo.Add(SourceMappingVideo5);
            SourceMappingVideo.Add(SourceMappingVideo6);
            SourceMappingVideo.Add(SourceMappingVideo7);
            SourceMappingVideo.Add(SourceMappingVideo8);
            SourceMappingVideo.Add(SourceMappingVideo9);
            SourceMappingVideo.Add(SourceMappingVideo10);
            SourceMappingVideo.Add(SourceMappingVideo11);
            SourceMappingVideo.Add(SourceMappingVideo15);
            SourceMappingVideo.Add(SourceMappingVideo16);

            for (int i = 0; i < SourceMappingVideo.Count; i++)
                SourceMappingVideo[i].ItemsSource = InputsListVideoSources;

            // The audio list holds the same 13 combos plus 17, 18 and 19, which sit at indexes 13
            // to 15.
            SourceMappingAudio.Add(SourceMappingAudio1);
            SourceMappingAudio.Add(SourceMappingAudio2);
            SourceMappingAudio.Add(SourceMappingAudio3);
            SourceMappingAudio.Add(SourceMappingAudio4);
            SourceMappingAudio.Add(SourceMappingAudio5);
            SourceMappingAudio.Add(SourceMappingAudio6);
            SourceMappingAudio.Add(SourceMappingAudio7);
            SourceMappingAudio.Add(SourceMappingAudio8);
            SourceMappingAudio.Add(SourceMappingAudio9);
            SourceMappingAudio.Add(SourceMappingAudio10);
            SourceMappingAudio.Add(SourceMappingAudio11);
            SourceMappingAudio.Add(SourceMappingAudio15);
            SourceMappingAudio.Add(SourceMappingAudio16);
            SourceMappingAudio.Add(SourceMappingAudio17);
            SourceMappingAudio.Add(SourceMappingAudio18);
            SourceMappingAudio.Add(SourceMappingAudio19);

            for (int i = 0; i < SourceMappingAudio.Count; i++)
                SourceMappingAudio[i].ItemsSource = InputsListAudioSources;

            // Audio combo 17, at index 13, gets the replay list in place of the common list set by
            // the loop above.
            SourceMappingAudio17.ItemsSource = InputsListAudioSourcesReplay;
        }

        private void Tab_SourceMapping_Update()
        {
            SourceMapping_ProcessEvents = false;

            for (int i = 0; i < SourceMappingVideo.Count; i++)
                SourceMapping_UpdateSourceVideo(i);

            for (int i = 0; i < SourceMappingAudio.Count; i++)
                SourceMapping_UpdateSourceAudio(i);

            SourceMapping_ProcessEvents = true;
        }

        private void SourceMapping_UpdateSourceVideo(int index)
        {
            if (Connection != null)
            {
                SourceMappingVideo[index].SelectedValue = Connection.GetVideoSourceForInput(index);
            }
        }

        private void SourceMapping_UpdateSourceAudio(int index)
        {
            if (Connection != null)
            {
                SourceMappingAudio[index].SelectedValue = Connection.GetAudioSourceForInput(index);
            }
        }

        private void SourceMapping_ComboBox_Audio_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // ignore settings modifyed when initializing UI
            if (SourceMapping_ProcessEvents == false)
                return;

            // The flag is cleared while writing, so selection events raised by this work are
            // ignored.
            SourceMapping_ProcessEvents = false;

            // find the index
            var comboBox = (System.Windows.Controls.ComboBox)sender;
            // The sender is found by reference, and its position in the list is the input index.
            for (int index = 0; index < SourceMappingAudio.Count; index++)
            {
                if (SourceMappingAudio[index] == comboBox)
                {
                    if (Connection != null)
                    {
                        Connection.SetAudioSourceForInput(index, Convert.ToInt32(SourceMappingAudio[index].SelectedValue));
                    }
                    // Mixer channels are refreshed only for indexes below 13, offset by 2: input 0
                    // refreshes channel 2 and input 12 refreshes channel 14.
                    if (index < 13)
                    {
                        AudioMixer_UpdateChannel(index + 2);
                    }
                }
            }

            SourceMapping_ProcessEvents = true;
        }

        private void SourceMapping_ComboBox_Video_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // ignore settings modifyed when initializing UI
            if (SourceMapping_ProcessEvents == false)
                return;

            SourceMapping_ProcessEvents = false;

            // find the index
            var comboBox = (System.Windows.Controls.ComboBox)sender;
            for (int index = 0; index < SourceMappingVideo.Count; index++)
            {
                if (SourceMappingVideo[index] == comboBox)
                {
                    bool audioChanged = false;
                    if (Connection != null)
                    {
                        // The chosen value is written as both the video and the audio source of
                        // the input. The audio combo and the mixer are refreshed only when
                        // SetAudioSourceForInput reports a change.
                        int value = Convert.ToInt32(SourceMappingVideo[index].SelectedValue);
                        Connection.SetVideoSourceForInput(index, value);
                        audioChanged = Connection.SetAudioSourceForInput(index, value);
                    }
                    if (audioChanged == true)
                    {
                        SourceMapping_UpdateSourceAudio(index);

                        if (index < 13)
                        {
                            AudioMixer_UpdateChannel(index + 2);
                        }
                    }
                }
            }

            SourceMapping_ProcessEvents = true;
        }

        private void SourceMapping_Button_Default_OnClick(object sender, RoutedEventArgs e)
        {
            // ignore settings modifyed when initializing UI
            if (SourceMapping_ProcessEvents == false)
                return;

            SourceMapping_ProcessEvents = false;

            // By default each video combo maps to its own index.
            for (int i = 0; i < SourceMappingVideo.Count; i++)
                SourceMappingVideo[i].SelectedValue = i;

            // With 16 audio combos, indexes 0 to 12 map to themselves, and the last three (13, 14,
            // 15) get 20, 19 and 20.
            for (int i = 0; i < SourceMappingAudio.Count - 3; i++)
                SourceMappingAudio[i].SelectedValue = i;
            SourceMappingAudio[SourceMappingAudio.Count - 3].SelectedValue = 20;
            SourceMappingAudio[SourceMappingAudio.Count - 2].SelectedValue = 19;
            SourceMappingAudio[SourceMappingAudio.Count - 1].SelectedValue = 20;
            
            // The values are read back from the combos after the defaults are set, then sent to
            // Connection one input at a time.
            for (int i = 0; i < SourceMappingVideo.Count; i++)
            {
                if (Connection != null)
                {
                    Connection.SetVideoSourceForInput(i, Convert.ToInt32(SourceMappingVideo[i].SelectedValue));
                }
            }

            for (int i = 0; i < SourceMappingAudio.Count; i++)
            {
                if (Connection != null)
                {
                    Connection.SetAudioSourceForInput(i, Convert.ToInt32(SourceMappingAudio[i].SelectedValue));
                }
                if (i < 13)
                {
                    AudioMixer_UpdateChannel(i + 2);
                }
            }

            SourceMapping_ProcessEvents = true;
        }
        #endregion
    }
}
