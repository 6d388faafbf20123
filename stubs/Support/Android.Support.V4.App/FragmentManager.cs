// Stand-in for the support library's Android.Support.V4.App.FragmentManager: keeps the fragments of an activity (or of
// a parent fragment), runs the transactions on them and moves each one through its lifecycle as the host moves.
// As on a device, a committed transaction runs later on the main looper (or sooner, when the host moves or
// ExecutePendingTransactions is called), after the work that committed it. The back stack holds the transactions
// added to it, and popping one undoes it.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Views;

namespace Android.Support.V4.App
{
	using View = global::Android.Views.View;

	public partial class FragmentManager : Java.Lang.Object
	{
		readonly FragmentActivity host;
		readonly Fragment parent;
		readonly List<Fragment> added = new List<Fragment>();
		readonly Dictionary<int, Fragment> active = new Dictionary<int, Fragment>();
		readonly List<FragmentTransaction> pending = new List<FragmentTransaction>();
		readonly List<FragmentTransaction> backStack = new List<FragmentTransaction>();
		int nextIndex;
		int curState = Fragment.Initializing;
		bool executing;
		bool stateSaved;

		internal FragmentManager(FragmentActivity host)
		{
			this.host = host;
		}

		internal FragmentManager(Fragment parent)
		{
			this.parent = parent;
		}

		FragmentActivity Activity
		{
			get { return host ?? parent.Activity; }
		}

		public bool IsDestroyed { get; private set; }

		public bool IsStateSaved
		{
			get { return stateSaved; }
		}

		// The fragments added to this manager, in the order they were added.
		public IList<Fragment> Fragments
		{
			get { return added.ToList(); }
		}

		public int BackStackEntryCount
		{
			get { return backStack.Count; }
		}

		public FragmentTransaction BeginTransaction()
		{
			return new FragmentTransaction(this);
		}

		public bool ExecutePendingTransactions()
		{
			if (executing)
				throw new Java.Lang.IllegalStateException("Recursive entry to executePendingTransactions");
			bool didSomething = false;
			executing = true;
			try
			{
				while (pending.Count > 0)
				{
					FragmentTransaction transaction = pending[0];
					pending.RemoveAt(0);
					transaction.Run();
					didSomething = true;
				}
			}
			finally
			{
				executing = false;
			}
			return didSomething;
		}

		public Fragment FindFragmentById(int id)
		{
			for (int i = added.Count - 1; i >= 0; i--)
				if (added[i].Id == id)
					return added[i];
			return active.Values.LastOrDefault(f => f.Id == id);
		}

		public Fragment FindFragmentByTag(string tag)
		{
			if (tag == null)
				return null;
			for (int i = added.Count - 1; i >= 0; i--)
				if (added[i].Tag == tag)
					return added[i];
			return active.Values.LastOrDefault(f => f.Tag == tag);
		}

		public bool PopBackStackImmediate()
		{
			ExecutePendingTransactions();
			if (backStack.Count == 0)
				return false;
			FragmentTransaction last = backStack[backStack.Count - 1];
			backStack.RemoveAt(backStack.Count - 1);
			executing = true;
			try
			{
				last.Reverse();
			}
			finally
			{
				executing = false;
			}
			ExecutePendingTransactions();
			return true;
		}

		public void PopBackStack()
		{
			PopBackStackImmediate();
		}

		// Stores a reference to an active fragment in the bundle, for GetFragment to find it again.
		public void PutFragment(Bundle bundle, string key, Fragment fragment)
		{
			if (!active.ContainsValue(fragment))
				throw new Java.Lang.IllegalStateException("Fragment " + fragment + " is not currently in the FragmentManager");
			bundle.PutInt(key, fragment.Index);
		}

		public Fragment GetFragment(Bundle bundle, string key)
		{
			int index = bundle.GetInt(key, -1);
			if (index == -1)
				return null;
			Fragment fragment;
			if (!active.TryGetValue(index, out fragment))
				throw new Java.Lang.IllegalStateException("Fragment no longer exists for key " + key + ": index " + index);
			return fragment;
		}

