// The window that an activity of the stand-in has (the device's PhoneWindow): a decor frame holding the content
// frame, android.R.id.content.
using Android.Content;
using Android.Widget;

namespace Android.Views
{
	internal sealed partial class PhoneWindow : Window
	{
		readonly FrameLayout decor;
		readonly FrameLayout content;

		public PhoneWindow(Context context) : base(context)
		{
			decor = new FrameLayout(context);
			decor.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
			content = new FrameLayout(context);
			content.Id = IdAndroidContent;
			decor.AddView(content, new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
		}

		public override View DecorView
		{
			get { return decor; }
		}

		public override View CurrentFocus
		{
			get { return decor.FindFocus(); }
		}

		public override void SetContentView(View view)
		{
			SetContentView(view, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
		}

		public override void SetContentView(int layoutResID)
		{
			content.RemoveAllViews();
			LayoutInflater.From(Context).Inflate(layoutResID, content, true);
		}

		public override void SetContentView(View view, ViewGroup.LayoutParams @params)
		{
			content.RemoveAllViews();
			content.AddView(view, @params);
		}

		public override void AddContentView(View view, ViewGroup.LayoutParams @params)
		{
			content.AddView(view, @params);
		}
	}
}
