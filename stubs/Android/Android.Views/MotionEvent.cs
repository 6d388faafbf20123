// Stand-in for Mono.Android's Android.Views.MotionEvent: one pointer's touch with the action and position that
// its creator gives it, and the earlier positions batched into it (its history), oldest first.
using System;
using System.Collections.Generic;

namespace Android.Views
{
	public sealed partial class MotionEvent : Java.Lang.Object
	{
		private struct Sample
		{
			public float X;
			public float Y;
		}

		private readonly List<Sample> history = new List<Sample>();
		private Sample current;

		private MotionEvent()
		{
		}

		public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState)
		{
			return new MotionEvent
			{
				Action = action,
				current = new Sample { X = x, Y = y },
			};
		}

		/// <summary>Moves the current position into the history and makes the given one current.</summary>
		public void AddBatch(long eventTime, float x, float y, float pressure, float size, int metaState)
		{
			history.Add(current);
			current = new Sample { X = x, Y = y };
		}

		public MotionEventActions Action { get; set; }

		/// <summary>The action without the pointer index.</summary>
		public MotionEventActions ActionMasked
		{
			get { return Action & MotionEventActions.Mask; }
		}

		public float GetX()
		{
			return current.X;
		}

		public float GetY()
		{
			return current.Y;
		}

		public int HistorySize
		{
			get { return history.Count; }
		}

		public float GetHistoricalX(int pos)
		{
			return history[pos].X;
		}

		public float GetHistoricalY(int pos)
		{
			return history[pos].Y;
		}
	}
}
