// Stand-in for Mono.Android's Android.Views.KeyEvent (minimal, for the app stand-in; the owner's file replaces it).
namespace Android.Views
{
	public partial class KeyEvent : Java.Lang.Object
	{
		public KeyEvent(KeyEventActions action, Keycode code)
		{
			Action = action;
			KeyCode = code;
		}

		public KeyEventActions Action { get; private set; }

		public Keycode KeyCode { get; private set; }
	}
}
