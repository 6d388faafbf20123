using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using Xunit;

namespace Tests.AndroidViews
{
	// The screens find their views by number in trees inflated from layouts, and read back what the user typed and
	// clicked; lists show the views that their adapters make.
	public class ViewTreeTests
	{
		const string Screen = @"<LinearLayout xmlns:android=""http://schemas.android.com/apk/res/android"" android:orientation=""vertical""
	android:layout_width=""match_parent"" android:layout_height=""match_parent"">
	<FrameLayout android:layout_width=""match_parent"" android:layout_height=""wrap_content"">
		<EditText android:id=""@+id/2131427476"" android:layout_width=""match_parent"" android:layout_height=""wrap_content"" />
	</FrameLayout>
	<Button android:id=""@+id/2131427477"" android:text=""Send"" android:visibility=""gone"" android:layout_width=""wrap_content"" android:layout_height=""wrap_content"" />
</LinearLayout>";

		[Fact]
		public void InflatedScreenFindsViewsByIdAndHearsTypingAndClicks()
		{
			LayoutInflater.LayoutResolver = id => id == 2130903077 ? Screen : null;
			Context context = new ContextWrapper(null);
			FrameLayout content = new FrameLayout(context);
			View root = LayoutInflater.From(context).Inflate(2130903077, content, false);

			EditText field = root.FindViewById<EditText>(2131427476);
			Button send = (Button)root.FindViewById(2131427477);
			Assert.Equal("Send", send.Text);
			Assert.Equal(ViewStates.Gone, send.Visibility);
			Assert.IsType<LinearLayout.LayoutParams>(((View)field.Parent).LayoutParameters);
			Assert.IsType<FrameLayout.LayoutParams>(root.LayoutParameters);
			Assert.Null(root.Parent);

			string typed = null;
			int clicks = 0;
			field.TextChanged += (sender, e) => typed = new string(new List<char>(e.Text).ToArray());
			send.Click += (sender, e) => clicks++;
			field.Text = "hello";
			Assert.True(send.PerformClick());
			Assert.Equal("hello", typed);
			Assert.Equal(1, clicks);
		}

		[Fact]
		public void ListShowsTheAdaptersViewsAndTellsItemClicks()
		{
			LayoutInflater.LayoutResolver = id => id == 17367043 ? "<TextView/>" : null;
			Context context = new ContextWrapper(null);
			ListView list = new ListView(context);
			list.Adapter = new ArrayAdapter<string>(context, 17367043, new[] { "one", "two", "three" });
			int clicked = -1;
			list.ItemClick += (sender, e) => clicked = e.Position;

			list.Measure(View.MeasureSpec.MakeMeasureSpec(720, MeasureSpecMode.Exactly), View.MeasureSpec.MakeMeasureSpec(1280, MeasureSpecMode.Exactly));
			list.Layout(0, 0, 720, 1280);

			Assert.Equal(3, list.ChildCount);
			Assert.Equal("two", ((TextView)list.GetChildAt(1)).Text);
			Assert.True(list.PerformItemClick(list.GetChildAt(2), 2, 2));
			Assert.Equal(2, clicked);
		}
	}
}
