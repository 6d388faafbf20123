// Stand-in for Mono.Android's Android.Net.ConnectivityType: the kind of a network.
namespace Android.Net
{
	public enum ConnectivityType
	{
		Mobile = 0,
		Wifi = 1,
		MobileMms = 2,
		MobileSupl = 3,
		MobileDun = 4,
		MobileHipri = 5,
		Wimax = 6,
		Ethernet = 9,
	}
}
