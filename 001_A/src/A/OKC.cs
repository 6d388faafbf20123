namespace A
{
	/// <summary>
	/// How often a scheduled command or local notification repeats (the scheduler copies' version of
	/// RepeatInterval, with seconds): Z never (a one-shot alarm), Q every second, C every minute, N every hour,
	/// G every day, W every week, as the alarm set-up of the notification scheduler reads them.
	/// </summary>
	internal enum OKC
	{
		Z = 0,
		Q,
		C,
		N,
		G,
		W
	}
}
