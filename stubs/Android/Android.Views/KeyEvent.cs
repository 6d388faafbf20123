// Stand-in for Mono.Android's Android.Views.KeyEvent: a key going down or up.
using System;

namespace Android.Views
{
	public partial class KeyEvent : Java.Lang.Object
	{
		public KeyEvent(KeyEventActions action, Keycode code)
		{
			Action = action;
			KeyCode = code;
			EventTime = DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond;
		}

		public KeyEventActions Action { get; private set; }

		public Keycode KeyCode { get; private set; }

		public int RepeatCount { get; set; }

		public MetaKeyStates MetaState { get; set; }

		public long EventTime { get; private set; }

		public override string ToString()
		{
			return "KeyEvent { action=" + Action + ", keyCode=" + KeyCode + " }";
		}
	}
}
