// Stand-in for Mono.Android's Java.Util.Date: an instant, as the milliseconds since 1970-01-01 00:00 UTC (Time).
namespace Java.Util
{
	public partial class Date : Java.Lang.Object
	{
		public Date(long milliseconds)
		{
			Time = milliseconds;
		}

		public virtual long Time { get; set; }
	}
}
