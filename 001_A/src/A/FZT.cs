/*
 * Builds two kinds of display text for list content: a start-to-end date range for a content item,
 * and a string preview of any value. The range takes its start from the item's publish date plus
 * an optional time extra field, and its end from IUU.C. NDL formats each part, and the wording
 * depends on whether times are shown and whether both ends fall on the same day. The preview
 * converts values through the TypeConverter of a given type.
 */
using System;
using System.Linq;
using System.Text;
using System.ComponentModel;

namespace A
{
    /// <summary>
    /// Utils for CMSListContent.
    /// </summary>
    internal static class FZT
    {
        /// <summary>
        /// Returns an empty string when there is no publish date or it lies on the
        /// DateTime.MinValue day, so callers can test the result for emptiness.
        /// </summary>
        internal static string G(Pelvedor.CMSListContent content)
        {
            DateTime start = DateTime.MinValue;
            DateTime end = DateTime.MinValue;

            bool hasStartTime = false;
            bool showEndTime = false;

            if (content.PublishDateTime.HasValue && content.PublishDateTime.Value.Date != DateTime.MinValue.Date)
            {
                start = content.PublishDateTime.Value;

                if (content.ExtraFields.Keys.Contains(BWU.J(465377)))
                {
                    DateTime? startTime = global::MitaDex.Global.DBDateTimeNull(content[BWU.J(465377)]);
                    // A time field on the MinValue day counts as missing, and the start keeps the
                    // publish date's own time.
                    if (startTime.HasValue && startTime.Value.Date != DateTime.MinValue.Date)
                    {
                        hasStartTime = true;
                        // Only the time of day comes from the field, with milliseconds dropped and
                        // the kind forced to Utc; for example, a start field at 14:30:15.500 gives
                        // the publish day at 14:30:15.
                        start = new DateTime(start.Year, start.Month, start.Day, startTime.Value.Hour, startTime.Value.Minute, startTime.Value.Second, DateTimeKind.Utc);
                    }
                }

                // IUU.C also decides, through showEndTime, whether the end's time is printed.
                var endDate = IUU.C(content, out showEndTime);
                if (endDate.HasValue)
                {
                    end = endDate.Value;
                }

                if (start.Date != DateTime.MinValue)
                {
                    var builder = new StringBuilder();

                    if (hasStartTime)
                    {
                        builder.Append(NDL.Z(start));
                    }
                    else
                    {
                        builder.Append(NDL.O(start));
                    }

                    if (end.Date != DateTime.MinValue)
                    {
                        // A same-day end with no time to show adds nothing, so the text is just
                        // the start.
                        if (start.Date == end.Date)
                        {
                            if (showEndTime)
                            {
                                builder.Append(BWU.J(465394) + NDL.R(end));
                            }
                        }
                        else
                        {
                            if (showEndTime)
                            {
                                builder.Append(BWU.J(465394) + NDL.Z(end));
                            }
                            else
                            {
                                builder.Append(BWU.J(465394) + NDL.O(end));
                            }
                        }
                    }

                    return (builder.ToString());
                }

                return (String.Empty);
            }

            return (String.Empty);
        }
        /// <summary>
        /// Gets the preview.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        internal static string G(Type type, object value)
        {
            string preview = "";
            if (value == null)
                return string.Empty;

            // Strings are returned unchanged and skip the converter.
            if (value is string)
            {
                preview = (string)value;
                return (preview);
            }
            else
            {
                // The converter comes from the given type, not from the value's runtime type, so
                // the two should match.
                TypeConverter converter = TypeDescriptor.GetConverter(type);
                if (converter != null)
                {
                    try
                    {
                        preview = converter.ConvertToString(value);
                        return (preview);
                    }
                    catch (NotSupportedException ex)
                    {
                        // Only NotSupportedException is caught and logged; the method then falls
                        // through to the empty result, while any other conversion error reaches
                        // the caller.
                        PET logged = PET.O(BWU.J(465401), type, value, ex.ToString());
                    }
                }
            }

            preview = string.Empty;
            return preview;
        }
    }
}
