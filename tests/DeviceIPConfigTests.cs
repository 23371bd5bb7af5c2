/*
 * Tests DeviceIPConfig's UDP search and settings packets against a socket bound to port 9101
 * inside the test network namespace. Each search test starts AnswerQuery before calling Search,
 * then waits on a TaskCompletionSource that the Found or NotFound handler completes. The reply's
 * subtype decides which of the two events should fire. The settings test compares the exact bytes
 * that ChangeSettings sends.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using SwitcherControl;
using Xunit;

/// <summary>
/// Runs only inside the network namespace that tests/run.sh makes (veth address 10.77.0.1/24),
/// so the broadcasts never leave the test's own network.
/// </summary>
public sealed class NetnsFactAttribute : FactAttribute
{
	public NetnsFactAttribute()
	{
		// The attribute is built when tests are discovered, so each NetnsFact test is skipped
		// unless the variable is exactly "1".
		if (Environment.GetEnvironmentVariable("SWITCHER_TEST_NETNS") != "1")
			Skip = "needs the test network namespace of tests/run.sh";
	}
}

/// <summary>
/// Tests in one xUnit collection never run in parallel, so no two tests bind port 9101 at the same
/// time.
/// </summary>
[Collection("UDP 9101")]
public class DeviceIPConfigTests
{
	const int Port = 9101;
	const int SubType = 16;

	static UdpClient FakeDevice()
	{
		var udp = new UdpClient();
		// The option is set before Bind because it only affects bindings made after it.
		udp.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, 1);
		// Binding to Any lets the socket receive the query whatever destination address it was
		// sent to.
		udp.Client.Bind(new IPEndPoint(IPAddress.Any, Port));
		return udp;
	}

	static byte[] Reply(int subType)
	{
		// Going by the assertions in the search test, the reply holds an 8-byte ASCII tag, the MAC
		// at 8 to 13, the first address, mask and gateway at 14 to 25, and the second set at 32 to
		// 43.
		var p = new byte[44];
		Encoding.ASCII.GetBytes("WiZnHeLo").CopyTo(p, 0);
		new byte[] { 1, 2, 3, 4, 5, 6 }.CopyTo(p, 8);
		new byte[] { 10, 77, 0, 50, 255, 255, 255, 0, 10, 77, 0, 254 }.CopyTo(p, 14);
		// The subtype is written big-endian, so 16 gives p[28] = 0 and p[29] = 16, and 17 changes
		// only p[29].
		p[28] = (byte)(subType >> 8);
		p[29] = (byte)subType;
		p[31] = 1;
		new byte[] { 10, 78, 0, 50, 255, 255, 0, 0, 10, 78, 0, 1 }.CopyTo(p, 32);
		return p;
	}

	/// <summary>Answers the first query by unicast to the address it came from.</summary>
	static async Task<byte[]> AnswerQuery(UdpClient device, byte[] reply)
	{
		// WaitAsync throws a TimeoutException after five seconds, so a missing query fails the
		// test instead of hanging it.
		UdpReceiveResult query = await device.ReceiveAsync().WaitAsync(TimeSpan.FromSeconds(5));
		// The reply goes back to the query's source endpoint, which is the socket DeviceIPConfig
		// sent from.
		await device.SendAsync(reply, reply.Length, query.RemoteEndPoint);
		return query.Buffer;
	}

	[NetnsFact]
	public async Task Search_FindsTheDeviceWithBothAddressSets()
	{
		using var device = FakeDevice();
		using var config = new DeviceIPConfig(2, SubType);
		var found = new TaskCompletionSource<DeviceIPConfig.DeviceFoundEventArgs>();
		config.Found += (s, e) => found.TrySetResult(e);
		config.NotFound += (s, e) => found.TrySetException(new Exception("NotFound"));

		// AnswerQuery runs up to its first await here, so its receive is already posted before
		// Search sends the query.
		Task<byte[]> answer = AnswerQuery(device, Reply(SubType));
		config.Search();
		byte[] query = await answer;
		var e = await found.Task.WaitAsync(TimeSpan.FromSeconds(5));

		// The query is 26 bytes long, starts with the "WiZnLiSt" tag, and carries the
		// constructor's first argument, 2, in byte 9.
		Assert.Equal(26, query.Length);
		Assert.Equal("WiZnLiSt", Encoding.ASCII.GetString(query, 0, 8));
		Assert.Equal(2, query[9]);
		// Found gives the namespace's own address as LocalAddress, along with each field parsed
		// from the reply.
		Assert.Equal(IPAddress.Parse("10.77.0.1"), e.LocalAddress.Address);
		Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6 }, e.Device.mac);
		Assert.Equal("10.77.0.50", DeviceIPConfig.AddressBytesToString(e.Device.address));
		Assert.Equal("255.255.255.0", DeviceIPConfig.AddressBytesToString(e.Device.mask));
		Assert.Equal("10.77.0.254", DeviceIPConfig.AddressBytesToString(e.Device.gateway));
		Assert.Equal("10.78.0.50", DeviceIPConfig.AddressBytesToString(e.Device.address2));
		Assert.Equal("255.255.0.0", DeviceIPConfig.AddressBytesToString(e.Device.mask2));
		Assert.Equal("10.78.0.1", DeviceIPConfig.AddressBytesToString(e.Device.gateway2));
	}

	[NetnsFact]
	public async Task Search_EndsInNotFoundWhenOnlyAnotherSubtypeAnswers()
	{
		using var device = FakeDevice();
		using var config = new DeviceIPConfig(2, SubType);
		var result = new TaskCompletionSource<bool>();
		config.Found += (s, e) => result.TrySetResult(true);
		config.NotFound += (s, e) => result.TrySetResult(false);

		// The device answers, but with subtype 17 instead of 16, so Found must not fire.
		Task<byte[]> answer = AnswerQuery(device, Reply(SubType + 1));
		config.Search();
		await answer;

		// A false result means NotFound completed the task within six seconds and Found never did.
		Assert.False(await result.Task.WaitAsync(TimeSpan.FromSeconds(6)));
	}

	[NetnsFact]
	public async Task ChangeSettings_BroadcastsTheNewSettings()
	{
		using var device = FakeDevice();
		var settings = new DeviceIPConfig.DeviceSettings
		{
			mac = new byte[] { 1, 2, 3, 4, 5, 6 },
			address = new byte[] { 10, 77, 0, 60 },
			mask = new byte[] { 255, 255, 255, 0 },
			gateway = new byte[] { 10, 77, 0, 254 },
			address2 = new byte[] { 10, 78, 0, 60 },
			mask2 = new byte[] { 255, 255, 0, 0 },
			gateway2 = new byte[] { 10, 78, 0, 1 },
		};
		UnicastIPAddressInformation local = NetworkInterface.GetAllNetworkInterfaces()
			.SelectMany(n => n.GetIPProperties().UnicastAddresses)
			.First(a => a.Address.Equals(IPAddress.Parse("10.77.0.1")));

		// The receive is posted before ChangeSettings sends, so the packet cannot arrive before
		// anyone is listening.
		Task<UdpReceiveResult> receive = device.ReceiveAsync();
		DeviceIPConfig.ChangeSettings(settings, local);
		byte[] p = (await receive.WaitAsync(TimeSpan.FromSeconds(5))).Buffer;

		// The expected packet is 40 bytes: an 8-byte tag, the 6-byte MAC, the first 12-byte
		// address set, two bytes 0 and 1, and then the second 12-byte set.
		byte[] expected = Encoding.ASCII.GetBytes("TiBbsEtA")
			.Concat(settings.mac).Concat(settings.address).Concat(settings.mask).Concat(settings.gateway)
			.Concat(new byte[] { 0, 1 }).Concat(settings.address2).Concat(settings.mask2).Concat(settings.gateway2)
			.ToArray();
		Assert.Equal(expected, p);
	}
}
