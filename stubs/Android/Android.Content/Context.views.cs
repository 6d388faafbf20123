// Part of the stand-in for Mono.Android's Android.Content.Context: what the view stand-in needs of it.
using Android.Content.Res;

namespace Android.Content
{
	public abstract partial class Context
	{
		public virtual Resources Resources
		{
			get { return Resources.System; }
		}

		public abstract void StartActivity(Intent intent);

		// The services of the view side, for GetSystemService: the layout inflater, the input method manager and
		// the window manager; null for any other name.
		internal static Java.Lang.Object GetViewService(Context context, string name)
		{
			switch (name)
			{
				case "layout_inflater":
					return Android.Views.LayoutInflater.From(context);
				case "input_method":
					return Android.Views.InputMethods.InputMethodManager.Instance;
				case "window":
					return Android.Views.WindowManagerImpl.Instance;
				default:
					return null;
			}
		}
	}
}
