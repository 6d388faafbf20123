/*
 * Builds the publish-date text for a content item and converts values to strings. The date text
 * starts from PublishDateTime, takes a time of day from an extra field when that field exists, and
 * gets the end date from SVH.V. It then appends the start and an optional end, joined by a stored
 * separator. The converter overload passes strings through and otherwise uses the TypeConverter of
 * the declared type.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace A
{
  internal static class QRY
  {
    /// <summary>
    /// Builds the publish date text of a content item.
    /// </summary>
    internal static string V(Pelvedor.CMSListContent content)
    {
      DateTime start = DateTime.MinValue;
      DateTime end = DateTime.MinValue;
      bool hasStartTime = false;
      bool hasEndTime = false;

      // A missing publish date, or one on the MinValue day, gives empty text.
      if (!content.PublishDateTime.HasValue ||
          content.PublishDateTime.Value.Date == DateTime.MinValue.Date)
      {
        return string.Empty;
      }

      start = content.PublishDateTime.Value;

      if (content.ExtraFields.Keys.Contains(ZQH.V(455983)))
      {
        DateTime? startTime = BAY.jui(content[ZQH.V(455983)]);

        if (startTime.HasValue && startTime.Value.Date != DateTime.MinValue.Date)
        {
          hasStartTime = true;
          // The date comes from PublishDateTime and the time from the field, with the kind forced
          // to Utc. For example, day D plus a field time of 14:30:00 gives D at 14:30:00 UTC.
          start = new DateTime(
              start.Year,
              start.Month,
              start.Day,
              startTime.Value.Hour,
              startTime.Value.Minute,
              startTime.Value.Second,
              DateTimeKind.Utc);
        }
      }

      // SVH.V also sets hasEndTime through the out parameter, and that flag chooses the end
      // formatter below.
      DateTime? endDate = SVH.V(content, out hasEndTime);

      if (endDate.HasValue)
      {
        end = endDate.Value;
      }

      if (start.Date == DateTime.MinValue)
      {
        return string.Empty;
      }

      StringBuilder builder = new StringBuilder();

      if (hasStartTime)
      {
        builder.Append(VCY.N(start));
      }
      else
      {
        builder.Append(VCY.G(start));
      }

      // An end on the same day is appended only when it carries a time, so a same-day end without
      // a time adds nothing. A different day is appended through N or G depending on hasEndTime.
      if (end.Date != DateTime.MinValue)
      {
        if (start.Date == end.Date)
        {
          if (hasEndTime)
          {
            builder.Append(ZQH.V(456000) + VCY.C(end));
          }
        }
        else if (hasEndTime)
        {
          builder.Append(ZQH.V(456000) + VCY.N(end));
        }
        else
        {
          builder.Append(ZQH.V(456000) + VCY.G(end));
        }
      }

      return builder.ToString();
    }

    /// <summary>
    /// Converts a value of the given type to its string form.
    /// </summary>
    internal static string V(Type type, object value)
    {
      // Stays empty if the converter throws NotSupportedException.
      string result = "";

      if (value == null)
      {
        return string.Empty;
      }

      if (value is string)
      {
        result = (string)value;
      }
      else
      {
        // The converter is chosen by the given type, not by the runtime type of value.
        TypeConverter converter = TypeDescriptor.GetConverter(type);

        if (converter != null)
        {
          try
          {
            result = converter.ConvertToString(value);
          }
          catch (NotSupportedException ex)
          {
            // Only NotSupportedException is caught and logged, and other exceptions reach the
            // caller.
            MSY error = MSY.Y(ZQH.V(456007), new object[] { type, value, ex.ToString() });
          }
        }
      }

      return result;
    }
  }
}
