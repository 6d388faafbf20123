/*
 * Provides the numbered container views that fragments are attached to. It keeps a list of
 * ViewGroups mirrored as children of Container, which is this layout itself or a parent given to
 * the constructor. Positions in the list are used directly as child positions in Container, so
 * Container must hold only these views for the two to stay aligned. CurrentIndex is just stored
 * here. It starts at -1, meaning nothing is shown, and is adjusted only when views are removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Pelvedor.Components;

namespace Pelvedor.Core.Navigation.Fragments {
	class StackedFragmentsLayout : FrameLayout, IFragmentViewsLayout
	{
		List<ViewGroup> _containers = new List<ViewGroup> ();

		#region IFragmentContainer implementation

		internal event EventHandler<DataEventArgs<int>> OnViewAdded;
		internal event EventHandler<DataEventArgs<int>> OnViewRemoved;
		public ViewGroup Container { get; set; }
		public int CurrentIndex
		{
			get;
			set;
		}

		public int NumFragmentViews { get { return _containers.Count; } }

		#endregion

		public StackedFragmentsLayout (IntPtr ptr, JniHandleOwnership owner) : base(ptr, owner)
		{
		}

		public StackedFragmentsLayout (Context context) : base (context, null)
		{
			Container = this;
			CurrentIndex = -1;
		}

		public StackedFragmentsLayout (Context context, global::Android.Util.IAttributeSet attrs) : base (context,attrs) 
		{
			Container = this;
			CurrentIndex = -1;
		}

		public StackedFragmentsLayout (Context context, ViewGroup container) : base (context, null)
		{
			Container = container;
			CurrentIndex = -1;
		}

		#region IFragmentViewsLayout implementation

		public ViewGroup GetFragmentView (int index)
		{
			return _containers.GetOrDefault (index);
		}

		public ViewGroup AddFragmentView (ViewGroup view = null, int index = -1)
		{
			// An index of -1 appends. Any other index is clamped to 0..Count, where Count itself
			// means append.
			index = index == -1 ? _containers.Count : index.Clamp (0, _containers.Count, SystemExtensions.ClampType.Exception);

			if (view == null) {
				// A new slot is a full-size FrameLayout, since -1 is MATCH_PARENT. It gets a
				// generated Id so the FragmentManager can place and find fragments in it by Id.
				view = new FrameLayout (Context) { LayoutParameters = new LayoutParams(-1, -1) };
				view.GenerateId ();
			}

			return _containers.Add (index, view).AddTo (Container, index);
		}

		public ViewGroup RemoveFragmentView (int index)
		{
			var v = _containers.RemoveAtAndReturn (index);
			Container.RemoveViewAt (index);
			// Removing a slot at or below the current one moves CurrentIndex to just below the
			// removed slot. For example, with current slot 3, removing slot 3 gives 2, and
			// removing slot 1 gives 0. Removing slot 4 leaves it at 3.
			if (index <= CurrentIndex)
				CurrentIndex = index - 1;
			
			return v;
		}

		public List<ViewGroup> RemoveFragmentViews (int index)
		{
			var deletedViews = new List<ViewGroup> ();
			// Slots are removed one at a time through RemoveFragmentView, so CurrentIndex is
			// adjusted for each removed slot.
			_containers.ForEachReverse ((i, s) => deletedViews.Add (RemoveFragmentView (i)), index);
			return deletedViews;
		}

		#endregion
	}
}
