using System;

using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Pelvedor.Controls
{
	/// <summary>
	/// The date and time wheel of the date picker's dialog (layout DateTimeDialog): a date picker above a time
	/// picker. CurrentDatetime is the date and time that the two show; OnDateChanged and OnTimeChanged take a
	/// picker's values into it, kept between MinimumDate and MaximumDate. DateEnabled and TimeEnabled show or
	/// hide either half, as the dialog's mode (date, time or both) asks.
	/// </summary>
	internal class DateTimePicker : LinearLayout
	{
		private DateTime current;
		private DateTime minimumDate = DateTime.MinValue;
		private DateTime maximumDate = DateTime.MaxValue;

		public DateTimePicker(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		public DateTimePicker(Context context) : this(context, null)
		{
		}

		public DateTimePicker(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Orientation = global::Android.Widget.Orientation.Vertical;
			DatePicker = new DatePicker(context);
			TimePicker = new TimePicker(context);
			AddView(DatePicker);
			AddView(TimePicker);
			Reset();
		}

		internal DatePicker DatePicker { get; private set; }

		internal TimePicker TimePicker { get; private set; }

		internal bool Is24Hour { get; set; }

		internal DateTime CurrentDatetime
		{
			get { return current; }
			set
			{
				current = Clamp(value);
				DatePicker.UpdateDate(current.Year, current.Month - 1, current.Day);
				TimePicker.Hour = current.Hour;
				TimePicker.Minute = current.Minute;
			}
		}

		internal DateTime MinimumDate
		{
			get { return minimumDate; }
			set
			{
				minimumDate = value;
				CurrentDatetime = current;
			}
		}

		internal DateTime MaximumDate
		{
			get { return maximumDate; }
			set
			{
				maximumDate = value;
				CurrentDatetime = current;
			}
		}

		internal bool DateEnabled
		{
			get { return DatePicker.Visibility == ViewStates.Visible; }
			set { DatePicker.Visibility = value ? ViewStates.Visible : ViewStates.Gone; }
		}

		internal bool TimeEnabled
		{
			get { return TimePicker.Visibility == ViewStates.Visible; }
			set { TimePicker.Visibility = value ? ViewStates.Visible : ViewStates.Gone; }
		}

		/// <summary>The date part from the date picker (its month counts from 0); the time stays.</summary>
		internal void OnDateChanged(DatePicker view, int year, int monthOfYear, int dayOfMonth)
		{
			CurrentDatetime = new DateTime(year, monthOfYear + 1, dayOfMonth, current.Hour, current.Minute, 0);
		}

		/// <summary>The time part from the time picker; the date stays.</summary>
		internal void OnTimeChanged(TimePicker view, int hourOfDay, int minute)
		{
			CurrentDatetime = new DateTime(current.Year, current.Month, current.Day, hourOfDay, minute, 0);
		}

		/// <summary>Back to the present moment, to the minute.</summary>
		internal void Reset()
		{
			DateTime now = DateTime.Now;
			CurrentDatetime = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, 0);
		}

		private DateTime Clamp(DateTime value)
		{
			if (value < minimumDate)
				return minimumDate;
			return value > maximumDate ? maximumDate : value;
		}
	}
}
