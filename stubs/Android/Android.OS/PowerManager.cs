// Stand-in for Mono.Android's Android.OS.PowerManager: wake locks that count their holders. There is no sleep
// on this machine to keep away, so holding one only shows in IsHeld.
namespace Android.OS
{
	public sealed partial class PowerManager : Java.Lang.Object
	{
		internal PowerManager()
		{
		}

		public WakeLock NewWakeLock(WakeLockFlags levelAndFlags, string tag)
		{
			return new WakeLock(levelAndFlags, tag);
		}

		public sealed partial class WakeLock : Java.Lang.Object
		{
			int count;

			internal WakeLock(WakeLockFlags flags, string tag)
			{
				Flags = flags;
				Tag = tag;
			}

			public WakeLockFlags Flags { get; }

			public string Tag { get; }

			public bool IsHeld
			{
				get { return count > 0; }
			}

			public void Acquire()
			{
				count++;
			}

			public void Release()
			{
				if (count == 0)
					throw new Java.Lang.Exception("WakeLock under-locked " + Tag);
				count--;
			}
		}
	}
}
