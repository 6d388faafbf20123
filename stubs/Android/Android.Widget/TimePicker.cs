// Stand-in for Mono.Android's Android.Widget.TimePicker: an hour (0-23) and minute chosen.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Widget
{
	public partial class TimePicker : FrameLayout
	{
		int hour, minute;

		public TimePicker(Context context) : this(context, null)
		{
		}

		public TimePicker(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			DateTime now = DateTime.Now;
			hour = now.Hour;
			minute = now.Minute;
		}

		protected TimePicker(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public int Hour
		{
			get { return hour; }
			set { SetTime(value, minute); }
		}

		public int Minute
		{
			get { return minute; }
			set { SetTime(hour, value); }
		}

		public Java.Lang.Integer CurrentHour
		{
			get { return new Java.Lang.Integer(hour); }
			set { Hour = value.IntValue(); }
		}

		public Java.Lang.Integer CurrentMinute
		{
			get { return new Java.Lang.Integer(minute); }
			set { Minute = value.IntValue(); }
		}

		void SetTime(int newHour, int newMinute)
		{
			if (newHour < 0 || newHour > 23 || newMinute < 0 || newMinute > 59)
				throw new ArgumentOutOfRangeException("hour/minute", newHour + ":" + newMinute);
			if (newHour == hour && newMinute == minute)
				return;
			hour = newHour;
			minute = newMinute;
		}
	}
}