		public Fragment.SavedState SaveFragmentInstanceState(Fragment fragment)
		{
			if (fragment.FragmentManager != this)
				throw new Java.Lang.IllegalStateException("Fragment " + fragment + " is not currently in the FragmentManager");
			if (fragment.State <= Fragment.Initializing)
				return null;
			Bundle state = new Bundle();
			fragment.OnSaveInstanceState(state);
			return state.IsEmpty ? null : new Fragment.SavedState(state);
		}

		internal int Enqueue(FragmentTransaction transaction, bool allowStateLoss)
		{
			if (!allowStateLoss && stateSaved)
				throw new Java.Lang.IllegalStateException("Can not perform this action after onSaveInstanceState");
			if (IsDestroyed)
				throw new Java.Lang.IllegalStateException("Activity has been destroyed");
			pending.Add(transaction);
			int index = -1;
			if (transaction.AddedToBackStack)
			{
				backStack.Add(transaction);
				index = backStack.Count - 1;
			}
			if (pending.Count == 1 && Activity != null)
				new Handler(Looper.MainLooper).Post(() =>
				{
					if (!executing && !IsDestroyed && pending.Count > 0)
						ExecutePendingTransactions();
				});
			return index;
		}

		internal void AddFragment(Fragment fragment)
		{
			if (!active.ContainsValue(fragment))
			{
				fragment.Index = nextIndex++;
				active[fragment.Index] = fragment;
			}
			if (!fragment.IsDetached)
			{
				if (added.Contains(fragment))
					throw new Java.Lang.IllegalStateException("Fragment already added: " + fragment);
				added.Add(fragment);
			}
			fragment.Removing = false;
			MoveFragmentToState(fragment, curState);
		}

		internal void RemoveFragment(Fragment fragment, bool keepForBackStack)
		{
			added.Remove(fragment);
			fragment.Removing = true;
			fragment.KeptForBackStack = keepForBackStack;
			MoveFragmentToState(fragment, curState);
		}

		internal void HideFragment(Fragment fragment, bool hidden)
		{
			if (fragment.IsHidden == hidden)
				return;
			fragment.IsHidden = hidden;
			if (fragment.View != null)
				fragment.View.Visibility = hidden ? ViewStates.Gone : ViewStates.Visible;
			fragment.OnHiddenChanged(hidden);
		}

		internal void DetachFragment(Fragment fragment)
		{
			if (fragment.IsDetached)
				return;
			fragment.IsDetached = true;
			added.Remove(fragment);
			MoveFragmentToState(fragment, curState);
		}

		internal void AttachFragment(Fragment fragment)
		{
			if (!fragment.IsDetached)
				return;
			fragment.IsDetached = false;
			if (!added.Contains(fragment))
				added.Add(fragment);
			MoveFragmentToState(fragment, curState);
		}

		internal IEnumerable<Fragment> AddedIn(int containerId)
		{
			return added.Where(f => f.ContainerId == containerId).ToList();
		}

		internal void DispatchCreate()
		{
			stateSaved = false;
			MoveToState(Fragment.Created);
		}

		internal void DispatchActivityCreated()
		{
			stateSaved = false;
			MoveToState(Fragment.ActivityCreated);
		}

		internal void DispatchStart()
		{
			stateSaved = false;
			MoveToState(Fragment.Started);
		}

		internal void DispatchResume()
		{
			stateSaved = false;
			MoveToState(Fragment.Resumed);
		}

		internal void DispatchPause()
		{
			MoveToState(Fragment.Started);
		}

		internal void DispatchStop()
		{
			stateSaved = true;
			MoveToState(Fragment.ActivityCreated);
		}

		internal void DispatchDestroy()
		{
			MoveToState(Fragment.Initializing);
			IsDestroyed = true;
		}

		internal void DispatchLowMemory()
		{
			foreach (Fragment fragment in added.ToList())
			{
				fragment.OnLowMemory();
				fragment.ChildFragmentManagerOrNull?.DispatchLowMemory();
			}
		}

		// Saves the state of each active fragment under its index; after this, only CommitAllowingStateLoss may change them.
		internal void SaveAllState(Bundle outState)
		{
			ExecutePendingTransactions();
			stateSaved = true;
			foreach (Fragment fragment in active.Values.ToList())
			{
				Bundle state = new Bundle();
				fragment.OnSaveInstanceState(state);
				if (!state.IsEmpty)
					outState.PutBundle("android:fragment:" + fragment.Index, state);
			}
		}

