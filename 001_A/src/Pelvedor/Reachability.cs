using System;
using System.Net.Sockets;
using System.Threading;

namespace Pelvedor
{
	#region Class: Reachability

	/// <summary>
	/// Checks whether the internet can be reached by opening a TCP connection.
	/// </summary>
	static class Reachability
	{
		public const string Host = "google.com";
		public const int Port = 80;

		/// <summary>
		/// The result of the last check.
		/// </summary>
		static bool _isReachable = false;

		/// <summary>
		/// The tick count of the last check.
		/// </summary>
		static long _lastCheck = global::System.Environment.TickCount - 60000;

		/// <summary>
		/// Determines whether the internet can be reached within the given number of seconds.
		/// </summary>
		/// <param name="timeoutSeconds">The timeout in seconds.</param>
		internal static bool IsReachable(int timeoutSeconds)
		{
			// Results are reused for 5 seconds; TickCount wraps after about 24.9 days, which can
			// skew this difference.
			if (global::System.Environment.TickCount - _lastCheck < 5000L)
			{
				return _isReachable;
			}
			// Set before probing, so calls within 5 seconds get the previous result even while
			// this probe is running.
			_lastCheck = global::System.Environment.TickCount;
			Thread thread = new Thread(state =>
			{
				using (TcpClient client = new TcpClient())
				{
					try
					{
						client.Connect(Strings.Get(566814), Port);
						_isReachable = true;
					}
					catch (Exception ex)
					{
						Logger.Error(Strings.Get(566835), Strings.Get(566856), ex.ToString());
						_isReachable = false;
					}
				}
			}) { Name = Strings.Get(121273) };
			thread.Start();
			// On timeout the thread keeps running and may later set _isReachable to true, which
			// the next cached read returns.
			if (!thread.Join(timeoutSeconds * 1000))
			{
				_isReachable = false;
			}
			return _isReachable;
		}
	}

	#endregion
}
