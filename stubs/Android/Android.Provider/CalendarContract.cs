// Stand-in for Mono.Android's Android.Provider.CalendarContract: the app names it in a using directive (an alias or using static) and uses nothing of it.
namespace Android.Provider
{
	public sealed partial class CalendarContract
	{
	}
}
