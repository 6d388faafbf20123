// Stand-in for Mono.Android's Android.Net.Wifi.WifiManager: wifi locks, counted as on a device; this machine's
// network does not sleep, so a lock only shows in IsHeld.
namespace Android.Net.Wifi
{
	public partial class WifiManager : Java.Lang.Object
	{
		internal WifiManager()
		{
		}

		public WifiLock CreateWifiLock(WifiMode lockType, string tag)
		{
			return new WifiLock(tag);
		}

		public partial class WifiLock : Java.Lang.Object
		{
			bool referenceCounted = true;
			int count;

			internal WifiLock(string tag)
			{
				Tag = tag;
			}

			public string Tag { get; }

			public bool IsHeld
			{
				get { return count > 0; }
			}

			public void SetReferenceCounted(bool refCounted)
			{
				referenceCounted = refCounted;
			}

			public void Acquire()
			{
				count = referenceCounted ? count + 1 : 1;
			}

			public void Release()
			{
				if (count == 0)
				{
					if (referenceCounted)
						throw new Java.Lang.RuntimeException("WifiLock under-locked " + Tag);
					return;
				}
				count = referenceCounted ? count - 1 : 0;
			}
		}
	}
}
