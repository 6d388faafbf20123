// Stand-in for Mono.Android's Android.Net.ConnectivityManager: the network of this machine, which a host can take
// down and bring up again (SetConnected); the system then broadcasts CONNECTIVITY_CHANGE, as Android does.
using System.Linq;
using System.Net.NetworkInformation;

namespace Android.Net
{
	public partial class ConnectivityManager : Java.Lang.Object
	{
		static volatile bool down;

		internal ConnectivityManager()
		{
		}

		/// <summary>The network in use: wifi when an interface that is up is wireless, else ethernet; null when none is up.</summary>
		public NetworkInfo ActiveNetworkInfo
		{
			get
			{
				var up = NetworkInterface.GetAllNetworkInterfaces()
					.Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
					.ToList();
				if (down || up.Count == 0)
					return null;
				return new NetworkInfo(up.Any(n => n.NetworkInterfaceType == NetworkInterfaceType.Wireless80211) ? ConnectivityType.Wifi : ConnectivityType.Ethernet);
			}
		}

		/// <summary>The device loses its network (false) or gets it back (true).</summary>
		public static void SetConnected(bool connected)
		{
			down = !connected;
			Android.App.Application.Context.SendBroadcast(new Android.Content.Intent("android.net.conn.CONNECTIVITY_CHANGE"));
		}
	}
}
