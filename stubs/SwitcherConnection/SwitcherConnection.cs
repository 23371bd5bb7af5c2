// Stand-in for the switcher device and its connection library (namespace and class
// SwitcherConnection). It simulates one switcher in memory, with no network: Start() reports the
// session connected from another thread, setters store and getters return what was stored, and the
// Update* calls that would send an item to the device find it already held here.
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using SwitcherControl;

namespace SwitcherConnection
{
	public enum ConnectionError
	{
		NoResponse,
		WrongModel,
		ChecksumError
	}

	public class ConnectionStateChangedEventArgs : EventArgs
	{
		public bool isConnected { get; private set; }
		/// <summary>
		/// Why the session failed; read only when isConnected is false.
		/// </summary>
		public ConnectionError Error { get; private set; }

		public ConnectionStateChangedEventArgs(bool connected, ConnectionError error)
		{
			isConnected = connected;
			Error = error;
		}
	}

	/// <summary>
	/// Progress of a media, label or thumbnail transfer: Type names the transfer, ProgressEvent its
	/// state (Completed or Aborted at its end).
	/// </summary>
	public partial class MemoryOperationEventArgs : EventArgs
	{
		public enum EventType
		{
			UploadMedia,
			DownloadMedia,
			DownloadLabels,
			DownloadMediaThumbnails,
			Completed,
			Aborted
		}

		public EventType Type { get; private set; }
		public EventType ProgressEvent { get; private set; }

		public MemoryOperationEventArgs(EventType type, EventType progressEvent)
		{
			Type = type;
			ProgressEvent = progressEvent;
		}
	}

	/// <summary>
	/// Session with one switcher. Events may be raised from any thread.
	/// </summary>
	public partial class SwitcherConnection
	{
		private const int OutputCount = 6;
		private const int OutputAuxCount = 3;
		private const int InputCount = 11;
		private const int MappedInputCount = 16;
		private const int SourceStillCount = 13;

		public event EventHandler<ConnectionStateChangedEventArgs> ConnectionStateChanged;
		public event EventHandler SettingsUpdated;
		public event EventHandler LEDStateChanged;
		public event EventHandler<MemoryOperationEventArgs> MemoryIOEvent;
#pragma warning disable 67 // raised by the device on changes of its own, which the simulation never makes
		public event EventHandler HandlePosChanged;
#pragma warning restore 67

		private readonly IPAddress Address;
		private volatile bool IsStopped = false;
		private volatile bool IsConnected = false;

		private readonly int[] OutputSelection = new int[OutputCount];
		private readonly int[] OutputAuxSelection = new int[OutputAuxCount];
		private readonly int[] VideoSourceForInput = Enumerable.Range(0, MappedInputCount).ToArray();
		private readonly int[] AudioSourceForInput = Enumerable.Range(0, MappedInputCount).ToArray();

		public ControlItemOutputSettings[] Outputs { get; private set; }
		public ControlItemSourceSettings[] Inputs { get; private set; }
		public PaletteEntry[] Palette { get; private set; }
		public TransitionEntry[] Transitions { get; private set; }
		public PipControl[] PipControls { get; private set; }
		public bool[] SourceStillEnable { get; private set; }
		public int[] SourceStillSlot { get; private set; }
		public ReplaySettings ReplaySettings { get; private set; }

		public int NumberOfOutputs { get { return Outputs.Length; } }
		public int NumberOfInputs { get { return Inputs.Length; } }

		/// <summary>
		/// A fresh switcher in its default state: output 4 is the HDMI output, the others SDI.
		/// </summary>
		public SwitcherConnection(IPAddress address)
		{
			Address = address;
			Outputs = Enumerable.Range(0, OutputCount).Select(i => new ControlItemOutputSettings(i, "OUTPUT " + (i + 1),
				(i == 3) ? ControlItemOutputSettings.OutputType.HDMI : ControlItemOutputSettings.OutputType.SDI)).ToArray();
			Inputs = Enumerable.Range(0, InputCount).Select(i => new ControlItemSourceSettings(i, "IN " + (i + 1), false)).ToArray();
			Palette = Enumerable.Range(0, PaletteEntry.DefaultColors.Length).Select(i => new PaletteEntry(i)).ToArray();
			Transitions = Enumerable.Range(0, TransitionEntry.Count).Select(i => new TransitionEntry(i)).ToArray();
			PaletteSetDefaut();
			TransitionsSetDefaut();
			PipControls = Enumerable.Range(0, 2).Select(i => new PipControl { Background = i }).ToArray();
			SourceStillEnable = new bool[SourceStillCount];
			SourceStillSlot = new int[SourceStillCount];
			ReplaySettings = new ReplaySettings();
		}

