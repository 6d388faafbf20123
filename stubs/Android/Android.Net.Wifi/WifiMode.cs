// Stand-in for Mono.Android's Android.Net.Wifi.WifiMode: the kind of a wifi lock.
namespace Android.Net.Wifi
{
	public enum WifiMode
	{
		Full = 1,
	}
}
