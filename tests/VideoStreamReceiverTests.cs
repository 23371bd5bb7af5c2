using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using nsVideoStreamReceiver;
using Xunit;

/// <summary>
/// The multiviewer stream: a fake sender on loopback sends frames split into datagrams.
/// </summary>
public class VideoStreamReceiverTests : IDisposable
{
	readonly VideoStreamReceiver receiver = new VideoStreamReceiver(IPAddress.Loopback);
	readonly UdpClient sender = new UdpClient();
	readonly SemaphoreSlim decoded = new SemaphoreSlim(0);
	readonly List<VideoStreamReceiver.FrameDecodedEventArgs> frames = new List<VideoStreamReceiver.FrameDecodedEventArgs>();
	int counter;

	public VideoStreamReceiverTests()
	{
		receiver.FrameDecoded += (s, e) => { lock (frames) frames.Add(e); decoded.Release(); };
		sender.Connect(IPAddress.Loopback, receiver.LocalPort);
	}

	public void Dispose()
	{
		receiver.Dispose();
		sender.Dispose();
	}

	void Send(byte flags, params byte[] payload)
	{
		var datagram = new byte[4 + payload.Length];
		datagram[0] = flags;
		datagram[2] = (byte)(counter >> 8);
		datagram[3] = (byte)counter;
		payload.CopyTo(datagram, 4);
		sender.Send(datagram, datagram.Length);
		counter++;
	}

	/// <summary>
	/// Frame start with its 32-byte header and the first part of a 16-byte slice, the rest of the
	/// slice in a second datagram, then the frame end.
	/// </summary>
	void SendFrame(byte sizeCode, bool loseMiddle = false)
	{
		var first = new byte[32 + 4 + 4];
		first[4] = sizeCode;
		first[32 + 3] = 4; // slice of 4 words, header included
		Send(0x81 | 0x41, first);
		if (loseMiddle)
			counter++;
		else
			Send(0x01, new byte[8]);
		Send(0x21);
	}

	bool WaitDecoded(int ms = 5000) => decoded.Wait(ms);

	[Fact]
	public void FrameInSeveralDatagrams_IsDecodedWithTheHeaderSize()
	{
		SendFrame(0x02);

		Assert.True(WaitDecoded());
		Assert.Equal(3840, frames[0].Width);
		Assert.Equal(2160, frames[0].Height);
		Assert.NotEqual(IntPtr.Zero, frames[0].Image);
	}

	[Fact]
	public void GapInPacketCounter_DropsThatFrame()
	{
		SendFrame(0x01, loseMiddle: true);
		SendFrame(0x01);

		Assert.True(WaitDecoded());
		Assert.False(WaitDecoded(500));
		Assert.Single(frames);
		Assert.Equal(1920, frames[0].Width);
	}

	[Fact]
	public void FrameBeforeReleaseFrame_IsDroppedAndTheNextIsDecoded()
	{
		SendFrame(0x01);
		Assert.True(WaitDecoded());

		SendFrame(0x01);
		Assert.False(WaitDecoded(500));

		receiver.ReleaseFrame();
		SendFrame(0x01);
		Assert.True(WaitDecoded());
		Assert.Equal(2, frames.Count);
	}
}
