using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Xunit;

namespace Tests.Outside
{
	// Screens are fragments put into their activity's views by the support FragmentManager.
	public class FragmentManagerTests
	{
		const int ContainerId = 0x7f0a0001;

		sealed class Box : ViewGroup
		{
			public Box(Context context) : base(context)
			{
			}
		}

		sealed class HostActivity : FragmentActivity
		{
			public Box Container { get; private set; }

			public void Show()
			{
				OnCreate(null);
				Container = new Box(this) { Id = ContainerId };
				SetContentView(Container);
				OnStart();
				OnResume();
			}
		}

		sealed class PageFragment : Fragment
		{
			public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
			{
				return new Box(inflater.Context);
			}
		}

		// A commit runs later on the main looper, as on a device; ExecutePendingTransactions runs it at once.
		[Fact]
		public void ReplacedFragmentComesBackWhenTheBackStackIsPopped()
		{
			ActivityThread.RunOnMain(() =>
			{
				HostActivity activity = new HostActivity();
				activity.Show();
				PageFragment first = new PageFragment();
				PageFragment second = new PageFragment();
				FragmentManager manager = activity.SupportFragmentManager;

				manager.BeginTransaction().Add(ContainerId, first).Commit();
				Assert.False(first.IsAdded);
				manager.ExecutePendingTransactions();
				Assert.True(first.IsResumed);
				Assert.Same(activity.Container, first.View.Parent);

				manager.BeginTransaction().Replace(ContainerId, second).AddToBackStack(null).Commit();
				manager.ExecutePendingTransactions();
				Assert.Null(first.View);
				Assert.Same(second.View, activity.Container.GetChildAt(0));
				Assert.Equal(1, activity.Container.ChildCount);

				activity.OnBackPressed();
				Assert.False(second.IsAdded);
				Assert.True(first.IsResumed);
				Assert.Same(first.View, activity.Container.GetChildAt(0));
				Assert.Same(first, manager.FindFragmentById(ContainerId));
			});
		}
	}
}
