using System;
using Pelvedor;

namespace A
{
	internal static class JZL
	{
		//	Combines the date with the time parsed from the given string and formats
		//	the result as date or, if requested, as time.
		internal static string Q(DateTime date, string time, bool asTime = false)
		{
			// Treats a missing date (MinValue, with any time part) as empty.
			if (date.Equals(DateTime.MinValue) || date.Date.Equals(DateTime.MinValue.Date))
			{
				return string.Empty;
			}

			if (!string.IsNullOrEmpty(time))
			{
				DateTime parsedTime;
				if (DateTime.TryParse(time, out parsedTime))
				{
					// Takes the calendar day from date and the clock time from the parsed string.
					// The result is marked UTC whatever Kind either input had.
					DateTime combined = new DateTime(date.Year, date.Month, date.Day, parsedTime.Hour, parsedTime.Minute, parsedTime.Second, DateTimeKind.Utc);

					if (!asTime)
					{
						return DataExtensions.FormatDatumNormaalWithoutTime(combined);
					}
					return DataExtensions.FormatDateNormal(combined);
				}
				else
				{
					// An unparsable time string is ignored and the date is formatted unchanged.
					if (!asTime)
					{
						return DataExtensions.FormatDatumNormaalWithoutTime(date);
					}
					return DataExtensions.FormatDateNormal(date);
				}
			}
			else
			{
				if (!asTime)
				{
					return DataExtensions.FormatDatumNormaalWithoutTime(date);
				}
				return DataExtensions.FormatDateNormal(date);
			}
		}

		//	Combines the date with the time parsed from the given string.
		internal static DateTime Q(DateTime date, string time)
		{
			if (date.Equals(DateTime.MinValue) || date.Date.Equals(DateTime.MinValue.Date))
			{
				return DateTime.MinValue;
			}
			if (!string.IsNullOrEmpty(time))
			{
				DateTime parsedTime;
				if (DateTime.TryParse(time, out parsedTime))
				{
					var result = new DateTime(date.Year, date.Month, date.Day, parsedTime.Hour, parsedTime.Minute, parsedTime.Second, DateTimeKind.Utc);
					return result;
				}
				else
				{
					var result2 = date;
					return result2;
				}
			}
			return date;
		}
	}
}