		internal void MoveToState(int newState)
		{
			curState = newState;
			if (Activity == null && newState > Fragment.Initializing)
				return;
			foreach (Fragment fragment in active.Values.ToList())
				MoveFragmentToState(fragment, newState);
			if (!executing)
				ExecutePendingTransactions();
		}

		void MoveFragmentToState(Fragment fragment, int newState)
		{
			if (fragment.IsDetached && newState > Fragment.Created)
				newState = Fragment.Created;
			if (fragment.Removing)
				newState = fragment.KeptForBackStack ? Math.Min(newState, Fragment.Created) : Fragment.Initializing;
			while (fragment.State < newState)
			{
				switch (fragment.State)
				{
					case Fragment.Initializing:
						fragment.Activity = Activity;
						fragment.ParentFragment = parent;
						fragment.FragmentManager = this;
						fragment.OnAttach(Activity);
						if (!fragment.Retained)
							fragment.OnCreate(fragment.SavedFragmentState);
						fragment.Retained = false;
						fragment.State = Fragment.Created;
						break;
					case Fragment.Created:
						if (!fragment.IsDetached)
							CreateView(fragment);
						fragment.OnActivityCreated(fragment.SavedFragmentState);
						fragment.State = Fragment.ActivityCreated;
						if (fragment.View != null)
							fragment.OnViewStateRestored(fragment.SavedFragmentState);
						fragment.SavedFragmentState = null;
						break;
					case Fragment.ActivityCreated:
						fragment.OnStart();
						fragment.State = Fragment.Started;
						break;
					case Fragment.Started:
						fragment.OnResume();
						fragment.State = Fragment.Resumed;
						break;
				}
				fragment.ChildFragmentManagerOrNull?.MoveToState(fragment.State);
			}
			while (fragment.State > newState)
			{
				switch (fragment.State)
				{
					case Fragment.Resumed:
						fragment.State = Fragment.Started;
						fragment.ChildFragmentManagerOrNull?.MoveToState(fragment.State);
						fragment.OnPause();
						break;
					case Fragment.Started:
						fragment.State = Fragment.ActivityCreated;
						fragment.ChildFragmentManagerOrNull?.MoveToState(fragment.State);
						fragment.OnStop();
						break;
					case Fragment.ActivityCreated:
						fragment.State = Fragment.Created;
						fragment.ChildFragmentManagerOrNull?.MoveToState(fragment.State);
						fragment.OnDestroyView();
						RemoveView(fragment);
						break;
					case Fragment.Created:
						fragment.State = Fragment.Initializing;
						fragment.ChildFragmentManagerOrNull?.MoveToState(fragment.State);
						if (fragment.RetainInstance && !fragment.Removing)
							fragment.Retained = true;
						else
							fragment.OnDestroy();
						fragment.OnDetach();
						fragment.Activity = null;
						fragment.ParentFragment = null;
						fragment.FragmentManager = null;
						if (fragment.Removing || curState == Fragment.Initializing)
							active.Remove(fragment.Index);
						break;
				}
			}
		}

		void CreateView(Fragment fragment)
		{
			ViewGroup container = null;
			if (fragment.ContainerId != 0)
			{
				View found = parent != null ? parent.View?.FindViewById(fragment.ContainerId) : Activity.FindViewById(fragment.ContainerId);
				container = found as ViewGroup;
				if (container == null)
					throw new ArgumentException("No view found for id 0x" + fragment.ContainerId.ToString("x") + " for fragment " + fragment);
			}
			View view = fragment.OnCreateView(LayoutInflater.From(Activity), container, fragment.SavedFragmentState);
			fragment.View = view;
			if (view == null)
				return;
			if (container != null && view.Parent == null)
				container.AddView(view);
			if (fragment.IsHidden)
				view.Visibility = ViewStates.Gone;
			fragment.OnViewCreated(view, fragment.SavedFragmentState);
		}

		static void RemoveView(Fragment fragment)
		{
			View view = fragment.View;
			fragment.View = null;
			ViewGroup container = view?.Parent as ViewGroup;
			if (container != null)
				container.RemoveView(view);
		}
	}
}
