using System;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Pelvedor
{
	/// <summary>
	/// The previewer's info screen, opened from the sign-in screen: the app's title, its version
	/// and the platform it runs on.
	/// </summary>
	[Activity]
	class DesignerInfoActivity : Activity
	{
		public DesignerInfoActivity()
		{
		}

		public DesignerInfoActivity(IntPtr ptr, JniHandleOwnership ownership)
			: base(ptr, ownership)
		{
		}

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			var root = new LinearLayout(this) { Orientation = Orientation.Vertical };
			root.SetBackgroundResource(Resource.Drawable.designer_background);
			AddLine(root, SystemInfo.AppTitle);
			AddLine(root, string.Format("{0} {1}", L.S["Version"], SystemInfo.AppVersion));
			AddLine(root, string.Format("{0} {1}", SystemInfo.PlatformName, SystemInfo.PlatformVersion));

			var btnClose = new Button(this) { Text = L.S["Close"] };
			btnClose.Click += (sender, e) => Finish();
			root.AddView(btnClose, new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));

			SetContentView(root);
		}

		private void AddLine(LinearLayout root, string text)
		{
			var line = new TextView(this) { Text = text };
			line.SetTextColor("primary_text_color");
			line.SetDesignerFont();
			root.AddView(line, new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
		}
	}
}
