// Stand-in for the settings objects the switcher's connection library hands out: palette and
// transition entries, replay settings and logo positions. Bound properties notify and raise
// Modified, so an edit made in the window reaches the device through the program's handlers.
using System;
using System.Net;
using System.Windows.Media;
using SwitcherControl;

namespace SwitcherConnection
{
	/// <summary>
	/// One colour of the switcher's palette.
	/// </summary>
	public class PaletteEntry : ControlItemSetting
	{
		internal static readonly Color[] DefaultColors =
		{
			Colors.White, Colors.Black, Colors.Red, Colors.Lime, Colors.Blue, Colors.Yellow, Colors.Cyan, Colors.Magenta,
			Colors.Orange, Colors.Purple, Colors.Gray, Colors.DarkGray, Colors.Silver, Colors.Maroon, Colors.Green, Colors.Navy
		};

		private Color _color;

		public PaletteEntry(int index)
			: base(index)
		{ }

		public Color Color
		{
			get { return _color; }
			set { Set(ref _color, value); }
		}
	}

	/// <summary>
	/// One transition of the switcher, with its duration in frames.
	/// </summary>
	public class TransitionEntry : ControlItemSetting
	{
		internal const int Count = 7;
		internal const int DefaultDuration = 25;

		private int _duration;

		public TransitionEntry(int index)
			: base(index)
		{
			Name = "TRANSITION " + (index + 1);
		}

		public string Name { get; private set; }

		public int Duration
		{
			get { return _duration; }
			set { Set(ref _duration, value); }
		}
	}

	/// <summary>
	/// Replay board settings: the streaming targets set through the Set* calls, and the modes and
	/// sources the replay tab's combo boxes bind to. Any change raises Modified.
	/// </summary>
	public class ReplaySettings : ControlItem
	{
		public event EventHandler Modified;

		private IPAddress _stream1IPAddress = IPAddress.Any;
		private IPAddress _stream2IPAddress = IPAddress.Any;
		private IPAddress _stream3IPAddress = IPAddress.Any;
		private IPAddress _externalReplaysIPAddress = IPAddress.Any;
		private int _stream1UDPPort;
		private int _stream2UDPPort;
		private int _stream3UDPPort;
		private readonly int[] _selections = new int[12];

		protected override void OnModified()
		{
			Modified?.Invoke(this, EventArgs.Empty);
		}

		public IPAddress Stream1IPAddress { get { return _stream1IPAddress; } private set { Set(ref _stream1IPAddress, value); } }
		public IPAddress Stream2IPAddress { get { return _stream2IPAddress; } private set { Set(ref _stream2IPAddress, value); } }
		public IPAddress Stream3IPAddress { get { return _stream3IPAddress; } private set { Set(ref _stream3IPAddress, value); } }
		public IPAddress ExternalReplaysIPAddress { get { return _externalReplaysIPAddress; } private set { Set(ref _externalReplaysIPAddress, value); } }
		public int Stream1UDPPort { get { return _stream1UDPPort; } private set { Set(ref _stream1UDPPort, value); } }
		public int Stream2UDPPort { get { return _stream2UDPPort; } private set { Set(ref _stream2UDPPort, value); } }
		public int Stream3UDPPort { get { return _stream3UDPPort; } private set { Set(ref _stream3UDPPort, value); } }

		public int InternalBoardMode { get { return _selections[0]; } set { Set(ref _selections[0], value); } }
		public int InternalSource { get { return _selections[1]; } set { Set(ref _selections[1], value); } }
		public int InternalBoardMode2 { get { return _selections[2]; } set { Set(ref _selections[2], value); } }
		public int InternalSource2 { get { return _selections[3]; } set { Set(ref _selections[3], value); } }
		public int InternalBoardMode3 { get { return _selections[4]; } set { Set(ref _selections[4], value); } }
		public int InternalSource3 { get { return _selections[5]; } set { Set(ref _selections[5], value); } }
		public int ExternalBoardMode { get { return _selections[6]; } set { Set(ref _selections[6], value); } }
		public int ChannelSource1 { get { return _selections[7]; } set { Set(ref _selections[7], value); } }
		public int ChannelSource2 { get { return _selections[8]; } set { Set(ref _selections[8], value); } }
		public int ChannelSource3 { get { return _selections[9]; } set { Set(ref _selections[9], value); } }
		public int ChannelSource4 { get { return _selections[10]; } set { Set(ref _selections[10], value); } }
		public int AutoReturnTransition { get { return _selections[11]; } set { Set(ref _selections[11], value); } }

		public void SetStream1Settings(string ipAddress, int udpPort)
		{
			Stream1IPAddress = IPAddress.Parse(ipAddress);
			Stream1UDPPort = udpPort;
		}

		public void SetStream2Settings(string ipAddress, int udpPort)
		{
			Stream2IPAddress = IPAddress.Parse(ipAddress);
			Stream2UDPPort = udpPort;
		}

		public void SetStream3Settings(string ipAddress, int udpPort)
		{
			Stream3IPAddress = IPAddress.Parse(ipAddress);
			Stream3UDPPort = udpPort;
		}

		public void SetExternalReplaysIPAddress(string ipAddress)
		{
			ExternalReplaysIPAddress = IPAddress.Parse(ipAddress);
		}
	}

	/// <summary>
	/// Positions of the three logo boxes, in 8-pixel steps (see LogoCanvas), and the logo slot
	/// each of the first two shows. The boxes start apart: top left, top right and bottom right.
	/// </summary>
	public class LogoSettings
	{
		public class Logo
		{
			public int PosX { get; set; }
			public int PosY { get; set; }
			public int Slot { get; set; }

			internal Logo Copy()
			{
				return (Logo)MemberwiseClone();
			}
		}

		public Logo[] Logos { get; private set; } = { new Logo { PosX = 18, PosY = 2 }, new Logo { PosX = 204, PosY = 2 }, new Logo { PosX = 204, PosY = 112 } };
	}
}