		#region Session
		/// <summary>
		/// Returns at once; the connected state follows through ConnectionStateChanged from another
		/// thread, unless Stop() came first.
		/// </summary>
		public void Start()
		{
			ThreadPool.QueueUserWorkItem(state =>
			{
				if (!IsStopped)
				{
					IsConnected = true;
					ConnectionStateChanged?.Invoke(this, new ConnectionStateChangedEventArgs(true, ConnectionError.NoResponse));
				}
			});
		}

		/// <summary>
		/// Ends the session. A session that was connected reports its end through
		/// ConnectionStateChanged, as a dropped link does; that takes the window back to its connect view.
		/// </summary>
		public void Stop()
		{
			IsStopped = true;
			if (IsConnected)
			{
				IsConnected = false;
				ConnectionStateChanged?.Invoke(this, new ConnectionStateChangedEventArgs(false, ConnectionError.NoResponse));
			}
		}

		/// <summary>
		/// Sets the switcher's clock to this PC's time; the simulated switcher uses the PC clock.
		/// </summary>
		public void SyncTime()
		{ }

		/// <summary>
		/// This PC's address on the interface that reaches the switcher. A UDP socket connect picks
		/// the route and sends nothing; it throws when there is no route.
		/// </summary>
		public IPAddress LocalIPAddress()
		{
			using (var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
			{
				socket.Connect(Address, 9);
				return ((IPEndPoint)socket.LocalEndPoint).Address;
			}
		}
		#endregion

		#region Routing
		public int GetOuputSelection(int output)
		{
			return OutputSelection[output];
		}

		public int GetOuputAuxSelection(int aux)
		{
			return OutputAuxSelection[aux];
		}

		public void SetOutputSelection(int output, int source)
		{
			OutputSelection[output] = source;
		}

		public void SetOutputAuxSelection(int aux, int source)
		{
			OutputAuxSelection[aux] = source;
		}

		public int GetVideoSourceForInput(int input)
		{
			return VideoSourceForInput[input];
		}

		public int GetAudioSourceForInput(int input)
		{
			return AudioSourceForInput[input];
		}

		public void SetVideoSourceForInput(int input, int source)
		{
			VideoSourceForInput[input] = source;
		}

		/// <summary>
		/// Returns true when the input's audio source changed.
		/// </summary>
		public bool SetAudioSourceForInput(int input, int source)
		{
			bool changed = AudioSourceForInput[input] != source;
			AudioSourceForInput[input] = source;
			return changed;
		}
		#endregion

		#region Settings
		/// <summary>
		/// Send one item (or the replay settings, or the PiP export) to the switcher. The simulated
		/// switcher holds the items it handed out, so an edit is already in place.
		/// </summary>
		public void UpdateOutputSettings(int index) { }
		public void UpdateInputSettings(int index) { }
		public void UpdatePalette(int index) { }
		public void UpdateTransition(int index) { }
		public void UpdateSourceSettings(int index) { }
		public void UpdatePipControls(int pip) { }
		public void UpdatePipPreset(int pip, int preset) { }
		public void UpdateReplaySettings() { }
		public void ExportPip() { }

		public void PaletteSetDefaut()
		{
			foreach (var entry in Palette)
				entry.Color = PaletteEntry.DefaultColors[entry.Index];
		}

		public void TransitionsSetDefaut()
		{
			foreach (var entry in Transitions)
				entry.Duration = TransitionEntry.DefaultDuration;
		}
		#endregion
	}
}
