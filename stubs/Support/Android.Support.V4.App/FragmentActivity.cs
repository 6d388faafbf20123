// Stand-in for the support library's Android.Support.V4.App.FragmentActivity: an activity with a support
// FragmentManager. Its lifecycle moves the fragments along (create, start, resume and back down), Back pops the
// fragment back stack before it closes the activity, and saving its state closes the manager to plain commits. A
// fragment's StartActivityForResult goes through the activity with the fragment's mark in the request code's upper 16
// bits, so that the result comes back to that fragment.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.App;
using Android.OS;
using Android.Runtime;

namespace Android.Support.V4.App
{
	public partial class FragmentActivity : Activity
	{
		FragmentManager fragments;
		readonly Dictionary<int, Fragment> requestFragments = new Dictionary<int, Fragment>();
		int nextRequestIndex;

		public FragmentActivity()
		{
		}

		protected FragmentActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public FragmentManager SupportFragmentManager
		{
			get
			{
				if (fragments == null)
					fragments = new FragmentManager(this);
				return fragments;
			}
		}

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			SupportFragmentManager.DispatchCreate();
		}

		protected override void OnStart()
		{
			base.OnStart();
			SupportFragmentManager.DispatchActivityCreated();
			SupportFragmentManager.DispatchStart();
		}

		protected override void OnResume()
		{
			base.OnResume();
			SupportFragmentManager.DispatchResume();
		}

		protected override void OnPause()
		{
			SupportFragmentManager.DispatchPause();
			base.OnPause();
		}

		protected override void OnStop()
		{
			SupportFragmentManager.DispatchStop();
			base.OnStop();
		}

		protected override void OnDestroy()
		{
			SupportFragmentManager.DispatchDestroy();
			base.OnDestroy();
		}

		protected override void OnSaveInstanceState(Bundle outState)
		{
			base.OnSaveInstanceState(outState);
			SupportFragmentManager.SaveAllState(outState);
		}

		public void StartActivityFromFragment(Fragment fragment, Intent intent, int requestCode)
		{
			if (requestCode == -1)
			{
				StartActivityForResult(intent, -1);
				return;
			}
			if ((requestCode & unchecked((int)0xffff0000)) != 0)
				throw new ArgumentException("Can only use lower 16 bits for requestCode");
			int index = nextRequestIndex;
			nextRequestIndex = (nextRequestIndex + 1) % 0xfffe;
			requestFragments[index] = fragment;
			StartActivityForResult(intent, ((index + 1) << 16) + (requestCode & 0xffff));
		}

		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			int index = requestCode >> 16;
			if (index == 0)
			{
				base.OnActivityResult(requestCode, resultCode, data);
				return;
			}
			if (requestFragments.TryGetValue(index - 1, out Fragment fragment))
			{
				requestFragments.Remove(index - 1);
				fragment.OnActivityResult(requestCode & 0xffff, (int)resultCode, data);
			}
		}

		public override void OnBackPressed()
		{
			if (!SupportFragmentManager.PopBackStackImmediate())
				base.OnBackPressed();
		}
	}
}
