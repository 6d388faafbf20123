using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using Xunit;
using R = Pelvedor.Resource;
using ResourcesNotFound = Android.Content.Res.Resources.NotFoundException;

namespace Tests.Resources
{
	// The app's layouts, strings and images are found by the numbers of its Resource class, as the screens ask for them.
	public class AppResourceTests
	{
		static Context NewContext()
		{
			Assert.NotNull(typeof(R).Assembly);
			return new ContextWrapper(null);
		}

		[Fact]
		public void LoginScreenLayoutHasEveryViewTheLoginActivityLooksUp()
		{
			Context context = NewContext();
			View root = LayoutInflater.From(context).Inflate(R.Layout.login, new FrameLayout(context), false);

			// LoginActivity.cs: the views it finds in its layout, of the types it casts them to.
			Assert.NotNull(root.FindViewById<LinearLayout>(R.Id.hostPanel));
			Assert.NotNull(root.FindViewById<View>(R.Id.scrollLogin));
			Assert.NotNull(root.FindViewById<View>(R.Id.btnSettings));
			Assert.NotNull(root.FindViewById<EditText>(R.Id.txtUsername));
			Assert.NotNull(root.FindViewById<EditText>(R.Id.txtPassword));
			Assert.NotNull(root.FindViewById<Button>(R.Id.btnLogin));
			Assert.NotNull(root.FindViewById<CheckBox>(R.Id.chkRememberMe));
			Assert.NotNull(root.FindViewById<Button>(R.Id.btnLoginFacebook));
			Assert.NotNull(root.FindViewById<Button>(R.Id.btnLoginTwitter));
			Assert.NotNull(root.FindViewById<Button>(R.Id.btnLoginGooglePlus));
		}

		[Fact]
		public void StringsAndImagesComeByNumberAndAnUnknownNumberIsNotFound()
		{
			Android.Content.Res.Resources resources = NewContext().Resources;

			Assert.Equal("No data", resources.GetString(R.String.lv_cms_no_data));
			Assert.Equal(1, ((Android.Graphics.Drawables.BitmapDrawable)resources.GetDrawable(R.Drawable.designer_background)).Bitmap.Width);
			Assert.Throws<ResourcesNotFound>(() => resources.GetString(R.Layout.login));
			Assert.Throws<InflateException>(() => LayoutInflater.From(NewContext()).Inflate(R.String.contact, null));
		}

		[Fact]
		public void SpinnerItemsUseThePlatformLayoutWithItsText1()
		{
			Context context = NewContext();
			var adapter = new ArrayAdapter<string>(context, global::Android.Resource.Layout.SimpleSpinnerItem, new List<string> { "Amsterdam", "Utrecht" });

			View item = adapter.GetView(1, null, new FrameLayout(context));

			Assert.Equal(global::Android.Resource.Id.Text1, item.Id);
			Assert.Equal("Utrecht", ((TextView)item).Text);
		}
	}
}
