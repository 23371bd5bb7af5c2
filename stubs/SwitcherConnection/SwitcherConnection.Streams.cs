// Stand-in for the switcher device (continued): what it sends over UDP while a session is started.
// It answers the window's meter query on port 9020 of its address with the levels of its audio
// inputs, and sends the multiviewer picture as replay stream 2 when that stream has the
// multiviewer source.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SwitcherConnection
{
	public partial class SwitcherConnection
	{
		private const int MeterPort = 9020;
		private const int MeterQueryCode = 2;
		private const int MeterLevelsCode = 3;
		/// <summary>
		/// The meters' full scale, and the level of the simulated input on every channel with its
		/// fader at MeterFaderTop, the top of the window's faders (the yellow mark).
		/// </summary>
		private const int MeterFullScale = 63;
		private const int MeterInputLevel = 49;
		private const int MeterFaderTop = 10;
		private const int MultiViewerSource = 7;
		/// <summary>
		/// Level packets go out every StreamPeriod ms, multiviewer frames every MultiViewerPeriod ms.
		/// </summary>
		private const int StreamPeriod = 100;
		private const int MultiViewerPeriod = 250;

		private UdpClient StreamSocket;

		/// <summary>
		/// Opens port 9020 at the switcher's address and sends from it on a thread of its own until
		/// the session stops. A port already taken leaves the session without meters and multiviewer.
		/// </summary>
		private void StartStreams()
		{
			try
			{
				StreamSocket = new UdpClient(new IPEndPoint(Address, MeterPort));
			}
			catch (SocketException)
			{
				return;
			}
			var thread = new Thread(Streams_MainLoop);
			thread.IsBackground = true;
			thread.Name = "Simulated switcher";
			thread.Start(StreamSocket);
		}

		private void StopStreams()
		{
			if (StreamSocket != null)
				StreamSocket.Close();
		}

		/// <summary>
		/// A meter query (code 2) makes its sender the one the levels go to; they follow every
		/// StreamPeriod ms from then on.
		/// </summary>
		private void Streams_MainLoop(object state)
		{
			var socket = (UdpClient)state;
			IPEndPoint meterClient = null;
			int packetCounter = 0;
			DateTime lastFrameTime = DateTime.MinValue;

			while (!IsStopped)
			{
				try
				{
					if (socket.Client.Poll(StreamPeriod * 1000, SelectMode.SelectRead))
					{
						IPEndPoint from = null;
						byte[] query = socket.Receive(ref from);
						if ((query.Length >= 2) && ((query[0] << 8 | query[1]) == MeterQueryCode))
							meterClient = from;
					}

					if (meterClient != null)
					{
						byte[] levels = MeterLevels();
						socket.Send(levels, levels.Length, meterClient);
					}

					if ((ReplaySettings.InternalSource2 == MultiViewerSource) && !ReplaySettings.Stream2IPAddress.Equals(IPAddress.Any)
						&& (ReplaySettings.Stream2UDPPort > 0) && ((DateTime.Now - lastFrameTime).TotalMilliseconds >= MultiViewerPeriod))
					{
						byte[] frame = MultiViewerFrame(packetCounter);
						packetCounter = (packetCounter + 1) & 0xFFFF;
						lastFrameTime = DateTime.Now;
						socket.Send(frame, frame.Length, new IPEndPoint(ReplaySettings.Stream2IPAddress, ReplaySettings.Stream2UDPPort));
					}
				}
				catch (SocketException)
				{
					// A receiver that has gone (its port is closed) is not an error of the switcher.
				}
				catch (ObjectDisposedException)
				{
					break;
				}
			}
			socket.Close();
		}

		/// <summary>
		/// The meter reply: code 3, then for each of the 15 inputs its right peak, left peak, right
		/// current and left current level, the simulated input scaled by the input's fader.
		/// </summary>
		private static byte[] MeterLevels()
		{
			byte[] packet = new byte[2 + AudioChannelCount * 4];
			packet[1] = MeterLevelsCode;
			for (int i = 0; i < AudioChannelCount; i++)
			{
				int level = Math.Max(0, Math.Min(MeterFullScale, MeterInputLevel * AudioFaders[i] / MeterFaderTop));
				for (int j = 0; j < 4; j++)
					packet[2 + i * 4 + j] = (byte)level;
			}
			return packet;
		}

		/// <summary>
		/// One multiviewer frame in one packet: flags in byte 0 (frame start, slice start, frame
		/// end), the packet counter big-endian in bytes 2-3, the 32-byte frame header (byte 4: 0x01,
		/// 1920x1080) and one slice, its length in 4-byte words in its first word.
		/// </summary>
		private static byte[] MultiViewerFrame(int counter)
		{
			const int sliceWords = 1;
			byte[] packet = new byte[4 + 32 + sliceWords * 4];
			packet[0] = 0x81 | 0x41 | 0x21;
			packet[2] = (byte)(counter >> 8);
			packet[3] = (byte)counter;
			packet[4 + 4] = 0x01;
			packet[4 + 32 + 3] = sliceWords;
			return packet;
		}
	}
}
