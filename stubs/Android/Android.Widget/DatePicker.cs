// Stand-in for Mono.Android's Android.Widget.DatePicker: a year, month (0-11) and day chosen; changes are told to
// the listener and the DateChanged event.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Widget
{
	public partial class DatePicker : FrameLayout
	{
		IOnDateChangedListener listener;

		public DatePicker(Context context) : this(context, null)
		{
		}

		public DatePicker(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			DateTime today = DateTime.Today;
			Year = today.Year;
			Month = today.Month - 1;
			DayOfMonth = today.Day;
		}

		protected DatePicker(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public int Year { get; private set; }

		public int Month { get; private set; }

		public int DayOfMonth { get; private set; }

		public long MinDate { get; set; } = long.MinValue;

		public long MaxDate { get; set; } = long.MaxValue;

		public void Init(int year, int monthOfYear, int dayOfMonth, IOnDateChangedListener onDateChangedListener)
		{
			Year = year;
			Month = monthOfYear;
			DayOfMonth = dayOfMonth;
			listener = onDateChangedListener;
		}

		public void UpdateDate(int year, int month, int dayOfMonth)
		{
			if (year == Year && month == Month && dayOfMonth == DayOfMonth)
				return;
			Year = year;
			Month = month;
			DayOfMonth = dayOfMonth;
			if (listener != null)
				listener.OnDateChanged(this, year, month, dayOfMonth);
			DateChanged?.Invoke(this, new DateChangedEventArgs(year, month, dayOfMonth));
		}

		public event EventHandler<DateChangedEventArgs> DateChanged;

		public interface IOnDateChangedListener : IJavaObject
		{
			void OnDateChanged(DatePicker view, int year, int monthOfYear, int dayOfMonth);
		}

		public class DateChangedEventArgs : EventArgs
		{
			public DateChangedEventArgs(int year, int monthOfYear, int dayOfMonth)
			{
				Year = year;
				MonthOfYear = monthOfYear;
				DayOfMonth = dayOfMonth;
			}

			public int Year { get; private set; }
			public int MonthOfYear { get; private set; }
			public int DayOfMonth { get; private set; }
		}
	}
}
