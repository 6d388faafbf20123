// Stand-in for Mono.Android's Android.Views.Window (minimal, for the app stand-in; the owner's file replaces it):
// the members the activity hands its content to.
using Android.Content;

namespace Android.Views
{
	public abstract partial class Window : Java.Lang.Object
	{
		protected Window(Context context)
		{
			Context = context;
		}

		public Context Context { get; private set; }

		public abstract View DecorView { get; }

		public abstract View CurrentFocus { get; }

		public abstract void SetContentView(View view);

		public abstract void SetContentView(int layoutResID);

		public abstract View FindViewById(int id);
	}
}
