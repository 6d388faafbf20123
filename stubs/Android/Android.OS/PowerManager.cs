// Stand-in for Mono.Android's Android.OS.PowerManager: wake locks that count their holders unless told not to. There is no sleep
// on this machine to keep away, so holding one only shows in IsHeld.
namespace Android.OS
{
	public sealed partial class PowerManager : Java.Lang.Object
	{
		internal PowerManager()
		{
		}

		/// <summary>There is no battery optimization here, so every app is exempt from it.</summary>
		public bool IsIgnoringBatteryOptimizations(string packageName)
		{
			return true;
		}

		public WakeLock NewWakeLock(WakeLockFlags levelAndFlags, string tag)
		{
			return new WakeLock(levelAndFlags, tag);
		}

		public sealed partial class WakeLock : Java.Lang.Object
		{
			int count;
			bool referenceCounted = true;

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

			public void SetReferenceCounted(bool value)
			{
				referenceCounted = value;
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
						throw new Java.Lang.RuntimeException("WakeLock under-locked " + Tag);
					return;
				}
				count = referenceCounted ? count - 1 : 0;
			}
		}
	}
}
