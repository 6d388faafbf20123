// Stand-in for Mono.Android's Android.Graphics.Drawables.Drawable: something that draws itself into its bounds.
using System;
using Android.Graphics;

namespace Android.Graphics.Drawables
{
	public abstract partial class Drawable : Java.Lang.Object
	{
		private Rect bounds = new Rect();
		private int[] state = new int[0];

		public Rect Bounds
		{
			get { return bounds; }
			set { SetBounds(value.Left, value.Top, value.Right, value.Bottom); }
		}

		public void SetBounds(int left, int top, int right, int bottom)
		{
			if (bounds.Left != left || bounds.Top != top || bounds.Right != right || bounds.Bottom != bottom)
			{
				bounds = new Rect(left, top, right, bottom);
				OnBoundsChange(bounds);
			}
		}

		public void SetBounds(Rect bounds)
		{
			SetBounds(bounds.Left, bounds.Top, bounds.Right, bounds.Bottom);
		}

		public Rect CopyBounds()
		{
			return new Rect(bounds);
		}

		protected virtual void OnBoundsChange(Rect bounds)
		{
		}

		public abstract void Draw(Canvas canvas);

		/// <summary>-1 where the drawable has no size of its own (a colour, a shape without a size).</summary>
		public virtual int IntrinsicWidth
		{
			get { return -1; }
		}

		public virtual int IntrinsicHeight
		{
			get { return -1; }
		}

		public virtual int Alpha { get; set; } = 255;

		public virtual void SetAlpha(int alpha)
		{
			Alpha = alpha;
		}

		public virtual Drawable Mutate()
		{
			return this;
		}

		public virtual bool IsStateful
		{
			get { return false; }
		}

		/// <summary>Sets the view state (pressed, selected, ...) and says whether the look changed.</summary>
		public virtual bool SetState(int[] stateSet)
		{
			if (System.Linq.Enumerable.SequenceEqual(state, stateSet ?? new int[0]))
				return false;
			state = stateSet ?? new int[0];
			return OnStateChange(state);
		}

		public virtual int[] GetState()
		{
			return state;
		}

		protected virtual bool OnStateChange(int[] state)
		{
			return false;
		}
	}
}
