/*
 * Sends one multicast probe from each local IPv4 address and collects every reply datagram that
 * arrives within a time budget. The addresses are handled in parallel and replies go into a
 * thread-safe bag. Failures are logged rather than thrown, so the caller always gets a collection,
 * which is empty when nothing answered or everything failed.
 */
namespace MeldaRo.Communication.DataLayer
{
	#region using

	using System;
	using System.Collections.Concurrent;
	using System.Collections.Generic;
	using System.Linq;
	using System.Net;
	using System.Net.Sockets;
	using System.Threading;
	using System.Threading.Tasks;

	using NLog;

	#endregion

	public sealed class UdpMulticast
	{
		#region Static Fields

		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		#endregion

		#region Fields

		private readonly IPAddress myMulticastAddress;

		private readonly int myPort;

		private readonly int myTimeToLive;

		#endregion

		#region Constructors and Destructors

		public UdpMulticast(string address, int port, int timeToLive)
		{
			this.myMulticastAddress = IPAddress.Parse(address);
			this.myPort = port;
			this.myTimeToLive = timeToLive;
		}

		#endregion

		#region Public Methods and Operators

		public IEnumerable<byte[]> SendAndReceive(byte[] data, int timeToWait)
		{
			var results = new ConcurrentBag<byte[]>();

			try
			{
				// Only this host's IPv4 addresses are used, and each gets its own client bound to
				// it on the multicast port.
				var ipAddresses = Dns.GetHostAddresses(Dns.GetHostName()).Where(a => a.AddressFamily == AddressFamily.InterNetwork);
				var count = -1;
				Parallel.ForEach(ipAddresses, address =>
					{
						try
						{
							var udpClient = new UdpClient(new IPEndPoint(address, this.myPort));
							try
							{
								udpClient.JoinMulticastGroup(this.myMulticastAddress, this.myTimeToLive);
								var endPoint = new IPEndPoint(this.myMulticastAddress, this.myPort);
								// The shared counter staggers the sends in 200 ms steps, for
								// example 0, 200 and 400 ms for three addresses.
								Thread.Sleep((++count) * 200);
								Logger.Info("Scanning for devices with ip: {0}", address);
								udpClient.Send(data, data.Length, endPoint);
								var start = DateTime.Now;
								// The loop ends when the budget is used up or when Receive times
								// out and throws, which the catch below logs at Info level. Each
								// receive may wait for the remaining budget; for example, with
								// 1000 ms and a reply after 300 ms, the next receive waits at most
								// 700 ms.
								while (timeToWait > 0)
								{
									var ipEndpoint = new IPEndPoint(this.myMulticastAddress, this.myPort);
									udpClient.Client.ReceiveTimeout = timeToWait;
									var readBytes = udpClient.Receive(ref ipEndpoint); // ref needed, because out parameter is out endpoint not the send endpoint!
									var now = DateTime.Now;
									var elapsed = now - start;
									start = now;
									timeToWait -= (int)elapsed.TotalMilliseconds;
									// Empty datagrams use up budget but are not added to the
									// results.
									if (readBytes.Length == 0)
									{
										continue;
									}
									Logger.Info("Received answer from {0}", ipEndpoint);
									results.Add(readBytes);
								}
							}
							catch (Exception exception1)
							{
								Logger.Info(exception1.Message);
							}
							finally
							{
								// Runs on success, timeout or error, so the group is left and the
								// socket closed for every address.
								udpClient.DropMulticastGroup(this.myMulticastAddress);
								udpClient.Close();
							}
						}
						catch (Exception exception)
						{
							Logger.Error(exception.Message);
						}
					});
			}
			catch (Exception exception)
			{
				Logger.Error(exception.Message);
			}

			return results;
		}

		#endregion
	}
}
