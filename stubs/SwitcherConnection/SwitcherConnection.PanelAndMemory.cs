// Stand-in for the switcher device (continued): the control panel's keys, lamps and T-bar, the
// audio mixer faders, the event memories, factory and soft reset, and the media memory that holds
// the multiviewer labels (media type 3). Values are kept in memory; the device's answers are
// raised as its events.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Media;
using System.Xml.Linq;

namespace SwitcherConnection
{
	public partial class SwitcherConnection
	{
		private const int AudioChannelCount = 15;
		private const int EventCount = 8;
		private const int MediaTypeMultiViewLabels = 3;

		private static readonly byte[] LEDStates = new byte[256];
		private static readonly int[] AudioFaders = new int[AudioChannelCount];
		private static readonly EventMemory[] Events = new EventMemory[EventCount];
		private static int SwitcherHandlePos;
		private static readonly Dictionary<int, byte[]> MediaMemory = new Dictionary<int, byte[]>
		{
			{ MediaTypeMultiViewLabels << 16, DefaultMultiViewLabels() }
		};

		#region Control panel
		/// <summary>
		/// A control panel key code, as the panel's keys send them. The simulated panel has no
		/// switching logic: each code toggles the lamp with the same number, and the switcher
		/// reports its lamps through LEDStateChanged.
		/// </summary>
		public void SendKeyCode(int code)
		{
			LEDStates[code & 0xFF] ^= 1;
			LEDStateChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// State of one lamp: 0 off, 1 on, 2 blinking.
		/// </summary>
		public int GetLEDState(int code)
		{
			return LEDStates[code & 0xFF];
		}

		/// <summary>
		/// Position of the transition handle (T-bar). The switcher raises HandlePosChanged when its
		/// own handle moves; a position set from here moves no handle.
		/// </summary>
		public int HandlePos { get { return SwitcherHandlePos; } set { SwitcherHandlePos = value; } }
		#endregion

		#region Audio mixer
		public int GetAudioFader(int channel)
		{
			return AudioFaders[channel];
		}

		public void SetAudioFader(int channel, int level)
		{
			AudioFaders[channel] = level;
		}
		#endregion

		#region Events
		/// <summary>
		/// An event memory: its label and a copy of the switcher's settings when it was saved.
		/// </summary>
		private class EventMemory
		{
			public string Label;
			public Array[] Values;
			public Color[] Colors;
			public int[] Durations;
			public PipControl[] PipControls;
			public LogoSettings.Logo[] Logos;
		}

		/// <summary>
		/// The settings an event holds as plain values: routing and aux, source mapping, faders,
		/// source stills and lamps.
		/// </summary>
		private static Array[] EventValues()
		{
			return new Array[] { OutputSelection, OutputAuxSelection, VideoSourceForInput, AudioSourceForInput, AudioFaders, SwitcherSourceStillEnable, SwitcherSourceStillSlot, LEDStates };
		}

		/// <summary>
		/// Label of a saved event memory; null while nothing is saved there.
		/// </summary>
		public string GetEventLabel(int index)
		{
			return Events[index]?.Label;
		}

		public void SaveEvent(int index, string label)
		{
			Events[index] = new EventMemory
			{
				Label = label ?? "",
				Values = EventValues().Select(values => (Array)values.Clone()).ToArray(),
				Colors = Palette.Select(entry => entry.Color).ToArray(),
				Durations = Transitions.Select(entry => entry.Duration).ToArray(),
				PipControls = PipControls.Select(control => control.Copy()).ToArray(),
				Logos = LogoSettings.Logos.Select(logo => logo.Copy()).ToArray()
			};
		}

		/// <summary>
		/// Puts the event's copy of the settings back and reports them through SettingsUpdated,
		/// and the lamps through LEDStateChanged. An empty event memory changes nothing.
		/// </summary>
		public void LoadEvent(int index)
		{
			EventMemory saved = Events[index];
			if (saved == null)
				return;
			Array[] values = EventValues();
			for (int i = 0; i < values.Length; i++)
				Array.Copy(saved.Values[i], values[i], values[i].Length);
			for (int i = 0; i < Palette.Length; i++)
				Palette[i].Color = saved.Colors[i];
			for (int i = 0; i < Transitions.Length; i++)
				Transitions[i].Duration = saved.Durations[i];
			for (int i = 0; i < PipControls.Length; i++)
				PipControls[i].CopyFrom(saved.PipControls[i]);
			for (int i = 0; i < LogoSettings.Logos.Length; i++)
				LogoSettings.Logos[i] = saved.Logos[i].Copy();
			SettingsUpdated?.Invoke(this, EventArgs.Empty);
			LEDStateChanged?.Invoke(this, EventArgs.Empty);
		}
		#endregion

		#region Reset
		/// <summary>
		/// Restores the default palette, transitions, source mapping and faders, then reports the
		/// new settings.
		/// </summary>
		public void FactoryReset()
		{
			PaletteSetDefaut();
			TransitionsSetDefaut();
			for (int i = 0; i < MappedInputCount; i++)
			{
				VideoSourceForInput[i] = i;
				AudioSourceForInput[i] = i;
			}
			Array.Clear(AudioFaders, 0, AudioFaders.Length);
			SettingsUpdated?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Restarts the switcher's processor; the simulated switcher has nothing to restart.
		/// </summary>
		public void SoftReset()
		{ }
		#endregion

		#region Media memory
		/// <summary>
		/// Writes one media slot. The transfer reports its progress and its end from another thread
		/// with MemoryIOEvent (DownloadLabels for the multiviewer labels, DownloadMedia otherwise).
		/// </summary>
		public void WriteMedia(int mediaType, int slot, byte[] data)
		{
			var type = (mediaType == MediaTypeMultiViewLabels) ? MemoryOperationEventArgs.EventType.DownloadLabels : MemoryOperationEventArgs.EventType.DownloadMedia;
			byte[] memory = new byte[data.Length];
			MemoryTransfer(type, data, memory, () =>
			{
				lock (MediaMemory)
				{
					MediaMemory[(mediaType << 16) + slot] = memory;
				}
			});
		}

		/// <summary>
		/// Contents of one media slot; null when it is empty.
		/// </summary>
		public byte[] ReadMedia(int mediaType, int slot)
		{
			lock (MediaMemory)
			{
				byte[] data;
				return MediaMemory.TryGetValue((mediaType << 16) + slot, out data) ? data : null;
			}
		}

		/// <summary>
		/// The labels a new switcher shows on its 1920x1080 multiviewer: preview (491) and program
		/// (492) on the top half, the 14 source windows in two rows of seven below.
		/// </summary>
		private static byte[] DefaultMultiViewLabels()
		{
			int[] ids = { 491, 492, 401, 402, 403, 404, 405, 406, 407, 408, 409, 410, 411, 412, 423, 424 };
			string[] names = { "PREVIEW", "PROGRAM", "IN 1", "IN 2", "IN 3", "IN 4", "IN 5", "IN 6", "IN 7", "IN 8", "IN 9", "IN 10", "IN 11", "IN 12", "MP 1", "MP 2" };
			var labels = new XElement("labels", ids.Select((id, i) =>
			{
				bool big = i < 2;
				int width = big ? 960 : 274;
				int x = big ? i * 960 : ((i - 2) % 7) * 274;
				int y = big ? 510 : 540 + ((i - 2) / 7) * 270 + 240;
				return new XElement("label",
					new XAttribute("id", id), new XAttribute("x", x), new XAttribute("y", y),
					new XAttribute("width", width), new XAttribute("height", 30), new XAttribute("font_size", 20),
					new XAttribute("label", names[i]), new XAttribute("font_face", "Arial"), new XAttribute("font_weight", "Bold"),
					new XAttribute("color", "#FFFFFF"), new XAttribute("background", "#000000"));
			}));
			return Encoding.UTF8.GetBytes(labels.ToString());
		}
		#endregion
	}
}
