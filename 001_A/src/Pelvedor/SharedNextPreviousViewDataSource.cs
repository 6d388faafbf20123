using System;
using Pelvedor.DataModel;

namespace Pelvedor
{
	/// <summary>
	/// Keeps one view on each side of the current one for paging, reusing the view left behind on a
	/// move.
	/// </summary>
	internal abstract class SharedNextPreviousViewDataSource<T> : IAMSiblingNavigation<T>
	{
		readonly IAMNextPrevious _nextprevious;
		bool loaded; // InitialLoad has been called
		T previous; // Previous view
		T next;     // Next view
		T current;  // Current view
		T recycledView; // Recycled view

		/// <summary>
		/// Use this method to make new instances, when there aren't other views to reuse
		/// </summary>
		/// <param name="item">Item.</param>
		protected abstract T MakeNewInstance(ApplicationItem item);

		public SharedNextPreviousViewDataSource(T current, IAMNextPrevious nextprevious)
		{
			if (nextprevious == null && !(current is IAMNextPrevious))
				throw new InvalidOperationException("view is not pageable");
			this.current = current;
			this._nextprevious = nextprevious;
		}

		public SharedNextPreviousViewDataSource(T current)
		{
			if (!(current is IAMNextPrevious))
				throw new InvalidOperationException("view is not pageable");
			this.current = current;
		}

		/// <summary>
		/// Gets the index of the item i nthe source.
		/// </summary>
		/// <value>The index.</value>
		public int Index
		{
			get
			{
				// A supplied navigation source takes precedence over the view itself.
				var source = _nextprevious ?? current as IAMNextPrevious;
				Arg.NotNull(source);
				var currentCollection = source.CurrentCollection;
				Arg.NotNull(currentCollection);
				// Returns -1 when nothing is selected.
				if (source.CurrentItem == null)
					return -1;
				return currentCollection.IndexOf(source.CurrentItem);
			}
		}
		
		/// <summary>
		/// Gets the count.
		/// </summary>
		/// <value>The count.</value>
		public int Count
		{
			get
			{
				var source = _nextprevious ?? current as IAMNextPrevious;
				Arg.NotNull(source);
				var currentCollection = source.CurrentCollection;
				Arg.NotNull(currentCollection);
				return currentCollection.Count; 
			}
		}

		/// <summary>
		/// Returns the previous view.
		/// </summary>
		/// <param name="current">Current.</param>
		public T GetPreviousView(T current)
		{
			if (!loaded)
				Log.Warning ("You should have called: InitialLoad");
			this.CurrentView = current;
			return previous;
		}
		
		/// <summary>
		/// Returns the next view.
		/// </summary>
		/// <param name="current">Current.</param>
		public T GetNextView(T current)
		{
			if (!loaded)
				Log.Warning ("You should have called: InitialLoad");
			this.CurrentView = current;
			return next;
		}

		/// <summary>
		/// Sets and gets the current view.
		/// </summary>
		public T CurrentView
		{
			get { return current; }			
			set {
				if (!Equals (current, value)) {
					// Moving forward: the old previous becomes recyclable, the old current becomes
					// previous, and a new next is built by Update.
					if (Equals (value, next)) {
						if (!Equals (previous, default(T)))
							recycledView = previous;
						previous = current;
						next = default(T);
					} else if (Equals (value, previous)) {
						if (!Equals (next, default(T)))
							recycledView = next;
						next = current;
						previous = default(T);
					} else {
						previous = default(T);
						next = default(T);
					}
					current = value;
					Update ();
				}
			}
		}

		T NewOrRecycled(ApplicationItem item)
		{
			// Only views that can refresh themselves from an item are reused; otherwise a new one
			// is created.
			if (recycledView != null && recycledView is IAMUpdateable) {
				var view = recycledView;
				(recycledView as IAMUpdateable).UpdateFromApplicationItem (item);
				recycledView = default(T);
				return view;
			} else {
				return MakeNewInstance (item);
			}
		}

		private void Update()
		{
			var source = _nextprevious ?? current as IAMNextPrevious;
			Arg.NotNull(source);
			var currentCollection = source.CurrentCollection;
			Arg.NotNull(currentCollection);
			if (source.CurrentItem == null)
				return;
			var index = currentCollection.IndexOf(source.CurrentItem);
			if (index < 0)
				return;
			// No next view at the last item and no previous view at the first.
			if (index < currentCollection.Count - 1) {
				if (Equals (next, default(T)))
					next = NewOrRecycled(source.MakeSiblingApplicationItem (currentCollection [index + 1]));
			}
			if (index > 0) {
				if (Equals (previous, default(T)))
					previous = NewOrRecycled(source.MakeSiblingApplicationItem (currentCollection [index - 1]));
			}
		}

		/// <summary>
		/// Updates and loads the next and previous view.
		/// </summary>
		public void InitialLoad()
		{
			Update();
			loaded = true;
		}
	}
}
