/*
 * Runs the audio mixer tab. Tab_AudioMixer_Init groups each strip's controls into an AudioMixer in
 * AudioMixers, and a strip's position in that list is the channel number used in every Connection
 * call. Tab_AudioMixer_Update pulls each channel's source name and fader position from the
 * switcher. A fader the user moves is sent back through AudioMixer_OnFaderValueChanged.
 * AudioMixer_ProcessEvents is cleared around code-made fader changes, so the switcher's own values
 * are not echoed back to it. Level readings go to AudioMixer_UpdateIndicatorByIndex, which paints
 * each meter with a hard-edged gradient built by AudioMixer_LevelBrush.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using nsTextValuePair;

namespace SwitcherControl
{
    public partial class MainWindow
    {
        #region Audio Mixer

        /// <summary>
        /// Full meter height in the level units of the meter packets; the yellow and red marks are
        /// 49 and 59 of these 63 steps.
        /// </summary>
        const double AudioLevelFullScale = 63;

        private void Tab_AudioMixer_Init()
        {
            // The order of these adds fixes the channel numbers: the first strip is channel 0 and
            // the fifteenth is channel 14, both for the switcher calls and for the meter index.
            AudioMixers.Add(new AudioMixer(TextAudioSource1, SliderAudio1, LevelAudioL1, LevelAudioR1, ValueAudio1, LabelAudio1));
            AudioMixers.Add(new AudioMixer(TextAudioSource2, SliderAudio2, LevelAudioL2, LevelAudioR2, ValueAudio2, LabelAudio2));
            AudioMixers.Add(new AudioMixer(TextAudioSource3, SliderAudio3, LevelAudioL3, LevelAudioR3, ValueAudio3, LabelAudio3));
            AudioMixers.Add(new AudioMixer(TextAudioSource4, SliderAudio4, LevelAudioL4, LevelAudioR4, ValueAudio4, LabelAudio4));
            AudioMixers.Add(new AudioMixer(TextAudioSource5, SliderAudio5, LevelAudioL5, LevelAudioR5, ValueAudio5, LabelAudio5));
            AudioMixers.Add(new AudioMixer(TextAudioSource6, SliderAudio6, LevelAudioL6, LevelAudioR6, ValueAudio6, LabelAudio6));
            AudioMixers.Add(new AudioMixer(TextAudioSource7, SliderAudio7, LevelAudioL7, LevelAudioR7, ValueAudio7, LabelAudio7));
            AudioMixers.Add(new AudioMixer(TextAudioSource8, SliderAudio8, LevelAudioL8, LevelAudioR8, ValueAudio8, LabelAudio8));
            AudioMixers.Add(new AudioMixer(TextAudioSource9, SliderAudio9, LevelAudioL9, LevelAudioR9, ValueAudio9, LabelAudio9));
            AudioMixers.Add(new AudioMixer(TextAudioSource10, SliderAudio10, LevelAudioL10, LevelAudioR10, ValueAudio10, LabelAudio10));
            AudioMixers.Add(new AudioMixer(TextAudioSource11, SliderAudio11, LevelAudioL11, LevelAudioR11, ValueAudio11, LabelAudio11));
            AudioMixers.Add(new AudioMixer(TextAudioSource12, SliderAudio12, LevelAudioL12, LevelAudioR12, ValueAudio12, LabelAudio12));
            AudioMixers.Add(new AudioMixer(TextAudioSource13, SliderAudio13, LevelAudioL13, LevelAudioR13, ValueAudio13, LabelAudio13));
            AudioMixers.Add(new AudioMixer(TextAudioSource14, SliderAudio14, LevelAudioL14, LevelAudioR14, ValueAudio14, LabelAudio14));
            AudioMixers.Add(new AudioMixer(TextAudioSource15, SliderAudio15, LevelAudioL15, LevelAudioR15, ValueAudio15, LabelAudio15));

            // Before any connection, each value text shows its slider's own starting value and
            // both meters are drawn at level and peak 0, so every strip shows its colour zones
            // dimmed.
            for (int i = 0; i < AudioMixers.Count; i++)
            {
                AudioMixers[i].Value.Text = ((int)AudioMixers[i].Slider.Value).ToString();
                AudioMixer_UpdateIndicatorByIndex(i, 0, 0, 0, 0);
            }
        }

        private void Tab_AudioMixer_Update()
        {
            for (int i = 0; i < AudioMixers.Count; i++)
                AudioMixer_UpdateChannel(i);
        }

        /// <summary>
        /// Channels 2–14 are the mixer strips of audio inputs 0–12, so their source name follows
        /// the source mapping; channels 0 and 1 keep their own names. The fader is set without
        /// being sent back to the switcher.
        /// </summary>
        private void AudioMixer_UpdateChannel(int channel)
        {
            // Without a connection the strip keeps whatever it currently shows.
            if (Connection == null)
                return;

            // Setting Slider.Value below raises ValueChanged. With this flag off, the handler only
            // updates the text and sends nothing back to the switcher.
            AudioMixer_ProcessEvents = false;

            if (channel >= 2)
            {
                // Example: channel 5 gets the audio source mapped to input 3, and its text is
                // looked up by value in InputsListAudioSources.
                AudioMixers[channel].Source.Text = TextValuePair.GetTextByValue(InputsListAudioSources, Connection.GetAudioSourceForInput(channel - 2));
            }
            AudioMixers[channel].Slider.Value = Connection.GetAudioFader(channel);
            // The value is shown truncated to a whole number, so a fader at 47.8 reads 47.
            AudioMixers[channel].Value.Text = ((int)AudioMixers[channel].Slider.Value).ToString();

            AudioMixer_ProcessEvents = true;
        }

        private void AudioMixer_OnFaderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            for (int channel = 0; channel < AudioMixers.Count; channel++)
            {
                // The strip is found by comparing the sender with each slider, and its position in
                // the list is the channel that is sent.
                if (AudioMixers[channel].Slider == sender)
                {
                    // The text follows every change, code-made ones included; only the send to the
                    // switcher is gated by the flag.
                    AudioMixers[channel].Value.Text = ((int)e.NewValue).ToString();

                    // ignore settings modifyed when initializing UI
                    if ((AudioMixer_ProcessEvents == true) && (Connection != null))
                    {
                        Connection.SetAudioFader(channel, (int)e.NewValue);
                    }
                }
            }
        }

        /// <summary>
        /// Draws both meters of a strip from the bottom up: green to the yellow mark, yellow to the
        /// red mark, red above; lit up to the current level and at the peak, dim elsewhere.
        /// </summary>
        private void AudioMixer_UpdateIndicatorByIndex(int index, int leftCur, int leftPeak, int rightCur, int rightPeak)
        {
            // Readings for an index with no strip are dropped.
            if (index >= AudioMixers.Count)
                return;

            AudioMixers[index].LevelL.Fill = AudioMixer_LevelBrush(leftCur, leftPeak);
            AudioMixers[index].LevelR.Fill = AudioMixer_LevelBrush(rightCur, rightPeak);
        }

        private static Brush AudioMixer_LevelBrush(int current, int peak)
        {
            // Readings become fractions of the bar height, capped at 1, so any reading above 63
            // simply fills the bar.
            double level = Math.Min(current / AudioLevelFullScale, 1);
            double peakTop = Math.Min(peak / AudioLevelFullScale, 1);
            // The peak mark is one step tall and ends at the peak: a peak of 63 lights the band
            // from 62/63 up to the top.
            double peakBottom = Math.Max(peakTop - 1 / AudioLevelFullScale, 0);

            // Each span between two neighbouring edges gets one colour, so the stops come in pairs.
            List<double> edges = new List<double> { 0, level, peakBottom, peakTop, AudioLevelYellowMark, AudioLevelRedMark, 1 };
            // The level and the peak can fall anywhere among the marks, so the edges are sorted.
            // Duplicates are dropped so that no span has zero height. Example: with level and peak
            // 0 the edges 0, 0, 0, 0 collapse into one, leaving only the spans from 0 to yellow,
            // yellow to red and red to 1, all dim.
            edges = edges.Distinct().OrderBy(edge => edge).ToList();

            GradientStopCollection stops = new GradientStopCollection();
            for (int i = 0; i + 1 < edges.Count; i++)
            {
                double middle = (edges[i] + edges[i + 1]) / 2;
                // Testing the span's middle, not its ends, avoids ties at the shared edges. The
                // span is lit when the middle lies under the current level or inside the peak
                // step.
                bool lit = (middle < level) || ((peak > 0) && (middle > peakBottom) && (middle < peakTop));
                Color color;
                // The colour zone is chosen from the middle too. A span never crosses a mark,
                // because every mark is itself an edge.
                if (middle >= AudioLevelRedMark)
                    color = lit ? AudioLevelMeterColorActiveRed : AudioLevelMeterColorInactiveRed;
                else if (middle >= AudioLevelYellowMark)
                    color = lit ? AudioLevelMeterColorActiveYellow : AudioLevelMeterColorInactiveYellow;
                else
                    color = lit ? AudioLevelMeterColorActiveGreen : AudioLevelMeterColorInactiveGreen;
                // Two stops of one colour at the span's ends make a solid band. Neighbouring bands
                // share an offset, which gives a hard colour change instead of a blend.
                stops.Add(new GradientStop(color, edges[i]));
                stops.Add(new GradientStop(color, edges[i + 1]));
            }

            // The gradient runs from (0,1) to (0,0) in the rectangle's relative coordinates, so
            // offset 0 is the bottom of the bar and 1 is the top.
            LinearGradientBrush brush = new LinearGradientBrush(stops, new Point(0, 1), new Point(0, 0));
            // A frozen brush cannot change, so WPF need not track it; a new brush is built on
            // every update.
            brush.Freeze();
            return brush;
        }
        #endregion
    }
}
