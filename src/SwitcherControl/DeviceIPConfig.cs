/*
 * Finds a networked unit by broadcasting a discovery request on UDP port 9101 from every
 * non-loopback IPv4 address of the machine, and can broadcast new address settings back to it.
 * Search opens one bound socket per local address, sends the request, starts a one-shot
 * three-second timer and begins an asynchronous receive on each socket. Replies go through
 * ReceiveCallback into PacketReceived, which parses the first reply with a matching header and
 * subtype into a DeviceSettings. That reply or the timer ends the search through Stop under a lock
 * on udpClients, and only the one that wins raises Found or NotFound. ChangeSettings works on its
 * own with a short-lived socket.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Timers;

namespace SwitcherControl
{
    class DeviceIPConfig : IDisposable
    {
        #region Fields

        /// <summary>
        /// Used both as the local bind port and as the broadcast destination, for search and
        /// settings packets alike.
        /// </summary>
        private const int UDPPortNo = 9101;

        /// <summary>
        /// Written into byte 9 of the request.
        /// </summary>
        private int DeviceType;
        /// <summary>
        /// Compared with the big-endian value at bytes 28–29 of each reply.
        /// </summary>
        private int DeviceSubType;
        /// <summary>
        /// Sockets of the running search; the list also serves as the lock shared by the reply and
        /// timeout paths.
        /// </summary>
        private List<UdpClient> udpClients = new List<UdpClient>();
        private Timer timeoutTimer;
        /// <summary>
        /// True from Search until Stop; while it is false, Stop returns at once, which also keeps
        /// it off the timer that is still null before the first Search.
        /// </summary>
        private bool InProgress;
        #endregion Fields

        #region Constructors

        public DeviceIPConfig(int type, int subType)
        {
            DeviceType = type;
            DeviceSubType = subType;
        }

        #endregion Constructors

        #region Public Methods

        public void Search()
        {
            // Ends any earlier search, so its sockets and timer do not keep running alongside the
            // new ones.
            Stop();
            InProgress = true;

            // With no matching address no socket is opened, and only the timer runs, ending in
            // NotFound.
            var addresses = new List<UnicastIPAddressInformation>();
            foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
            {
                foreach (UnicastIPAddressInformation address in adapter.GetIPProperties().UnicastAddresses)
                {
                    if (address.Address.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(address.Address))
                    {
                        addresses.Add(address);
                    }
                }
            }
    
            timeoutTimer = new Timer();
            timeoutTimer.Elapsed += TimeoutElapsed;
            // Fires once, 3000 ms after Start.
            timeoutTimer.AutoReset = false;
            timeoutTimer.Interval = 3000;
            timeoutTimer.Start();

            // Request layout is the ASCII tag at bytes 0–7 and the type at byte 9; all other bytes
            // stay zero.
            byte[] sendPacket = new byte[26];
            Encoding.ASCII.GetBytes("WiZnLiSt").CopyTo(sendPacket, 0);
            sendPacket[9] = (byte)(DeviceType);

            foreach (UnicastIPAddressInformation address in addresses)
            {
                try
                {
                    UdpClient udp = new UdpClient();
                    // Listed before Bind, so Stop also closes a socket whose Bind failed.
                    udpClients.Add(udp);
                    // Set before Bind so the fixed port can be bound again, as ChangeSettings also
                    // binds it.
                    udp.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, 1);
                    udp.Client.Bind(new IPEndPoint(address.Address, UDPPortNo));

                    IPEndPoint endPoint = new IPEndPoint(IPAddress.Broadcast, UDPPortNo);
                    udp.Send(sendPacket, sendPacket.Length, endPoint);

                    // The static callback reaches this instance through thisObject and reports
                    // address as the local address the reply came in on.
                    var st = new UdpState();
                    st.thisObject = this;
                    st.address = address;
                    st.udpClient = udp;
                    st.remoteEP = endPoint;
                    udp.BeginReceive(new AsyncCallback(ReceiveCallback), st);
                }
                catch (Exception)
                {
                }
            }
        }

        public void Stop()
        {
            if (!InProgress) return;

            timeoutTimer.Stop();

            foreach (UdpClient udp in udpClients)
            {
                try
                {
                    udp.Close();
                }
                catch (Exception)
                {
                }
            }

            // Emptied so the next Search starts with only its own sockets.
            udpClients.Clear();
            InProgress = false;
        }

        #endregion Public Methods

        #region Events

        public class DeviceFoundEventArgs : EventArgs
        {
            public readonly DeviceSettings Device;
            public readonly UnicastIPAddressInformation LocalAddress;

            public DeviceFoundEventArgs(DeviceSettings device, UnicastIPAddressInformation localAddress)
            {
                Device = device;
                LocalAddress = localAddress;
            }
        }

        public event EventHandler<DeviceFoundEventArgs> Found;

        protected virtual void OnFound(DeviceFoundEventArgs e)
        {
            if (Found != null)
                Found(this, e);
        }

        public event EventHandler<EventArgs> NotFound;

        protected virtual void OnNotFound(EventArgs e)
        {
            if (NotFound != null)
                NotFound(this, e);
        }

        #endregion Events

        #region Private Methods

        /// <summary>
        /// Keeps receiving on the same socket while PacketReceived returns false for ignored
        /// packets, and stops once it returns true. After Stop closes the socket, the pending
        /// EndReceive throws and the catch ends that socket's loop.
        /// </summary>
        private static void ReceiveCallback(IAsyncResult result)
        {
            try
            {
                var st = (result.AsyncState as UdpState);
                byte[] packet = st.udpClient.EndReceive(result, ref st.remoteEP);
                if (!st.thisObject.PacketReceived(packet, st.address))
                {
                    st.udpClient.BeginReceive(new AsyncCallback(ReceiveCallback), st);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns true for a matching reply, even one that arrives after the search has ended, and
        /// false for any packet to ignore. Reply layout: tag 0–7, MAC 8–13, address 14–17, mask
        /// 18–21, gateway 22–25, subtype 28–29.
        /// </summary>
        private bool PacketReceived(byte[] packet, UnicastIPAddressInformation address)
        {
            if ((packet.Length >= 30) && (Encoding.ASCII.GetBytes("WiZnHeLo").SequenceEqual(packet.Take(8).ToArray())))
            {
                // For example, bytes 0x01 and 0x02 give (1 << 8) | 2 = 258.
                if (((packet[28] << 8) | packet[29]) == DeviceSubType)
                {
                    var device = new DeviceSettings();
                    packet.Skip(8).Take(6).ToArray().CopyTo(device.mac, 0);
                    packet.Skip(14).Take(4).ToArray().CopyTo(device.address, 0);
                    packet.Skip(18).Take(4).ToArray().CopyTo(device.mask, 0);
                    packet.Skip(22).Take(4).ToArray().CopyTo(device.gateway, 0);
                    // The second set is read only from replies of at least 44 bytes whose byte 31
                    // equals 1; otherwise address2, mask2 and gateway2 stay all zero.
                    if ((packet.Length >= 44) && (packet.Skip(30).Take(2).ToArray()[1] == 1))
                    {
                        packet.Skip(32).Take(4).ToArray().CopyTo(device.address2, 0);
                        packet.Skip(36).Take(4).ToArray().CopyTo(device.mask2, 0);
                        packet.Skip(40).Take(4).ToArray().CopyTo(device.gateway2, 0);
                    }
                    // Stop runs before Found, so the first matching unit wins and any later
                    // replies are dropped. The lock lets only one of a reply and the timeout end
                    // the search and raise its event.
                    lock (udpClients)
                    {
                        if (!InProgress) return true;
                        Stop();
                    }
                    OnFound(new DeviceFoundEventArgs(device, address));
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Runs on a timer thread; if a reply has already ended the search, InProgress is false and
        /// nothing is raised.
        /// </summary>
        private void TimeoutElapsed(object sender, EventArgs e)
        {
            lock (udpClients)
            {
                if (!InProgress) return;
                Stop();
            }
            // Handlers receive null as e.
            OnNotFound(null);
        }

        public static string AddressBytesToString(byte[] address)
        {
            string ret = string.Empty;
            for (int i = 0; i < 4; i++)
            {
                if (ret.Length > 0)
                {
                    ret += ".";
                }
                ret += address[i].ToString();
            }
            return ret;
        }

        public static bool IsAddressEqual(byte[] address1, string address2)
        {
            return address2.Equals(AddressBytesToString(address1));
        }

        /// <summary>
        /// Sends a 40-byte packet from localAddress: tag 0–7, MAC 8–13, first address, mask and
        /// gateway 14–25, bytes 0x00 0x01 at 26–27, second set 28–39. The second set sits at
        /// offsets other than those in a reply. Errors are swallowed, so the caller gets no sign of
        /// failure, and the socket is always closed in finally.
        /// </summary>
        public static void ChangeSettings(DeviceSettings device, UnicastIPAddressInformation localAddress)
        {
            UdpClient udp = null;
            try
            {
                udp = new UdpClient();
                udp.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, 1);
                udp.Client.Bind(new IPEndPoint(localAddress.Address, UDPPortNo));
                IPEndPoint endPoint = new IPEndPoint(IPAddress.Broadcast, UDPPortNo);

                var packet = new byte[40];
                Encoding.ASCII.GetBytes("TiBbsEtA").CopyTo(packet, 0);
                device.mac.CopyTo(packet, 8);
                device.address.CopyTo(packet, 14);
                device.mask.CopyTo(packet, 18);
                device.gateway.CopyTo(packet, 22);
                new byte[] { 0x0, 0x1 }.CopyTo(packet, 26);
                device.address2.CopyTo(packet, 28);
                device.mask2.CopyTo(packet, 32);
                device.gateway2.CopyTo(packet, 36);
                udp.Send(packet, packet.Length, endPoint);
            }
            catch (Exception)
            {
            }
            finally
            {
                if (udp != null)
                    udp.Close();
            }
        }

        #endregion Private Methods

        /// <summary>
        /// Array sizes, 6 for the MAC and 4 for each IPv4 value, match the spans copied to and from
        /// packets.
        /// </summary>
        public class DeviceSettings
        {
            #region Fields

            public byte[] mac;
            public byte[] address;
            public byte[] mask;
            public byte[] gateway;
            public byte[] address2;
            public byte[] mask2;
            public byte[] gateway2;

            #endregion Fields

            #region Constructors

            public DeviceSettings()
            {
                mac = new byte[6];
                address = new byte[4];
                mask = new byte[4];
                gateway = new byte[4];
                address2 = new byte[4];
                mask2 = new byte[4];
                gateway2 = new byte[4];
            }

            #endregion Constructors
        }

        #region IDisposable

        /// <summary>
        /// Only ends a running search; event subscriptions are left in place.
        /// </summary>
        public void Dispose()
        {
            Stop();
        }

        #endregion IDisposable

        #region Local classes

        /// <summary>
        /// Per-socket state handed to BeginReceive and read back in ReceiveCallback.
        /// </summary>
        private class UdpState
        {
            public DeviceIPConfig thisObject;
            public UnicastIPAddressInformation address;
            public UdpClient udpClient;
            public IPEndPoint remoteEP;
        }

        #endregion Local classes
    }
}
