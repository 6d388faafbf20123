namespace A
{
	internal static partial class NDL
	{
		/// <summary>
		/// Seconds from 1 January 1970 UTC to the date (Utils.DateTimeToUnix of the framework's Facebook events source,
		/// which asks the Graph API for the same since/until window as A/A.cs's FacebookEventsProvider).
		/// </summary>
		internal static double J(System.DateTime date)
		{
			return new System.DateTimeOffset(date).ToUnixTimeSeconds();
		}
	}
}
