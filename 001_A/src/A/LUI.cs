/*
 * Provides static text helpers. GetDateText builds the display string for a list content item's
 * date range: it starts from PublishDateTime, can take the time of day from an extra field, gets
 * the end from EVHelper.EndDate and appends a separator with the end part. ConvertToString turns a
 * value into text through the TypeConverter of the given type.
 */
using System.ComponentModel;
using System.Text;
using Pelvedor;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace A
{
#pragma warning disable 1591
	internal static class LUI
	{
	    internal static string GetDateText(CMSListContent content)
	    {
	        string result = String.Empty;
	        var start = DateTime.MinValue;
	        var end = DateTime.MinValue;
	        bool hasStartTime = false;
	        bool hasEndTime = false;
            // A publish date on the same day as DateTime.MinValue counts as missing, just like
            // null, and gives an empty string.
            if (content.PublishDateTime.HasValue && content.PublishDateTime.Value.Date != DateTime.MinValue.Date)
            {

                start = content.PublishDateTime.Value;
                // Only the time of day comes from the extra field; the day stays the publish day,
                // so the field's 14:30:00 on any day gives the publish day at 14:30:00, with kind
                // Utc.
                if (content.ExtraFields.Keys.Contains(MBZ.I(2770)))
                {
                    var chDateTime = global::MitaDex.Global.DBDateTimeNull(content[MBZ.I(2770)]);
                    if (chDateTime.HasValue)
                    {
                        // A field value on the MinValue day is ignored, which leaves hasStartTime
                        // false and formats the start without a time.
                        if (chDateTime.Value.Date != DateTime.MinValue.Date)
                        {
                            hasStartTime = true;
                            start = new DateTime(start.Year, start.Month, start.Day, chDateTime.Value.Hour, chDateTime.Value.Minute,
                                chDateTime.Value.Second, DateTimeKind.Utc);
                        }



                    }
                }

                DateTime? endDate;
                // EndDate reports through its out parameter whether the end carries a time, which
                // decides how the end is formatted below.
                endDate = EVHelper.EndDate(content, out hasEndTime);
                if (endDate.HasValue)
                    end = endDate.Value;

                if (start.Date != DateTime.MinValue)
                {
                    var builder = new StringBuilder();

                    if (hasStartTime)
                        builder.Append(DataExtensions.FormatDateNormal(start));
                    else
                        builder.Append(DataExtensions.FormatDatumNormaalWithoutTime(start));


                    if (end.Date != DateTime.MinValue)
                    {
                        // On a single day only the end time is appended, and only when there is
                        // one, so a same-day end without a time adds nothing; on a later day the
                        // end is shown in full, with or without its time.
                        if(start.Date==end.Date)
                        {
                            if (hasEndTime)
                                builder.Append(MBZ.I(111059) + DataExtensions.FormatTijd(end));
                        }
                        else if(hasEndTime)
                        {
                            builder.Append(MBZ.I(111059) + DataExtensions.FormatDateNormal(end));
                        }
                        else
                        {
                            builder.Append(MBZ.I(111059) + DataExtensions.FormatDatumNormaalWithoutTime(end));
                        }
                    }

                    result = builder.ToString();


                }
                else
                {
                    result = String.Empty;
                }


            }
            else
            {
                result = String.Empty;
            }

            return result;
	    }

	    /// <summary>
	    /// Null gives an empty string and a string is returned as is; any other value uses the
	    /// converter for the given type, not the value's runtime type.
	    /// </summary>
	    internal static string ConvertToString(System.Type type, object value)
	    {
	        string value2 = "";
			if (value != null)
			{
				if (value is string)
				{
					value2 = ((string)value);
				}
				else
				{
					var typeConverter = TypeDescriptor.GetConverter(type);
					if (typeConverter != null)
					{
						try
						{
							value2 = typeConverter.ConvertToString(value);
						}
						catch (NotSupportedException ex)
						{
						    // NotSupportedException is logged through CZ.J and the result stays
						    // empty; other exceptions from the converter propagate.
						    var logEntry = CZ.J(MBZ.I(111066), type, value, ex.ToString());
						}
					}
					else
					{
						string text = ((value as string) ?? string.Empty);
						if (!String.IsNullOrEmpty(text))
						{
							value2 = ((value as string) ?? string.Empty);
						}
					}
				}
			}
			return value2;
		}
    }
    #pragma warning restore 1591
}
