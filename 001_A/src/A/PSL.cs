/*
 * Turns values into display text. Q(CMSListContent) formats a publish date, optionally with the
 * time of day taken from an extra field and a second date from VHL.Q. Q(Type, object) converts a
 * value through a TypeConverter.
 */
using A;
using Pelvedor;
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace A
{
    internal static class PSL
    {
        /// <summary>
        /// Returns empty unless PublishDateTime is set and its date is not MinValue. The text
        /// starts with NDL.Z when the extra field supplied a time, and with NDL.O otherwise. The
        /// date from VHL.Q is added after a separator. On the same day it is added only when its
        /// flag is set, through NDL.R; on another day it goes through NDL.Z or NDL.O, depending on
        /// the flag.
        /// </summary>
        internal static string Q(CMSListContent content)
        {
            string result = string.Empty;
            DateTime minValue = DateTime.MinValue;
            DateTime minValue2 = DateTime.MinValue;
            bool flag = false;
            bool flag2 = false;
            if (content.PublishDateTime != null)
            {
                if (content.PublishDateTime.Value.Date != DateTime.MinValue)
                {
                    minValue = content.PublishDateTime.Value;
                    if (content.ExtraFields.Keys.Contains(OJK.N(2770)))
                    {
                        DateTime? dateTime = BN.aex(content[OJK.N(2770)]);
                        if (dateTime != null)
                        {
                            if (dateTime.Value.Date != DateTime.MinValue)
                            {
                                flag = true;
                                // Year, month and day come from the publish value, and hour,
                                // minute and second from the extra field; the result is marked Utc
                                // whatever the kinds of the inputs.
                                minValue = new DateTime(minValue.Year, minValue.Month, minValue.Day, dateTime.Value.Hour, dateTime.Value.Minute, dateTime.Value.Second, DateTimeKind.Utc);
                            }
                        }
                    }
                    DateTime? dateTime2 = VHL.Q(content, out flag2);
                    if (dateTime2 != null)
                    {
                        minValue2 = dateTime2.Value;
                    }
                    if (minValue.Date == DateTime.MinValue)
                    {
                        result = string.Empty;
                    }
                    else
                    {
                        StringBuilder stringBuilder = new StringBuilder();
                        if (flag)
                        {
                            stringBuilder.Append(NDL.Z(minValue));
                        }
                        else
                        {
                            stringBuilder.Append(NDL.O(minValue));
                        }
                        if (minValue2.Date != DateTime.MinValue)
                        {
                            if (minValue.Date == minValue2.Date)
                            {
                                if (flag2)
                                {
                                    stringBuilder.Append(OJK.N(110343) + NDL.R(minValue2));
                                }
                            }
                            else if (flag2)
                            {
                                stringBuilder.Append(OJK.N(110343) + NDL.Z(minValue2));
                            }
                            else
                            {
                                stringBuilder.Append(OJK.N(110343) + NDL.O(minValue2));
                            }
                        }
                        result = stringBuilder.ToString();
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Null becomes empty and strings pass through unchanged. Other values use the converter
        /// for type, not for the value's runtime type. A NotSupportedException is logged and leaves
        /// the result empty, while any other exception propagates.
        /// </summary>
        internal static string Q(Type type, object value)
        {
            string result = "";
            if (value == null)
            {
                result = string.Empty;
            }
            else if (value is string)
            {
                result = (string)value;
            }
            else
            {
                TypeConverter converter = TypeDescriptor.GetConverter(type);
                if (converter != null)
                {
                    try
                    {
                        result = converter.ConvertToString(value);
                    }
                    catch (NotSupportedException ex)
                    {
                        YK yk = YK.U(OJK.N(110350), new object[]
                        {
                            type,
                            value,
                            ex.ToString()
                        });
                    }
                }
                else if (!string.IsNullOrEmpty((!(value is string)) ? string.Empty : ((string)value)))
                {
                    result = ((!(value is string)) ? string.Empty : ((string)value));
                }
            }
            return result;
        }
    }
}
