/*
 * Builds display text for CMS list items: a date-range string from an item's publish date, an
 * optional time-of-day field and an end date, and a string form of an arbitrary value via a
 * TypeDescriptor converter. Both helpers return an empty string when there is nothing to show.
 * AMSearchFilter pairs a filter with a delegate that supplies the search phrase at search time.
 */
using System;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Pelvedor
{
	/// <summary>
	/// WARNING: THIS IS HIGHLY EXPERIMENTAL.<br/>
	/// A search filter which pairs a filter with a string for search input.<br/>
	/// Each item in a CMS list can be filtered by a dictionary of filters.
	/// If the search is a hit, it shows. Otherwise it gets filtered out.
	/// </summary>
	internal struct AMSearchFilter
	{
		/// <summary>
		/// The search filter to execute against a list of CMSListContent objects.
		/// </summary>
		internal Pelvedor.IAMFilter SearchFilter { get; set; }
		/// <summary>
		/// Search phrase getter.
		/// Must be async, fills helperCollection.SearchPhrase upon completion.
		/// SearchFilter.SearchPhrase gets determined at time of search.
		/// </summary>
		internal Func<string> SearchPhrase { get; set; }
	}
    internal static class BaseCMSDetailHelper
	{
		/// <summary>
		/// Returns a format date string, like: 21 April 2015 - 24 April 2015.
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		internal static string GetDateString(CMSListContent item)
        {
            // Stays empty unless the item has a publish date whose date part differs from
            // DateTime.MinValue's; every other path returns it unchanged.
            string dateString = string.Empty;
            var startTime = DateTime.MinValue;
            var endTime = DateTime.MinValue;
            bool startDateTime = false;
            bool endDateEqualsStartDate = false;
            if (item.PublishDateTime.HasValue)
            {
                if (item.PublishDateTime.Value.Date != DateTime.MinValue.Date)
                {
                    // The publish date is the start; its own time is kept unless the "Tijdstip"
                    // field supplies one.
                    startTime = item.PublishDateTime.Value;
                    if (item.ExtraFields.Keys.Contains("Tijdstip"))
                    {
                        // When "Tijdstip" parses to a value whose date is not the minimum, only
                        // its hour, minute and second are used, combined with the publish date's
                        // year, month and day as a UTC value, and the start is then printed with
                        // its time.
                        var parseStartTime = MitaDex.Global.DBDateTimeNull(item["Tijdstip"]);
                        if (parseStartTime.HasValue)
                        {
                            if (parseStartTime.Value.Date != DateTime.MinValue.Date)
                            {
                                startDateTime = true;
                                startTime = new DateTime(startTime.Year, startTime.Month, startTime.Day, parseStartTime.Value.Hour, parseStartTime.Value.Minute, parseStartTime.Value.Second, DateTimeKind.Utc);
                            }
                        }
                    }

                    // EVHelper.EndDate supplies the end and an out flag, and both decide how the
                    // end part is written below. Without an end value, endTime stays at
                    // DateTime.MinValue and no end part is added.
                    var end = EVHelper.EndDate(item, out endDateEqualsStartDate);
                    if (end.HasValue)
                    {
                        endTime = end.Value;
                    }

                    if (startTime.Date != DateTime.MinValue)
                    {
                        var strBuild = new StringBuilder();
                        // The start is printed with its time only when the time came from
                        // "Tijdstip"; otherwise the date alone is printed.
                        if (startDateTime)
                        {
                            strBuild.Append(DataExtensions.FormatDateNormal(startTime));
                        }
                        else
                        {
                            strBuild.Append(DataExtensions.FormatDatumNormaalWithoutTime(startTime));
                        }

                        // independent of starttime
                        if (endTime.Date != DateTime.MinValue)
                        {
                            // Same calendar day: only the end's time is appended, and only when
                            // the flag from EVHelper.EndDate is set; without the flag the result
                            // is the start alone.
                            if (startTime.Date == endTime.Date)
                            {
                                if (endDateEqualsStartDate)
                                {
                                    strBuild.Append(" - " + DataExtensions.FormatTijd(endTime));
                                }
                            }
                            else
                            {
                                // Different days: the flag chooses between the end date with its
                                // time and the end date alone, each after " - ".
                                if (endDateEqualsStartDate)
                                {
                                    strBuild.Append(" - " + DataExtensions.FormatDateNormal(endTime));
                                }
                                else
                                {
                                    strBuild.Append(" - " + DataExtensions.FormatDatumNormaalWithoutTime(endTime));
                                }
                            }
                        }
                        dateString = strBuild.ToString();
                    }
                    else
                    {
                        dateString = string.Empty;
                    }
                }
                else
                {
                    dateString = string.Empty;
                }
            }
            else
            {
                dateString = string.Empty;
            }

            return dateString;
		}

		/// <summary>
		/// Null gives an empty string and strings pass through unchanged. Any other value goes
		/// through the TypeDescriptor converter for the given type, which need not be the value's
		/// runtime type.
		/// </summary>
		internal static string ObjectConvertToString(Type type, object value)
		{
			string converted = "";
			if (value == null) { return string.Empty; }
			if (value is string)
			{
				converted = value as string;
			}
			else
			{
				var tc = System.ComponentModel.TypeDescriptor.GetConverter(type);
				if (tc != null)
				{
					try
					{
						// A NotSupportedException from the converter is logged as a warning and
						// the empty string is returned; any other exception reaches the caller.
						converted = tc.ConvertToString(value);
					}
					catch (NotSupportedException nse)
					{
						Log.Warning("Could not convert type {0} to string. Value {1}. Error {2}", type, value, nse.ToString());
					}
				}
				else
				{
					if (!string.IsNullOrEmpty(value as string ?? string.Empty)) { converted = value as string; }
				}
			}
			return converted;
		}
    }
}
