/*
 * Tests network reachability by opening a TCP connection to a fixed host and port on a separate
 * thread, caching the answer in static fields.
 */
using System;
using System.Net.Sockets;
using System.Threading;

namespace Pelvedor
{
    static class Network
    {
		public const string
			DEFAULT_HOST = "google.com";
		public const int
			DEFAULT_PORT = 80;

		static bool reachable = false;
		static long lastCheck = System.Environment.TickCount - 60000;

		/// <summary>
		/// Networks the is available.
		/// </summary>
		internal static bool IsNetworkAvailable (int timeout)
		{
			// An answer less than 5000 ms old is reused; lastCheck starts 60 s in the past, so the
			// first call always probes.
			if (System.Environment.TickCount - lastCheck < 5000)
			{
				return Network.reachable;
			}
			Network.lastCheck = System.Environment.TickCount;
			var thread = new Thread(nc => {
				using (var client = new TcpClient())
				{
					try {
						client.Connect(DEFAULT_HOST, DEFAULT_PORT);
						Network.reachable= true;
					}
					catch (Exception ex)
					{
						Log.Error ("[{0}][{1}]", "Utility.Network.IsNetworkAvailable", ex);
						Network.reachable= false;
					}
				}
			}){ Name = "NetworkCheck" };

			thread.Start();
			// The timeout is in seconds; if the connect is still running when it ends, the result
			// is false.
			if (!thread.Join(timeout * 1000))
				Network.reachable= false;
			return Network.reachable;
		}
    }
}
