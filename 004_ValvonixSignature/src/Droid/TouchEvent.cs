/*
 * Adapts an Android MotionEvent to ITouchEvent, exposing the first pointer's current position and
 * its batched earlier positions.
 */
using Android.Views;
using System;
using System.Collections.Generic;

namespace Valvonix.Signature.Droid
{
	internal class TouchEvent : ITouchEvent
	{
		private readonly MotionEvent me;

		public float X
		{
			get { return me.GetX(); }
		}

		public float Y
		{
			get { return me.GetY(); }
		}

		public TouchAction Action
		{
			// The direct cast works because Down, Up and Move have the codes 0, 1 and 2 in both
			// enums; the view filters out other actions first.
			get { return (TouchAction) me.Action; }
		}

		public TouchEvent(MotionEvent me)
		{
			this.me = me;
		}

		public IEnumerable<Point> TouchHistory
		{
			get
			{
				int historySize = me.HistorySize;
				// Historical points run oldest first and leave out the current X and Y.
				for (int i = 0; i < historySize; i++)
				{
					float xHistory = me.GetHistoricalX(i);
					float yHistory = me.GetHistoricalY(i);
					yield return new Point(xHistory, yHistory);
				}
			}
		}
	}
}
