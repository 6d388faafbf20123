// Stand-in for the MaterialRangeBar library's Com.Appyvet.Rangebar.RangeBar: a bar of ticks from TickStart to TickEnd,
// TickInterval apart, with two pins (or one, when it is not a range bar) on ticks. Setting the pins by value puts them
// on their ticks and tells the change listener; the colours and pin radius are kept for drawing.
using System;
using System.Globalization;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Com.Appyvet.Rangebar
{
	public partial class RangeBar : View
	{
		IOnRangeBarChangeListener listener;
		float tickStart;
		float tickEnd = 5f;
		float tickInterval = 1f;
		int leftIndex;
		int rightIndex = 5;
		bool isRangeBar = true;
		float pinRadius;
		int tickColor;
		int selectorColor;
		int connectingLineColor;
		int pinColor;
		int pinTextColor;

		public RangeBar(Context context) : base(context)
		{
		}

		public RangeBar(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public RangeBar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
		{
		}

		protected RangeBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public float TickStart
		{
			get { return tickStart; }
			set { SetTicks(value, tickEnd, tickInterval); }
		}

		public float TickEnd
		{
			get { return tickEnd; }
			set { SetTicks(tickStart, value, tickInterval); }
		}

		public double TickInterval
		{
			get { return tickInterval; }
		}

		int TickCount
		{
			get { return (int)((tickEnd - tickStart) / tickInterval) + 1; }
		}

		public void SetTickInterval(float tickInterval)
		{
			SetTicks(tickStart, tickEnd, tickInterval);
		}

		public void SetOnRangeBarChangeListener(IOnRangeBarChangeListener listener)
		{
			this.listener = listener;
		}

		// Off, the bar has one pin (the right one) and the left index stays at 0.
		public void SetRangeBarEnabled(bool isRangeBar)
		{
			this.isRangeBar = isRangeBar;
			if (!isRangeBar)
				leftIndex = 0;
			Invalidate();
		}

		public void SetRangePinsByValue(float leftPinValue, float rightPinValue)
		{
			if (rightPinValue > tickEnd || rightPinValue < tickStart || (isRangeBar && (leftPinValue > tickEnd || leftPinValue < tickStart || leftPinValue > rightPinValue)))
				throw new ArgumentException("Pin value left " + leftPinValue + ", or right " + rightPinValue + " is out of bounds. Check that it is greater than the minimum (" + tickStart + ") and less than the maximum value (" + tickEnd + ")");
			leftIndex = isRangeBar ? (int)Math.Round((leftPinValue - tickStart) / tickInterval) : 0;
			rightIndex = (int)Math.Round((rightPinValue - tickStart) / tickInterval);
			Invalidate();
			NotifyChange();
		}

		public void SetPinRadius(float pinRadius)
		{
			this.pinRadius = pinRadius;
			Invalidate();
		}

		public void SetSelectorColor(int selectorColor)
		{
			this.selectorColor = selectorColor;
			Invalidate();
		}

		public void SetTickColor(int tickColor)
		{
			this.tickColor = tickColor;
			Invalidate();
		}

		public void SetConnectingLineColor(int connectingLineColor)
		{
			this.connectingLineColor = connectingLineColor;
			Invalidate();
		}

		public void SetPinColor(int pinColor)
		{
			this.pinColor = pinColor;
			Invalidate();
		}

		public void SetPinTextColor(int textColor)
		{
			pinTextColor = textColor;
			Invalidate();
		}

		void SetTicks(float start, float end, float interval)
		{
			if (interval <= 0 || end <= start || (end - start) / interval < 1)
				throw new ArgumentException("tickStart " + start + ", tickEnd " + end + " and tickInterval " + interval + " make no ticks");
			tickStart = start;
			tickEnd = end;
			tickInterval = interval;
			int last = TickCount - 1;
			if (leftIndex > last || rightIndex > last)
			{
				leftIndex = 0;
				rightIndex = last;
				NotifyChange();
			}
			Invalidate();
		}

		void NotifyChange()
		{
			listener?.OnRangeChangeListener(this, leftIndex, rightIndex, PinValue(leftIndex), PinValue(rightIndex));
		}

		string PinValue(int index)
		{
			return (tickStart + index * tickInterval).ToString(CultureInfo.InvariantCulture);
		}

		public interface IOnRangeBarChangeListener : IJavaObject
		{
			void OnRangeChangeListener(RangeBar rangeBar, int leftPinIndex, int rightPinIndex, string leftPinValue, string rightPinValue);
		}
	}
}
