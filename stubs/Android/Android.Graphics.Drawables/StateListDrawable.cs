// Stand-in for Mono.Android's Android.Graphics.Drawables.StateListDrawable: shows the first drawable whose state spec
// matches the view's state (pressed, selected, ...). A spec lists the states that must be on, and, negated (-id),
// those that must be off; an empty spec matches any state.
using System.Collections.Generic;
using System.Linq;

namespace Android.Graphics.Drawables
{
	public partial class StateListDrawable : Drawable
	{
		private readonly List<KeyValuePair<int[], Drawable>> states = new List<KeyValuePair<int[], Drawable>>();
		private Drawable current;

		public StateListDrawable()
		{
		}

		protected StateListDrawable(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public void AddState(int[] stateSet, Drawable drawable)
		{
			if (drawable == null)
				return;
			states.Add(new KeyValuePair<int[], Drawable>(stateSet ?? new int[0], drawable));
			drawable.SetBounds(Bounds);
			Select(GetState());
		}

		public override bool IsStateful
		{
			get { return true; }
		}

		public override Drawable Current
		{
			get { return current; }
		}

		private static bool Matches(int[] spec, int[] state)
		{
			return spec.All(s => s < 0 ? !state.Contains(-s) : state.Contains(s));
		}

		private bool Select(int[] state)
		{
			Drawable next = states.Where(s => Matches(s.Key, state)).Select(s => s.Value).FirstOrDefault();
			if (next == current)
				return false;
			current = next;
			if (current != null)
			{
				current.SetBounds(Bounds);
				current.SetState(state);
			}
			InvalidateSelf();
			return true;
		}

		protected override bool OnStateChange(int[] state)
		{
			bool changed = Select(state);
			if (current != null && current.SetState(state))
				changed = true;
			return changed;
		}

		protected override void OnBoundsChange(Rect bounds)
		{
			if (current != null)
				current.SetBounds(bounds);
		}

		public override int IntrinsicWidth
		{
			get { return current == null ? -1 : current.IntrinsicWidth; }
		}

		public override int IntrinsicHeight
		{
			get { return current == null ? -1 : current.IntrinsicHeight; }
		}

		public override void Draw(Canvas canvas)
		{
			if (current != null)
				current.Draw(canvas);
		}
	}
}
