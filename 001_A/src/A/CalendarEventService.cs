/*
 * Builds an intent from an item's fields and starts it on the context QP.IU.W; G is the XPJ entry
 * point. Items whose first field is empty are logged and skipped. Two text fields are joined,
 * start and end times become Java epoch milliseconds, and a further field is copied when present.
 */
using System;
using Pelvedor;
using System.Net.Mail;
using Pelvedor.IoC;  
using Android.Content;
using Android.Provider;
using Android.Net;
using Android.Webkit;
using Android.Widget;
using Java.Lang;
using MitaDex;
namespace A
{
	/// <summary>
	/// Starts an activity prefilled with the event data (text, times, all-day flag) of an item.
	/// </summary>
    [VFT(typeof(XPJ), RegistrationType.Singleton)]
    internal sealed class CalendarEventService : XPJ
    {
        public CalendarEventService()
            : base()
        {
        }

        public void G(RET item)
        {
            StartEventActivity(item);
        }

        private void StartEventActivity(RET item)
        {
            // This field is required. When it is empty the method logs through PET.TJ and starts
            // no activity.
            if(string.IsNullOrEmpty(item[BWU.J(125181)]))
            {
                PET.TJ(BWU.J(149801), new object[0]);
                return;
            }
            Android.Content.Intent intent = new Android.Content.Intent(BWU.J(149860));
            intent.SetType(BWU.J(149913));
            if(!string.IsNullOrEmpty(item[BWU.J(125181)]))
            {
                intent.PutExtra(BWU.J(84378), item[BWU.J(125181)]);
            }
            string second;
            string first;
            string text;
            // Only the first field set gives that field; only the second gives the second; both
            // give first, then the separator, then second.
            if(!string.IsNullOrEmpty(item[BWU.J(149972)]) || !string.IsNullOrEmpty(item[BWU.J(125364)]))
            {
                second = item[BWU.J(149972)];
                first = item[BWU.J(125364)];
                text = string.Empty;
                if(!Pelvedor.StringExtensions.IsNullOrEmpty(first))
                    text = first;
                if(!Pelvedor.StringExtensions.IsNullOrEmpty(second))
                {
                    if(text != string.Empty)
                        text += BWU.J(149995);
                    text += second;
                }
                intent.PutExtra(BWU.J(85523), text);
            }
            System.Nullable<System.DateTime> start = Global.DBDateTimeNull((object)item[BWU.J(125204)]);
            // DateTime.MinValue counts as missing. Without a start, no time extras are added, even
            // when an end exists.
            if(start.HasValue && start.Value != System.DateTime.MinValue)
            {
                string beginKey = BWU.J(150000);
                string endKey = BWU.J(150019);
                intent.PutExtra(beginKey, DataExtensions.ToJavaDate(start.Value).Time);
                System.Nullable<System.DateTime> end = Global.DBDateTimeNull((object)item[BWU.J(125278)]);
                // Without a valid end, the begin extra is written again and a boolean extra set to
                // true is added. For example, a start with a null end gives begin plus true.
                if(end.HasValue && end.Value != System.DateTime.MinValue)
                {
                    intent.PutExtra(endKey, DataExtensions.ToJavaDate(end.Value).Time);
                }
                else
                {
                    intent.PutExtra(beginKey, DataExtensions.ToJavaDate(start.Value).Time);
                    intent.PutExtra(BWU.J(150034), true);
                }
            }
            if(!string.IsNullOrEmpty(item[BWU.J(125324)]))
            {
                intent.PutExtra(BWU.J(150047), item[BWU.J(125324)]);
            }
            ((Android.Content.Context)QP.IU.W).StartActivity(intent);
        }
    }
}
