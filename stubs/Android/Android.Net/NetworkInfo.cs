// Stand-in for Mono.Android's Android.Net.NetworkInfo: one network that is up.
namespace Android.Net
{
	public partial class NetworkInfo : Java.Lang.Object
	{
		internal NetworkInfo(ConnectivityType type)
		{
			Type = type;
		}

		public ConnectivityType Type { get; }

		public bool IsConnected
		{
			get { return true; }
		}

		public bool IsConnectedOrConnecting
		{
			get { return true; }
		}
	}
}
