using System;

using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Pelvedor.AM
{
	/// <summary>
	/// Base of the AM plugin pages: a support fragment that inflates its layout id as its root,
	/// asks for its options menu when given a menu id, reads its ApplicationItem from the hosting activity and calls
	/// OnAwake once the root view exists.
	/// </summary>
	abstract class AMFragment : BaseFragment
	{
		readonly int layoutId;
		readonly int menuId;
		ApplicationItem applicationItem;

		protected AMFragment()
			: this(0, 0)
		{
		}

		protected AMFragment(int layoutId, int menuId)
		{
			this.layoutId = layoutId;
			this.menuId = menuId;
			SetHasOptionsMenu(menuId != 0);
		}

		protected AMFragment(IntPtr handle, JniHandleOwnership transfer)
			: base(handle, transfer)
		{
		}

		public ApplicationItem ApplicationItem
		{
			get
			{
				if (applicationItem == null && HostActivity is ISupportsApplicationItem host)
				{
					applicationItem = host.ApplicationItem;
				}
				return applicationItem;
			}
			set
			{
				applicationItem = value;
			}
		}

		protected global::Android.App.Activity HostActivity
		{
			get { return Activity; }
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			if (layoutId != 0)
			{
				return inflater.Inflate(layoutId, container, false);
			}
			return new FrameLayout(HostActivity);
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);
			OnAwake();
		}

		/// <summary>
		/// Runs once the root view exists; pages build their content here.
		/// </summary>
		protected virtual void OnAwake()
		{
		}

		/// <summary>
		/// The root view as T; when required is true a missing or other root throws.
		/// </summary>
		protected T GetRootView<T>(bool required) where T : View
		{
			T root = View as T;
			if (root == null && required)
			{
				throw new InvalidOperationException("Root view is not a " + typeof(T).Name);
			}
			return root;
		}

		/// <summary>
		/// Hands the result to the hosting activity.
		/// </summary>
		protected void CloseFragment(global::Android.App.Result result, Intent data)
		{
			if (HostActivity != null)
			{
				HostActivity.SetResult(result, data);
			}
		}

		/// <summary>
		/// Removes this fragment from its fragment manager.
		/// </summary>
		protected void DestroySelf()
		{
			if (FragmentManager != null)
			{
				FragmentManager.BeginTransaction().Remove(this).CommitAllowingStateLoss();
			}
		}
	}
}
