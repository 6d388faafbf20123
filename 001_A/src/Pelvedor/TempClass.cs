/*
 * Holds two formatting helpers: one turns a CMS list entry's publish date, optional start time and
 * end time into a range string, and one converts a value to a string with its type's
 * TypeConverter.
 */
using System;
using Pelvedor;
using System.Linq;
using Pelvedor.StaticResources;

namespace Pelvedor
{
	internal static class TempClass
	{
		/// <summary>
		/// Returns an empty string when there is no publish date or its date equals
		/// DateTime.MinValue's date; otherwise returns the start followed by an optional "-end"
		/// part.
		/// </summary>
		internal static string FormatPublishDateRange(CMSListContent cms)
		{
			string final_result = string.Empty;

			DateTime startDT = DateTime.MinValue;
			DateTime endDT = DateTime.MinValue;

			bool hasStartTime = false;
			bool hasEndTime = false;

			if (cms.PublishDateTime != null &&
			    cms.PublishDateTime.Value.Date != DateTime.MinValue.Date) {
				startDT = cms.PublishDateTime.Value;


				// A parseable start time in the extra fields replaces the time of day of the
				// publish date, and the result is marked UTC; the publish date's own time is
				// otherwise shown as a date only.
				if (cms.ExtraFields.Keys.Contains (InteractXCMSList.ExtraData_StartTime)) {
					var startTime = Util.AttemptToGetDateTimeFromString (cms [InteractXCMSList.ExtraData_StartTime]);

					if (startTime != null &&
					    startTime.Value.Date != DateTime.MinValue.Date) {
						hasStartTime = true;
						startDT = new DateTime (startDT.Year, startDT.Month, startDT.Day, startTime.Value.Hour, startTime.Value.Minute, startTime.Value.Second, DateTimeKind.Utc);
					}
				}

				DateTime? endTime = InteractXCMSList.GetEndTimeForCMSListContent(cms, out hasEndTime);

				if (endTime != null)
					endDT = endTime.Value;

				if (startDT.Date != DateTime.MinValue) {
					var dates = new System.Text.StringBuilder ();


					if (hasStartTime)
						dates.Append (WebUtil.FormatShortDateTime (startDT));
					else
						dates.Append (WebUtil.FormatDate (startDT));

					// The end part is added only when the end date is known. Example: start and
					// end on the same day with an end time gives "start-endTime"; on the same day
					// without an end time, nothing is added; on different days you get
					// "start-endDateTime" or "start-endDate".
					if (endDT.Date != DateTime.MinValue) {
						if (startDT.Date == endDT.Date) {
							if (hasEndTime)
								dates.Append ("-" + WebUtil.FormatTime (endDT));

						} else {
							if (hasEndTime)
								dates.Append ("-" + WebUtil.FormatShortDateTime (endDT));
							else
								dates.Append ("-" + WebUtil.FormatDate (endDT));
						}
					}

					final_result = dates.ToString ();


				
					return final_result;
				}

				return string.Empty;
			}

			return string.Empty;
		}


		/// <summary>
		/// Null returns an empty string and strings are returned unchanged; other values go through
		/// the TypeDescriptor converter for conversionType.
		/// </summary>
		internal static string FormatAsString(Type conversionType, object val)
		{
			string result = "";
			if (val == null)
				return String.Empty; 
			else if(val is string)
			{
				result = (string)val;
			}
			else
			{
				System.ComponentModel.TypeConverter typeConverter =System.ComponentModel.TypeDescriptor.GetConverter(conversionType);
				if(typeConverter != null)
				{
					try
					{
						// A NotSupportedException is logged and the result stays empty; other
						// exceptions propagate.
						result = typeConverter.ConvertToString(val);
					}
					catch(NotSupportedException ex)
					{
						Logging.MaybeError ("[{0}] Error: Conversion error for '{1}' as '{0}', with error '{2}'",conversionType, val, ex.ToString ());
					}
				}
				else
				if((val is string) && String.IsNullOrEmpty((val as string)) == false)
				{
					result = (val as string);
				}
				
			}
			return result;
		}
	}
}
