// Stand-in for Mono.Android's Android.Views.InputMethods.InputMethodManager: the soft keyboard of the device,
// shown or hidden. The host types into fields directly; this keeps whether the keyboard is up and for which window.
using Android.OS;

namespace Android.Views.InputMethods
{
	public sealed partial class InputMethodManager : Java.Lang.Object
	{
		internal static readonly InputMethodManager Instance = new InputMethodManager();

		IBinder shownFor;

		InputMethodManager()
		{
		}

		// Whether the soft keyboard is up, for the host.
		internal bool IsSoftInputShown
		{
			get { return shownFor != null; }
		}

		public bool IsActive()
		{
			return shownFor != null;
		}

		public bool IsActive(View view)
		{
			return shownFor != null && view.WindowToken == shownFor;
		}

		public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags)
		{
			if (windowToken == null || shownFor != windowToken)
				return false;
			shownFor = null;
			return true;
		}

		public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags)
		{
			if (shownFor != null)
				shownFor = null;
			else
			{
				View root = WindowManagerImpl.Instance.Windows.Count > 0 ? WindowManagerImpl.Instance.Windows[WindowManagerImpl.Instance.Windows.Count - 1] : null;
				shownFor = root != null ? root.WindowToken : null;
			}
		}
	}
}
