/*
 * Resolves host names through DNS and turns them into connected TCP sockets or IP endpoints, and
 * asks an NTP server over UDP for the current UTC time. TcpConnect and GetHostIpEndPoint both
 * resolve with Dns.GetHostAddresses and prefer IPv6 over IPv4. GetNetworkTime calls
 * GetHostIpEndPoint with IPv6 disabled, then decodes the reply. An empty or unusable address list
 * and bad NTP replies raise UserException, while socket errors from connect, send or receive
 * propagate as thrown.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Teltavan;

namespace Teltavan
{
	public static class SockExt
	{
		#region TCP
	
		/// <summary>
		/// Tries the addresses of the preferred family in DNS order and returns the first socket
		/// that reports Connected; the caller owns the returned socket and must close it.
		/// </summary>
		public static Socket TcpConnect(string HostNameOrIpAddress, int PortNumber)
		{
			Always.Assert((PortNumber >= 1) || (PortNumber <= ushort.MaxValue));
			
			IPAddress[]		IpAddrs = Dns.GetHostAddresses(HostNameOrIpAddress);

			if (IpAddrs.Length > 0)
			{
				// At first prefer the ideal IP protocol and then alternatively IPv4
				AddressFamily		AddrFam = Socket.OSSupportsIPv6 ?
					AddressFamily.InterNetworkV6 : AddressFamily.InterNetwork;
				// The first pass uses IPv6 when the OS supports it and the second uses IPv4;
				// without IPv6 support the first pass is already IPv4, so the loop exits after it.
				while (true)
				{
					// Match the current IP protocol
					foreach (IPAddress Addr in IpAddrs)
					{
						if (Addr.AddressFamily == AddrFam)
						{
							IPEndPoint	IpPt = new IPEndPoint(Addr, PortNumber);
							Socket		Skt = null;
							// A failed connect on any address ends the whole call, so later
							// addresses are not tried.
							try
							{
								Skt = new Socket(IpPt.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
								Skt.Connect(IpPt);
								
								if (Skt.Connected)
									return Skt;
							}
							catch
							{
								// Close socket in case the Connect call exception
								if (Skt != null)
									Skt.Close();
								
								// Rethrow the original exception
								throw;
							}
						}
					}
					if (AddrFam == AddressFamily.InterNetwork)
						break;
					AddrFam = AddressFamily.InterNetwork;
				}
			}

			// Reached when DNS returned no address, or no address of a tried family gave a
			// connected socket.
			throw new UserException(String.Format(TeltavanRes.SockExtHostPortNotFound,
				HostNameOrIpAddress, PortNumber));
		}

		/// <summary>
		/// Uses IPv6 only where the operating system supports it.
		/// </summary>
		public static IPEndPoint GetHostIpEndPoint(string HostNameOrIpAddress, int PortNumber)
		{
			return GetHostIpEndPoint(HostNameOrIpAddress, PortNumber, Socket.OSSupportsIPv6);
		}

		public static IPEndPoint GetHostIpEndPoint(string HostNameOrIpAddress, int PortNumber, bool AllowIp6)
		{
			Always.Assert((PortNumber >= 1) || (PortNumber <= ushort.MaxValue));
			
			IPAddress[]		IpAddrs = Dns.GetHostAddresses(HostNameOrIpAddress);

			if (IpAddrs.Length > 0)
			{
				IPEndPoint			IpEp4 = null;
				IPEndPoint			IpEp6 = null;
				// Each family keeps its last address, so with several IPv4 entries the final one
				// in DNS order is used.
				foreach (IPAddress Addr in IpAddrs)
				{
					if (Addr.AddressFamily == AddressFamily.InterNetwork)
						IpEp4 = new IPEndPoint(Addr, PortNumber);
					else if (Addr.AddressFamily == AddressFamily.InterNetworkV6)
						IpEp6 = new IPEndPoint(Addr, PortNumber);
				}
				// IPv6 wins only when allowed; otherwise the IPv4 endpoint is used, and with
				// neither the method throws below.
				if ((IpEp6 != null) && AllowIp6)
					return IpEp6;
				if (IpEp4 != null)
					return IpEp4;
			}

			throw new UserException(String.Format(TeltavanRes.SockExtHostOnlyNotFound, HostNameOrIpAddress));
		}

		#endregion
		
		public static DateTime GetNetworkTime(string NtpServer)
		{
			// A 48-byte buffer holds the NTP header; the request has every byte zero except the
			// first.
			byte[]			NtpData = new byte[48];
			NtpData[0] = 27;	// = LI 0, Version 3, Mode 3
			IPEndPoint		IpEpSrv = GetHostIpEndPoint(NtpServer, 123, false);	// Only IPv4
			// Any-address endpoint of the server's family; Receive overwrites it with the sender's
			// endpoint.
			IPEndPoint		IpEpClt = new IPEndPoint((IpEpSrv.AddressFamily == AddressFamily.InterNetworkV6 ?
				IPAddress.IPv6Any : IPAddress.Any), 0);

			using (UdpClient Udp = new UdpClient(IpEpSrv.AddressFamily))
			{
				// Timeouts are in milliseconds; a Receive that times out throws SocketException
				// instead of blocking.
				Udp.Client.ReceiveTimeout = 9000;
				Udp.Client.SendTimeout = 9000;
				Udp.Connect(IpEpSrv);
				if (Udp.Send(NtpData, 48) != 48)
					throw new UserException("Unable to send UDP data.");
				NtpData = Udp.Receive(ref IpEpClt);
				Udp.Close();
			}

			// Basic from NTP reply packet
			if (NtpData.Length < 48)
				throw new UserException("Invalid received UDP data length.");
			// Bytes 40 to 47 are the transmit timestamp, big-endian: whole seconds followed by a
			// 32-bit binary fraction.
			UInt32			NtpSecs = (uint)((NtpData[40] << 24) | (NtpData[41] << 16) | (NtpData[42] << 8) | NtpData[43]);
			UInt32			NtpFrac = (((uint)NtpData[44] << 24) | ((uint)NtpData[45] << 16) | ((uint)NtpData[46] << 8) | NtpData[47]);
			if ((NtpSecs == 0) && (NtpFrac == 0))
				throw new UserException("Invalid received UDP data content.");
			// The fraction counts units of 2^-32 seconds, so multiplying by 10,000,000 and
			// shifting right 32 gives 100-ns ticks; e.g. 0x80000000 yields 5,000,000 ticks, half a
			// second. NtpDateTime's ticks are the base the seconds count from.
			Int64			UtcTicks = ((Int64)NtpSecs * 10000000) + (long)((NtpFrac * 10000000UL) >> 32) + Teltavan.Time.CS.NtpDateTime.Ticks;
			// 42949672960000000 is 2^32 seconds in ticks, one full wrap of the 32-bit seconds
			// field, added when the result falls below DosMinDateTime.
			if (UtcTicks < Teltavan.Time.CS.DosMinDateTime.Ticks)
				UtcTicks += 42949672960000000;	// Next NTP era, after 2036

			return new DateTime(UtcTicks, DateTimeKind.Utc);
		}
	}
}
