/*
 * Repeat periods for ScheduleNotification, whose repeat argument defaults to None.
 */
namespace A {
	internal enum RepeatInterval {
	    None = 0,
		Minute = 1,
		Hour = 2,
		Day = 3,
		Week = 4,
		Month = 5,
		Quarter = 6,
		Year = 7
	}
}
