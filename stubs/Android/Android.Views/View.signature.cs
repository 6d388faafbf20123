// Stand-in for Mono.Android's Android.Views.View (the part that a drawn, touched view with saved state needs):
// invalidation, drawing, touches and saving the view's state across recreation.
using System;
using Android.Graphics;
using Android.OS;

namespace Android.Views
{
	public partial class View
	{
		private readonly Rect dirtyRect = new Rect();

		/// <summary>True from an Invalidate until the view is next drawn.</summary>
		public bool IsDirty { get; private set; }

		/// <summary>The part of the view to redraw, in its own coordinates; empty after a whole-view Invalidate.</summary>
		internal Rect DirtyRect
		{
			get { return dirtyRect; }
		}

		public void Invalidate()
		{
			dirtyRect.SetEmpty();
			IsDirty = true;
		}

		public void Invalidate(int l, int t, int r, int b)
		{
			if (!IsDirty || !dirtyRect.IsEmpty)
				dirtyRect.Union(l, t, r, b);
			IsDirty = true;
		}

		/// <summary>Draws the view's own content; a plain View has none.</summary>
		protected virtual void OnDraw(Canvas canvas)
		{
		}

		/// <summary>Handles a touch and says whether it was taken; a plain View takes none (the host's click
		/// command clicks views by id or text).</summary>
		public virtual bool OnTouchEvent(MotionEvent e)
		{
			return false;
		}

		/// <summary>The view's state to keep across recreation; a plain View has nothing to keep.</summary>
		protected virtual IParcelable OnSaveInstanceState()
		{
			return AbsSavedState.EmptyState;
		}

		protected virtual void OnRestoreInstanceState(IParcelable state)
		{
			if (state != null && !(state is AbsSavedState))
				throw new ArgumentException("Wrong state class, expecting View State but received " + state.GetType().FullName + " instead.");
		}

		/// <summary>The base of a View subclass's saved state.</summary>
		public partial class BaseSavedState : AbsSavedState
		{
			public BaseSavedState(Parcel source) : base(source)
			{
			}

			public BaseSavedState(IParcelable superState) : base(superState)
			{
			}
		}
	}
}
