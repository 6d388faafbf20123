/*
 * Builds display text for content publish periods and for arbitrary values. FormatPublishPeriod
 * combines the publish date, an optional time-of-day field and the end date from EVHelper.EndDate
 * into one string. ConvertToText turns a value into a string through the TypeDescriptor converter
 * for a given type.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace A
{
    internal static class ContentFormatting
    {
        /// <summary>
        /// Returns an empty string when there is no publish date or when its date is
        /// DateTime.MinValue.
        /// </summary>
        internal static string FormatPublishPeriod(Pelvedor.CMSListContent content)
        {
			string result = string.Empty;
			DateTime dateTime = DateTime.MinValue;
			DateTime dateTime2 = DateTime.MinValue;
			bool hasOpeningTime = false;
			bool endHasTime = false;
			DateTime? nullable = content.PublishDateTime;
			if (nullable != null)
			{
				nullable = content.PublishDateTime;
				if (nullable.Value.Date != DateTime.MinValue)
				{
					dateTime = content.PublishDateTime.Value;
					if (content.ExtraFields.Keys.Contains(UXG.I(464548)))
					{
						// The opening-time field supplies only hour, minute and second, while the
						// day comes from PublishDateTime. The field counts only when its own date
						// is not MinValue.
						DateTime? dateTime3 = global::MitaDex.Global.DBDateTimeNull(content[UXG.I(464548)]);
						if (dateTime3 != null && dateTime3.Value.Date != DateTime.MinValue)
						{
							hasOpeningTime = true;
							// Example: a publish date on day D with an opening field at 14:30
							// gives day D at 14:30:00, and the start is then printed with its
							// time.
							dateTime = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime3.Value.Hour, dateTime3.Value.Minute, dateTime3.Value.Second, DateTimeKind.Utc);
						}
					}
					// EndDate sets endHasTime, which decides whether the end part shows a time. A
					// null end date leaves dateTime2 at MinValue, so no end part is added.
					DateTime? nullable2 = Pelvedor.EVHelper.EndDate(content, out endHasTime);
					if (nullable2 != null)
					{
						dateTime2 = nullable2.Value;
					}
					if (dateTime.Date != DateTime.MinValue)
					{
						StringBuilder stringBuilder = new StringBuilder();
						// The start shows both date and time only when the opening-time field was
						// valid; otherwise it shows just the date.
						if (hasOpeningTime)
						{
							stringBuilder.Append(Pelvedor.DataExtensions.FormatDateNormal(dateTime));
						}
						else
						{
							stringBuilder.Append(Pelvedor.DataExtensions.FormatDatumNormaalWithoutTime(dateTime));
						}
						if (dateTime2.Date != DateTime.MinValue)
						{
							// On the same day only the end time is appended, and nothing at all
							// when the end has no time. On different days the end date is
							// appended, with its time when endHasTime is set.
							if (dateTime.Date == dateTime2.Date)
							{
								if (endHasTime)
								{
									stringBuilder.Append(UXG.I(464565) + Pelvedor.DataExtensions.FormatTijd(dateTime2));
								}
							}
							else
							{
								if (endHasTime)
								{
									stringBuilder.Append(UXG.I(464565) + Pelvedor.DataExtensions.FormatDateNormal(dateTime2));
								}
								else
								{
									stringBuilder.Append(UXG.I(464565) + Pelvedor.DataExtensions.FormatDatumNormaalWithoutTime(dateTime2));
								}
							}
						}
						result = stringBuilder.ToString();
						return result;
					}
					result = string.Empty;
					return result;
				}
			}
			result = string.Empty;
			return result;
        }
        internal static string ConvertToText(Type type, object value)
        {
            string text = "";
            // Null gives an empty string, and strings pass through without conversion.
            if (value == null)
            {
                return string.Empty;
            }
            if (value is string)
            {
                text = (string)value;
            }
            else
            {
                // The converter is chosen by the type argument, not by the runtime type of value.
                TypeConverter converter = TypeDescriptor.GetConverter(type);
                if (converter != null)
                {
                    try
                    {
                        text = converter.ConvertToString(value);
                    }
                    catch (NotSupportedException ex)
                    {
                        GMI logEntry = GMI.Q(UXG.I(464572), new object[]
                        {
                            type,
                            value,
                            ex.ToString()
                        });
                    }
                }
                else
                {
                    string fallback = value as string;
                    if (!(value is string))
                    {
                        fallback = string.Empty;
                    }
                    if (!string.IsNullOrEmpty(fallback))
                    {
                        string converted = value as string;
                        if (!(value is string))
                        {
                            converted = string.Empty;
                        }
                        text = converted;
                    }
                }
            }
            return text;
        }
    }
}
