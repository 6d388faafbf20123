// Stand-in for the support library's Android.Support.V4.App.FragmentStatePagerAdapter: a PagerAdapter whose pages are
// fragments. A page's fragment is added to the ViewPager (by its id) when the page comes near the current one, and
// removed when it goes, keeping its saved state to hand back if the page is made again.
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Views;

namespace Android.Support.V4.App
{
	public abstract partial class FragmentStatePagerAdapter : PagerAdapter
	{
		readonly FragmentManager fragmentManager;
		readonly List<Fragment.SavedState> savedState = new List<Fragment.SavedState>();
		readonly List<Fragment> fragments = new List<Fragment>();
		FragmentTransaction curTransaction;
		Fragment currentPrimaryItem;

		protected FragmentStatePagerAdapter(FragmentManager fm)
		{
			fragmentManager = fm;
		}

		protected FragmentStatePagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public abstract Fragment GetItem(int position);

		public override void StartUpdate(ViewGroup container)
		{
			if (container.Id == global::Android.Views.View.NoId)
				throw new Java.Lang.IllegalStateException("ViewPager with adapter " + this + " requires a view id");
		}

		public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
		{
			if (fragments.Count > position && fragments[position] != null)
				return fragments[position];
			if (curTransaction == null)
				curTransaction = fragmentManager.BeginTransaction();
			Fragment fragment = GetItem(position);
			if (savedState.Count > position && savedState[position] != null)
				fragment.SetInitialSavedState(savedState[position]);
			while (fragments.Count <= position)
				fragments.Add(null);
			fragment.SetMenuVisibility(false);
			fragment.UserVisibleHint = false;
			fragments[position] = fragment;
			curTransaction.Add(container.Id, fragment);
			return fragment;
		}

		public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
		{
			Fragment fragment = (Fragment)@object;
			if (curTransaction == null)
				curTransaction = fragmentManager.BeginTransaction();
			while (savedState.Count <= position)
				savedState.Add(null);
			savedState[position] = fragment.IsAdded ? fragmentManager.SaveFragmentInstanceState(fragment) : null;
			if (fragments.Count > position)
				fragments[position] = null;
			curTransaction.Remove(fragment);
		}

		public override void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object)
		{
			Fragment fragment = @object as Fragment;
			if (fragment == currentPrimaryItem)
				return;
			if (currentPrimaryItem != null)
			{
				currentPrimaryItem.SetMenuVisibility(false);
				currentPrimaryItem.UserVisibleHint = false;
			}
			if (fragment != null)
			{
				fragment.SetMenuVisibility(true);
				fragment.UserVisibleHint = true;
			}
			currentPrimaryItem = fragment;
		}

		public override void FinishUpdate(ViewGroup container)
		{
			if (curTransaction == null)
				return;
			FragmentTransaction transaction = curTransaction;
			curTransaction = null;
			transaction.CommitAllowingStateLoss();
			fragmentManager.ExecutePendingTransactions();
		}

		public override bool IsViewFromObject(global::Android.Views.View view, Java.Lang.Object @object)
		{
			return ((Fragment)@object).View == view;
		}

		public override IParcelable SaveState()
		{
			Bundle state = null;
			if (savedState.Count > 0)
			{
				state = new Bundle();
				state.PutParcelableArray("states", savedState.ToArray());
			}
			for (int i = 0; i < fragments.Count; i++)
			{
				Fragment fragment = fragments[i];
				if (fragment == null || !fragment.IsAdded)
					continue;
				if (state == null)
					state = new Bundle();
				fragmentManager.PutFragment(state, "f" + i, fragment);
			}
			return state;
		}

		public override void RestoreState(IParcelable state, Java.Lang.ClassLoader loader)
		{
			Bundle bundle = state as Bundle;
			if (bundle == null)
				return;
			savedState.Clear();
			fragments.Clear();
			IParcelable[] states = bundle.GetParcelableArray("states");
			if (states != null)
				foreach (IParcelable saved in states)
					savedState.Add((Fragment.SavedState)saved);
			foreach (string key in bundle.KeySet())
			{
				if (!key.StartsWith("f"))
					continue;
				int index = int.Parse(key.Substring(1));
				Fragment fragment = fragmentManager.GetFragment(bundle, key);
				if (fragment == null)
					continue;
				while (fragments.Count <= index)
					fragments.Add(null);
				fragment.SetMenuVisibility(false);
				fragments[index] = fragment;
			}
		}
	}
}
