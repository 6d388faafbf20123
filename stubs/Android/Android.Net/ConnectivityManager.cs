// Stand-in for Mono.Android's Android.Net.ConnectivityManager: the network of this machine.
using System.Linq;
using System.Net.NetworkInformation;

namespace Android.Net
{
	public partial class ConnectivityManager : Java.Lang.Object
	{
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
				if (up.Count == 0)
					return null;
				return new NetworkInfo(up.Any(n => n.NetworkInterfaceType == NetworkInterfaceType.Wireless80211) ? ConnectivityType.Wifi : ConnectivityType.Ethernet);
			}
		}
	}
}
