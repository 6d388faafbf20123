/*
 * A fragment pager adapter that remembers each destroyed page's saved state by position, so a page
 * recreated later starts from that state. DestroyItem records a fragment's state at its position.
 * InstantiateItem reuses a registered fragment, or builds a new one seeded with the stored state.
 * SaveState packs the state list and the live fragments into a Bundle, and RestoreState rebuilds
 * both from it.
 */
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;

using System;
using System.Collections.Generic;


namespace Pelvedor.Core.Adapters
{
    internal abstract class AMStatePagerAdapter<TFragment> : AMPagerAdapter<TFragment> where TFragment : Fragment, new()
    {
        /// <summary>
        /// Indexed by page position; slots can be null for positions that were never destroyed.
        /// </summary>
        protected List<Fragment.SavedState> _savedState = new List<Fragment.SavedState>();

        #region Constructors

        internal AMStatePagerAdapter(IntPtr ptr, JniHandleOwnership owner) : base(ptr, owner) { } 
        internal AMStatePagerAdapter(FragmentManager fm, BaseFragment parent = null) : base(fm, parent, 0) { }

        #endregion

        #region PagerAdapter

		public override Java.Lang.Object InstantiateItem(View container, int position)
		{
			if (Fragments.Count > position)
			{
                Fragment f = Fragments.GetOrDefault(position);
                if (f != null)
                {
                    return f;
                }
			}
            
			var fragment = GetItem(position);
			// The saved state has to be applied before the fragment is added, so it is there when
			// the fragment is recreated.
			if (_savedState.Count > position) 
            {
                var fragmentSavedState = _savedState.GetOrDefault(position);
				if (fragmentSavedState != null)
				{
					fragment.SetInitialSavedState(fragmentSavedState);
				}
			}
			fragment.SetMenuVisibility(false);
			fragment.UserVisibleHint = false;
			RegisterItemPosition(fragment, position);
			CurrentTransaction.Add(container.Id, fragment);

            return fragment;
		}

        #endregion

        #region ViewPager

		public override IParcelable SaveState()
		{
			// Returns null when there are no saved states and no live fragments.
			Bundle state = null;
			if (_savedState.Count > 0)
			{
				state = new Bundle();
				Fragment.SavedState[] fss = new Fragment.SavedState[_savedState.Count];
				_savedState.CopyTo(fss);
				state.PutParcelableArray("states", fss);
			}
			for (int i = 0; i < Fragments.Count; i++)
			{
				Fragment f = Fragments.GetOrDefault(i);
				if (f != null)
				{
					if (state == null)
					{
						state = new Bundle();
					}
					// Keys take the form "f" plus the position, such as "f2", which RestoreState
					// parses back into an index.
					string key = "f" + i;
					FragmentManager.PutFragment(state, key, f);
				}
			}
			return state;
		}

		public override void RestoreState(IParcelable state, Java.Lang.ClassLoader loader)
		{
			if (state != null)
			{
				global::Android.OS.Bundle bundle = (global::Android.OS.Bundle)state;
				bundle.SetClassLoader(loader);
				var states = bundle.GetParcelableArray("states");
				_savedState.Clear();
				Fragments.Clear();
				if (states != null)
				{
					for (int i = 0; i < states.Length; ++i)
					{
						_savedState.Add((Fragment.SavedState)states[i]);
					}
				}
				foreach (string key in bundle.KeySet())
				{
					// The "states" key does not start with "f", so it is skipped. A key such as
					// "f3" restores to position 3.
					if (key.StartsWith("f"))
					{
						int index = int.Parse(key.Substring(1));
						Fragment f = FragmentManager.GetFragment(bundle, key);
						if (f != null)
						{
							f.SetMenuVisibility(false);
							f.UserVisibleHint = false;
							RegisterItemPosition(f, index);
						}
						else
						{
							Log.Warning("Bad fragment at key " + key);
						}
					}
				}
			}
		}

		public override void DestroyItem(View container, int position, Java.Lang.Object @object)
		{
			var fragment = (Fragment)@object;

			// Pads with nulls until the position can be indexed. With Count 2 and position 4,
			// three nulls are added.
			while (_savedState.Count <= position)
			{
				_savedState.Add(null);
			}
			// The state is captured before the base call removes the fragment.
			_savedState[position] = FragmentManager.SaveFragmentInstanceState(fragment);

            base.DestroyItem(container, position, @object);
		}

        #endregion

        #region IDisposable

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
                _savedState.Clear();
			}
			base.Dispose(disposing);
		}

        #endregion
	}
}
