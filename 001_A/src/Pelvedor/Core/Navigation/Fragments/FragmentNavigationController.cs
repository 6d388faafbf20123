/*
 * Keeps a stack of fragments in numbered slots. A list of navigation data, indexed by position,
 * sits alongside the per-slot container views of an IFragmentViewsLayout. The container owns
 * CurrentIndex, and ActiveFragment is the data entry at that index. Displaying at an index first
 * trims the container views above it, detaches the previous active fragment, then attaches the new
 * fragment to the view at that slot through the FragmentManager. Back removes the top slot and
 * re-attaches the one below. Fragment operations are flushed with ExecutePendingTransactions, so
 * the stack state is settled when each call returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Pelvedor.Components;
using static Android.Support.V4.App.FragmentManager;

namespace Pelvedor.Core.Navigation.Fragments {
	/// <summary>
	/// Base controller of fragment transitions associated to a container
	/// </summary>
	class FragmentNavigationController
	{
		/// <summary>
		/// This holds everything needed to re-display a fragment at its slot. The fragment is held
		/// through a WeakReference, so this list alone does not keep it alive, and Fragment can
		/// yield null once the target is collected.
		/// </summary>
		protected class FragmentNavigationData {
			System.WeakReference<Fragment> _fragmentRef;
			public Fragment Fragment { get { return _fragmentRef.GetTarget (); } set { _fragmentRef = _fragmentRef.SetTargetOrCreate (value); } }
			public int Index { get; set; }
			public bool AddToBackStack { get; set; }
			public string Tag { get; set; }
			public int AnimationIn { get; set; }
			public int AnimationOut { get; set; }

			internal FragmentNavigationData () { }
			internal FragmentNavigationData (Fragment fragment = null, int index = -1, int animationIn = -1, int animationOut = -1, bool addToBackStack = false, string tag = null)
			{
				Fragment = fragment;
				Index = index;
				AddToBackStack = addToBackStack;
				Tag = tag;
				AnimationIn = animationIn;
				AnimationOut = animationOut;
			}
		}
		protected FragmentManager _fm;

		internal IFragmentViewsLayout FragmentsContainer { get; set; }
		internal bool AddToBackStack { get; set; }
		/// <summary>
		/// This is also used as the append position. For example, with three entries, Display(f)
		/// puts f at index 3.
		/// </summary>
		internal int NumFragments => _fragments.Count;
		internal Fragment ActiveFragment => ActiveFragmentData?.Fragment;
		internal int CurrentIndex => FragmentsContainer.CurrentIndex;
		protected List<FragmentNavigationData> _fragments = new List<FragmentNavigationData>();
		internal Fragment MenuFragment { 
			get { return GetFragment (0); }
			// Assigning the menu fragment displays it at slot 0, which trims every container view
			// from slot 1 upward.
			set { Display (value, index: 0); }
		}

		/// <summary>
		/// This serialises the check-and-register step in DisplayFragment, so two concurrent
		/// displays cannot both pass the ActiveFragment check and claim views.
		/// </summary>
		object displayLock = new object ();

		protected FragmentNavigationData ActiveFragmentData => _fragments.GetOrDefault (CurrentIndex);

		public FragmentNavigationController (IFragmentViewsLayout fragmentsContainer, FragmentManager fm)
		{
			fragmentsContainer.Assert ("fragmentsContainer");
			fm.Assert ("fragmentManager");
			
			FragmentsContainer = fragmentsContainer;
			_fm = fm;
		}

		/// <summary>
		/// Useful in a nondeterministic way for adding fragments (in inits) prior to call initial Display
		/// </summary>
		/// <param name="f">Fragment.</param>
		/// <param name="index">Index.</param>
		/// <param name="animationIn">Animation in.</param>
		/// <param name="animationOut">Animation out.</param>
		/// <param name="addToBackStack">If set to <c>true</c> add to back stack.</param>
		/// <param name="tag">Tag.</param>
		public void AddFragment (Fragment f, int index = -1, int animationIn = -1, int animationOut = -1, bool addToBackStack = false, string tag = null)
		{
			// Entries are appended in call order. The index argument is only stored, not used to
			// position the entry.
			_fragments.Add (new FragmentNavigationData (f, index, animationIn, animationOut, addToBackStack, tag));
		}
		/// <summary>
		/// This only switches which slot the container reports as current. No fragment transaction
		/// is made.
		/// </summary>
		internal void Display (int index) {
			FragmentsContainer.CurrentIndex = index;
		}
		public void Display (Fragment f, int animationIn = -1, int animationOut = -1, bool addToBackStack = false, string tag = null)
		{
			Display (f, NumFragments, animationIn, animationOut, addToBackStack, tag);
		}
		public virtual void Display (Fragment f, int index, int animationIn = -1, int animationOut = -1, bool addToBackStack = false, string tag = null)
		{
			f.Assert ("fragment");
			//el demes en 5, estic ensenyant el 2. Trec el que te per davant de la pantalla del 2, ara es el 3
			RemoveFrom (index + 1);
			// Trimming goes through RemoveFragmentView, which lowers CurrentIndex when a removed
			// slot is at or below it. ActiveFragment here is therefore read after the trim.
			if (f != ActiveFragment) Hide (ActiveFragment);
			DisplayFragment (f, index, animationIn, animationOut, addToBackStack, tag);	
		}
		/// <summary>
		/// Display the specified prevFragment and newFragment, creating new fragment at the next place of in the stack. If the new fragment is null displays 1
		/// </summary>
		/// <param name="prevFragment">Previous fragment.</param>
		/// <param name="newFragment">New fragment.</param>
		/// <param name="animationIn">Animation in.</param>
		/// <param name="animationOut">Animation out.</param>
		public void Display (Fragment prevFragment, Fragment newFragment, int animationIn = -1, int animationOut = -1)
		{
			if (newFragment != null) {
				var prevIndex = GetFragmentIndex (prevFragment);
				// A new fragment goes right after the previous one; for example, prevFragment at 2
				// puts newFragment at 3. If prevFragment is not in the stack, slot 1 is used. It
				// joins the back stack only when AddToBackStack is on and a previous fragment was
				// given.
				var newIndex = prevIndex != -1 ? prevIndex + 1 : 1;
				Display (newFragment, newIndex, animationIn, animationOut, AddToBackStack && prevFragment != null);
			} else {
				FragmentsContainer.CurrentIndex = 1;
			}
		}

		protected void DisplayFragment (FragmentNavigationData data)
		{
			if (data != null) 
				DisplayFragment (data.Fragment, data.Index, data.AnimationIn, data.AnimationOut, data.AddToBackStack, data.Tag);
		}
		protected void DisplayFragment (Fragment f, int animationIn = -1, int animationOut = -1, bool addToBackStack = false, string tag = null)
		{
			DisplayFragment (f, NumFragments, animationIn, animationOut, addToBackStack, tag);
		}

		protected void DisplayFragment (Fragment f, int index, int animationIn = -1, int animationOut = -1, bool addToBackStack = false, string tag = null)
		{
			ViewGroup v;
			lock (displayLock)
			{
				// Displaying the already active fragment is a no-op, which keeps it from being
				// attached twice to the same slot.
				if (f == null || f == ActiveFragment)
					return;

				// An existing view at the index is reused. Otherwise a new view is requested from
				// the container.
				v = FragmentsContainer.GetFragmentView(index) ?? FragmentsContainer.AddFragmentView();
				if (v == null) {
					"FragmentNavigator: Non valid view delivered by FragmentsContainer".Debug();
					return;
				}
				_fragments.Add (index, new FragmentNavigationData (f, index, animationIn, animationOut, addToBackStack, tag));
			}

			// CurrentIndex is set before the attach, so ActiveFragment already reports f while the
			// transaction runs.
			FragmentsContainer.CurrentIndex = index;
			f.DisplayAt (v, _fm, animationIn, animationOut, addToBackStack, tag);
			_fm.ExecutePendingTransactions ();
		}

		public int GetFragmentIndex (Fragment f)
		{
			return _fragments.IndexOf ((d) => d.Fragment == f);
		}

		protected FragmentNavigationData GetFragmentData (Fragment f)
		{
			return _fragments.Where ((FragmentNavigationData data) => data.Fragment == f).FirstOrDefault ();
		}

		protected FragmentNavigationData GetFragmentData (int index)
		{
			return _fragments.GetOrDefault (index);
		}

		public Fragment GetFragment (int index)
		{
			return GetFragmentData (index)?.Fragment;
		}

		public void Hide (Fragment fragment)
		{
			if (fragment != null) {
				// Detaching with -1 for both animations keeps the fragment known to the
				// FragmentManager, so it can be attached again later, as Back does.
				fragment.Detach (-1, -1, _fm);
				_fm.ExecutePendingTransactions ();
			}
		}

		public void Remove(Fragment fragment) {
			RemoveAt (GetFragmentIndex (fragment));
		}
		public void RemoveAt (int index)
		{
			FragmentsContainer.RemoveFragmentView (index);
			// The view and the data entry are removed at the same index. This keeps the two lists
			// aligned only while they hold one entry per slot.
			var f = _fragments.RemoveAtAndReturn (index).Fragment;

			if (f != null) {
				f.Detach (-1, -1, _fm);
			}

			_fm.ExecutePendingTransactions ();
		}

		public void RemoveFrom(int index = 0)
		{
			// The removed views are used to find their hosted fragments by view Id. All of those
			// fragments are removed in one transaction.
			var deletedViews = FragmentsContainer.RemoveFragmentViews(index);
			try {
				FragmentTransaction ft = _fm.BeginTransaction();
				deletedViews.ForEach((v) => {
					_fm.FindFragmentById(v.Id).Is<Fragment>((f) => {
						ft.Remove(f);
					});
				});
				// CommitAllowingStateLoss lets this commit even after the activity's state has
				// been saved. Any failure here is logged rather than thrown.
				ft.CommitAllowingStateLoss ();
				_fm.ExecutePendingTransactions ();
			}
			catch (Exception ex) {
				System.Log.Error ("Error removing fragment from navigation: {0}", ex.ToString ());
			}
		}

		public Fragment FindFragmentInView (int index)
		{
			// This looks up whichever fragment the FragmentManager has placed in that slot's view,
			// by the view's Id.
			return _fm.FindFragmentById(FragmentsContainer.GetFragmentView(index).Id);
		}

		#region IFragmentNavigator implementation

		public virtual bool Back ()
		{
			// Returning false at the bottom slot tells the caller that nothing was popped.
			if (CurrentIndex == 0) return false;

			RemoveAt (CurrentIndex);
			// After RemoveAt, CurrentIndex already points one lower, so this re-displays the
			// fragment now at that index.
			var data = GetFragmentData (CurrentIndex);
			data?.Fragment?.DisplayAt (FragmentsContainer.GetFragmentView (CurrentIndex), _fm, data.AnimationIn, data.AnimationOut, data.AddToBackStack, data.Tag);
			_fm.ExecutePendingTransactions ();
			return true;
		}
		#endregion

		internal void PauseFragment (int idx)
		{
			// These call the fragment's lifecycle methods directly on the fragment at that slot.
			// An empty slot does nothing.
			GetFragment (idx).NotNull ((f) => f.OnPause ());
		}

		internal void ResumeFragment (int idx)
		{
			GetFragment (idx).NotNull ((f) => f.OnResume ());
		}
	}
}
