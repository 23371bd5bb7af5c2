// Stand-in for the switcher device and its connection library (namespace and class
// SwitcherConnection). It simulates one switcher in memory, which answers at an address of this
// machine: Start() reports the session connected from another thread, setters store and getters
// return what was stored, and the Update* calls that would send an item to the device find it
// already held here. The switcher's state is kept for the program's run; each connection is a
// session of its own.
using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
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
		/// <summary>
		/// How long a connection waits for an answer before it fails, in ms.
		/// </summary>
		private const int ResponseTimeout = 3000;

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

		// The one simulated switcher: its state is static, so the session that the window makes on
		// each connect finds what the sessions before it set.
		private static readonly int[] OutputSelection = new int[OutputCount];
		private static readonly int[] OutputAuxSelection = new int[OutputAuxCount];
		private static readonly int[] VideoSourceForInput = Enumerable.Range(0, MappedInputCount).ToArray();
		private static readonly int[] AudioSourceForInput = Enumerable.Range(0, MappedInputCount).ToArray();
		private static ControlItemOutputSettings[] SwitcherOutputs;
		private static ControlItemSourceSettings[] SwitcherInputs;
		private static PaletteEntry[] SwitcherPalette;
		private static TransitionEntry[] SwitcherTransitions;
		private static PipControl[] SwitcherPipControls;
		private static readonly bool[] SwitcherSourceStillEnable = new bool[SourceStillCount];
		private static readonly int[] SwitcherSourceStillSlot = new int[SourceStillCount];
		private static readonly ReplaySettings SwitcherReplaySettings = new ReplaySettings();

		public ControlItemOutputSettings[] Outputs { get { return SwitcherOutputs; } }
		public ControlItemSourceSettings[] Inputs { get { return SwitcherInputs; } }
		public PaletteEntry[] Palette { get { return SwitcherPalette; } }
		public TransitionEntry[] Transitions { get { return SwitcherTransitions; } }
		public PipControl[] PipControls { get { return SwitcherPipControls; } }
		public bool[] SourceStillEnable { get { return SwitcherSourceStillEnable; } }
		public int[] SourceStillSlot { get { return SwitcherSourceStillSlot; } }
		public ReplaySettings ReplaySettings { get { return SwitcherReplaySettings; } }

		public int NumberOfOutputs { get { return Outputs.Length; } }
		public int NumberOfInputs { get { return Inputs.Length; } }

		/// <summary>
		/// A session with the switcher at address. The first one finds the switcher in its default
		/// state: output 4 is the HDMI output, the others SDI; inputs 3 and 4 are switchable.
		/// </summary>
		public SwitcherConnection(IPAddress address)
		{
			Address = address;
			if (SwitcherOutputs != null)
				return;
			SwitcherOutputs = Enumerable.Range(0, OutputCount).Select(i => new ControlItemOutputSettings(i, "OUTPUT " + (i + 1),
				(i == 3) ? ControlItemOutputSettings.OutputType.HDMI : ControlItemOutputSettings.OutputType.SDI)).ToArray();
			SwitcherInputs = Enumerable.Range(0, InputCount).Select(i => new ControlItemSourceSettings(i, "IN " + (i + 1), (i == 2) || (i == 3))).ToArray();
			SwitcherPalette = Enumerable.Range(0, PaletteEntry.DefaultColors.Length).Select(i => new PaletteEntry(i)).ToArray();
			SwitcherTransitions = Enumerable.Range(0, TransitionEntry.Count).Select(i => new TransitionEntry(i)).ToArray();
			PaletteSetDefaut();
			TransitionsSetDefaut();
			SwitcherPipControls = Enumerable.Range(0, 2).Select(i => new PipControl { Background = i }).ToArray();
		}

		#region Session
		/// <summary>
		/// Returns at once; the state follows through ConnectionStateChanged from another thread,
		/// unless Stop() came first. The simulated switcher answers only at an address of this
		/// machine (loopback or an address of one of its interfaces); elsewhere the session fails
		/// with NoResponse once the wait for an answer is over.
		/// </summary>
		public void Start()
		{
			ThreadPool.QueueUserWorkItem(state =>
			{
				bool answers = IPAddress.IsLoopback(Address) || NetworkInterface.GetAllNetworkInterfaces()
					.SelectMany(i => i.GetIPProperties().UnicastAddresses).Any(unicast => unicast.Address.Equals(Address));
				if (!answers)
					Thread.Sleep(ResponseTimeout);
				if (IsStopped)
					return;
				if (answers)
				{
					StartStreams();
					IsConnected = true;
				}
				ConnectionStateChanged?.Invoke(this, new ConnectionStateChangedEventArgs(answers, ConnectionError.NoResponse));
			});
		}

		/// <summary>
		/// Ends the session. A session that was connected reports its end through
		/// ConnectionStateChanged, as a dropped link does; that takes the window back to its connect view.
		/// </summary>
		public void Stop()
		{
			IsStopped = true;
			StopStreams();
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
