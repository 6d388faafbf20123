// Stand-in for Mono.Android's Android.Views.MotionEvent: one touch, as the host sends it (one pointer).
using System;
using Android.Runtime;

namespace Android.Views
{
	public sealed partial class MotionEvent : Java.Lang.Object
	{
		float x, y, rawX, rawY;
		System.Collections.Generic.List<float[]> history = new System.Collections.Generic.List<float[]>();

		MotionEvent()
		{
		}

		public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, MetaKeyStates metaState)
		{
			MotionEvent e = new MotionEvent();
			e.DownTime = downTime;
			e.EventTime = eventTime;
			e.Action = action;
			e.x = e.rawX = x;
			e.y = e.rawY = y;
			e.MetaState = metaState;
			return e;
		}

		public static MotionEvent Obtain(long downTime, long eventTime, int action, float x, float y, int metaState)
		{
			return Obtain(downTime, eventTime, (MotionEventActions)action, x, y, (MetaKeyStates)metaState);
		}

		public static MotionEvent Obtain(MotionEvent other)
		{
			MotionEvent e = (MotionEvent)other.MemberwiseClone();
			e.history = new System.Collections.Generic.List<float[]>(other.history);
			return e;
		}

		public MotionEventActions Action { get; set; }

		public MotionEventActions ActionMasked
		{
			get { return Action & MotionEventActions.Mask; }
		}

		public long DownTime { get; private set; }

		public long EventTime { get; private set; }

		public MetaKeyStates MetaState { get; private set; }

		public int PointerCount
		{
			get { return 1; }
		}

		// Where the touch is on the screen, whatever view it was passed down to.
		public float RawX
		{
			get { return rawX; }
		}

		public float RawY
		{
			get { return rawY; }
		}

		public float GetX()
		{
			return x;
		}

		public float GetY()
		{
			return y;
		}

		public float GetX(int pointerIndex)
		{
			CheckPointer(pointerIndex);
			return x;
		}

		public float GetY(int pointerIndex)
		{
			CheckPointer(pointerIndex);
			return y;
		}

		public void OffsetLocation(float deltaX, float deltaY)
		{
			x += deltaX;
			y += deltaY;
			foreach (float[] point in history)
			{
				point[0] += deltaX;
				point[1] += deltaY;
			}
		}

		// The points of a move that came in one batch before the current one, oldest first.
		public int HistorySize
		{
			get { return history.Count; }
		}

		public float GetHistoricalX(int pos)
		{
			return HistoryPoint(pos)[0];
		}

		public float GetHistoricalY(int pos)
		{
			return HistoryPoint(pos)[1];
		}

		float[] HistoryPoint(int pos)
		{
			if (pos < 0 || pos >= history.Count)
				throw new ArgumentException("historyPos out of range");
			return history[pos];
		}

		// Adds a newer point to a move: the current point goes into the history.
		public void AddBatch(long eventTime, float x, float y, float pressure, float size, MetaKeyStates metaState)
		{
			history.Add(new[] { this.x, this.y, EventTime });
			rawX += x - this.x;
			rawY += y - this.y;
			this.x = x;
			this.y = y;
			EventTime = eventTime;
			MetaState = metaState;
		}

		public void SetLocation(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public void Recycle()
		{
		}

		static void CheckPointer(int pointerIndex)
		{
			if (pointerIndex != 0)
				throw new ArgumentException("pointerIndex out of range");
		}

		public override string ToString()
		{
			return "MotionEvent { action=" + Action + ", x=" + x + ", y=" + y + " }";
		}
	}
}
