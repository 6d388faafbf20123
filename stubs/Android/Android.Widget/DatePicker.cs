// Stand-in for Mono.Android's Android.Widget.DatePicker: a year, month (0-11) and day chosen.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Widget
{
	public partial class DatePicker : FrameLayout
	{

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

		public void UpdateDate(int year, int month, int dayOfMonth)
		{
			if (year == Year && month == Month && dayOfMonth == DayOfMonth)
				return;
			Year = year;
			Month = month;
			DayOfMonth = dayOfMonth;
		}
	}
}
